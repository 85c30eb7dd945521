/*
 * Sets x by exporting the private DSA blob and taking element 4 of the decoded array.
 */
using Aladdin.CAPI.CNG;

namespace Aladdin.CAPI.ANSI.Microsoft.CNG.DSA
{
    public partial class NPrivateKey
    {
        // получить секретное значение
        private void GetPrivateValue(NKeyHandle hKeyPair)
        {
            x = Blob.DecodeDSA(hKeyPair.Export(NS.BCRYPT_DSA_PRIVATE_BLOB, 0))[4];
        }
    }
}
