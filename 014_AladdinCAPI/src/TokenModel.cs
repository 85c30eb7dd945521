/*
 * Holds one token model's configured description and answers ITokenModel queries from it. The
 * constructor copies the config record's fields and parses the hex ATR list, ATR mask list and
 * special identity data into byte arrays once. Most accessors return those stored values, while
 * DeviceType maps the type string to a TokenType on each call. ReadUniqueData hands the reader
 * session to the injected unique collector. It takes the session lock only when the collector
 * needs one and the caller has not already locked the session, and releases only a lock it took
 * itself.
 */
using System;
using System.Collections.Generic;
using System.Security;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Metadata.W3cXsd2001;


namespace Aladdin.CAPI
{
    class TokenModel : ITokenModel
    {
        private IAppletDescription[] _applets;

        private Guid _Id;
        private String _Name;
        private String _FriendlyName;
        private String _FormFactor;
        private String _Memory;
        private String _Color;
        private string _Type;
        List<byte[]> m_Atr;
        List<byte[]> m_AtrMask;
        byte[] m_SpecialIdentityData;

        private ITokenUniqueCollector _uniqCollector;
        private ITokenFeatureReader m_FeatureReader;
        private TokenEnvironment m_TokenEnvironment;
        
        public TokenModel(TokenEnvironment tokenEnvironment, Environment.ConfigTokenModel modelData, ITokenUniqueCollector uniqueCollector, ITokenFeatureReader featureReader, IAppletDescription[] applets)
        {
            _applets = applets;
            _Id = modelData.Id;
            _Name = modelData.Name;
            _FriendlyName = modelData.FriendlyName;
            _FormFactor = modelData.FormFactor;
            _Memory = modelData.Memory;
            _Color = modelData.Color;
            _Type = modelData.Type;
            // Both strings must be non-null because Split is called on them, and a piece that is
            // not valid hex makes the constructor fail.
            m_Atr = StringAtrListToArrayList(modelData.Atr);
            m_AtrMask = StringAtrListToArrayList(modelData.AtrMask);
            m_SpecialIdentityData = ConvertStrToArray(modelData.SpecialId);

            _uniqCollector = uniqueCollector;
            m_FeatureReader = featureReader;
            m_TokenEnvironment = tokenEnvironment;
        }

        /// <summary>
        /// Each comma-separated piece is parsed as hex with no trimming; for example "3B02,3B03"
        /// gives two two-byte arrays. An empty string still produces one element, since Split
        /// returns one empty piece.
        /// </summary>
        private List<byte[]> StringAtrListToArrayList(String atrs)
        {
            List<byte[]> byteAtrList = new List<byte[]>();
            foreach(String atr in atrs.Split(','))
            {
                byteAtrList.Add(SoapHexBinary.Parse(atr).Value);
            }
            return byteAtrList;
        }

        /// <summary>
        /// Null or empty input gives null rather than an empty array, so SpecialData returns null
        /// when no SpecialId is configured.
        /// </summary>
        private byte[] ConvertStrToArray(String data)
        {
            byte[] array = null;
            if (data != null && data!= "")
                array = SoapHexBinary.Parse(data).Value;
            return array;
        }

        #region ITokenModel Members

        Guid ITokenModel.Id()
        {
            return _Id;
        }

        String ITokenModel.Name()
        {
            return _Name;
        }

        String ITokenModel.FriendlyName()
        {
            return _FriendlyName;
        }


        String ITokenModel.CaseType()
        {
            return _FormFactor;
        }

        string ITokenModel.Memory()
        {
            return _Memory;
        }

        string ITokenModel.Color()
        {
            return _Color;
        }

        /// <summary>
        /// Matching is exact and case-sensitive, and the config value "RuTokenLite" maps to
        /// RuTokenLITE. A null or unlisted string falls to Unknown.
        /// </summary>
        TokenType ITokenModel.DeviceType()
        {
            switch (_Type)
            {
                case "CardOS": return TokenType.CardOS;
                case "JavaToken": return TokenType.JavaToken;
                case "Virtual": return TokenType.Virtual;
                case "RuTokenS": return TokenType.RuTokenS;
                case "RuTokenECP": return TokenType.RuTokenECP;
                case "RuTokenLite": return TokenType.RuTokenLITE;
                case "RuTokenWEB": return TokenType.RuTokenWEB;
                case "RuTokenPINPAD": return TokenType.RuTokenPINPAD;
                case "RuTokenECPDUAL": return TokenType.RuTokenECPDUAL;
                case "RuTokenKAZTOKEN": return TokenType.RuTokenKAZTOKEN;
                case "DORSARIO": return TokenType.DORSARIO;
                case "ESMARTGOST": return TokenType.ESMARTGOST;
                default: return TokenType.Unknown;
            }
        }

        /// <summary>
        /// Each call returns a new enumerator over the list built in the constructor.
        /// </summary>
        IEnumerator<byte[]> ITokenModel.ATR()
        {
            return m_Atr.GetEnumerator();
        }

        IEnumerator<byte[]> ITokenModel.ATRMask()
        {
            return m_AtrMask.GetEnumerator();
        }

        byte[] ITokenModel.SpecialData()
        {
            return m_SpecialIdentityData;
        }

        IAppletDescription[] ITokenModel.InstalledApplets()
        {
            return _applets;
        }

        ITokenFeatureReader ITokenModel.FeatureReader
        {
            get { return m_FeatureReader; }
        }

        ITokenUniqueData ITokenModel.ReadUniqueData(IReaderSession readerSession)
        {
            // The lock state on entry is recorded so that the finally block undoes only a lock
            // this method acquired.
            bool bLocked = readerSession.IsLocked();
            if (!bLocked && _uniqCollector.LockRequired == LockRequierdEnum.needLock)
            {
                readerSession.Lock();
            }
            try
            {
                // The model passes itself so the collector can consult its data while reading.
                return _uniqCollector.Read(readerSession, this);
            }
            finally
            {
                // IsLocked is checked again so that Unlock is skipped if the session is no longer
                // locked after Read. A session that the caller locked beforehand is left locked.
                if
                (
                    !bLocked &&
                    _uniqCollector.LockRequired == LockRequierdEnum.needLock &&
                    readerSession.IsLocked()
                )
                {
                    readerSession.Unlock();
                }
            }
        }
        #endregion
    }
}
