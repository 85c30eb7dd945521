/*
 * Links an account, identified by AccountTypeId and AccountId, to a global group. Wrap returns an
 * unlinked copy.
 */
using MelmeLin.Common.Interfaces;

namespace MelmeLin.Admin.Interfaces.Entities
{
    public class GlobalGroupAccount : IWrapping<GlobalGroupAccount>
    {
        protected bool m_Wrapped = false;
        public int GlobalGroupId
        {
            get;
            set;
        }

        public int AccountTypeId
        {
            get;
            set;
        }

        public int AccountId
        {
            get;
            set;
        }

        public virtual GlobalGroup GlobalGroup
        {
            get;
            set;
        }

        public GlobalGroupAccount Wrap()
        {
            if (m_Wrapped)
                return this;
            
            // The copy keeps the three ids but sets GlobalGroup to null, so it holds no reference
            // back to the group. A copy returns itself when wrapped again.
            return new GlobalGroupAccount
            {
                m_Wrapped = true, 
                AccountId = AccountId,
                AccountTypeId = AccountTypeId,
                GlobalGroupId = GlobalGroupId,
                GlobalGroup = null
            };
        }

    }
}
