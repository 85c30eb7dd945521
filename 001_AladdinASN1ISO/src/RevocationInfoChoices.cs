using Aladdin.ASN1.ISO.PKIX;

namespace Aladdin.ASN1.ISO
{
	///////////////////////////////////////////////////////////////////////////
	// RevocationInfoChoices ::= SET OF RevocationInfoChoice 
	///////////////////////////////////////////////////////////////////////////

	public class RevocationInfoChoices : Set
	{
        // constructor
        public RevocationInfoChoices(IEncodable encodable) : 
            base(ChoiceCreator<RevocationInfoChoice>.Factory(), encodable) {}
            
        // constructor
        public RevocationInfoChoices(params Sequence[] values) : 
            base(ChoiceCreator<RevocationInfoChoice>.Factory(), values) {}
	}
}
