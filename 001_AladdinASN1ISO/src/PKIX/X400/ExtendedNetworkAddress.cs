/*
 * Builds an ASN.1 choice between an E1634Address tagged context 0 and a PresentationAddress tagged
 * context 1, using one static item list shared by every instance.
 */
using PostSharp.Aspects;
using Aladdin.ASN1;
using Aladdin.Logging;

namespace Aladdin.ASN1.ISO.PKIX.X400
{
    ///////////////////////////////////////////////////////////////////////////
    // Extended Network Address

    public class ExtendedNetworkAddress : Choice
    {
        public ExtendedNetworkAddress() : base(info) {}

        private static readonly Item[] info;

        static ExtendedNetworkAddress()
        {
            // Unlike the first alternative, the second is marked Default rather than Optional.
            info = new Item[]
            {
                new Item(ObjectCreator<E1634Address     >.Factory(), TypeUse.Optional, Tag.Context(0)),
                new Item(ObjectCreator<PresentationAddress>.Factory(), TypeUse.Default,  Tag.Context(1))
            };
        }
    }
}
