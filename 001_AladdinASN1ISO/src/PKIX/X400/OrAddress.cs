/*
 * Decodes an X.400 address structure: required built-in standard attributes, then optional
 * domain-defined attributes and optional extension attributes.
 */
namespace Aladdin.ASN1.ISO.PKIX.X400
{
    ///////////////////////////////////////////////////////////////////////////
    // ORAddress ::= SEQUENCE {
    //      built-in-standard-attributes        BuiltInStandardAttributes,
    //      built-in-domain-defined-attributes  BuiltInDomainDefinedAttributes OPTIONAL,
    //      extension-attributes                ExtensionAttributes OPTIONAL }   // RFC 5280 (A.1)

    public class OrAddress : Sequence
    {
        /// <summary>
        /// The standard attributes use ImplicitCreator, and the domain-defined part is kept as a
        /// generic Sequence, so neither is parsed into a dedicated type here.
        /// </summary>
        private static readonly Item[] info = new Item[] {
            new Item(ImplicitCreator.Factory,                      TypeUse.Required),
            new Item(ObjectCreator<Sequence           >.Factory(), TypeUse.Optional),
            new Item(ObjectCreator<ExtensionAttributes>.Factory(), TypeUse.Optional)
        };
        // конструктор
        public OrAddress(IEncodable encodable) : base(encodable, info) {}
    }
}
