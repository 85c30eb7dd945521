/*
 * Callback shapes: one authentication step's exchange list, a fingerprint image event, and
 * progress with its source, success flag and message.
 */
using System.Collections.Generic;

namespace Aladdin.CAPI
{
    public delegate void AuthSequenceStep(List<INamedData> exchangeData);

    public delegate void ImageReceiveEvent(IFingerImage img, enumImagePresence present, enumImageCondition condition, int quality);

    public delegate void ProgressCallback(IReaderSession eventSource, bool resultCode, string message);
}
