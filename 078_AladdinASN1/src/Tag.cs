/*
 * Describes ASN.1 identifiers. Class and PC hold the bit values used in the identifier octet. Tag
 * pairs a class with a number and compares by value, so a tag built separately equals the
 * predefined one under ==. The universal tags are shared instances, and Any is a sentinel with
 * number -1.
 */
using System;

namespace Aladdin.ASN1
{
    ///////////////////////////////////////////////////////////////////////////
    // Tag class (bits 8-7 of the identifier octet)

    public enum Class { Universal = 0x00, Application = 0x40, ContextSpecific = 0x80, Private = 0xC0 }

    ///////////////////////////////////////////////////////////////////////////
    // Primitive or constructed encoding (bit 6 of the identifier octet)

    public enum PC { Primitive = 0x00, Constructed = 0x20 }

    ///////////////////////////////////////////////////////////////////////////
    // ASN.1 tag: class and number. Tag.Any stands for "no tag given" in Item tables.

    public sealed class Tag : IEquatable<Tag>
    {
        // Constructor
        public Tag(Class cls, int number)
        {
            // The number is not checked, so negative values are allowed, as Any itself uses -1.
            this.cls = cls; this.number = number;
        }
        private readonly Class cls; private readonly int number;

        // Properties
        public Class Class { get { return cls;    } }
        /// <summary>
        /// Type returns the tag number.
        /// </summary>
        public int   Type  { get { return number; } }

        // Context-specific tag [n]
        public static Tag Context(int number) { return new Tag(Class.ContextSpecific, number); }

        // No tag (the factory decides)
        public static readonly Tag Any = new Tag(Class.Universal, -1);

        // Universal tags
        public static readonly Tag Boolean          = new Tag(Class.Universal,  1);
        public static readonly Tag Integer          = new Tag(Class.Universal,  2);
        public static readonly Tag BitString        = new Tag(Class.Universal,  3);
        public static readonly Tag OctetString      = new Tag(Class.Universal,  4);
        public static readonly Tag Null             = new Tag(Class.Universal,  5);
        public static readonly Tag ObjectIdentifier = new Tag(Class.Universal,  6);
        public static readonly Tag UTF8String       = new Tag(Class.Universal, 12);
        public static readonly Tag Sequence         = new Tag(Class.Universal, 16);
        public static readonly Tag Set              = new Tag(Class.Universal, 17);
        public static readonly Tag NumericString    = new Tag(Class.Universal, 18);
        public static readonly Tag PrintableString  = new Tag(Class.Universal, 19);
        public static readonly Tag TeletexString    = new Tag(Class.Universal, 20);
        public static readonly Tag IA5String        = new Tag(Class.Universal, 22);
        public static readonly Tag UTCTime          = new Tag(Class.Universal, 23);
        public static readonly Tag GeneralizedTime  = new Tag(Class.Universal, 24);
        public static readonly Tag GraphicString    = new Tag(Class.Universal, 25);
        public static readonly Tag VisibleString    = new Tag(Class.Universal, 26);
        public static readonly Tag GeneralString    = new Tag(Class.Universal, 27);
        public static readonly Tag UniversalString  = new Tag(Class.Universal, 28);
        public static readonly Tag BMPString        = new Tag(Class.Universal, 30);

        // Comparison
        public bool Equals(Tag other)
        {
            // Equality needs a non-null tag with the same class and the same number.
            return !ReferenceEquals(other, null) && cls == other.cls && number == other.number;
        }
        /// <summary>
        /// Any object that is not a Tag becomes null and compares unequal.
        /// </summary>
        public override bool Equals(object obj) { return Equals(obj as Tag); }

        /// <summary>
        /// Class values are multiples of 0x40 and are moved into the top byte, so numbers below
        /// 2^24 do not collide with the class. For example, [3] gives 0x80000003. Equal tags always
        /// give equal hashes.
        /// </summary>
        public override int GetHashCode() { return ((int)cls << 24) ^ number; }

        public static bool operator ==(Tag a, Tag b)
        {
            // Uses ReferenceEquals so the operator does not call itself. Two nulls are equal; one
            // null is unequal.
            return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
        }
        public static bool operator !=(Tag a, Tag b) { return !(a == b); }

        public override string ToString()
        {
            switch (cls)
            {
            // For example, Boolean prints "UNIVERSAL 1" and Context(0) prints "[0]".
            case Class.Universal      : return String.Format("UNIVERSAL {0}"  , number);
            case Class.Application    : return String.Format("APPLICATION {0}", number);
            case Class.ContextSpecific: return String.Format("[{0}]"          , number);
            // Only Private reaches the default branch.
            default                   : return String.Format("PRIVATE {0}"    , number);
            }
        }
    }
}
