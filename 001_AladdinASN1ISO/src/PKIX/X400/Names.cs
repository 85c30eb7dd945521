/*
 * Models two X.400 name structures from RFC 1422 as ASN.1 types built on the library's Sequence
 * and Set bases. Each type has a decoding constructor and a value constructor, and both enforce
 * the grammar's limits after the base has filled in the elements.
 */
using System;
using System.IO;

namespace Aladdin.ASN1.ISO.PKIX.X400
{
    // RFC 1422 Appendix:
    // OrganizationalUnitNames ::= SEQUENCE SIZE (1... 4) OF X520OrganizationalUnitName
    // X520OrganizationalUnitName ::= TeletexString (SIZE (1..32))
    public class TeletexOrganizationalUnitNames : Sequence<TeletexString>
    {
        /// <summary>
        /// Decoding path. The sequence must hold 1 to 4 names, each 1 to 32 long, so for example
        /// five names raises InvalidDataException.
        /// </summary>
        public TeletexOrganizationalUnitNames(IEncodable encodable) : base(encodable)
        {
            if (Length < 1 || Length > 4) throw new InvalidDataException();
            foreach (TeletexString name in this) TeletexString.Validate(name, false, 1, 32);
        }

        /// <summary>
        /// Caller-value path with the same limits, but it passes true to Validate, and a bad count,
        /// as in an empty call, raises ArgumentException.
        /// </summary>
        public TeletexOrganizationalUnitNames(params TeletexString[] values) : base(values)
        {
            if (Length < 1 || Length > 4) throw new ArgumentException();
            foreach (TeletexString encodable in this) TeletexString.Validate(encodable, true, 1, 32);
        }
    }
  
    // RFC 1422: Appendix
    // Personal-name ::= SET 
    // {
    //    surname               [0] PrintableString (SIZE (1..40)),
    //    given-name            [1] PrintableString (SIZE (1..16)) OPTIONAL,
    //    initials              [2] PrintableString (SIZE (1..5)) OPTIONAL,
    //    generation-qualifier  [3] PrintableString (SIZE (1..3)) OPTIONAL
    // }
    public class TeletexPersonalName : Set
    {
        /// <summary>
        /// Surname sits under context tag 0 and the optional parts under tags 1 to 3; the
        /// properties read this[0] to this[3] in this same order.
        /// </summary>
        static readonly Item[] info =
        {
            new Item(ObjectCreator<TeletexString>.Factory(), TypeUse.Default,  Tag.Context(0)),
            new Item(ObjectCreator<TeletexString>.Factory(), TypeUse.Optional, Tag.Context(1)),
            new Item(ObjectCreator<TeletexString>.Factory(), TypeUse.Optional, Tag.Context(2)),
            new Item(ObjectCreator<TeletexString>.Factory(), TypeUse.Optional, Tag.Context(3))
        };

        /// <summary>
        /// Decodes through info, then checks the ranges: surname 1..40, given name 1..16, initials
        /// 1..5, generation qualifier 1..3.
        /// </summary>
        public TeletexPersonalName(IEncodable encodable) : base(encodable, info)
        {
            TeletexString.Validate(Surname,             false, 1, 40);
            TeletexString.Validate(GivenName,           false, 1, 16);
            TeletexString.Validate(Initials,            false, 1,  5);
            TeletexString.Validate(GenerationQualifier, false, 1,  3);
        }

        /// <summary>
        /// The values are passed in info order, and the checks use the flag true.
        /// </summary>
        public TeletexPersonalName(TeletexString surname, TeletexString givenName, TeletexString initials, TeletexString generationQualifier) :
            base(info, new IEncodable[] { surname, givenName, initials, generationQualifier })
        {
            TeletexString.Validate(Surname,             true, 1, 40);
            TeletexString.Validate(GivenName,           true, 1, 16);
            TeletexString.Validate(Initials,            true, 1,  5);
            TeletexString.Validate(GenerationQualifier, true, 1,  3);
        }

        public TeletexString Surname             { get { return (TeletexString)this[0]; } }
        public TeletexString GivenName           { get { return (TeletexString)this[1]; } }
        public TeletexString Initials            { get { return (TeletexString)this[2]; } }
        public TeletexString GenerationQualifier { get { return (TeletexString)this[3]; } }
    }
}
