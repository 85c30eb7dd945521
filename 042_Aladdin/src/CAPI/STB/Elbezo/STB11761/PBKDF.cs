/*
 * Derives a 32-byte key from a password by hashing the password followed by the salt once with the
 * STB 1176.1 hash. It then rehashes the result iterations-1 more times. For iterations = 3 this
 * gives one initial hash and two loop passes, three in all. Salt and count are fixed per instance,
 * so each call with the same password gives the same key.
 */
using PostSharp.Aspects;


namespace Aladdin.CAPI.STB.Elbezo.STB11761
{
    ///////////////////////////////////////////////////////////////////////////
    // алгоритм создания ключа
    ///////////////////////////////////////////////////////////////////////////
    public class PBKDF : IKeyDerive
    {
        // конструктор
        public PBKDF(byte[] salt, int iterations)
        {    
            this.salt       = salt;
            this.iterations = iterations;
        }

        // параметры алгоритма
        public int DeriveKeySize  { get { return 32; }                    } 
        public int[] DeriveKeySizes {  get { return new int[] { 32 }; } } // 256 бит

        // создать ключ
        public IKey DeriveKey(IKey password, int keySize)
        {
            // проверить параметры
            if (password.Value == null)
                throw new UnextractableKeyException();
            // Only 32-byte keys can be requested; any other size is rejected before any hashing.
            if (keySize != 32)
                throw new InvalidKeyTypeException();

            // определить авс-константы
            byte[] avsConst = new byte[32] 
            { 
              0x4E, 0x4E, 0x9C, 0x9C, 0x9C, 0x9C, 0x4E, 0x4E, 0x9C, 0x9C, 0x4E, 0x4E, 0x4E, 0x4E, 0x9C, 0x9C,
              0x9C, 0x9C, 0x4E, 0x4E, 0x4E, 0x4E, 0x9C, 0x9C, 0x4E, 0x4E, 0x9C, 0x9C, 0x9C, 0x9C, 0x4E, 0x4E
            };

            // создать алгоритмы хэширования
            IHash hash = new Aladdin.CAPI.STB.STB11761.Hash(avsConst);

            // первоначальное вычисление хэша
            byte[] hashData = Tools.ArrayConcat(password.Value, salt);
            hashData = Crypto.HashData(hash, hashData, 0, hashData.Length);

            // несколько шагов хэширования
            for (int i = 0; i < iterations-1; i++)
            {
                // Each pass hashes the previous digest alone; the salt only enters the first hash.
                // With iterations of 1 or less the loop never runs, leaving a single hash.
                hashData = Crypto.HashData(hash, hashData, 0, hashData.Length);
            }

            // вернуть ключ
            return Key.FromBinary(hashData);
        }

        // закрытые данные
        private byte[] salt;
        private int iterations;
    }
}
