/*
 * An applet info service built on CAppletInfo that changes only the biometric queries: the
 * biometric try limit, the current try count and the lock state each return null instead of a
 * value.
 */
using System;

using Aladdin.CAPI.SCard.ApduServices;

namespace Aladdin.CAPI.SCard.DataStore
{
    class ApduInfoService : CAppletInfo
    {
        public ApduInfoService(CardSenderHolder scard, EnumLibApduTAppletId enAppletId)
            : base(scard, enAppletId)
        {
        }

        public ApduInfoService(CardSenderHolder scard, UInt16 appletId)
            : base(scard, appletId)
        {
        }


        public ApduInfoService()
            : base()
        {
        }

        public override UInt32? UserBioTrysMax()
        {
            return null;
        }

        public override UInt32? UserBioTrysCurrent()
        {
            return null;
        }

        public override Boolean? UserBioIsLocked()
        {
            return null;
        }
    }
}
