/*
 * Moves PIN statuses and policies in two steps. TokenApplet's constructor calls the internal
 * GetInternal* methods, which read them from a source applet that implements ITokenAppletExt and
 * wrap each in a new AuthenticatorStatus or AuthenticatorPolicy. The TokenApplet stores the
 * results, and the public Get* methods later return those stored objects. Any applet of another
 * type yields null at either step.
 */
using MelmeLin.Common.Tokens;
using MelmeLin.CAPI.Adapter.Model;

// ReSharper disable CheckNamespace

namespace MelmeLin.CryptoCore.Model
{
    public static class TokenAppletExtention
    {
        /// <summary>
        /// Only a TokenApplet is read. Any other ITokenApplet gets null, even one that carries its
        /// own status. The stored object is returned as is, so callers share it with the applet.
        /// </summary>
        public static AuthenticatorStatus GetUserPinStatus(this ITokenApplet tokenApplet)
        {
            var applet = tokenApplet as TokenApplet;

            if (null != applet && null != applet.UserPinStatus)
                return applet.UserPinStatus;

            return null;
        }

        /// <summary>
        /// Same rule as GetUserPinStatus, applied to the DS-PIN status.
        /// </summary>
        public static AuthenticatorStatus GetDsPinStatus(this ITokenApplet tokenApplet)
        {
            var applet = tokenApplet as TokenApplet;

            if (null != applet && null != applet.DsPinStatus)
                return applet.DsPinStatus;

            return null;
        }

        public static AuthenticatorStatus GetPukStatus(this ITokenApplet tokenApplet)
        {
            var applet = tokenApplet as TokenApplet;

            if (null != applet && null != applet.PukStatus)
                return applet.PukStatus;

            return null;
        }

        /// <summary>
        /// Policy getters follow the same rule: null unless the applet is a TokenApplet holding a
        /// policy.
        /// </summary>
        public static AuthenticatorPolicy GetUserPinPolicy(this ITokenApplet tokenApplet)
        {
            var applet = tokenApplet as TokenApplet;

            if (null != applet && null != applet.UserPinPolicy)
                return applet.UserPinPolicy;
            return null;
        }

        public static AuthenticatorPolicy GetDsPinPolicy(this ITokenApplet tokenApplet)
        {
            var applet = tokenApplet as TokenApplet;

            if (null != applet && null != applet.DsPinPolicy)
                return applet.DsPinPolicy;
            return null;
        }

        /// <summary>
        /// Builds a new AuthenticatorStatus from the source's user PIN status. It returns null when
        /// the source is not ITokenAppletExt or has no such status, so the TokenApplet property
        /// stays null too.
        /// </summary>
        internal static AuthenticatorStatus GetInternalUserPinStatus(this ITokenApplet tokenApplet)
        {
            var tokenAppletExt = tokenApplet as ITokenAppletExt;

            if (null != tokenAppletExt && null != tokenAppletExt.UserPinStatus)
                return new AuthenticatorStatus(tokenAppletExt.UserPinStatus);

            return null;
        }

        internal static AuthenticatorStatus GetInternalDsPinStatus(this ITokenApplet tokenApplet)
        {
            var tokenAppletExt = tokenApplet as ITokenAppletExt;

            if (null != tokenAppletExt && null != tokenAppletExt.DsPinStatus)
                return new AuthenticatorStatus(tokenAppletExt.DsPinStatus);

            return null;
        }

        internal static AuthenticatorStatus GetInternalPukStatus(this ITokenApplet tokenApplet)
        {
            var tokenAppletExt = tokenApplet as ITokenAppletExt;

            if (null != tokenAppletExt && null != tokenAppletExt.PukStatus)
                return new AuthenticatorStatus(tokenAppletExt.PukStatus);

            return null;
        }

        /// <summary>
        /// Policy counterpart of the status builders. A new AuthenticatorPolicy is made only when
        /// the source applet supplies one.
        /// </summary>
        internal static AuthenticatorPolicy GetInternalUserPinPolicy(this ITokenApplet tokenApplet)
        {
            var tokenAppletExt = tokenApplet as ITokenAppletExt;

            if (null != tokenAppletExt && null != tokenAppletExt.UserPinPolicy)
                return new AuthenticatorPolicy(tokenAppletExt.UserPinPolicy);
            return null;
        }

        internal static AuthenticatorPolicy GetInternalDsPinPolicy(this ITokenApplet tokenApplet)
        {
            var tokenAppletExt = tokenApplet as ITokenAppletExt;

            if (null != tokenAppletExt && null != tokenAppletExt.DsPinPolicy)
                return new AuthenticatorPolicy(tokenAppletExt.DsPinPolicy);
            return null;
        }
    }
}
