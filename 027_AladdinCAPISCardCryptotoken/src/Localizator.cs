/*
 * Looks up named strings in this assembly's Message resource through one static ResourceManager
 * set up before first use. GetString follows the current UI culture and yields null for unknown
 * names.
 */
using System;
using System.Text;
using System.Reflection;
using System.Resources;
using Aladdin.CAPI.SCard.PCSC;

namespace Aladdin.CAPI.SCard.Cryptotoken
{
    class Localizator
    {
        static Localizator()
        {
            m_ResourceManager = new ResourceManager(Assembly.GetExecutingAssembly().GetName().Name + ".Message",
                                             Assembly.GetExecutingAssembly());
        }

        public static String GetString(String strName)
        {
            return m_ResourceManager.GetString(strName);
        }

        private static ResourceManager m_ResourceManager;
    }
}
