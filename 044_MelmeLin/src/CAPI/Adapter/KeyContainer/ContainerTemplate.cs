using System;
using System.Text;

namespace MelmeLin.CAPI.Adapter.KeyContainer
{
    /// <summary>
    /// Классс, описывающий шаблон.
    /// </summary>
    public class ContainerTemplate
    {
        internal ContainerTemplate(NativeContainerTemplate nativeTemplate)
        {
            DeviceAssignment = (DeviceAssignmentEnum)nativeTemplate.DeviceAssignment;

            // In these three flags the native value 0 means access is allowed, which is the
            // inverse of EventRegState.
            AuditJournalAccess = (nativeTemplate.AuditJournalAccess == 0);

            OfflineHidDriveAccess = (nativeTemplate.OfflineHidDriveAccess == 0);

            UpdateAccess = (nativeTemplate.UpdateAccess == 0);

            TokenPinPolicy = new PinPolicy(nativeTemplate.TokenPinPolicy);

            Reserved = nativeTemplate.Reserved;

            AuthenticationKeyId = nativeTemplate.AuthenticationKeyId;

            AuthorizationKeyId = nativeTemplate.AuthorizationKeyId;

            KeyContainerAssignment = (KeyContainerAssignmentEnum)nativeTemplate.KeyContainerAssignment;

            PublicRWDriveSize = nativeTemplate.PublicRWDriveSize;

            PublicRWDriveMeasure = (MeasureTypeEnum)nativeTemplate.PublicRWDriveMeasure;
            
            // Fixed-size native name fields are padded with zeros, so trailing NULs are trimmed.
            PublicRomIsoName = Encoding.ASCII.GetString(nativeTemplate.PublicRomIsoName).TrimEnd('\0');
            
            HidRomIsoName = Encoding.ASCII.GetString(nativeTemplate.HidRomIsoName).TrimEnd('\0');

            CipherAlg = (CipherAlgEnum)nativeTemplate.CipherAlg;

            // Registration is on only when the byte is exactly 1.
            EventRegState = (nativeTemplate.EventRegState == 1);

            // Each journal settings byte is validated separately, so any bad size nibble rejects
            // the whole template.
            NsdJournalSettings = new JournalSettings(nativeTemplate.NsdJournalSettings);
            OperationsJournalSettings = new JournalSettings(nativeTemplate.OperationsJournalSettings);
            SecureJournalSettings = new JournalSettings(nativeTemplate.SecureJournalSettings);
        }

        /// <summary>
        /// Назначение устройства.
        /// </summary>
        public DeviceAssignmentEnum DeviceAssignment { get; private set; }

        /// <summary>
        /// Разрешен ли доступ к журналу аудита для привелигированного устройства.
        /// </summary>
        public Boolean AuditJournalAccess { get; private set; }

        /// <summary>
        /// Разрешен ли доступ к HID-разделу для привелигированного устройства в режиме OFFLINE.
        /// </summary>
        public Boolean OfflineHidDriveAccess { get; private set; }

        /// <summary>
        /// Разрешена ли настройка доступа к НЖМД ПК и обновлению ПО для привелигированного устройства.
        /// </summary>
        public Boolean UpdateAccess { get; private set; }

        /// <summary>
        /// Политика к PIN-коду.
        /// </summary>
        public PinPolicy TokenPinPolicy { get; private set; }

        /// <summary>
        /// Зарезервированное поле.
        /// </summary>
        public Byte[] Reserved { get; private set; }

        /// <summary>
        /// Идентификатор ключа аутентификации администратор/локальный сервер аутентификации (по умолчанию 2).
        /// </summary>
        public Byte AuthenticationKeyId { get; private set; }

        /// <summary>
        /// Идентификатор ключа авторизации администратор/пользователь (по умолчанию 1).
        /// </summary>
        public Byte AuthorizationKeyId { get; private set; }

        /// <summary>
        /// Контейнер для ключей.
        /// </summary>
        public KeyContainerAssignmentEnum KeyContainerAssignment { get; private set; }

        /// <summary>
        /// Размер публичного раздела.
        /// </summary>
        public UInt64 PublicRWDriveSize { get; private set; }

        /// <summary>
        /// Тип размера публичного раздела.
        /// </summary>
        public MeasureTypeEnum PublicRWDriveMeasure { get; private set; }

        /// <summary>
        /// Имя файла публичного iso-раздела (по умолчанию пустая строка).
        /// </summary>
        public String PublicRomIsoName { get; private set; }

        /// <summary>
        /// Имя файла iso-раздела HID-раздела (по умолчанию пустая строка).
        /// </summary>
        public String HidRomIsoName { get; private set; }

        /// <summary>
        /// Алгоритм шифрования HID-раздела.
        /// </summary>
        public CipherAlgEnum CipherAlg { get; private set; }

        /// <summary>
        /// Регистрация событий в журнале НСД.
        /// </summary>
        public Boolean EventRegState { get; private set; }

        /// <summary>
        /// Настройки журнала НСД.
        /// </summary>
        public JournalSettings NsdJournalSettings { get; private set; }

        /// <summary>
        /// Настройки журнала действий пользователя.
        /// </summary>
        public JournalSettings OperationsJournalSettings { get; private set; }

        /// <summary>
        /// Настройки безопасного журнала.
        /// </summary>
        public JournalSettings SecureJournalSettings { get; private set; }
    }
}
