/*
 * Declares, inside a partial static class, the Windows CryptoAPI constants, structures and two
 * Crypt32 entry points. The entry points attach key-provider information to a certificate context
 * and add a context to a store.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

namespace MelmeLin.CAPI.Adapter
{
    public static partial class X509Certificate2Extensions
    {
        public enum KeyType
        {
            /// <summary>
            /// These are the same values as the Windows AT_KEYEXCHANGE and AT_SIGNATURE key
            /// specifications.
            /// </summary>
            AT_KEYEXCHANGE = 1,
            AT_SIGNATURE = 2
        }

        public enum ProviderFlags
        {
            /// <summary>
            /// These are Windows flag values: 0x20 selects the machine key set instead of the
            /// user's, and 0x40 forbids provider UI.
            /// </summary>
            CRYPT_MACHINE_KEYSET = 0x00000020,
            CRYPT_SILENT = 0x00000040
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        internal struct CRYPT_KEY_PROV_PARAM
        {
            public uint dwParam;

            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)]
            public byte[] pbData;

            public uint cbData;

            public uint dwFlags;
        }

        /// <summary>
        /// Mirrors the native CRYPT_KEY_PROV_INFO; names are marshaled as UTF-16 strings and
        /// rgProvParam points to cProvParam native parameter entries.
        /// </summary>
        internal struct CRYPT_KEY_PROV_INFO
        {
            [MarshalAs(UnmanagedType.LPWStr)]
            public string pwszContainerName;

            [MarshalAs(UnmanagedType.LPWStr)]
            public string pwszProvName;

            public uint dwProvType;
            public uint dwFlags;
            public uint cProvParam;
            public IntPtr rgProvParam;
            public uint dwKeySpec;
        }

        public enum CertContextPropId
        {
            CERT_KEY_PROV_INFO_PROP_ID = 2
        }

        public enum CertStoreDisposition
        {
            /// <summary>
            /// With this disposition the store adds the certificate even when a matching one is
            /// already present.
            /// </summary>
            CERT_STORE_ADD_ALWAYS = 4
        }

        [DllImport("Crypt32.dll", EntryPoint = "CertSetCertificateContextProperty", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool CertSetCertificateContextProperty(IntPtr pCertContext, uint dwPropId, uint dwFlags, IntPtr pvData);

        [DllImport("Crypt32.dll", EntryPoint = "CertAddCertificateContextToStore", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool CertAddCertificateContextToStore(IntPtr hCertStore, IntPtr pCertContext, uint dwAddDisposition, IntPtr ppStoreContext);
    }
}
