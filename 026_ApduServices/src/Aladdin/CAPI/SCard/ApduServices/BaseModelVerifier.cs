/*
 * Decides whether a card matches a token model by comparing named identity entries read from the
 * card ("ATR", "appletID", "caseType", "memory", "JaCartaTag") with the model's own values.
 * Subclasses implement IsCorrectModel by chaining the protected checks with &&, so a later check
 * runs only after the earlier ones passed. Each lookup uses CIdentityFind by name, and a missing
 * entry means no match. Only CheckIsdApplet sends commands through the reader session. Priority
 * and lock requirement are fixed at construction and returned unchanged.
 */
using Aladdin.CAPI;
using System;
using System.Collections.Generic;
using Aladdin.CAPI.Environment;
using Aladdin.CAPI.SCard;
using Aladdin.CAPI.SCard.PCSC;
using Aladdin.SecureLogon;
using log4net;
using System.Collections;
using System.Runtime.Remoting.Metadata.W3cXsd2001;

namespace Aladdin.CAPI.SCard.ApduServices
{
    public abstract class BaseModelVerifier : ITokenModelVerifier
    {
        protected log4net.ILog m_Log;
        protected string m_Priority;
        protected LockRequierdEnum m_LockRequired;

        /// <summary>
        /// Конструктор
        /// </summary>
        public BaseModelVerifier(string priority, LockRequierdEnum lockRequired)
        {
            m_Priority = priority;
            m_LockRequired = lockRequired;
            m_Log = log4net.LogManager.GetLogger("ModelLogging");
        }

        /// <summary>
        /// Each subclass returns true when the card described by identityData, and for checks that
        /// send commands readerSession, belongs to model.
        /// </summary>
        public abstract Boolean IsCorrectModel(
            INamedData[] identityData,
            ITokenModel model,
            IReaderSession readerSession
        );

        public virtual LockRequierdEnum LockRequired
        {
            get { return m_LockRequired; }
        }

        public virtual string Priority()
        {
            return m_Priority;
        }

        protected Boolean CheckIsdApplet(IReaderSession readerSession)
        {
            bool result = true;
            m_Log.Info("Select ISD applet");

            // The answer to this select is not inspected; the read that follows decides the
            // result.
            byte[] select_ISD = { 0x00, (byte)0xa4, (byte)0x04, (byte)0x00, (byte)0x07, (byte)0xa0, (byte)0x00, (byte)0x00, (byte)0x01, (byte)0x51, (byte)0x00, (byte)0x00 };
            readerSession.SendCommand(select_ISD, 0x100);

            m_Log.Info("Read tlv data");
            byte[] read_tlv = { (byte)0x00, (byte)0xca, (byte)0x00, (byte)0x01, (byte)0x00 }; //Read ISD based Aladdin TLV container
            // True only when the answer is at most 2 bytes, meaning the card returned no TLV
            // content; any answer carrying data makes the check fail.
            result = readerSession.SendCommand(read_tlv, 0x100).Length > 2 ? false : true;
            return result;
        }

        /// <summary>
        /// Masked comparison: a byte matches when the bits set in the mask agree, e.g. card 3B 95,
        /// model 3B 00, mask FF 00 gives 3B 00 on both sides and matches.
        /// </summary>
        private Boolean CheckAtr(byte[] cardAtr, byte[] modelAtr, byte[] modelMask)
        {
            int len = cardAtr.Length;
            byte b;
            int m = modelAtr.Length;
    
            // All three arrays must have the same length; any difference is a mismatch even if the
            // masked bytes would agree.
            if ((len == m) && (m == modelMask.Length)){
                for(int i = 0; i < len; i++) {
                    b = modelMask[i];
                    if ((byte)(cardAtr[i] & b) != (byte)(modelAtr[i] & b))
                        return false;
                }
                return true;
            }		
            return false;
        }

        /// <summary>
        /// Pairs the model's ATRs with its masks by position and succeeds on the first pair that
        /// matches. A model with no ATR never matches, and the walk stops when either sequence runs
        /// out.
        /// </summary>
        private Boolean CheckAtr(byte[] cardAtr, ITokenModel model)
        {
            bool result = false;
            IEnumerator<byte[]> atrs = model.ATR(); IEnumerator<byte[]> atrsMask = model.ATRMask();
            if (atrs.MoveNext())
            {
                while (atrsMask.MoveNext())
                {
                    if (CheckAtr(cardAtr, atrs.Current, atrsMask.Current))
                    {
                        result = true;
                        break;
                    }
                    if (!atrs.MoveNext())
                        break;
                }
            }
            return result;
        }

        protected Boolean CheckAtr(INamedData[] identityData, ITokenModel model) {
            m_Log.Info("ATR check");
            // Uses the first "ATR" entry; its value is hex text that SoapHexBinary turns into
            // bytes.
            INamedData atr = Array.Find<INamedData>(identityData,
                new System.Predicate<INamedData>((new CIdentityFind("ATR")).CheckName));
            if (atr == null)
                return false;
            Byte[] cardAtr = SoapHexBinary.Parse(atr.Value()).Value;
            return (CheckAtr(cardAtr, model)) ? true : false;
        }

        /// <summary>
        /// The "appletID" entry count must equal the number of installed applets, and every model
        /// applet Id, as text, must appear among the entry values. E.g. model {A, B} with entries
        /// B, A matches; entries A, A fail because B is not found.
        /// </summary>
        protected Boolean CheckApps(INamedData[] identityData, ITokenModel model) {
            m_Log.Info("appletID check");
            IAppletDescription [] apps = model.InstalledApplets();
            int len = apps.Length;
            INamedData[] mapping = Array.FindAll<INamedData>(identityData,
                new System.Predicate<INamedData>((new CIdentityFind("appletID")).CheckName));
            if (mapping == null)
                return false;
            if (mapping.Length != len)
                return false;
            for(int i = 0; i < len; i++){
                if(Array.Find<INamedData>(mapping,
                    new System.Predicate<INamedData>((new CIdentityFind(apps[i].Id.ToString())).CheckValue)) == null)
                    return false;
            }
            return true;
        }

        protected Boolean CheckCaseType(INamedData[] identityData, ITokenModel model) {
            m_Log.Info("caseType check");
            INamedData caseType = Array.Find<INamedData>(identityData,
                new System.Predicate<INamedData>((new CIdentityFind("caseType")).CheckName));
            if (caseType == null)
                return false;
            // The entry value must equal the model's case type exactly.
            return (caseType.Value() == model.CaseType()) ? true : false;
        }

        protected Boolean CheckMemory(INamedData[] identityData, ITokenModel model) {
            m_Log.Info("memory check");
            INamedData memory = Array.Find<INamedData>(identityData,
                new System.Predicate<INamedData>((new CIdentityFind("memory")).CheckName));
            if (memory == null)
                return false;
            return (memory.Value() == model.Memory()) ? true : false;
        }
        protected Boolean CheckJacartaTag(INamedData[] identityData, ITokenModel model)
        {
            m_Log.Info("JaCartaTag check");
            byte result = 0;
            INamedData jacartaTag = Array.Find<INamedData>(identityData,
                new System.Predicate<INamedData>((new CIdentityFind("JaCartaTag")).CheckName));
            if (jacartaTag != null)
            {
                // Both names are lowered before comparing, so "JaCarta" and "JACARTA" match; a
                // missing tag leaves result at 0 and gives false.
                if (0 == (model.Name().ToLower()).CompareTo(((String)jacartaTag.Value()).ToLower()))
                    result = 1;
            }
            return (result == 0) ? false : true;
        }
    }
}
