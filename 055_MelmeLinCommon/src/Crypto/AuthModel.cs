using System.Data.Linq;
using System.Data.Linq.Mapping;
using MelmeLin.Common.Tokens;
using MelmeLin.Common.Crypto;

namespace MelmeLin.Common.Crypto
{
  /// <summary>
  /// The handler gets the reader, session, applet and an authenticator whose ValidateCredentials
  /// checks the credential, and returns that result.
  /// </summary>
  public delegate IAuthResult AuthDelegate(string readerName, ITokenSession session, string appletId, IAuthenticator authenticator);

  public enum CredentialInputType
  {
    New,
    Existing,
    /// <summary>
    /// Ввод выполняет сам адаптер (например, биометрия).
    /// </summary>
    InAdapter
  }

  public enum AuthScope
  {
    Token,
    Container,
    /// <summary>
    /// Аутентификация на сервере.
    /// </summary>
    Server
  }

  public enum AuthActionType
  {
    Unspecified,
    CreateContainer,
    DeleteContainer,
    OpenContainer,
    AccessToPrivateKey,
    /// <summary>
    /// Смена ПИН-кода.
    /// </summary>
    ChangePIN,
    /// <summary>
    /// Создание запроса на сертификат.
    /// </summary>
    CreateCertRequest,
    /// <summary>
    /// Вход по сертификату.
    /// </summary>
    DigitalCertLogon,
    /// <summary>
    /// Перечисление объектов.
    /// </summary>
    Enumerate,
    /// <summary>
    /// Генерация ключевой пары.
    /// </summary>
    GenerateKeyPair,
    /// <summary>
    /// Импорт ключевой пары.
    /// </summary>
    ImportKeyPair,
    /// <summary>
    /// Запись сертификата.
    /// </summary>
    SetCertificate,
    /// <summary>
    /// Настройка токена.
    /// </summary>
    SetupOperation,
    /// <summary>
    /// Подпись.
    /// </summary>
    Sign,
    /// <summary>
    /// Проверка.
    /// </summary>
    Verify,
    /// <summary>
    /// Запись данных.
    /// </summary>
    Write
  }
  
  /// <summary>
  /// Data is untyped, so its content depends on the authenticator that produced it.
  /// </summary>
  public interface IAuthResult
  {
    object Data 
    {
      get;
    }
  }

  public interface IAuthenticator
  {
    AuthFactorType AuthType 
    { 
      get;
    }
    IAuthResult ValidateCredentials(IAppletCredential credential);
    CredentialInputType CredentialInputType 
    {
      get;
    }

    AuthScope AuthScope
    {
      get;
    }

    /// <summary>
    ///  for first .net 3.5 / 4.0 UNSP password auth - card type ID - only test version
    /// </summary>
    string AuthObjectName
    {
      get;
    }
  }
}
