/*
 * Defines the key names for authentication details as public static string fields, each holding
 * its own field name as its value.
 */
namespace MelmeLin.Common.ClaimsIdentity
{
    public static class JmsAuthInfo
    {
        /// <summary>
        /// Each read builds a new array from the fields' current values; it holds four keys and
        /// leaves out JmsClientWorkstationFullName.
        /// </summary>
        public static string[] All
        {
            get
            {
                return new[]
                {
                    JmsAuthInfoUserName,
                    JmsAuthInfoAccountSystemName,
                    JmsAuthInfoClientCredentialType,
                    JmsAuthInfoUserExternalId
                };
            }
        }

        public static string JmsAuthInfoUserName = "JmsAuthInfoUserName";
        public static string JmsAuthInfoAccountSystemName = "JmsAuthInfoAccountSystemName";
        public static string JmsAuthInfoClientCredentialType = "JmsAuthInfoClientCredentialType";
        public static string JmsAuthInfoUserExternalId = "JmsAuthInfoUserExternalId";
        public static string JmsClientWorkstationFullName = "JmsClientWorkstationFullName";
    }
}
