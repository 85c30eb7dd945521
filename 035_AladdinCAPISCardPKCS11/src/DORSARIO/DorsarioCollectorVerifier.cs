/*
 * Reads a card's form factor through a PKCS#11 module and decides whether identity data read from
 * a token matches a given token model. ReadIdentityData returns a single "FormFactor" entry.
 * IsCorrectModel also needs one or more "appletID" entries in the same array, so it rejects output
 * that carries only the form factor. Priority returns the string given to the string constructor.
 */
using System;
using System.Linq;
using Aladdin.CAPI;
using Aladdin.CAPI.PKCS11;
using Aladdin.CAPI.SCard.Localization;
using Aladdin.Logging;
using log4net;

namespace Aladdin.CAPI.SCard.PKCS11.DORSARIO
{
    public class DorsarioCollectorVerifier : ITokenIdentityCollector, ITokenModelVerifier
    {
        #region Инициализация

        private readonly log4net.ILog m_Logger;

        /// <summary>
        /// Stays null when the instance is built with the ITokenEnvironment constructor, so
        /// Priority then returns null.
        /// </summary>
        private readonly string m_Priority;
        
        [PublicAspect]
        public DorsarioCollectorVerifier(ITokenEnvironment env)
        {
            m_Logger = LogManager.GetLogger("ServicesLogging");
        }

        [PublicAspect]
        public DorsarioCollectorVerifier(string priority)
        {
            m_Logger = LogManager.GetLogger("ServicesLogging");
            m_Priority = priority;
        }

        #endregion

        [PublicAspect]
        public INamedData[] ReadIdentityData(IReaderSession readerSession)
        {
            // The module is created on every call, then located by the reader's name to find the
            // slot whose device form factor is queried.
            var isbc = new DorsarioModule("isbc_pkcs11_main.dll");
            var slotID = isbc.FindReaderSlot(readerSession.Reader.Name);
            var factor = isbc.IdentifyDeviceFormFactor(slotID);
            return new[]
                {
                    new CIdentityData("FormFactor",
                                      FormFactorToString(factor)
                        )
                };
        }

        /// <summary>
        /// Only Classic maps to "Classic" and every other value maps to "SCard"; these strings are
        /// later compared with the model's CaseType.
        /// </summary>
        private String FormFactorToString(FormFactorEnum formFactor)
        {
            switch (formFactor)
            {
                case FormFactorEnum.Classic:
                    return "Classic";
                default:
                    return "SCard";
            }
        }

        #region Implementation of ITokenIdentityCollector
        public virtual LockRequierdEnum LockRequired
        {
            get
            {
                return LockRequierdEnum.needLock;
            }
        }

        #endregion

        #region Implementation of Priority

        [PublicAspect]
        public string Priority()
        {
            return m_Priority;
        }

        #endregion

        #region Implementation of ITokenModelVerifier

        [PublicAspect]
        public bool IsCorrectModel(INamedData[] identityData, ITokenModel model, IReaderSession readerSession)
        {
            var result = false;

            // FindAll returns an empty array rather than null when nothing matches, so the Length
            // test is the one that rejects data with no applet IDs.
            var apps = Array.FindAll(identityData, data => data.Name() == "appletID");
            var formFactor = identityData.FirstOrDefault(data => data.Name() == "FormFactor");
            if (
                    apps != null
                    && apps.Length > 0
                    && formFactor != null
                    && CheckFormFactor(formFactor, model)
                    && CheckApplets(apps, model)
                )
                result = true;
            return result;
        }

        #endregion

        [PublicAspect]
        private bool CheckApplets(INamedData[] applets, ITokenModel tokenModel)
        {
            bool result = true;
            foreach (var app in applets)
            {
                // Guid.Parse throws on a value that is not a GUID, so a malformed appletID raises
                // an exception instead of returning false.
                if (
                    Array.Find(tokenModel.InstalledApplets(),
                               a => Guid.Parse(app.Value()) == a.Id) == null
                    )
                {
                    result = false;
                    break;
                }
            }
            return result;
        }

        [PublicAspect]
        private bool CheckFormFactor(INamedData formFactor, ITokenModel tokenModel)
        {
            // Uses a case-sensitive ordinal string comparison.
            return  formFactor.Value()==tokenModel.CaseType();
        }
    }
}
