/*
 * Looks up localized strings by name from one resource set embedded in this assembly, created once
 * before first use.
 */
using System.Text;
using System.Resources;

namespace Aladdin.CAPI.SCard.ApduServices
{
    class Localizator
    {
        private static ResourceManager m_ResourceManager;

        static Localizator()
        {
            m_ResourceManager = new ResourceManager(
                "Aladdin.CAPI.SCard.ApduServices.Message",
                typeof(Localizator).Assembly
            );
        }

        public static string GetString(string strName)
        {
            // Resolves against the current thread's UI culture.
            return m_ResourceManager.GetString(strName);
        }
    }
}
