namespace MelmeLin.Admin.Interfaces.Actions.WorkstationSync
{
    /// <summary>
    /// Элементы в перечисления используются для этапов синхронизации для логирования происходящих процессов
    /// </summary>
    public enum WorkstationSyncInternalStage
    {
        /// <summary>
        /// Синхронизация, процесс недоопределен
        /// </summary>
        Unknown,

        /// <summary>
        /// Этап перечисления ресурсных устройств на рабочей станции
        /// </summary>
        EnumCryptoDeviceObjects,

        /// <summary>
        /// Этап обновления лицензий ресурсных устройств на рабочей станции
        /// </summary>
        UpdateCryptoDeviceLicenses,

        /// <summary>
        /// Этап перечисления сертификатов на рабочей станции
        /// </summary>
        EnumCertificates,

        /// <summary>
        /// Этап чтения сертификатов из хранилища машины на рабочей станции
        /// </summary>
        ReadMachineCertificates,

        /// <summary>
        /// Этап чтения сертификатов из пользовательского хранилища на рабочей станции
        /// </summary>
        ReadUserCertificates,

        /// <summary>
        /// Этап чтения сертификатов из файлов на рабочей станции
        /// </summary>
        ReadFileCertificates,

        /// <summary>
        /// Этап удаления сертификатов из хранилища машины на рабочей станции
        /// </summary>
        DeleteMachineCertificates,

        /// <summary>
        /// Этап удаления сертификатов из пользовательского хранилища на рабочей станции
        /// </summary>
        DeleteUserCertificates,

        /// <summary>
        /// Этап удаления сертификатов из файлов на рабочей станции
        /// </summary>
        DeleteFileCertificates
    }
}
