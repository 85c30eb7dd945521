using System.ServiceModel;
using log4net;

namespace MelmeLin.Client.Updater
{
    // NOTE: If you change the interface name "IEventService" here, you must also update the reference to "IEventService" in App.config.
    [ServiceContract]
    public interface IEventService
    {
        [OperationContract]
        UpdateProgress GetUpdateProgress();

        /// <summary>
        /// Tells the updater whether to retry the failed step, true to retry.
        /// </summary>
        [OperationContract]
        void SetLastActionRetryFlag(bool retry);
    }
}
