using System;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;

namespace Aladdin.CAPI
{
///////////////////////////////////////////////////////////////////////////
// Закрытый ключ
///////////////////////////////////////////////////////////////////////////
public interface IPrivateKey : IDisposable
{
	// Провайдер ключа
	IProvider Provider {get;}

	// Метод получения параметров ключа
	IKeyFactory KeyFactory {get;}
}
}
