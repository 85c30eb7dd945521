/*
 * Produces an RSA-PSS signature from a hash. A random salt of the configured length is drawn, and
 * eight zero bytes, the hash and the salt are hashed together with the configured hash algorithm.
 * That value is encoded with the mask function and trailer field, then raised to the private
 * exponent mod n.
 */
namespace Aladdin.CAPI.ANSI.RSA
{
  using Aladdin.Math;
  using Aladdin.ASN1;
  using Aladdin.ASN1.ISO;
  using Aladdin.Logging;

  public class SignHashPSS : ISignHash
  {
    private IHash hashAlgorithm;
    private IMGF  maskAlgorithm;
    private int   saltLength;
    private byte  trailerField;

    public SignHashPSS(IHash hashAlgorithm, IMGF maskAlgorithm, int saltLength, byte trailerField)
    {
      this.hashAlgorithm = hashAlgorithm;
      this.maskAlgorithm = maskAlgorithm;

      this.saltLength = saltLength;
      this.trailerField = trailerField;
    }

    public IHash HashAlgorithm
    {
      get { return hashAlgorithm; }
    }

    /* Implementation */

    public byte[] Sign(CAPI.IPrivateKey key, IRand rand, AlgorithmIdentifier hashAlgorithm, byte[] hash)
    {
      IPrivateKey privateKey = (IPrivateKey)key; 

      BigInteger n = privateKey.Modulus;
      BigInteger d = privateKey.PrivateExponent; 

      // The signature is l bytes, while the encoding below covers n.BitLength - 1 bits: a 2048-bit
      // modulus gives l = 256 and 2047 encoded bits.
      int l = (privateKey.Modulus.BitLength+7)/8;

      int h = HashAlgorithm.HashSize; int k = saltLength;

      // создать случайную последовательность
      byte[] salt = new byte[k]; rand.Generate(salt, 0, k);

      // вычислить хэш-значение
      byte[] M = CAPI.Tools.ArrayConcat(new byte[][] { new byte[8], hash, salt });
      // HashAlgorithm is the IHash given to the constructor; the AlgorithmIdentifier parameter of
      // the same name is not read here.
      byte[] H = Crypto.HashData(HashAlgorithm, M, 0, M.Length);

      // закодировать хэш-значение
      byte[] encoded = Tools.EncodeEMSA_PSS(maskAlgorithm, trailerField, n.BitLength - 1, salt, H);

      // вернуть результат
      return Tools.I2OSP(new BigInteger(1, encoded).ModPow(d, n), l);
    }
  }
} 
