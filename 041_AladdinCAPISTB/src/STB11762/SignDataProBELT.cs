using Aladdin.Logging;
using Aladdin.ASN1.ISO;

////////////////////////////////////////////////////////////////////////////////
// Реализация алгоритма формирования электронной подписи
// для алгоритма BELT-HASH
////////////////////////////////////////////////////////////////////////////////
namespace Aladdin.CAPI.STB.STB11762
{
    ////////////////////////////////////////////////////////////////////////
    // Алгоритм формирования ЭП в режиме обработки данных для 
    // BELT-HASH на асимметричном ключе
    ////////////////////////////////////////////////////////////////////////
    [
    PublicAspect
    ]
    public class SignDataProBELT : HashSignData
    {
        // параметры хэширования
        protected override AlgorithmIdentifier GetHashParameters(IKeyFactory keyFactory)
        {
            // параметры хэширования не определены
            return null; 
        }
        // создать алгоритм хэширования
        protected override IHash CreateHashAlgorithm(IKeyFactory keyFactory)
        {
            // создать алгоритм хэширования
            return new BELT.Hash(); 
        }
        // создать алгоритм ЭП
        protected override ISignHash CreateSignAlgorithm()
        {
            // вернуть алгоритм ЭП
            return new SignHash();   
        }
    }
}
