namespace Aladdin.CAPI
{
    /// <summary>
    /// Алгоритм вычисления имитовставки на пароле PasswordBasedMac (RFC 4210 PKIX CMP).
    /// </summary>
    public class PBMACPKIX : IMac
    {
        // конструктор
        public PBMACPKIX(byte[] salt, IHash hashAlgorithm, int iterations, IMac macAlgorithm)
        {
            this.salt = salt; this.hashAlgorithm = hashAlgorithm; 
            
            this.iterations = iterations; this.macAlgorithm = macAlgorithm; 
        }
        // размер ключа зависит от пароля
        public int KeySize { get { return -1; } }

        // поддерживаемые размеры ключей
        public int[] KeySizes { get { return new int[0]; } }

        // размер имитовставки
        public int HashSize { get { return macAlgorithm.HashSize; } }

        // вычислить ключ на пароле и инициализировать алгоритм
        public void Init(IKey password)
        {
            // проверить возможность извлечения значения ключа
            if (password.Value == null) throw new UnextractableKeyException();

            // BASEKEY = OWF(password || salt)
            byte[] data = Tools.ArrayConcat(password.Value, salt);

            // вычислить хэш-значение
            byte[] key = Crypto.HashData(hashAlgorithm, data, 0, data.Length);

            // выполнить оставшиеся итерации
            for (int i = 1; i < iterations; i++) key = Crypto.HashData(hashAlgorithm, key, 0, key.Length);

            // инициализировать алгоритм
            macAlgorithm.Init(Key.FromBinary(key));
        }
        // захэшировать данные
        public void Update(byte[] data, int dataOff, int dataLen)
        {
            macAlgorithm.Update(data, dataOff, dataLen);
        }
        // получить имитовставку
        public int Finish(byte[] buf, int bufOff)
        {
            return macAlgorithm.Finish(buf, bufOff);
        }
        // синхропосылка, алгоритм хэширования, число итераций и алгоритм имитовставки
        private byte[] salt; private IHash hashAlgorithm; private int iterations; private IMac macAlgorithm;
    }
}
