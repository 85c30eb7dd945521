/*
 * Keeps a profile's settings in two forms at once: the XML text in ProfileValues and a lazily
 * parsed ProfileValue array cache in _values. ValuesObj and ValuesXml read and write through both
 * forms, the typed accessors work on the cache and SetProfileValue writes it back, and the two
 * ForceUpdate methods resync the forms in either direction. Wrap, AlwaysWrap and UnWrap make
 * copies without the metadata link, and SortParameters lists the sortable columns.
 */
using System;
using System.Data;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Linq;
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Admin.Interfaces.Entities.Linq;
using MelmeLin.Admin.Interfaces.Localization;
using MelmeLin.Common;
using MelmeLin.Common.AccountSystem;
using MelmeLin.Common.Entity;
using MelmeLin.Common.Interfaces;
using MelmeLin.Common.Localization;
using MelmeLin.Common.SmartList;
using SYRERIX.Common;

namespace MelmeLin.Admin.Interfaces.Entities
{
    public class Profile : IAuditableEntity, IWrapping<Profile>, IObjectVersion, IProfileEntity
    {
        public const string TOKEN_ENROLL_POLICY = "TOKEN_ENROLL_POLICY";
        public const string CLIENT_POLICY = "CLIENT_POLICY";
        public const string EMS_WORKSTATION_SYNC_POLICY = "EMS_WORKSTATION_SYNC_POLICY";

        public int Id { get; set; }
        public int ProfileId { get; set; }
        public int ObjectVersion { get; set; }
        public int ProfileMetadataId { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string ProfileValues { get; set; }
        public DateTime? CreatedDate { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public DateTime? DeletedDate { get; set; }
        public Guid? ApplicationId { get; set; }
        public bool IsBuiltin { get; set; }
        public virtual ProfileId ProfileId1 { get; set; }
        public virtual ProfileMetadata ProfileMetadata { get; set; }

        public virtual Application Application { get; set; }



        /// <summary>
        /// Copies even an instance that is already wrapped. Unlike Wrap, it also deep-copies the
        /// value cache by calling AlwaysWrap on each ProfileValue. To avoid cycles, ProfileMetadata
        /// is set to null and ProfileId1 is left unset. Application is carried over as its own
        /// wrapped copy.
        /// </summary>
        public Profile AlwaysWrap()
        {
            Profile wrapped = new Profile
            {
                Wrapped = true,

                // copy all value types
                Id = Id,
                ProfileId = ProfileId,
                ObjectVersion = ObjectVersion,
                Code = Code,
                Description = Description,
                Name = Name,
                ProfileMetadataId = ProfileMetadataId,
                ProfileValues = ProfileValues,
                ApplicabilityExplicit = ApplicabilityExplicit,

                // break cycles
                ProfileMetadata = null,
                IsBuiltin = IsBuiltin,
                ApplicationId = ApplicationId,
                _values = _values == null ? null : _values.Select(x => x.AlwaysWrap()).ToArray() // értékek másoloása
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

        /// <summary>
        /// Set on copies made by Wrap or AlwaysWrap, and Wrap returns a flagged instance as it is.
        /// </summary>
        protected bool Wrapped;
        /// <summary>
        /// The copy starts with an empty value cache, so its first typed read parses ProfileValues
        /// again. Cached edits that were not yet written into ProfileValues are not carried over.
        /// </summary>
        public Profile Wrap()
        {
            if (Wrapped)
                return this;

            Profile wrapped = new Profile
            {
                Wrapped = true,

                // copy all value types
                Id = Id,
                ProfileId = ProfileId,
                ObjectVersion = ObjectVersion,
                Code = Code,
                Description = Description,
                Name = Name,
                ProfileMetadataId = ProfileMetadataId,
                ProfileValues = ProfileValues,
                ApplicabilityExplicit = ApplicabilityExplicit,

                // break cycles
                ProfileMetadata = null,
                IsBuiltin = IsBuiltin,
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

        /// <summary>
        /// Wrap returns an already wrapped instance itself, so UnWrap on such an instance clears
        /// the flag on that same object. Otherwise it returns a fresh copy with the flag cleared.
        /// </summary>
        public Profile UnWrap()
        {
            Profile unWrapped = this.Wrap();
            unWrapped.Wrapped = false;
            return unWrapped;
        }


        /// <summary>
        /// The getter prefers the cache even if ProfileValues has changed since the cache was
        /// filled, so call ForceUpdateValuesObj after setting the string directly. An empty string
        /// with no cache yields null. The setter updates both forms, and null clears both.
        /// </summary>
        [IgnoreDataMember]
        public ProfileValue[] ValuesObj
        {
            get
            {
                if (_values != null)
                    return _values; // ha van cache akkor azonnal visszaadjuk de lehet nem &valódi érték

                if (String.IsNullOrEmpty(ProfileValues))
                    return null;

                var xml = XElement.Parse(ProfileValues);
                return _values = ProfileHelper.DesrializeFromXelement<ProfileValue[]>(xml);
            }
            set
            {
                _values = value;
                ProfileValues = _values != null ? ProfileHelper.SerializeToXelement(_values).ToString() : null;
            }
        }

        [IgnoreDataMember]
        public XElement ValuesXml
        {
            get
            {
                // When only the string is set and the cache is empty, the cache is filled by
                // parsing the string before it is serialized.
                if (_values == null && String.IsNullOrEmpty(ProfileValues))
                    return null; // ha mindkettő null akkor null-t kapunk cache-ből os xml-ből is

                // Serializing ValuesObj, rather than parsing the string again, means edits to
                // cached ProfileValue objects are written into ProfileValues as a side effect of
                // this read.
                var result = ProfileHelper.SerializeToXelement(ValuesObj);
                if (result != null)
                    ProfileValues = result.ToString(); // xml string Frissítése

                return result;
            }
            set
            {
                if (value == null)
                {
                    _values = null;
                    ProfileValues = null;
                    return; // ha null-t állítunk be semminek nincs értelme
                }

                _values = ProfileHelper.DesrializeFromXelement<ProfileValue[]>(value);
                ProfileValues = value.ToString();
            }
        }


        /// <summary>
        /// Two profiles match when both are null or when their Ids are equal, and no other field is
        /// compared.
        /// </summary>
        public static bool CompareProfiles(Profile profile1, Profile profile2)
        {
            if (profile1 == null && profile2 == null)
                return true;

            //ha csak az egyik
            if (profile1 == null || profile2 == null)
                return false;

            return profile1.Id == profile2.Id;
        }

        private static readonly object _staticLock = new object();

        /// <summary>
        /// Casts both objects to the type named by valueType, so an object of another type throws
        /// InvalidCastException. Any other type falls to == on object, which compares references,
        /// so two separately boxed equal values compare false.
        /// </summary>
        private static bool CompareValue(EProfileValueMetadataType valueType, object o1, object o2)
        {
            switch (valueType)
            {
                case EProfileValueMetadataType.Integer:
                    return (int)o1 == (int)o2;
                case EProfileValueMetadataType.Decimal:
                    return (decimal)o1 == (decimal)o2;
                case EProfileValueMetadataType.String:
                    return (string)o1 == (string)o2;
                case EProfileValueMetadataType.DateTime:
                    return (DateTime)o1 == (DateTime)o2;
                case EProfileValueMetadataType.Boolean:
                    return (bool)o1 == (bool)o2;
                case EProfileValueMetadataType.CryptoSetting:
                    return Object.Equals(o1 as CryptoSetting, o2 as CryptoSetting);
                default:
                    return o1 == o2;
            }
        }


        /// <summary>
        /// Parsed cache of ProfileValues, which stays null until ValuesObj fills it or when there
        /// are no values.
        /// </summary>
        private ProfileValue[] _values;
        /// <summary>
        /// A missing code returns default(T), such as 0 for int, and SingleOrDefault throws when
        /// two entries share the code. The cast unboxes, so T must be the stored type exactly: an
        /// int value read as long throws.
        /// </summary>
        public T GetProfileValue<T>(string valueCode)
        {
            var value = (_values ?? ValuesObj).SingleOrDefault(v => v.Code == valueCode);

            if (value == null)
                return default(T);

            return ((T)value.Value);
        }

        /// <summary>
        /// Returns false, with value left at default(T), when there are no values or the code is
        /// absent. A present value of another type still throws on the cast.
        /// </summary>
        public bool TryGetProfileValue<T>(string valueCode, out T value)
        {
            value = default(T);
            if ((_values ?? ValuesObj) == null)
                return false;

            var outvalue = (_values ?? ValuesObj).SingleOrDefault(v => v.Code == valueCode);

            if (outvalue == null)
                return false;

            value = (T)outvalue.Value;
            return true;
        }

        /// <summary>
        /// Only changes an entry that already exists, and the lookup result goes to
        /// Helpers.CheckNull before use. Afterwards the whole cache is serialized back into
        /// ProfileValues.
        /// </summary>
        public void SetProfileValue<T>(string valueCode, T value)
        {
            var ov = (_values ?? ValuesObj).SingleOrDefault(v => v.Code == valueCode);
            SYRERIX.Common.Helpers.CheckNull(ov, "valueCode");

            ov.Value = value;

            ProfileValues = _values != null ? ProfileHelper.SerializeToXelement(_values).ToString() : null;
        }

        public bool ContainsKey(string valueCode)
        {

			if ((_values ?? ValuesObj) == null) 
				return false;

			return (_values ?? ValuesObj).Any(v => v.Code == valueCode);
        }

        /// <summary>
        /// ApplicabilityExplicit wins when it is set. Otherwise an int value with the code
        /// Applicability is cast to the enum, and without one the result is LocalOnly. For example,
        /// no explicit value and a stored Applicability of 1 give (ProfileApplicabilityType)1.
        /// </summary>
        [IgnoreDataMember]
        public ProfileApplicabilityType Applicability
        {
            get
            {
                if (ApplicabilityExplicit != null)
                    return ApplicabilityExplicit.Value;

                int intVal;
                return TryGetProfileValue<int>("Applicability", out intVal) ? (ProfileApplicabilityType)intVal : ProfileApplicabilityType.LocalOnly;
            }
        }

        [IgnoreDataMember]
        public string ApplicabilityStr
        {
            get
            {
                return LocalizedEnumConverter.ConvertToString(Applicability);
            }
        }

        [DataMember(IsRequired = false)]
        public ProfileApplicabilityType? ApplicabilityExplicit { get; set; }

        /// <summary>
        /// Rebuilds the cache from ProfileValues, replacing a stale cache that ValuesObj would
        /// otherwise keep returning.
        /// </summary>
        public void ForceUpdateValuesObj()
        {
            // feltöltés és parse-olás
            if (!String.IsNullOrEmpty(ProfileValues))
            {
                var xml = XElement.Parse(ProfileValues);
                _values = ProfileHelper.DesrializeFromXelement<ProfileValue[]>(xml);
            }
            else // ha null akkor nem létezik -> null vissza
            {
                _values = null;
            }
        }

        /// <summary>
        /// Needed after changing ProfileValue objects taken from ValuesObj, since those edits
        /// otherwise reach the string only through ValuesXml or SetProfileValue.
        /// </summary>
        public void ForceUpdateValuesXml()
        {
            // visszaírás xmlstring-be
            ProfileValues = _values != null ? ProfileHelper.SerializeToXelement(_values).ToString() : null;
        }

        /// <summary>
        /// Created once on first read under _staticLock, so concurrent first reads share one array.
        /// Name is the default sort, and Code has no visible index set.
        /// </summary>
        public static SortPropertyInfo[] SortParameters
        {
            get
            {
                lock (_staticLock)
                {
                    if (_sortParameters == null)
                    {
                        _sortParameters = new SortPropertyInfo[] 
                 {
                    new SortPropertyInfo("Code", "Code", DisplayNames.PROFILE_CODE, typeof(string)),
                    new SortPropertyInfo("Name", "Name", DisplayNames.PROFILE_NAME, typeof(string)) { VisibleIndex = 1, DefaultSort = true },
                    new SortPropertyInfo("Description", "Description", DisplayNames.PROFILE_DESCRIPTION, typeof(string)) { VisibleIndex = 2 },
                    new SortPropertyInfo("IsBuiltin", "IsBuiltin", DisplayNames.PROFILE_IS_BUILTINT, typeof(bool)) { VisibleIndex = 3 }
                };
                    }
                }
                return _sortParameters;
            }
        }
        private static SortPropertyInfo[] _sortParameters;

    }
}
