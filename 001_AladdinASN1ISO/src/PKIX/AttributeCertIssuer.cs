using Aladdin.ASN1;
using Aladdin.Logging;

namespace Aladdin.ASN1.ISO.PKIX
{
    // идентификация источника выдачи
    // AttributeCertIssuer ::= CHOICE {
    //  v1Form     GeneralNames,
    //  v2Form     [0] AttrributeGeneralNames }
    public class AttributeCertIssuer : Choice
    {
        // конструктор
        public AttributeCertIssuer() : base(info) {}

        // структура элементов
        private static readonly Item[] info = new Item[]
        {
            new Item(ObjectCreator<GeneralNames>.Factory(),
                TypeUse.Required, Tag.Any),
            new Item(ObjectCreator<GeneralNames>.Factory(), 
                TypeUse.Required, Tag.Context(0))
        };
    }
}
