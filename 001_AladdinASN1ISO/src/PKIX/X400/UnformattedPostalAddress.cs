/*
 * Models the RFC 1422 unformatted postal address as an ASN.1 SET of two optional parts.
 */
namespace Aladdin.ASN1.ISO.PKIX.X400
{
	// RFC 1422 Appendix:
	// UnformattedPostalAddress ::= SET 
	// {
	//    printable-address    SEQUENCE SIZE (1..6) OF PrintableString (SIZE (1..30)) OPTIONAL,
	//    teletex-string       TeletexString (SIZE (1..180)) OPTIONAL
	// }
	public class UnformattedPostalAddress : Set
	{
		static readonly Item[] info =
		{
			new Item(ObjectCreator<PrintableAddress>.Factory(), TypeUse.Optional),
			new Item(ObjectCreator<TeletexString>.   Factory(), TypeUse.Optional)
		};

		public UnformattedPostalAddress(IEncodable encodable) : base(encodable, info)
		{
			// TeletexString here names the type for the static call and the property as the
			// argument; C# allows this because the property's type has the same name.
			TeletexString.Validate(TeletexString, false, 1, 180);
		}

		public UnformattedPostalAddress(PrintableAddress printableAddress, TeletexString teletexString) : base(info, new IEncodable[] { printableAddress, teletexString })
		{
			TeletexString.Validate(TeletexString, false, 1, 180);
		}

		public PrintableAddress     PrintableAddress { get { return (PrintableAddress    )this[0]; } }
		public TeletexString        TeletexString    { get { return (TeletexString       )this[1]; } }
	}
}
