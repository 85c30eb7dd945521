using System;
using Aladdin.ASN1;
using Aladdin.Logging;

namespace Aladdin.CAPI
{
    /// <summary>
	/// Алгоритм вычисления имитовставки на пароле по схеме PKCS12.
	/// </summary>
    public class PBMACPKCS12 : IMac
    {
        // методы создания преобразования
        public PBMACPKCS12(IHash hashAlgorithm, byte[] salt, int iterations)
        {
            // Any failure in building the HMAC or the key derivation is logged through
            // LoggedException.Decorate and rethrown; every method below wraps its work the same
            // way.
            try
            {
                // создать алгоритм HMAC на хэш-алгоритме
                this.macAlgorithm = new HMAC(hashAlgorithm);

                // запомнить используемый алгоритм вырабатывания ключа
                this.derivationAlgorithm = 
                    new PBKDFPKCS12(hashAlgorithm, salt, iterations, 3);
            }
            catch (Exception e) { throw LoggedException.Decorate(e); }
        }
        
        // размер ключа зависит от параметров вызова
        public int KeySize { get { return -1; } }

        // поддерживаемые размеры ключей
        public int[] KeySizes { get { return new int[0]; } }

        // размер хэш-кода
        public int HashSize { get { return macAlgorithm.HashSize; } }

        /// <summary>
        /// The derived key length equals the HMAC hash size, so a 20-byte hash gives a 20-byte key.
        /// Update and Finish pass straight to the HMAC and rely on the key set here.
        /// </summary>
        public void Init(IKey password)
        {
            try
            {
                // получить размер dkLen
                int dkLen = this.macAlgorithm.HashSize;

                // получить аутентифицирующий ключ на пароле
                IKey authKey = derivationAlgorithm.DeriveKey(password, dkLen);

                // запомнить аутентифицирующий ключ
                this.macAlgorithm.Init(authKey);
            }
            catch (Exception e) { throw LoggedException.Decorate(e); }
        }

		public void Update(byte[] data, int dataOff, int dataLen)
		{
            try
            {
                // передать данные на аутентификацию
                macAlgorithm.Update(data, dataOff, dataLen);
            }
            catch (Exception e) { throw LoggedException.Decorate(e); }
        }
            
        /// <summary>
        /// Returns the HMAC result unchanged.
        /// </summary>
        public int Finish(byte[] buf, int bufOff)
        {
            try
            {
                // получить значение имитовставки
                return macAlgorithm.Finish(buf, bufOff);
            }
            catch (Exception e) { throw LoggedException.Decorate(e); }
        }

        // алгоритм аутентификации
        private IMac        macAlgorithm;
        // алгоритм вырабатывания ключа
        private IKeyDerive  derivationAlgorithm;
    }
}
