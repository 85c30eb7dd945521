/*
 * Builds an RSA provider for a smart-card CSP that owns exactly one card store, created in its
 * constructor and returned for every store query. All stores share one process-wide password cache
 * created by a static constructor. The store overrides default-container selection with a fixed
 * handle parameter.
 */
using System;


using Aladdin.Logging;

namespace Aladdin.CAPI.ANSI.Belromex.CSP
{
////////////////////////////////////////////////////////////////////////////
// BelromexRSAProvider

public class BelromexRSAProvider : ANSI.Microsoft.CSP.ProviderRSA,
    IProviderRSA
{
    private log4net.ILog m_log = log4net.LogManager.GetLogger("ServicesLogging");
  // конструктор
  public BelromexRSAProvider(IFactory factory) : base(factory, 1, "Belromex ruToken CSP v1.0") 
  {
      // The store receives this provider before construction finishes; GetStores and GetStore
      // return this field.
      m_store = new AktiveSCardStore(this);
  }

  // список доступных хранилищ
  public virtual ProviderStore[] GetStores(IScope scope)
  {
    // The scope is ignored, so the result is always this one store.
    return new ProviderStore[1]{ m_store};
  }

  // доступ к хранилищу по имени
  public virtual ProviderStore GetStore(String name) { return m_store; }

  // создать генератор ключей
  public virtual IKeyPairGenerator CreateGenerator(IKeyFactory keyFactory)
  {
      // Delegates unchanged to the base provider.
      return base.CreateGenerator(keyFactory);
  }

  // генератор ключей RSA
  public override IKeyPairGenerator CreateGeneratorRSA(int bits)
  {
      return base.CreateGeneratorRSA(bits);
  }

  private ProviderStore m_store;
}
////////////////////////////////////////////////////////////////////////////
// PasswordCache Singletone
public class PasswordCacheSingletone : Aladdin.CAPI.CSP.PasswordCache
{
    protected static PasswordCacheSingletone m_Instance;
    public static PasswordCacheSingletone Instance()
    {
            // Not null once the type is initialized, because the static constructor assigns it
            // first.
            return m_Instance;
    }

    public PasswordCacheSingletone() : base() {;}
    /// <summary>
    /// Runs once per process, so every store shares this cache.
    /// </summary>
    static PasswordCacheSingletone() { m_Instance = new PasswordCacheSingletone(); } 
}

////////////////////////////////////////////////////////////////////////////
// AktiveSCardStore
public class AktiveSCardStore : Aladdin.CAPI.CSP.SCardStore
{
    private log4net.ILog m_log = log4net.LogManager.GetLogger("ServicesLogging");

    // конструктор
    public AktiveSCardStore(Aladdin.CAPI.CSP.Provider provider) : base(provider, KeyFlags.None, PasswordCacheSingletone.Instance())
    {
    }
    // установить локальный или доменный контейнер по умолчанию
    public override void SetDefaultContainer(Aladdin.CAPI.CSP.ContainerHandle handle)
    {
        // Every handle gets the same parameter and value, whether the container is local or
        // domain.
        Aladdin.CAPI.CSP.Handle.SetParam(handle, 65545, 1, 0);
    }
}

}
