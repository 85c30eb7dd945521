/*
 * Describes a certificate request message as an ASN.1 sequence of three items: a mandatory
 * request, an optional proof-of-possession choice and optional registration controls, all matched
 * against the static item table.
 */
using Aladdin.ASN1;

namespace Aladdin.ASN1.ISO.PKIX.POPO
{
    // CertReqMsg ::=
    // SEQUENCE {
    //   certReq   CertRequest,	
    //   popo      ProofOfPossession OPTIONAL,
    //   regInfo   Controls        OPTIONAL }
    public class CertReqMsg : Sequence
    {
        // Constructor
        public CertReqMsg(IEncodable encodable) : base(encodable, info){}

        // Constructor
        public CertReqMsg(
            CertRequest certReq,
            IEncodable  popo,
            Controls    regInfo) : base(
            info, 
            new IEncodable[] { certReq, popo, regInfo }){}

        // Properties
        public CertRequest CertReq  { get { return (CertRequest)this[0]; } }
        /// <summary>
        /// Typed as IEncodable because this item comes from a choice factory rather than from one
        /// concrete class.
        /// </summary>
        public IEncodable  POPO     { get { return             this[1];  } }
        public Controls    RegInfo  { get { return (Controls   )this[2]; } }

        // Items
        private static readonly Item[] info;
        static CertReqMsg()
        {
            // Item order fixes the positions the properties read by index, so these entries and
            // the indexers must change together.
            info = new Item[]
   	        {
		        new Item(
                    ObjectCreator<CertRequest>.Factory(), TypeUse.Normal),
                new Item(
                    ChoiceCreator<ProofOfPossession>.Factory(), TypeUse.Optional), 		
                new Item(
                    ObjectCreator<Controls>.Factory(), TypeUse.Optional) 		
            };
        }
    }
}
