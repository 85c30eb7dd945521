/*
 * Holds a pointer and length for encoded DH parameters. When invoked on a new key, it sets those
 * parameters and an export policy that allows export, including plaintext export.
 */
using System;

using Aladdin.CAPI.CNG;

namespace Aladdin.CAPI.ANSI.Microsoft.CNG.DH
{
    internal class ParamAction
    {
        /// <summary>
        /// The pointer must stay valid until Invoke runs, and NKeyPairGenerator keeps the blob
        /// pinned for that time.
        /// </summary>
        IntPtr ptrBlob; uint cbBlob;

        public ParamAction(IntPtr ptrBlob, uint cbBlob)
        {
            this.ptrBlob = ptrBlob; this.cbBlob = cbBlob;
        }

        // установить параметры ключа
        public void Invoke(IHandle hKey)
        {
            IntPtr pbValue = ptrBlob; uint cbValue = cbBlob;

            // установить параметры
            hKey.SetParam(NS.BCRYPT_DH_PARAMETERS, 
                pbValue, cbValue, 0);

            // установить разрешения
            Handle.SetParam(hKey, NS.NCRYPT_EXPORT_POLICY_PROPERTY,
                NS.NCRYPT_ALLOW_EXPORT_FLAG | 
                    NS.NCRYPT_ALLOW_PLAINTEXT_EXPORT_FLAG, 0);
        }
    }
}
