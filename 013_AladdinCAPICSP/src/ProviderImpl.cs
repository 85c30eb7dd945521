using System;
using Aladdin.ASN1.ISO.PKIX;

namespace Aladdin.CAPI.CSP
{
	////////////////////////////////////////////////////////////////////////////
	// Криптографический провайдер (открытие и открытые ключи)

	public abstract partial class Provider
		{
		// Открыть криптопровайдер указанного типа (без контейнера)
		protected Provider(IFactory factory, uint type, string name)
			{
			// открыть провайдер
			this.factory = factory; handle = new ProviderHandle(type, name); 

			// датчик случайных чисел провайдера
			rand = new HardwareRand(handle); 
			}

		// Информация об открытом ключе
		public virtual SubjectPublicKeyInfo GetPublicKeyInfo(string oid, KeyHandle hPublicKey)
			{
			// формат ключа определяется провайдером
			throw new NotSupportedException(); 
			}

		// Представление открытого ключа для импорта в провайдер
		public virtual byte[] ConvertPublicKeyInfo(uint algID, SubjectPublicKeyInfo info)
			{
			// формат ключа определяется провайдером
			throw new NotSupportedException(); 
			}
		}
}
