using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

using Aladdin.CAPI.Environment;
using Aladdin.CAPI.SCard.ApduServices;
using Aladdin.CAPI.SCard.PCSC;

namespace Aladdin.CAPI.SCard.PKCS11
{
    /// <summary>
    /// Базовый класс апплетов jaCarta, обслуживаемых модулем jcPKCS11: настройки апплета берутся
    /// из окружения токенов, слот апплета - из кэша слотов модуля.
    /// </summary>
    public abstract class JcApplet : IApplet, IAppletDescription
    {
        protected readonly log4net.ILog m_Logger = log4net.LogManager.GetLogger("ServicesLogging");

        protected readonly IEnvironment m_Environment;
        protected readonly ConfigTokenApplet m_ConfigTokenApplet;
        protected readonly IReaderSession m_ReaderSession;
        protected string[] m_ProvidersSupported;
        private readonly JcAppletEnum m_AppletType;

        // апплет без считывателя (описание апплета)
        protected JcApplet(IEnvironment environment)
        {
            m_Environment = environment;
            m_ConfigTokenApplet = ((ITokenEnvironment)environment).GetAppletConfig(Id);
            m_ProvidersSupported = ((ITokenEnvironment)environment).GetSupportedProvidersForApplet(Id);
        }

        // апплет смарт-карты считывателя
        protected JcApplet(IEnvironment environment, IReaderSession readerSession, JcAppletEnum appletType)
            : this(environment)
        {
            m_ReaderSession = readerSession; m_AppletType = appletType;
        }

        /// <summary>
        /// Слот апплета на смарт-карте считывателя.
        /// </summary>
        protected uint Slot
        {
            get { using (JcModule module = new JcModule()) return module.FindModelSlot(m_ReaderSession.Reader.Name, m_AppletType); }
        }

        /// <summary>
        /// Смарт-карта платформы JaCarta-3: считыватель сообщает расширенные свойства
        /// (JC_GetReaderPropertiesEx).
        /// </summary>
        protected bool isJacarta3()
        {
            try { using (JcModule module = new JcModule()) module.GetReaderPropertiesEx(m_ReaderSession.Reader.Name); return true; }
            catch (Exception ex) { m_Logger.Debug("JC_GetReaderPropertiesEx", ex); return false; }
        }

        public virtual IAppletDescription Description { get { return this; } }

        public abstract Guid Id { get; }
        public abstract string DisplayName(CultureInfo culture);
        public virtual Type ResponseGenerator { get { throw new NotSupportedException(); } }
        public abstract FormatParams GetFormatParams();
        public abstract IEnumerable<EnviromentIssue> checkEnviroment();
        public virtual IProvider[] AvailableProviders { get { return null; } }
        public virtual string[] SupportedProviders
        {
            get { return ((ITokenEnvironment)m_Environment).GetSupportedProvidersForApplet(Id); }
        }
        public abstract IAppletServiceDescription[] AvailableServices { get; }
        public virtual uint MinOperationAllowebleMemorySpace
        {
            get { return m_ConfigTokenApplet.Limits["MinOperationAllowebleMemorySpace"].Value; }
        }

        /// <summary>
        /// Создает сервис апплета: из доступных сервисов берется тип, реализующий запрошенный
        /// интерфейс, и его конструктор, параметры которого есть у апплета (сессия считывателя,
        /// имя считывателя и слот, канал APDU-команд, апплет, его настройки и окружение); null,
        /// если такого сервиса нет.
        /// </summary>
        public virtual IAppletService GetAppletService(Type serviceType)
        {
            foreach (IAppletServiceDescription description in AvailableServices)
            {
                if (!serviceType.IsAssignableFrom(description.ServiceType)) continue;

                foreach (ConstructorInfo ctor in description.ServiceType.GetConstructors().OrderByDescending(c => c.GetParameters().Length))
                {
                    object[] args = ctor.GetParameters().Select(p => Argument(p.ParameterType)).ToArray();

                    if (args.All(arg => arg != null)) return (IAppletService)ctor.Invoke(args);
                }
            }
            return null;
        }

        // значение параметра конструктора сервиса (null, если его нет у апплета)
        private object Argument(Type type)
        {
            if (m_ReaderSession != null && type.IsInstanceOfType(m_ReaderSession)) return m_ReaderSession;
            if (type == typeof(string) && m_ReaderSession != null) return m_ReaderSession.Reader.Name;
            if (type == typeof(uint) && m_ReaderSession != null) return Slot;
            if (type == typeof(CardSenderHolder) && m_ReaderSession != null) return new CardSenderHolder(m_ReaderSession);
            if (type.IsInstanceOfType(this)) return this;
            if (type == typeof(ConfigTokenApplet)) return m_ConfigTokenApplet;
            if (type.IsInstanceOfType(m_Environment)) return m_Environment;
            return null;
        }
    }
}
