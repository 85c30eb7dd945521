/*
 * Decrypts the wrapped key bytes with the private key and turns the plaintext into a key object.
 */
namespace Aladdin.CAPI.ANSI.RSA
{
  using Aladdin.ASN1.ISO;
  using Aladdin.Logging;

  public class KeyRecieve : IKeyRecieve, IPrivateAlgorithm 
  {
    /// <summary>
    /// Overridable; each read builds a new Decryption instance.
    /// </summary>
    protected virtual IAsymmetricDecryption Decryption
    {
      get 
      {
        return new Decryption();
      }
    }

    /* IKeyRecieve Members */

    public IKey Recieve(CAPI.IPrivateKey privateKey, AlgorithmIdentifier algInfo, byte[] encryptedKey)
    {
      return Key.FromBinary(Decryption.Decrypt(privateKey, encryptedKey));
    }
  };
} 
