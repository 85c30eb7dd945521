/*
 * Models an X.400 domain-defined attribute as an ASN.1 sequence of two Teletex strings, a type and
 * a value, and checks their lengths on construction. Each constructor first lets the base sequence
 * fill the fields from the shared info description, then validates through the Type and Value
 * properties, which read the fields by position.
 */
using System;

using Aladdin.ASN1;

namespace Aladdin.ASN1.ISO.PKIX.X400
{
    // TeletexDomainDefinedAttribute ::= SEQUENCE {
    //   type   TeletexString (SIZE (1..8)),
    //   value  TeletexString (SIZE (1..128))
    // }

    /// <summary>Доменное имя типа Teletex.</summary>
    public class TeletexDomainDefinedAttribute : Sequence
    {
        // конструкторы
        public TeletexDomainDefinedAttribute(IEncodable encodable) : 
            base(encodable, info) 
        {
            // проверить параметры
            TeletexString.Validate(Type , false, 1,   8);
            TeletexString.Validate(Value, false, 1, 128);
        }

        public TeletexDomainDefinedAttribute(TeletexString type, TeletexString value) : 
            base(info, type, value) 
        {
            // проверить параметры
            TeletexString.Validate(Type , true, 1,   8);
            // Same limits as the decoding constructor (type 1 to 8, value 1 to 128), but the
            // second Validate argument is true here rather than false.
            TeletexString.Validate(Value, true, 1, 128);
        }

        // описание полей
        private static readonly Item[] info = new Item[]
        {
            new Item(ObjectCreator<TeletexString>.Factory(), TypeUse.Required, Tag.Any), // type
            new Item(ObjectCreator<TeletexString>.Factory(), TypeUse.Required, Tag.Any)  // value
        };

        /// <summary>Тип доменного имени.</summary>
        public TeletexString Type
        {
            // Indexes 0 and 1 follow the order of entries in info and of arguments in the base
            // call, so reordering either breaks both properties.
            get { return (TeletexString)this[0]; }
        }
        
        /// <summary>Значение доменного имени.</summary>
        public TeletexString Value
        {
            get { return (TeletexString)this[1]; }
        }
    }
}
