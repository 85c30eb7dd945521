using System;
using System.Data.Common;
using System.Data.SqlClient;
using System.Transactions;

namespace MelmeLin.Common.Database.Dictionaries
{
  /// <summary>
  /// Тип поля в таблице.
  /// </summary>
  public enum DataDictionaryFieldType
  {
    /// <summary>
    /// int
    /// </summary>
    Int,
    /// <summary>
    /// nvarchar
    /// </summary>
    String,
    /// <summary>
    /// bit
    /// </summary>
    Bool,
    /// <summary>
    /// datetime
    /// </summary>
    DateTime,
    /// <summary>
    /// uniqueidentifier
    /// </summary>
    Guid
  }

  /// <summary>
  /// Runs inside a transaction supplied by the caller, with commandTimeout as the timeout for its
  /// database commands.
  /// </summary>
  public interface IDataDictionaryProvider
  {
    void ImportDataDictionary(DataDictionary dictionary, DbTransaction transaction, int commandTimeout);
  }
}
