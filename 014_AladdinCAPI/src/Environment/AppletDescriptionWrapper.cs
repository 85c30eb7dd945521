/*
 * Forwards every applet-description query to a wrapped description, except the list of available
 * providers, which it asks the environment to compute for that description. Callers therefore see
 * the inner description's data, with provider availability decided by the environment.
 */
using System;
using System.Security;

namespace Aladdin.CAPI.Environment
{
    class AppletDescriptionWrapper : IAppletDescription
    {
        private IEnvironment environment;
        private IAppletDescription description;

        /// <summary>
        /// Neither argument is checked here, so a null shows up only when a member is read.
        /// </summary>
        public AppletDescriptionWrapper(IEnvironment environment, IAppletDescription description)
        {
            this.environment = environment; this.description = description;
        }

        public virtual Guid Id { get { return description.Id; } }

        public virtual string DisplayName(System.Globalization.CultureInfo culture) { return description.DisplayName(culture); }

        public virtual Type ResponseGenerator { get { return description.ResponseGenerator; } }

        public virtual FormatParams GetFormatParams()
        {
            return description.GetFormatParams();
        }

        public virtual System.Collections.Generic.IEnumerable<EnviromentIssue> checkEnviroment()
        {
            return description.checkEnviroment();
        }

        /// <summary>
        /// Computed afresh on each read, not cached, and passes the inner description rather than
        /// this wrapper to the environment.
        /// </summary>
        public virtual IProvider[] AvailableProviders { get { return environment.GetAvailableProviders(description); } }

        public virtual string[] SupportedProviders { get { return description.SupportedProviders; } }

        public virtual IAppletServiceDescription[] AvailableServices { get { return description.AvailableServices; } }

        public virtual UInt32 MinOperationAllowebleMemorySpace { get { return description.MinOperationAllowebleMemorySpace; } }
    }
}
