namespace MelmeLin.Admin.Interfaces.DataObject
{
    /// <summary>
    /// Запрос мастер-ключа
    /// </summary>
    public enum MasterKeyRequest
    {
        /// <summary>
        /// Подключить криптохранилище
        /// </summary>
        MountCryptoStorage = 0,

        /// <summary>
        /// Изменить мастер-ключ
        /// </summary>
        ChangeMasterKey = 1
    }
}
