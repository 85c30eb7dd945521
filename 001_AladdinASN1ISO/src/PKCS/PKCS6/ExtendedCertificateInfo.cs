/*
 * Models a three-element ASN.1 sequence of version, certificate and attributes. A static item
 * table fixes the order and type of each element, and each property reads its element by position
 * in that table.
 */
namespace Aladdin.ASN1.ISO.PKCS.PKCS6
{
    public class ExtendedCertificateInfo : Sequence
    {
        private static readonly Item[] info;
        public ExtendedCertificateInfo(IEncodable encodable) : base(encodable, info)
        {
        }
        /// <summary>
        /// The indexes used by these getters must stay aligned with the order of entries in info.
        /// </summary>
        public Integer Version { get { return (Integer)this[0]; } }
        public PKIX.Certificate Certificate { get { return (PKIX.Certificate)this[1]; } }
        public Attributes Attributes { get { return (Attributes) this[2]; } }
        static ExtendedCertificateInfo()
        {
            info = new Item[] {
                new Item(ObjectCreator<Integer>.Factory(), TypeUse.Implicit),
                new Item(ObjectCreator<PKIX.Certificate>.Factory(), TypeUse.Implicit),
                new Item(ObjectCreator<Attributes>.Factory(), TypeUse.Implicit),
            };
        }
    }
}
