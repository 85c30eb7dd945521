/*
 * Sets x by exporting the private DH blob and taking element 3 of the decoded array.
 */
using Aladdin.CAPI.CNG;

namespace Aladdin.CAPI.ANSI.Microsoft.CNG.DH
{
    public partial class NPrivateKey
    {
        // получить секретное значение
        private void GetPrivateValue(NKeyHandle hKeyPair)
        {
            x = Blob.DecodeDH(hKeyPair.Export(NS.BCRYPT_DH_PRIVATE_BLOB, 0))[3];
        }
    }
}
