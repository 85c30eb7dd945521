/*
 * Decides whether collected identity entries belong to a given token model by finding the
 * ModelName and TokenClass entries and comparing their values with the model's name and device
 * type text. The priority string is fixed at construction and returned unchanged.
 */
using Aladdin.CAPI.SCard.RuToken.Localization;
using Aladdin.Logging;
using log4net;
using System.Linq;


namespace Aladdin.CAPI.SCard.RuToken
{
    public class CRtModelDataVerifier : ITokenModelVerifier
    {
        protected readonly log4net.ILog m_logger =
            LogManager.GetLogger("ServicesLogging");

        protected readonly string m_priority;


        [PublicAspect()]
        public CRtModelDataVerifier(string priority)
        {
            m_priority = priority;
        }



        [PublicAspect()]
        public LockRequierdEnum LockRequired
        {
            get { return LockRequierdEnum.notUsed; }
        }


        [PublicAspect()]
        public string Priority()
        {
            return m_priority;
        }



        [PublicAspect()]
        public bool IsCorrectModel(INamedData[] identityData, ITokenModel model, IReaderSession reader_session)
        {
            
            // FirstOrDefault takes the first entry with each name, so later duplicates are
            // ignored, and gives null when no entry has that name.
            INamedData modelName =
                identityData.FirstOrDefault(data => (data.Name() == "ModelName"));
            INamedData tokenClass =
                identityData.FirstOrDefault(data => (data.Name() == "TokenClass"));

            // Both entries must be present, so any array lacking either one, including an empty
            // one, gives false.
            if ((modelName != null) && (tokenClass != null))
            {
                if (modelName.Value() == model.Name())
                {
                    // The comparison is ordinal and case-sensitive on the enum's ToString text.
                    return tokenClass.Value() == model.DeviceType().ToString();
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
    }
}
