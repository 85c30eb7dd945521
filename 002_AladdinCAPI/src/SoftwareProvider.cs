/*
 * A software cryptographic provider that routes key-store requests to a file-backed or
 * registry-backed store, supplies random generators, and passes key-pair generator and algorithm
 * creation to the factory it was given. The constructor builds both stores with a reference back
 * to this provider and sets both random generators from Rand.Instance. SetRand can swap either one
 * later, and GetRand chooses between them by RandType. Versioning, container creation and opening
 * throw NotSupportedException here, and container enumeration returns empty arrays; all of these
 * are virtual.
 */
using System;
using System.IO;
using System.Linq;
using System.Security;

using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

using Microsoft.Win32;

using Aladdin.Logging;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;

using Aladdin.Math;

using Aladdin.CAPI;

namespace Aladdin.CAPI
{
  /////////////////////////////////////////////////////////////////////////////
  // Software Provider

  [PublicAspect]
  public class SoftwareProvider : IProvider, IAlgorithms, IDisposable
  {
    // Фабрика алгоритмов и Генераторы случайных чисел
    private IFactory factory;
    private IRand    rand;
    /// <summary>
    /// Returned by GetRand for every RandType other than Default.
    /// </summary>
    private IRand    randX; // дополнительный генератор случайных чисел

    // Хранилища информации о ключах
    private SoftwareStore fileStore;
    private SoftwareStore registryStore;

    // Получить версию провайдера
    public virtual uint GetVersion() { throw new NotSupportedException(); }

    // Конструктор и деструктор
    public SoftwareProvider(IFactory factory, RegistryScope scopeSystem, RegistryScope scopeUser)
    {
      this.factory = factory; fileStore = new FileStore(this);
      registryStore = new RegistryStore(this, scopeSystem, scopeUser); 
      // Both fields start from Rand.Instance, so GetRand returns that one generator for any
      // RandType until SetRand replaces one of them.
      rand = Rand.Instance; randX = Rand.Instance;
    }

    public virtual void Dispose()
    {
    }

    // Информация о провайдере
    public virtual string Name
    {
      get { return null; }
    }

    // Фабрика алгоритмов
    public virtual IFactory Factory
    {
      get { return factory; }
    }

    // Генераторы случайных чисел
	public virtual IRand GetRand(RandType type)
    {
      if (type == RandType.Default) { return rand ; }

      // Any non-Default type, not just one specific value, falls through to the additional
      // generator.
      return randX; 
    }
	
    public void SetRand(RandType type, IRand rand)
    {
      if (type == RandType.Default) { this.rand  = rand; }
      else                          { this.randX = rand; }
    }

    /////////////////////////////////////////////////////////////////////////
    // Хранилища информации о ключах
    /////////////////////////////////////////////////////////////////////////
    public ProviderStore[] GetStores(IScope scope)
    {
      // Concrete scope types are checked before the predefined scopes, so any DirectoryScope maps
      // to the file store. A null scope fails both checks and then throws NullReferenceException
      // on Equals.
      if (scope is DirectoryScope) { return new ProviderStore[] { fileStore     }; }
      if (scope is RegistryScope ) { return new ProviderStore[] { registryStore }; }

      if (scope.Equals(Scope.Any   )) { return new ProviderStore[] { registryStore }; }
      if (scope.Equals(Scope.System)) { return new ProviderStore[] { registryStore }; }
      if (scope.Equals(Scope.User  )) { return new ProviderStore[] { registryStore }; }
      
      // Scopes that are neither directory nor registry types nor Any, System or User are rejected.
      throw new NotSupportedException();
    }

    public ProviderStore GetStore(string name)
    {
      // The "\\.\HKLM\" and "\\.\HKCU\" prefixes and names starting with "HKEY_" go to the
      // registry store. Any other name, such as "C:\keys\a.bin", goes to the file store.
      if (name.StartsWith(@"\\.\HKLM\")) { return registryStore; }
      if (name.StartsWith(@"\\.\HKCU\")) { return registryStore; }

      if (!name.StartsWith(@"HKEY_")) { return fileStore    ; }
      else                           { return registryStore; }
    }

    // Перечислить контейнеры
	public virtual string[] EnumerateContainers(string directory)
    {
      return new string[0];
    }

    public virtual string[] EnumerateContainers(RegistryKey directory)
    {
      return new string[0];
    }

    // Создать файл с информацией о контейнере
    protected internal virtual byte[] CreateContainer(
      string password)
    {
      throw new NotSupportedException();
    }

    // Получить контейнер ключей
    public virtual SoftwareContainer OpenContainer(
      ContainerInfo info, Stream stream, PasswordCallback callback)
    {
      throw new NotSupportedException();
    }

    /////////////////////////////////////////////////////////////////////////
    // Создание ключей и алгоритмов
    /////////////////////////////////////////////////////////////////////////
    public string[] Keys
    {
      get { return factory.Keys; }
    }

    public IKeyPairGenerator CreateGenerator(IKeyFactory keyFactory)
    {
      // Generated keys always draw on the Default random generator, never the additional one.
      return this.Factory.CreateGenerator(keyFactory, GetRand(RandType.Default));
    }

    public IAlgorithm CreateAlgorithm(AlgorithmIdentifier parameters, 
      Type type, params object[] context)
    {
      // Factory must implement IAlgorithms, or this cast throws InvalidCastException.
      return ((IAlgorithms)Factory).CreateAlgorithm(parameters, type);
    }
  }
}
