// Temporary stand-in: IPkcs11Object and AttributesEnum belong to 022 (Aladdin.CAPI.PKCS11), which
// does not compile yet. This file is deleted, and 024 references 022, once 022 declares them.
using System;

namespace Aladdin.CAPI.PKCS11
{
    public interface IPkcs11Object
    {
        UInt32 Handle { get; set; }
    }

    public enum AttributesEnum : uint
    {
        CKA_CLASS = 0x00000000, CKA_TOKEN = 0x00000001, CKA_PRIVATE = 0x00000002, CKA_LABEL = 0x00000003,
        CKA_APPLICATION = 0x00000010, CKA_VALUE = 0x00000011, CKA_MODIFIABLE = 0x00000170
    }
}
