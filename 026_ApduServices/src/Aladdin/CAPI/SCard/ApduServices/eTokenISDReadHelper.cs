using Aladdin.CAPI;
using Aladdin.CAPI.SCard;
using Aladdin.CAPI.SCard.PCSC;
using log4net;

namespace Aladdin.CAPI.SCard.ApduServices
{
    /// <summary>
    /// Declares no members and stays internal to the assembly.
    /// </summary>
    class eTokenISDReadHelper
    {
    }
}
