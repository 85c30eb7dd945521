/*
 * Each test builds a GOST 28147-89 primitive, either directly as a NortaVio block cipher or
 * through Env.Create from an algorithm OID and its ASN.1 parameters. It runs the primitive with
 * the fixed key, IV and data below and compares the output with a fixed hex value. Where it can,
 * it also decrypts or unwraps back to the input. The parameter set OID inside the parameters
 * decides the mode and the key meshing, so Cipher differs between tests only by that OID and the
 * IV.
 */
using System;
using System.IO;
using System.Linq;

using Xunit;

using Aladdin.ASN1;
using Aladdin.ASN1.GOST.NortaVio;
using Aladdin.CAPI.GOST.NortaVio;

using static Aladdin.CAPI.GOST.Tests.Env;

namespace Aladdin.CAPI.GOST.Tests
{
    // GOST 28147-89 through the NortaVio factory. Where a standard publishes no vector for a mode
    // (CBC, CFB with key meshing, gamma, MAC, RFC 4357 key wrap and diversification), the expected
    // values were computed with an independent implementation of the same standard.
    public class GOST28147Tests
    {
        static readonly byte[] K    = Hex("00112233445566778899AABBCCDDEEFF0112233445566778899AABBCCDDEEF00");
        static readonly byte[] IV   = Hex("0102030405060708");
        /// <summary>
        /// 43 = 5 × 8 + 3, so the data ends in a partial block.
        /// </summary>
        static readonly byte[] Data = Ascii("GOST 28147-89 test message of 44 bytes.....");  // 43 bytes
        /// <summary>
        /// 32 bytes, 0xA0 to 0xBF, used as the key to be wrapped.
        /// </summary>
        static readonly byte[] CEK  = Enumerable.Range(0xA0, 32).Select(i => (byte)i).ToArray();
        static readonly byte[] UKM  = Hex("1122334455667788");

        static ICipher Cipher(string paramSet, byte[] iv)
        {
            return Create<ICipher>("1.2.643.2.2.21", new CipherParameters(new OctetString(iv), new ObjectIdentifier(paramSet)));
        }

        [Fact] // GOST R 34.12-2015 (RFC 8891) Magma vector with the TC26 Z substitution, bytes in 28147-89 order
        public void ECB_MatchesPublishedVector()
        {
            // Constructed directly, so the parameter set, no meshing, ECB and no padding are given
            // explicitly, and no IV is needed.
            var cipher = new NortaVio.GOST28147.BlockCipher("1.2.643.7.1.2.5.1.1", KeyMeshing.None, CipherMode.ECB, PaddingMode.None, null);
            var key = Key.FromBinary(Hex("CCDDEEFF8899AABB4455667700112233F3F2F1F0F7F6F5F4FBFAF9F8FFFEFDFC"));

            // One 8-byte block, so ECB without padding applies.
            byte[] encrypted = Crypto.EncryptData(cipher, key, Hex("1032547698BADCFE"), 0, 8);

            Assert.Equal(Hex("3DCAD8C2E501E94E"), encrypted);
            Assert.Equal(Hex("1032547698BADCFE"), Crypto.DecryptData(cipher, key, encrypted, 0, 8));
        }

        [Fact]
        public void CBC_EncryptsAndDecrypts()
        {
            // Without padding, CBC takes only whole blocks: 40 of the 43 bytes, five blocks, are
            // encrypted below.
            var cipher = new NortaVio.GOST28147.BlockCipher("1.2.643.2.2.31.1", KeyMeshing.Pro, CipherMode.CBC, PaddingMode.None, IV);

            byte[] encrypted = Crypto.EncryptData(cipher, Key.FromBinary(K), Data, 0, 40);

            Assert.Equal(Hex("6DFD7699512D8BBA75FA71B78C6C79B0D333CC14632CEEE7BAE55E160B7E6DC5D404502D30C5C972"), encrypted);
            Assert.Equal(Data.Take(40).ToArray(), Crypto.DecryptData(cipher, Key.FromBinary(K), encrypted, 0, 40));
        }

        [Fact] // parameter set A: CFB with CryptoPro key meshing (RFC 4357 2.3), any data length
        public void CFB_FromParameterSet_EncryptsAndDecrypts()
        {
            ICipher cipher = Cipher("1.2.643.2.2.31.1", IV);

            // CFB needs no padding: 43 bytes in give 43 bytes out.
            byte[] encrypted = Crypto.EncryptData(cipher, Key.FromBinary(K), Data, 0, Data.Length);

            Assert.Equal(Hex("EC32552482DDBB9D8A0F60C0436A4DD4D5576256926507431DDFA0A8D7D7596B33BFAC8D7214E7D2AB3910"), encrypted);
            Assert.Equal(Data, Crypto.DecryptData(cipher, Key.FromBinary(K), encrypted, 0, encrypted.Length));
        }

        [Fact] // the key and the feedback change after each 1024 bytes
        public void CFB_MeshesKeyAfterEachKilobyte()
        {
            // 1100 bytes cross the 1024-byte boundary once; each byte value is i × 7 truncated to
            // eight bits.
            byte[] data = Enumerable.Range(0, 1100).Select(i => (byte)(i * 7)).ToArray();
            ICipher cipher = Cipher("1.2.643.2.2.31.1", IV);

            byte[] encrypted = Crypto.EncryptData(cipher, Key.FromBinary(K), data, 0, data.Length);

            // The last 12 bytes, from offset 1088, lie past the boundary and depend on the meshed
            // key.
            Assert.Equal(Hex("F83E3EA61B5CF1613DB8FB7A"), encrypted.Skip(1088).ToArray());
            Assert.Equal(data, Crypto.DecryptData(cipher, Key.FromBinary(K), encrypted, 0, encrypted.Length));
        }

        [Fact] // the test parameter set names the counter (gamma) mode, without key meshing
        public void CTR_FromParameterSet_EncryptsAndDecrypts()
        {
            // The .0 parameter set selects counter mode, again with ciphertext as long as the
            // data.
            ICipher cipher = Cipher("1.2.643.2.2.31.0", IV);

            byte[] encrypted = Crypto.EncryptData(cipher, Key.FromBinary(K), Data, 0, Data.Length);

            Assert.Equal(Hex("E9CC2CDDA3C8B05FE7AC27B7BD3CC9FF8CD1DFD06BFA5CA50AE1121BC6FE59609A329B585B5834CB17767D"), encrypted);
            Assert.Equal(Data, Crypto.DecryptData(cipher, Key.FromBinary(K), encrypted, 0, encrypted.Length));
        }

        [Fact]
        public void MAC_OverPartialLastBlock()
        {
            IMac mac = Create<IMac>("1.2.643.2.2.22", new CipherParameters(new OctetString(IV), new ObjectIdentifier("1.2.643.2.2.31.1")));

            // The MAC is four bytes, taken over all 43 bytes including the partial last block.
            Assert.Equal(Hex("6759E3B9"), Crypto.MacData(mac, Key.FromBinary(K), Data, 0, Data.Length));
        }

        [Fact] // RFC 4357 6.1: UKM | ECB(KEK, CEK) | MAC(UKM, KEK, CEK)
        public void KeyWrap_WrapsUnwrapsAndRejectsBadMac()
        {
            IKeyWrap wrap = Create<IKeyWrap>("1.2.643.2.2.13.0", new KeyWrapParameters(new ObjectIdentifier("1.2.643.2.2.31.1"), new OctetString(UKM)));

            byte[] wrapped = wrap.EncryptKey(null, Key.FromBinary(K), Key.FromBinary(CEK));

            // 44 bytes: the 8-byte UKM as given, then 32 encrypted key bytes, then a 4-byte MAC.
            Assert.Equal(Hex("11223344556677880A5D65933B04047C3103351B5A4ADA6D991B008ED1D117BC55533AF356A1B1B6828DF889"), wrapped);
            Assert.Equal(CEK, wrap.DecryptKey(Key.FromBinary(K), wrapped).Value);

            // Byte 43 is the last MAC byte, so decryption must reject the changed MAC.
            wrapped[43] ^= 1;
            Assert.Throws<InvalidDataException>(() => wrap.DecryptKey(Key.FromBinary(K), wrapped));
        }

        [Fact] // RFC 4357 6.3/6.5: the KEK is diversified by the UKM before the wrap
        public void KeyDiversification_WrapsWithDiversifiedKey()
        {
            IKeyWrap wrap = Create<IKeyWrap>("1.2.643.2.2.13.1", new KeyWrapParameters(new ObjectIdentifier("1.2.643.2.2.31.1"), new OctetString(UKM)));

            byte[] wrapped = wrap.EncryptKey(null, Key.FromBinary(K), Key.FromBinary(CEK));

            // The UKM prefix is the same, but the encrypted and MAC bytes differ from the plain
            // wrap because the KEK is diversified first.
            Assert.Equal(Hex("112233445566778894AF55CA381F0C9F7324077308CE3A13F843F61B7B035ADC0C4F942342E2A84EDC2D3CD8"), wrapped);
            Assert.Equal(CEK, wrap.DecryptKey(Key.FromBinary(K), wrapped).Value);
        }
    }
}
