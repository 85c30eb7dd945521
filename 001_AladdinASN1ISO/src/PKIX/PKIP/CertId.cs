using Aladdin.Logging;

namespace Aladdin.ASN1.ISO.PKIX.PKIP
{
    /// <summary>
    /// Specifies a certificate using its serial number and an issuer identifier.</summary>
    ///
    /// <remarks>
    /// See <a href="http://tools.ietf.org/html/rfc4210">RFC 4210</a> for
    /// more information.</remarks>

    [DebugAspect]

    public class CertId : Sequence
    {
        // Public constructor

        public CertId(IEncodable encodable) : base(encodable, info) {}

        /// <summary>
        /// The issuer goes first and the serial number second, matching the info table order; both
        /// are required.
        /// </summary>
        public CertId(IEncodable issuer, Integer serialNumber)
            : base(info, new IEncodable[] { issuer, serialNumber }) {}

        // Public properties

        public IEncodable Issuer
        {
            get { return this[0]; }
        }

        public Integer SerialNumber
        {
            get { return (Integer)this[1]; }
        }


        /// <summary>
        /// The issuer is read as a GeneralName choice, which is why Issuer is exposed as IEncodable
        /// rather than a concrete type.
        /// </summary>
        private static readonly Item[] info = new Item[2]
        {
            new Item(ChoiceCreator<GeneralName>.Factory(), TypeUse.Required), 
            new Item(ObjectCreator<Integer>.Factory(),     TypeUse.Required)
        };
    }
}
