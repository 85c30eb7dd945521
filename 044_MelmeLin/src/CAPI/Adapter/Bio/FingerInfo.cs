/*
 * Adapts a native IFingerData to IFingerInfo, converting its integer finger index to EFinger;
 * TemplateBuilder reads FingerData back to build match templates, so only this class is accepted
 * there.
 */
using Aladdin.CAPI;
using MelmeLin.Common.Bio;
using SYRERIX.Common;

namespace MelmeLin.CAPI.Adapter.Bio
{
    internal class FingerInfo : IFingerInfo
    {
        private readonly IFingerData m_FingerData;

        public FingerInfo(IFingerData fingerData)
        {
            Helpers.CheckNull(fingerData, "fingerData");
            m_FingerData = fingerData;
        }

        public EFinger FingerIndex { get { return (EFinger) m_FingerData.FingerIndex(); } }
        internal IFingerData FingerData { get { return m_FingerData; } }
    } // class FingerInfo
}
