/*
 * Wraps an applet so that its description comes back tied to the same environment, while service
 * lookups pass straight to the inner applet.
 */
using System;
using System.Security;

using Aladdin.Logging;

using PostSharp.Aspects;

namespace Aladdin.CAPI.Environment
{
    class AppletWrapper : IApplet
    {
        private IEnvironment environment;
        private IApplet applet;

        public AppletWrapper(IEnvironment environment, IApplet applet)
        {
            this.environment = environment; this.applet = applet;
        }

        /// <summary>
        /// A new wrapper is built on every read, so two reads give distinct objects.
        /// </summary>
        public virtual IAppletDescription Description { get { return new AppletDescriptionWrapper(environment, applet.Description); } }

        public virtual IAppletService GetAppletService(Type serviceType)
        {
            return applet.GetAppletService(serviceType);
        }
    }
}
