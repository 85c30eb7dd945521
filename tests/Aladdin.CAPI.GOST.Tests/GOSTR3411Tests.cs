using Xunit;

using Aladdin.ASN1;

using static Aladdin.CAPI.GOST.Tests.Env;

namespace Aladdin.CAPI.GOST.Tests
{
    public class GOSTR3411Tests
    {
        static byte[] Hash(IHash hash, string text) { byte[] data = Ascii(text); return Crypto.HashData(hash, data, 0, data.Length); }

        [Fact] // RFC 5831 7.3 (test parameters) and the CryptoPro parameter set, the default without parameters
        public void Hash_MatchesPublishedVectors()
        {
            IHash test = Create<IHash>("1.2.643.2.2.9", new ObjectIdentifier("1.2.643.2.2.30.0"));
            IHash pro  = Create<IHash>("1.2.643.2.2.9", Null.Instance);

            Assert.Equal(Hex("B1C466D37519B82E8319819FF32595E047A28CB6F83EFF1C6916A815A637FFFA"), Hash(test, "This is message, length=32 bytes"));
            Assert.Equal(Hex("471ABA57A60A770D3A76130635C1FBEA4EF14DE51F78B4AE57DD893B62F55208"), Hash(test, "Suppose the original message has length = 50 bytes"));
            Assert.Equal(Hex("B285056DBF18D7392D7677369524DD14747459ED8143997E163B2986F92FD42C"), Hash(pro, "abc"));
        }
    }
}
