/*
 * Checks the BelT block engine, its CBC and CTR modes, padding, MAC and hash against fixed hex
 * results, all keyed with the one shared Key1. The block test encrypts a single block and decrypts
 * it back in place. The mode tests encrypt three full blocks and then decrypt them back. The
 * padding test shows that a partial block is refused without padding and grows to a whole block
 * with PKCS7.
 */
using System.IO;
using Xunit;

namespace Aladdin.CAPI.STB.Tests
{
    // STB 34.101.31 (BelT): the standard's test vectors; keys, data and IVs are slices of its table H.
    public class BelTTests
    {
        /// <summary>
        /// A 32-byte key (table bytes 128 to 160, end exclusive), built once and shared by every
        /// test.
        /// </summary>
        static readonly IKey Key1 = Key.FromBinary(Env.Slice(128, 160));

        [Fact]
        public void BlockEngineMatchesStandard()
        {
            byte[] y = new byte[16];
            BELT.BlockEngine.Instance.GetEncryption(Key1).Transform(Env.Slice(0, 16), 0, y, 0);
            Assert.Equal("69CCA1C93557C9E3D66BC3E0FA88FA6E", Env.Hex(y));

            // Input and output are the same array at offset 0, so the decryption has to work in
            // place.
            BELT.BlockEngine.Instance.GetDecryption(Key1).Transform(y, 0, y, 0);
            Assert.Equal(Env.Slice(0, 16), y);
        }

        [Fact]
        public void CipherCBCAndCTRMatchStandardAndRoundTrip()
        {
            // Exactly three 16-byte blocks, so PaddingMode.None is enough; the IV is the 16 bytes
            // from 192 to 208.
            byte[] x = Env.Slice(0, 48), iv = Env.Slice(192, 208);

            ICipher cbc = new BELT.BlockCipher(CipherMode.CBC, PaddingMode.None, iv);
            byte[] y = Crypto.EncryptData(cbc, Key1, x, 0, x.Length);
            Assert.Equal("10116EFAE6AD58EE14852E11DA1B8A74" + "5CF2480E8D03F1C19492E53ED3A70F60" + "657C1EE8C0E0AE5B58388BF8A68E3309", Env.Hex(y));
            // The same cipher object decrypts, because the IV is fixed when it is constructed.
            Assert.Equal(x, Crypto.DecryptData(cbc, Key1, y, 0, y.Length));

            // Same key, IV and data as CBC, but a different ciphertext.
            ICipher ctr = new BELT.BlockCipher(CipherMode.CTR, PaddingMode.None, iv);
            y = Crypto.EncryptData(ctr, Key1, x, 0, x.Length);
            Assert.Equal("52C9AF96FF50F64435FC43DEF56BD797" + "D5B5B1FF79FB41257AB9CDF6E63E81F8" + "F00341473EAE409833622DE05213773A", Env.Hex(y));
            Assert.Equal(x, Crypto.DecryptData(ctr, Key1, y, 0, y.Length));
        }

        [Fact]
        public void CBCRejectsPartialBlockAndPKCS7RoundTrips()
        {
            ICipher cbc = new BELT.BlockCipher(CipherMode.CBC, PaddingMode.None, Env.Slice(192, 208));
            // 20 bytes are one block plus 4, which unpadded CBC refuses.
            Assert.Throws<InvalidDataException>(() => Crypto.EncryptData(cbc, Key1, Env.H, 0, 20));

            ICipher padded = new BELT.BlockCipher(CipherMode.CBC, PaddingMode.PKCS7, Env.Slice(192, 208));
            // PKCS7 pads 20 bytes with 12 up to 32, and decryption strips them again.
            byte[] y = Crypto.EncryptData(padded, Key1, Env.H, 0, 20);
            Assert.Equal(32, y.Length);
            Assert.Equal(Env.Slice(0, 20), Crypto.DecryptData(padded, Key1, y, 0, y.Length));
        }

        [Theory]
        [InlineData(13, "7260DA60138F96C9")]
        [InlineData(48, "2DAB59771B4B16D0")]
        public void MacMatchesStandard(int length, string expected)
        {
            // Both 13 bytes (a partial block) and 48 (three full blocks) give an 8-byte MAC, which
            // is 16 hex digits.
            Assert.Equal(expected, Env.Hex(Crypto.MacData(new BELT.Imito(), Key1, Env.H, 0, length)));
        }

        // the empty message has no message block, only the final one (length 0, S = 0) over the start value
        [Theory]
        [InlineData(0, "EB6BA8BDE3821909B63E14764485530FD8E875A23834D41D6C100AC446828C7E")]
        [InlineData(13, "ABEF9725D4C5A83597A367D14494CC2542F20F659DDFECC961A3EC550CBA8C75")]
        [InlineData(32, "749E4C3653AECE5E48DB4761227742EB6DBE13F4A80F7BEFF1A9CF8D10EE7786")]
        [InlineData(48, "9D02EE446FB6A29FE5C982D4B13AF9D3E90861BC4CEF27CF306BFB0B174A154A")]
        public void HashThroughFactoryMatchesStandard(int length, string expected)
        {
            // Created by identifier through the factory, not by type; each digest is 32 bytes.
            IHash hash = Env.Create<IHash>("1.3.6.1.4.1.12656.1.42");
            Assert.Equal(expected, Env.Hex(Crypto.HashData(hash, Env.H, 0, length)));
        }
    }
}
