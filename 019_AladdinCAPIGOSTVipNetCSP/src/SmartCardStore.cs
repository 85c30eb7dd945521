using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Aladdin.CAPI;
using Aladdin.CAPI.CSP;
using Aladdin.CAPI.GOST.VipNet.CSP.Localization;
using Aladdin.CAPI.SCard;
using Aladdin.CAPI.SCard.PKCS11;
using Aladdin.Logging;

namespace Aladdin.CAPI.GOST.VipNet.CSP
{

    public class SmartCardStore : SCardStore
    {
        /// <summary>
        /// Holds the three parts taken from a provider container name by ParseContainerName.
        /// </summary>
        private class ContainerName
        {
            /// <summary>
            /// Возвращает код типа устройства, который содержится в имени контейнера.
            /// </summary>
            public UInt32 DeviceType { get; private set; }

            /// <summary>
            /// Возвращает идентификатор устройства, который содержится в имени контейнера.
            /// </summary>
            public String UID { get; private set; }

            /// <summary>
            /// Возвращает имя контейнера в обычном виде.
            /// </summary>
            public String Name { get; private set; }

            public ContainerName(UInt32 deviceType, String uid, String name)
            {
                DeviceType = deviceType;
                UID = uid;
                Name = name;
            }
        }

        private log4net.ILog m_log;

        internal SmartCardStore(Aladdin.CAPI.CSP.Provider provider, bool exportable = false)
            : base(provider, exportable ? KeyFlags.Exportable : KeyFlags.None, SmartCardStoreCacheSingletone.Instance())
        {
            m_log = Aladdin.Logging.LoggerFactory.getOwnInstance();
        }

        /// <summary>
        /// Возвращает интерфейс получения информации об апплете.
        /// </summary>
        private IAppletInfo GetInfoService(IApplet applet)
        {
            IAppletInfo info = null;

            // определяем является ли апплет ЕТ99, 
            if (applet.Description.Id == new Guid("7F258209-7691-4B2C-A5E9-33CFCAE47023") ||
                applet.Description.Id == new Guid("097FF50A-0335-4863-A81F-2E1C497EACF3") ||
                applet.Description.Id == new Guid("F8C79A2D-BF68-428B-80F9-5DD48C5FA7BD"))
            {
                // ЕТ99 использует другой сервис
                info = applet.GetAppletService(typeof(JcPkcs11InfoService)) as IAppletInfo;
            }
            else
                info = applet.GetAppletService(typeof(IAppletInfo)) as IAppletInfo;

            // Callers can rely on a non-null result. A missing service throws instead.
            if (info == null) throw new Exception("Null applet info service");

            // вернуть полученный интерфейс
            return info;
        }

        /// <summary>
        /// Найти все имена контейнеров в заданной системе 
        /// </summary>
        /// <param name="readerName">Имя считывателя</param>
        /// <returns></returns>
        internal virtual String[] FindAllContainers(String readerName = null)
        {
            try
            {
                // A device name is passed only when exactly one reader is in scope. Otherwise it
                // is null and the provider lists containers from every reader.
                String devicename1 = String.IsNullOrEmpty(readerName) ? null : String.Format(@"\\.\{0}\", readerName);

                ProviderHandle handle = ((Aladdin.CAPI.CSP.Provider)Provider).Handle;
                ProviderHandle viphandle = new ProviderHandle(handle.Type, handle.Name, devicename1, 0xF0000000u);
                try
                {
                    return viphandle.EnumerateContainers(8u);
                }
                finally
                {
                    // The temporary provider handle is always destroyed, even when enumeration
                    // throws.
                    viphandle.Destroy();
                }
            }
            catch (Exception ex)
            {
                m_log.ErrorFormat("Error enumerating containers: {0}", ex);
                // Every failure is logged and reported as an empty list, so callers cannot tell an
                // error apart from a store with no containers.
                return new String[0];
            }
        }

        /// <summary>
        /// Разбор имени контейнера. 
        /// </summary>
        /// <param name="name"></param>
        private ContainerName ParseContainerName(String name)
        {
            String uid = null;
            String cname = null;

            // Container names must start with "1|2\5|". A name shorter than that prefix makes
            // Substring throw ArgumentOutOfRangeException instead of
            // BadContainerNameFormatException.
            if (name.Substring(0, "1|2\\5|".Length) != "1|2\\5|")
                throw new BadContainerNameFormatException();

            name = name.Substring("1|2\\5|".Length);

            int i = name.IndexOf("\\17|");
            if (i == -1)
                throw new BadContainerNameFormatException();

            uid = name.Substring(0, i);
            name = name.Substring(uid.Length);

            if (name.Substring(0, "\\17|".Length) != "\\17|")
                throw new BadContainerNameFormatException();

            name = name.Substring("\\17|".Length);

            i = name.IndexOf("\\8|");
            if (i == -1)
                throw new BadContainerNameFormatException();

            cname = name.Substring(0, i);
            name = name.Substring(cname.Length);

            if (name.Substring(0, "\\8|".Length) != "\\8|")
                throw new BadContainerNameFormatException();

            name = name.Substring("\\8|".Length);

            // The layout is "1|2\5|<a>\17|<b>\8|<rest>". The digits in <a> become DeviceType, <b>
            // is upper-cased into UID, and <rest> is kept as Name. For example,
            // "1|2\5|3\17|ab\8|key" gives DeviceType 3, UID "AB" and Name "key". If <a> is not a
            // decimal number that fits in UInt32, Convert throws.
            return new ContainerName(Convert.ToUInt32(uid), cname.ToUpper(), name); 
        }

        /// <summary>
        /// Перечислить контейнеры хранилища.
        /// </summary>
        /// <param name="scope">
        /// Область, в считывателях которой перечисляются контейнеры.
        /// </param>
        public override String[] EnumerateContainers(IScope scope)
        {
            // Only the names of readers that hold a card in the scope are used. Containers found
            // on any other reader are filtered out below.
            var readerNames = Aladdin.CAPI.SCard.PCSC.CardSystem.Instance.EnumerateCards(scope).Select(s => s.Reader.Name).ToArray();
            m_log.DebugFormat("Enumerating containers on '{0}' with '{1}'", String.Join(",", readerNames), Provider.Name);

            String[] allcontainers = FindAllContainers(readerNames.Length == 1 ? readerNames.First() : null);

            if (allcontainers.Length == 0) return allcontainers;

            List<String> containers = new List<String>();
            foreach (String containername in allcontainers)
            {
                ProviderHandle handle = ((Aladdin.CAPI.CSP.Provider)Provider).Handle;

                ContainerHandle container_handle = ContainerHandle.Zero;
                m_log.DebugFormat("Processing container '{0}'", containername);

                try
                {
                    /* открываю VIPNet контейнер */
                    container_handle = handle.AcquireContainer(containername, 0x40u);
                    String containerreader = "";
                    try
                    {
                        containerreader = /* имя считывателя */ container_handle.ReaderName;
                    }
                    catch (CryptographicException)
                    {
                        // A container whose reader name cannot be read is skipped. The outer
                        // finally still releases its handle.
                        continue;
                    }

                    if (!readerNames.Contains(containerreader)) continue;

                    // Key types 1 and 2 are tried in that order. The first compatible key adds the
                    // container once, and break stops it from being added twice.
                    for (UInt32 keyType = 1; keyType <= 2; ++keyType)
                    {
                        KeyHandle container_key_handle = container_handle.GetUserKey(keyType);
                        if (!container_key_handle.Valid()) continue; // закрытый ключ контейнера не заимпортирован

                        try
                        {
                            if (((Provider)Provider).IsCompatibleKey(container_key_handle))
                            {
                                String containerMachineName = ParseContainerName(containername).Name;
                                // The result has the form "\\.\<reader>\<Name>", for example
                                // "\\.\Reader 0\key". This is the two-part form that
                                // CheckContainerName accepts.
                                String containerUniqueName = String.Format(@"\\.\{0}\{1}", containerreader, containerMachineName);

                                containers.Add(containerUniqueName);

                                m_log.DebugFormat("Container '{0}' added to results", containerUniqueName);

                                break;
                            }
                        }
                        finally
                        {
                            container_key_handle.Destroy(); // ОБЯЗАТЕЛЬНО надо высвободить handle
                        }
                    }
                    // Leaving through continue still runs the finally below, so the container
                    // handle is released on every path.
                    continue; // следующий контейнер
                }
                catch (Exception ex)
                {
                    // A failure in one container is logged and the loop goes on with the next one,
                    // so a single bad entry never empties the whole result.
                    m_log.ErrorFormat("Exception enumerating container {0}: {1}", containername, ex);
                }
                finally
                {
                    if (container_handle.Valid()) container_handle.Destroy(); // ОБЯЗАТЕЛЬНО надо высвободить handle
                }
            }

            return containers.ToArray();
        }

        /// <summary>
        /// Найти имя контейнера в заданной системе 
        /// </summary>
        /// <param name="containerName">Имя контейнера</param>
        /// <returns></returns>
        public override String FindContainer(IScope scope, string containerName, StringComparison comparison)
        {
            var readerNames = Aladdin.CAPI.SCard.PCSC.CardSystem.Instance.EnumerateCards(scope).Select(s => s.Reader.Name).ToArray();
            m_log.DebugFormat("Enumerating containers on '{0}' with '{1}'", String.Join(",", readerNames), Provider.Name);

            String[] allcontainers = FindAllContainers(readerNames.Length == 1 ? readerNames.First() : null);

            if (allcontainers.Length == 0) return null;

            foreach (String containername in allcontainers)
            {
                String name;

                try
                {
                    // Names that do not parse are skipped with a warning rather than stopping the
                    // search.
                    name = ParseContainerName(containername).Name;
                }
                catch (Exception ex)
                {
                    m_log.WarnFormat("Failed to parse container name {0}: {1}", containername, ex.Message);
                    continue;
                }

                // Only the parsed short name is compared, not the reader, so any reader in scope
                // may match. The first compatible match wins.
                if (name.Equals(containerName, comparison))
                {
                    ProviderHandle handle = ((Aladdin.CAPI.CSP.Provider)Provider).Handle;

                    ContainerHandle container_handle = ContainerHandle.Zero;
                    try
                    {
                        /* открываю VIPNet контейнер */
                        container_handle = handle.AcquireContainer(containername, 0x40u);
                        var containerreader = container_handle.ReaderName;

                        if (!readerNames.Contains(containerreader)) continue;

                        for (UInt32 keyType = 1; keyType <= 2; ++keyType)
                        {
                            KeyHandle container_key_handle = container_handle.GetUserKey(keyType);
                            if (!container_key_handle.Valid()) continue; // закрытый ключ контейнера не заимпортирован

                            try
                            {
                                if (((Provider)Provider).IsCompatibleKey(container_key_handle))
                                {
                                    // Returning from here still runs both finally blocks, which
                                    // release the key handle and then the container handle.
                                    return name;
                                }
                            }
                            finally
                            {
                                container_key_handle.Destroy(); // ОБЯЗАТЕЛЬНО надо высвободить handle
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        m_log.ErrorFormat("Exception enumerating container {0}: {1}", containername, ex);
                    }
                    finally
                    {
                        if (container_handle.Valid()) container_handle.Destroy(); // ОБЯЗАТЕЛЬНО надо высвободить handle
                    }
                }
            }

            // Null means no match, and also covers the case where enumeration failed.
            return null;
        }

        /// <summary>
        /// Открыть заданный контейнер.
        /// </summary>
        /// <param name="info">
        /// Информация о заданном контейнере.
        /// </param>
        /// <param name="authentication">
        /// Опциональная аутентификация по отношению к контейнеру. 
        /// Допускается одно одновременное открытие контейнера 
        /// со всеми необходимыми аутентификациями.
        /// </param>
        public virtual Aladdin.CAPI.Container OpenContainer(ContainerInfo info, Authentication authentication, uint flags)
        {
            ProviderHandle handle = ((Aladdin.CAPI.CSP.Provider)Provider).Handle;
            
            ContainerHandle container_handle = handle.AcquireContainer(info.UniqueName, flags);

            var container = new GOST.VipNet.CSP.Container(info, container_handle, flags, authentication, (Aladdin.CAPI.CSP.Provider)Provider);
            
            return container;
        }

        /// <summary>
        /// Открыть заданный контейнер.
        /// </summary>
        /// <param name="info">
        /// Информация о заданном контейнере.
        /// </param>
        /// <param name="access">
        /// Доступ, с которым требуется открыть контейнер.
        /// Доступ определяется функциями (см. FileAccess).
        /// </param>
        /// <param name="authentication">
        /// Опциональная аутентификация по отношению к контейнеру. 
        /// Допускается одно одновременное открытие контейнера 
        /// со всеми необходимыми аутентификациями.
        /// </param>
        public override Aladdin.CAPI.Container OpenContainer(ContainerInfo info, FileAccess access, Authentication authentication)
        {
            // The requested access is not used. Every open goes through with flags 0x40.
            return OpenContainer(info, authentication, 0x40u);
        }

        /// <summary>
        /// Returns true as soon as one upper-case letter is found. Digits, symbols and an empty
        /// string give false.
        /// </summary>
        private bool ContainUpperCaseLetter(String str)
        {
            bool containUpperCaseLetter = false;
            for (int i = 0; i < str.Length; ++i)
            {
                if (Char.IsLetter(str[i]) && Char.IsUpper(str[i]))
                {
                    containUpperCaseLetter = true;
                    break;
                }
            }
            return containUpperCaseLetter;
        }

        /// <summary>
        /// Создать заданный контейнер.
        /// </summary>
        /// <param name="info">
        /// Информация о заданном контейнере.
        /// </param>
        /// <param name="authentication">
        /// Опциональная аутентификация по отношению к ключу.
        /// </param>
        public override Aladdin.CAPI.Container CreateContainer(ContainerInfo info, Authentication authentication)
        {
            ProviderHandle handle = ((Aladdin.CAPI.CSP.Provider)Provider).Handle;
            ContainerHandle container_handle = handle.AcquireContainer(info.UniqueName, 8u);

            // The container is acquired with 8 but wrapped with flags 0. Any later reacquire
            // through the wrapper will use 0.
            var container = new GOST.VipNet.CSP.Container(info, container_handle, 0 /* Create container has default flags */, authentication, (Aladdin.CAPI.CSP.Provider)Provider);

            return container;
        }

        /// <summary>
        /// Установить заданный контейнер как контейнер по умолчанию. 
        /// </summary>
        public override void SetDefaultContainer(ContainerHandle handle)
        {
            throw new NotImplementedException(Message.E_OPERATION_IS_NOT_SUPPORTED);
        }

        /// <summary>
        /// Удалить заданный контейнер.
        /// </summary>
        /// <param name="info">
        /// Информация о заданном контейнере.
        /// </param>
        /// <param name="authentication">
        /// Аутентификация открываемого контейнера.
        /// </param>
        public override void DeleteContainer(ContainerInfo info, Authentication authentication)
        {
            // проверяем параметры 
            UInt32 flags = 0x40u;

            // поддержка особого режима доступа к контейнеру
            if (authentication != null && typeof(Aladdin.CAPI.CSP.VendorAuthentication) == authentication.GetType())
            {
                // Clearing bit 0x40 turns 0x40 into 0 (0x40 & 0xffffffbf = 0), so vendor
                // authentication opens the container without that flag.
                flags &= 0xffffffbf;
            }

            // Acquiring with 0x10 is done inside Invoke so that it runs after the container has
            // been authenticated with the given credentials.
            ContainerFunction func = container =>
            {
                ((Aladdin.CAPI.CSP.Provider)container.Info.Store.Provider).Handle.AcquireContainer(container.Info.UniqueName, 0x10u);
                return null;
            };

            ProviderHandle handle = ((Provider)Provider).Handle;
            ContainerHandle container_handle = handle.AcquireContainer(info.UniqueName, flags);
            using (Container container = new GOST.VipNet.CSP.Container(info, container_handle, flags, authentication, (Provider)Provider))
            {
                container.Invoke(func, false);
            }

            /* удаление кэшированного пароля */
            Aladdin.CAPI.GOST.VipNet.CSP.SmartCardStoreCacheSingletone.Instance().ClearPassword(this, info);
        }

        /// <summary>
        /// Получить информацию о контейнере по его полному имени.
        /// </summary>
        /// <param name="fullName">Полное имя контейнера.</param>
        public override ContainerInfo GetContainerInfo(string fullName)
        {
            CheckContainerName(fullName);
            // The short name is the text after the last backslash, so "\\.\Reader\key" gives
            // "key".
            var shortName = fullName.Substring(fullName.LastIndexOf(@"\") + 1);

            // вернуть информацию
            return (new ContainerInfo(this, fullName, (IScope)null, shortName));
        }

        private void CheckContainerName(string fullName)
        {
            // Names shorter than four characters make Substring throw ArgumentOutOfRangeException
            // before any format check runs.
            if (fullName.Substring(0, 4) == @"\\.\")
            {
                // The "\\.\" form needs exactly reader\name. Empty parts are not rejected here.
                string[] chunks = fullName.Substring(4).Split(new[] { '\\' });
                // если не имя 
                if (chunks.Length != 2)
                {
                    throw new ArgumentException(Message.E_BAD_CONTAINER_NAME, "fullName");
                }
            }
            else if (fullName.Substring(0, 4) == @"\\!\")
            {
                // The "\\!\" form needs exactly three non-empty parts: applet, uid and name.
                string[] chunks = fullName.Substring(4).Split(new[] { '\\' });
                // если не имя 
                if (chunks.Length != 3 || Array.Find(chunks, str => str.Length <= 0) != null)
                {
                    throw new ArgumentException(Message.E_BAD_CONTAINER_NAME, "fullName");
                }
            }
            else
            {
                throw new ArgumentException(Message.E_BAD_CONTAINER_NAME, "fullName");
            }
        }

        /// <summary>
        /// Получить компьютерное имя заданного контейнера.
        /// </summary>
        /// <param name="nameSpec">
        /// Спецификация имени контейнера.
        /// </param>
        public override String MakeContainerName(IContainerNameSpecification nameSpec)
        {
            var nameSpec2 = nameSpec as ContainerNameSpecification2;

            // if nameSpec is of type ContainerNameSpecification2, form a specific container name on eToken 5110 firmware v.5.1.2
            if (nameSpec2 != null)
            {
                // Dashes are removed and letters upper-cased, so "12-34-ab" becomes "1234AB".
                var uid = nameSpec2.DeviceUid.Replace("-", "").ToUpper();
                
                // Uid length should be 16, because its just string representation of 8 bytes
                // So we pad it with spaces to avoid error in PKCS#11 when trying to open a key container
                uid = uid.PadRight(16, ' ');
                
                // Getting an applet type, so we can mimic its name and avoid complications
                var appletType = GetAppletNameByDescription(nameSpec2.AppletGuid);
                // This produces the three-part "\\!\" form that CheckContainerName expects, for
                // example "\\!\JaCarta\1234AB          \key".
                return string.Format(@"\\!\{0}\{1}\{2}", appletType, uid, nameSpec2.ContainerName);
            }
            // let's process a regular ContainerNameSpecification
            return base.MakeContainerName(nameSpec);
        }

        // Gets applet name by GUID
        private String GetAppletNameByDescription(Guid appletGuid) 
        {
            String serviceDescription = null;
            // JaCarta
            if(appletGuid == new Guid("7F258209-7691-4B2C-A5E9-33CFCAE47023") || 
               appletGuid == new Guid("097FF50A-0335-4863-A81F-2E1C497EACF3"))
            {
                serviceDescription = "JaCarta";
            }
            // JaCarta GOST/eToken GOST
            else if(appletGuid == new Guid("DBBF8885-DBD3-416E-A112-39108869BF0E"))
            {
                // Here the whole version value is compared. For the eToken Aladdin applets further
                // down, only the low 16 bits are compared.
                if (Provider.GetVersion() >= 1024)
                    serviceDescription = "eToken GOST";
                else
                    serviceDescription = "eToken GOST/JaCarta GOST";
            }
            // JaCarta GOST 2.0
            else if(appletGuid == new Guid("F8C79A2D-BF68-428B-80F9-5DD48C5FA7BD") && Provider.GetVersion() >= 1028)
            {
                serviceDescription = "JaCarta GOST 2.0";
            }
            // JMOCS2_GOST
            else if (appletGuid == new Guid("68AC9EA6-C32E-4654-9AD0-751863B3D56B"))
            {
                serviceDescription = "JCDS";
            }
            // eToken Aladdin
            else if(appletGuid == new Guid("DDF0C439-B4DB-4FE3-A876-D62474FC2C7B") || 
                    appletGuid == new Guid("4376D672-750E-4EE0-89C3-41EE2F58E296"))
            {
                // only the minor part of the provider version is compared here
                if((Provider.GetVersion() & 0xffff) >= 1026)
                    serviceDescription = "SafeNet eToken (eToken Aladdin)";
                else
                    serviceDescription = "eToken Aladdin";
            }
            // Rutoken / Rutoken S
            else if (appletGuid == new Guid("8E4756BC-6878-4595-9A0A-FA068EBFF56E"))
            {
                serviceDescription = "Rutoken/Rutoken S";
            }
            // Rutoken ECP / Rutoken Lite
            else if (appletGuid == new Guid("62FCB7BC-C125-4488-B409-0F21D18848C6") || 
                     appletGuid == new Guid("B67A32DD-C420-499C-AE83-27F37275E3D4"))
            {
                serviceDescription = "Rutoken ECP/Rutoken Lite";
            }
            // DORSARIO Token GOST
            else if(appletGuid == new Guid("60CE6BFD-A1C9-4E34-9371-685829032FEF"))
            {
                // Both DORSARIO GUIDs, GOST and RSA, map to the same provider name.
                serviceDescription = "DORSARIO Token";
            }
            // DORSARIO Token RSA
            else if (appletGuid == new Guid("8EC14068-2CA0-4F6B-8302-48E5D2E01D0E"))
            {
                serviceDescription = "DORSARIO Token";
            }

            // Any GUID not listed above is rejected with ArgumentException.
            if (string.IsNullOrEmpty(serviceDescription))
                throw new ArgumentException(Message.E_NOT_SUPPORTED_APPLET);

            return serviceDescription;
        }

        /// <summary>
        /// Тип спецификации имени контейнера.
        /// </summary>
        public override Type ContainerNameSpecificationType
        {
            get
            {
                // The type is chosen on first access from the low 16 bits of the provider version
                // and then reused for the life of this store. For example, a low part of 1024
                // selects ContainerNameSpecification2.
                if (_containerNameSpecificationType == null)
                {
                    // old provider versions should use ContainerNameSpecification2 instead of ContainerNameSpecification
                    _containerNameSpecificationType = (Provider.GetVersion() & 0xffff) < 1025
                        ? typeof(ContainerNameSpecification2)
                        : typeof(ContainerNameSpecification);
                }

                if (_containerNameSpecificationType == null) return base.ContainerNameSpecificationType;
                return _containerNameSpecificationType;
            }
        }
        private Type _containerNameSpecificationType = null;
    }
}
