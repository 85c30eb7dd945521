/*
 * Checks the GOST hash and HMAC implementations against published test vectors. Each test creates
 * the algorithm through Env.Create from an object identifier and its parameters. It hashes an
 * ASCII message with Crypto.HashData, or MACs a fixed buffer with Crypto.MacData, and compares the
 * result with hex-decoded expected bytes.
 */
using Xunit;

using Aladdin.ASN1;

using static Aladdin.CAPI.GOST.Tests.Env;

namespace Aladdin.CAPI.GOST.Tests
{
    public class GOSTR3411Tests
    {
        /// <summary>
        /// Converts the text to ASCII bytes and hashes the whole buffer, so each expected digest
        /// must be for exactly those characters with no terminator.
        /// </summary>
        static byte[] Hash(IHash hash, string text) { byte[] data = Ascii(text); return Crypto.HashData(hash, data, 0, data.Length); }

        [Fact] // RFC 5831 7.3 (test parameters) and the CryptoPro parameter set, the default without parameters
        public void Hash_MatchesPublishedVectors()
        {
            // Both instances use the same hash OID; only the parameters differ. This one names a
            // parameter set explicitly, while the next line passes ASN.1 Null to get the default
            // set, so the two give different digests for the same input.
            IHash test = Create<IHash>("1.2.643.2.2.9", new ObjectIdentifier("1.2.643.2.2.30.0"));
            IHash pro  = Create<IHash>("1.2.643.2.2.9", Null.Instance);

            Assert.Equal(Hex("B1C466D37519B82E8319819FF32595E047A28CB6F83EFF1C6916A815A637FFFA"), Hash(test, "This is message, length=32 bytes"));
            Assert.Equal(Hex("471ABA57A60A770D3A76130635C1FBEA4EF14DE51F78B4AE57DD893B62F55208"), Hash(test, "Suppose the original message has length = 50 bytes"));
            Assert.Equal(Hex("B285056DBF18D7392D7677369524DD14747459ED8143997E163B2986F92FD42C"), Hash(pro, "abc"));
        }

        [Theory] // GOST R 34.11-2012: RFC 6986 10.1/10.2 (M1, digest in byte order) and RFC 7836 4.1.1 HMAC
        [InlineData("1.2.643.7.1.1.2.2", "9D151EEFD8590B89DAA6BA6CB74AF9275DD051026BB149A452FD84E5E57B5500", 
                    "1.2.643.7.1.1.4.1", "A1AA5F7DE402D7B3D323F2991C8D4534013137010A83754FD0AF6D7CD4922ED9")]
        [InlineData("1.2.643.7.1.1.2.3", "1B54D01A4AF5B9D5CC3D86D68D285462B19ABC2475222F35C085122BE4BA1FFA00AD30F8767B3A82384C6574F024C311E2A481332B08EF7F41797891C1646F48", 
                    "1.2.643.7.1.1.4.2", "A59BAB22ECAE19C65FBDE6E5F4E9F5D8549D31F037F9DF9B905500E171923A773D5F1530F2ED7E964CB2EEDC29E9AD2F3AFE93B2814F79F5000FFC0366C251E6")]
        public void Hash2012_AndHmac_MatchPublishedVectors(string hashOID, string hash, string hmacOID, string hmac)
        {
            // The 16-byte data and the 32-byte key counting up from 00 to 1F serve both InlineData
            // rows; only the OIDs and the expected outputs change between rows.
            byte[] data = Hex("0126BDB87800AF214341456563780100"); byte[] key = Hex("000102030405060708090A0B0C0D0E0F101112131415161718191A1B1C1D1E1F");

            // Hashes the 63-character message; the expected length follows the OID, 32 bytes in
            // the first row and 64 in the second.
            Assert.Equal(Hex(hash), Hash(Create<IHash>(hashOID, Null.Instance), "012345678901234567890123456789012345678901234567890123456789012"));
            // Key.FromBinary wraps the raw key bytes for the MAC, and the HMAC output has the same
            // length as the row's hash.
            Assert.Equal(Hex(hmac), Crypto.MacData(Create<IMac>(hmacOID, Null.Instance), Key.FromBinary(key), data, 0, data.Length));
        }
    }
}
