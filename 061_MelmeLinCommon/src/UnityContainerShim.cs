/*
 * Adds RegisterType and RegisterInstance overloads to IUnityContainer that take a plain
 * LifetimeManager. Each overload casts the manager to the lifetime interface that Unity's own
 * overload expects and returns that call's result, so calls still chain. Type registrations cast
 * to ITypeLifetimeManager and instance registrations cast to IInstanceLifetimeManager. A manager
 * that lacks the needed interface fails with InvalidCastException at the cast, before the
 * container is touched, while a null manager passes through the cast as null.
 */
using Unity;
using Unity.Injection;
using Unity.Lifetime;

namespace MelmeLin.Common
{
    /// <summary>
    /// Unity 5 takes the registration lifetime as ITypeLifetimeManager / IInstanceLifetimeManager,
    /// where the extension manager's contract hands a LifetimeManager; these overloads pass it on.
    /// </summary>
    internal static class UnityContainerShim
    {
        public static IUnityContainer RegisterType<T>(this IUnityContainer container, LifetimeManager lifetimeManager, params InjectionMember[] injectionMembers)
        {
            // The cast is what makes this call resolve to Unity's ITypeLifetimeManager overload;
            // passed uncast, the LifetimeManager argument would match this same method better and
            // the call would recurse.
            return container.RegisterType<T>((ITypeLifetimeManager)lifetimeManager, injectionMembers);
        }

        public static IUnityContainer RegisterType<T>(this IUnityContainer container, string name, LifetimeManager lifetimeManager, params InjectionMember[] injectionMembers)
        {
            return container.RegisterType<T>(name, (ITypeLifetimeManager)lifetimeManager, injectionMembers);
        }

        public static IUnityContainer RegisterType<TFrom, TTo>(this IUnityContainer container, LifetimeManager lifetimeManager, params InjectionMember[] injectionMembers)
            where TTo : TFrom
        {
            return container.RegisterType<TFrom, TTo>((ITypeLifetimeManager)lifetimeManager, injectionMembers);
        }

        public static IUnityContainer RegisterType<TFrom, TTo>(this IUnityContainer container, string name, LifetimeManager lifetimeManager, params InjectionMember[] injectionMembers)
            where TTo : TFrom
        {
            return container.RegisterType<TFrom, TTo>(name, (ITypeLifetimeManager)lifetimeManager, injectionMembers);
        }

        public static IUnityContainer RegisterInstance<T>(this IUnityContainer container, T instance, LifetimeManager lifetimeManager)
        {
            return container.RegisterInstance<T>(instance, (IInstanceLifetimeManager)lifetimeManager);
        }

        public static IUnityContainer RegisterInstance<T>(this IUnityContainer container, string name, T instance, LifetimeManager lifetimeManager)
        {
            return container.RegisterInstance<T>(name, instance, (IInstanceLifetimeManager)lifetimeManager);
        }
    }
}
