/*
 * Checks a PKCS#1 v1.5 style signature. It rebuilds the expected padded DigestInfo from the hash
 * and compares it byte for byte with the signature raised to the public exponent mod n.
 */
namespace Aladdin.CAPI.ANSI.RSA
{
  using Aladdin.Math;
  using Aladdin.ASN1;
  using Aladdin.ASN1.ISO;
  using Aladdin.ASN1.ISO.PKCS;
  using Aladdin.Logging;

  public class VerifyHash : IVerifyHash
  {
    /* IVerifyHash Members */

    public bool Verify(
      CAPI.IPublicKey key, AlgorithmIdentifier hashAlgorithm, byte[] hash, byte[] signature)
    {
      IPublicKey publicKey = (IPublicKey)key; 

      // This modulus byte length is used both to pad the expected encoding and to size the
      // recovered value.
      int l = (publicKey.Modulus.BitLength+7)/8;

      BigInteger n = publicKey.Modulus; 
      BigInteger e = publicKey.PublicExponent;

      // создать DigestInfo
      DigestInfo info = new DigestInfo(hashAlgorithm, new OctetString(hash));
      byte[] input1 = Tools.EncodeEMSA_PKCS1(info.Encoded, l);

      // выполнить проверку подписи
      byte[] input2 = Tools.I2OSP(new BigInteger(1, signature).ModPow(e, n), l);

      // проверить результат
      return CAPI.Tools.ArrayEquals(input1, input2);
    }
  };
} 
