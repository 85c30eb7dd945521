namespace Aladdin.ASN1.ISO.PKIX.X400
{
    ///////////////////////////////////////////////////////////////////////////
    // printable-address SEQUENCE SIZE (1..ub-pds-physical-address-lines) OF
    //      PrintableString (SIZE (1..ub-pds-parameter-length))    // RFC 5280 (A.1)

    public class PrintableAddress : Sequence<PrintableString>
    {
        // конструктор
        public PrintableAddress(IEncodable encodable) : base(encodable) {}
    }
}
