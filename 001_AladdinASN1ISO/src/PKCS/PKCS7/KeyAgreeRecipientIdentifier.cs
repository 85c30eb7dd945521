/*
 * Describes an ASN.1 choice with two alternatives: an IssuerSerialNumber matched with Tag.Any, or
 * a RecipientKeyIdentifier under implicit context tag 0, both drawn from one static item table.
 */
using Aladdin.ASN1.ISO.PKIX;

namespace Aladdin.ASN1.ISO.PKCS.PKCS7
{
	public class KeyAgreeRecipientIdentifier : Choice
	{
		private static readonly Item[] info;

		public KeyAgreeRecipientIdentifier() : base(info)
		{
		}

		static KeyAgreeRecipientIdentifier()
		{
		    info = new[] { 
		        new Item(ObjectCreator<IssuerSerialNumber>.Factory(), TypeUse.Implicit, Tag.Any),
				new Item(ObjectCreator<RecipientKeyIdentifier>.Factory(), TypeUse.Implicit, Tag.Context(0))
            };
		}
	}
}
