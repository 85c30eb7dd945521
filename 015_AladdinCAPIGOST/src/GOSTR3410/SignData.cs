using Aladdin.ASN1.ISO;

namespace Aladdin.CAPI.GOST.GOSTR3410
{
    ///////////////////////////////////////////////////////////////////////////
    // Подпись: алгоритм вычисления
    ///////////////////////////////////////////////////////////////////////////
    public class SignData : HashSignData
    {
        // Алгоритм хэширования
        protected override AlgorithmIdentifier GetHashParameters(
            IKeyFactory keyFactory) { return null; }

        // Алгоритм хэширования
        protected override IHash CreateHashAlgorithm(
            IKeyFactory keyFactory)
        {
            // получить дополнительные параметры
            ISignParameters paremeters = 
                (ISignParameters)keyFactory.Parameters;

            // вернуть алгоритм хэширования
            return new GOSTR3411.Hash(
                paremeters.SBox, paremeters.H
                ); 
        }

        // Алгоритм вычисления подписи
        protected override ISignHash CreateSignAlgorithm()
        {
            // вернуть алгоритм вычисления
            return new SignHash();
        }
    }
}
