using System.ServiceModel;
using MelmeLin.Admin.Interfaces.Actions;
using MelmeLin.Common.SDKBase;

namespace MelmeLin.Interfaces.EMS
{
    /// <summary>
    /// Провайдер логики enroll-процесса
    /// </summary>
    public interface IEnrollManager
    {
        /// <summary>
        /// Начало enroll-сессии
        /// </summary>
        /// <param name="enrollParams">Параметры новации</param>
        /// <param name="actionBehaviourType">Вид работ над токеном. Под токеном понимается закупоренное устройство или СП. Если действие актуально только для одного - используется вид работ с данным устройством</param>
        /// <returns>Данные, которые необходимо получить от токена</returns>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        ActionDataToClient StartEnroll(EnrollActionParams enrollParams, ActionBehaviourType actionBehaviourType);

        /// <summary>
        /// Обработка данных, полученных от токена процессом новации
        /// </summary>
        /// <param name="dataToServer">Полученные данные</param>
        /// <param name="dataToClient">Данные токену</param>
        /// <returns></returns>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        bool ProcessEnroll(ActionDataToServer dataToServer, out ActionDataToClient dataToClient);

        /// <summary>
        /// Проверяет, требуется ли синхронизация/привязка
        /// </summary>
        /// <param name="dataToServer">Данные, полученные на сервер</param>
        /// <returns>True - требуется, false - не требуется</returns>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        bool IsNeedSync(ActionDataToServer dataToServer);
    }
}
