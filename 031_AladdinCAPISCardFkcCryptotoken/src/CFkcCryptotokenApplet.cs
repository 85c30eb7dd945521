using System;
using System.Globalization;
using System.Collections.Generic;
using Aladdin.CAPI.Environment;
using Aladdin.CAPI.SCard;
using Aladdin.CAPI.SCard.Apdu;
using Aladdin.Logging;

namespace Aladdin.CAPI.SCard.FkcCryptotoken
{
    /// <summary>
    /// Апплет FkcCryptotoken.
    /// </summary>
    public class CFkcCryptotokenApplet : IApplet, IAppletDescription
    {
        /// <summary>
        /// Добавленные logger для трассировки.
        /// </summary>
        log4net.ILog m_log = log4net.LogManager.GetLogger("ServicesLogging");

        /// <summary>
        /// Список как минимум провайдеров работающих с данным апплетом.
        /// </summary>
        String[] m_providers_supported = new string[] {};

        /// <summary>
        /// Сессия апплета.
        /// </summary>
        IReaderSession m_reader_session;

        /// <summary>
        /// Конфигурация апплета.
        /// </summary>
        ConfigTokenApplet m_config_token_applet;

        /// <summary>
        /// Stored so that the format service receives the same environment the applet was built
        /// with.
        /// </summary>
        IEnvironment m_env;

        /// <summary>
        /// Конструктор апплета.
        /// </summary>
        /// <param name="environment">Окружение.</param>
        [PublicAspect]
        public CFkcCryptotokenApplet(IEnvironment environment)
        {
            // Список как минимум провайдеров работающих с данным апплетом.
            m_providers_supported = ((ITokenEnvironment)environment).GetSupportedProvidersForApplet(this.Id);

            // Конфигурация апплета.
            m_config_token_applet = ((ITokenEnvironment)environment).Applets[Id];

            
            // Both lookups above are keyed by Id, which is a fixed GUID, so they work before any
            // reader session is assigned.
            m_env = environment;
        }

        /// <summary>
        /// Конструктор апплета.
        /// </summary>
        /// <param name="environment">Окружение.</param>
        /// <param name="reader_session">Сессия апплета.</param>
        [PublicAspect]
        public CFkcCryptotokenApplet(IEnvironment environment, IReaderSession reader_session):
            this(environment)
        {
            // The chained constructor runs first, so the providers and configuration are always
            // loaded before the session is set.
            m_reader_session = reader_session;
        }

        /// <summary>
        /// Описание апплета внешним консьюмерам.
        /// </summary>
        public IAppletDescription Description
        {
            get
            {
                // The applet serves as its own description, so callers get this same instance
                // back.
                return this;
            }
        }

        /// <summary>
        /// Возвращает необходимый сервис.
        /// </summary>
        /// <param name="service_type">Тип сервиса.</param>
        /// <returns>Сервис.</returns>
        [PublicAspect]
        public IAppletService GetAppletService(Type service_type)
        {
            // Stays null for any service type other than the two handled below, so callers must
            // check the result.
            IAppletService service = null;

            if (typeof(IAppletInfo) == service_type)
            {
                // Each request builds a new APDU wrapper over the stored session, and nothing is
                // cached between calls.
                m_log.Debug("IAppletInfo requested");

                // Формирует объект
                service = new CApduAppletInfo(new CFkcApduApplet(m_reader_session));
            }
            else if (typeof(IAppletFormat) == service_type)
            {
                // The format service takes this applet as well as the session and environment.
                m_log.Debug("IAppletFormat requested");

                // Формирует объект
                service = new CFkcCryptotokenFormat(this, m_reader_session, m_env);
            }

            return service;
        }

        /// <summary>
        /// Идентификатор апплета.
        /// </summary>
        public Guid Id
        {
            get
            {
                // A new Guid is parsed on every read, but it always has the same value, and the
                // configuration lookup depends on it.
                return new Guid("40BAE017-D859-43AA-95D9-8D7D77A03EEF");
            }
        }

        /// <summary>
        /// Возвращает информацию о названии Апплета.
        /// </summary>
        /// <param name="culture">Культура.</param>
        /// <returns>Название.</returns>
        public String DisplayName(CultureInfo culture)
        {
            // The culture argument is ignored, so every culture gets the same configured name.
            return m_config_token_applet.DisplayName;
        }

        /// <summary>
        /// Тип генератора ответа.
        /// </summary>
        public Type ResponseGenerator
        {
            get
            {
                // The applet type itself is reported as the response generator.
                return this.GetType();
            }
        }

        /// <summary>
        /// Тип формата 
        /// </summary>
        /// <returns>Формат</returns>
        public FormatParams GetFormatParams()
        {
            return new CFkcCryptotokenFormatParams();
        }

        /// <summary>
        /// Проверяет окружение на предмет, запрещающих работу апплета,
        /// например, не поддерживаемой версии КриптоПро CSP, или при работе
        /// апплета через PCSC Lite, отсутствия необходимого стандартного драйвера.
        /// </summary>
        /// <returns>окружение</returns>
        [PublicAspect]
        public IEnumerable<EnviromentIssue> checkEnviroment()
        {
            // Always an empty list, so no environment issue is ever reported for this applet.
            return new List<EnviromentIssue>();
        }

        /// <summary>
        /// Провайдеры доступные из данного апплета.
        /// </summary>
        public IProvider[] AvailableProviders
        {
            get
            {
                // Always null, so callers must not iterate this without checking for null.
                return null;
            }
        }

        /// <summary>
        /// Массив имён SCardApplet'ов работающих с данным апплетом.
        /// </summary>
        public String[] SupportedProviders
        {
            get
            {
                // Returns the stored array itself, so a caller that changes its elements also
                // changes what this applet reports.
                return m_providers_supported;
            }
        }

        /// <summary>
        /// Проверяемый список доступных сервисов.
        /// </summary>
        public IAppletServiceDescription[] AvailableServices
        {
            get
            {
                // This list names the information service as CFkcApduInfoApp, while
                // GetAppletService builds CApduAppletInfo.
                return CAppletServiceCreator.CreateAvailables
                (
                    new Type[]
                    { 
                        typeof(CFkcCryptotokenFormat),
                        typeof(CFkcApduInfoApp)
                    }
                );
            }
        }

        /// <summary>
        /// Минимально допустимый объем доступной памяти для выполнения операций с апплетом по умолчанию.
        /// </summary>
        [PublicAspect]
        public virtual uint MinOperationAllowebleMemorySpace
        {
            get
            {
                // Throws if the configuration has no "MinOperationAllowebleMemorySpace" limit;
                // subclasses may override this value.
                return m_config_token_applet.Limits["MinOperationAllowebleMemorySpace"].Value;
            }
        }   
    }

}
