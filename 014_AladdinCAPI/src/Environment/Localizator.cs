/*
 * Looks up localized message text by key in an embedded resource set, and returns the key itself
 * when no text is found.
 */
using System.Resources;

namespace Aladdin.CAPI.Environment
{
    internal class Localizator 
    {
        public static string GetString( string strName )
        {
            string result = m_ResourceManager.GetString( strName );

            // A missing key gives null and an empty entry gives "", so both fall back to returning
            // strName unchanged.
            if ( !string.IsNullOrEmpty( result ) )
                return result;

            return strName;
        }

        private static ResourceManager m_ResourceManager = new ResourceManager( "Aladdin.CAPI.Environment.Localization.Message", typeof( Localizator ).Assembly );
    }
}
