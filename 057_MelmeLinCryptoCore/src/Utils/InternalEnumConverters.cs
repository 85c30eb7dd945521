/*
 * Translates between the internal enums AlgTypeEnum and TokenAuthTypeExt and the public AlgTypes
 * and TokenAuthType, one member at a time in both directions. Each of the four methods is an
 * extension method with an explicit case for every value it accepts. Any other value throws
 * InvalidCastException, for example an integer cast to the enum that matches no listed member.
 */
using System;
using MelmeLin.Common.Crypto;
using MelmeLin.Common.Tokens;

namespace MelmeLin.CryptoCore.Utils
{
    internal static class InternalEnumConverters
    {
        /// <summary>
        /// This is the inverse of the ConvertToInternal below for the five algorithm values, so
        /// converting a value one way and back returns the value you started with.
        /// </summary>
        internal static AlgTypes ConvertFromInternal(this AlgTypeEnum algType)
        {
            switch (algType)
            {
                case AlgTypeEnum.DEFAULT:
                    return AlgTypes.DEFAULT;

                case AlgTypeEnum.RSA:
                    return AlgTypes.RSA;

                case AlgTypeEnum.GOST_3410_2001:
                    return AlgTypes.GOST_3410_2001;

                case AlgTypeEnum.GOST_3410_2012_256:
                    return AlgTypes.GOST_3410_2012_256;

                case AlgTypeEnum.GOST_3410_2012_512:
                    return AlgTypes.GOST_3410_2012_512;
            }

            // Reached only when no case matched. No default branch is used here, so adding a
            // member to AlgTypeEnum without adding a case makes that member throw.
            throw new InvalidCastException();
        }

        internal static AlgTypeEnum ConvertToInternal(this AlgTypes algType)
        {
            switch (algType)
            {
                case AlgTypes.DEFAULT:
                    return AlgTypeEnum.DEFAULT;

                case AlgTypes.RSA:
                    return AlgTypeEnum.RSA;

                case AlgTypes.GOST_3410_2001:
                    return AlgTypeEnum.GOST_3410_2001;

                case AlgTypes.GOST_3410_2012_256:
                    return AlgTypeEnum.GOST_3410_2012_256;

                case AlgTypes.GOST_3410_2012_512:
                    return AlgTypeEnum.GOST_3410_2012_512;
            }

            // As above, any AlgTypes member without a case falls through to this throw.
            throw new InvalidCastException();
        }

        /// <summary>
        /// The names match one to one except for Undefine, which becomes NotDefined. The reverse
        /// method at 222 undoes this mapping.
        /// </summary>
        public static TokenAuthType ConvertFromInternal(this TokenAuthTypeExt tokenAuthType)
        {
            switch (tokenAuthType)
            {
                case TokenAuthTypeExt.Undefine:
                    return TokenAuthType.NotDefined;

                case TokenAuthTypeExt.User:
                    return TokenAuthType.User;

                case TokenAuthTypeExt.Admin:
                    return TokenAuthType.Admin;

                case TokenAuthTypeExt.PUK:
                    return TokenAuthType.PUK;

                case TokenAuthTypeExt.DSPIN:
                    return TokenAuthType.DSPIN;

                // Any value not listed, including a future member of TokenAuthTypeExt, throws
                // instead of getting a default mapping.
                default:
                    throw new InvalidCastException();
            }
        }

        /// <summary>
        /// NotDefined maps back to Undefine. For example, NotDefined goes to Undefine and comes
        /// back as NotDefined through the method above.
        /// </summary>
        public static TokenAuthTypeExt ConvertToInternal(this TokenAuthType tokenAuthType)
        {
            switch (tokenAuthType)
            {
                case TokenAuthType.NotDefined:
                    return TokenAuthTypeExt.Undefine;

                case TokenAuthType.User:
                    return TokenAuthTypeExt.User;

                case TokenAuthType.Admin:
                    return TokenAuthTypeExt.Admin;

                case TokenAuthType.PUK:
                    return TokenAuthTypeExt.PUK;

                case TokenAuthType.DSPIN:
                    return TokenAuthTypeExt.DSPIN;

                default:
                    throw new InvalidCastException();
            }
        }
    }
}
