using System;

using Aladdin.ASN1.GOST.NortaVio;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ISO.PKIX;
using Aladdin.ASN1;
using Aladdin.CAPI.GOST.NortaVio;

////////////////////////////////////////////////////////////
// Key recieve (RFC 4357) implementation

namespace Aladdin.CAPI.GOST.NortaVio.GOSTR3410
{
  /// <summary>
  /// Receiver side: reads the sender's ephemeral public key and UKM from the structure and derives
  /// the same key-encryption key.
  /// </summary>
  public class KeyRecieve : IKeyRecieve
  {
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

    // Выработать общий ключ / расшифровать ключ
    public IKey Recieve(IPrivateKey privateKey, AlgorithmIdentifier algInfo, byte[] encryptedKey)
    {
      // Раскодировать параметры
      KeyTransport keyTransport = new KeyTransport(Encodable.Decode(encryptedKey));

      // Раскодировать параметры шифрования
      TransportParameters transportParameters = keyTransport.TransportParameters;

      // Раскодировать зашифрованный ключ
      EncryptedKey encryptedKeyInfo = keyTransport.SessionEncryptedKey;

      // Раскодировать зашифрованный ключ и MAC
      byte[] encrypted = encryptedKeyInfo.Encrypted.Value;
      byte[] macKey    = encryptedKeyInfo.MacKey.Value;

      // Раскодировать параметры согласования ключей
      string sboxOID = transportParameters.EncryptionParamSet.Value; 
      byte[] ukm     = transportParameters.Ukm.Value;

      // Раскодировать эфемерный открытый ключ
      IPublicKey publicKey = PKI.DecodePublicKey(privateKey.Provider.Factory, 
        transportParameters.EphemeralPublicKey
      );
      // Only ephemeral keys the factory can decode are accepted; anything else is rejected instead
      // of deriving with a null key.
      if (publicKey == null) throw new NotSupportedException();

      // Создать алгоритм согласования общего ключа
      IKeyDeriveX keyDerive = GetKeyDerive();

      // Создать алгоритм расшифрования ключа
      IKeyWrap keyWrap = GetKeyWrap(sboxOID, null);
   
      // Объединить зашифрованный ключ
      byte[] encryptedEx = Aladdin.CAPI.Tools.ArrayConcat(ukm, encrypted, macKey); 
  
      // Вычислить общий ключ
      using (IKey KEK = keyDerive.DeriveKey(privateKey, publicKey, ukm))
      {
        // Расшифровать ключ
        return keyWrap.DecryptKey(KEK, encryptedEx);
      }
    }
  }
}
