using Aladdin.Math;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;

namespace Aladdin.CAPI.STB
{
	namespace STB11762
	{
        /////////////////////////////////////////////////////////////////////////
        // Закрытый ключ
        /////////////////////////////////////////////////////////////////////////
        public interface IPrivateKey : CAPI.IPrivateKey
        {
		    // секретное значение для ключа Диффи-Хеллмана или подписи
		    BigInteger PrivateValue { get; }
        }
	}
}

namespace Aladdin.CAPI.STB
{
	namespace STB11762
	{
        /////////////////////////////////////////////////////////////////////////
        // Открытый ключ
        /////////////////////////////////////////////////////////////////////////
        public interface IPublicKey : CAPI.IPublicKey
        {
		    // открытое значение для ключа Диффи-Хеллмана или подписи
		    BigInteger PublicValue { get; }
        }
    }
}
