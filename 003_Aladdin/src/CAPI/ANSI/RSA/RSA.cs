/*
 * Provides RSA public-key encryption with OAEP padding, RSA decryption that removes either PKCS#1
 * v1.5 or OAEP padding, and key transport built on encryption. Each operation casts the generic
 * key to the RSA key type and computes the modulus byte length k. It then raises the input to the
 * key's exponent modulo the modulus and writes the result back to exactly k bytes. Padding is
 * encoded and decoded in Tools. Key transport encrypts the raw content-encryption key and tags the
 * result with the rsaEncryption identifier.
 */
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.Math;
using Aladdin.CAPI;

namespace Aladdin.CAPI.ANSI.RSA
{
    ////////////////////////////////
    // схема расшифрования RSA V1.5

    public class Decryption : IAsymmetricDecryption
    {
        // выполнить операцию
        public byte[] Decrypt(CAPI.IPrivateKey key, byte[] data)
        {
            // The cast throws InvalidCastException for a key that is not an RSA private key; k is
            // the modulus length rounded up to whole bytes, e.g. a 2047-bit modulus gives
            // (2047+7)/8 = 256.
            IPrivateKey privateKey = (IPrivateKey)key; 
            // получить характеристики ключа
            int nDataLen = (privateKey.Modulus.BitLength + 7) / 8;
            BigInteger modulus  = privateKey.Modulus;
            BigInteger privExp  = privateKey.PrivateExponent;
            // расшифрование и декодирование
            byte[] encoded = Tools.I2OSP(new BigInteger(1, data).ModPow(privExp, modulus), nDataLen);
            // I2OSP keeps the block at k bytes, so the leading zero bytes the padding expects are
            // not lost when the number is small.
            return     Tools.DecodeEME_PKCS1(encoded);
        }
    }


    ////////////////////////////////////////
    // схема шифрования RSA OAEP

    public class EncryptionOAEP : IAsymmetricEncryption
    {
        /// <summary>
        /// The hash, mask generator and label are handed unchanged to Tools on every call.
        /// </summary>
        private IHash     hashAlgorithm;
        private IMGF      maskAlgorithm;
        private byte[]    label;

        // конструктор
        public EncryptionOAEP(IHash hashAlgorithm, IMGF maskAlgorithm, byte[] label)
        {
            this.hashAlgorithm = hashAlgorithm;
            this.maskAlgorithm = maskAlgorithm;
            this.label         = label;
        }

        // выполнить операцию
        public byte[] Encrypt(CAPI.IPublicKey key, IRand rand, byte[] data) 
        {
            IPublicKey publicKey = (IPublicKey)key;
            // получить характеристики ключа
            int nDataLen = (publicKey.Modulus.BitLength + 7) / 8;
            BigInteger modulus  = publicKey.Modulus;
            BigInteger pubExp   = publicKey.PublicExponent;
            // кодирование и шифрование
            byte[] encoded = Tools.EncodeEME_OAEP(hashAlgorithm, maskAlgorithm, label, rand, data, nDataLen);
            // Writing the ciphertext to k bytes gives every ciphertext the same length, even when
            // the result has leading zeros.
            return     Tools.I2OSP(new BigInteger(1, encoded).ModPow(pubExp, modulus), nDataLen);
        }
    }

    /// <summary>
    /// Decryption only recovers the data when it is built with the same hash, mask generator and
    /// label as the encrypting side.
    /// </summary>
    public class DecryptionOAEP : IAsymmetricDecryption
    {
        private IHash     hashAlgorithm;
        private IMGF      maskAlgorithm;
        private byte[]    label;

        // конструктор
        public DecryptionOAEP(IHash hashAlgorithm, IMGF maskAlgorithm, byte[] label)
        {
            this.hashAlgorithm = hashAlgorithm;
            this.maskAlgorithm = maskAlgorithm;
            this.label         = label;
        }

        // выполнить операцию
        public byte[] Decrypt(CAPI.IPrivateKey key, byte[] data) 
        {
            IPrivateKey privateKey = (IPrivateKey)key; 
            // получить характеристики ключа
            int nDataLen = (privateKey.Modulus.BitLength + 7) / 8;
            BigInteger modulus  = privateKey.Modulus;
            BigInteger privExp  = privateKey.PrivateExponent;
            // расшифрование и декодирование
            byte[] encoded = Tools.I2OSP(new BigInteger(1, data).ModPow(privExp, modulus), nDataLen);
            // Tools takes the k-byte block and strips the OAEP padding using the stored hash, mask
            // generator and label.
            return     Tools.DecodeEME_OAEP(hashAlgorithm, maskAlgorithm, label, encoded);
        }
    }

    ////////////////////////
    // транспортировка ключа

    public class KeyTransmit : IKeyTransmit
    {
        // шифрование
        protected virtual IAsymmetricEncryption Encryption { get { return new Encryption(); } }
        // транспортировка ключа
        public byte[] Transmit(CAPI.IPublicKey publicKey, IRand rand, IKey CEK, out AlgorithmIdentifier algInfo)
        {
            // проверить возможность выполнения операции
            if (CEK.Value == null) throw new UnextractableKeyException();
            // сформировать алгоритм транспортировка
            algInfo = new AlgorithmIdentifier("1.2.840.113549.1.1.1", Null.Instance);
            // зашифровать ключ
            return this.Encryption.Encrypt(publicKey, rand, CEK.Value);
        }
    }
}
