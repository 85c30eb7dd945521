/*
 * Models X.400 extension attributes as ASN.1 structures. Each ExtensionAttribute is a sequence of
 * an Integer type tagged [0] and an optional value tagged [1]. The value is first captured
 * generically by ImplicitCreator, then re-decoded into a concrete type chosen by the integer.
 * ExtensionAttributes is a set of such attributes that enforces a size limit and can look an
 * attribute up by its type number.
 */
namespace Aladdin.ASN1.ISO.PKIX.X400
{
    using System;
    using Aladdin.ASN1;

    ///////////////////////////////////////////////////////////////////////////

    public class ExtensionAttribute : Sequence
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public ExtensionAttribute(IEncodable encodable) : base(encodable, info)
        {
            // The type is checked against bounds 0 and 256 (flag false on this decoding path)
            // before DecodeAttribute switches on its IntValue.
            Integer.Validate(ExtensionAttributeType, false, 0, 256);

            // Slot 1 holds the generically captured value until here. It is replaced by the typed
            // object, so reading ExtensionAttributeValue afterwards gives, for example, a
            // PrintableString limited to 1..16 when the type is 7.
            this[1] = DecodeAttribute(
                ExtensionAttributeType.Value.IntValue, ExtensionAttributeValue
                );
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public ExtensionAttribute(Integer extensionAttributeType, IEncodable extensionAttributeValue)
            : base(info, new IEncodable[] { extensionAttributeType, extensionAttributeValue })
        {
            // This is the same bound check as the decoding constructor, but with the flag true for
            // caller-supplied values.
            Integer.Validate(ExtensionAttributeType, true, 0, 256);

            // Caller-supplied values are normalised the same way, so a generic encodable ends up
            // as the typed object for its type.
            this[1] = DecodeAttribute(
                ExtensionAttributeType.Value.IntValue, ExtensionAttributeValue
                );
        }

        /// <summary>
        /// Specifies the type of extended attribute's value.
        /// </summary>
        public Integer ExtensionAttributeType
        {
            // The cast holds because info declares an Integer creator for slot 0.
            get { return (Integer)this[0]; }
        }

        /// <summary>
        /// Specifies extended attribute's value.
        /// </summary>
        public IEncodable ExtensionAttributeValue
        {
            get { return this[1]; }
        }

        // Decode an extension attribute implicitly

        private static IEncodable DecodeAttribute(int type, IEncodable encodable)
        {
            // Several cases share one decoder. Types 2 and 3 both give TeletexString 1..64, and
            // 10–15 and 17–21 all give PDSParameter, so changing one case does not change its
            // neighbours.
            switch (type)
            {
                case 1: return ObjectCreator<PrintableString>.Factory(1, 64).Decode(encodable);
                case 2: return ObjectCreator<TeletexString>.Factory(1, 64).Decode(encodable);
                case 3: return ObjectCreator<TeletexString>.Factory(1, 64).Decode(encodable);
                case 4: return ObjectCreator<TeletexPersonalName>.Factory().Decode(encodable);
                case 5: return ObjectCreator<TeletexOrganizationalUnitNames>.Factory().Decode(encodable);
                case 6: return ObjectCreator<TeletexDomainDefinedAttributes>.Factory().Decode(encodable);
                case 7: return ObjectCreator<PrintableString>.Factory(1, 16).Decode(encodable);
                case 8: return ChoiceCreator<PhysicalDeliveryCountryName>.Factory().Decode(encodable);
                case 9: return ChoiceCreator<PostalCode>.Factory().Decode(encodable);
                case 10: return ObjectCreator<PDSParameter>.Factory().Decode(encodable);
                case 11: return ObjectCreator<PDSParameter>.Factory().Decode(encodable);
                case 12: return ObjectCreator<PDSParameter>.Factory().Decode(encodable);
                case 13: return ObjectCreator<PDSParameter>.Factory().Decode(encodable);
                case 14: return ObjectCreator<PDSParameter>.Factory().Decode(encodable);
                case 15: return ObjectCreator<PDSParameter>.Factory().Decode(encodable);
                case 16: return ObjectCreator<UnformattedPostalAddress>.Factory().Decode(encodable);
                case 17: return ObjectCreator<PDSParameter>.Factory().Decode(encodable);
                case 18: return ObjectCreator<PDSParameter>.Factory().Decode(encodable);
                case 19: return ObjectCreator<PDSParameter>.Factory().Decode(encodable);
                case 20: return ObjectCreator<PDSParameter>.Factory().Decode(encodable);
                case 21: return ObjectCreator<PDSParameter>.Factory().Decode(encodable);
                case 22: return ChoiceCreator<ExtendedNetworkAddress>.Factory().Decode(encodable);
                case 23: return ObjectCreator<Integer>.Factory(0, 256).Decode(encodable);
            }

            // A type with no case, such as 0 or anything from 24 to 256, keeps the value exactly
            // as captured and raises no error.
            return encodable;
        }

        // Universal information
        private static readonly Item[] info = new Item[]
        {
            new Item(ObjectCreator<Integer>.Factory(),          TypeUse.Required, Tag.Context(0)),
            new Item(ImplicitCreator.Factory,    TypeUse.Optional, Tag.Context(1)),
        };
    }
}

namespace Aladdin.ASN1.ISO.PKIX.X400
{
    using System;
    using System.IO;
    using Aladdin.ASN1;

    ///////////////////////////////////////////////////////////////////////////

    public class ExtensionAttributes : Set<ExtensionAttribute>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public ExtensionAttributes(IEncodable encodable) : base(encodable)
        {
            // A decoded set must hold 1 to 256 attributes. An empty set is rejected the same way
            // as an oversized one.
            if (Length <= 0 || Length > 256) throw new InvalidDataException();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public ExtensionAttributes(params ExtensionAttribute[] values) : base(values)
        {
            // Sets built from arguments follow the same 1 to 256 rule, but report a violation as
            // ArgumentException.
            if (Length <= 0 || Length > 256) throw new ArgumentException();
        }

        // Access

        public ExtensionAttribute this[int type]
        {
            // The argument is an attribute type number, not a position, and the lookup is a linear
            // scan. With duplicate types, the first matching element wins.
            get { foreach (ExtensionAttribute item in this)
            {
                if (item.ExtensionAttributeType.Value.IntValue == type) return item;
            }
            // Returns null when no element carries the requested type, so callers must check the
            // result before use.
            return null; }
        }
    }
}
