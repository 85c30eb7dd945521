/*
 * Describes the user-store token model as constant values behind ITokenModel, exposed through a
 * single shared Instance.
 */
using MelmeLin.Common.Tokens;
using MelmeLin.Common.Localization;

namespace MelmeLin.CryptoCore.UserStore
{
    public class UserStoreTokenModel : ITokenModel
    {
        public static readonly UserStoreTokenModel Instance = new UserStoreTokenModel();

        public string Id { get { return "02336F55-12B6-AAC1-FE09-1253E57223B9"; } }
        public string Name { get { return "User store"; } }
        public string FriendlyName { get { return "User store"; } }
        public string CaseType { get { return "Register"; } }
        public TokenType TokenType { get { return TokenType.UserStore; } }
        public uint Memory { get { return 0; } }
        public string Color { get { return "Green"; } }
        /// <summary>
        /// Contains the Id of UserStoreAppletType, which ties this model to that applet. A new
        /// array is built on each call.
        /// </summary>
        public string[] Applets { get { return new string[] { "1245AAFB-1859-56A1-34D9-1D7D77AAAEEA" }; } }
        public TokenFeature AdditionalFeatures { get { return TokenFeature.None; } }
        public string VisualID { get { return null; } }
    }
}
