/*
 * Describes a profile type, with its value definitions kept both as the XML string ValuesMetadata
 * and as a parsed ProfileValueMetadata array cache. ValuesMetadataObj and ValuesMetadataXml
 * convert between the two forms. VersionClr parses the Version string, and Wrap makes a copy
 * without the Profiles collection.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Linq;
using SYRERIX.Common;
using MelmeLin.Common.Interfaces;

namespace MelmeLin.Admin.Interfaces.Entities
{
    public class ProfileMetadata : IAuditableEntity, IWrapping<ProfileMetadata>, IObjectVersion
    {
        public ProfileMetadata()
        {
            this.Profiles = new HashSet<Profile>();
            this.AppletTypes = new HashSet<AppletType>();
        }

        protected bool Wrapped;

        public int Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Version { get; set; }
        public int ObjectVersion { get; set; }
        public string ValuesMetadata { get; set; }
        public DateTime? CreatedDate { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public DateTime? DeletedDate { get; set; }

        public bool IsBuiltin { get; set; }
        public Guid? ApplicationId { get; set; }

        public virtual ICollection<Profile> Profiles { get; set; }
        public virtual ICollection<AppletType> AppletTypes { get; set; }

        public virtual Application Application { get; set; }

        /// <summary>
        /// Flagged instances are returned as they are. In the copy, Profiles is set to null, while
        /// AppletTypes keeps the empty set made by the constructor. Application is copied through
        /// its own Wrap.
        /// </summary>
        public ProfileMetadata Wrap()
        {
            if (Wrapped)
                return this;

            ProfileMetadata wrapped = new ProfileMetadata
            {
                Wrapped = true,
                Code = Code,
                Name = Name,
                Description = Description,
                Id = Id,
                IsBuiltin = IsBuiltin, 
                ValuesMetadata = ValuesMetadata,
                Version = Version,
                ObjectVersion = ObjectVersion,
                Profiles = null, //may cause circular dependency
                ApplicationId = ApplicationId
            };

            if (Application != null)
            {
                wrapped.Application = Application.Wrap();
            }
            wrapped.CreatedDate = this.CreatedDate;
            wrapped.ModifiedDate = this.ModifiedDate;
            wrapped.DeletedDate = this.DeletedDate;

            return wrapped;
        }
        #region view
        /// <summary>
        /// Parsed on each read with System.Version.Parse, so "2.1" gives major 2 and minor 1, and a
        /// null or malformed Version string throws.
        /// </summary>
        [IgnoreDataMember]
        public Version VersionClr
        {
            get { return System.Version.Parse(Version); }
        }

        private ProfileValueMetadata[] _valuesMetadataObj;
        /// <summary>
        /// When ValuesMetadata is present, each read parses it again and replaces the cache, so the
        /// string decides the result. With neither form set, the getter returns null. The setter
        /// writes the serialized array into ValuesMetadata.
        /// </summary>
        [IgnoreDataMember]
        public ProfileValueMetadata[] ValuesMetadataObj
        {
            get
            {
                if (_valuesMetadataObj == null && String.IsNullOrEmpty(ValuesMetadata))
                    return null;

                var x = XElement.Parse(ValuesMetadata);
                return  _valuesMetadataObj = ProfileHelper.DesrializeFromXelement<ProfileValueMetadata[]>(x);
            }
            set
            {
                _valuesMetadataObj = value;
                ValuesMetadata = ProfileHelper.SerializeToXelement(_valuesMetadataObj).ToString();
            }
        }

        /// <summary>
        /// The string takes priority and is parsed into a fresh element. The cache is serialized,
        /// and then stored as the string, only when ValuesMetadata is empty. Setting null clears
        /// both forms.
        /// </summary>
        [IgnoreDataMember]
        public XElement ValuesMetadataXml
        {
            get
            {
                if (_valuesMetadataObj == null && String.IsNullOrEmpty(ValuesMetadata))
                    return null;

                if (!String.IsNullOrEmpty(ValuesMetadata))
                    return XElement.Parse(ValuesMetadata);

                var result = ProfileHelper.SerializeToXelement(_valuesMetadataObj);
                if (result != null)
                    ValuesMetadata = result.ToString();

                return result;
            }
            set
            {
                if (value == null)
                {
                    _valuesMetadataObj = null;
                    ValuesMetadata = null;
                    return;
                }

                _valuesMetadataObj = ProfileHelper.DesrializeFromXelement<ProfileValueMetadata[]>(value);
                ValuesMetadata = value.ToString();
            }
        }
        #endregion
    }
}
