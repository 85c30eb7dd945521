using MelmeLin.Admin.Interfaces.Actions;
using MelmeLin.Client.UI.Extensibility;
using MelmeLin.Common.Extensibility;
using MelmeLin.Common.Interfaces;
using Unity.Lifetime;
using Aladdin.EMS.Client.UI.Extensions;

namespace Aladdin.EMS.Client.UI
{
    /// <summary>
    /// Регистрация расширений клиента (точка "ClientUI"): исполнитель команд над токенами, меню
    /// токена и настройки синхронизации токена клиента. Главное окно и диспетчер событий берут их
    /// из менеджера расширений без имени.
    /// </summary>
    [ExtensionPoint("ClientUI")]
    public class ClientUIRegistrar : IExtensionRegistrar
    {
        public void RegisterExtensions(IExtensionManager extensionManager)
        {
            extensionManager.RegisterInstance<IClientSTSCommandExecuterExtension>(new ClientSTSCommandExecuterExtension(),
                new ContainerControlledLifetimeManager());

            extensionManager.RegisterInstance<IClientSTSUiTokenControlMenuExtension>(new ClientSTSUiTokenControlMenuExtension(),
                new ContainerControlledLifetimeManager());

            extensionManager.RegisterInstance<ISyncTokenConfig>(new SyncTokenClientConfig(),
                new ContainerControlledLifetimeManager());
        }
    }
}
