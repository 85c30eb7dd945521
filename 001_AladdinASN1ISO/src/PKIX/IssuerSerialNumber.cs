/*
 * Pairs an issuer name with a serial number as a two-element ASN.1 sequence. It can be built from
 * an existing encodable or from both parts.
 */
namespace Aladdin.ASN1.ISO.PKIX
{
    public class IssuerSerialNumber : Sequence
    {
        private static readonly Item[] info;
        public IssuerSerialNumber(IEncodable encodable) : base(encodable, info) { }
        public IssuerSerialNumber(IEncodable issuer, Integer serialNumber)
            : base(info, new IEncodable[] { issuer, serialNumber }) { }
        /// <summary>
        /// This is returned uncast as IEncodable because the table creates this element through
        /// ChoiceCreator&lt;Name&gt; rather than ObjectCreator.
        /// </summary>
        public IEncodable Issuer { get { return this[0]; } }
        public Integer SerialNumber { get { return (Integer)this[1]; } }
        static IssuerSerialNumber()
        {
            info = new Item[]
            {
                new Item(ChoiceCreator<Name>.Factory(), TypeUse.Implicit),
                new Item(ObjectCreator<Integer>.Factory(), TypeUse.Implicit)
            };
        }
    }
}
