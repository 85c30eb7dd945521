/*
 * Runs hashing, MAC, signing, verification, encryption, key wrapping and key derivation on a PKCS
 * #11 token, and lists the containers, certificates and key IDs found there. Every operation opens
 * a Session on the token and copies its key into that session as a SessionObject through the
 * provider's Convert methods. It then calls the matching Module Init, Update and Final functions
 * with the session handle. Multi-part operations keep session and sessionKey in fields between
 * Init, Update and Finish, so Init must come first; single-shot methods scope both with using
 * blocks.
 */
using System;

using Aladdin.ASN1.ISO;

namespace Aladdin.CAPI.PKCS11
{
  // Операции алгоритмов на смарт-карте: каждая выполняется в своей сессии, ключи переносятся
  // в сессию как объекты (см. BaseProvider.ConvertSecretKey / ConvertPublicKey / ConvertPrivateKey).

  public abstract partial class Hash
  {
    // начать хэширование
    public virtual void Init()
    {
      // Any session left from an earlier run is closed first, so calling Init again restarts the
      // digest. Flags 0 opens a session without the RW_SESSION flag that is used when objects are
      // destroyed.
      if (session != null) session.Dispose(); session = new Session(token, 0);

      provider.Module.DigestInit(session.Handle, algID, parameters);
    }
    // захэшировать данные
    public virtual void Update(byte[] data, int dataOff, int dataLen)
    {
      // After Finish the session field is null, so this call throws until Init is called again.
      provider.Module.DigestUpdate(session.Handle, data, (uint)dataOff, (uint)dataLen);
    }
    // получить хэш-значение
    public virtual int Finish(byte[] buf, int bufOff)
    {
      // Returns the number of digest bytes written at bufOff. The finally block closes the session
      // even when DigestFinal throws, so a failed Finish also needs a new Init.
      try { return (int)provider.Module.DigestFinal(session.Handle, buf, (uint)bufOff); }
      finally { session.Dispose(); session = null; }
    }
  }

  public abstract partial class Mac
  {
    // начать вычисление имитовставки
    public virtual void Init(IKey key)
    {
      if (session != null) session.Dispose(); session = new Session(token, 0);

      // The secret key is copied into the new session with KeyAttributes added, and that object
      // lives only as long as the session.
      sessionKey = provider.ConvertSecretKey(key).ToSessionObject(session, KeyAttributes);

      provider.Module.SignInit(session.Handle, algID, parameters, sessionKey.Handle);
    }
    // добавить данные
    public virtual void Update(byte[] data, int dataOff, int dataLen)
    {
      provider.Module.SignUpdate(session.Handle, data, (uint)dataOff, (uint)dataLen);
    }
    // получить имитовставку
    public virtual int Finish(byte[] buf, int bufOff)
    {
      // Returns the MAC length written. The session key is released before the session that owns
      // it, on success and on failure alike.
      try { return (int)provider.Module.SignFinal(session.Handle, buf, (uint)bufOff); }
      finally { sessionKey.Dispose(); session.Dispose(); sessionKey = null; session = null; }
    }
  }

  public partial class SignHash
  {
    // подписать хэш-значение
    public virtual byte[] Sign(IPrivateKey key, IRand rand, AlgorithmIdentifier hashAgorithm, byte[] hash)
    {
      // Session and key object exist only for this call; the using blocks release the key object
      // first, then the session.
      using (Session session = new Session(token, 0))
      using (SessionObject sessionKey = provider.ConvertPrivateKey(key).ToSessionObject(session, null))
      {
        provider.Module.SignInit(session.Handle, algID, parameters, sessionKey.Handle);

        // The first Sign call passes a null buffer only to learn the required size, following the
        // usual PKCS #11 two-call pattern.
        byte[] signature = new byte[provider.Module.Sign(session.Handle, hash, 0, (uint)hash.Length, null, 0)];
        // The second call fills the buffer and returns the actual length, and Array.Resize trims
        // to it. If 64 bytes were reserved and 64 written, the array is unchanged; if fewer were
        // written, the tail is cut off.
        Array.Resize(ref signature, (int)provider.Module.Sign(session.Handle, hash, 0, (uint)hash.Length, signature, 0));

        // EncodeSignature turns the raw token signature into the library's encoding using the
        // key's factory. VerifyHash and VerifyData apply DecodeSignature to go the other way.
        return EncodeSignature(key.KeyFactory, signature);
      }
    }
  }

  public partial class VerifyHash
  {
    // проверить подпись хэш-значения
    public virtual bool Verify(IPublicKey key, AlgorithmIdentifier hashAgorithm, byte[] hash, byte[] signature)
    {
      using (Session session = new Session(token, 0))
      using (SessionObject sessionKey = provider.ConvertPublicKey(key).ToSessionObject(session, null))
      {
        provider.Module.VerifyInit(session.Handle, algID, parameters, sessionKey.Handle);

        // A PKCS #11 error that InvalidSignature classifies as a bad signature becomes false.
        // Every other error propagates, including one raised while decoding.
        try { provider.Module.Verify(session.Handle, hash, 0, (uint)hash.Length, DecodeSignature(key.KeyFactory, signature)); }
        catch (PKCS11Exception e) { if (Algorithm.InvalidSignature(e)) return false; throw; }
        return true;
      }
    }
  }

  public abstract partial class SignData
  {
    // начать подписание данных
    public virtual void Init(IPrivateKey privateKey, IRand rand)
    {
      // The private key is kept in the key field, and session and sessionKey stay open across the
      // Update calls.
      key = privateKey; session = new Session(token, 0);

      sessionKey = provider.ConvertPrivateKey(privateKey).ToSessionObject(session, null);

      provider.Module.SignInit(session.Handle, algID, parameters, sessionKey.Handle);
    }
    // добавить данные
    public virtual void Update(byte[] data, int dataOff, int dataLen)
    {
      provider.Module.SignUpdate(session.Handle, data, (uint)dataOff, (uint)dataLen);
    }
  }

  public abstract partial class VerifyData
  {
    // начать проверку подписи данных
    public virtual void Init(IPublicKey publicKey, byte[] signature)
    {
      // The signature is only stored here. It is decoded and checked in Finish, after all data has
      // passed through VerifyUpdate.
      key = publicKey; this.signature = signature; session = new Session(token, 0);

      sessionKey = provider.ConvertPublicKey(publicKey).ToSessionObject(session, null);

      provider.Module.VerifyInit(session.Handle, algID, parameters, sessionKey.Handle);
    }
    // добавить данные
    public virtual void Update(byte[] data, int dataOff, int dataLen)
    {
      provider.Module.VerifyUpdate(session.Handle, data, (uint)dataOff, (uint)dataLen);
    }
    // проверить подпись
    public virtual bool Finish()
    {
      // VerifyFinal returning normally means the signature matched. The finally block frees the
      // key object and the session whatever the outcome, so each Init allows exactly one Finish.
      try { provider.Module.VerifyFinal(session.Handle, DecodeSignature(key.KeyFactory, signature)); return true; }
      catch (PKCS11Exception e) { if (Algorithm.InvalidSignature(e)) return false; throw; }
      finally { sessionKey.Dispose(); session.Dispose(); sessionKey = null; session = null; }
    }
  }

  public abstract partial class KeyWrap
  {
    // зашифровать ключ
    public virtual byte[] EncryptKey(IRand rand, IKey key, IKey CEK)
    {
      // Both keys are copied into the same session, the wrapping key with KeyAttributes and the
      // CEK with Attributes, because WrapKey takes two handles from one session. The result is the
      // wrapped key bytes.
      using (Session session = new Session(token, 0))
      using (SessionObject wrapKey = provider.ConvertSecretKey(key).ToSessionObject(session, KeyAttributes))
      using (SessionObject sessionCEK = provider.ConvertSecretKey(CEK).ToSessionObject(session, Attributes))
      {
        return provider.Module.WrapKey(session.Handle, algID, parameters, wrapKey.Handle, sessionCEK.Handle);
      }
    }
    // расшифровать ключ
    public virtual IKey DecryptKey(IKey key, byte[] wrappedCEK)
    {
      using (Session session = new Session(token, 0))
      using (SessionObject unwrapKey = provider.ConvertSecretKey(key).ToSessionObject(session, KeyAttributes))
      {
        // The template asks for a session-only (CKA_TOKEN false), extractable secret key, and Join
        // adds the algorithm's own Attributes to it.
        IAttribute[] attributes = Attribute.Join(new IAttribute[] {
          new Attribute(CKA.CLASS, CKO.SECRET_KEY), new Attribute(CKA.TOKEN, Constants.FALSE),
          new Attribute(CKA.EXTRACTABLE, Constants.TRUE) }, Attributes);

        uint hKey = provider.Module.UnwrapKey(session.Handle, algID, parameters, unwrapKey.Handle, wrappedCEK, attributes);
        // ConvertSecretKey(obj, true) converts the unwrapped object before the using blocks close
        // it and the session.
        using (SessionObject obj = new SessionObject(session, hKey, Constants.TRUE))
        {
          return provider.ConvertSecretKey(obj, true);
        }
      }
    }
  }

  public abstract partial class KeyDeriveX
  {
    // выработать ключ из закрытого ключа и открытого ключа другой стороны
    public virtual IKey DeriveKey(IPrivateKey privateKey, IPublicKey publicKey, byte[] random)
    {
      using (Session session = new Session(token, 0))
      using (SessionObject baseKey = provider.ConvertPrivateKey(privateKey).ToSessionObject(session, null))
      {
        IAttribute[] attributes = Attribute.Join(new IAttribute[] {
          new Attribute(CKA.CLASS, CKO.SECRET_KEY), new Attribute(CKA.TOKEN, Constants.FALSE),
          new Attribute(CKA.EXTRACTABLE, Constants.TRUE) }, Attributes);

        // The mechanism parameters come from DeriveParameters, so a derived class can build them
        // from the peer public key and random. The base key is the private key copied into this
        // session, and the derived key gets the same session-only, extractable template as in
        // DecryptKey.
        uint hKey = provider.Module.DeriveKey(session.Handle, algID, DeriveParameters(publicKey, random), baseKey.Handle, attributes);
        using (SessionObject obj = new SessionObject(session, hKey, Constants.TRUE))
        {
          return provider.ConvertSecretKey(obj, true);
        }
      }
    }
    // параметры механизма выработки (по умолчанию - параметры алгоритма)
    protected virtual byte[] DeriveParameters(IPublicKey publicKey, byte[] random) { return parameters; }
  }

  public partial class Algorithm
  {
    // неверная подпись (CKR_SIGNATURE_INVALID, CKR_SIGNATURE_LEN_RANGE)
    internal static bool InvalidSignature(PKCS11Exception e)
    {
      // Any other error code makes the callers rethrow the exception instead of returning false.
      return e.ErrorCode == 0xC0 || e.ErrorCode == 0xC1;
    }
  }
}

namespace Aladdin.CAPI.PKCS11
{
  public partial class Encryption
  {
    // начать зашифрование
    public virtual void Init()
    {
      // The provider is reached through the cipher's token and must be a BaseProvider, otherwise
      // the cast throws. Session and key object stay in fields for the Transform calls that
      // follow.
      BaseProvider provider = (BaseProvider)cipher.Token.Provider; session = new Session(cipher.Token, 0);

      sessionKey = provider.ConvertSecretKey(key).ToSessionObject(session, cipher.KeyAttributes);

      provider.Module.EncryptInit(session.Handle, cipher.AlgID, cipher.Parameters, sessionKey.Handle);
    }
    // зашифровать блоки данных
    public virtual int Transform(byte[] data, int dataOff, int dataLen, byte[] buf, int bufOff)
    {
      // Returns the number of bytes EncryptUpdate wrote at bufOff. This can differ from dataLen,
      // since multi-part PKCS #11 encryption may hold back a partial block.
      return (int)((BaseProvider)cipher.Token.Provider).Module.EncryptUpdate(
        session.Handle, data, (uint)dataOff, (uint)dataLen, buf, (uint)bufOff);
    }
  }

  public partial class Decryption
  {
    // начать расшифрование
    public virtual void Init()
    {
      // Mirrors Encryption.Init with DecryptInit, using the same provider cast and the same field
      // lifetime.
      BaseProvider provider = (BaseProvider)cipher.Token.Provider; session = new Session(cipher.Token, 0);

      sessionKey = provider.ConvertSecretKey(key).ToSessionObject(session, cipher.KeyAttributes);

      provider.Module.DecryptInit(session.Handle, cipher.AlgID, cipher.Parameters, sessionKey.Handle);
    }
    // расшифровать блоки данных
    public virtual int Transform(byte[] data, int dataOff, int dataLen, byte[] buf, int bufOff)
    {
      return (int)((BaseProvider)cipher.Token.Provider).Module.DecryptUpdate(
        session.Handle, data, (uint)dataOff, (uint)dataLen, buf, (uint)bufOff);
    }
  }

  public partial class Container
  {
    // сертификат ключа (null, если сертификата нет)
    public override Certificate GetCertificate(byte[] keyID)
    {
      using (Session session = new Session(token, 0))
      {
        // The certificate is looked up by the container name together with class CKO_CERTIFICATE
        // and CKA_ID equal to keyID.
        SessionObject certificate = session.FindTokenObject(Info.Name, new IAttribute[] {
          new Attribute(CKA.CLASS, CKO.CERTIFICATE), new Attribute(CKA.ID, keyID) });

        // The certificate value is read while the session is still open; no match gives null.
        return (certificate != null) ? new Certificate(certificate.Value, token.Provider.Factory) : null;
      }
    }
  }

  public partial class ProviderStore
  {
    // имена контейнеров (меток закрытых ключей) на смарт-картах слотов
    public override string[] EnumerateContainers(IScope scope)
    {
      BaseProvider provider = (BaseProvider)Provider; System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>();

      // GetSlotList(true) yields only slots that have a token present.
      foreach (uint slotID in provider.Module.GetSlotList(true))
      {
        // A Slot scope limits the listing to its own slot ID; any other scope lists every slot.
        Slot slot = new Slot(this, slotID); if (scope is Slot && ((Slot)scope).ID != slotID) continue;

        using (Token token = new Token(slot))
        {
          // Each private-key object on the token contributes its label as a container name.
          foreach (SessionObject obj in token.Session.FindTokenObjects(null, new IAttribute[] { new Attribute(CKA.CLASS, CKO.PRIVATE_KEY) }))
          {
            // Names take the form \\.\ followed by the slot name, a backslash and the label. Two
            // private keys with the same label in one slot give a single name: both labelled K in
            // slot S give just \\.\S\K.
            string name = String.Format(@"\\.\{0}\{1}", slot.Name, obj.Label); if (!names.Contains(name)) names.Add(name);
          }
        }
      }
      return names.ToArray();
    }
  }
}

namespace Aladdin.CAPI.PKCS11
{
  public abstract partial class BaseProvider
  {
    // конструктор: модуль jaCarta и хранилище контейнеров на его смарт-картах
    protected BaseProvider(IFactory factory, PasswordCache cache)
    {
      // The module is always a JcModule. The store gets the Exportable and SignPin key flags
      // together with the given password cache.
      this.factory = factory; module = new Aladdin.CAPI.SCard.PKCS11.JcModule();

      store = new ProviderStore(this, KeyFlags.Exportable | KeyFlags.SignPin, cache);
    }
  }

  public partial class SessionObject
  {
    // тип ключа (CKA_KEY_TYPE)
    public uint KeyType
    {
      get
      {
        // uint.MaxValue marks a type not yet read. The first access reads CKA_KEY_TYPE once and
        // decodes its first four bytes in the machine's byte order.
        if (keyType == uint.MaxValue) keyType = BitConverter.ToUInt32(GetAttribute(Const.CKA_KEY_TYPE).Value, 0);
        return keyType;
      }
    }

    // ключ из атрибутов объекта: временный (в памяти) или ключ смарт-карты
    public Key ToKey(uint[] types, byte[][] defaults, IAttribute[] attributes, byte temporary)
    {
      // With defaults, GetSafeAttributes is used and the defaults are paired with types by
      // position; without them, GetAttributes reads the types directly.
      IAttribute[] values = (defaults != null) ? GetSafeAttributes(types, defaults) : GetAttributes(types);

      // The extra attributes are joined to the ones read. A temporary key keeps only this combined
      // set in memory and never touches the token again.
      values = Attribute.Join(values, attributes); if (temporary != Constants.FALSE) return new Key(values);

      // ключ смарт-карты находится по классу и идентификатору
      values = Attribute.Join(GetAttributes(new uint[] { CKA.CLASS, CKA.ID }), values);

      return new TokenKey(session.Token, values, Constants.FALSE);
    }
  }

  public partial class TokenKey
  {
    // удалить объект ключа со смарт-карты при необходимости
    private void DisposeTokenKey()
    {
      // Nothing is removed from the token unless fDestroy is set.
      if (fDestroy == Constants.FALSE) return;

      // Destroying an object needs a read-write session, hence CKF.RW_SESSION.
      using (Session session = new Session(token, CKF.RW_SESSION))
      using (SessionObject obj = ToSessionObject(session, null))
      {
        // A null from ToSessionObject means the object is no longer on the token, and the method
        // ends without error.
        if (obj != null) session.DestroyObject(obj);
      }
    }
  }

  public partial class Token
  {
    // идентификаторы ключей контейнера для открытого ключа
    public byte[][] GetKeyIDs(Session session, string label, Aladdin.ASN1.ISO.PKIX.SubjectPublicKeyInfo keyInfo)
    {
      System.Collections.Generic.List<byte[]> ids = new System.Collections.Generic.List<byte[]>();

      foreach (SessionObject obj in session.FindTokenObjects(label, new IAttribute[] { new Attribute(CKA.CLASS, CKO.PUBLIC_KEY) }))
      {
        // Each public key with the label is re-encoded as SubjectPublicKeyInfo and compared with
        // keyInfo. Every match adds its CKA_ID, so the result may hold several IDs or be empty.
        if (PKI.EncodePublicKey(provider.ConvertPublicKey(obj, true)).Equals(keyInfo)) ids.Add(obj.ID);
      }
      return ids.ToArray();
    }

    // идентификаторы ключей контейнера с указанным использованием (подпись - CKA_VERIFY,
    // шифрование ключей - CKA_WRAP открытого ключа)
    public byte[][] GetKeyIDs(Session session, string label, KeyUsage keyUsage, byte fAll)
    {
      System.Collections.Generic.List<byte[]> ids = new System.Collections.Generic.List<byte[]>();

      foreach (SessionObject obj in session.FindTokenObjects(label, new IAttribute[] { new Attribute(CKA.CLASS, CKO.PUBLIC_KEY) }))
      {
        // Single zero-byte defaults, the PKCS #11 CK_FALSE value, make a missing CKA_VERIFY or
        // CKA_WRAP read as false.
        IAttribute[] flags = obj.GetSafeAttributes(new uint[] { CKA.VERIFY, CKA.WRAP }, new byte[][] { new byte[1], new byte[1] });

        // Usage bits in mask 0x61 need CKA_VERIFY set, and bits in mask 0x14 need CKA_WRAP set. A
        // key meeting either test is added once, and a keyUsage with no bit in either mask selects
        // nothing.
        if ((((long)keyUsage & 0x61L) != 0 && flags[0].Value[0] != Constants.FALSE) ||
            (((long)keyUsage & 0x14L) != 0 && flags[1].Value[0] != Constants.FALSE)) ids.Add(obj.ID);
      }
      return ids.ToArray();
    }
  }

  // шестнадцатеричное представление
  public static class Hex
  {
    /// <summary>
    /// BitConverter gives uppercase pairs such as 0A-1B, and removing the dashes leaves 0A1B; an
    /// empty array gives an empty string.
    /// </summary>
    public static string ToHexString(byte[] data) { return BitConverter.ToString(data).Replace("-", String.Empty); }
  }
}
