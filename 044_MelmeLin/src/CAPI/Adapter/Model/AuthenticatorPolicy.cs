using System;

namespace MelmeLin.CAPI.Adapter.Model
{
    /// <summary>
    /// Authentication object policy
    /// </summary>
    public class AuthenticatorPolicy
    {
        /// <summary>
        /// The constructor is internal, so instances are created only inside this assembly, and
        /// every value is fixed after construction. The flags are stored exactly as given, with no
        /// check on how they combine.
        /// </summary>
        internal AuthenticatorPolicy(Boolean useUpperCaseLetters, Boolean useLowerCaseLetters,
            Boolean useDigits, Boolean useSpecial, Boolean mustBeChanged, UInt32 minLengthAddition)
        {
            UseUpperCaseLetters = useUpperCaseLetters;
            UseLowerCaseLetters = useLowerCaseLetters;
            UseDigits = useDigits;
            UseSpecial = useSpecial;
            MustBeChanged = mustBeChanged;
            // Stored as given; the base length it adds to is not defined in this class.
            MinLengthAddition = minLengthAddition;
        }
        /// <summary>
        /// May contain UPPERCASE characters.
        /// </summary>
        public Boolean UseUpperCaseLetters { get; private set; }
        /// <summary>
        /// May contain lowercase characters.
        /// </summary>
        public Boolean UseLowerCaseLetters { get; private set; }
        /// <summary>
        /// May contain digits.
        /// </summary>
        public Boolean UseDigits { get; private set; }
        /// <summary>
        /// May contain special ($ % ! etc) characters.
        /// </summary>
        public Boolean UseSpecial { get; private set; }
        /// <summary>
        /// Must be changed before first use.
        /// </summary>
        public Boolean MustBeChanged { get; private set; }
        /// <summary>
        /// Addition to the minimum length.
        /// </summary>
        public UInt32 MinLengthAddition { get; private set; }
    }
}
