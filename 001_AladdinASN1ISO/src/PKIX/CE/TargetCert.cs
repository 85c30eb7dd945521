/*
 * Models the ASN.1 TargetCert SEQUENCE, which identifies a certificate by issuer and serial, with
 * an optional name and digest. Both constructors share one static item table, built once by the
 * static constructor, and the accessors read positions 0 to 2.
 */
using Aladdin.Logging;
namespace Aladdin.ASN1.ISO.PKIX.CE
{

    // TargetCert ::= SEQUENCE {
    //	targetCertificate		IssuerSerial,
    //	targetName			GeneralName OPTIONAL,
    //	certDigestInfo			ObjectDigestInfo OPTIONAL
    //	}
    public class TargetCert : Sequence
    {
        // encoding
        private static readonly Item[] info;
        // constructor
        [DebugAspect]
        public TargetCert(IEncodable encodable) : base(encodable, info) { }
        // convenience
        [DebugAspect]
        public TargetCert(IssuerSerial targetCertificate, IEncodable targetName, ObjectDigestInfo certDigestInfo)
            : base(info, new IEncodable[] { targetCertificate, targetName, certDigestInfo }) { }
        public IssuerSerial TargetCertificate { get { return (IssuerSerial)(this[0]); } }
        /// <summary>
        /// Typed as IEncodable because the slot is filled by a GeneralName choice factory, not a
        /// single class.
        /// </summary>
        public IEncodable TargetName { get { return this[1]; } }
        /// <summary>
        /// The cast depends on slot 2 being built by the ObjectDigestInfo factory.
        /// </summary>
        public ObjectDigestInfo CertDigestInfo { get { return (ObjectDigestInfo)(this[2]); } }

        // class initializer
        [DebugAspect]
        static TargetCert()
        {
            // Item order must match the schema and the accessor indexes, or the casts will read
            // the wrong slots.
            info = new Item[]
            {
                new Item(ObjectCreator<IssuerSerial>.Factory(), TypeUse.Required),
                new Item(ChoiceCreator<GeneralName>.Factory(), TypeUse.Optional),
                new Item(ObjectCreator<ObjectDigestInfo>.Factory(), TypeUse.Optional)
            };
        }
    }
}
