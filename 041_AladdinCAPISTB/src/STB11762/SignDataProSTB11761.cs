using Aladdin.CAPI;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ISO.PKCS.PKCS7;

namespace Aladdin.CAPI.STB.STB11762
{
    ///////////////////////////////////////////////////////////////////////
    // Подписание данных по СТБ 1176.2 для алгоритма Пантера/Белт-Pro
    ///////////////////////////////////////////////////////////////////////
	[Aladdin.Logging.PublicAspect]
    public class SignDataProSTB11761 : HashSignData
    {
        // Идентификатор алгоритма хэширования
        protected override AlgorithmIdentifier GetHashParameters(IKeyFactory keyFactory)
        { 
            // вернуть идентификатор алгоритма
            return null; 
        }
        // Создание алгоритма хэширования
        protected override IHash CreateHashAlgorithm(IKeyFactory keyFactory)
        { 
            // получить параметры ключа
            ISignParameters parameters = (ISignParameters)keyFactory.Parameters;

            // вернуть алгоритм хэширования
            return new STB11761.Hash(parameters.ParameterBytes);
        }  
        // Создание подписи
        protected override ISignHash CreateSignAlgorithm() 
        { 
            // создать алгоритм подписи
            return new SignHash(); 
        }
    }
    ///////////////////////////////////////////////////////////////////////
    // Проверка подписи данных для СТБ 1176.2 по алгоритму Пантера/Белт
    ///////////////////////////////////////////////////////////////////////
	[Aladdin.Logging.PublicAspect]
    public class VerifyDataProSTB11761 : HashVerifyData
    {
        // Идентификатор алгоритма хэширования
        protected override AlgorithmIdentifier GetHashParameters(IKeyFactory keyFactory)
        { 
            // вернуть параметры
            return null;
        }
        // Создание алгоритма хэширования
        protected override IHash CreateHashAlgorithm(IKeyFactory keyFactory)
        { 
            // получить параметры ключа
            ISignParameters parameters = (ISignParameters)keyFactory.Parameters;
    
            // вернуть алгоритм хэширования
            return new STB11761.Hash(parameters.ParameterBytes);
        }
        // Проверка подписи
        protected override IVerifyHash CreateVerifyAlgorithm() 
        { 
            // создать алгоритм проверки подписи
            return new VerifyHash();
        }
    }
}
