/*
 * Always ends by throwing: it selects the applet, reads its free memory, and throws
 * MemoryException wrapping innerExc with the free amount when that is below minMemory, otherwise
 * innerExc itself.
 */
using System;
using System.Linq;

using log4net;

using Aladdin.CAPI;
using Aladdin.CAPI.SCard;
using Aladdin.CAPI.SCard.PCSC;

using Aladdin.SecureLogon;
using Aladdin.CAPI.Environment;

using System.Runtime.Remoting.Metadata;
using System.Runtime.Remoting.Metadata.W3cXsd2001;

namespace Aladdin.CAPI.SCard.ApduServices
{
    public class MemoryChecker
    {
        public static void CheckMemory(IApplet applet, Exception innerExc, UInt32 minMemory)
        {
            IAppletInfo appletInfo = (IAppletInfo)applet.GetAppletService(typeof(IAppletInfo));

            // Without an IAppletInfo service memory can't be read, so the original exception is
            // thrown.
            if (appletInfo == null)
                throw innerExc;

            // Select the applet
            ((IAppletService)appletInfo).Select();

            uint freeMemory = appletInfo.memoryFree();

            // E.g. minMemory 4096 with 1000 free gives MemoryException(innerExc, 1000); 4096 or
            // more free rethrows innerExc.
            if (freeMemory < minMemory)
                throw new MemoryException(innerExc, freeMemory);
            else
                throw innerExc; // Even if MemoryChecker doesn't throw any exception - we throw the inner one

        }
    }
}
