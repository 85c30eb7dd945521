/*
 * Accepts a model only when five checks pass in this order: ATR against the model's masks, an ISD
 * probe that must return no TLV data, the applet list, case type and memory. Because &&
 * short-circuits, commands reach the card only when its ATR has already matched.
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
    public class eTokenVerifier : BaseModelVerifier
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        public eTokenVerifier(string priority) :
            base(priority, LockRequierdEnum.notUsed)
        {
        }

        public override Boolean IsCorrectModel(
            INamedData[] identityData,
            ITokenModel model,
            IReaderSession readerSession
        )
        {
            m_Log.InfoFormat("{0}: Check by ATR-appletID-caseType-memory", model.FriendlyName());
            if (CheckAtr(identityData, model) && CheckIsdApplet(readerSession) && CheckApps(identityData, model)
                && CheckCaseType(identityData, model) && CheckMemory(identityData, model))
                return true;                           
            return false;
        }
    }
}
