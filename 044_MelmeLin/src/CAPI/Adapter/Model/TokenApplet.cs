/*
 * Mutable record of one applet's state on a token. It covers identity, label, serial and version,
 * and memory figures. It also holds lock flags and try counters for user, biometric and admin
 * authentication, fingerprint settings, and PIN statuses and policies. Nullable members keep
 * "never filled in" (null) apart from a real false or zero. Applets built from the stub config get
 * only their identity, capabilities, label, serial, version, memory and initialized flag; every
 * other member keeps its default.
 */
using MelmeLin.Common.Bio;
using MelmeLin.Common.Tokens;
using System;

namespace MelmeLin.CAPI.Adapter.Model
{
    internal class TokenApplet : ITokenAppletExt
    {
        public TokenApplet()
        {
        }

        public string AppletId
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }

        public string DisplayName
        {
            get;
            set;
        }

        public Boolean IsInitialized
        {
            get;
            set;
        }

        public String Label
        {
            get;
            set;
        }

        public String SerialNumber
        {
            get;
            set;
        }

        public String Version
        {
            get;
            set;
        }

        public UInt32 MemoryTotal
        {
            get;
            set;
        }

        public UInt32 MemoryFree
        {
            get;
            set;
        }

        public Capability Capabilities
        {
            get;
            set;
        }

        /// <summary>
        /// Three-state like the other Boolean? flags here: null when nothing assigned it, otherwise
        /// an explicit true or false.
        /// </summary>
        public Boolean? UserIsLocked
        {
            get;
            set;
        }

        public Boolean? UserBioIsLocked
        {
            get;
            set;
        }

        public Boolean? AdminIsLocked
        {
            get;
            set;
        }

        /// <summary>
        /// Current and maximum counts come in pairs for each authenticator (user, biometric,
        /// admin), and each side stays null until assigned on its own.
        /// </summary>
        public UInt32? UserTrysCurrent
        {
            get;
            set;
        }

        public UInt32? UserTrysMax
        {
            get;
            set;
        }

        public UInt32? UserBioTrysCurrent
        {
            get;
            set;
        }

        public UInt32? UserBioTrysMax
        {
            get;
            set;
        }

        public UInt32? AdminTrysCurrent
        {
            get;
            set;
        }

        public UInt32? AdminTrysMax
        {
            get;
            set;
        }

        public int? MaxFingers
        {
            get;
            set;
        }

        public int? ImageQuality
        {
            get;
            set;
        }

        public FarLevel? FarLevel
        {
            get;
            set;
        }

        public Int32? EnrolledFingers
        {
            get;
            set;
        }

        public Boolean? IsEnforcedPinChange
        {
            get;
            set;
        }

        /// <summary>
        /// Non-nullable enum, so it holds the enum's zero value when never set, unlike the nullable
        /// members around it.
        /// </summary>
        public AuthFactorType AuthFactorType
        {
            get;
            set;
        }

        /// <summary>
        /// The status and policy types have internal constructors, so only this assembly can create
        /// them. These properties stay null until assigned.
        /// </summary>
        public AuthenticatorStatus UserPinStatus
        {
            get;
            set;
        }

        public AuthenticatorStatus DsPinStatus
        {
            get;
            set;
        }

        public AuthenticatorStatus PukStatus
        {
            get;
            set;
        }

        public AuthenticatorPolicy UserPinPolicy
        {
            get;
            set;
        }
        public AuthenticatorPolicy DsPinPolicy
        {
            get;
            set;
        }
    }
}
