/*
 * Creates Diffie-Hellman key pairs in the provider with the key factory's domain parameters, and
 * reads the private exponent back from an existing key. Generate asks for an uncomputed key, loads
 * P, G and Q into it through SetParam, then sets X so the provider computes the pair. The X
 * property exports the private key blob once, checks its header, skips P and G, and caches X.
 */
using System;
using System.Runtime.InteropServices;
using Aladdin.Math;
using Aladdin.CAPI.CSP;

namespace Aladdin.CAPI.ANSI.Microsoft.CSP.DH
{
    ///////////////////////////////////////////////////////////////////////////
    // Генерация ключей DH с параметрами фабрики (CRYPT_PREGEN, KP_P, KP_G, KP_Q, KP_X)
    ///////////////////////////////////////////////////////////////////////////
    public class KeyPairGenerator : CAPI.CSP.KeyPairGenerator
    {
        public KeyPairGenerator(CAPI.CSP.Provider provider, IKeyFactory keyFactory) : base(provider, keyFactory) {}

        // установить параметр в формате CRYPT_DATA_BLOB
        private static void SetParam(KeyHandle hKey, uint param, BigInteger value, int length)
        {
            // Reverses the bytes from ToByteArrayU and sizes the array to exactly length bytes, so
            // extra room is zero-filled at the end and longer values are cut at the end.
            byte[] data = value.ToByteArrayU(); Array.Reverse(data); Array.Resize(ref data, length); 

            // разместить данные и структуру { cbData, pbData }
            IntPtr pbData = Marshal.AllocHGlobal(data.Length); IntPtr pBlob = Marshal.AllocHGlobal(2 * IntPtr.Size); 
            try {
                // The 32-bit cbData goes at offset 0 and pbData at offset IntPtr.Size, which keeps
                // the pointer aligned on 64-bit platforms; both buffers are freed only after
                // hKey.SetParam has returned.
                Marshal.Copy(data, 0, pbData, data.Length); Marshal.WriteInt32(pBlob, data.Length); 
                Marshal.WriteIntPtr(pBlob, IntPtr.Size, pbData); hKey.SetParam(param, pBlob, 0); 
            }
            finally { Marshal.FreeHGlobal(pBlob); Marshal.FreeHGlobal(pbData); }
        }
        protected override KeyHandle Generate(CAPI.CSP.Container container, uint keyType, uint keyFlags)
        {
            // параметры ключа
            ANSI.DH.IParameters parameters = (ANSI.DH.IParameters)keyFactory.Parameters; 
            // Byte length rounded up, e.g. a 1023-bit P gives 128 bytes; in the flags, 128 << 19
            // equals 1024 << 16, the bit length in the upper 16 bits.
            int length = (parameters.P.BitLength + 7) / 8; 

            // создать ключ без вычисления (CRYPT_PREGEN)
            KeyHandle hKey = provider.GenerateKey(container, (uint)CALG_ID.CALG_DH_SF, keyFlags | 0x40 | ((uint)length << 19)); 
            try {
                // установить параметры и вычислить ключ
                SetParam(hKey, 11, parameters.P, length); SetParam(hKey, 12, parameters.G, length); 
                SetParam(hKey, 13, parameters.Q, (parameters.Q.BitLength + 7) / 8); 
                // Setting X with no data must come after the parameters, since it makes the
                // provider compute the key from them; on any failure the handle is destroyed
                // before rethrowing.
                hKey.SetParam(KP.X, IntPtr.Zero, 0); return hKey; 
            }
            catch { hKey.Destroy(); throw; }
        }
    }
    ///////////////////////////////////////////////////////////////////////////
    // Личный ключ DH
    ///////////////////////////////////////////////////////////////////////////
    public class PrivateKey : CAPI.CSP.PrivateKey, ANSI.DH.IPrivateKey
    {
        /// <summary>
        /// Cached private exponent; null until X is first read.
        /// </summary>
        private BigInteger x; 

        public PrivateKey(CAPI.CSP.Container container, IKeyFactory keyFactory, KeyHandle hKeyPair, uint keyType)
            : base(container, keyFactory, hKeyPair, keyType) {}

        public PrivateKey(CAPI.CSP.Provider provider, IKeyFactory keyFactory, KeyHandle hKeyPair, uint keyType)
            : base(provider, keyFactory, hKeyPair, keyType) {}

        // личный ключ из PRIVATEKEYBLOB (DH2: P, G, X)
        public virtual BigInteger X 
        { 
            get {
                if (x != null) return x; byte[] blob = Handle.Export(KeyHandle.Zero, Microsoft.CSP.Provider.PRIVATEKEYBLOB, 0); 

                // проверить сигнатуру DH2
                int offset = 0; int bits; if (Microsoft.CSP.Provider.ReadHeader(blob, Microsoft.CSP.Provider.PRIVATEKEYBLOB, ref offset, out bits) != 0x32484400)
                {
                    throw new System.IO.InvalidDataException(); 
                }
                // Skips P and G, each bits/8 bytes, then reads X of the same width; with 1024
                // bits, 256 bytes are skipped and 128 read.
                offset += 2 * (bits / 8); x = Microsoft.CSP.Provider.ReadInteger(blob, ref offset, bits / 8); return x; 
            }
        }
        /// <summary>
        /// Shallow copy, so the clone shares the cached x and the key handle.
        /// </summary>
        public object Clone() { return MemberwiseClone(); }
    }
}
