/*
 * Represents an extension as a three-field ASN.1 sequence whose value travels inside an octet
 * string; both constructors also keep that value decoded for ExtnValue.
 */
using System;

namespace Aladdin.ASN1.ISO.PKIX
{
	public class Extension : Sequence
	{
		private static readonly Item[] info;

		private IEncodable decoded;

		public Extension(IEncodable encodable)
			: base(encodable, info)
		{
			// The third field's octet-string content holds a further encoding, so it is parsed
			// once here.
			decoded = Encodable.Decode(base[2].Content);
		}

		public Extension(string extnID, Boolean critical, IEncodable extnValue)
			: base(info, new IEncodable[3]
			{
                new ObjectIdentifier(extnID),
				critical,
				new OctetString(extnValue.Encoded)
			})
		{
			decoded = extnValue;
		}

		public ObjectIdentifier ExtnID => (ObjectIdentifier)base[0];

		public Boolean Critical => (Boolean)base[1];

		public IEncodable ExtnValue => decoded;

		static Extension()
		{
			// The middle item is Default with Boolean.False, covering encodings that omit the
			// criticality field.
			Item[] array = new Item[3]
			{
				new Item(ObjectCreator<ObjectIdentifier>.Factory(), TypeUse.Implicit, Tag.Any),
				new Item(ObjectCreator<Boolean>.Factory(), TypeUse.Default, Tag.Any, (IEncodable)Boolean.False),
				new Item(ObjectCreator<OctetString>.Factory(), TypeUse.Implicit, Tag.Any)
			};
			info = array;
		}
	}
}
