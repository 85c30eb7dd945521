using System;
using MelmeLin.Common.Crypto;
using MelmeLin.Common.Tokens;

namespace MelmeLin.CryptoCore.Utils
{
    /// <summary>
    /// Maps algorithm and token-authentication types between the internal enums and the public
    /// ones; each pair of methods must list the same members in both directions so a value survives
    /// a round trip.
    /// </summary>
    internal static class InternalEnumConverters
    {
        /// <summary>
        /// Any member not listed, including a new one added to AlgTypeEnum or an undefined numeric
        /// value, falls out of the switch and throws.
        /// </summary>
        internal static AlgTypes ConvertFromInternal(this AlgTypeEnum algType)
        {
            switch (algType)
            {
                case AlgTypeEnum.None:
                    return AlgTypes.None;

                case AlgTypeEnum.RsaPublic:
                    return AlgTypes.RsaPublic;

                case AlgTypeEnum.RsaPrivate:
                    return AlgTypes.RsaPrivate;

                case AlgTypeEnum.GostPublicKey:
                    return AlgTypes.GostPublicKey;

                case AlgTypeEnum.GostPrivateKey:
                    return AlgTypes.GostPrivateKey;
            }

            // Reached only when no case matched, so adding an enum member without a case here
            // makes conversion fail at run time rather than at compile time.
            throw new InvalidCastException();
        }

        /// <summary>
        /// Inverse of the method above; a member added to AlgTypes needs a case here as well as
        /// there.
        /// </summary>
        internal static AlgTypeEnum ConvertToInternal(this AlgTypes algType)
        {
            switch (algType)
            {
                case AlgTypes.None:
                    return AlgTypeEnum.None;

                case AlgTypes.RsaPublic:
                    return AlgTypeEnum.RsaPublic;

                case AlgTypes.RsaPrivate:
                    return AlgTypeEnum.RsaPrivate;

                case AlgTypes.GostPublicKey:
                    return AlgTypeEnum.GostPublicKey;

                case AlgTypes.GostPrivateKey:
                    return AlgTypeEnum.GostPrivateKey;
            }

            throw new InvalidCastException();
        }

        /// <summary>
        /// Unlike the algorithm converters, this one throws from a default branch, with the same
        /// effect: unmapped values throw InvalidCastException.
        /// </summary>
        public static TokenAuthType ConvertFromInternal(this TokenAuthTypeExt tokenAuthType)
        {
            switch (tokenAuthType)
            {
                case TokenAuthTypeExt.Pkcs12:
                    return TokenAuthType.Pkcs12;

                case TokenAuthTypeExt.Rutoken:
                    return TokenAuthType.Rutoken;

                case TokenAuthTypeExt.AglKey:
                    return TokenAuthType.AglKey;

                case TokenAuthTypeExt.EmvCard:
                    return TokenAuthType.EmvCard;

                case TokenAuthTypeExt.Biometric:
                    return TokenAuthType.Biometric;

                default:
                    throw new InvalidCastException();
            }
        }

        /// <summary>
        /// Inverse of the TokenAuthTypeExt converter; keep both member lists identical.
        /// </summary>
        public static TokenAuthTypeExt ConvertToInternal(this TokenAuthType tokenAuthType)
        {
            switch (tokenAuthType)
            {
                case TokenAuthType.Pkcs12:
                    return TokenAuthTypeExt.Pkcs12;

                case TokenAuthType.Rutoken:
                    return TokenAuthTypeExt.Rutoken;

                case TokenAuthType.AglKey:
                    return TokenAuthTypeExt.AglKey;

                case TokenAuthType.EmvCard:
                    return TokenAuthTypeExt.EmvCard;

                case TokenAuthType.Biometric:
                    return TokenAuthTypeExt.Biometric;

                default:
                    throw new InvalidCastException();
            }
        }
    }
}
