/*
 * Opens a Windows system certificate store through X509Store and adds encoded certificates to it.
 * The constructor accepts only the "System" provider and opens the named store for reading and
 * writing at once, so Write works right away. Dispose closes the store.
 */
using System;
using System.Security.Cryptography.X509Certificates;

namespace Aladdin.CAPI.ANSI.Microsoft.CSP
{
    ///////////////////////////////////////////////////////////////////////////
    // Флаги системных хранилищ сертификатов
    ///////////////////////////////////////////////////////////////////////////
    public static class NS
    {
        public const uint CERT_SYSTEM_STORE_CURRENT_USER  = 0x00010000;
        public const uint CERT_SYSTEM_STORE_LOCAL_MACHINE = 0x00020000;
    }

    ///////////////////////////////////////////////////////////////////////////
    // Системное хранилище сертификатов ("System", имя, расположение)
    ///////////////////////////////////////////////////////////////////////////
    public class CertificateStore : IDisposable
    {
        private X509Store store; 

        /// <summary>
        /// Only an exact match with the local machine flag selects LocalMachine. Any other value,
        /// including zero or that flag combined with other bits, opens the current user's store.
        /// </summary>
        public CertificateStore(string provider, string name, uint flags)
        {
            // поддерживаются только системные хранилища
            if (provider != "System") throw new NotSupportedException(); 

            // открыть хранилище
            store = new X509Store(name, (flags == NS.CERT_SYSTEM_STORE_LOCAL_MACHINE) ? 
                StoreLocation.LocalMachine : StoreLocation.CurrentUser); 
            store.Open(OpenFlags.ReadWrite);
        }
        // записать сертификат
        public void Write(byte[] encoded) { store.Add(new X509Certificate2(encoded)); }

        public void Dispose() { store.Close(); }
    }
}
