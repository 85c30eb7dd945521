using System.ServiceModel;

namespace MelmeLin.Transport.STS.Proxies
{
    /// <summary>
    /// Ожидаемые удостоверения сервиса
    /// </summary>
    public static class EndpointIdentities
    {
        /// <summary>
        /// SPN службы узла: host/имя узла
        /// </summary>
        public static EndpointIdentity GenerateSpnIdentityFromHost(string host)
        {
            return EndpointIdentity.CreateSpnIdentity("host/" + host);
        }
    }
}
