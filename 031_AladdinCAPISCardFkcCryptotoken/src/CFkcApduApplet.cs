/*
 * Ties a reader session to a fixed eight-byte applet identifier and to the error and info handlers
 * that the base applet class reads through these overrides.
 */
using Aladdin.CAPI.SCard.Apdu;
using Aladdin.Logging;

namespace Aladdin.CAPI.SCard.FkcCryptotoken
{
    internal sealed class CFkcApduApplet : CBaseApduApplet
    {
        [PublicAspect]
        public CFkcApduApplet(IReaderSession reader_session) : 
            base(reader_session)
        {
            m_error_app = new CFkcApduErrorApp();
            // The error handler is built first because the info handler takes it and uses it to
            // check each command response.
            m_info_app = new CFkcApduInfoApp(reader_session, m_error_app);
        }

        // InfoApp
        public override IApduInfo InfoApp => m_info_app;

        // ErrorApp
        protected override IApduError ErrorApp => m_error_app;

        // Aid
        protected override byte[] Aid
        {
            get { return m_aid; }
        }

        private readonly IApduInfo m_info_app;
        private readonly IApduError m_error_app;
        private readonly byte[] m_aid = new byte[] { 0xA0, 0x00, 0x00, 0x04, 0x48, 0x00, 0x08, 0x01 };
    }
}
