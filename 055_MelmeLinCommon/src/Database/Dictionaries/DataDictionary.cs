/*
 * Holds a read-only description of a data table: its name, typed columns and rows of raw values,
 * as returned by DataDictionaryHelper.GetParsedDictionaries. DataDictionaryField maps its own
 * field-type enum to an ADO.NET DbType for use with database parameters or columns. Both classes
 * keep the values given to their constructors and expose them only through getters.
 */
namespace MelmeLin.Common.Database.Dictionaries
{
  using System;
  using System.Collections.Generic;
  using System.Data;

  public class DataDictionary
  {
    private readonly string _tableName;
    private readonly DataDictionaryField[] _fields;
    /// <summary>
    /// Stored as passed, not copied; a lazy sequence runs again each time Data is enumerated.
    /// </summary>
    private readonly IEnumerable<object[]> _data;

    public DataDictionary(string tableName, DataDictionaryField[] fields, IEnumerable<object[]> data)
    {
      _tableName = tableName;
      _fields = fields;
      _data = data;
    }

    public string TableName
    {
      get { return _tableName; }
    }

    public DataDictionaryField[] Fields
    {
      get { return _fields; }
    }

    public IEnumerable<object[]> Data
    {
      get { return _data; }
    }
  }

  public class DataDictionaryField
  {
    private readonly string _name;
    private readonly DataDictionaryFieldType _type;
    private readonly bool _isIdentity;

    public DataDictionaryField(string name, DataDictionaryFieldType type, bool isIdentity)
    {
      _name = name;
      _type = type;
      _isIdentity = isIdentity;
    }

    public string Name
    {
      get { return _name; }
    }

    public DataDictionaryFieldType Type
    {
      get { return _type; }
    }

    public bool IsIdentity
    {
      get { return _isIdentity; }
    }

    /// <summary>
    /// Int maps to Int32, and String, Bool, DateTime and Guid to their DbType namesakes. Any other
    /// enum value throws InvalidOperationException naming that value.
    /// </summary>
    public DbType DbType
    {
      get
      {
        switch (_type)
        {
          case DataDictionaryFieldType.Int:
            return DbType.Int32;
          case DataDictionaryFieldType.String:
            return DbType.String;
          case DataDictionaryFieldType.Bool:
            return DbType.Boolean;
          case DataDictionaryFieldType.DateTime:
            return DbType.DateTime;
          case DataDictionaryFieldType.Guid:
            return DbType.Guid;
          default:
            throw new InvalidOperationException("Cannot convert field type to DbType: " + _type);
        }
      }
    }
  }
}
