/*
 * Checks the BER and DER rules that the ASN.1 structures rest on. Each fact builds or decodes raw
 * bytes through Encodable, wraps them in a typed structure and compares Encoded with a
 * hand-written hex vector. Decoding accepts BER forms such as indefinite and long-form lengths,
 * while encoding gives DER, so several facts decode one form and expect another back. Malformed
 * input is expected to raise InvalidDataException. The last fact reuses the certificate file that
 * StructureTests loads.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ISO.PKCS;
using Aladdin.ASN1.ISO.PKIX;
using Aladdin.ASN1.ISO.PKIX.CE;
using Xunit;

namespace Aladdin.ASN1.Tests
{
    // The encoding rules that the structures rest on, related cases grouped.
    public class CoreRulesTests
    {
        /// <summary>
        /// Drops the spaces, then turns each pair of hex digits into one byte, so "04 01" gives {
        /// 0x04, 0x01 }.
        /// </summary>
        private static byte[] Hex(string hex)
        {
            hex = hex.Replace(" ", "");
            return Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(2 * i, 2), 16)).ToArray();
        }

        /// <summary>
        /// Each of 3080, A080 and 2480 opens an indefinite length that its own 0000 pair closes, so
        /// three levels need three pairs. The inner constructed OCTET STRING holds two primitive
        /// segments, "he" and "llo".
        /// </summary>
        [Fact]
        public void BerIndefiniteLengthsDecodeAndEncodeAsDer()
        {
            // ContentInfo { data, [0] constructed OCTET STRING "he" "llo" }, all lengths indefinite
            IEncodable ber = Encodable.Decode(Hex(
                "3080 06092A864886F70D010701 A080 2480 04026865 04036C6C6F 0000 0000 0000"));
            ContentInfo info = new ContentInfo(ber);

            Assert.Equal("1.2.840.113549.1.7.1", info.ContentType.Value);
            // The two segments are joined, so the value reads as one "hello".
            Assert.Equal("hello", Encoding.ASCII.GetString(new OctetString(info.Inner).Value));
            // Encoding again gives DER: definite lengths and one primitive OCTET STRING. The outer
            // length 0x14 = 20 is the 11 bytes of the OID plus the 9 bytes of the [0] wrapper, A0
            // 07 and its 7 content bytes.
            Assert.Equal(Hex("3014 06092A864886F70D010701 A007 040568656C6C6F"), info.Encoded);

            // end-of-contents missing
            Assert.Throws<InvalidDataException>(() => Encodable.Decode(Hex("3080 020101")));
        }

        [Fact]
        public void LongFormLengthsAndTags()
        {
            // Tag 100 does not fit the low five bits, so the identifier is 5F, application class
            // with all five bits set, followed by 0x64 = 100. A length of 200 is over 127, so it
            // is written as 81 C8: one length byte holding 0xC8 = 200.
            IEncodable tagged = Encodable.Encode(new Tag(Class.Application, 100), PC.Primitive, new byte[200]);
            Assert.Equal(Hex("5F64 81C8"), tagged.Encoded.Take(4));

            // Decoding the same bytes must give back the tag number and all 200 content bytes.
            IEncodable decoded = Encodable.Decode(tagged.Encoded);
            Assert.Equal(new Tag(Class.Application, 100), decoded.Tag);
            Assert.Equal(200, decoded.Content.Length);

            // A length of 300 needs two length bytes: 82, then 01 2C = 0x12C = 300.
            Assert.Equal(Hex("04 82012C"), new OctetString(new byte[300]).Encoded.Take(4));
            // a long form where the short one would do is valid BER
            Assert.Equal(new byte[] { 1, 2, 3 }, new OctetString(Encodable.Decode(Hex("04 8103 010203"))).Value);
            // length beyond the data, data beyond the value
            Assert.Throws<InvalidDataException>(() => Encodable.Decode(Hex("04 82012C 00")));
            // The first vector declares 300 content bytes but carries only one. This one declares
            // one byte and has a byte left over after it. Both are refused.
            Assert.Throws<InvalidDataException>(() => Encodable.Decode(Hex("04 01 00 00")));
        }

        [Fact]
        public void ObjectIdentifierEncoding()
        {
            // The first two arcs share one subidentifier, 40*1+2 = 42 = 0x2A. Larger arcs such as
            // 840 take base-128 bytes, with the high bit set on every byte but the last.
            Assert.Equal(Hex("0609 2A864886F70D010101"), new ObjectIdentifier("1.2.840.113549.1.1.1").Encoded);
            // For 2.999 the first subidentifier is 80+999 = 1079 = 0x437. In base 128 that is 0x88
            // 0x37, and arc 3 follows as 0x03.
            Assert.Equal(Hex("0603 883703"), new ObjectIdentifier("2.999.3").Encoded);
            Assert.Equal("2.999.3", new ObjectIdentifier(Encodable.Decode(Hex("0603 883703"))).Value);
            Assert.Equal("1.2.840.113549.1.1.1", new ObjectIdentifier(Encodable.Decode(Hex("0609 2A864886F70D010101"))).Value);
        }

        /// <summary>
        /// With 3 of 8 bits used, 0xFF keeps 0xE0, and the first content byte counts 5 unused bits.
        /// In 0x21, named bit 0 lands at 0x80 and bit 5 at 0x04. Bit 5 is the last bit set, so 2
        /// unused bits are recorded.
        /// </summary>
        [Fact]
        public void BitStringUnusedBits()
        {
            // 3 bits used: 5 unused bits, cleared
            Assert.Equal(Hex("0302 05E0"), new BitString(new byte[] { 0xFF }, 3).Encoded);
            // named bits 0 and 5 (digitalSignature, keyCertSign): no trailing zero bits
            Assert.Equal(Hex("0302 0284"), new BitFlags(0x21L).Encoded);
            // 0780 has seven unused bits, which leaves only the leading bit. That bit is named bit
            // 0, so the flags read 0x01.
            Assert.Equal(0x01L, new BitFlags(Encodable.Decode(Hex("0302 0780"))).Value);
            // more than 7 unused bits
            Assert.Throws<InvalidDataException>(() => new BitString(Encodable.Decode(Hex("0302 0800"))));
        }

        [Fact]
        public void IntegerSign()
        {
            // INTEGER content is minimal two's complement, and 127 fits in 7F.
            Assert.Equal(Hex("0201 7F"),   new Integer(127).Encoded);
            // 128 takes a leading 00, because 80 alone has the sign bit set and would read as
            // -128.
            Assert.Equal(Hex("0202 0080"), new Integer(128).Encoded);
            Assert.Equal(Hex("0201 80"),   new Integer(-128).Encoded);
            // For -129, 7F alone would be positive, so one FF sign byte is kept.
            Assert.Equal(Hex("0202 FF7F"), new Integer(-129).Encoded);
            Assert.Equal(-1,  new Integer(Encodable.Decode(Hex("0201 FF"))).IntValue);
            // The leading 00 keeps 0xFF positive, so it reads as 255 and not as -1.
            Assert.Equal(255, new Integer(Encodable.Decode(Hex("0202 00FF"))).IntValue);
        }

        [Fact]
        public void SequenceFieldRules()
        {
            // DEFAULT: absent reads as the default value and the default is not encoded
            BasicConstraints constraints = new BasicConstraints(Encodable.Decode(Hex("3000")));
            // An empty SEQUENCE leaves cA absent, which reads as its DEFAULT of false. The
            // optional pathLenConstraint reads as null.
            Assert.False(constraints.CA.Value);
            Assert.Null(constraints.PathLenConstraint);
            // Critical FALSE equals its DEFAULT and is left out. The Extension then holds only the
            // OID and an OCTET STRING that wraps INTEGER 1 (02 01 01).
            Assert.Equal(Hex("300A 0603551D13 0403 020101"),
                new Extension("2.5.29.19", Boolean.False, new Integer(1)).Encoded);

            // a missing required field and a field too many are both refused
            byte[] certificate = StructureTests.Load("cert.der");
            // The certificate's top SEQUENCE gives its three fields by index.
            Sequence whole = new Sequence(Encodable.Decode(certificate));
            // Only two of the three fields are passed, so the required last one is missing.
            Assert.Throws<InvalidDataException>(() => new Certificate(
                new Sequence(ImplicitCreator.Factory, whole[0], whole[1])));
            // A fourth field, a NULL, is one more than the structure takes.
            Assert.Throws<InvalidDataException>(() => new Certificate(
                new Sequence(ImplicitCreator.Factory, whole[0], whole[1], whole[2], new Null())));
        }
    }
}
