/*
 * Gives code in this assembly one static access point to TALEnvironment.Instance through an
 * abstract helper class.
 */
using Aladdin.CAPI.Environment;

namespace MelmeLin.CryptoCore
{
    internal abstract class EnvironmentHelper
    {
        #region Properties

        public static TALEnvironment CurrentEnvironment
        {
            // Reads TALEnvironment.Instance on every access; this class caches nothing.
            get { return TALEnvironment.Instance; }
        }

        #endregion
    }
}
