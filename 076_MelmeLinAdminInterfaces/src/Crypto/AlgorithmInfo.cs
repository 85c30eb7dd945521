// Written for this build: one algorithm of a crypto plug-in, as the plug-in utilities
// (MelmeLin.Cryptography.Utils) fill it.
namespace MelmeLin.Admin.Interfaces.Crypto
{
    public class AlgorithmInfo
    {
        public string Name { get; set; }

        public string DisplayName { get; set; }

        public int KeyLength { get; set; }

        public bool IsSysVolCipher { get; set; }
    }
}
