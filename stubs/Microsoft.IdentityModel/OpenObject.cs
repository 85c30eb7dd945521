// Stand-in for WIF 3.5 Microsoft.IdentityModel.OpenObject: an object that carries extra
// named properties (the base of the WS-Trust messages).
using System.Collections.Generic;

namespace Microsoft.IdentityModel
{
    public abstract class OpenObject
    {
        private readonly Dictionary<string, object> m_Properties = new Dictionary<string, object>();

        /// <summary>Extra elements of the message, by element name.</summary>
        public Dictionary<string, object> Properties
        {
            get { return m_Properties; }
        }
    }
}
