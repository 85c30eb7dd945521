using Aladdin.ASN1;
using Xunit;

namespace Aladdin.CAPI.Tests
{
    public class CryptoTests
    {
        [Fact]
        public void RandomAndOneShotHelpers()
        {
            byte[] a = new byte[32], b = new byte[32];
            Rand.Instance.Generate(a, 0, a.Length); Rand.Instance.Generate(b, 0, b.Length);
            Assert.NotEqual(a, b);

            // a partial last block goes through Finish: 37 bytes give 48 with PKCS#7 and come back
            ICipher aes = Env.Create<ICipher>("2.16.840.1.101.3.4.1.2", new OctetString(new byte[16]));
            IKey key = Crypto.GenerateKey(Rand.Instance, 16);
            Assert.Equal(48, Crypto.EncryptData(aes, key, new byte[37], 0, 37).Length);
            Assert.Equal(new byte[37], Crypto.DecryptData(aes, key, Crypto.EncryptData(aes, key, new byte[37], 0, 37), 0, 48));

            // a malformed signature is reported as false, not thrown
            IVerifyData verify = Env.Create<IVerifyData>("1.2.840.113549.1.1.11");
            Assert.False(Crypto.VerifyData(verify, null, a, 0, a.Length, new byte[3]));
        }
    }
}
