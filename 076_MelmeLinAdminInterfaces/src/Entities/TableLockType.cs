namespace MelmeLin.Admin.Interfaces.Entities
{
    /// <summary>
    /// Тип блокировки таблицы
    /// </summary>
    public enum TableLockType
    {
        /// <summary>
        /// Без блокировки
        /// </summary>
        NoLock = 0,

        /// <summary>
        /// Блокировка на обновление
        /// </summary>
        UpdLock = 1,

        /// <summary>
        /// Монопольная блокировка
        /// </summary>
        XLock = 2
    }
}
