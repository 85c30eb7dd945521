using System;
using System.Security.Cryptography.X509Certificates;

using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ISO.PKIX;
using Aladdin.ASN1.ISO.PKCS;
using Aladdin.ASN1.ISO.PKCS.PKCS7;

namespace Aladdin.CAPI.PKCS11
{
  ////////////////////////////////////////////////////////////////////////////
  // Смарт-карта PKCS#11

  public partial class Token : Aladdin.CAPI.ICard, IDisposable
  {
    // Конструктор
    internal Token(Slot slot)
    {
      // запомнить параметры
      provider = slot.Provider;
      // The slot is kept so that later module calls can address the token by slot.ID.
      this.slot = slot;

      // получить параметры карты
      TokenInfo tokenInfo = ((Module)provider.Module).GetTokenInfo(slot.ID);

      // сохранить параметры карты
      info = tokenInfo;

      // открыть сессию
      session = new Session(this, PKCS11.CKF.RW_SESSION);
    }

    // освободить ресурсы
    private void DisposeTokenBase()
    {
      // закрыть сессию
      if (session != null) session.Dispose(); 
    }

    // закрыть все сессии карты
    public void CloseAllSessions()
    {
      // закрыть сессию
      if (session != null) session.Dispose(); 

      // закрыть все сессии
      ((Module)provider.Module).CloseAllSessions(slot.ID);

      // открыть новую сессию
      session = new Session(this, PKCS11.CKF.RW_SESSION);
    }

    // провайдер карты
    public BaseProvider Provider { get { return provider; } }          

    // слот карты
    public Slot Slot { get { return slot; } }

    // сессия карты
    public Session Session { get { return session; } }

    // информация о карте
    public TokenInfo Info { get { return info; } }

    // тип карты
    public virtual ICardType Type 
    {
      // Builds a new TokenType on every read from the info captured in the constructor, so later
      // changes on the token are not reflected.
      get { TokenID tokenID = info.ID; return new TokenType(tokenID.Model); }
    }

    // считыватель карты
    public virtual IReader Reader { get { return slot; } }

    // список алгоритмов
    public uint[] Algorithms { get { return ((Module)provider.Module).GetAlgorithmList(slot.ID); } }

    // информация об алгоритме
    public AlgorithmInfo GetAlgorithmInfo(uint type)
    {
      // Queried from the module on every call. Nothing is cached here.
      return ((Module)provider.Module).GetAlgorithmInfo(slot.ID, type);
    }

    // генератор случайных чисел
    public virtual IRand Rand 
    {
      // Each read creates a new generator with a fresh seed from the provider, so two reads give
      // independent instances.
      get { return new CAPI.PKCS11.Rand(this, provider.GenerateSeed(this)); }
    }

    // установить пароль
    public object SetPassword(string value)
    {
      // The PIN is stored on the shared session and used by later logins. The method always
      // returns null.
      session.PinCode = value; return null;
    }
        
    // инициализировать сессию пользователя
    public void Authenticate(Aladdin.CAPI.PasswordCallback callback)
    {
      // получить параметры сессии
      SessionInfo sessionInfo = session.GetSessionInfo();

      // проверить наличие входа
      if (sessionInfo.State == CKS.RO_USER_FUNCTIONS ||
        sessionInfo.State == CKS.RW_USER_FUNCTIONS) return;

      // выполнить аутентификацию через хранилище
      slot.Store.Authenticate(this, callback);
    }

    // перечень идентификаторов ключей
    public byte[][] GetKeyIDs(Session session, string label)
    {
      // перечислить все открытые ключи контейнера
      SessionObject[] publicKeys = session.FindTokenObjects(
        label, new IAttribute[] { new Attribute(CKA.CLASS, CKO.PUBLIC_KEY) });

      // создать список идентификаторов
      byte[][] result = new byte[publicKeys.Length][];

      // для всех найденных ключей
      for (int i = 0; i < publicKeys.Length; i++)
      {
        // получить объект
        SessionObject publicKey = publicKeys[i];

        // добавить идентификатор в список
        result[i] = publicKey.ID;
      }

      // вернуть список идентификаторов
      return result;
    }

    // освободить ресурсы сборщиком мусора или вручную
    protected virtual void Dispose(bool disposing)
    {
      // Only the shared session is closed here. Dispose(false) does nothing.
      if (disposing) DisposeTokenBase(); 
    }
    // освободить ресурсы вручную
    public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }

    // закрытые переменные
    private BaseProvider provider; private Slot        slot; 
    /// <summary>
    /// CloseAllSessions replaces session, so a Session reference obtained earlier points to a
    /// disposed session.
    /// </summary>
    private Session      session;  private TokenInfo   info;
  }
}
