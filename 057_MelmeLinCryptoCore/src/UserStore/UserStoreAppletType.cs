/*
 * Describes the user-store applet as a fixed set of values behind IAppletType, exposed through a
 * single shared Instance.
 */
using MelmeLin.Common.Tokens;
using MelmeLin.Common.Localization;
using System;

namespace MelmeLin.CryptoCore.UserStore
{
    public class UserStoreAppletType : IAppletType
    {
        public static readonly UserStoreAppletType Instance = new UserStoreAppletType();

        /// <summary>
        /// UserStoreTokenModel.Applets lists this same Id string, so the two must be changed
        /// together.
        /// </summary>
        public string Id { get { return "1245AAFB-1859-56A1-34D9-1D7D77AAAEEA"; } }
        public string Name { get { return "UserStore"; } }
        public string DisplayName { get { return Messages.Applet_UserStore; } }
        public string[] EnvironmentIssues { get { return null; } }
        /// <summary>
        /// Returns a new empty array on every call rather than null.
        /// </summary>
        public IAppletInitParam[] InitParams { get { return new IAppletInitParam[0]; } }
        public Capability Capabilities {get { return Capability.None; }}
        public IProvider[] AvailableProviders { get { throw new NotImplementedException(); } }
    }
}
