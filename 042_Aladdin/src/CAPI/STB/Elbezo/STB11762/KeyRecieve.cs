/*
 * Recovers a content key that KeyTransmit wrapped for this private key. The public Recieve decodes
 * the nonce and the encryption parameter set from algInfo, and the ciphertext and MAC from
 * encryptedKey. It then joins the ciphertext and MAC into one blob. The private helper raises the
 * nonce to the private exponent modulo p and cuts the result to a 256-bit key-encryption key. A
 * GOST 28147 key wrap built from the decoded parameter set then unwraps the blob with that key.
 */
using System;
using System.IO;

using Aladdin.Logging;

using Aladdin.CAPI;
using Aladdin.CAPI.STB.STB11762;
using Aladdin.CAPI.STB.Elbezo.GOST28147;

using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.STB.Elbezo;

using Aladdin.Math;

namespace Aladdin.CAPI.STB.Elbezo.STB11762
{
    ////////////////////////////////////////////////////////////////////////////
    // Получение ключа
    ////////////////////////////////////////////////////////////////////////////
    public class KeyRecieve : IKeyRecieve
    {
        /// <summary>
        /// privateKey must be the Elbezo IPrivateKey wrapper, whose KeyX supplies both the group
        /// parameters and the exponent; any other key type fails the cast.
        /// </summary>
        public IKey Recieve(
            Aladdin.CAPI.IPrivateKey privateKey, AlgorithmIdentifier algInfo, byte[] encryptedKey)
        {
            // получить параметры БЗОК и закрытый ключ БЗОК
            Aladdin.CAPI.STB.STB11762.IKeyxParameters parameters = (Aladdin.CAPI.STB.STB11762.IKeyxParameters)(((IPrivateKey)privateKey).KeyX).KeyFactory.Parameters;
            Aladdin.CAPI.STB.STB11762.IPrivateKey  privateKeyX   = ((IPrivateKey)privateKey).KeyX;

            // раскодировать параметры обмена и зашифрованный ключ
            ExchangeParameters     exchangeParams = new ExchangeParameters(algInfo.Parameters);
            EncryptedKey           encryptedParams = new EncryptedKey(Encodable.Decode(encryptedKey));
            byte[]                     encrypted = encryptedParams.Encrypted.Value;
            byte[]                       macKey  = encryptedParams.MacKey.Value;
            // The MAC bytes go after the ciphertext, which undoes the split made on the transmit
            // side, so the key wrap gets one blob.
            byte[] ND = Tools.ArrayConcat(encrypted, macKey);
            byte[]                  nonce        = exchangeParams.Nonce.Value;
            String                      encryptionParamSet = exchangeParams.EncryptionParamSet.Value;

            // получить общий ключ
            IKey KEK = Key.FromBinary(Recieve(parameters, privateKeyX, 
                256, nonce));

            // раскодировать полученный ключ
            IKeyWrap KDF = new GOST28147.KeyWrap(encryptionParamSet); return KDF.DecryptKey(KEK, ND);
        }
        /// <summary>
        /// Requires N ≤ l. The nonce must be exactly (l+7)/8 bytes (128 for l = 1024) and lie in
        /// 1..p-1, or InvalidDataException is thrown.
        /// </summary>
        private static byte[] Recieve(Aladdin.CAPI.STB.STB11762.IKeyxParameters parameters, 
            Aladdin.CAPI.STB.STB11762.IPrivateKey privateKey, int N, byte[] nonce)
        {
            // считать параметры
            int l = parameters.PrimeBits; BigInteger p = parameters.Modulus;

            // проверить размер
            if (N > l) throw new ArgumentOutOfRangeException();
            
            // проверить размер и диапазон
            if (nonce.Length != ((l + 7) / 8)) throw new InvalidDataException();

            // закрытый ключ и другая сторона
            BigInteger theirs = new BigInteger(+1, nonce);
            // The shared value nonce^x mod p is written low byte first into a buffer the size of
            // the modulus, and its first (N+7)/8 bytes are kept.
            BigInteger x = privateKey.PrivateValue;

            // проверка корректности
            if (theirs.SignValue == 0 || 
                theirs.CompareTo(p) >= 0) throw new InvalidDataException();
            
            // общий ключ
            BigInteger shared = theirs.MontgomeryPower(x, p);
            
            // нормализация
            byte[] K = shared.ToByteArrayU(); byte[] KEK = new byte[(l + 7) / 8];
            
            // 1. Общий ключ KEK
            Array.Reverse(K); Array.Copy(K, 0, KEK, 0, K.Length);

            // 2. Обрезка битов
            if ((N % 8) > 0) KEK[N / 8] &= (byte)((1 << (N % 8)) - 1); 
            // With N = 256 no mask is applied and 32 bytes are returned; with N = 250, byte 31
            // would be ANDed with 3, keeping its low 2 bits.
            byte[] ND = new byte[(N + 7) / 8]; Array.Copy(KEK, ND, ND.Length);
            return ND;
        }
    }
}
