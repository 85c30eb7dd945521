using System.Data.Common;

namespace MelmeLin.Admin.Interfaces.DataObject
{
    /// <summary>
    /// Интерфейс для привязки действия к объекта к получаемых при SELECT
    /// </summary>
    public interface IDbDataReaderBindable
    {
        /// <summary>
        /// Привязка метода DbDataReader
        /// </summary>
        /// <param name="dataReader">ридер данных</param>
        void Bind(DbDataReader dataReader);
    }
}
