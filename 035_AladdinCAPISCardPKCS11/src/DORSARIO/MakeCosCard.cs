/*
 * Declares an applet-kind enum, a form-factor enum and a value struct of single-byte fields
 * holding profile data (version bytes, PIN counters, and per-kind file sizes and counts).
 */
using System;


using Aladdin.CAPI.SCard.ApduServices;
using Aladdin.CAPI.SCard.PKCS11;

namespace Aladdin.CAPI.SCard.PKCS11.DORSARIO
{
    public enum DorsarioAppletEnum
    {
        /// <summary>
        /// As the zero member, unknown is what default(DorsarioAppletEnum) and unset fields yield.
        /// </summary>
        unknown = 0,
        pki = 1,     
        gost = 2,
    }

    /// <summary>
    /// No member has value 0, so a default-initialised FormFactorEnum holds an unnamed value.
    /// </summary>
    public enum FormFactorEnum
    {
        SCard = 1,
        Classic = 2,
    }

    /// <summary>
    /// Every field is one Byte, so default(ProfileData) is all zeros.
    /// </summary>
    public struct ProfileData
    { 
        public Byte verMsb;
        public Byte verLsb;   
       
        public Byte profileId;
        public Byte soPinRc;
        public Byte userPinRc;
        public Byte dataFileSize;
        public Byte dataFileCount;
        public Byte certFileSize;
        public Byte certFileCount;
        public Byte pubFileSize;
        public Byte pubFileCount;
        public Byte prFileSize;
        public Byte prFileCount;
        public Byte SKFileSize;
        public Byte SKFileCount;
        public Byte SM;
        public Byte conf;
    }
}
