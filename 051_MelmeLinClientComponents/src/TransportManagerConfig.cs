using System;
using MelmeLin.Client.Interfaces;
using SYRERIX.Common.Host.Interfaces;
using log4net;

namespace MelmeLin.Client.Components
{
    /// <summary>
    /// Конфигурация менеджера транспорта
    /// </summary>
    public class TransportManagerConfig : ITransportManagerConfig, IComponentConfig
    {
        // Задержка отправки сообщения с ошибкой клиента.
        private const int cDelayMessageTime = 20;
        // Признак использования DNS запроса определения поставщика аутентификации СТС.
        private const bool cUseDNSSearch = true;
        // Задержка отправления сообщения с ошибкой клиента.
        private int m_DelayMessageTime = cDelayMessageTime;
        // Признак использования DNS запроса определения поставщика аутентификации СТС.
        private bool m_UseDNSSearch = cUseDNSSearch;

        // Признак необходимости использования аутентификации НЕ для домена.
        private bool? m_ForceNonDomainAuthentication = null;
        private readonly IConfigManager m_ConfigManager;
        private readonly ServerStsSpecificDnsQuery _stsSettings;
        private static readonly ILog Logger = LogManager.GetLogger(TransportManager.c_Name);

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="configManager"></param>
        public TransportManagerConfig(IConfigManager configManager)
        {
            m_ConfigManager = configManager;

            // The DNS/settings helper reads under this component's name, so every setting it
            // serves lives in the TransportManager section.
            _stsSettings = new ServerStsSpecificDnsQuery(Name, configManager, Logger);
        }

        #region ITransportManagerConfig Members
        public string Name
        {
            get{return TransportManager.c_Name;}
        }
          
        public bool NeedReconfiguration
        {
            // DNS-derived properties are delegated to _stsSettings on every access, so their
            // values follow any Reset done by Reload.
            get { return _stsSettings.NeedReconfiguration; }
        }

        /// <summary>
        /// Признак игнорирования CRL. Такая ситуация возможна, только
        /// когда в окружении клиента отсутсвует доступ к серверу
        /// отзыва сертификатов. (в идеале такого быть не должно).
        /// </summary>
        public bool DisableCrlValidation
        {
            get
            {
                return _stsSettings.IsDisableCrlValidation();
            }
        }


        /// <summary>
        /// Признак использования SecurityContext.
        /// </summary>
        public bool EstablishSecurityContext
        {
            get
            {
                return _stsSettings.IsEstablishSecurityContext();
            }
        }

        /// <summary>
        /// Признак использования устаревшей точки подключения к серверу.
        /// </summary>
        public bool UseLegacyEndpoint
        {
            get
            {
                return _stsSettings.IsUseLegacyEndpoint();
            }
        }

        /// <summary>
        /// Тип безопастности
        /// </summary>
        public Common.SecurityProtocolType SecurityProtocol
        {
            get
            {
                return _stsSettings.SecurityProtocol;   
            }
        }

        /// <summary>
        /// Признак использования DNS запроса определения поставщика аутентификации СТС.
        /// </summary>
        public bool UseDNSSearch
        {
            get
            {
                return  _stsSettings.IsUseDnsSearch();
            }
        }

        /// <summary>
        /// Задержка отправки сообщения с ошибкой клиента.
        /// </summary>
        public int DelayMessageTime
        {
            get
            {
                try
                {
                    // AppSettings is read and parsed on every access with nothing cached. A
                    // missing or non-numeric value makes int.Parse throw, which is logged and
                    // gives the default of 20.
                    string value = System.Configuration.ConfigurationManager.AppSettings["DelayMessageTime"];
                    m_DelayMessageTime = int.Parse(value);
                    return m_DelayMessageTime;
                }
                catch (Exception e)
                {

                    Logger.Error(String.Format("Error read config parameter {0}", "DelayMessageTime"), e);
                    return cDelayMessageTime;
                }
            }
        }

        /// <summary>
        /// Признак необходимости использования аутентификации не для домена.
        /// </summary>       
        public bool ForceNonDomainAuthentication
        {
            get
            {
                // Unlike the other properties, this one is read once and cached until the object
                // is recreated; Reload does not clear it.
                if (!m_ForceNonDomainAuthentication.HasValue)
                {
                    try
                    {
                        bool value = false;
                        // TryParse leaves value false for an empty, missing or unparseable entry,
                        // and the "as string" cast turns a non-string entry into null, which also
                        // gives false.
                        bool.TryParse(m_ConfigManager[Name, "ForceNonDomainAuthentication", string.Empty] as string, out value);
                        m_ForceNonDomainAuthentication = value;
                    }
                    catch (Exception)
                    {
                        m_ForceNonDomainAuthentication = false;
                    }
                }
                return m_ForceNonDomainAuthentication.Value;
            }
        }

        /// <summary>
        /// Url адрес сервера          
        /// </summary>
        public string ServerUrl
        {
            get
            {
                return _stsSettings.GetBaseClientManagerUrl();
            }
        }

        /// <summary>
        /// Url адресс сброкера СТС.
        /// </summary>
        public string StsAddress
        {
            get
            {
                return _stsSettings.GetStsUrl();
            }
        }
        /// <summary>
        /// Url адрес федерации.
        /// </summary>
        public string ServerAddress
        {
            get
            {
                return _stsSettings.GetClientManagerFederationUrl();
            }
        }   

        /// <summary>
        /// Уникальный идентификатор сервера (GUID)
        /// </summary>
        public string ServerId
        {
            get
            {
                // Gives null when the stored value is not a string, and an empty string when
                // nothing is stored.
                return m_ConfigManager[Name, "ServerId", string.Empty] as string;

            }
            set
            {
                // Writes straight back to the configuration manager, so the identifier is kept
                // past this object's lifetime.
                m_ConfigManager[Name, "ServerId"] = value;
            }
        }
        #endregion // ITransportManagerConfig Members

        #region IComponentConfig Members

        public void Reload()
        {
            // Only the cached DNS/settings state is cleared; the ForceNonDomainAuthentication
            // cache stays as it is.
            if (_stsSettings != null)
            {
                _stsSettings.Reset();
            }
        }

        #endregion // IComponentConfig Members
    }
}
