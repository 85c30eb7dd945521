/*
 * Holds state shared by applet implementations. On construction it asks the token environment for
 * the providers and configuration registered under the applet's Id, and keeps the environment and
 * an optional reader session for subclasses. Derived classes supply the identity, description,
 * services and environment checks. The base answers the supported providers and the memory limit
 * from the stored data.
 */
using System;
using System.Collections.Generic;
using Aladdin.CAPI.Environment;

using Aladdin.Logging;
using Aladdin.Logging.Aspect;

namespace Aladdin.CAPI.SCard.RuToken
{
    [BaseLoggingAspect]
    public abstract class CBaseRtApplet:IApplet, IAppletDescription
    {
        protected readonly log4net.ILog m_logger = log4net.LogManager.GetLogger("ServicesLogging");

        /// <summary>
        /// Starts empty, but each constructor replaces it with whatever the environment returns for
        /// this applet's Id.
        /// </summary>
        protected readonly String[] m_providers_supported = new String[] { };
        protected readonly IReaderSession m_reader_session;
        /// <summary>
        /// Not assigned here and not readonly, so derived classes set it.
        /// </summary>
        protected IAppletAuth m_auth_service;

        protected readonly ConfigTokenApplet m_config_token_applet;
        protected readonly IEnvironment m_Environment;
        public abstract Guid Id { get; }

        //IAppletDescription
        public abstract string DisplayName(System.Globalization.CultureInfo culture);
        public abstract FormatParams GetFormatParams();

        public abstract IEnumerable<EnviromentIssue> checkEnviroment();


        //IAppletDescription

        public abstract IAppletServiceDescription[] AvailableServices { get; }

        public abstract IAppletDescription Description { get; }

        public abstract IAppletService GetAppletService(Type serviceType);
        
        
        /// <summary>
        /// Leaves m_reader_session null; use the other constructor when a reader session exists.
        /// </summary>
        public CBaseRtApplet(IEnvironment environment)
        {
            // The environment must implement ITokenEnvironment, or the cast throws
            // InvalidCastException; Id comes from the derived class's override.
            m_providers_supported = ((ITokenEnvironment)environment).GetSupportedProvidersForApplet(this.Id);
            m_config_token_applet = ((ITokenEnvironment)environment).Applets[this.Id];
            m_Environment = environment;
        }

        public CBaseRtApplet(IEnvironment environment, IReaderSession reader_session)
        {
            m_reader_session = reader_session;
            m_providers_supported = ((ITokenEnvironment)environment).GetSupportedProvidersForApplet(this.Id);
            m_config_token_applet = ((ITokenEnvironment)environment).Applets[this.Id];
            m_Environment = environment;
        }

        public virtual System.Type ResponseGenerator
        {
            // Throws unless a subclass overrides it.
            get { throw new NotSupportedException(); }
        }

        public IProvider[] AvailableProviders
        {
            // Always null; it is not virtual, so subclasses cannot change it.
            get { return null; }
        }

        public string[] SupportedProviders
        {
            get { return m_providers_supported; }
        }

        /// <summary>
        /// Минимальный объем памяти, необходимый для безошибочного осуществления операции.
        /// </summary>
        public virtual uint MinOperationAllowebleMemorySpace
        {
            get 
            {
                // Read on each access from the Limits entry with this exact key, so the applet
                // config must define it.
                return m_config_token_applet.Limits["MinOperationAllowebleMemorySpace"].Value;
            }
        }


    }
}
