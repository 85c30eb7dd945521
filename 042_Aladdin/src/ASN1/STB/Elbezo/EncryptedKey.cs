/*
 * Describes the encrypted key sequence of an octet string and a bit string, decoded from an
 * encodable or built from parts through a shared static layout, with both fields checked
 * afterwards.
 */
using Aladdin.ASN1;
using Aladdin.Logging;

namespace Aladdin.ASN1.STB.Elbezo
{
	////////////////////////////////////////////////////////////////////////////
	// Зашифрованный ключ

	public class EncryptedKey : Sequence
	{
		private static readonly Item[] info;

		// конструктор
		public	EncryptedKey(IEncodable encodable)
			: base(encodable, info)
		{
			// Both fields get the same check with numeric arguments 32 and 32; the built
			// constructor repeats it with the flag set to true.
			OctetString.Validate(Encrypted, false, 32, 32);
			 BitString.Validate(MacKey,      false, 32, 32);
		}
		public	EncryptedKey(OctetString encryptedKey, BitString macKey)
			: base(info, encryptedKey, macKey)
		{
			OctetString.Validate(Encrypted, true, 32, 32);
			 BitString.Validate(MacKey,      true, 32, 32);
		}

		// зашифрованный ключ
		public OctetString Encrypted { get { return (OctetString)this[0]; } }

		// различитель ключа
		public BitString MacKey { get { return (BitString)this[1]; } }

		// конструктор класса
		static EncryptedKey()
		{
			info = new Item[] { 
				new Item(ObjectCreator<OctetString>.Factory(), TypeUse.Default), 
				new Item(ObjectCreator<BitString>.Factory(), TypeUse.Default) 
			};
		}
	}
}
