/*
 * Accepts a model only when the card's ATR matches one of the model's ATR/mask pairs and the
 * "JaCartaTag" entry equals the model name, ignoring case. The tag is checked only after the ATR
 * matched; the constructor fixes the lock requirement to needLock.
 */
using Aladdin.CAPI;
using System;
using Aladdin.CAPI.Environment;
using Aladdin.CAPI.SCard;
using Aladdin.CAPI.SCard.PCSC;
using Aladdin.SecureLogon;
using log4net;
using System.Runtime.Remoting.Metadata.W3cXsd2001;

namespace Aladdin.CAPI.SCard.ApduServices
{
    public class JaCartaVerifier : BaseModelVerifier
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        public JaCartaVerifier(string priority) :
            base(priority, LockRequierdEnum.needLock)
        {
        }

        public override Boolean IsCorrectModel(
            INamedData[] identityData,
            ITokenModel model,
            IReaderSession reader_session
        )
        {
            m_Log.InfoFormat("{0}: Check by ATR-JaCartaTag", model.FriendlyName());
            if ( CheckAtr(identityData, model) && CheckJacartaTag(identityData, model))
                return true;
            return false;
        }
    }
}
