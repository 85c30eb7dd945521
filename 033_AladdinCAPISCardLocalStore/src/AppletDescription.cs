/*
 * Describes a single applet that serves as its own description, with its identity, provider list
 * and display name drawn from configuration. The constructor casts the environment to
 * ITokenEnvironment and uses the fixed Id as the key for two configuration lookups. Every other
 * member returns a fixed, empty or null result, so the applet offers no providers, services or
 * response generator and reports no environment issues.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Aladdin.CAPI.Environment;

namespace Aladdin.CAPI.SCard.LocalStore
{
    class AppletDescription : IApplet, IAppletDescription
    {
        protected readonly ConfigTokenApplet mConfigTokenApplet;
        protected readonly IEnvironment mEnvironment;
        /// <summary>
        /// The empty array is replaced in the constructor by the configured list.
        /// </summary>
        protected string[] mProvidersSupported = new string[0];

        public AppletDescription(IEnvironment environment)
        {
            // get supported applet's providers from corresponding section in configuration
            mProvidersSupported = ((ITokenEnvironment)environment).GetSupportedProvidersForApplet(Id);

            // get configuration for the applet from corresponding section in configuration
            mConfigTokenApplet = ((ITokenEnvironment)environment).GetAppletConfig(Id);
            mEnvironment = environment;
        }

        #region IApplet Members

        public IAppletDescription Description
        {
            // The applet and its description are the same object.
            get { return this; }
        }

        #endregion

        #region IAppletDescription Members

        public Guid Id
        {
            // Every instance reports this same Id, which the constructor uses as the configuration
            // key.
            get { return Guid.Parse("1245AAFB-1859-56A1-34D9-1D7D77AAAEEA"); }
        }

        public Type ResponseGenerator
        {
            get { return null; }
        }

        public IProvider[] AvailableProviders
        {
            get {
                List<IProvider> availableProviders = new List<IProvider>();
                return availableProviders.ToArray();
            }
        }

        public string[] SupportedProviders
        {
            get
            {
                return this.mProvidersSupported;
            }
        }

        public IAppletServiceDescription[] AvailableServices
        {
            get
            {
                return new IAppletServiceDescription[] { };
            }
        }

        /// <summary>
        /// Zero means no minimum free memory is required.
        /// </summary>
        public UInt32 MinOperationAllowebleMemorySpace
        {
            get { return 0; }
        }

        #endregion


        public IEnumerable<EnviromentIssue> checkEnviroment()
        {
            return new EnviromentIssue[] { };
        }


        /// <summary>
        /// The culture argument is ignored, so every culture gets the same configured name.
        /// </summary>
        public string DisplayName(CultureInfo culture)
        {
            return mConfigTokenApplet.DisplayName;
        }


        public IAppletService GetAppletService(Type serviceType)
        {
            return null;
        }

        public FormatParams GetFormatParams()
        {
            return new EmptyFormatParams();
        }


        internal class EmptyFormatParams : FormatParams
        {
            public EmptyFormatParams()
            {
            }
        }
    }
}
