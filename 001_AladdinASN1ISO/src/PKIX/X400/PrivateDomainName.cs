using Aladdin.ASN1;

namespace Aladdin.ASN1.ISO.PKIX.X400
{
    // PrivateDomainName ::= CHOICE {
    //   numeric  NumericString  (SIZE (1..16)),
    //   printable  PrintableString  (SIZE (1..16))
    // }

    /// <summary>Частное доменное имя.</summary>
    public class PrivateDomainName : Choice
    {
        // конструктор
        public PrivateDomainName() : base(info) {}

        // описание альтернатив
        private static readonly Item[] info = new Item[]
        {
            new Item(ObjectCreator<NumericString  >.Factory(1, 16), TypeUse.Required),
            new Item(ObjectCreator<PrintableString>.Factory(1, 16), TypeUse.Required)
        };
    }
}
