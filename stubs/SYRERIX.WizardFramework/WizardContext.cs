// Stand-in for SYRERIX.WizardFramework.WizardContext (SYRERIX framework, not in the tree): the data a
// wizard's pages share; derived contexts add typed members, and named objects are kept by key.
using System.Collections.Generic;

namespace SYRERIX.WizardFramework
{
    public class WizardContext
    {
        private readonly Dictionary<string, object> m_Items = new Dictionary<string, object>();

        /// <summary>The object stored under the key, or null.</summary>
        public object this[string key]
        {
            get
            {
                object value;
                return m_Items.TryGetValue(key, out value) ? value : null;
            }
            set { m_Items[key] = value; }
        }
    }
}
