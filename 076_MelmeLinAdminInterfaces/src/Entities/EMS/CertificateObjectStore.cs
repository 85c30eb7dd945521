using System;
using System.ComponentModel;
using MelmeLin.Common.Localization;

namespace MelmeLin.Admin.Interfaces.Entities.EMS
{
    /// <summary>
    /// Объединяет типы сертификатов, которые могут быть хранилищами: пользовательский, системный, файловый.
    /// </summary>
    [Flags]
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum CertificateObjectStore
    {
        /// <summary>
        /// Хранилище сертификата компьютера (системное).
        /// </summary>
        Machine = 1,

        /// <summary>
        /// Хранилище текущего пользователя.
        /// </summary>
        User = 2,

        /// <summary>
        /// Сертификат в файле.
        /// </summary>
        File = 4,
        
        /// <summary>
        /// Папка ключевого носителя
        /// </summary>
        Token = 8
    }
}
