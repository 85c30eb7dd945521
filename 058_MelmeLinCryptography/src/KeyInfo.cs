/*
 * Plain value holder pairing a provider name and algorithm name with a key length.
 */
using System.Security.Cryptography;

namespace MelmeLin.Cryptography
{
    public struct KeyInfo
    {
        public string ProvName;
        public string AlgName;
        public int KeyLength;
    }
}
