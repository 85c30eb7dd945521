using System;

namespace Aladdin.CAPI.PKCS11
{
    /// <summary>
    /// A PKCS#11 object that converts itself to and from attribute templates.
    /// </summary>
    public interface IPkcs11Object
    {
        UInt32 Handle { get; set; }

        IAttribute[] ToAttributes(params AttributesEnum[] arrAttributeType);

        void SetAttributes(IAttribute[] attributes);
    }

    /// <summary>
    /// Attribute types (CKA_*) of the PKCS#11 data objects.
    /// </summary>
    public enum AttributesEnum : uint
    {
        CKA_CLASS = 0x00000000, CKA_TOKEN = 0x00000001, CKA_PRIVATE = 0x00000002, CKA_LABEL = 0x00000003,
        CKA_APPLICATION = 0x00000010, CKA_VALUE = 0x00000011, CKA_MODIFIABLE = 0x00000170
    }
}
