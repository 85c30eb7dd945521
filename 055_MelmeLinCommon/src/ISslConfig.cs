namespace MelmeLin.Common
{
    /// <summary>
    /// Shared by the client-manager and integration-manager configurations to select a certificate.
    /// </summary>
    public interface ISslConfig
    {
        /// <summary>
        /// Идентификатор выбираемого сертификата
        /// </summary>
        string Thumbprint { get; }
    }
}
