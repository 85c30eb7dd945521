/*
 * Settable description of a token model: ids and names, case type, token type, memory size,
 * supported applet ids, color, additional features and visual id.
 */
using System;
using MelmeLin.Common.Tokens;

namespace MelmeLin.CAPI.Adapter.Model
{
    internal class TokenModel : ITokenModel
    {
        public TokenModel()
        {
        }

        public string Id { get; set; }
        public string Name { get; set; }
        public string FriendlyName { get; set; }
        public string CaseType { get; set; }
        public TokenType TokenType { get; set; }
        public UInt32 Memory { get; set; }
        public string[] Applets { get; set; }
        public string Color { get; set; }
        public TokenFeature AdditionalFeatures { get; set; }
        public string VisualID { get; set; }
    }
}
