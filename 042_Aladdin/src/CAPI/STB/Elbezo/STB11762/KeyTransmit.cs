/*
 * Wraps a content key for a recipient's public key. The private helper draws a random exponent r
 * and computes y^r mod p as the shared secret and g^r mod p as the nonce sent to the recipient. It
 * cuts the secret to a 256-bit key-encryption key. The public Transmit wraps the content key with
 * GOST 28147 under a fixed parameter set and splits the result into a 32-byte encrypted key and a
 * 4-byte MAC. It returns these as an encoded EncryptedKey and passes the nonce and the parameter
 * set back through algInfo.
 */
using System;

using Aladdin.CAPI;
using Aladdin.CAPI.STB.STB11762;
using Aladdin.CAPI.STB.Elbezo.GOST28147;

using Aladdin.ASN1.ISO;
using Aladdin.ASN1.STB.Elbezo;

using Aladdin.Math;

namespace Aladdin.CAPI.STB.Elbezo.STB11762
{
    ////////////////////////////////////////////////////////////////////////////
    // Передача ключа
    ////////////////////////////////////////////////////////////////////////////
    public class KeyTransmit : IKeyTransmit
    {
        /// <summary>
        /// publicKey must be the Elbezo IPublicKey wrapper, whose KeyX gives the group parameters
        /// and the value y.
        /// </summary>
        public byte[] Transmit(
            Aladdin.CAPI.IPublicKey publicKey, IRand rand, IKey CEK, out AlgorithmIdentifier algInfo) 
        {
            // получить параметры БЗОК и открытый ключ БЗОК
            Aladdin.CAPI.STB.STB11762.IKeyxParameters parameters = (Aladdin.CAPI.STB.STB11762.IKeyxParameters)(((IPublicKey)publicKey).KeyX).KeyFactory.Parameters;
            Aladdin.CAPI.STB.STB11762.IPublicKey publicKeyX = ((IPublicKey)publicKey).KeyX;

            // перезашифровать ключ с использованием БЗОК
            byte[] nonce; IKey KEK = Key.FromBinary(Transmit(parameters, publicKeyX, rand, 
                256, out nonce)); IKeyWrap KDF = new GOST28147.KeyWrap("1.3.6.1.4.1.12656.7.5.2");
            
            // зашифрованный ключ, имитовставка и параметры обмена
            byte[] ND = KDF.EncryptKey(rand, KEK, CEK); byte[] K = new byte[32];
            // The wrapped output is split at byte 32: bytes 0..31 are the encrypted key and bytes
            // 32..35 the MAC, the layout KeyRecieve joins back together.
            byte[] MAC = new byte[4]; Array.Copy(ND, 0, K, 0, 32);
            // The parameter set OID written here matches the one given to KeyWrap above, because
            // the receiver builds its KeyWrap from this field.
            Array.Copy(ND, 32, MAC, 0, 4); ExchangeParameters exchangeParams = new ExchangeParameters
            (
                new Aladdin.ASN1.OctetString(nonce), new Aladdin.ASN1.ObjectIdentifier("1.3.6.1.4.1.12656.7.5.2")
            );
  
            // закодировать параметры обмена
            algInfo = new AlgorithmIdentifier("1.3.6.1.4.1.12656.1.32.10.1", exchangeParams);

            // закодировать зашифрованный ключ
            return new EncryptedKey(
                new Aladdin.ASN1.OctetString(K),
                new Aladdin.ASN1.BitString(MAC)
            ).Encoded;
        }
        /// <summary>
        /// Returns the first (N+7)/8 bytes of y^r mod p, low byte first and masked to N bits as in
        /// KeyRecieve. It outputs g^r mod p as a big-endian nonce.
        /// </summary>
        private static byte[] Transmit(Aladdin.CAPI.STB.STB11762.IKeyxParameters parameters, 
            Aladdin.CAPI.STB.STB11762.IPublicKey publicKey, IRand rand, int N, out byte[] nonce)
        {
            // считать параметры
            int l = parameters.PrimeBits; BigInteger p = parameters.Modulus;
            // The random exponent r is built from t = OrderBits bits taken from rand.
            int t = parameters.OrderBits; BigInteger g = parameters.Generator;

            // проверить размер
            if (N > l) throw new ArgumentOutOfRangeException();

            // параметры обмена
            BigInteger r = new BigInteger
            (
                t, new GenerateRandomBytes(rand.Generate)
            );
            BigInteger y = publicKey.PublicValue;

            // общие ключи
            BigInteger z = y.MontgomeryPower(r, p);
            // For a key pair with y = g^x mod p, the receiver's v^x equals y^r, so both sides
            // arrive at the same z.
            BigInteger v = g.MontgomeryPower(r, p);
            
            // нормализация
            byte[] Z = z.ToByteArrayU();
            byte[] K = new byte[(l + 7) / 8];
            byte[] V = v.ToByteArrayU();
                   // k is the count of leading zero bytes that pads the nonce to the fixed length
                   // KeyRecieve checks; for example, l = 1024 and a 127-byte V give k = 1.
                   nonce = new byte[(l + 7) / 8]; int k = nonce.Length - V.Length;

            // 1. Общий ключ KEK
            Array.Reverse(Z); Array.Copy(Z, 0, K, 0, Z.Length);

            // 2. Общее число NONCE
            Array.Copy(V, 0, nonce, k, V.Length);
 
            // 3. Обрезка битов
            if ((N % 8) > 0) K[N / 8] &= (byte)((1 << (N % 8)) - 1); 
            // With N = 256 the mask step is skipped, and the 32-byte KEK is the low-order 32 bytes
            // of z.
            byte[] ND = new byte[(N + 7) / 8]; Array.Copy(K, ND, ND.Length);
            return ND;
        }
    }
}
