using System.ServiceModel;
using MelmeLin.Admin.Interfaces.Actions;
using MelmeLin.Admin.Interfaces.Actions.WorkstationSync;
using MelmeLin.Common.SDKBase;

namespace MelmeLin.Interfaces.EMS
{
    /// <summary>
    /// Провайдер интеграции с ПО на рабочих станциях
    /// </summary>
    public interface IWorkstationSyncManager
    {
        /// <summary>
        /// Начало sync-сессии
        /// </summary>
        /// <param name="enrollParams">Параметры новации</param>
        /// <param name="actionBehaviourType">Вид работ над токеном. Под токеном понимается закупоренное устройство или СП. Если действие актуально только для одного - используется вид работ с данным устройством</param>
        /// <returns>Данные, которые необходимо получить от токена</returns>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        WorkstationActionDataToClient StartSync(WorkstationSyncActionParams enrollParams, ActionBehaviourType actionBehaviourType);

        /// <summary>
        /// Обработка данных, полученных процессом синхронизации
        /// </summary>
        /// <param name="dataToServer">Полученные данные</param>
        /// <param name="dataToClient">Данные клиенту</param>
        /// <returns></returns>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        bool ProcessSync(WorkstationActionDataToServer dataToServer, out WorkstationActionDataToClient dataToClient);

        /// <summary>
        /// Проверяет, требуется ли синхронизация/привязка
        /// </summary>
        /// <param name="dataToServer">Данные, полученные на сервер</param>
        /// <returns>True - требуется, false - не требуется</returns>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        bool IsNeedSync(WorkstationActionDataToServer dataToServer);

        /// <summary>
        /// Закончить синхронизацию
        /// </summary>
        /// <param name="dataToServer">Данные</param>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        void FinishSync(WorkstationActionDataToServer dataToServer);
    }
}
