using System;   
using Aladdin.ASN1;
using Aladdin.Logging;

namespace Aladdin.ASN1.ISO.PKIX.ACA
{
    // ACClearAttrs ::= SEQUENCE {
    //  aCIssuer      GeneralName,
    //  aCSerial      INTEGER,
    //  attrs         SEQUENCE OF Attribute
    // }
    public class ACClearAttrs : Sequence
    {
        // конструктор
        public ACClearAttrs(IEncodable encodable) : base(encodable, info)
        {

        }
        // источник выдачи атрибутного сертификата
        public IEncodable ACIssuer { get { return this[0]; } }
        
        // серийный номер сертификата
        public Integer ACSerial { get { return (Integer)this[1]; } }

        // открытые атрибуты
        public Attributes Attrs { get { return (Attributes)this[2]; } }

        // структура элементов
        private static readonly Item[] info = new Item[]
        {
            new Item(ChoiceCreator<GeneralName>.Factory(), TypeUse.Required),
            new Item(ObjectCreator<Integer>.Factory(), TypeUse.Required),
            new Item(ObjectCreator<Attributes>.Factory(), TypeUse.Required)
        };
    }
}
