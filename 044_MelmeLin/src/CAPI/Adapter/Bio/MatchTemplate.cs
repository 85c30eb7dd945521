/*
 * Wraps a native finger match template built by TemplateBuilder, converting the native integer
 * finger index to EFinger; InternalTemplate hands the native object back to adapter code that
 * needs it.
 */
using Aladdin.CAPI;
using MelmeLin.Common.Bio;
using SYRERIX.Common;

namespace MelmeLin.CAPI.Adapter.Bio
{
    internal class MatchTemplate : IMatchTemplate
    {
        private readonly IFingerMatchTemplate m_NativeTemplate;

        public MatchTemplate(IFingerMatchTemplate matchTemplate)
        {
            Helpers.CheckNull(matchTemplate, "matchTemplate");
            m_NativeTemplate = matchTemplate;
        }

        public EFinger FingerIndex { get { return (EFinger) m_NativeTemplate.FingerIndex(); } }

        internal IFingerMatchTemplate InternalTemplate { get { return m_NativeTemplate; } }

    } // class MatchTemplate
}
