namespace MelmeLin.Common.Entity
{
    /// <summary>
    /// Интерфейс для профильных сущностей, хранящихся в БД.
    /// </summary>
    public interface IProfileEntity
    {
        /// <summary>
        /// Id записи в таблице, хранящей профильные значения.
        /// </summary>
        int Id { get; }

        /// <summary>
        /// Id профиля, в котором хранится данная сущность.
        /// </summary>
        int ProfileId { get; }

        /// <summary>
        /// Версия профиля для данной сущности.
        /// </summary>
        int ObjectVersion { get; }

        /// <summary>
        /// Id метаданных - сгруппированных по типу сущностей значений.
        /// </summary>
        int ProfileMetadataId { get; }

        /// <summary>
        /// Код сущности.
        /// </summary>
        string Code { get; }

        /// <summary>
        /// Наименование сущности.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Описание сущности.
        /// </summary>
        string Description { get; }


        /// <summary>
        /// Безопасно попробовать считать значение по его коду.
        /// </summary>
        /// <typeparam name="T">Тип значения.</typeparam>
        /// <param name="valueCode">Код значения.</param>
        /// <param name="value">Считанное значение. Если его не получилось
        /// считать, то будет инициализировано
        ///  default(T)</param>
        /// <returns>true если удалось успешно считать значение, иначе false.</returns>
        bool TryGetProfileValue<T>(string valueCode, out T value);

        /// <summary>
        /// Считать значение по его коду.
        /// </summary>
        /// <typeparam name="T">Тип значения.</typeparam>
        /// <param name="valueCode">Код значения.</param>
        /// <returns>Если неполучилось считать значение, то будет выброшено исключение.</returns>
        T GetProfileValue<T>(string valueCode);
    }
}
