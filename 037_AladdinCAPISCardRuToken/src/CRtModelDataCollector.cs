/*
 * Gathers two identity entries for a reader session, the applet's model name and its token class
 * as text, so a model verifier can match them against a token model. It asks the shared token
 * environment for the session's smart-card applets, requires exactly one, and reads that applet's
 * info service as a CBaseRtPkcs11Info.
 */
using System;

using Aladdin.CAPI.SCard.RuToken.Localization;
using Aladdin.Logging;
using log4net;

namespace Aladdin.CAPI.SCard.RuToken
{
    public class CRtModelDataCollector : ITokenIdentityCollector
    {
        protected readonly log4net.ILog m_logger =
            LogManager.GetLogger("ServicesLogging");
        protected readonly ITokenEnvironment m_token_environment;


        [PublicAspect()]
        public CRtModelDataCollector(ITokenEnvironment env)
        {
            m_token_environment = env;
        }



        public LockRequierdEnum LockRequired
        {
            // Always needLock, unlike the unique-data collector and the model verifier, which
            // report notUsed.
            get { return LockRequierdEnum.needLock; }
        }
        
        [PublicAspect()]
        public INamedData[] ReadIdentityData(IReaderSession readerSession)
        {
            // Readers whose name lacks "Belromex" give an empty array, which the verifier then
            // rejects because both entries are missing.
            if(!readerSession.Reader.Name.Contains("Belromex"))
            {
                return new INamedData[] { };
            }
            IApplet[] applets = m_token_environment.TokenServices.GetSCardApplets(readerSession);

            // Both zero applets and more than one applet throw, so the first applet is never
            // picked from an ambiguous set.
            if (applets.Length != 1)
            {
                throw new ObjectNotFoundException(Message.E_APPLET_NOT_FOUND);
            }

            CBaseRtPkcs11Info applet_info = applets[0].GetAppletService(typeof(IAppletInfo)) as CBaseRtPkcs11Info;
            // The as cast gives null when the info service is missing or of another type; the
            // error then names the applet by its display name in the current UI culture.
            if (applet_info == null)
            {
                throw new InvalidOperationException(
                    String.Format(
                        Message.E_APPLET_INFO_HAS_INVALID_TYPE,
                        applets[0].Description.DisplayName(System.Globalization.CultureInfo.CurrentUICulture)));
            }

            // Entry names must match the strings the verifier searches for, and the token class
            // enum is turned into text so it can be compared with the model's device type text.
            return new INamedData[] {
                new CIdentityData("ModelName", applet_info.GetModelName()),
                new CIdentityData("TokenClass", applet_info.GetTokenClass().ToString())
            };
        }
    }
}
