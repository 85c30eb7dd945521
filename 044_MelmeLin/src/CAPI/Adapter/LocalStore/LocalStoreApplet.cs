using MelmeLin.Common;
using MelmeLin.Common.Bio;
using MelmeLin.Common.Tokens;

namespace MelmeLin.CAPI.Adapter.LocalStore
{
    /// <summary>
    /// Presents the local certificate store as a token applet. It has no real PIN, bio or memory
    /// state to report.
    /// </summary>
    class LocalStoreApplet : ITokenApplet
    {
        #region Constants

        public static readonly string cAppletName = "LocalStore";
        public static readonly string cAppletId   = "1245AAFB-1859-56A1-34D9-1D7D77AAAEEA";

        #endregion

        #region Constructors
        public LocalStoreApplet(string serial, string label)
        {
            SerialNumber = serial;
            Label        = label; 
        }
        #endregion

        #region Attributes

        public string AppletId { get { return cAppletId; } }
        /// <summary>
        /// The getter-only properties below are never assigned, so they always read as null or zero
        /// for this applet.
        /// </summary>
        public int? EnrolledFingers { get; }
        public FarLevel? FarLevel { get; }
        public int? ImageQuality { get; }
        public int? MaxFingers { get; }
        public uint? AdminTrysMax { get; }
        public uint? AdminTrysCurrent { get; }
        public uint? UserBioTrysMax { get; }
        public uint? UserBioTrysCurrent { get; }
        public uint? UserTrysMax { get; }
        public uint? UserTrysCurrent { get; }
        public bool? IsEnforcedPinChange { get; }
        public bool? AdminIsLocked { get; }
        public bool? UserIsLocked { get; }
        /// <summary>
        /// The store advertises only BioUiParams, so callers should not expect PIN or bio
        /// operations from it.
        /// </summary>
        public Capability Capabilities { get { return Capability.BioUiParams; } }
        public uint MemoryFree { get; }
        public uint MemoryTotal { get; }
        public string Version { get { return "1.0"; } }
        public string SerialNumber { get; private set; }
        public string Label { get; private set; }
        /// <summary>
        /// A certificate store needs no initialization step, so it always reports itself as
        /// initialized.
        /// </summary>
        public bool IsInitialized { get { return true; } }
        public string DisplayName { get { return cAppletName; } }
        public string Name { get { return cAppletName; } }
        public bool? UserBioIsLocked { get; }
        public AuthFactorType AuthFactorType { get { return AuthFactorType.Pin; } }

        #endregion
    }
}
