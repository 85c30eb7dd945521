using Aladdin.ASN1;
using Aladdin.Logging;

namespace Aladdin.ASN1.ISO.PKIX
{
    // период действия атрибутного сертификата
    // AttributeValidity ::= Validity 
    // Validity ::= SEQUENCE {
    //  notBefore      Time,     
    //  notAfter       Time  }
    public class AttributeValidity : Sequence
    {
        // конструктор
        public AttributeValidity(IEncodable encodable) : base(encodable, info) 
        {
        }
        // начало действия
        public GeneralizedTime NotBeforeTime { get { return (GeneralizedTime)this[0]; } }

        // конец действия
        public GeneralizedTime NotAfterTime { get { return (GeneralizedTime)this[1]; } }
        
        // структура элементов
        private static readonly Item[] info = new Item[]
        {
            new Item(ObjectCreator<GeneralizedTime>.Factory(), TypeUse.Required),
            new Item(ObjectCreator<GeneralizedTime>.Factory(), TypeUse.Required)
        };
    }
}
