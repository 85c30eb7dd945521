using System.Reflection;
using System.Resources;

namespace Aladdin.CAPI.PKCS11
{
	///////////////////////////////////////////////////////////////////////////
	// Сообщения
	///////////////////////////////////////////////////////////////////////////
    class Localizator
    {   
        // конструктор
        static Localizator()
        {   
            // получить менеджер ресурсов     
            m_ResourceManager = 
                new ResourceManager(
                    "Aladdin.CAPI.PKCS11.Message",
                    typeof(Localizator).Assembly
                );
        }

        // получить сообщение
        public static string GetString(string strName)
        {
            // получить сообщение
            return m_ResourceManager.GetString(strName); 
        }

        // менеджер ресурсов
        private static ResourceManager m_ResourceManager;
    }
}
