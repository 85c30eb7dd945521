/*
 * Describes a three-way ASN.1 choice identifying an originator: an IssuerSerialNumber matched with
 * Tag.Any, an OctetString under implicit context tag 0, or a SubjectPublicKeyInfo under implicit
 * tag 1.
 */
using Aladdin.ASN1.ISO.PKIX;

namespace Aladdin.ASN1.ISO.PKCS.PKCS7
{
    public class OriginatorIdentifierOrKey : Choice
	{
		private static readonly Item[] info;

		public OriginatorIdentifierOrKey() : base(info)
		{
		}

		static OriginatorIdentifierOrKey()
		{
		    info = new[] { 
		        new Item(ObjectCreator<IssuerSerialNumber>.Factory(), TypeUse.Implicit, Tag.Any),
				new Item(ObjectCreator<OctetString>.Factory(), TypeUse.Implicit, Tag.Context(0)),
				new Item(ObjectCreator<SubjectPublicKeyInfo>.Factory(), TypeUse.Implicit, Tag.Context(1))
            };
		}
	}
}
