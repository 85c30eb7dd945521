/*
 * Read-only model of an authenticator's password policy. The constructor copies it field by field
 * from the adapter's policy object, and because the setters are private, the values never change
 * afterwards.
 */
using System;


namespace MelmeLin.CryptoCore.Model
{
    /// <summary>
    /// Политика объекта аутентификации (над политикой адаптера)
    /// </summary>
    public class AuthenticatorPolicy
    {
        /// <summary>
        /// Internal, so instances are created only inside this assembly; a null policy fails on the
        /// first read.
        /// </summary>
        internal AuthenticatorPolicy(MelmeLin.CAPI.Adapter.Model.AuthenticatorPolicy policy)
        {
            UseUpperCaseLetters = policy.UseUpperCaseLetters;
            UseLowerCaseLetters = policy.UseLowerCaseLetters;
            UseDigits = policy.UseDigits;
            UseSpecial = policy.UseSpecial;
            MustBeChanged = policy.MustBeChanged;
            MinLengthAddition = policy.MinLengthAddition;
        }

        public Boolean UseUpperCaseLetters { get; private set; }
        public Boolean UseLowerCaseLetters { get; private set; }
        public Boolean UseDigits { get; private set; }
        public Boolean UseSpecial { get; private set; }
        public Boolean MustBeChanged { get; private set; }
        public UInt32 MinLengthAddition { get; private set; }
    }
}
