/*
 * Loads a data dictionary's rows into its table by running one parameterised INSERT per row inside
 * the caller's transaction. When any field is an identity column, it switches IDENTITY_INSERT on
 * around the inserts.
 */
using System;
using System.Data.Common;
using System.Linq;
using MelmeLin.Common;
using MelmeLin.Common.Database.Dictionaries;

namespace MelmeLin.Admin.Interfaces.Entities
{
    public class MsSqlDataDictionaryAdapter : IDataDictionaryProvider
    {
        public void ImportDataDictionary(DataDictionary dictionary, DbTransaction transaction, int commandTimeout)
        {
            // Turning IDENTITY_INSERT on lets the rows keep their own identity values instead of
            // having new ones generated.
            var hasIdentity = dictionary.Fields.Any(f => f.IsIdentity);
            if (hasIdentity)
                SqlScriptHelper.ExecuteScript(transaction, commandTimeout,
                                              string.Format("SET IDENTITY_INSERT {0} ON", QuoteName(dictionary.TableName)));
            var fieldNames = string.Join(",", dictionary.Fields.Select(f => QuoteName(f.Name)));
            var paramNames = string.Join(",", dictionary.Fields.Select(f => string.Format("@{0}", f.Name)));
            // For table T with fields Id and Name this builds INSERT INTO "T" ("Id","Name")
            // VALUES(@Id,@Name);
            string cmdText = string.Format(@"INSERT INTO {0} ({1}) VALUES({2});", QuoteName(dictionary.TableName), fieldNames, paramNames);
            foreach (var dataRow in dictionary.Data)
            {
                using(var cmd = transaction.Connection.CreateCommand())
                {
                    cmd.Transaction = transaction;
                    cmd.CommandText = cmdText;
                    cmd.CommandTimeout = commandTimeout;
                    for (int i = 0; i < dictionary.Fields.Length; i++)
                    {
                        var field = dictionary.Fields[i];
                        var par = cmd.CreateParameter();
                        par.ParameterName = field.Name;
                        // Values are read by position, so each row must list them in Fields order.
                        // A null becomes DBNull.Value, which ADO.NET uses for SQL NULL.
                        par.Value = dataRow[i] ?? DBNull.Value;
                        par.DbType = field.DbType;
                        cmd.Parameters.Add(par);
                    }
                    cmd.ExecuteNonQuery();
                }
            }
            if (hasIdentity)
                SqlScriptHelper.ExecuteScript(transaction, commandTimeout,
                                              string.Format("SET IDENTITY_INSERT {0} OFF", QuoteName(dictionary.TableName)));
        }

        private static string QuoteName(string name)
        {
            // Doubles embedded quotes, so my"tab becomes "my""tab", and a null name becomes "".
            return "\"" + (name ?? string.Empty).Replace("\"", "\"\"") + "\"";
        }

    }
}
