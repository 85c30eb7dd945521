using System;
using System.ServiceModel;
using SYRERIX.Common.Net35Extensions;
using SYRERIX.Common.Host;

namespace MelmeLin.Admin.Interfaces.Entities
{
    /// <summary>
    /// Сервис управления профилем
    /// </summary>
    [ServiceContract]
    public interface IProfileService
    {
        /// <summary>
        /// Получение метаданных по коду
        /// </summary>
        /// <param name="code">Код</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("PROFILEMETADATA_READ")]
        ProfileMetadata GetProfileMetadataByCode(string code);

        /// <summary>
        /// Получение списка профилей по системе, пользователю и типу параметра метаданных
        /// </summary>
        /// <param name="resSystId">Идентификатор СР</param>
        /// <param name="userId">Пользователь</param>
        /// <param name="profileMetadata">Тип метаданных</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("PROFILE_READ")]
        Profile[] GetUserProfiles(int resSystId, int userId, Int32? profileMetadata);
    }
}
