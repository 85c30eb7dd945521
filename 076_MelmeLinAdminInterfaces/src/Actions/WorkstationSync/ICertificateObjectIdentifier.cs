namespace MelmeLin.Admin.Interfaces.Actions.WorkstationSync
{
    /// <summary>
    /// Интерфейс необходим для унификации идентификаторов для представления информации о сертификате и объекте сертификата, 
    /// например, об объекте сертификата, расположенного в одном из хранилищ: пользовательский, системный и т.д.
    /// </summary>
    public interface ICertificateObjectIdentifier
    {
        /// <summary>
        /// Отпечаток сертификата
        /// </summary>
        string Thumbprint { get; set; }

        /// <summary>
        /// Полный путь до файла сертификата.
        /// Для объекта сертификата, расположенного в хранилищах User и Machine не заполняется.
        /// </summary>
        string File { get; set; }

    }
}
