/*
 * Models a four-field ASN.1 sequence for key-transport recipient information: version, recipient
 * identifier, key-encryption algorithm and encrypted key. One static item table serves both the
 * decoding constructor and the component-building constructor, and the accessors cast each field
 * by its position.
 */
using System;

namespace Aladdin.ASN1.ISO.PKCS.PKCS7
{
    public class KeyTransRecipientInfo : Sequence
	{
		private static readonly Item[] info;

		public KeyTransRecipientInfo(IEncodable encodable) : base(encodable, info)
		{
		}

		public KeyTransRecipientInfo(Integer version, IEncodable rid,
			AlgorithmIdentifier keyEncryptionAlgorithm, OctetString encryptedKey) : 
			base(info, new IEncodable[] { version, rid, keyEncryptionAlgorithm, encryptedKey })
		{
		}

		// accessors

		public Integer Version
		{
			get { return (Integer)this[0]; }
		}

		/// <summary>
		/// Left as IEncodable because this slot is created through a ChoiceCreator for
		/// RecipientIdentifier.
		/// </summary>
		public IEncodable Rid
		{
			get { return this[1]; }
		}

        public AlgorithmIdentifier KeyEncryptionAlgorithm
		{
			get { return (AlgorithmIdentifier)this[2]; }
		}

		public OctetString EncryptedKey
		{
			get { return (OctetString)this[3]; }
		}

		// initialization

		static KeyTransRecipientInfo()
		{
		    // Every item is TypeUse.Required with no tag argument, and their order must match the
		    // accessor indices 0 to 3.
		    info = new[] { 
		        new Item(ObjectCreator<Integer>.Factory(), TypeUse.Required),
				new Item(ChoiceCreator<RecipientIdentifier>.Factory(), TypeUse.Required),
				new Item(ObjectCreator<AlgorithmIdentifier>.Factory(), TypeUse.Required),
				new Item(ObjectCreator<OctetString>.Factory(), TypeUse.Required)
            };
		}
	}
}
