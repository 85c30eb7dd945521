using System;
#pragma warning disable CS1591

namespace Aladdin.CAPI.SCard.Apdu
{
    /// <summary>
    /// Device queries; sizes are uint, random request capped at ushort.
    /// </summary>
    public interface IApduInfo
    {
        // Проверка режима FIPS
        bool IsFips();

        // Получение версии
        byte[] Version(TInfoType info_type);

        // Получение ID
        byte[] Id(TInfoType info_type);

        // Получение цвета
        TApduColor Color();

        // Получение размера памяти
        uint FreeMemory();
        /// <summary>
        /// Total memory, paired with FreeMemory.
        /// </summary>
        uint TotalMemory();

        // Получение N случайных байт 
        byte[] Random(ushort random_size);
    }
    #pragma warning restore CS1591
}
