using Aladdin.CAPI;
using MelmeLin.Common.Crypto;

namespace MelmeLin.CAPI.Adapter.SyncStub
{
    /// <summary>
    /// Keeps the key pair of an in-memory container beside its token description.
    /// </summary>
    public class InternalKeyPair
    {
        public ITokenKeyPair TokenKeyPair { get; set; }
        public IPublicKey PublicKey { get; set; }
        public IPrivateKey PrivateKey { get; set; }
    }
}
