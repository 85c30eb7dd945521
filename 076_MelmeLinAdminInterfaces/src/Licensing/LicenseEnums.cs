using MelmeLin.Common.Localization;
using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.Licensing
{
    /// <summary>
    /// Equal is 0 and GreaterOrEqual is 1, which makes Equal the default value.
    /// </summary>
    public enum Validation { Equal, GreaterOrEqual }

    /// <summary>
    /// Members take implicit values in declaration order (NotChecked is 0, Valid is 1). Add new
    /// states at the end so existing numeric values stay the same.
    /// </summary>
    [DataContract]
    [System.ComponentModel.TypeConverterAttribute(typeof(LocalizedEnumConverter))]
	public enum LicenseState
	{
        /// <summary>
        /// License not verified yet
        /// </summary>
        [EnumMember]
		NotChecked,

        /// <summary>
        /// License verified and valid
        /// </summary>
        [EnumMember]
		Valid,

        /// <summary>
        /// License verified but out of date
        /// </summary>
        [EnumMember]
		Expired,

        /// <summary>
        /// License signature is invalid or corrupted
        /// </summary>
        [EnumMember]
		Corrupted,

        /// <summary>
        /// License invalid format
        /// </summary>
        [EnumMember]
		Invalid,

        /// <summary>
        /// License version doesn't match to the product version
        /// </summary>
        [EnumMember]
		InvalidVersion,

        /// <summary>
        /// License product id doesn't match with current product
        /// </summary>
        [EnumMember]
		InvalidProduct,
       
        /// <summary>
        /// The states from here on have no descriptions, and their meaning is fixed by whatever
        /// code assigns them.
        /// </summary>
        [EnumMember]
        Attention,

        [EnumMember]
        InvalidDomain,

        [EnumMember]
        DuplicateKey,

        [EnumMember]
        ValidFromIsNotSet,

        [EnumMember]
        ValidToIsNotSet
    }

    /// <summary>
    /// Enterprise is 0 and CA is 1. EnumMember puts names on the wire, so renaming a member breaks
    /// peers.
    /// </summary>
    [DataContract]
    [System.ComponentModel.TypeConverterAttribute(typeof(LocalizedEnumConverter))]
    public enum LicenseType
    {
        [EnumMember]
        Enterprise,
        [EnumMember]
        CA
    };


}
