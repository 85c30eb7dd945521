namespace MelmeLin.Admin.Interfaces.DataObject
{
    /// <summary>
    /// MasterKey starts at 1, so a default value of zero does not match any defined operation.
    /// </summary>
    public enum CryptoOperationType
    {
        /// <summary>
        /// Операция с мастер-ключом
        /// </summary>
        MasterKey = 1
    }
}
