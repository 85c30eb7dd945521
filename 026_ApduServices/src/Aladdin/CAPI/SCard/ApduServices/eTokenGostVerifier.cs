/*
 * Accepts a model when the card's ATR matches one of the model's ATR/mask pairs and the card's
 * "appletID" entries name exactly the model's installed applets. The applet comparison runs only
 * after the ATR matched; the lock requirement is fixed to needLock.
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
    public class eTokenGostVerifier : BaseModelVerifier
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        public eTokenGostVerifier(string priority)
            : base(priority, LockRequierdEnum.needLock)
        {
        }

        public override Boolean IsCorrectModel(
            INamedData[] identityData,
            ITokenModel model,
            IReaderSession readerSession
        ) {
            m_Log.InfoFormat("{0}: Check by ATR-appletID", model.FriendlyName());
            if ( CheckAtr(identityData, model) && CheckApps(identityData, model) )
                return true;                           
            return false;
        }
    }
}
