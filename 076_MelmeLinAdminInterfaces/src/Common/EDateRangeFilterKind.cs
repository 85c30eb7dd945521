namespace MelmeLin.Admin.Interfaces.Common
{
    /// <summary>
    /// Вид фильтра: Период или Период вчера, сегодня, последние 30 дней и т.д.
    /// </summary>
    public enum EDateRangeFilterKind
    {
        /// <summary>
        /// Не использовать
        /// </summary>
        None = 0,

        /// <summary>
        /// Последний час
        /// </summary>
        LastHour = 1,

        /// <summary>
        /// Последние 24 часа
        /// </summary>
        Last24Hours = 2,

        /// <summary>
        /// Последние 7 дней
        /// </summary>
        Last7Days = 3,

        /// <summary>
        /// Последние 30 дней
        /// </summary>
        Last30Days = 4,

        /// <summary>
        /// За сегодня
        /// </summary>
        Today = 5,

        /// <summary>
        /// Текущая неделя
        /// </summary>
        Week = 6,

        /// <summary>
        /// Текущий месяц
        /// </summary>
        Month = 7,

        /// <summary>
        /// Пользовательский период
        /// </summary>
        Custom = 8,

        DailyOnly = 9
    }
}
