/*
 * Adds key handling to a password-protected container that keeps one CNG key handle, its key type
 * and extra mode flags. GetKeyHandle hands out non-owning copies of the stored handle, and only
 * when the requested type matches. Key IDs, private keys and certificates identify the single pair
 * by a one-byte key type. SetKeyPair encodes keys and imports them through the provider. Decrypt
 * and SignHash add the container's mode flags and run through the base class Invoke. Dispose frees
 * the stored handle before base disposal.
 */
using System;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ISO.PKCS.PKCS8;
using Aladdin.ASN1.ISO.PKIX;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

namespace Aladdin.CAPI.CNG
{
	public partial class Container : PasswordContainer, IDisposable
	{
        // получить дескриптор ключа
        public NKeyHandle GetKeyHandle(uint keyType)
        {
            // проверить тип ключа
            if (this.keyType != keyType) return NKeyHandle.Zero;
            // получить дескриптор ключевой пары
            NKeyHandle hKey = new NKeyHandle(this.hKey, 0);
            // вернуть дескриптор ключевой пары
            return hKey;
        }
        ///////////////////////////////////////////////////////////////////////
        // Интерфейс IContainer
        ///////////////////////////////////////////////////////////////////////
        public override byte[][] GetKeyIDs(KeyUsage keyUsage)
        {
            // Holds at most one pair. A keyType of 0 gives an empty array. Otherwise a single ID
            // is returned: the type byte, so keyType 1 gives {{1}}, or GetKeyID(keyUsage, 0) when
            // a usage is given.
            byte[] keyID; // указать номер ключевой пары
            byte[][] arr; // идентификаторы ключей
            if (keyType == 0) return new byte[0][];
            keyID = new byte[1]; keyID[0] = (byte)keyType;
            // при указании применения
            if (keyUsage != KeyUsage.none)
            { // получить номер ключа
                keyID = GetKeyID(keyUsage, 0); } 
            // создать массив идентификаторов
            arr = new byte[1][]; arr[0] = keyID;
            // вернуть результат
            return arr;
        }
        /// <summary>
        /// Only keyType[0] is used. GetKeyHandle returns NKeyHandle.Zero on a mismatch, and
        /// otherwise a copy with its destroy flag at 0, so the private key never frees the
        /// container's own handle.
        /// </summary>
        public override IPrivateKey GetPrivateKey(byte[] keyType)
        {
            // получить открытый ключ
            IPublicKey publicKey = GetPublicKey(keyType);
            // получить экземпляр провайдера
            NProvider provider = (NProvider)Info.Store.Provider;
            // получить дескриптор ключа
            NKeyHandle hKey = GetKeyHandle(keyType[0]);
            // в зависимости от алгоритма
            return provider.GetPrivateKey(publicKey.KeyFactory, this, hKey);
        }
        /// <summary>
        /// Only the first ID byte is passed to the store as the key type.
        /// </summary>
        public override void SetCertificate(byte[] keyID, Certificate certificate)
        {
            // установить сертификат
            ((ProviderStore)Info.Store).SetCertificate(this, keyID[0], certificate);
        }
        /// <summary>
        /// The base call runs first, then a null key number raises CryptographicException. Bit 0 of
        /// keyFlags becomes the exportable argument, 1 or 0. The handle returned by the import is
        /// released at once, and the pair stays stored under keyID[0].
        /// </summary>
        public override byte[] SetKeyPair(IRand rand, KeyUsage keyUsage, KeyFlags keyFlags, 
            IPublicKey publicKey, IPrivateKey privateKey)
        {
            // выполнить базовую функцию
            base.SetKeyPair(rand, keyUsage, keyFlags, publicKey, privateKey);
            // получить номер ключа
            byte[] keyID = GetKeyID(keyUsage); if (keyID == null)
                throw new CryptographicException(unchecked((int)0x8009002A)); 
            // закодировать открытый и закрытый ключи
            SubjectPublicKeyInfo pubInfo = PKI.EncodePublicKey(publicKey); 
            // The private key is encoded with null as its second argument.
            PrivateKeyInfo privInfo = PKI.EncodePrivateKey(privateKey, null); 
            // получить параметр экспортирования
            int exportable = ((int)keyFlags & 0x01);
            // сохранить ключевую пару
            NKeyHandle hKey = ((NProvider)Info.Store.Provider).ImportKeyPair(
                this, keyID[0], exportable, pubInfo, privInfo); hKey.Destroy();
            // вернуть номер ключа
            return keyID;
        }
        ///////////////////////////////////////////////////////////////////////
        // Конструктор
        ///////////////////////////////////////////////////////////////////////
        public byte[] Decrypt(NKeyHandle hKey, IntPtr padding, byte[] data, uint flags)
        {
            // The container's mode bits are ORed into the caller's flags, so both sets reach the
            // native call.
            DecryptAction action = new DecryptAction(hKey, padding, data, mode | flags);
            // The action's result is returned as the byte array; true is passed through to Invoke
            // unchanged.
            return (byte[])Invoke(action.Invoke, true);
        }
        public byte[] SignHash(NKeyHandle hKey, IntPtr padding, byte[] hash, uint flags)
        {
            SignHashAction action = new SignHashAction(hKey, padding, hash, mode | flags);
            return (byte[])Invoke(action.Invoke, true);
        }
        //////////////////////////////////////////////////////////////////////
        // Освобождение ресурсов
        //////////////////////////////////////////////////////////////////////
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing) 
            {
                // The finally runs base disposal even if destroying the key handle throws.
                try { hKey.Destroy(); }
                finally { base.Dispose(); }
            }
        }
        public sealed override void Dispose() 
        { 
            Dispose(true); 
            GC.SuppressFinalize(this);
        }
        //////////////////////////////////////////////////////////////////////
        // Переменные класса
        //////////////////////////////////////////////////////////////////////
        private NKeyHandle hKey; uint keyType, mode; 
	}
}
