using MelmeLin.Common;

namespace MelmeLin.Admin.Interfaces.DataObject
{
    /// <summary>
    /// Типы внутренних служб ИКСМ для которых хранится статус выполнения
    /// при помощи BeginGlobalTransaction, CommitGlobalTransaction и UnlockGlobalTransaction
    /// </summary>
    public enum GlobalStatus
    {
        /// <summary>
        /// These numbers identify services whose status is stored through the global transaction
        /// calls, so changing an existing value would break records saved under the old number.
        /// </summary>
        License = 1,            //Лицензия
        AccessList = 2,         //Политика
        AccountSystem = 3,      //Учетная система

        CryptoStorage = 4,      //АКЗ: проверка целостности
        Configuration = 5,      //Конфигурация
        CryptoStorageStateCounter = 6,//АКЗ: обновление состояния счетчика
        AccountSystemConfiguration = 7,//Конфигурация учетной системы
        Notification = 8,//Конфигурация системы нотификации
        STS = 9,//Конфигурация STS
        Profile = 0xA,//Профиль
        /// <summary>
        /// New services take the next free number; AppletTypeConfig is currently the highest at
        /// 0x0E.
        /// </summary>
        ClientEventFilter = 0xB,
        JasConnectionConfig = 0xC,
        NotificationTransport = 0xD,
        AppletTypeConfig = 0x0E,
    }
}
