/*
 * Wraps a crypt32 certificate store handle: the constructor opens the store and throws if no
 * handle comes back, Write adds encoded certificates to it, and Dispose closes it. The handle is
 * the only shared state, so Write must be called after construction and before Dispose.
 */
using System;
using System.Runtime.InteropServices;

namespace Aladdin.CAPI.ANSI.Microsoft.CSP
{
    ///////////////////////////////////////////////////////////////////////////
    // Хранилище сертификатов (crypt32.dll)
    ///////////////////////////////////////////////////////////////////////////
    public class CertificateStore : IDisposable
    {
        /// <summary>
        /// CharSet.Unicode makes pvPara a wide string, while the provider name is forced to an ANSI
        /// string by its MarshalAs attribute.
        /// </summary>
        [DllImport("crypt32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr CertOpenStore([MarshalAs(UnmanagedType.LPStr)] string lpszStoreProvider,
            uint dwEncodingType, IntPtr hCryptProv, uint dwFlags, string pvPara);
        [DllImport("crypt32.dll", SetLastError = true)]
        private static extern bool CertAddEncodedCertificateToStore(IntPtr hCertStore, uint dwCertEncodingType,
            byte[] pbCertEncoded, uint cbCertEncoded, uint dwAddDisposition, IntPtr ppCertContext);
        [DllImport("crypt32.dll", SetLastError = true)]
        private static extern bool CertCloseStore(IntPtr hCertStore, uint dwFlags);

        // описатель хранилища
        private IntPtr hStore;

        // открыть хранилище (например, "System", "My")
        public CertificateStore(string provider, string name, uint flags)
        {
            // Encoding type 0 and a zero provider handle are passed, so only the provider, flags
            // and store name select the store.
            hStore = CertOpenStore(provider, 0, IntPtr.Zero, flags, name);

            if (hStore == IntPtr.Zero) throw new CryptographicException(Marshal.GetLastWin32Error());
        }
        // записать сертификат (X509_ASN_ENCODING | PKCS_7_ASN_ENCODING, CERT_STORE_ADD_REPLACE_EXISTING)
        public void Write(byte[] certificate)
        {
            // A null certificate fails at certificate.Length with a NullReferenceException before
            // the native call; IntPtr.Zero asks for no certificate context back, so nothing needs
            // freeing afterwards.
            if (!CertAddEncodedCertificateToStore(hStore, 0x00010001, 
                certificate, (uint)certificate.Length, 3, IntPtr.Zero))
            {
                throw new CryptographicException(Marshal.GetLastWin32Error());
            }
        }
        // закрыть хранилище
        public void Dispose()
        {
            // Zeroing the handle after closing makes a second Dispose call do nothing.
            if (hStore != IntPtr.Zero) { CertCloseStore(hStore, 0); hStore = IntPtr.Zero; }
        }
    }
}
