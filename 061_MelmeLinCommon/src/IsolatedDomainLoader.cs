using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Text;

using MelmeLin.Common.Exceptions;
using MelmeLin.Common.Extensibility;
using MelmeLin.Common.Interfaces;
using SYRERIX.Common;

namespace MelmeLin.Common
{
    /// <summary>
    /// Класс загрузки расширений из сборок в среде независимого домена приложения.
    /// Для чтения атрибутов типов в сборках используется Reflection-only API.
    /// </summary>
    public class IsolatedDomainLoader : MarshalByRefObject
    {
        /// <summary>
        /// Создание экземпляра класса загрузки расширений и подключение обработчика разрешения сборок для reflection-only операций
        /// </summary>
        public IsolatedDomainLoader()
        {
            // The handler must be attached before any ReflectionOnlyLoadFrom call; otherwise
            // dependencies of the scanned assemblies cannot be resolved.
            AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve += new ResolveEventHandler(OnReflectionOnlyAssemblyResolve);
            LocaleMessages.GlobalInstance.RegisterAssembly(typeof(ExtMgrException).Assembly);
        }

        /// <summary>
        /// Логгер для записи диагностической информации загрузчика расширений.
        /// </summary>
        StringBuilder debugLogger = new StringBuilder();

        /// <summary>
        /// Журнал диагностики загрузчика в виде строки
        /// </summary>
        public string debugLog { get { return debugLogger.ToString(); } }

        /// <summary>
        /// Логгер для записи диагностической информации об ошибках загрузчика расширений.
        /// </summary>
        StringBuilder errorLogger = new StringBuilder();

        /// <summary>
        /// Журнал диагностики ошибок загрузчика в виде строки
        /// </summary>
        public string errorLog { get { return errorLogger.ToString(); } }

        /// <summary>
        /// Обработчик для загрузки сборок для reflection-only операций. 
        /// Подключается к AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve.
        /// <para> Параметры:
        ///   <param name="sender">ссылка на отправителя (домен)</param>
        ///   <param name="args">Аргументы. Заполняются при обработке Reflection-only API:
        ///         Содержит имя(<see cref="ResolveEventArgs.Name(String)"/> и сборку-инициатор(<see cref="ResolveEventArgs.RequestingAssembly(Assembly)"/>.</param>
        /// </para>
        /// </summary>
        private Assembly OnReflectionOnlyAssemblyResolve(object sender, ResolveEventArgs args)
        {
            try
            {
                // Reflection-only loading never runs dependency resolution on its own, so each
                // referenced assembly must be loaded here by name; if it cannot be found, the
                // exception goes back to the runtime and surfaces later, usually as a
                // ReflectionTypeLoadException from GetTypes.
                return Assembly.ReflectionOnlyLoad(args.Name);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Загружает сборку для чтения атрибутов
        /// </summary>
        /// <param name="FullName">Полное имя файла сборки</param>
        /// <returns>Сборка, загруженная для reflection-only операций</returns>
        private Assembly LoadForReflection(string FullName)
        {
            return Assembly.ReflectionOnlyLoadFrom(FullName);
        }

        /// <summary>
        /// Формирует запись в лог
        /// </summary>
        /// <param name="builder"></param>
        /// <param name="Message"></param>
        public static void AddLog(StringBuilder builder, string Message)
        {
            DateTime now = DateTime.Now;
            // Lines are not ended here; callers put the line break into Message. Example output:
            // "[14:03:07,512] Exiting".
            builder.Append(string.Format("[{0},{1}] {2}", new object[] { now.ToLongTimeString(), now.Millisecond, Message }));
        }

        /// <summary>
        /// Загружает список расширений из файлов
        /// </summary>
        /// <param name="extensionPointName">Имя точки расширений для загружаемых расширений. Атрибут класса
        /// типа расширения ExtensionPointAttribute.ExtensionPointName</param>
        /// <param name="fis">Пути к файлам расширений</param>
        /// <returns>Массив информации о сборках-расширениях</returns>
        public List<ExtensionModuleInfo> LoadExtensionModuleList(string extensionPointName, string[] fis)
        {
            // The logs are cleared on every call, so they describe only the latest scan.
            debugLogger.Clear();
            errorLogger.Clear();

            List<ExtensionModuleInfo> exts = null;

            try
            {
                exts = new List<ExtensionModuleInfo>();

                foreach (var fi in fis)
                {
                    try
                    {
                        AddLog(debugLogger, string.Format(@"Loading assembly from file '{0}'
", fi));
                        Assembly asm = LoadForReflection(fi);
                        AddLog(debugLogger, string.Format(@"Analyzing assembly '{0}'
", asm.FullName));
                        ExtensionModuleInfo extInfo = new ExtensionModuleInfo
                            {
                                File = System.IO.Path.GetFileName(fi),
                                Path = System.IO.Path.GetDirectoryName(fi),
                                Version = asm.ReflectionOnlyGetVersion(),
                                Vendor = asm.ReflectionOnlyGetCompany(),
                                Product = asm.ReflectionOnlyGetProduct(),
                                Description = asm.ReflectionOnlyGetDescription(),
                                Registrars = new List<string>(),
                                FullName = asm.FullName
                            };

                        // The interface is looked up by full name for the same reason as the
                        // attribute; the type is never created or run.
                        foreach (Type t in asm.GetTypes().Where(t => t.GetInterface(typeof(IExtensionRegistrar).FullName) != null))
                        {
                            AddLog(debugLogger, string.Format(@"Found type that implements required interface:'{0}'
", t.FullName));
                            // Attribute types are compared by full name, not by Type identity,
                            // because in the reflection-only context the attribute's type is a
                            // different Type object from the one loaded for execution.
                            foreach (CustomAttributeData a in t.GetCustomAttributesData().Where(attr => attr.Constructor.DeclaringType.FullName == typeof(ExtensionPointAttribute).FullName))
                            {
                                var args = a.ConstructorArguments;
                                // An attribute with no constructor arguments yields an empty name,
                                // which matches only an empty extensionPointName.
                                var epName = args.Count > 0 ? (string)args[0].Value : "";
                                AddLog(debugLogger, string.Format(@"Found extension point attribute:'{0}'
", epName));
                                // The match ignores case, so "Auth" and "AUTH" name the same
                                // extension point.
                                if (string.Compare(extensionPointName, epName, StringComparison.OrdinalIgnoreCase) == 0)
                                {
                                    AddLog(debugLogger, string.Format(@"Adding extension registrar:'{0}'
", t.FullName));
                                    extInfo.Registrars.Add(t.FullName);
                                    // A type is added at most once, even when it carries several
                                    // matching attributes.
                                    break;
                                }
                                else
                                    AddLog(debugLogger, string.Format(@"Skipping extension registrar:'{0}'
", t.FullName));
                            }
                        }

                        // Assemblies without a matching registrar are left out of the result and
                        // produce no error.
                        if (extInfo.Registrars.Count > 0)
                        {
                            AddLog(debugLogger, string.Format(@"Suitable registrar(s) found:'{0}', adding extension to load list
", extInfo.Registrars.Count));
                            exts.Add(extInfo);
                        }
                    }
                    catch(EAPException aex)
                    {
                        AddLog(errorLogger, string.Format(@"Error while loading and parsing plugin assembly from file '{0}':{1}
", fi, aex));
                        // EAPException is rethrown as it is, so the specific error code is not
                        // wrapped in the generic file error below.
                        throw;
                    }
                    catch (ReflectionTypeLoadException rtlex)
                    {
                        // A file whose types cannot all be loaded is logged and skipped, and the
                        // scan goes on with the next file; only this exception type is swallowed.
                        AddLog(errorLogger, string.Format(@"ReflectionTypeLoadException was thrown while loading and parsing plugin assembly from file '{0}':{1}
", fi, rtlex));
                        // Each loader exception is logged on its own line so that the missing
                        // dependency can be named.
                        if (rtlex.LoaderExceptions != null && rtlex.LoaderExceptions.Length > 0)
                        {
                            Array.ForEach(rtlex.LoaderExceptions, 
                                loaderException => AddLog(errorLogger, string.Format(@"LoaderException: '{0}'
", loaderException)));
                        }
                    }
                    catch (BadImageFormatException bifex)
                    {
                        AddLog(errorLogger, string.Format(@"Bad assembly image format from file '{0}':{1}
", fi, bifex));
                        // A file that is not a managed assembly stops the whole scan rather than
                        // being skipped.
                        throw new ExtMgrException(ExtMgrException.E_EAP_EXTENSION_FROM_FILE_UNEXPECTED_ERROR, bifex, fi);
                    }
                    catch (Exception ex)
                    {
                        AddLog(errorLogger, string.Format(@"Unexpected errror while loading and parsing plugin assembly from file '{0}':{1}
", fi, ex));
                        throw new ExtMgrException(ExtMgrException.E_EAP_EXTENSION_FROM_FILE_UNEXPECTED_ERROR, ex, fi);
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure, including the ExtMgrException raised above, leaves the method as
                // an SYRERIXRemoteException so it can be passed back out of the isolated domain.
                throw new SYRERIXRemoteException(ex.Message, ex);
            }

            AddLog(debugLogger, @"Exiting
");
            // The result is an empty list, never null, when no file matches or fis is empty.
            return exts;
        }
    }
}
