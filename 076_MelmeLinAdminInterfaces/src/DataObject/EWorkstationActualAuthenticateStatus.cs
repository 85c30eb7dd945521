using MelmeLin.Common.Localization;

namespace MelmeLin.Admin.Interfaces.DataObject
{
    /// <summary>
    /// Актуальность информации о работоспособности рабочей станции. А именно - когда рабочая станция последний раз обращалась к серверу для передачи
    /// какой-либо информации \ или языгрузки какой-либо информации. Даже JAS-запросы также учитываются.
    /// Комментарии, почему записи баз данных были не актуальны был промежуток времени, например
    /// - сервер был недоступен и т.п.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(LocalizedEnumConverter))]
    public enum EWorkstationActualAuthenticateStatus
    {
        /// <summary>
        /// Не актуальности нет
        /// </summary>
        None = 0x00,

        /// <summary>
        /// Информация ок - - актуальная
        /// </summary>
        OK = 0x01,

        /// <summary>
        /// Не было последней аутентификации в течение сводки заданного периода времени
        /// </summary>
        NotAuthenticatedShortPeriod = 0x02,

        /// <summary>
        /// Не было последней аутентификации в течение длительного заданного периода времени
        /// </summary>
        NotAuthenticatedLongPeriod = 0x04,
    }
}
