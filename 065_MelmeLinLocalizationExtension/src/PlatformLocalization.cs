/*
 * Sets up localization on the process-wide LocaleMessages and Object2EnumMapper singletons. It
 * first registers the admin interfaces assembly for messages. Then, for every event category, it
 * maps four record types to their message enums.
 */
using MelmeLin.Common;
using MelmeLin.Common.Extensibility;
using MelmeLin.Common.Interfaces;
using MelmeLin.Common.Localization;
using MelmeLin.Admin.Interfaces;
using MelmeLin.Transport;
using MelmeLin.Admin.Interfaces.Entities;
using SYRERIX.Common;
namespace MelmeLin.LocalizationExtension
{
    [ExtensionPoint("AdminUI")]
    [ExtensionPoint("ClientUI")]
    [ExtensionPoint("ServerAgent")]
    [ExtensionPoint("ServerHost")]
    public class PlatformLocalization : IExtensionRegistrar
    {
        public void RegisterExtensions(IExtensionManager extMgr)
        {
            // The assembly is found through AdminEventMessageType, and that whole assembly is
            // registered.
            LocaleMessages.GlobalInstance.RegisterAssembly(typeof(MelmeLin.Admin.Interfaces.AdminEventMessageType).Assembly);

            // Each key pairs a record type with a category name, so two categories would yield
            // eight mappings.
            foreach (string categoryName in EventCategoriesMap.GetAllCategories())
            {
                Object2EnumMapper.GlobalInstance.AddMapping(new EnumMapKey { ObjectType = typeof(Alert), SpecializerToken = categoryName }, typeof(AlertMessageType));

                Object2EnumMapper.GlobalInstance.AddMapping(new EnumMapKey { ObjectType = typeof(AdminEventLog), SpecializerToken = categoryName }, typeof(AdminEventMessageType));

                Object2EnumMapper.GlobalInstance.AddMapping(new EnumMapKey(typeof(ClientEventLogView), categoryName), typeof(NotificationType));

                Object2EnumMapper.GlobalInstance.AddMapping(new EnumMapKey(typeof(AuthEventLog), categoryName), typeof(AuthEventMessageType));
            }
        }
    }
}
