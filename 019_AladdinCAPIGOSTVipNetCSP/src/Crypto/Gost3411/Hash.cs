/*
 * Provider-backed hash with 32-byte block and digest sizes, whose handle is created on the context
 * and then set to the parameter OID given at construction.
 */
using Aladdin.ASN1;

using Aladdin.CAPI.CSP;
using Aladdin.CAPI.Environment;

namespace Aladdin.CAPI.GOST.VipNet.CSP.Crypto.Gost3411
{
    public class Hash : Aladdin.CAPI.CSP.Hash
    {
        public Hash(ContextHandle hContext, string paramsOID) : base(hContext)
        {
            m_ParamsOid = paramsOID;
        }

        public override int BlockSize 
        {
            get { return 32; }
        }

        public override int HashSize 
        {
            get { return 32; }
        }

        public override HashHandle Construct()
        {
            HashHandle handle = hContext.CreateHash(0x801E, KeyHandle.Zero, 0);
            // If setting the OID fails, the handle is destroyed before rethrowing, so a failed
            // Construct leaves no open handle.
            try
            {
                Handle.SetParam(handle, 10, m_ParamsOid, 0);
            }
            catch
            {
                handle.Destroy();

                throw;
            }

            return handle;
        }

        private string m_ParamsOid;
    }
}
