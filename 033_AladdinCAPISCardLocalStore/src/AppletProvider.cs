/*
 * Exposes the applet described above to the token environment and needs no locking. Each access to
 * SupportedApplets and each call to GetSCardApplets builds a new AppletDescription, so
 * configuration is read again every time.
 */
using Aladdin.CAPI.Environment;

namespace Aladdin.CAPI.SCard.LocalStore
{
    /// <include file='Approvals.xmldoc' path='doc/member[@name="AppletProvider"]/*'/>
    public class AppletProvider : IAppletProvider
    {
        IEnvironment mEnvironment;

        public AppletProvider(IEnvironment environment)
        {
            mEnvironment = environment;
        }

        public LockRequierdEnum LockRequired
        {
            get { return LockRequierdEnum.notUsed; }
        }

        /// <include file='Approvals.xmldoc' path='doc/member[@name="AppletProvider.SupportedApplets"]/*'/>
        public IAppletDescription[] SupportedApplets
        {
            get { return new IAppletDescription[] { new AppletDescription(mEnvironment) }; }
        }

        /// <include file='Approvals.xmldoc' path='doc/member[@name="AppletProvider.GetSCardApplets"]/*'/>
        public IApplet[] GetSCardApplets(IReaderSession readerSession)
        {
            // The applet is offered only when the reader reports no card (GetCard returns null).
            // With a card present, the result is an empty array.
            if (readerSession.Reader.GetCard() == null)
            {
                return new IApplet[] { new AppletDescription(mEnvironment) };
            }
            return new IApplet[] { };
        }
    }
}
