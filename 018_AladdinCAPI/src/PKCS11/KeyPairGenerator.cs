using System;
using System.Text;
using System.Collections.Generic;

using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ISO.PKIX;
using Aladdin.ASN1.ISO.PKCS;

namespace Aladdin.CAPI.PKCS11
{
  /// <summary>
  /// Subclasses supply the per-algorithm templates, and Generate appends the common attributes to
  /// them.
  /// </summary>
  public abstract class KeyPairGenerator 
    : Algorithm, Aladdin.CAPI.ISoftwareKeyPairGenerator
  {
    // параметры реализации
    protected abstract IAttribute[] PublicAttributes  { get; }
    /// <summary>
    /// Both templates are copied into new lists on every call, so an implementation may return a
    /// shared array without it growing.
    /// </summary>
    protected abstract IAttribute[] PrivateAttributes { get; }

    // конструктор
    protected KeyPairGenerator(
      Token token, uint algID, byte[] parameters) : base(token, algID, parameters) {}

    // сгенерировать пару ключей
    public void Generate(KeyUsage keyUsage, 
      byte extractable, byte signPin, Token token, string label, 
      byte[] keyID, out IPublicKey publicKey, out IPrivateKey privateKey, Container container)
    {
      // определить допустимость проверки подписи и зашифрования ключа
      byte verifyFlag = ((long)keyUsage & 0x61L) == 0 ? Constants.FALSE : Constants.TRUE;
      // Verify is allowed when any of bits 0x01, 0x20 or 0x40 of keyUsage is set, and wrap when
      // 0x04 or 0x10 is. For example, 0x20 gives verify TRUE and wrap FALSE, while 0x04 gives
      // verify FALSE and wrap TRUE.
      byte wrapFlag   = ((long)keyUsage & 0x14L) == 0 ? Constants.FALSE : Constants.TRUE;

      // распределить память для параметров
      List<IAttribute> publicAttributes  = new List<IAttribute>(PublicAttributes );
      List<IAttribute> privateAttributes = new List<IAttribute>(PrivateAttributes);

      // указать идентификатор ключей
      publicAttributes.Add(new Attribute(CKA.ID, keyID)); 
      // Both halves get the same CKA_ID. Later lookups of the public key, private key and
      // certificate of one pair go through this ID.
      privateAttributes.Add(new Attribute(CKA.ID, keyID));

      // признак наличия метки
      byte labeled = label == null ? Constants.FALSE : Constants.TRUE;

      // скопировать название контейнера
      if (labeled != Constants.FALSE)
      {
        // добавить метки
        publicAttributes.Add(new Attribute(CKA.LABEL, Encoding.UTF8.GetBytes(label))); 
        // The container name becomes CKA_LABEL as UTF-8. Container lookups by label depend on it.
        // A null label leaves both keys unlabelled.
        privateAttributes.Add(new Attribute(CKA.LABEL, Encoding.UTF8.GetBytes(label)));
      }

      // выставить свойство извлекаемости
      if (extractable != Constants.FALSE) 
        privateAttributes.Add(new Attribute(CKA.EXTRACTABLE, extractable));

      // установить признак запроса пароля для закрытого ключа при подписании
      if (signPin != Constants.FALSE) privateAttributes.Add(new Attribute(CKA.ALWAYS_AUTHENTICATE, Constants.TRUE));

      // разместить ключи на карте
      publicAttributes.Add(new Attribute(CKA.TOKEN, Constants.TRUE));
      // CKA_TOKEN TRUE makes both keys persistent token objects rather than session objects.
      privateAttributes.Add(new Attribute(CKA.TOKEN, Constants.TRUE));

      //установить класс ключей 
      publicAttributes.Add(new Attribute(CKA.CLASS, CKO.PUBLIC_KEY));
      // These are appended after the subclass templates. If a template already sets one of them,
      // both entries reach the module.
      privateAttributes.Add(new Attribute(CKA.CLASS, CKO.PRIVATE_KEY));

      // указать признак закрытости ключей
      publicAttributes.Add(new Attribute(CKA.PRIVATE, Constants.FALSE));
      // The public key can be read without login, while the private key requires a logged-in user.
      privateAttributes.Add(new Attribute(CKA.PRIVATE, Constants.TRUE));
      
      // указать допустимые операции открытого ключа
      publicAttributes.Add(new Attribute(CKA.VERIFY, verifyFlag));
      // Only verify and wrap are set on the public key, and both come from keyUsage.
      publicAttributes.Add(new Attribute(CKA.WRAP,   wrapFlag));

      // указать допустимые операции закрытого ключа
      privateAttributes.Add(new Attribute(CKA.DERIVE, Constants.TRUE));
      // The private key always gets DERIVE and SIGN, whatever keyUsage says.
      privateAttributes.Add(new Attribute(CKA.SIGN,   Constants.TRUE));

      // сгенерировать пару ключей
      using (Session session = new Session(token, PKCS11.CKF.RW_SESSION))
      {
      SessionObject[] objects = session.GenerateKeyPair(
        algID, parameters, publicAttributes.ToArray(), privateAttributes.ToArray(), 0);

      // признак ключа без метки
      byte publicLabeled = labeled == Constants.FALSE ? Constants.TRUE : Constants.FALSE;

      // преобразовать открытый ключ
      publicKey = token.Provider.ConvertPublicKey(objects[0], publicLabeled != Constants.FALSE);

      // признак ключа без метки
      byte privateLabeled = labeled == Constants.FALSE ? Constants.TRUE : Constants.FALSE;

      // преобразовать закрытый ключ
      privateKey = token.Provider.ConvertPrivateKey(objects[1], privateLabeled != Constants.FALSE, container);
      }
    }
    // сгенерировать согласованную пару ключей
    public virtual void Generate(KeyUsage keyUsage, out IPublicKey publicKey, out IPrivateKey privateKey)
    {
      // выделить память для идентификатора
      byte[] id = new byte[8]; token.Rand.Generate(id, 0, id.Length);

      // сгенерировать пару ключей
      Generate(keyUsage, Constants.FALSE, Constants.FALSE, token, null, id, out publicKey, out privateKey, null);
    }
    // сгенерировать пару ключей в контейнере
    public virtual byte[] Generate(KeyUsage keyUsage, KeyFlags keyFlags, Aladdin.CAPI.Container container, 
      out IPublicKey publicKey, out IPrivateKey  privateKey)
    {
      // определить флаги извлекаемости и запроса пароля
      byte extractable = (byte)((int)keyFlags & 1);
      // Bit 0 of keyFlags gives extractable and bit 1 gives signPin, each as 0 or 1. For example,
      // keyFlags 3 gives 1 and 1, and keyFlags 2 gives 0 and 1. GetKeyFlags reports the same bit 1
      // as (KeyFlags)2.
      byte signPin = (byte)(((int)keyFlags >> 1) & 1);

      // сгенерировать пару ключей
      return ((Container)container).Generate(this, keyUsage, extractable, signPin, out publicKey, out privateKey);
    }
  }
}
