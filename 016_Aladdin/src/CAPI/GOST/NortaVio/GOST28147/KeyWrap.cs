/*
 * Wraps a key value under a GOST 28147 key-encryption key and unwraps it again. On wrapping, an
 * 8-byte ukm is either supplied or drawn from the random source. The ukm seeds the imito MAC over
 * the plain key value, and the value itself is encrypted in ECB mode. The output is ukm,
 * ciphertext and MAC joined together. Unwrapping splits that layout, decrypts, recomputes the MAC
 * and compares it. DiversifyKey lets a subclass change the key used by both operations.
 */
using System;
using System.IO;

using Aladdin.CAPI;

////////////////////////////////////////////////////////////////////////
// Алгоритмы ключевого обмена ГОСТ 28147
////////////////////////////////////////////////////////////////////////
namespace Aladdin.CAPI.GOST.NortaVio.GOST28147
{
	////////////////////////////////////////////////////////////////////
	// Ключевой обмен ГОСТ 28147
	////////////////////////////////////////////////////////////////////
	public class KeyWrap : IKeyWrap
	{
		// конструктор
		public KeyWrap(string sboxOID, byte[] ukm) 
		{ 
			// A null ukm makes EncryptKey generate a fresh random ukm on each call.
			this.sboxOID = sboxOID; this.ukm = ukm;
		}

        // размер ключа в байтах
		public int KeySize { get { return 32; } }

        // допустимые размеры ключа в байтах
        public int[] KeySizes { get { return new int[] { 32 }; } }

        // развертывание ключа
        protected virtual IKey DiversifyKey(string sboxOID, byte[] ukm, IKey key) 
        { 
            // The base version uses the key-encryption key unchanged.
            return key; 
        }

        // алгоритм шифрования
        protected virtual ICipher GetCipher(string sboxOID)
        {
            // ECB without padding needs the value's length to be a multiple of the block size; a
            // 32-byte key gives 32 bytes of ciphertext.
            return new BlockCipher(sboxOID, KeyMeshing.None, 
                CipherMode.ECB, PaddingMode.None, null);
        }

        // алгоритм имитозащиты
        protected virtual IMac GetImito(string sboxOID, byte[] start)
        {
            // The ukm is the MAC start value, so both sides must use the same ukm.
            return new Imito(sboxOID, KeyMeshing.None, start);
        }

        // закрытие ключа
        public byte[] EncryptKey(IRand rand, IKey key, IKey wrappedKey)
        {
            // A key whose value cannot be read cannot be wrapped.
            byte[] wrappingData = wrappedKey.Value; if (wrappingData == null)
                throw new UnextractableKeyException();

            // указать значение ukm
            byte[] ukm = this.ukm; if (ukm == null) 
            {
                // случайно равномерно сгенерировать ukm
                ukm = new byte[8]; rand.Generate(ukm, 0, ukm.Length);
            }

            // развернуть ключ
            key = DiversifyKey(sboxOID, ukm, key);

            // создать алгоритмы
            IMac imito   = GetImito  (sboxOID, ukm);
            // The MAC covers the plain key value, not the ciphertext, under the possibly
            // diversified key.
            ICipher gost = GetCipher (sboxOID);

            // рассчитать имитовставку
            byte[] mac = Crypto.MacData(imito, key, 
                wrappingData, 0, wrappingData.Length);

            // выполнить шифрование
            byte[] wrappedData = Crypto.EncryptData(gost, key, 
                wrappingData, 0, wrappingData.Length);

            // вернуть зашифрованный ключ
            return Aladdin.CAPI.Tools.ArrayConcat<byte>(ukm, wrappedData, mac); 
        }

        // раскрытие ключа
        public IKey DecryptKey(IKey key, byte[] wrappedCEK)
        {
            // 44 bytes = 8 ukm + 32 encrypted key + 4 MAC bytes.
            if (wrappedCEK.Length != 12 + 32)
                throw new InvalidDataException();

            // извлечь компоненты
            byte[] ukm         = new byte[8];  Array.Copy(wrappedCEK, 0, ukm,         0,  8);
            byte[] wrappedData = new byte[36]; Array.Copy(wrappedCEK, 8, wrappedData, 0, 36);
            
            // развернуть ключ
            key = DiversifyKey(sboxOID, ukm, key);

            // создать алгоритмы
            IMac imito   = GetImito  (sboxOID, ukm);
            // Decryption reads the ciphertext straight from the input, 32 bytes at offset 8.
            ICipher gost = GetCipher (sboxOID);

            // выполнить расшифрование
            byte[] unwrappedData = Crypto.DecryptData(gost, key, 
                wrappedCEK, 8, 32); 
            
            // рассчитать имитовставку
            byte[] mac = Crypto.MacData(imito, key, 
                unwrappedData, 0, unwrappedData.Length);

            // проверить имитовставку
            if (Aladdin.CAPI.Tools.ArrayEquals<byte>(mac, 0, wrappedCEK, 40, 4))
                return Key.FromBinary(unwrappedData);

            // A wrong key-encryption key or any altered byte ends here.
            throw new InvalidDataException(); 
        }
        /// <summary>
        /// Both are fixed at construction and shared by every wrap and unwrap.
        /// </summary>
        private string sboxOID; private byte[] ukm;
    }

	////////////////////////////////////////////////////////////////////
	// Ключевой обмен NortaVio KEK
	////////////////////////////////////////////////////////////////////
	public class KeyDiversifyWrap : KeyWrap
	{
		// конструктор
		public KeyDiversifyWrap(string sboxOID, byte[] ukm) : base(sboxOID, ukm) {}

        // развертывание ключа
        protected override IKey DiversifyKey(string sboxOID, byte[] ukm, IKey key)
        { 
            // Derives a 32-byte key from the key-encryption key, sbox and ukm, so each ukm gives a
            // different effective key.
            return new KeyDiversify(sboxOID, ukm).DeriveKey(key, 32);
        }
	}
}
