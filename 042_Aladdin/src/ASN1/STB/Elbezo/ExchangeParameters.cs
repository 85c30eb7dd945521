/*
 * Describes a sequence of a nonce and an object identifier, decoded from an encodable or built
 * from parts; neither constructor checks field contents.
 */
using Aladdin.ASN1;
using Aladdin.Logging;

namespace Aladdin.ASN1.STB.Elbezo
{
	////////////////////////////////////////////////////////////////////////////
	// Параметры выработки общего ключа

	public class ExchangeParameters : Sequence
	{
		private static readonly Item[] info;

		// конструктор
		public	ExchangeParameters(IEncodable encodable)
			: base(encodable, info)
		{
		}
		public	ExchangeParameters(
			OctetString nonce, ObjectIdentifier encryptionParamSet
			) : base(info, nonce, encryptionParamSet)
		{
		}
	
		// синхропосылка 
		public OctetString Nonce { get { return (OctetString)this[0]; } }

		// набор таблиц подстановок
		public ObjectIdentifier EncryptionParamSet { get { return (ObjectIdentifier)this[1]; } }

		// конструктор класса
		static ExchangeParameters()
		{
			// Item order fixes the property indexes, Nonce at 0 and EncryptionParamSet at 1; C#
			// runs this static constructor before any instance passes the table to the base.
			info = new Item[] { 
				new Item(ObjectCreator<OctetString>.Factory(), TypeUse.Default), 
				new Item(ObjectCreator<ObjectIdentifier>.Factory(), TypeUse.Default) 
			};
		}
	}
}
