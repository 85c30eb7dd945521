using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Resources;
using System.Reflection;
using System.Globalization;
using MelmeLin.Common;
using System.Collections.Generic;

using log4net;
using PostSharp.Aspects;
using SYRERIX.Common.Tracing;
using MelmeLin.Common.Exceptions;
using MelmeLin.Common.Interfaces;
using MelmeLin.Common.Extensibility;

using Unity;
using Unity.Injection;
using Unity.Lifetime;
using ContainerRegistration = Unity.IContainerRegistration;


namespace MelmeLin.Common
{
    [Trace]
    public class ExtensionManager : IExtensionManager
    {
        public const SearchOption cDefaultExtensionsSearchOption = SearchOption.TopDirectoryOnly;

        #region Private static members
        private static ILog logger;

        private static readonly System.Collections.Concurrent.ConcurrentDictionary<string, string> ModuleLocalizableDescriptions;

        private static IsolatedDomainLoader s_Loader;
        private static AppDomain s_SubDomain;

        // Stores real instance registration to make get description information more precise
        private readonly List<Tuple<string, Type, Type>> _realIntanceMapping;
        
        #endregion

        #region Private members
        private string pluginsSubdirectoryName;
        private string extensionPointName;
        private IUnityContainer container;
        private SearchOption searchOption;
        private List<ExtensionDescriptionAttribute> registeredExtensionsInfo;
        private List<ExtensionModuleInfo> registeredExtensionsModules;
        #endregion

        #region Public constructors
        static ExtensionManager()
        {
            logger = LogManager.GetLogger(typeof(ExtensionManager).Name);
#if DEBUG
            logger.DebugFormat("executed from domain '{0}', assembly '{1}' in location '{2}'", AppDomain.CurrentDomain.FriendlyName, Assembly.GetExecutingAssembly().FullName, Assembly.GetExecutingAssembly().Location);
            logger.DebugFormat("executed from assembly '{0}' ", Assembly.GetEntryAssembly().FullName);
#endif
            ModuleLocalizableDescriptions = new System.Collections.Concurrent.ConcurrentDictionary<string, string>();

            s_Loader = null;
            s_SubDomain = null;

            SYRERIX.Common.LocaleMessages.GlobalInstance.RegisterAssembly(typeof(ExtMgrException).Assembly);
        }

        public ExtensionManager(string extensionPoint)
            : this(extensionPoint, "Extensions", SearchOption.TopDirectoryOnly)
        {
        }

        public ExtensionManager(string extensionPoint, string pluginsSubdirectory)
            : this(extensionPoint, pluginsSubdirectory, SearchOption.TopDirectoryOnly)
        {
        }

        public ExtensionManager(string extensionPoint, string pluginsSubdirectory, SearchOption searchOption)
        {
            _realIntanceMapping = new List<Tuple<string, Type, Type>>();
            SYRERIX.Common.Helpers.CheckNullOrEmpty(extensionPoint, "extensionPoint");
            SYRERIX.Common.Helpers.CheckNullOrEmpty(pluginsSubdirectory, "pluginsSubdirectory");
            this.extensionPointName = extensionPoint;
            this.searchOption = searchOption;
            this.pluginsSubdirectoryName = pluginsSubdirectory;
            this.InitializeExtensionManager();
        }
        #endregion

        #region IExtensionManager members
        public IUnityContainer Container
        {
            get
            {
                return this.container;
            }
        }

        public IEnumerable<ExtensionDescriptionAttribute> GetLoadedExtensionsInfo()
        {
            return registeredExtensionsInfo.Distinct(new ExtensionDescriptionComparer());
        }

        public IEnumerable<ExtensionModuleInfo> GetLoadedModulesInfo()
        {
            if (registeredExtensionsModules == null)
                return registeredExtensionsModules;

            foreach (var module in registeredExtensionsModules)
                module.Description = ModuleLocalizableDescriptions.GetOrAdd(module.FullName, k => module.Description);

            return registeredExtensionsModules.Distinct(new ExtensionModuleInfoComparer());
        }

        public void RegisterType<T>(LifetimeManager lifetimeManager, params InjectionMember[] injectionMembers)
        {
            container.RegisterType<T>(lifetimeManager, injectionMembers);
        }

        public void RegisterType<T>(string name, LifetimeManager lifetimeManager, params InjectionMember[] injectionMembers)
        {
            container.RegisterType<T>(name, lifetimeManager, injectionMembers);
        }

        public void RegisterType<TFrom, TTo>(LifetimeManager lifetimeManager, params InjectionMember[] injectionMembers)
            where TTo : TFrom
        {
            container.RegisterType<TFrom, TTo>(lifetimeManager, injectionMembers);
        }

        public void RegisterType<TFrom, TTo>(string name, LifetimeManager lifetimeManager, params InjectionMember[] injectionMembers)
            where TTo : TFrom
        {
            container.RegisterType<TFrom, TTo>(name, lifetimeManager, injectionMembers);
        }

        public void RegisterInstance<T>(T instance, LifetimeManager lifetimeManager)
        {
            // Triple: instance name, registered type, real instance type
            if (instance != null)
            {
                _realIntanceMapping.Add(new Tuple<string, Type, Type>(null, typeof(T), instance.GetType()));
            }

            container.RegisterInstance<T>(instance, lifetimeManager);
        }

        public void RegisterInstance<T>(string name, T instance, LifetimeManager lifetimeManager)
        {
            if (instance != null)
            {
                _realIntanceMapping.Add(new Tuple<string, Type, Type>(name, typeof(T), instance.GetType()));
            }

            container.RegisterInstance<T>(name, instance, lifetimeManager);
        }

        public T GetExtension<T>()
        {
            try
            {
                return container.IsRegistered<T>() ? container.Resolve<T>() : default(T);
            }
            catch (Exception e)
            {
                throw new ExtMgrException(ExtMgrException.E_EAP_EXTENSION_RESOLVE_EXCEPTION, e, typeof (T).Name);
            }
        }

        /// <summary>
        /// Get all extensions registered for specified type
        /// </summary>
        /// <typeparam name="T">Type of the extensions</typeparam>
        /// <returns>All extensions registered for specified type</returns>
        public IEnumerable<T> GetExtensions<T>()
        {
            try
            {
                return container.ResolveAll<T>();
            }
            catch (Exception e)
            {
                throw new ExtMgrException(ExtMgrException.E_EAP_EXTENSION_ALL_RESOLVE_EXCEPTION, e, typeof(T).Name);                
            }
        }

        public T GetExtension<T>(string name)
        {
            try
            {
                return container.IsRegistered<T>(name) ? container.Resolve<T>(name) : default(T);
            }
            catch (Exception e)
            {
                throw new ExtMgrException(ExtMgrException.E_EAP_EXTENSION_RESOLVE_BY_NAME_EXCEPTION, e, name, typeof(T).Name);
            }
        }
        #endregion

        #region Private helper methods
        private void InitializeExtensionManager()
        {
            container = new UnityContainer();

            DirectoryInfo di = new DirectoryInfo(Path.Combine(Path.GetDirectoryName(Uri.UnescapeDataString(new UriBuilder(Assembly.GetExecutingAssembly().CodeBase).Path)), pluginsSubdirectoryName));

            if (false == di.Exists)
            {
                logger.InfoFormat("Extension subdirectory '{0}' does not exist.", di.FullName);
                // no error - just plugin directory does not exists
                registeredExtensionsInfo = new List<ExtensionDescriptionAttribute>();
                registeredExtensionsModules = new List<ExtensionModuleInfo>();
            }
            else
            {
                IEnumerable<FileInfo> fis = di.EnumerateFiles("*.dll", searchOption);
                logger.DebugFormat("Found '{0}' dlls inside extension subdirectory '{1}'", fis.Count(), di.FullName);
                List<ExtensionModuleInfo> Modules = LoadExtensionModuleList(fis);
                registeredExtensionsModules = LoadExtensionsFromAssemblies(Modules);
                registeredExtensionsInfo = GenerateExtensionsInfo();
                logger.DebugFormat("After loading of plugins container contains '{0}' registered extensions", container.Registrations.Count());
            }
        }

        private static IsolatedDomainLoader GetLoader()
        {
            if (s_Loader == null)
            {
                string stringGuid = Guid.NewGuid().ToString();
                logger.DebugFormat("Creating new AppDomain '{0}' to load assemblies for reflection only", stringGuid);

                s_SubDomain = AppDomain.CreateDomain(stringGuid,
                                                  null,
                                                  AppDomain.CurrentDomain.BaseDirectory,
                                                  "",
                                                  false);

                logger.DebugFormat("Creating cross domain loader");
                s_Loader =
                    (IsolatedDomainLoader)s_SubDomain.CreateInstanceAndUnwrap
                                              (typeof(IsolatedDomainLoader).Assembly.FullName,
                                               typeof(IsolatedDomainLoader).FullName);
            }

            return s_Loader;
        }
        /// <summary>
        /// Uses reflection inside isolated AppDomain to scan for plugins. 
        /// Note that assemblies are still loadable only in default AppDomain
        /// </summary>
        /// <param name="fis">IEnumerable of FileInfo that represent all assemblies that should be scanned</param>
        private List<ExtensionModuleInfo> LoadExtensionModuleList(IEnumerable<FileInfo> fis)
        {
            logger.DebugFormat("Getting cross domain loader for extension point '{0}'", extensionPointName);
            IsolatedDomainLoader loader = GetLoader();

            string[] assemblyNames = fis.Select(t => t.FullName).ToArray();
            try
            {
                logger.DebugFormat("Invoking cross domain procedure to validate extensions safely");
                List<ExtensionModuleInfo> modules = loader.LoadExtensionModuleList(extensionPointName, assemblyNames);
                logger.Debug(loader.debugLog);
                return modules;
            }
            catch
            {
                logger.Debug(loader.debugLog);
                logger.Error(loader.errorLog);
                throw;
            }
        }

        private List<ExtensionModuleInfo> LoadExtensionsFromAssemblies(List<ExtensionModuleInfo> Modules)
        {
            foreach (var m in Modules)
            {
                try
                {
                    logger.DebugFormat("Loading assembly from file '{0}'", m.Path);
                    var asm = Assembly.LoadFrom(Path.Combine(m.Path, m.File));

                    if (false == ModuleLocalizableDescriptions.ContainsKey(asm.FullName))
                    {
                        string description = GetAssemblyLocalizableDescription(asm);
                        ModuleLocalizableDescriptions.AddOrUpdate(asm.FullName, k => description, (k, v) => description);
                    }
                    logger.DebugFormat("Analyzing assembly '{0}'", m.Path);
                    foreach (string typeName in m.Registrars)
                    {
                        logger.DebugFormat("Found type that implements required interface:'{0}'", typeName);

                        /**** Create instance, cast as IExtensionRegistrar, and invoke ****/
                        IExtensionRegistrar registrar = null;
                        try
                        {
                            registrar = Activator.CreateInstance(asm.GetType(typeName, true)) as IExtensionRegistrar;

                            if (registrar == null)
                            {
                                throw new ExtMgrException(ExtMgrException.E_EAP_EXTENSION_INSTANCE_DOES_NOT_IMPLEMENT_INTERFACE, typeName, m.File, typeof(IExtensionRegistrar).Name);
                            }
                        }
                        catch (Exception ex)
                        {
                            logger.ErrorFormat("Attempt to create instance of type '{0}' failed with error: {1}", typeName, ex);
                            throw new ExtMgrException(ExtMgrException.E_EAP_EXTENSION_INSTANCE_CREATION_EXCEPTION, ex, typeName, m.File);
                        }

                        logger.DebugFormat("Invoking extension registration:'{0}'", typeName);
                        try
                        {
                            registrar.RegisterExtensions(this);
                        }
                        catch (Exception ex)
                        {
                            logger.Error("Call to RegisterExtensions method resulted in exception:", ex);
                            throw new ExtMgrException(ExtMgrException.E_EAP_EXTENSION_REGISTEREXTENSIONS_EXCEPTION, ex, typeName, m.File);
                        }

                        logger.Debug("Type creation and calling RegisterExtensions completed without errors");
                    }                    
                }
                catch (BadImageFormatException)
                {
                    logger.ErrorFormat("Plugin assembly from file '{0}' has invalid image format version", Path.Combine(m.Path, m.File));
                }
                catch (EAPException ex)
                {
                    logger.ErrorFormat("Error while loading and parsing plugin assembly from file '{0}':{1}", m.Path, ex);
                    throw;
                }
                catch (Exception ex)
                {
                    logger.ErrorFormat("Unexpected errror while loading and parsing plugin assembly from file '{0}':{1}", m.Path, ex);
                    throw new ExtMgrException(ExtMgrException.E_EAP_EXTENSION_FROM_FILE_UNEXPECTED_ERROR, ex, m.Path);
                }
            }

            return Modules;
        }

        private List<ExtensionDescriptionAttribute> GenerateExtensionsInfo()
        {
            List<ExtensionDescriptionAttribute> extensionsAttributes = new List<ExtensionDescriptionAttribute>();
            foreach (ContainerRegistration registration in container.Registrations)
            {
                ExtensionDescriptionAttribute attr = registration.MappedToType
                    .GetCustomAttributes(typeof(ExtensionDescriptionAttribute), false)
                    .OfType<ExtensionDescriptionAttribute>()
                    .FirstOrDefault();

                if (attr != null)
                {
                    if (string.IsNullOrEmpty(attr.Version))
                        attr.Version = registration.MappedToType.Assembly.GetName().Version.ToString();
                }
                else
                {
                    if (registration.RegisteredType.Name == "IUnityContainer")
                    {
                        continue;
                    }
                    Type mappedType = registration.MappedToType;

                    if (registration.MappedToType == registration.RegisteredType)
                    {
                        Tuple<string, System.Type, System.Type> foundRealRegistration = _realIntanceMapping.FirstOrDefault(t => t.Item1 == registration.Name && t.Item2 == registration.RegisteredType);

                        if (foundRealRegistration != null)
                        {
                            mappedType = foundRealRegistration.Item3;
                        }
                    }

                    attr = new ExtensionDescriptionAttribute(mappedType.Name, registration.RegisteredType.Name, mappedType.Assembly.GetName().Version.ToString());
                }

                extensionsAttributes.Add(attr);
            }

            return extensionsAttributes;
        }

        private string GetAssemblyLocalizableDescription(Assembly assembly)
        {
            AssemblyLocalizableDescriptionAttribute[] descriptionAttributes = (AssemblyLocalizableDescriptionAttribute[])assembly.GetCustomAttributes(typeof(AssemblyLocalizableDescriptionAttribute), false).OfType<AssemblyLocalizableDescriptionAttribute>().ToArray();

            if (descriptionAttributes.Length == 0)
            {
                logger.DebugFormat("[GetAssemblyLocalizableDescription] Skip '{0}'. AssemblyLocalizableDescriptionAttribute not found.", assembly.FullName);
                return string.Empty;
            }

            AssemblyLocalizableDescriptionAttribute firstDescriptionAttribute = descriptionAttributes.First();

            logger.DebugFormat("[GetAssemblyLocalizableDescription] BaseResourceName='{0}' ResourceId='{1}'.", firstDescriptionAttribute.BaseResourceName, firstDescriptionAttribute.ResourceId);

            string result = (new ResourceManager(firstDescriptionAttribute.BaseResourceName, assembly)).GetString(firstDescriptionAttribute.ResourceId, System.Threading.Thread.CurrentThread.CurrentCulture);

            logger.DebugFormat("[GetAssemblyLocalizableDescription] LocalizableDescription = '{0}' Thread.CurrentCulture='{1}' Thread.CurrentUICulture='{2}' CurrentCulture='{3}' CurrentUICulture='{4}'", result, Thread.CurrentThread.CurrentCulture.DisplayName, Thread.CurrentThread.CurrentUICulture.DisplayName, CultureInfo.CurrentCulture.DisplayName, CultureInfo.CurrentUICulture.DisplayName);

            return result;
        }
        #endregion
    }
}
