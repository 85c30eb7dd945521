using System.Linq;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Xunit;

namespace Aladdin.CAPI.PKCS11.Tests
{
    // 018: the GOST provider over the JaCarta module name (SoftHSM2 here, which has no GOST mechanisms)
    [Collection("SoftHSM")]
    public class GostTests
    {
        private readonly SoftHsm hsm;
        public GostTests(SoftHsm hsm) { this.hsm = hsm; }

        [Fact]
        public void GostMechanismAbsentFromTheTokenFallsBackToSoftware()
        {
            Aladdin.CAPI.GOST.PKCS11.Factory factory = new Aladdin.CAPI.GOST.PKCS11.Factory(null);
            IProvider provider = factory.Providers.Values.Single();
            Assert.Equal("Aladdin GOST PKCS11 Cryptographic Provider", provider.Name);

            // GOST R 34.11-94 with the CryptoPro parameter set: no inserted token lists CKM_GOSTR3411
            AlgorithmIdentifier parameters = new AlgorithmIdentifier("1.2.643.2.2.9", new ObjectIdentifier("1.2.643.2.2.30.1"));
            Assert.Null(provider.CreateAlgorithm(parameters, typeof(IHash)));

            IHash hash = (IHash)factory.CreateAlgorithm(parameters, typeof(IHash));
            Assert.IsNotType<Aladdin.CAPI.GOST.PKCS11.GOSTR3411.Hash>(hash);
            Assert.Equal(32, hash.HashSize);
        }
    }
}
