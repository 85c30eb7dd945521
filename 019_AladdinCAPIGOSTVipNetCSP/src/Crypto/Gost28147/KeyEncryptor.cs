/*
 * Wraps and unwraps a GOST 28147 content key under a key-encryption key (KEK) through the CSP's
 * SIMPLEBLOB export and import. EncryptKey exports the key and repacks the result as the UKM
 * followed by the encrypted bytes. DecryptKey takes that same fixed-size layout, rebuilds a
 * SIMPLEBLOB header and S-box parameters around it, and imports it. Both methods set the
 * algorithm, the IV (the UKM) and the S-box on the KEK handle before the CSP call, because export
 * and import read those handle parameters.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

using Aladdin.ASN1;
using Aladdin.CAPI.CSP;

using Aladdin.CAPI.GOST.VipNet.CSP.Constants;

namespace Aladdin.CAPI.GOST.VipNet.CSP.Crypto.Gost28147
{
    /////////////////////////////////////////////////////////////////////////////
    // Утилиты шифрования/расшифрования ключа
    /////////////////////////////////////////////////////////////////////////////
    internal class KeyEncryptor
    {
        /////////////////////////////////////////////////////////////////////////
        // Зашифрование ключа на ключе зашифрования ключа
        /////////////////////////////////////////////////////////////////////////
        public static byte[] EncryptKey(uint algId, string sboxOid, byte[] ukm, 
            KeyHandle hKek, KeyHandle hCek)
        {
            // Зашифровать ключ
            byte[] wrappedKey = new byte[GostConstants.GOST28147_MAX_ENCRYPTED_KEY_SIZE];

            // The output starts with the UKM, so ukm must hold at least GOST28147_UKM_LENGTH bytes
            // or Array.Copy throws.
            Array.Copy(ukm, 0, wrappedKey, 0, GostConstants.GOST28147_UKM_LENGTH);

            // Установить параметры ключа шифрования ключа
            Handle.SetParam(hKek, GostConstants.KP_ALGID, algId);
            // The UKM becomes the KEK's IV, which binds the wrapped key to it; DecryptKey later
            // sets the same value, read back from the stored prefix.
            Handle.SetParam(hKek, GostConstants.KP_IV, ukm);
            Handle.SetParam(hKek, GostConstants.KP_SBOX, sboxOid);

            // Выполнить зашифрование ключа
            uint size = hCek.Export(hKek, GostConstants.SIMPLEBLOB, 0, IntPtr.Zero, 0);
            // The first Export call, with a null buffer, only reports the needed size; this
            // allocation is sized from it and the second call fills it.
            IntPtr blob = Marshal.AllocHGlobal((int)size);
            try
            {
                size = hCek.Export(hKek, GostConstants.SIMPLEBLOB, 0, blob, size);
                // Skips the blob header and the UKM copy inside the blob, then takes the remaining
                // MAX_ENCRYPTED_KEY_SIZE minus UKM_LENGTH bytes, so wrappedKey is always exactly
                // GOST28147_MAX_ENCRYPTED_KEY_SIZE bytes long.
                Marshal.Copy(new IntPtr(
                    blob.ToInt64() + Marshal.SizeOf(typeof(CRYPT_SIMPLEBLOB_HEADER)) + GostConstants.GOST28147_UKM_LENGTH), 
                    wrappedKey, GostConstants.GOST28147_UKM_LENGTH, GostConstants.GOST28147_MAX_ENCRYPTED_KEY_SIZE - GostConstants.GOST28147_UKM_LENGTH);
            }
            finally { Marshal.FreeHGlobal(blob); }
            
            return wrappedKey;
        }

        /////////////////////////////////////////////////////////////////////////
        // Расшифрование ключа на ключе зашифрования ключа
        /////////////////////////////////////////////////////////////////////////
        public static KeyHandle DecryptKey(ContextHandle hContext, uint algId, string sboxOid, 
            KeyHandle hKek, byte[] wrappedCek)
        {
            // Only the exact length that EncryptKey produces is accepted, since the UKM prefix and
            // the blob offsets below are fixed.
            if (wrappedCek.Length != GostConstants.GOST28147_MAX_ENCRYPTED_KEY_SIZE) 
                throw new InvalidDataException(Localization.Message.E_ENC_KEY_HAS_UNCORRECT_SIZE);                       
      
            // Выделить vector инициализации
            byte[] ukm = new byte[GostConstants.GOST28147_UKM_LENGTH];
            Array.Copy(wrappedCek, 0, ukm, 0, GostConstants.GOST28147_UKM_LENGTH);

            // Сформировать заголовок ключа
            BLOBHEADER blobHeader = new BLOBHEADER();
            {
                blobHeader.bType = (byte)GostConstants.SIMPLEBLOB;
                // The header fields are set by hand, and aiKeyAlg names GOST 28147 as the
                // algorithm of the recovered key.
                blobHeader.bVersion = 0x10;
                blobHeader.reserved = 0;
                blobHeader.aiKeyAlg = GostConstants.CALG_G28147;
            }            
            CRYPT_SIMPLEBLOB_HEADER simpleBlobHeader = new CRYPT_SIMPLEBLOB_HEADER();
            {
                simpleBlobHeader.m_BlobHeader = blobHeader;                    
                simpleBlobHeader.m_Magic = GostConstants.CRYPT_SIMPLEBLOB_MAGIC;
                // m_EncryptKeyAlgId carries the caller's wrapping algorithm, the same algId that
                // is set on the KEK below.
                simpleBlobHeader.m_EncryptKeyAlgId = algId;
            }

            // Выделить область совместимости
            byte[] parameters = new Sequence<ObjectIdentifier>(
                new ObjectIdentifier[] { new ObjectIdentifier(sboxOid) }).Encoded;

            // Общий размер
            uint size = (uint)(Marshal.SizeOf(typeof(CRYPT_SIMPLEBLOB)) - 1 + parameters.Length);

            // Сохранить BLOB ключа
            byte[] blob = new byte[size];

            // The blob is the header, then the whole wrapped key (UKM plus encrypted bytes)
            // directly after it, then the DER-encoded sequence holding the single S-box OID; its
            // total size is SizeOf(CRYPT_SIMPLEBLOB) minus one plus the parameter length.
            Array.Copy(StructToArray(simpleBlobHeader), blob, Marshal.SizeOf(simpleBlobHeader));
            Array.Copy(wrappedCek, 0, blob, Marshal.SizeOf(simpleBlobHeader), wrappedCek.Length);
            Array.Copy(parameters, 0, blob, Marshal.SizeOf(simpleBlobHeader) + wrappedCek.Length, parameters.Length);

            // Установить параметры ключа шифрования ключа
            if ((hContext.GetProviderVersion() & 0xFFFFu) >= 0x0402u)
            {
                // Providers whose low 16 version bits are 0x0402 or higher get the algorithm under
                // parameter id 108 instead of KP_ALGID.
                Handle.SetParam(hKek, 108u, algId);
            }
            else
            {
                Handle.SetParam(hKek, GostConstants.KP_ALGID, algId);
            }
            Handle.SetParam(hKek, GostConstants.KP_IV, ukm);
            Handle.SetParam(hKek, GostConstants.KP_SBOX, sboxOid);

            // Выполнить расшифрование
            IntPtr buffer = Marshal.AllocHGlobal((int)size);
            try
            {
                // The managed blob is copied into unmanaged memory for ImportKey, and the finally
                // block frees that memory on every path, including after the return.
                Marshal.Copy(blob, 0, buffer, blob.Length);

                // Расшифровать ключ
                KeyHandle hCek = hContext.ImportKey(hKek, buffer, size, GostConstants.SIMPLEBLOB);
                // If resetting the algorithm fails, the newly imported handle is destroyed before
                // rethrowing so it does not leak; on success the caller owns it.
                try
                {
                    // Восстановить алгоритм
                    Handle.SetParam(hCek, GostConstants.KP_ALGID, GostConstants.CALG_G28147);
                }
                catch { hCek.Destroy(); throw; }

                return hCek;
            }
            finally { Marshal.FreeHGlobal(buffer); }
        }

        /////////////////////////////////////////////////////////////////////////
        // Формирование массива из структуры
        /////////////////////////////////////////////////////////////////////////
        private static byte[] StructToArray(object obj)
        {
            // The structure is marshalled to unmanaged memory and copied back, which yields its
            // native byte layout for the blob header.
            IntPtr ub = Marshal.AllocHGlobal(Marshal.SizeOf(obj));

            byte[] buffer = new byte[Marshal.SizeOf(obj)];
            try
            {
                // fDeleteOld is false because the memory was just allocated and holds no earlier
                // structure.
                Marshal.StructureToPtr(obj, ub, false);                    
                Marshal.Copy(ub, buffer, 0, Marshal.SizeOf(obj));
            }
            finally { Marshal.FreeHGlobal(ub); }

            return buffer;
        }                
    };
}
