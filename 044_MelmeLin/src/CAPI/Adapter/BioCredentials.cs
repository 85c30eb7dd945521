/*
 * Credential types carrying a fingerprint match template, alone or together with a PIN, which
 * BioAuthenticator.ValidateCredentials consumes.
 */
using SYRERIX.Common;
using MelmeLin.Common.Crypto;
using MelmeLin.Common.Bio;

namespace MelmeLin.CAPI.Adapter
{
    class BioCredentials : IAppletCredential
    {
        #region IAppletCredential Members

        public BioCredentials(IMatchTemplate matchTemplate)
        {
            Helpers.CheckNull(matchTemplate, "MatchTemplate");
            MatchTemplate = matchTemplate;
        }

        public IMatchTemplate MatchTemplate { get; private set; }

        #endregion
    }

    class PinAndBioCredentials : IAppletCredential
    {
        #region IAppletCredential Members

        /// <summary>
        /// Neither argument is checked here. A null template is reported by ValidatePinAndBio as
        /// E_EAP_CAPI_TEMPLATE_NOT_SPECIFIED, and the PIN reaches GetEncodedTicket as given.
        /// </summary>
        public PinAndBioCredentials(string pin, IMatchTemplate matchTemplate)
        {
            Pin = pin;
            MatchTemplate = matchTemplate;
        }

        public string Pin { get; private set; }
        public IMatchTemplate MatchTemplate { get; private set; }

        #endregion
    }
}
