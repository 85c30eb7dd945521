/*
 * Signs a hash in PKCS#1 v1.5 style: the hash and its algorithm form a DigestInfo, which is padded
 * to the modulus byte length, raised to the private exponent mod n and output as that many bytes.
 */
namespace Aladdin.CAPI.ANSI.RSA
{
  using Aladdin.ASN1;
  using Aladdin.ASN1.ISO;
  using Aladdin.ASN1.ISO.PKCS;
  using Aladdin.Math;
  using Aladdin.Logging;

  public class SignHash : ISignHash
  {
    /* ISignHash Members */

    public byte[] Sign(CAPI.IPrivateKey key, IRand rand, AlgorithmIdentifier hashAlgorithm, byte[] hash)
    {
      IPrivateKey privateKey = (IPrivateKey)key; 

      // Rounds bits up to whole bytes: a 2047-bit modulus gives (2047+7)/8 = 256.
      int l = (privateKey.Modulus.BitLength+7)/8;

      BigInteger n = privateKey.Modulus; 
      BigInteger d = privateKey.PrivateExponent;

      // создать DigestInfo
      DigestInfo info = new DigestInfo(hashAlgorithm, new OctetString(hash));
      byte[] input = Tools.EncodeEMSA_PKCS1(info.Encoded, l);

      // вычислить подпись
      byte[] output = Tools.I2OSP(new BigInteger(1, input).ModPow(d, n), l);

      // вернуть результат
      return output;
    }
  };
} 
