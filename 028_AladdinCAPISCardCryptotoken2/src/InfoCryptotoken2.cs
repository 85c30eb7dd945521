/*
 * Reports PIN retry counters, lock state and PIN composition policy for a token. The parameterized
 * constructor reads one extended-info record from the PKCS#11 module's Cryptotoken2 interface, and
 * every query is answered from that cached record. The retry and lock overrides return null unless
 * the matching state field equals 1. GetPinStatus and GetPinPolicy copy the user, admin (PUK) or
 * signing PIN fields into new status or policy objects. Because the record is read only once, the
 * values reflect the token as it was when the instance was built, so a new instance is needed to
 * see later counter changes.
 */
using System;
using Aladdin.CAPI.SCard.PKCS11;
using System.Security.Cryptography;
using System.Globalization;
using System.Security;

namespace Aladdin.CAPI.SCard.Cryptotoken2
{
    internal class InfoCryptotoken2 : JcPkcs11InfoService, IAuthenticatorInfo
    {
        #pragma warning disable 612,618

        /// <summary>
        /// Assigned only in the parameterized constructor; after the parameterless constructor it
        /// keeps its default value, and every query below reads that.
        /// </summary>
        private JC_KT2_EXTENDED_INFO ExtInfo { get; set; }

        public InfoCryptotoken2() { }

        public InfoCryptotoken2(string readerName, IAppletAuth authService, uint slot)
            : base(readerName, JcAppletEnum.modelGost2, slot)
        {
            // Runs after the base constructor, which supplies Pkcs11Module and Slot; authService
            // is not used here.
            ExtInfo = this.Pkcs11Module.Cryptotoken2.GetExtInfo(this.Slot);
        }

        public override uint? UserPINTrysMax()
        {
            // A state of 1 is the same condition GetPinStatus reports as IsSet; any other state
            // yields null rather than a count.
            return this.ExtInfo.UserPINState.State != 1
                ? null
                : new uint?(this.ExtInfo.UserPINState.MaxErrorCount);
        }

        public override uint? UserPINTrysCurrent()
        {
            return this.ExtInfo.UserPINState.State != 1
                ? null
                : new uint?(this.ExtInfo.UserPINState.ErrorCount);
        }

        public override bool? UserIsLocked()
        {
            // Locked once errors reach the maximum: with MaxErrorCount 10, ErrorCount 10 gives
            // true and ErrorCount 9 gives false.
            return this.ExtInfo.UserPINState.State != 1
                ? null
                : new bool?(this.ExtInfo.UserPINState.ErrorCount >= this.ExtInfo.UserPINState.MaxErrorCount);
        }

        public override uint? AdminPINTrysMax()
        {
            // The admin queries read the PUK state record, with the same state-equals-1 rule as
            // the user queries.
            return this.ExtInfo.PUKState.State != 1
                ? null
                : new uint?(this.ExtInfo.PUKState.MaxErrorCount);
        }

        public override uint? AdminPINTrysCurrent()
        {
            return this.ExtInfo.PUKState.State != 1
                ? null
                : new uint?(this.ExtInfo.PUKState.ErrorCount);
        }

        public override bool? AdminIsLocked()
        {
            return this.ExtInfo.PUKState.State != 1
                ? null
                : new bool?(this.ExtInfo.PUKState.ErrorCount >= this.ExtInfo.PUKState.MaxErrorCount);
        }

        public override string DisplayName(CultureInfo culture)
        {
            return "Cryptotoken2 info service";
        }

        public override bool? isEnforcedPinChange()
        {
            // Reads the signing-PIN policy, not the user PIN policy, and treats any nonzero flag
            // as true, while GetPinPolicy requires exactly 1 for MustBeChanged.
            return this.ExtInfo.UserSignPinPolicy.PinMustBeChanged != 0;
        }

        #region IAuthenticatorInfo


        public IAutheticatorStatus GetPinStatus(AutheticatorTypeEnum authenticatorType)
        {
            // These three types are rejected with NotSupportedException before the switch. Any
            // other value the switch does not handle raises InvalidEnumArgumentException instead.
            if (authenticatorType == AutheticatorTypeEnum.EXTENDED_SECURITY_PIN ||
                authenticatorType == AutheticatorTypeEnum.SECURITYPHRASE ||
                authenticatorType == AutheticatorTypeEnum.FIPS_USER_PIN)
                throw new NotSupportedException();

            var status = new AutheticatorStatus();
            switch (authenticatorType)
            {
                case AutheticatorTypeEnum.UserPin:
                    // IsSet depends on the state, but the counters are copied whatever the state,
                    // so callers should check IsSet before trusting them.
                    status.IsSet = ExtInfo.UserPINState.State == 1;
                    status.MaxErrorCount = ExtInfo.UserPINState.MaxErrorCount;
                    status.ErrorCount = ExtInfo.UserPINState.ErrorCount;
                    break;
                case AutheticatorTypeEnum.AdminPin:
                    status.IsSet = ExtInfo.PUKState.State == 1;
                    status.MaxErrorCount = ExtInfo.PUKState.MaxErrorCount;
                    status.ErrorCount = ExtInfo.PUKState.ErrorCount;
                    break;
                case AutheticatorTypeEnum.DigitalSignPin:
                    status.IsSet = ExtInfo.SignPINState.State == 1;
                    status.MaxErrorCount = ExtInfo.SignPINState.MaxErrorCount;
                    status.ErrorCount = ExtInfo.SignPINState.ErrorCount;
                    break;
                default:
                    throw new System.ComponentModel.InvalidEnumArgumentException();
            }

            return status;
        }

        public IAutheticatorPolicy GetPinPolicy(AutheticatorTypeEnum authenticatorType)
        {
            // AdminPin is also rejected here, because the record offers no PUK policy to copy.
            if (authenticatorType == AutheticatorTypeEnum.EXTENDED_SECURITY_PIN ||
                authenticatorType == AutheticatorTypeEnum.SECURITYPHRASE ||
                authenticatorType == AutheticatorTypeEnum.FIPS_USER_PIN ||
                authenticatorType == AutheticatorTypeEnum.AdminPin)
                throw new NotSupportedException();

            var policy = new AutheticatorPolicy();
            switch (authenticatorType)
            {
                case AutheticatorTypeEnum.UserPin:
                    // Each flag becomes true only when the stored value is exactly 1; any other
                    // value, including 2, maps to false.
                    policy.UseUpperCaseLetters = ExtInfo.UserPinPolicy.UseUpperCaseLetters == 1;
                    policy.UseLowerCaseLetters = ExtInfo.UserPinPolicy.UseLowerCaseLetters == 1;
                    policy.UseDigits = ExtInfo.UserPinPolicy.UseDigits == 1;
                    policy.UseSpecial = ExtInfo.UserPinPolicy.UseSpecial == 1;
                    policy.MustBeChanged = ExtInfo.UserPinPolicy.PinMustBeChanged == 1;
                    // Copied unchanged as an addition to a minimum length that this class does not
                    // define.
                    policy.MinLengthAddition = ExtInfo.UserPinPolicy.MinPinLengthAddition;
                    break;
                case AutheticatorTypeEnum.DigitalSignPin:
                    policy.UseUpperCaseLetters = ExtInfo.UserSignPinPolicy.UseUpperCaseLetters == 1;
                    policy.UseLowerCaseLetters = ExtInfo.UserSignPinPolicy.UseLowerCaseLetters == 1;
                    policy.UseDigits = ExtInfo.UserSignPinPolicy.UseDigits == 1;
                    policy.UseSpecial = ExtInfo.UserSignPinPolicy.UseSpecial == 1;
                    policy.MustBeChanged = ExtInfo.UserSignPinPolicy.PinMustBeChanged == 1;
                    policy.MinLengthAddition = ExtInfo.UserSignPinPolicy.MinPinLengthAddition;
                    break;
                default:
                    throw new System.ComponentModel.InvalidEnumArgumentException();
            }

            return policy;
        }

        #endregion
    }
}
