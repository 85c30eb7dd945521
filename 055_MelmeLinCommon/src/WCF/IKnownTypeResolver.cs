using System;
using System.Collections.Generic;

namespace MelmeLin.Common.WCF
{
    /// <summary>
    /// Описывает сущность класса возвращающего коллекцию типов известных для сервиса.
    /// </summary>
    public interface IKnownTypeResolver
    {
        /// <summary>
        /// Возвращает коллекцию данных для сериализации.
        /// </summary>
        /// <returns>Коллекция типов.</returns>
        IEnumerable<Type> GetTypes();
    }
}
