/*
 * Registers this extension's command handlers, workstation transport proxy, known-type resolvers
 * and crypto-device adapters with the host's extension manager. Five registrar classes each
 * implement RegisterExtensions, and the ExtensionPoint attributes on each class name the hosts it
 * is declared for. Every registration hands over one ready-built instance with a
 * ContainerControlledLifetimeManager, so the container keeps that single object for later lookups.
 * Handlers, the proxy and the adapters are keyed by their type's full name, while the two
 * resolvers use fixed string keys. Some instances share collaborators built in the same method:
 * one transport proxy feeds the certificate-object handlers, and one device manager feeds the
 * crypto-device handlers.
 */
using log4net;
using MelmeLin.Common.Extensibility;
using MelmeLin.Common.Interfaces;
using MelmeLin.Common.WCF;
using MelmeLin.Admin.Interfaces.Actions;
using Unity.Lifetime;

using Aladdin.EMS.SyncExtension.CommandHandlers;
using Aladdin.EMS.SyncExtension.Workstation.CommandHandlers;
using MelmeLin.Common.UI.Wizards.Tokens;
using Aladdin.EMS.SyncExtension.Workstation.CryptoDevices;
using Aladdin.EMS.SyncExtension.Workstation.CryptoDevices.NortaVio;
using Aladdin.EMS.SyncExtension.Workstation.CryptoDevices.VipNet;
using MelmeLin.Admin.Interfaces.Actions.WorkstationSync;

namespace Aladdin.EMS.SyncExtension
{
    #region HandlerRegistrar

    /// <summary>
    /// These three ExtensionPoint attributes declare the registrar for the client UI, admin UI and
    /// server host but not for ClientService, so a handler added here is not declared for the
    /// client service; the workstation registrars below cover that host.
    /// </summary>
    [ExtensionPoint(@"ClientUI")]
    [ExtensionPoint(@"AdminUI")]
    [ExtensionPoint(@"ServerHost")]
    public class HandlersRegistrar : IExtensionRegistrar
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(HandlersRegistrar));

        /// <summary>
        /// Регистрация расширения
        /// </summary>
        /// <param name="extensionManager"></param>
        public void RegisterExtensions(IExtensionManager extensionManager)
        {
            // Each handler is cast to ITokenCommandHandler, the interface it is registered as, and
            // keyed by its own type's FullName, so each handler type gets a distinct key; a new
            // handler needs a new block of this same form.
            extensionManager.RegisterInstance(
                typeof(CreateCertRequestHandler).FullName,
                (ITokenCommandHandler)new CreateCertRequestHandler(),
                new ContainerControlledLifetimeManager());

            //удаление сертификата
            extensionManager.RegisterInstance(
                typeof(DeleteCertHandler).FullName,
                (ITokenCommandHandler)new DeleteCertHandler(),
                new ContainerControlledLifetimeManager());

            //получение списка сертификатов
            extensionManager.RegisterInstance(
                typeof(EnumCertHandler).FullName,
                (ITokenCommandHandler)new EnumCertHandler(),
                new ContainerControlledLifetimeManager());

            //Генерация ключевой пары
            extensionManager.RegisterInstance(
                typeof(GenerateKeyPairHandler).FullName,
                (ITokenCommandHandler)new GenerateKeyPairHandler(),
                new ContainerControlledLifetimeManager());

            extensionManager.RegisterInstance(
                typeof(ImportCertBackupHandler).FullName,
                (ITokenCommandHandler)new ImportCertBackupHandler(),
                new ContainerControlledLifetimeManager());

            extensionManager.RegisterInstance(
                typeof(SetCertHandler).FullName,
                (ITokenCommandHandler)new SetCertHandler(),
                new ContainerControlledLifetimeManager());

            extensionManager.RegisterInstance(
                typeof(EnumDataObjectHandler).FullName,
                (ITokenCommandHandler)new EnumDataObjectHandler(),
                new ContainerControlledLifetimeManager());

            extensionManager.RegisterInstance(
                typeof(CreateDataObjectHandler).FullName,
                (ITokenCommandHandler)new CreateDataObjectHandler(),
                new ContainerControlledLifetimeManager());
            
            extensionManager.RegisterInstance(
                typeof(DeleteDataObjectHandler).FullName,
                (ITokenCommandHandler)new DeleteDataObjectHandler(),
                new ContainerControlledLifetimeManager());

            extensionManager.RegisterInstance(
                typeof(StubCommandHandler).FullName,
                (ITokenCommandHandler)new StubCommandHandler(),
                new ContainerControlledLifetimeManager());

            extensionManager.RegisterInstance(
                typeof(UserInputHandler).FullName,
                (ITokenCommandHandler)new UserInputHandler(),
                new ContainerControlledLifetimeManager());

            extensionManager.RegisterInstance(
                typeof(CreateSecurLogonDataCommandHandler).FullName,
                (ITokenCommandHandler)new CreateSecurLogonDataCommandHandler(),
                new ContainerControlledLifetimeManager());

            //
            //SecurLogon. Удаление записи
            //
            extensionManager.RegisterInstance(
                typeof(DeleteSecurLogonDataCommandHandler).FullName,
                (ITokenCommandHandler)new DeleteSecurLogonDataCommandHandler(),
                new ContainerControlledLifetimeManager());

            //
            //SecurLogon Перечисление записей
            //
            extensionManager.RegisterInstance(
                typeof(EnumSecurLogonDataCommandHandler).FullName,
                (ITokenCommandHandler)new EnumSecurLogonDataCommandHandler(),
                new ContainerControlledLifetimeManager());

            //
            //Input Password. Запрашивает у клиента ввести пароль
            //
            extensionManager.RegisterInstance(
                typeof(InputPasswordCommandHandler).FullName,
                (ITokenCommandHandler)new InputPasswordCommandHandler(),
                new ContainerControlledLifetimeManager());

            // Unlike the other handlers, this one is given a collaborator fetched from the
            // extension manager at registration time, so an IPrintingHelper must already be
            // available when this method runs; the handler keeps whatever GetExtension returns at
            // that moment.
            extensionManager.RegisterInstance(
                typeof(PrintDocumentHandler).FullName,
                (ITokenCommandHandler)new PrintDocumentHandler(extensionManager.GetExtension<IPrintingHelper>()),
                new ContainerControlledLifetimeManager());
        }
    }

    #endregion
}

namespace Aladdin.EMS.SyncExtension.Workstation
{

    #region WorkstationHandlerRegistrar

    /// <summary>
    /// Declared for ClientUI and ClientService only, so these certificate-object handlers are not
    /// registered in the admin UI or the server host.
    /// </summary>
    [ExtensionPoint(@"ClientUI")]
    [ExtensionPoint(@"ClientService")]
    public class WorkstationCertificateHandlersRegistrar : IExtensionRegistrar
    {
        /// <summary>
        /// Регистрация расширения
        /// </summary>
        /// <param name="extensionManager"></param>
        public void RegisterExtensions(IExtensionManager extensionManager)
        {
            // 
            // Сама прокся
            // 
            var workstationProxy = new WorkstationCommandTransportProxy();
            // The proxy is registered as IWorkstationCommandTransportProxy under its class's full
            // name, and the same object is passed to the three handlers below, so code that
            // resolves the proxy and these handlers all work through one shared instance.
            extensionManager.RegisterInstance(
                typeof(WorkstationCommandTransportProxy).FullName,
                (IWorkstationCommandTransportProxy)workstationProxy,
                new ContainerControlledLifetimeManager());

            // 
            // Перечисление объектов
            // 
            var enumHandler = new EnumCertificateObjectsHandler(workstationProxy);
            // The handlers receive the proxy through their constructors rather than looking it up,
            // which is why the proxy variable has to be created before any of them.
            extensionManager.RegisterInstance(
                typeof(EnumCertificateObjectsHandler).FullName,
                (ITokenCommandHandler)enumHandler,
                new ContainerControlledLifetimeManager());

            // 
            // Чтение объектов
            // 
            var readHandler = new ReadCertificateObjectsHandler(workstationProxy);
            extensionManager.RegisterInstance(
                typeof(ReadCertificateObjectsHandler).FullName,
                (ITokenCommandHandler)readHandler,
                new ContainerControlledLifetimeManager());

            //
            // Удаление объектов
            //
            var deleteHandler = new DeleteCertificateObjectsHandler(workstationProxy);
            extensionManager.RegisterInstance(
                typeof(DeleteCertificateObjectsHandler).FullName,
                (ITokenCommandHandler)deleteHandler,
                new ContainerControlledLifetimeManager());
        }
    }

    #endregion
}

namespace Aladdin.EMS.SyncExtension
{

    #region TokenCommandResolverRegistrar

    [ExtensionPoint(@"ClientUI")]
    [ExtensionPoint(@"AdminUI")]
    [ExtensionPoint(@"ServerHost")]
    public class TokenCommandKnownTypeResolverRegistrar : IExtensionRegistrar
    {
        #region IExtensionRegistrar

        public void RegisterExtensions(IExtensionManager extensionManager)
        {
            // Registered as IKnownTypeResolver under a fixed string key rather than a type name;
            // the workstation resolver below uses a different key, so both resolvers sit side by
            // side under the same interface.
            extensionManager.RegisterInstance(
                @"TOKEN_COMMAND_KNOWN_TYPE_RESOLVER", 
                (IKnownTypeResolver)new TokenCommandKnownTypeResolver(),
                new ContainerControlledLifetimeManager());
        }

        #endregion
    }

    #endregion
}

namespace Aladdin.EMS.SyncExtension.Workstation
{

    #region WorkstationCommandResolverRegistrar

    /// <summary>
    /// Declared for ClientUI, ServerHost and ClientService but not AdminUI, unlike the
    /// token-command resolver, which covers AdminUI but not ClientService.
    /// </summary>
    [ExtensionPoint(@"ClientUI")]
    [ExtensionPoint(@"ServerHost")]
    [ExtensionPoint(@"ClientService")] //для клиентского сервиса
    public class WorkstationCommandKnownTypeResolverRegistrar : IExtensionRegistrar
    {
        #region IExtensionRegistrar

        public void RegisterExtensions(IExtensionManager extensionManager)
        {
            extensionManager.RegisterInstance(
                @"WORKSTATION_COMMAND_KNOWN_TYPE_RESOLVER",
                (IKnownTypeResolver)new WorkstationCommandKnownTypeResolver(),
                new ContainerControlledLifetimeManager());
        }

        #endregion
    }

    #endregion

    /// <summary>
    /// Declared for ClientService only, so the crypto-device handlers and adapters exist in the
    /// client service alone.
    /// </summary>
    [ExtensionPoint(@"ClientService")]
    public class WorkstationCryptoDeviceHandlersRegistrar : IExtensionRegistrar
    {
        #region IExtensionRegistrar

        public void RegisterExtensions(IExtensionManager extensionManager)
        {
            // The device manager keeps the extension manager and asks it for
            // IClientCryptoDeviceAdapter instances on every call, so the adapters registered at
            // the end of this method are still found even though the manager and its handlers are
            // built before them.
            var cryptoDeviceManager = new ClientCryptoDeviceManager(extensionManager);

            //
            // Перечисление объектов
            //
            var enumHandler = new EnumCryptoDeviceObjectsHandler(cryptoDeviceManager);
            extensionManager.RegisterInstance(
                typeof(EnumCryptoDeviceObjectsHandler).FullName,
                (ITokenCommandHandler)enumHandler,
                new ContainerControlledLifetimeManager());

            // Shares the same device manager instance as the enumeration handler above.
            var updateLicenseHandler = new UpdateCryptoDeviceLicensesHandler(cryptoDeviceManager);
            extensionManager.RegisterInstance(
                typeof(UpdateCryptoDeviceLicensesHandler).FullName,
                (ITokenCommandHandler)updateLicenseHandler,
                new ContainerControlledLifetimeManager());

            // A missing key makes AppSettings return null, and bool.TryParse fails on that as well
            // as on any text other than true or false in any letter case; for example "True" gives
            // true, while "1" or "yes" fall to the default.
            bool ignoreExpirationDateErrors;
            if (!bool.TryParse(
                    System.Configuration.ConfigurationManager.AppSettings["NortaVio_IgnoreExpirationDateErrors"],
                    out ignoreExpirationDateErrors))
            {
                // Sets the value false when parsing fails, so expiration-date errors are not
                // ignored unless the setting explicitly says true.
                ignoreExpirationDateErrors = false;
            }

            // Only the NortaVio adapter takes the expiration-date setting.
            extensionManager.RegisterInstance(
                typeof(NortaVioClientAdapter).FullName,
                (IClientCryptoDeviceAdapter)new NortaVioClientAdapter(ignoreExpirationDateErrors),
                new ContainerControlledLifetimeManager());
            // This is a second registration under the same adapter interface with its own key;
            // ClientCryptoDeviceManager picks among the registered adapters by asking each one
            // whether it supports a device type code.
            extensionManager.RegisterInstance(
                typeof(VipNetClientAdapter).FullName,
                (IClientCryptoDeviceAdapter)new VipNetClientAdapter(),
                new ContainerControlledLifetimeManager());
        }

        #endregion
    }
}
