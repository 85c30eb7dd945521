/*
 * Error handler for this applet that adds no logic of its own: ThrowError passes every status code
 * straight to the base handler.
 */
using Aladdin.CAPI;
using Aladdin.CAPI.SCard.Apdu;
using Aladdin.Logging;

namespace Aladdin.CAPI.SCard.FkcCryptotoken
{
    internal sealed class CFkcApduErrorApp : CBaseErrorApp
    {
        [DebugAspect]
        public CFkcApduErrorApp() { }

        [DebugAspect]
        public override void ThrowError(ushort error)
        {
            base.ThrowError(error);
        }
    }
}
