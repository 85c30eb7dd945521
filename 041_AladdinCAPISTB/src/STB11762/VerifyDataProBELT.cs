using Aladdin.Logging;
using Aladdin.ASN1.ISO;

////////////////////////////////////////////////////////////////////////////////
// Реализация алгоритма проверки электронной подписи для алгоритма BELT-HASH
////////////////////////////////////////////////////////////////////////////////
namespace Aladdin.CAPI.STB.STB11762
{
    ////////////////////////////////////////////////////////////////////////////
    // Алгоритм проверки ЭП в режиме обработки данных для BELT-HASH
    ////////////////////////////////////////////////////////////////////////////
    [
    PublicAspect
    ]
    public class VerifyDataProBELT : HashVerifyData
    {
        // параметры алгоритма хэширования
        protected override AlgorithmIdentifier GetHashParameters(IKeyFactory keyFactory)
        {
            // параметры хэширования не определены
            return null; 
        }
        // создать алгоритм хэширования
        protected override IHash CreateHashAlgorithm(IKeyFactory keyFactory)
        {
            // вернуть созданный алгоритм хэширования
            return new BELT.Hash(); 
        }
        // создать алгоритм проверки ЭП
        protected override IVerifyHash CreateVerifyAlgorithm()
        {
            // вернуть алгоритм проверки ЭП
            return new VerifyHash();
        }
    }
}
