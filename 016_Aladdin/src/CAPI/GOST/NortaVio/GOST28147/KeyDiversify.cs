using Aladdin.Logging;
using Aladdin.ASN1;
using Aladdin.CAPI;
using Aladdin.CAPI.GOST;

namespace Aladdin.CAPI.GOST.NortaVio.GOST28147
{
    ////////////////////////////////////////////////////////////////////////////////
    // Диверсификатор: HKEY -> KEY
    ////////////////////////////////////////////////////////////////////////////////
    public class KeyDiversify : IKeyDerive
    {
        private byte[] ukm;

        // профиль параметров алгоритма
        protected string SboxOID { get; private set; }

        // конструктор
        public KeyDiversify(string sboxOID, byte[] ukm)
        {
            // сохранить параметры
            SboxOID = sboxOID;
            this.ukm = ukm;
        }

        // размер ключа
        public int DeriveKeySize { get { return 32; } }

        // размеры ключа
        public int[] DeriveKeySizes { get { return new int[] { 32 }; } }

        // алгоритм зашифрования ключа
        protected virtual ICipher GetCipher(string sboxOID, byte[] iv) 
        { 
            // CFB with no padding keeps the 32-byte key at its length, which is four 8-byte
            // blocks.
            return new BlockCipher(sboxOID, KeyMeshing.None, CipherMode.CFB, PaddingMode.None, iv); 
        }

        // значение ключа
        protected virtual byte[] GetKeyValue(IKey key)
        {
            // получить область данных
            byte[] keyValue = key.Value;

            // проверить наличие
            if (keyValue == null) throw new UnextractableKeyException();

            // значение ключа
            return keyValue;
        }
        
        // выработать производный ключ
        public IKey DeriveKey(IKey key, int keySize)
        {
            // параметры GOST
			int i;
			int t;
			uint[] input32 = new uint[2];          
			uint bit = 0x01;
			byte[] ukmData = new byte[8];          	
			// The copy is encrypted in place each round, so the caller's key bytes stay unchanged.
			byte[] keyData = (byte[])GetKeyValue(key).Clone();

			key = Key.FromBinary(keyData);

			// проверить размер ключа
			if (keySize != 32) throw new InvalidKeyTypeException(); 

			for (i = 0; i < 8; i++)
			{
				// K0IN := (NUM0 and CN0) plus (NUM1 and CN1) plus 
				//	      (NUM2 and CN2) plus (NUM3 and CN3) plus
				//	      (NUM4 and CN4) plus (NUM5 and CN5) plus
				//	      (NUM6 and CN6) plus (NUM7 and CN7);
				input32[0] = input32[1] = 0; 
				// The bit mask restarts at bit 0 in every round.
				bit = 0x01;
				for (int j = 0; j < 8; j++)
				{
					// Reads key word j as little-endian from bytes 4j to 4j+3.
					uint inp32 = keyData[j * 4] | ((uint)keyData[j * 4 + 1] << 8) |
									   ((uint)keyData[j * 4 + 2] << 16) | ((uint)keyData[j * 4 + 3] << 24);
					// A set bit j of ukm[i] adds word j to input32[0], a clear bit adds it to
					// input32[1]. For example, ukm[i] = 0x05 sends words 0 and 2 to input32[0] and
					// the other six to input32[1]. ukm must hold at least 8 bytes, or indexing
					// fails.
					t = (bit & ukm[i])>0 ? 0 : 1;
					// Sums wrap modulo 2^32 in the default unchecked context.
					input32[t] = input32[t] + inp32;
					bit <<= 1;
				}
				// Both sums are written low byte first to form the 8-byte IV for this round.
				ukmData[0] = (byte)(input32[0] & 0xFF);
				ukmData[1] = (byte)((input32[0] >> 8) & 0xFF);
				ukmData[2] = (byte)((input32[0] >> 16) & 0xFF);
				ukmData[3] = (byte)((input32[0] >> 24) & 0xFF);
				ukmData[4] = (byte)(input32[1] & 0xFF);
				ukmData[5] = (byte)((input32[1] >> 8) & 0xFF);
				ukmData[6] = (byte)((input32[1] >> 16) & 0xFF);
				ukmData[7] = (byte)((input32[1] >> 24) & 0xFF);

				// определить алгоритм шифрования
				ICipher cipher = GetCipher(SboxOID, ukmData);

				// создать алгоритм шифрования с новым ключом
				ITransform encryption = cipher.GetEncryption(key);

				// выработать значение ключа
				encryption.Init(); encryption.Finish(keyData, 0, keyData.Length, keyData, 0);
			}
			// вернуть ключ
			return key;
		}
    }
}
