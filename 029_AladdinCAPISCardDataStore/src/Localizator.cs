/*
 * Looks up localized strings in the "Message" resources of this class's namespace and assembly.
 * GetString uses the current UI culture and returns null when the name is not found.
 */
using System;
using System.Reflection;
using System.Resources;

namespace Aladdin.CAPI.SCard.DataStore
{
    class Localizator
    {
        private static ResourceManager m_ResourceManager;

        static Localizator()
        {
            m_ResourceManager = new ResourceManager(
                typeof(Localizator).Namespace + ".Message",
                typeof(Aladdin.CAPI.SCard.DataStore.Localizator).Assembly
            );
        }

        public static String GetString(String strName)
        {
            return m_ResourceManager.GetString(strName);
        }
    }
}
