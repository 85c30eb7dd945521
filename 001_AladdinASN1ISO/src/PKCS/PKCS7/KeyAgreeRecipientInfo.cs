/*
 * Models a five-field ASN.1 sequence for key-agreement recipient information. The static
 * constructor builds one item table once, and both constructors use it: one wraps an existing
 * encodable, the other builds the sequence from its components. The accessors read each field by
 * its position and cast it to the expected type.
 */
using System;

namespace Aladdin.ASN1.ISO.PKCS.PKCS7
{
    public class KeyAgreeRecipientInfo : Sequence
	{
		private static readonly Item[] info;

		public KeyAgreeRecipientInfo(IEncodable encodable) : base(encodable, info)
		{
		}

		/// <summary>
		/// Components must be passed in table order, because each array position lines up with the
		/// table item at the same index.
		/// </summary>
		public KeyAgreeRecipientInfo(Integer version, IEncodable originator, OctetString ukm, 
			AlgorithmIdentifier keyEncryptionAlgorithm, RecipientEncryptedKeys recipientEncryptedKeys) : 
			base(info, new IEncodable[] { version, originator, ukm, keyEncryptionAlgorithm, recipientEncryptedKeys })
		{
		}

		// accessors

		public Integer Version
		{
			get { return (Integer)this[0]; }
		}

		/// <summary>
		/// Returned as a plain IEncodable because this slot is filled through a ChoiceCreator for
		/// OriginatorIdentifierOrKey under explicit context tag 0.
		/// </summary>
		public IEncodable Originator
		{
			get { return this[1]; }
		}

		public OctetString Ukm
		{
			// The table marks this slot as optional with explicit context tag 1, so decoded data
			// may not carry it.
			get { return (OctetString)this[2]; }
		}

        public AlgorithmIdentifier KeyEncryptionAlgorithm
		{
			get { return (AlgorithmIdentifier)this[3]; }
		}

		public RecipientEncryptedKeys RecipientEncryptedKeys
		{
			get { return (RecipientEncryptedKeys)this[4]; }
		}

		// initialization

		static KeyAgreeRecipientInfo()
		{
		    // The order here fixes the accessor indices: 0 version, 1 originator, 2 ukm, 3
		    // algorithm, 4 encrypted keys.
		    info = new[] { 
		        new Item(ObjectCreator<Integer>.Factory(), TypeUse.Implicit, Tag.Any),
				new Item(ChoiceCreator<OriginatorIdentifierOrKey>.Factory(), TypeUse.Explicit, Tag.Context(0)),
				new Item(ObjectCreator<OctetString>.Factory(), TypeUse.Optional | TypeUse.Explicit, Tag.Context(1)),
				new Item(ObjectCreator<AlgorithmIdentifier>.Factory(), TypeUse.Implicit, Tag.Any),
				new Item(ObjectCreator<RecipientEncryptedKeys>.Factory(), TypeUse.Implicit, Tag.Any)
            };
		}
	}
}
