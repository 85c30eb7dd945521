using Aladdin.ASN1.ISO;

namespace Aladdin.CAPI.GOST.GOSTR3410
{
    ///////////////////////////////////////////////////////////////////////////
    // Подпись: алгоритм проверки
    ///////////////////////////////////////////////////////////////////////////
    public class VerifyData : HashVerifyData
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

        // Алгоритм проверки подписи
        protected override IVerifyHash CreateVerifyAlgorithm()
        {
            // вернуть алгоритм проверки
            return new VerifyHash();
        }
    }
}
