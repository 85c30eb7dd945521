using MelmeLin.Common.Tokens;

namespace MelmeLin.CAPI.Adapter.LocalStore
{
    /// <summary>
    /// Static description of the emulated local-store token model. Every member returns a fixed
    /// value.
    /// </summary>
    class LocalStoreModel : ITokenModel
    {
        #region Constants

        public static readonly string cModelName = "LocalStore";
        public static readonly string cModelId   = "02336F55-12B6-AAC1-FE09-1253E57223B9";

        #endregion

        #region Constructors
        public LocalStoreModel()
        {
        }
        #endregion

        #region Attributes

        public string Id       { get { return cModelId;    } }
        public string Name     { get { return cModelName;    } }
        public string FriendlyName { get { return cModelName;} }
        public string CaseType { get { return "SCard"; } }
        public TokenType TokenType { get { return TokenType.Virtual; } }
        /// <summary>
        /// 33554432 bytes is 32 MiB (32 × 1024 × 1024).
        /// </summary>
        public uint Memory { get { return 33554432; } }
        public string Color { get { return "Green"; } }
        /// <summary>
        /// Lists the applet id, which must match LocalStoreApplet.cAppletId for the applet to be
        /// found.
        /// </summary>
        public string[] Applets { get { return new string[] { LocalStoreApplet.cAppletId }; } }
        public TokenFeature AdditionalFeatures { get { return TokenFeature.None; } }
        public string VisualID { get { return string.Empty; } }
        #endregion
    }
}
