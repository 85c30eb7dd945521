/*
 * Reports PIN and PUK retry counters, lock state and user PIN policy for an SF token, reading them
 * from one extended-info snapshot. The reader constructor resolves the slot through the base class
 * and calls GetExtInfo once. Every later query reads that stored copy, so the values do not change
 * after construction. The base-class overrides return null when the card reports the PIN as
 * absent. GetPinStatus and GetPinPolicy fill status and policy objects for the authenticator types
 * this model supports and throw for the rest.
 */
using System;
using Aladdin.CAPI.SCard.PKCS11;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.Globalization;
using Aladdin.CAPI.SCard.SF.Localization;

namespace Aladdin.CAPI.SCard.SF
{
    class InfoSF : JcPkcs11InfoService, IAuthenticatorInfo
    {
        /// <summary>
        /// Snapshot of the token's extended info taken in the constructor; the parameterless
        /// constructor leaves it unset.
        /// </summary>
        private JC_F2_EXTENDED_INFO ExtInfo { get; set; }

        public InfoSF()
        { }

        public InfoSF(string readerName, uint slot)
            : base(readerName, JcAppletEnum.modelSF, slot)
        {
            // Slot is read from the base after its constructor has run, so the base must have
            // resolved the SF slot by this point.
            ExtInfo = Pkcs11Module.SF.GetExtInfo(Slot);
        }

        /// <summary>
        /// A PIN counts as present only when Exists equals exactly 0x01; any other value gives
        /// null, not zero.
        /// </summary>
        public override uint? UserPINTrysMax()
        {
            return ExtInfo.UserPINState.Exists == 0x01
                ? (uint?)ExtInfo.UserPINState.MaxErrorCount
                : null;
        }

        public override uint? UserPINTrysCurrent()
        {
            return ExtInfo.UserPINState.Exists == 0x01
                ? (uint?)ExtInfo.UserPINState.ErrorCount
                : null;
        }

        /// <summary>
        /// Locked means the error count has reached the maximum. For example, 10 errors with a
        /// maximum of 10 gives true, and 9 gives false.
        /// </summary>
        public override bool? UserIsLocked()
        {
            return ExtInfo.UserPINState.Exists == 0x01
                ? (bool?)(ExtInfo.UserPINState.ErrorCount >= ExtInfo.UserPINState.MaxErrorCount)
                : null;
        }

        /// <summary>
        /// The admin-side getters read PUKState, so on this model the admin PIN figures are the PUK
        /// counters.
        /// </summary>
        public override uint? AdminPINTrysMax()
        {
            return ExtInfo.PUKState.Exists == 0x01
                ? (uint?)ExtInfo.PUKState.MaxErrorCount
                : null;
        }

        public override uint? AdminPINTrysCurrent()
        {
            return ExtInfo.PUKState.Exists == 0x01
                ? (uint?)ExtInfo.PUKState.ErrorCount
                : null;
        }

        public override bool? AdminIsLocked()
        {
            return ExtInfo.PUKState.Exists == 0x01
                ? (bool?)(ExtInfo.PUKState.ErrorCount >= ExtInfo.PUKState.MaxErrorCount)
                : null;
        }

        public override string DisplayName(CultureInfo culture)
        {
            return "SF info service";
        }

        /// <summary>
        /// Any nonzero PinMustBeChanged counts as true here, while GetPinPolicy sets MustBeChanged
        /// only for exactly 0x01. A value of 2 is therefore true here and false there.
        /// </summary>
        public override bool? isEnforcedPinChange()
        {
            return ExtInfo.UserPinPolicy.PinMustBeChanged != 0;
        }

        /// <summary>
        /// Only UserPin and PUK get a status; other listed types throw NotSupportedException, and
        /// unlisted enum values throw InvalidEnumArgumentException. The counters are copied even
        /// when IsSet is false.
        /// </summary>
        public IAutheticatorStatus GetPinStatus(AutheticatorTypeEnum authenticatorType)
        {
            if (authenticatorType == AutheticatorTypeEnum.AdminPin ||
                authenticatorType == AutheticatorTypeEnum.ValidatorPin ||
            authenticatorType == AutheticatorTypeEnum.Logon ||
            authenticatorType == AutheticatorTypeEnum.SecretCode)
            {
                throw new NotSupportedException();
            }

            AutheticatorStatus status = new AutheticatorStatus();
            switch (authenticatorType)
            {
                case AutheticatorTypeEnum.UserPin:
                    status.IsSet = ExtInfo.UserPINState.Exists == 0x01;
                    status.MaxErrorCount = ExtInfo.UserPINState.MaxErrorCount;
                    status.ErrorCount = ExtInfo.UserPINState.ErrorCount;
                    break;
                case AutheticatorTypeEnum.PUK:
                    status.IsSet = ExtInfo.PUKState.Exists == 0x01;
                    status.MaxErrorCount = ExtInfo.PUKState.MaxErrorCount;
                    status.ErrorCount = ExtInfo.PUKState.ErrorCount;
                    break;
                default:
                    throw new InvalidEnumArgumentException();
            }
            return status;
        }

        /// <summary>
        /// Only UserPin has a policy here. PUK, which GetPinStatus accepts, is rejected with
        /// NotSupportedException.
        /// </summary>
        public IAutheticatorPolicy GetPinPolicy(AutheticatorTypeEnum authenticatorType)
        {
            if (authenticatorType == AutheticatorTypeEnum.AdminPin ||
                authenticatorType == AutheticatorTypeEnum.ValidatorPin ||
                authenticatorType == AutheticatorTypeEnum.Logon ||
                authenticatorType == AutheticatorTypeEnum.PUK ||
                authenticatorType == AutheticatorTypeEnum.SecretCode)
            {
                throw new NotSupportedException();
            }

            AutheticatorPolicy policy = new AutheticatorPolicy();
            if (authenticatorType == AutheticatorTypeEnum.UserPin)
            {
                policy.UseUpperCaseLetters = (ExtInfo.UserPinPolicy.UseUpperCaseLetters == 0x01);
                policy.UseLowerCaseLetters = (ExtInfo.UserPinPolicy.UseLowerCaseLetters == 0x01);
                policy.UseDigits = (ExtInfo.UserPinPolicy.UseDigits == 0x01);
                policy.UseSpecial = (ExtInfo.UserPinPolicy.UseSpecial == 0x01);
                policy.MustBeChanged = (ExtInfo.UserPinPolicy.PinMustBeChanged == 0x01);
                // MinLengthAddition is copied unchanged from the card's policy.
                policy.MinLengthAddition = ExtInfo.UserPinPolicy.MinPinLengthAddition;
            }
            else
            {
                throw new InvalidEnumArgumentException();
            }
            return policy;
        }
    }
}
