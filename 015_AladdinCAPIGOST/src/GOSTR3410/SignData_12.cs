namespace Aladdin.CAPI.GOST.GOSTR3410
{
    ///////////////////////////////////////////////////////////////////////////
    // Подпись: алгоритм вычисления (ГОСТ Р 34.10-2012 с хэшированием ГОСТ Р 34.11-2012)
    ///////////////////////////////////////////////////////////////////////////
    public class SignData_12 : SignData
    {
        // размер хэш-значения (32 или 64 байта)
        private int hashSize; 

        // конструктор
        public SignData_12(int hashSize) { this.hashSize = hashSize; }

        // Алгоритм хэширования
        protected override IHash CreateHashAlgorithm(
            IKeyFactory keyFactory) { return new GOSTR3411.Hash_12(hashSize); }
    }
}
