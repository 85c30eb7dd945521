namespace Aladdin.ASN1.ISO.PKIX
{
	// RFC 1422 5.4 Certificate Revocation List Syntax
	// RFC 5280 4.1.3  Revocation List
	// RFC 5280 5.3.4  Delta CRL Indicator
	// RFC 5280 appendix B.1 authority info access
	// Time ::= CHOICE
	// {
	//    utcTime UTCTime,
	//    generalTime GeneralizedTime 
	// }
	public class Time : Choice
	{
		/// <summary>
		/// A value holds exactly one of these. UTCTime and GeneralizedTime carry different ASN.1
		/// tags, which tells them apart.
		/// </summary>
		static readonly Item[] info =
		{
			new Item(ObjectCreator<UTCTime>.       Factory()),
			new Item(ObjectCreator<GeneralizedTime>.Factory())
		};
	
		public Time() : base(info)
		{
		}
	}
}
