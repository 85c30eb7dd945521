/*
 * Character string types. StringBase stores the content as bytes together with an encoding and
 * decodes them on every read of Value. Each subclass fixes its tag and its encoding. Only
 * UTF8String, IA5String and BMPString can be built from a string; the others come only from
 * decoded content. UTCTime and GeneralizedTime reuse VisibleString under their own tags and expose
 * the time text undecoded.
 */
using System;
using System.IO;
using System.Text;

namespace Aladdin.ASN1
{
    ///////////////////////////////////////////////////////////////////////////
    // Base of the character string types

    public abstract class StringBase : Encodable
    {
        /// <summary>
        /// This encoding builds the content from a string and decodes it again in Value.
        /// </summary>
        private readonly Encoding encoding;

        // Constructors
        protected StringBase(Tag tag, Encoding encoding, string value)
            : base(tag, PC.Primitive, encoding.GetBytes(value)) { this.encoding = encoding; }

        /// <summary>
        /// Decoded content is not checked against the type's character set; any decoding happens
        /// only when Value is read.
        /// </summary>
        protected StringBase(Encoding encoding, IEncodable encodable)
            : base(encodable.Tag, PC.Primitive, PrimitiveContent(encodable)) { this.encoding = encoding; }

        // Value
        public string Value { get { return encoding.GetString(Content); } }

        // Check the length in characters (encode: value given by the caller, else decoded)
        public static void Validate(StringBase value, bool encode, int min, int max)
        {
            // The length counts UTF-16 code units of the decoded string, so a character outside
            // the Basic Multilingual Plane counts as 2.
            if (value == null || (value.Value.Length >= min && value.Value.Length <= max)) return;

            if (encode) throw new ArgumentException(); throw new InvalidDataException();
        }
        /// <summary>
        /// Called for decoded values, so any failure throws InvalidDataException.
        /// </summary>
        internal override void CheckRange(int min, int max) { Validate(this, false, min, max); }

        // Encodings
        internal static readonly Encoding ASCII   = Encoding.ASCII;
        /// <summary>
        /// Code page 28591 is ISO-8859-1, with one octet per character.
        /// </summary>
        internal static readonly Encoding Latin1  = Encoding.GetEncoding(28591);
        /// <summary>
        /// The false argument means no byte order mark is emitted.
        /// </summary>
        internal static readonly Encoding UTF8    = new UTF8Encoding(false);
        /// <summary>
        /// UTF-16 big-endian, two octets per code unit.
        /// </summary>
        internal static readonly Encoding BMP     = Encoding.BigEndianUnicode;
        /// <summary>
        /// UTF-32 big-endian with no byte order mark, four octets per character.
        /// </summary>
        internal static readonly Encoding UCS4    = new UTF32Encoding(true, false);
    }

    public class UTF8String : StringBase
    {
        public static bool IsValidTag(Tag tag) { return tag == Tag.UTF8String; }

        public UTF8String(string     value    ) : base(Tag.UTF8String, UTF8, value) {}
        public UTF8String(IEncodable encodable) : base(UTF8, encodable) {}
    }
    public class NumericString : StringBase
    {
        public static bool IsValidTag(Tag tag) { return tag == Tag.NumericString; }

        /// <summary>
        /// NumericString, PrintableString, IA5String and VisibleString all decode as ASCII, so the
        /// narrower alphabets are not enforced.
        /// </summary>
        public NumericString(IEncodable encodable) : base(ASCII, encodable) {}
    }
    public class PrintableString : StringBase
    {
        public static bool IsValidTag(Tag tag) { return tag == Tag.PrintableString; }

        public PrintableString(IEncodable encodable) : base(ASCII, encodable) {}
    }
    public class TeletexString : StringBase
    {
        public static bool IsValidTag(Tag tag) { return tag == Tag.TeletexString; }

        /// <summary>
        /// TeletexString, GraphicString and GeneralString decode as Latin-1, with each octet mapped
        /// to one character.
        /// </summary>
        public TeletexString(IEncodable encodable) : base(Latin1, encodable) {}
    }
    public class IA5String : StringBase
    {
        public static bool IsValidTag(Tag tag) { return tag == Tag.IA5String; }

        public IA5String(string     value    ) : base(Tag.IA5String, ASCII, value) {}
        public IA5String(IEncodable encodable) : base(ASCII, encodable) {}
    }
    public class GraphicString : StringBase
    {
        public static bool IsValidTag(Tag tag) { return tag == Tag.GraphicString; }

        public GraphicString(IEncodable encodable) : base(Latin1, encodable) {}
    }
    public class VisibleString : StringBase
    {
        public static bool IsValidTag(Tag tag) { return tag == Tag.VisibleString; }

        public VisibleString(IEncodable encodable) : base(ASCII, encodable) {}
    }
    public class GeneralString : StringBase
    {
        public static bool IsValidTag(Tag tag) { return tag == Tag.GeneralString; }

        public GeneralString(IEncodable encodable) : base(Latin1, encodable) {}
    }
    public class UniversalString : StringBase
    {
        public static bool IsValidTag(Tag tag) { return tag == Tag.UniversalString; }

        public UniversalString(IEncodable encodable) : base(UCS4, encodable) {}
    }
    public class BMPString : StringBase
    {
        public static bool IsValidTag(Tag tag) { return tag == Tag.BMPString; }

        public BMPString(string     value    ) : base(Tag.BMPString, BMP, value) {}
        public BMPString(IEncodable encodable) : base(BMP, encodable) {}
    }

    ///////////////////////////////////////////////////////////////////////////
    // Time types: [UNIVERSAL 23/24] IMPLICIT VisibleString (value: the time
    // string as encoded)

    public class UTCTime : VisibleString
    {
        /// <summary>
        /// The new method hides VisibleString.IsValidTag so the check matches tag 23 instead of 26.
        /// The base constructor keeps encodable.Tag, so the object carries the tag it was decoded
        /// with.
        /// </summary>
        public static new bool IsValidTag(Tag tag) { return tag == Tag.UTCTime; }

        public UTCTime(IEncodable encodable) : base(encodable) {}
    }
    public class GeneralizedTime : VisibleString
    {
        /// <summary>
        /// This checks tag 24; Value returns the time text as encoded, without parsing it.
        /// </summary>
        public static new bool IsValidTag(Tag tag) { return tag == Tag.GeneralizedTime; }

        public GeneralizedTime(IEncodable encodable) : base(encodable) {}
    }
}
