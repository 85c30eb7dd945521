/*
 * Attaches a reference to a provider key container to a certificate as its key-provider property.
 * The property tells CryptoAPI where the private key lives: the container name, provider name and
 * type, key set location and key spec. The property block is marshaled into unmanaged memory only
 * for the duration of the call.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using MelmeLin.Common.Crypto;

namespace MelmeLin.CAPI.Adapter
{
    public static partial class X509Certificate2Extensions
    {
        /// <summary>
        /// Связывает сертификат с закрытым ключом контейнера провайдера (CERT_KEY_PROV_INFO_PROP_ID),
        /// so the certificate added to an X509Store finds its key by container name and key spec.
        /// </summary>
        public static void SetPrivateKey(this X509Certificate2 certificate, Aladdin.CAPI.IProvider provider,
            string containerName, StoreLocation storeLocation, KeySpecs keySpec)
        {
            var cspProvider = provider as Aladdin.CAPI.CSP.Provider;

            var info = new CRYPT_KEY_PROV_INFO();
            info.pwszContainerName = containerName;
            info.pwszProvName = provider.Name;
            // Only a CSP provider has a native handle type; any other provider is recorded with
            // type 0.
            info.dwProvType = cspProvider != null ? cspProvider.Handle.Type : 0;
            // LocalMachine certificates point at the machine key set; any other location leaves
            // the user key set.
            info.dwFlags = storeLocation == StoreLocation.LocalMachine ? (uint)ProviderFlags.CRYPT_MACHINE_KEYSET : 0;
            info.cProvParam = 0;
            info.rgProvParam = IntPtr.Zero;
            // Any keySpec other than Signature maps to the exchange key.
            info.dwKeySpec = (uint)(keySpec == KeySpecs.Signature ? KeyType.AT_SIGNATURE : KeyType.AT_KEYEXCHANGE);

            IntPtr pInfo = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(CRYPT_KEY_PROV_INFO)));
            try
            {
                Marshal.StructureToPtr(info, pInfo, false);
                if (!CertSetCertificateContextProperty(certificate.Handle, (uint)CertContextPropId.CERT_KEY_PROV_INFO_PROP_ID, 0, pInfo))
                    throw new CryptographicException(Marshal.GetLastWin32Error());
            }
            finally
            {
                // DestroyStructure frees the unmanaged strings that StructureToPtr allocated for
                // the two name fields, and FreeHGlobal frees the block itself; both run even when
                // the call fails.
                Marshal.DestroyStructure(pInfo, typeof(CRYPT_KEY_PROV_INFO));
                Marshal.FreeHGlobal(pInfo);
            }
        }
    }
}
