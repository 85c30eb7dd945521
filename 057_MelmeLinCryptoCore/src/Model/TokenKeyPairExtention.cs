/*
 * Maps a key pair seen through ITokenKeyPairExt onto a new TokenKeyPair2. Every field is assigned
 * directly except the algorithm type, which ConvertFromInternal translates.
 */
using MelmeLin.Common.Crypto;
using MelmeLin.CryptoCore.Utils;

// ReSharper disable CheckNamespace

namespace MelmeLin.CryptoCore.Model
// ReSharper restore CheckNamespace
{
    public static class TokenKeyPairExtention
    {
        public static TokenKeyPair2 GetTokenKeyPair2(this ITokenKeyPairExt tokenKeyPairExt)
        {
            // A null argument throws NullReferenceException at the first property read, because
            // the method does not check it.
            return new TokenKeyPair2
                   {
                       AlgType = tokenKeyPairExt.AlgType.ConvertFromInternal(),
                       Certificate = tokenKeyPairExt.Certificate,
                       ContainerName = tokenKeyPairExt.ContainerName,
                       DefaultKeyContainer = tokenKeyPairExt.DefaultKeyContainer,
                       KeyId = tokenKeyPairExt.KeyId,
                       KeySpecs = tokenKeyPairExt.KeySpecs,
                       Provider = tokenKeyPairExt.Provider,
                       ReaderName = tokenKeyPairExt.ReaderName
                   };
        }
    }
}
