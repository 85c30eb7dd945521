using System;

using Aladdin.ASN1.GOST.NortaVio;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ISO.PKIX;
using Aladdin.ASN1;
using Aladdin.CAPI.GOST.NortaVio;

////////////////////////////////////////////////////////////
// Key transmit (RFC 4357) implementation

namespace Aladdin.CAPI.GOST.NortaVio.GOSTR3410
{
  /// <summary>
  /// Sender side of the key transport: one ephemeral key pair per call, its public part sent
  /// alongside the wrapped session key.
  /// </summary>
  public class KeyTransmit : IKeyTransmit
  {
    // Конструктор
    public KeyTransmit(IFactory factory, string sboxOID) 
    { 
      this.factory = factory; 
      this.sboxOID = sboxOID; 
    }

    // Сгенерировать параметры обмена
    protected virtual ISoftwareKeyPairGenerator GetKeyGenerator(
      IRand rand, IFactory factory, IKeyFactory keyFactory)
    {
      // Keys are generated with the recipient's key factory so the ephemeral key shares the
      // recipient's parameters, which key agreement needs.
      return new Aladdin.CAPI.GOST.GOSTR3410.KeyPairGenerator(
        rand, factory, keyFactory
      );
    }

    // Алгоритм согласования общего ключа
    protected virtual IKeyDeriveX GetKeyDerive()
    {
      return new Aladdin.CAPI.GOST.GOSTR3410.KeyDeriveX(); 
    }

    // Алгоритм зашифрования ключа
    protected virtual IKeyWrap GetKeyWrap(string sboxOID, byte[] ukm)
    {
      return new Aladdin.CAPI.GOST.NortaVio.GOST28147.KeyDiversifyWrap(sboxOID, ukm);
    }

    // Выработать общий ключ / зашифровать ключ
    public byte[] Transmit(
      IPublicKey publicKey, IRand rand, IKey CEK, out AlgorithmIdentifier algInfo)
    {
      // Сгенерировать эфемерные параметры
      ISoftwareKeyPairGenerator pairGenerator = 
         GetKeyGenerator(rand, factory, publicKey.KeyFactory);

      // The ephemeral pair is used once for this transfer; both halves are disposed in the finally
      // block even if encoding or wrapping fails.
      IPublicKey temp; IPrivateKey priv; 
      pairGenerator.Generate(KeyUsage.keyAgreement, out temp, out priv);
      try
      {
        // Закодировать открытый ключ отправителя
        SubjectPublicKeyInfo senderPublicKeyInfo = PKI.EncodePublicKey(temp);

        // Сгенерировать случайные данные UKM
        IKeyDeriveX keyDerive = GetKeyDerive(); byte[] ukm = keyDerive.Generate(publicKey, rand); 

        // Создать алгоритм зашифрования ключа
        IKeyWrap keyWrap = GetKeyWrap(sboxOID, ukm);

        // Закодировать параметры шифрования
        TransportParameters transportParameters = new TransportParameters(
          new ObjectIdentifier(sboxOID), senderPublicKeyInfo, new OctetString(ukm)
        );

        // Вычислить общий ключ
        using (IKey KEK = keyDerive.DeriveKey(priv, publicKey, ukm))
        {
          // Зашифровать ключ
          byte[] encryptedKey = keyWrap.EncryptKey(rand, KEK, CEK);

          // Закодировать зашифрованный ключ и MAC
          byte[] encrypted = new byte[32]; byte[] mac = new byte[4];
          // The wrapped result is laid out as 8 bytes of UKM, then 32 bytes of encrypted key, then
          // a 4-byte MAC; the UKM prefix is dropped because it is already carried in the transport
          // parameters.
          Array.Copy(encryptedKey, 8,  encrypted, 0, 32);
          // The MAC starts at offset 40 (8 + 32), so the wrapped result must be at least 44 bytes
          // or this copy throws.
          Array.Copy(encryptedKey, 40, mac,       0,  4);

          // Закодировать зашифрованный ключ
          EncryptedKey encryptedKeyInfo = new EncryptedKey(
            new OctetString(encrypted), null, new OctetString(mac)
          );
    
          // Вернуть параметры открытого ключа отправителя
          algInfo = senderPublicKeyInfo.Algorithm; 

          // Закодировать параметры передачи ключа
          return new KeyTransport(
            encryptedKeyInfo, transportParameters
          ).Encoded; 
        }
      }
      finally { ((IDisposable)temp).Dispose(); ((IDisposable)priv).Dispose(); }
    }

    /// <summary>
    /// The S-box identifier is fixed per instance and written into every transport structure so the
    /// receiver can rebuild the same wrap.
    /// </summary>
    private IFactory factory; private string sboxOID;
  }
}
