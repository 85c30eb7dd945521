/*
 * Settable holder of password rules: allowed character classes, a must-change flag and an
 * additional minimum length.
 */
using System;

namespace Aladdin.CAPI.SCard.SF
{
    internal class AutheticatorPolicy : IAutheticatorPolicy
    {
        public Boolean UseUpperCaseLetters { get; set; }
        public Boolean UseLowerCaseLetters { get; set; }
        public Boolean UseDigits { get; set; }
        public Boolean UseSpecial { get; set; }
        public Boolean MustBeChanged { get; set; }
        public uint MinLengthAddition { get; set; }
    }
}
