/*
 * Declares an extension manager over a Unity container. Extensions are resolved by type or by name
 * and registered as types or instances with a given LifetimeManager. The manager also reports info
 * on loaded extensions and modules. IExtensionRegistrar receives the manager to register
 * extensions through it.
 */
using System.Collections.Generic;
using MelmeLin.Common.Extensibility;
using Unity;
using Unity.Injection;
using Unity.Lifetime;

namespace MelmeLin.Common.Interfaces
{
  public interface IExtensionManager
  {
    T GetExtension<T>();
    T GetExtension<T>(string name);
    IEnumerable<T> GetExtensions<T>();

    IEnumerable<ExtensionDescriptionAttribute> GetLoadedExtensionsInfo();
    IEnumerable<ExtensionModuleInfo> GetLoadedModulesInfo();

    IUnityContainer Container { get; }

    void RegisterType<T>(LifetimeManager lifetimeManager, params InjectionMember[] injectionMembers);
    void RegisterType<T>(string name, LifetimeManager lifetimeManager, params InjectionMember[] injectionMembers);
    /// <summary>
    /// The constraint TTo : TFrom means only a type assignable to TFrom can be mapped to it.
    /// </summary>
    void RegisterType<TFrom, TTo>(LifetimeManager lifetimeManager, params InjectionMember[] injectionMembers) where TTo : TFrom;
    void RegisterType<TFrom, TTo>(string name, LifetimeManager lifetimeManager, params InjectionMember[] injectionMembers) where TTo : TFrom;

    void RegisterInstance<T>(T instance, LifetimeManager lifetimeManager);
    void RegisterInstance<T>(string name, T instance, LifetimeManager lifetimeManager);
  }

  public interface IExtensionRegistrar
  {
    void RegisterExtensions(IExtensionManager extensionManager);
  }
}
