namespace Aladdin.CAPI
{
    /// <summary>
    /// Алгоритм вычисления имитовставки на пароле PBMAC1 (RFC 2898 PKCS#5).
    /// </summary>
    public class PBMAC1 : IMac
    {
        // конструктор
        public PBMAC1(IKeyDerive keyDerive, IMac macAlgorithm)
        {
            this.keyDerive = keyDerive; this.macAlgorithm = macAlgorithm; 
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
            // синтезировать ключ аутентификации
            IKey key = keyDerive.DeriveKey(password, keyDerive.DeriveKeySize);
            
            // инициализировать алгоритм
            macAlgorithm.Init(key);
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
        // алгоритм вывода ключа и вычисления имитовставки
        private IKeyDerive keyDerive; private IMac macAlgorithm;
    }
}
