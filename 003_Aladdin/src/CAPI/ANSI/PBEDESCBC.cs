using Aladdin.Logging;

namespace Aladdin.CAPI.ANSI
{
    // PBEDESCBC-алгоритм шифрования
    public class PBEDESCBC : PBES1
    {
        // конструктор
        public PBEDESCBC(IHash hashAlgorithm, byte[] salt, int iterations)
            : base (hashAlgorithm, salt, iterations)
        {
        }

        // создать алгоритм шифрования
        protected override ICipher CreateCipher(byte[] iv)
        {
			// вернуть алгоритм 
			return new DES(CipherMode.CBC, PaddingMode.PKCS7, iv);
        }

        // размер ключа
        protected override int KeyLength { get { return 8; } }
        // размер блока
        protected override int BlockLength { get { return 8; } }
    }
}
