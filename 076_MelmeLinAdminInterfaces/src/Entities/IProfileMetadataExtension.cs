using System;

namespace MelmeLin.Admin.Interfaces.Entities
{
    /// <summary>
    /// Расширение метаданных
    /// </summary>
    public interface IProfileMetadataExtension
    {
        /// <summary>
        /// ID параметра
        /// </summary>
        string Id { get; set; }

        /// <summary>
        /// Значение по умолчанию
        /// </summary>
        string DefaultValue { get; set; }

        /// <summary>
        /// Минимальное значение
        /// </summary>
        Int32 Min { get; set; }

        /// <summary>
        /// Максимальное значение
        /// </summary>
        Int32 Max { get; set; }
    }
}
