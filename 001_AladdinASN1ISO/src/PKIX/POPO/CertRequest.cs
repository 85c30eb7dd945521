using Aladdin.ASN1;

namespace Aladdin.ASN1.ISO.PKIX.POPO
{
    // CertRequest ::= 
    //   SEQUENCE {
    //     certReqId              INTEGER,-- ID for matching request and reply
    //     certTemplate           CertTemplate, --Selected fields of cert to be issued
    //     controls               Controls OPTIONAL }	-- Attributes affecting issuance
    public class CertRequest : Sequence
    {
        // Constructor
        public CertRequest(IEncodable encodable) : base(encodable, info){}

        // Constructor
        public CertRequest(
            Integer      certReqId,
            CertTemplate certTemplate,
            Controls     controls) : base(
            info, 
            new IEncodable[] { certReqId, certTemplate, controls }){}

        // Properties
        public Integer      CertReqId    { get { return (Integer     )this[0]; } }
        /// <summary>
        /// Both the template and the identifier are required items, so decoding fails without them.
        /// </summary>
        public CertTemplate CertTemplate { get { return (CertTemplate)this[1]; } }
        /// <summary>
        /// Controls is optional here as well, so this property may have nothing to return when the
        /// request carries no controls.
        /// </summary>
        public Controls     Controls     { get { return (Controls    )this[2]; } }

        // Items
        private static readonly Item[] info;
        /// <summary>
        /// Item order must match the ASN.1 SEQUENCE because positions, not tags, distinguish these
        /// untagged fields.
        /// </summary>
        static CertRequest()
        {
            // The identifier is what pairs a request with its reply, so it is Normal rather than
            // Optional.
            info = new Item[]
   	        {
		        new Item(
                    ObjectCreator<Integer>.Factory(), TypeUse.Normal), 
                new Item(
                    ObjectCreator<CertTemplate>.Factory(), TypeUse.Normal), 
                new Item(
                    ObjectCreator<Controls>.Factory(), TypeUse.Optional) 
            };
        }
    }
}
