/*
 * Registers one account-system type resolver with the extension manager wherever the admin UI,
 * server agent or server host extension points load this registrar.
 */
using MelmeLin.Common.Extensibility;
using MelmeLin.Common.Interfaces;
using MelmeLin.Common.WCF;
using MelmeLin.LocalizationExtension.AccountSystem;
using Unity.Lifetime;

namespace MelmeLin.LocalizationExtension.AccountSystem
{
    [ExtensionPoint("AdminUI")]
    [ExtensionPoint("ServerAgent")]
    [ExtensionPoint("ServerHost")]
    public class AccountSystemTypeResolverExtensionRegistrar : IExtensionRegistrar
    {
        public void RegisterExtensions(IExtensionManager extensionManager)
        {
            // Unity's ContainerControlledLifetimeManager keeps this one instance for the
            // container's life, and the fixed name keeps it apart from other IKnownTypeResolver
            // registrations.
            extensionManager.RegisterInstance<IKnownTypeResolver>("ACCOUNT_SYSTEM_TYPE_RESOLVER", new AccountSystemKnownTypeResolver(), new ContainerControlledLifetimeManager());
        }
    }
}
