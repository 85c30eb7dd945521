/*
 * Describes the cipher parameter sequence of an initial vector and an object identifier; a static
 * layout table drives both decoding and building, and each constructor then checks the vector.
 */
using Aladdin.ASN1;
using Aladdin.Logging;

namespace Aladdin.ASN1.STB.Elbezo
{
	////////////////////////////////////////////////////////////////////////////
	// Параметры алгоритма шифрования

	public class CipherParameters : Sequence
	{
		private static readonly Item[] info;

		// конструктор
		public	CipherParameters(IEncodable encodable)
			: base(encodable, info)
		{
			// Decoded and built instances run the same check with both numeric arguments 8,
			// differing only in the boolean flag.
			OctetString.Validate(IV, false, 8, 8);
		}
		public	CipherParameters(OctetString iv, ObjectIdentifier paramSet)
			: base(info, iv, paramSet)
		{
			OctetString.Validate(IV, true, 8, 8);
		}

		// начальное заполнение регистра
		public OctetString IV { get { return (OctetString)this[0]; } }

		// набор таблиц подстановок
		public ObjectIdentifier ParamSet { get { return (ObjectIdentifier)this[1]; } }

		// конструктор класса
		static CipherParameters()
		{
			info = new Item[] { 
				new Item(ObjectCreator<OctetString>.Factory(), TypeUse.Default), 
				new Item(ObjectCreator<ObjectIdentifier>.Factory(), TypeUse.Default) 
			};
		}
	}
}
