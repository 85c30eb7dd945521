using System;
using System.Text;
using System.Runtime.ExceptionServices;

using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ISO.PKIX;

using Aladdin.ASN1.ISO.PKCS;
using Aladdin.ASN1.ISO.PKCS.PKCS7;

namespace Aladdin.CAPI.PKCS11
{
  ////////////////////////////////////////////////////////////////////////
  // Контейнер PKCS#11 (карта)
  ////////////////////////////////////////////////////////////////////////
  public partial class Container : Aladdin.CAPI.PasswordContainer
  {
    // конструктор
    public Container(ContainerInfo info, 
      uint mode, Aladdin.CAPI.Authentication authentication) : base(info, authentication)
    {
      // запомнить режим
      m_Mode = mode;

      // при ошибке разрушить объект
      bool success = false; try
      {
        // проверить передачу PKCS#11-слота
        token = new Token((Slot)info.Scope);
   
        // запомнить параметры
        success = true;
      }
      finally { if (!success) Dispose(); }
    }

    // уничтожить контейнер
    private void DisposeContainer() { if (token != null) token.Dispose(); }

    // основной токен доступа
    public Token Token { get { return token; } }

    // установить пароль и признак учета НПДТ
    protected override void SetPassword(string value)
    {
      // установить пароль
      this.token.SetPassword(value);

      // проверить тип аутентификации
      if (typeof(PassAuthWithSignPin).IsAssignableFrom(authentication.GetType()))
        // установить новый пароль
        authentication = new PassAuthWithSignPin(value, ((PassAuthWithSignPin)authentication).SignPinCallback);
      else base.SetPassword(value);
    }

    // определить параметры ключа
    public override KeyFlags GetKeyFlags()
    {
      // получить информацию о слоте
      SlotInfo slotInfo = token.Slot.Info;

      // проверить наличие приложения в слоте
      if (!token.Provider.Module.SlotExists(slotInfo.SlotDescription, 
        (Aladdin.CAPI.SCard.PKCS11.JcAppletEnum)3)) return 0;

      // определить флаги ключа
      KeyFlags flags = 0;

      // определить секретный ключ
      IAttribute[] attributes = { 
        new Attribute(CKA.TOKEN, Constants.TRUE), new Attribute(CKA.CLASS, CKO.PRIVATE_KEY) };

      // поискать контейнер для определения параметров
      Session readSession = null; try
      {
        // открыть сессию только для чтения
        readSession = new Session(token, 0);

        // авторизовать доступ
        Authenticate();

        // перечислить все секретные ключи контейнера
        SessionObject[] privateKeys = readSession.FindObjects(attributes);

        // найти закрытый ключ контейнера
        SessionObject privateKey = null; for (int i = 0; i < privateKeys.Length; i++)
        {
          // определить текущий элемент
          SessionObject current = privateKeys[i];

          // проверить соответствие названия
          if (current.Label == Info.Name) privateKey = current;
        }

        // проверить наличие контейнера
        if (privateKey == null) throw new ObjectNotFoundException(string.Format(
          Localizator.GetString("E_COULD_NOT_FIND_CONTAINER_PRIVATE_KEY"), Info.Name));

        // выполнить операции под защитой
        try
        {
          // запросить флаг запроса пароля
          IAttribute userHint = privateKey.GetAttribute(CKA.ALWAYS_AUTHENTICATE);

          // проверить параметры атрибута
          if (userHint != null && userHint.Value != null && userHint.Value.Length == 1)
            // установить свойство запроса пароля
            flags |= userHint.Value[0] == Constants.TRUE ? (KeyFlags)2 : 0;
        }
        // ошибка доступа
        catch (PKCS11Exception exception) { if (exception.ErrorCode != CKR.ATTRIBUTE_TYPE_INVALID) throw; }

        // вернуть флаги ключа
        return flags;
      }
      finally { if (readSession != null) readSession.Dispose(); }
    }

    // авторизоваться
    public override void Authenticate()
    {
      // значение состояния
      int state;

      // получить параметры сессии
      SessionInfo sessionInfo = token.Session.GetSessionInfo();

      // проверить наличие входа
      if (sessionInfo.State == CKS.RO_USER_FUNCTIONS ||
        sessionInfo.State == CKS.RW_USER_FUNCTIONS) return;

      // The early return above skips login when the shared session already has user functions.
      // Only the two PIN errors below are translated, and the same codes are used in
      // SingPinAuthentication, so keep both places in step.
      try { base.Authenticate(); }
      catch (PKCS11Exception exception) { state = exception.ErrorCode; switch (state)
      {
        // An incorrect PIN is reported with its own code so that callers can tell it from a locked
        // PIN.
        case CKR.PIN_INCORRECT: throw new CryptographicException(-2146434965);

        // A locked PIN gets a separate code because retrying with another PIN cannot succeed.
        case CKR.PIN_LOCKED: throw new CryptographicException(-2146434964);
      }
        // The switch has no default. Any other PKCS11Exception is rethrown unchanged with its
        // original stack.
        throw;
      }
    }

    // авторизоваться с запросом пароля при подписании
    public void SingPinAuthentication()
    {
      // проверить тип аутентификации
      if (!typeof(PassAuthWithSignPin)
        .IsAssignableFrom(authentication.GetType())) throw new AuthenticationException(
          Localizator.GetString("E_BAD_AUTHENTICATOR_TYPE"));

      // AuthenticationRequired is set to 4 before the callback and back to 1 only when the
      // callback returns. If the callback throws, it stays 4. The callback is given ApplySignPin,
      // which logs in as CKU_CONTEXT_SPECIFIC on the token's shared session. In PKCS#11, such a
      // login applies to the operation just started on that session, so this must follow the
      // signing initialisation for a key marked ALWAYS_AUTHENTICATE. The user PIN set through
      // SetPassword is not used here, only the PIN supplied by the sign-PIN callback.
      try
      {
        // отметить что требуется запрос
        base.Info.AuthenticationRequired = (TAuthType)4;

        // обратиться к обработчику
        ((PassAuthWithSignPin)authentication).SignPinCallback(base.Info, new PasswordFunction(ApplySignPin));

        // отметить корректный вход завершенным
        base.Info.AuthenticationRequired = (TAuthType)1;
      }
      // обработать ошибку
      catch (PKCS11Exception exception) { int state = exception.ErrorCode; switch (state)
      {
        // неверный пароль
        case CKR.PIN_INCORRECT: throw new CryptographicException(-2146434965);
        // пароль заблокирован
        case CKR.PIN_LOCKED: throw new CryptographicException(-2146434964);
      }
        // передать ошибку дальше
        throw;
      }
    }
    // выполнить вход для подписи
    private object ApplySignPin(string pin)
    {
      // выполнить вход с пин-кодом подписи
      token.Provider.Module.Login(this.Token.Session.Handle, PKCS11.CKU.CONTEXT_SPECIFIC, pin);

      // признак завершения
      return pin;
    }

    // перечислить все идентификаторы ключей
    public override byte[][] GetKeyIDs(Aladdin.ASN1.ISO.PKIX.SubjectPublicKeyInfo keyInfo) 
    {
      // открыть сессию только для чтения
      using (Session readSession = new Session(token, 0))
      {
        // перечислить все идентификаторы
        return token.GetKeyIDs(readSession, Info.Name, keyInfo);
      }
    }

    // перечислить идентификаторы определенных ключей
    public override byte[][] GetKeyIDs(Aladdin.CAPI.KeyUsage keyUsage) 
    { 
      // открыть сессию только для чтения
      using (Session readSession = new Session(token, 0))
      {
        // перечислить все идентификаторы ключей
        if (keyUsage == 0) 
        {
          // получить идентификаторы всех ключей
          return token.GetKeyIDs(readSession, Info.Name);
        }

        // найти связанные идентификаторы
        return token.GetKeyIDs(readSession, Info.Name, keyUsage, Constants.FALSE);
      }
    }

    // открытый ключ контейнера
    public override IPublicKey GetPublicKey(byte[] keyID)
    {
      // открыть сессию только для чтения
      using (Session session = new Session(token, 0))
      {
        // найти открытый ключ
        SessionObject publicKey = session.FindTokenObject(
          Info.Name, new IAttribute[] { new Attribute(CKA.CLASS, CKO.PUBLIC_KEY), new Attribute(CKA.ID, keyID) });

        // проверить наличие контейнера
        if (publicKey == null) throw new PKCS11Exception(CKR.TEMPLATE_INCONSISTENT);

        // вернуть открытый ключ контейнера
        return token.Provider.ConvertPublicKey(publicKey, false);
      }
    }

    // закрытый ключ
    public override IPrivateKey GetPrivateKey(byte[] keyID)
    {
      // авторизовать доступ
      Authenticate();

      // открыть сессию только для чтения
      using (Session session = new Session(token, 0))
      {
        // найти закрытый ключ
        SessionObject privateKey = session.FindTokenObject(
          Info.Name, new IAttribute[] { new Attribute(CKA.CLASS, CKO.PRIVATE_KEY), new Attribute(CKA.ID, keyID) });

        // проверить наличие контейнера
        if (privateKey == null) throw new PKCS11Exception(CKR.TEMPLATE_INCONSISTENT);

        // вернуть закрытый ключ контейнера
        return token.Provider.ConvertPrivateKey(privateKey, false, this);
      }
    }

    // записать сертификат в контейнер
    public override void SetCertificate(byte[] keyID, Certificate certificate)
    {
      // авторизовать доступ
      Authenticate();

      // открыть сессию на запись
      using (Session session = new Session(token, m_Mode))
      {
        // создать объект сертификата
        session.CreateTokenObject(Info.Name, new IAttribute[] {
          new Attribute(CKA.CLASS, CKO.CERTIFICATE), new Attribute(CKA.VALUE, certificate.Encoded), 
          new Attribute(CKA.ID, keyID), new Attribute(CKA.PRIVATE, Constants.FALSE), 
          new Attribute(CKA.CERTIFICATE_TYPE, 0u), new Attribute(CKA.SUBJECT, certificate.SubjectDN), 
          new Attribute(CKA.ISSUER, certificate.IssuerDN) }); 
      }
    }

    // записать пару ключей в контейнер
    public override byte[] SetKeyPair(IRand rand, 
      Aladdin.CAPI.KeyUsage keyUsage, KeyFlags keyFlags, 
      IPublicKey publicKey, IPrivateKey privateKey)
    {
      // выполнить проверки базового класса
      base.SetKeyPair(rand, keyUsage, keyFlags, publicKey, privateKey); 
          
      // операция не поддерживается
      throw new PKCS11Exception(CKR.FUNCTION_NOT_SUPPORTED);
    }

    // удалить пару ключей
    public override void DeleteKeyPair(byte[] keyID)
    {
      // авторизовать доступ
      Authenticate();

      // открыть сессию на запись
      using (Session session = new Session(token, m_Mode))
      {
        // перечислить объекты ключа
        SessionObject[] objects = session.FindTokenObjects(Info.Name, 
          new IAttribute[] { new Attribute(CKA.ID, keyID) });

        // для всех найденных объектов
        for (int i = 0; i < objects.Length; i++)
        {
          // уничтожить объект
          session.DestroyObject(objects[i]);
        }
      }
    }

    // сгенерировать пару ключей в контейнере
    internal byte[] Generate(KeyPairGenerator generator, 
      Aladdin.CAPI.KeyUsage keyUsage, byte extractable, byte signPin, out IPublicKey publicKey, out IPrivateKey privateKey)
    {
      // идентификатор ключа
      byte[] keyID;

      // авторизовать доступ
      Authenticate();

      // открыть сессию на запись
      using (Session session = new Session(token, m_Mode))
      {
        // получить идентификаторы всех ключей
        byte[][] keyIDs = token.GetKeyIDs(session, Info.Name, keyUsage, Constants.TRUE);

        // проверить наличие идентификаторов ключей
        if (keyIDs.Length > 0) { keyID = keyIDs[0]; 
        
          // определить связанные объекты
          IAttribute[] attributes = { new Attribute(CKA.ID, keyID) };

          // перечислить все объекты ключа
          SessionObject[] objects = session.FindTokenObjects(Info.Name, attributes);

          // для всех найденных объектов
          for (int i = 0; i < objects.Length; i++) 
          {
            // получить объект
            SessionObject keyObject = objects[i];

            // уничтожить объект
            session.DestroyObject(keyObject);
          }
        }
        else 
        { 
          // создать новый идентификатор ключа
          keyID = new byte[8]; token.Rand.Generate(keyID, 0, keyID.Length);
        }

        // сгенерировать пару ключей
        generator.Generate(
          // параметры ключей
          keyUsage, extractable, signPin, token, Info.Name, keyID, out publicKey, out privateKey, this); 
      }
      // вернуть идентификатор ключей
      return keyID;
    }

    // удалить все объекты контейнера
    internal void Delete()
    {
      // авторизовать доступ
      Authenticate();

      // открыть сессию на запись
      using (Session session = new Session(token, m_Mode))
      {
        // перечислить все объекты контейнера
        SessionObject[] objects = session.FindTokenObjects(Info.Name, null);

        // для всех найденных объектов
        for (int i = 0; i < objects.Length; i++)
        {
          // получить объект
          SessionObject keyObject = objects[i];

          // уничтожить объект
          session.DestroyObject(keyObject);
        }
      }
    }

    // освободить ресурсы сборщиком мусора или вручную
    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose(bool disposing)
    {
      // The token is disposed first, and the base container is released in finally even if that
      // throws. Dispose(false) releases nothing.
      if (disposing) try { DisposeContainer(); } finally { base.Dispose(); }
    }
    // освободить ресурсы вручную
    public sealed override void Dispose() { Dispose(true); GC.SuppressFinalize(this); }

    // закрытые переменные
    private Token token; private uint m_Mode;
  }
}
