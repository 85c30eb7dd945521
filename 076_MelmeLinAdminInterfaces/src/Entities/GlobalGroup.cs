/*
 * Represents a named global group with its accounts, roles and audit data, plus a list of sort
 * columns for lists of groups. Wrap returns a shallow copy marked as wrapped, and ObjectId exposes
 * the integer Id as a string.
 */
using System.Collections.Generic;
using MelmeLin.Common.Interfaces;
using MelmeLin.Common.SmartList;
using MelmeLin.Admin.Interfaces.Localization;

namespace MelmeLin.Admin.Interfaces.Entities
{
    public class GlobalGroup : IAuditableEntity, IWrapping<GlobalGroup>
    {
        protected bool m_Wrapped = false;

        public GlobalGroup()
        {
            GlobalGroupAccounts = new HashSet<GlobalGroupAccount>();
            GlobalGroupRoles = new HashSet<GlobalGroupRole>();
        }

        public int Id
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }

        public string Description
        {
            get;
            set;
        }

        public virtual ICollection<GlobalGroupAccount> GlobalGroupAccounts
        {
            get;
            set;
        }

        public virtual ICollection<GlobalGroupRole> GlobalGroupRoles
        {
            get;
            set;
        }

        public System.DateTime? CreatedDate
        {
            get;
            set;
        }

        public System.DateTime? ModifiedDate
        {
            get;
            set;
        }

        public System.DateTime? DeletedDate
        {
            get;
            set;
        }

        public byte[] Version
        {
            get;
            set;
        }

        public GlobalGroup Wrap()
        {
            if (m_Wrapped)
                return this;

            // The copy keeps Id, Name, Description, CreatedDate and ModifiedDate. DeletedDate and
            // Version stay null, GlobalGroupAccounts is set to null, and GlobalGroupRoles keeps
            // the empty set from the constructor. Wrapping a copy again returns that same copy.
            return new GlobalGroup
            {
                m_Wrapped = true, 
                Id = Id,
                Name = Name,
                Description = Description,
                GlobalGroupAccounts = null,
                CreatedDate = CreatedDate,
                ModifiedDate = ModifiedDate,
            };
        }

    	/// <summary>
    	/// For Id 42 this yields "42". It is computed on each read, so it follows any later change
    	/// to Id.
    	/// </summary>
    	public string ObjectId
    	{
    		get { return Id.ToString(); }
    	}

		/// <summary>
		/// Name is the default sort and shows first; Description shows second.
		/// </summary>
		public static readonly SortPropertyInfo[] SortParameters = new[] { 
			new SortPropertyInfo("Name", "Name", Messages.I_EAP_COMMON_NAME, typeof(string)) {VisibleIndex = 1, DefaultSort = true},
            new SortPropertyInfo("Description", "Description", Messages.I_EAP_COMMON_DESCRIPTION, typeof(string)) {VisibleIndex = 2}
		};

    }
}
