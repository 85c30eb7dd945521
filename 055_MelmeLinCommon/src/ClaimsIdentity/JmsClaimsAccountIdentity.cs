namespace MelmeLin.Common.ClaimsIdentity
{
    /// <summary>
    /// Names of the extra details of a user sign-in, used as XML element names and as keys in the
    /// token's properties.
    /// </summary>
    public static class JmsClaimsUserAccountIdentity
    {
        public static string TokenAuthenticationData = "TokenAuthenticationData";
        public static string CryptoParameter = "CryptoParameter";
        public static string ClientAssemblyVersionParameter = "ClientAssemblyVersionParameter";
        public static string ClientTransportVersionParameter = "ClientTransportVersionParameter";
    }

    /// <summary>
    /// Names of the extra details of a workstation sign-in, used the same way.
    /// </summary>
    public static class JmsClaimsWorkstationAccountIdentity
    {
        public static string IsWorkstation = "IsWorkstation";
        public static string JmsClientDnsName = "JmsClientDnsName";
        public static string JmsClientOSName = "JmsClientOSName";
        public static string JmsClientOSVersion = "JmsClientOSVersion";
    }
}
