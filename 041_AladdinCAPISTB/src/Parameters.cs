using Aladdin.Math;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;

namespace Aladdin.CAPI.STB
{
	namespace STB11762
	{
        /////////////////////////////////////////////////////////////////////////
		// Параметры ключа механизма обмена ключами
		/////////////////////////////////////////////////////////////////////////
        public interface IKeyxParameters : IParameters
		{
			// длина модуля P
			int PrimeBits { get; }
			// число незначимых бит модуля P
			int OrderBits { get; }

			// модуль P
			BigInteger Modulus { get; }
			// порождающий элемент G
			BigInteger Generator { get; }
		}
	}
}

namespace Aladdin.CAPI.STB
{
	namespace STB11762
	{
        /////////////////////////////////////////////////////////////////////////
		// Параметры ключа алгоритма электронной подписи
		/////////////////////////////////////////////////////////////////////////
        public interface ISignParameters : IParameters
        {
			// длина модуля P в битах
			int PrimeBits { get; }
			// число незначимых бит модуля P
			int OrderBits { get; }

			// модуль P
			BigInteger Modulus { get; }
			// параметр Q
			BigInteger SubgroupOrder { get; }
			// порождающий элемент
			BigInteger Base { get; }

			// значимые биты параметра K при ВЫРАБОТКЕ подписи
			byte[] ParameterBytes { get; }
		}
	}
}
