/*
 * Exposes one applet kind. SupportedApplets returns an applet with no reader session, used for
 * description, while GetSCardApplets returns an applet bound to the given reader session only when
 * the reader name matches, and otherwise returns an empty array.
 */
using System;
using System.Linq;
using Aladdin.CAPI;
using Aladdin.CAPI.SCard;
using Aladdin.CAPI.SCard.RuToken;
using Aladdin.Logging;

namespace Aladdin.CAPI.SCard.RuTokenEcp
{
    public class CRuTokenEcpProvider : CBaseRtProvider
    {
        [PublicAspect]
        public CRuTokenEcpProvider(IEnvironment environment)
            : base(environment)
        {
        }

        public override IAppletDescription[] SupportedApplets
        {
            get 
            {
                return new IAppletDescription[] { new CRuTokenEcpApplet(m_environment) };
            }
        }

        [PublicAspect]
        public override IApplet[] GetSCardApplets(IReaderSession readerSession)
        {
            // String.Contains does an ordinal, case-sensitive substring test, so a reader name
            // with different letter case is not matched.
            if (readerSession.Reader.Name.Contains("Belromex Rutoken ECP"))
            {
                return new IApplet[] { new CRuTokenEcpApplet(m_environment, readerSession) };
            }
            else
            {
                return new IApplet[] { };
            }
        }
    }
}
