/*
 * Links a profile id to an object in an account system and keeps an optional filter as an XML
 * string. Filters converts that string to and from a FiltersCollection, and Wrap makes a detached
 * copy.
 */
using System;
using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Admin.Interfaces.Entities.Linq;
using MelmeLin.Admin.Interfaces.Filters;
using MelmeLin.Common.Interfaces;

namespace MelmeLin.Admin.Interfaces.Entities
{
    public class ProfileContainer : IAuditableEntity, IWrapping<ProfileContainer>
    {
        public int Id { get; set; }

        public int AccountSystemId { get; set; }
        public string ObjectId { get; set; }
        public int ProfileId { get; set; }
        public DateTime? CreatedDate { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public DateTime? DeletedDate { get; set; }

        public string Filter { get; set; }
        /// <summary>
        /// Each read parses Filter anew, so changes to a returned collection persist only when the
        /// collection is assigned back. Assigning null stores a null Filter.
        /// </summary>
        [IgnoreDataMember]
        public FiltersCollection Filters
        {
            get { return FiltersCollection.FromString(Filter); }
            set { Filter = value == null ? null : value.ToXmlString(); }
        }

        protected bool m_Wrapped;
        #region Implementation of IWrapping<ProfileContainer>
        /// <summary>
        /// An already wrapped instance is returned as it is. A copy gets the scalar fields, while
        /// AccountSystem and ProfileId1 stay null.
        /// </summary>
        public ProfileContainer Wrap()
        {
            if (m_Wrapped)
                return this;

            ProfileContainer wrapped = new ProfileContainer
            {
                m_Wrapped = true,
                AccountSystemId = AccountSystemId,
                ProfileId = ProfileId,
                Id = Id,
                Filter = Filter,
                CreatedDate = CreatedDate,
                ModifiedDate = ModifiedDate,
                DeletedDate = DeletedDate,
                ObjectId = ObjectId 
            };
            return wrapped;
        }
        #endregion

        public virtual AccountSystem AccountSystem { get; set; }

        public virtual ProfileId ProfileId1 { get; set; }
    }
}
