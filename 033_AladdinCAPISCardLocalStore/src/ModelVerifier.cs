/*
 * Stores a priority string passed in at construction and returns it unchanged. IsCorrectModel
 * always returns false, so this verifier matches no token model.
 */
using Aladdin.CAPI.Environment;


namespace Aladdin.CAPI.SCard.LocalStore
{
    public class ModelVerifier : ITokenModelVerifier
    {
        private string mPriority;

        public ModelVerifier(string priority)
        {
            mPriority = priority;
        }

        public LockRequierdEnum LockRequired
        {
            get { return LockRequierdEnum.notUsed; }
        }

        public bool IsCorrectModel(INamedData[] identityData,
            ITokenModel model, IReaderSession reader_session)
        {
            // The identity data, model and session are ignored.
            return false;
        }

        public string Priority()
        {
            return mPriority;
        }
    }
}
