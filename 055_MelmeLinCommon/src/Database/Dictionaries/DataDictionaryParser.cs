/*
 * Turns an XML document with a "dictionaries" root into DataDictionary objects, each holding a
 * table name, an ordered list of typed fields and rows of converted values. Parse checks the root
 * and hands each "dictionary" element to ParseDictionary, which reads the fields first and then
 * the data rows, since each row is checked and converted against those fields. Every "values"
 * element is split on commas, and each cell is converted by ParseValue according to its field's
 * type. A cell starting with "@" in a string field is looked up in a localization table that the
 * constructors fill once from resource managers. Any invalid input raises
 * DataDictionaryParserException naming the table and, for data cells, the row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Xml.Linq;

namespace MelmeLin.Common.Database.Dictionaries
{
    /// <summary>
    /// Data dictionary parser.
    /// </summary>
    public class DataDictionaryParser
    {
        #region Parsing

        /// <summary>
        /// Parse XML.
        /// </summary>
        /// <param name="xml">XML string.</param>
        /// <returns>Parsed dictionaries.</returns>
        public DataDictionary[] Parse(string xml)
        {
            // XDocument.Parse rejects malformed XML with its own exception before any of the
            // dictionary checks below run.
            return Parse(XDocument.Parse(xml));
        }

        /// <summary>
        /// Parse XML.
        /// </summary>
        /// <param name="xml">XML document.</param>
        /// <returns>Parsed dictionaries.</returns>
        public DataDictionary[] Parse(XDocument xml)
        {
            if (xml == null)
            {
                throw new ArgumentNullException("xml");
            }

            // The root name comparison converts the string to an XName with no namespace, so a
            // root element in a namespace is rejected.
            if (xml.Root == null || xml.Root.Name != "dictionaries")
            {
                throw new DataDictionaryParserException("Invalid dictionary XML format");
            }

            // ToArray parses every dictionary now, so one bad dictionary throws before any result
            // is returned; child elements with other names are ignored, and a root with no
            // dictionary elements yields an empty array.
            return xml.Root.Elements("dictionary").Select(ParseDictionary).ToArray();
        }

        private DataDictionary ParseDictionary(XElement dictionaryElement)
        {
            var tableNameAttribute = dictionaryElement.Attribute("tableName");
            if (tableNameAttribute == null || string.IsNullOrEmpty(tableNameAttribute.Value))
            {
                throw new DataDictionaryParserException("Missing required tableName attribute or value");
            }

            // This context has only the table name, because the field errors it feeds carry no row
            // index.
            var context = new ParserContext(tableNameAttribute.Value);

            var fieldsElement = dictionaryElement.Element("fields");
            if (fieldsElement == null)
            {
                throw new DataDictionaryParserException("Missing required fields element");
            }

            // Fields must be parsed before data: their count fixes how many cells each row needs,
            // and their types choose how each cell is converted.
            var fields = ParseFields(fieldsElement, context);

            var dataElement = dictionaryElement.Element("data");
            if (dataElement == null)
            {
                throw new DataDictionaryParserException("Missing required data element");
            }

            var data = ParseData(dataElement, fields, context);

            return new DataDictionary(tableNameAttribute.Value, fields, data);
        }

        private DataDictionaryField[] ParseFields(XElement fieldsElement, ParserContext context)
        {
            var fields = new List<DataDictionaryField>();

            // The order of the field elements sets the column order, so the first field matches
            // the first comma-separated cell of every row.
            foreach (var fieldElement in fieldsElement.Elements("field"))
            {
                var nameAttribute = fieldElement.Attribute("name");
                if (nameAttribute == null || string.IsNullOrEmpty(nameAttribute.Value))
                {
                    throw new DataDictionaryParserException(
                        string.Format("Missing required field name attribute or value for the table {0}",
                                      context.TableName));
                }

                var typeAttribute = fieldElement.Attribute("type");
                if (typeAttribute == null || string.IsNullOrEmpty(typeAttribute.Value))
                {
                    throw new DataDictionaryParserException(
                        string.Format(
                            "Missing required field type attribute or value for the field {0} of the table {1}",
                            nameAttribute.Value, context.TableName));
                }

                DataDictionaryFieldType fieldType;
                // The match ignores case, so "int", "Int" and "INT" all select the same field
                // type.
                if (!Enum.TryParse(typeAttribute.Value, true, out fieldType))
                {
                    throw new DataDictionaryParserException(
                        string.Format("Invalid type name '{0}' for the field {1} of the table {2}", typeAttribute.Value,
                                      nameAttribute.Value, context.TableName));
                }

                // A missing or empty identity attribute leaves the field non-identity;
                // bool.TryParse accepts only "true" or "false" in any case, so "1" is rejected
                // here.
                var isIdentity = false;
                var identityAttribute = fieldElement.Attribute("identity");
                if (identityAttribute != null && !string.IsNullOrEmpty(identityAttribute.Value))
                {
                    if (!bool.TryParse(identityAttribute.Value, out isIdentity))
                    {
                        throw new DataDictionaryParserException(
                            string.Format(
                                "Invalid value '{0}' of the identity attribute  for the field {1} of the table {2}",
                                identityAttribute.Value, nameAttribute.Value, context.TableName));
                    }
                }

                fields.Add(new DataDictionaryField(nameAttribute.Value, fieldType, isIdentity));
            }

            return fields.ToArray();
        }

        private IEnumerable<object[]> ParseData(XElement dataElement, DataDictionaryField[] fields,
                                                ParserContext context)
        {
            var data = new List<object[]>();
            var dataRowIndex = 0;

            foreach (var dataRowElement in dataElement.Elements("values"))
            {
                // Cells are split on every comma, so a value cannot contain one. For example, "1,
                // Admin, true" gives three cells, while an empty values element gives one empty
                // cell and fits only a one-field table.
                var dataRow = (dataRowElement.Value ?? "").Split(',');
                // The row index in the message is zero-based and counts only "values" elements.
                if (dataRow.Length != fields.Length)
                {
                    throw new DataDictionaryParserException(
                        string.Format("Invalid number of values at row #{0} of the table {1}: expected {2} but was {3}",
                                      dataRowIndex, context.TableName, fields.Length, dataRow.Length));
                }

                var rowValues = new List<object>();
                for (var fieldIndex = 0; fieldIndex < fields.Length; fieldIndex++)
                {
                    var field = fields[fieldIndex];
                    // Trimming lets cells be written with spaces after commas: " Admin" becomes
                    // "Admin" before conversion.
                    var rawValue = dataRow[fieldIndex] != null ? dataRow[fieldIndex].Trim() : "";
                    // Each cell gets a fresh context carrying the current row index, so conversion
                    // errors can report where they happened.
                    rowValues.Add(ParseValue(rawValue, field.Type, new ParserContext(context.TableName, dataRowIndex)));
                }

                data.Add(rowValues.ToArray());
                dataRowIndex++;
            }

            // The list is fully built before returning, so the rows are not re-parsed when the
            // result is enumerated.
            return data;
        }

        private object ParseValue(string str, DataDictionaryFieldType type, ParserContext context)
        {
            // This exact, case-sensitive marker is checked before the type switch, so a field of
            // any type can hold null; in a string field "@Null" gives null and is never looked up
            // as a localization key.
            if (str == "@Null")
            {
                return null;
            }

            switch (type)
            {
                case DataDictionaryFieldType.Int:
                    int intValue;
                    // Whitespace and a leading sign are allowed, but a value outside the int
                    // range, such as "3000000000", fails and throws.
                    if (!int.TryParse(str, out intValue))
                    {
                        throw new DataDictionaryParserException(
                            string.Format("Invalid integer number value '{0}' at data row {1} of the table {2}", str,
                                          context.DataRowIndex, context.TableName));
                    }
                    return intValue;

                case DataDictionaryFieldType.String:
                    // "@Title" is replaced by its localized text, or returned as "@Title" if no
                    // entry exists; an empty cell stays an empty string.
                    return str.StartsWith("@") ? GetLocalizedString(str) : str;

                case DataDictionaryFieldType.Bool:
                    // "0" and "1" are checked before bool.TryParse, which accepts only "true" or
                    // "false" in any case.
                    if (str == "0")
                    {
                        return false;
                    }

                    if (str == "1")
                    {
                        return true;
                    }

                    bool boolValue;
                    if (!bool.TryParse(str, out boolValue))
                    {
                        throw new DataDictionaryParserException(
                            string.Format("Invalid boolean value '{0}' at data row {1} of the table {2}", str,
                                          context.DataRowIndex, context.TableName));
                    }
                    return boolValue;

                case DataDictionaryFieldType.DateTime:
                    if (str == "@CurrentDateTime")
                    {
                        // The clock is read once for each cell, so rows parsed in one call can get
                        // slightly different times; these values have Utc kind, while parsed text
                        // without an offset has Unspecified kind.
                        return DateTime.UtcNow;
                    }

                    DateTime dateTimeValue;
                    if (
                        !DateTime.TryParse(str, CultureInfo.InvariantCulture, DateTimeStyles.None,
                                           out dateTimeValue))
                    {
                        throw new DataDictionaryParserException(
                            string.Format("Invalid date time format '{0}' at data row {1} of the table {2}", str,
                                          context.DataRowIndex, context.TableName));
                    }
                    return dateTimeValue;

                case DataDictionaryFieldType.Guid:
                    Guid guidValue;
                    // Guid.TryParse accepts the standard text forms, with or without hyphens,
                    // braces or parentheses.
                    if (!Guid.TryParse(str, out guidValue))
                    {
                        throw new DataDictionaryParserException(
                            string.Format("Invalid GUID value '{0}' at data row {1} of the table {2}", str,
                                          context.DataRowIndex, context.TableName));
                    }
                    return guidValue;
                default:
                    // This branch is reached only for a DataDictionaryFieldType value that has no
                    // case above.
                    throw new DataDictionaryParserException("Unexpected field type: " + type);
            }
        }

        #endregion

        #region Localization

        /// <summary>
        /// Keys are stored with a leading "@" so a cell's text can be looked up directly. The table
        /// is filled only by the constructors and only read afterwards.
        /// </summary>
        private readonly Dictionary<string, string> _localizations;

        /// <summary>
        /// Creates dictionary parser instance without localizations dictionary (with empty localizations).
        /// </summary>
        public DataDictionaryParser()
        {
            // With an empty table, every "@"-prefixed string value is returned unchanged.
            _localizations = new Dictionary<string, string>();
        }

        /// <summary>
        /// Creates dictionary parser instance for specific localization dictionary.
        /// </summary>
        /// <param name="cultureInfo">culture info to provide satellite resource sets for.</param>
        /// <param name="resourceManagers">Resource manager to get resource sets from.</param>
        public DataDictionaryParser(CultureInfo cultureInfo, ResourceManager[] resourceManagers)
        {
            _localizations = new Dictionary<string, string>();
            // Entries are written through the indexer, so when two resource managers share a key,
            // the later one in the array wins.
            foreach (var resourceManager in resourceManagers)
            {
                // With tryParents set, the lookup falls back from the culture toward its parents;
                // when no resource set is found, null is returned and that manager is skipped.
                var resourceSet = resourceManager.GetResourceSet(cultureInfo, true, true);
                if (resourceSet != null)
                {
                    // A ResourceSet enumerates its entries as DictionaryEntry values, which this
                    // cast recovers.
                    foreach (DictionaryEntry entry in resourceSet.OfType<DictionaryEntry>())
                    {
                        var key = entry.Key as string;
                        var value = entry.Value as string;
                        // Entries whose key or value is not a string, such as images, are left
                        // out.
                        if (key != null && value != null)
                        {
                            _localizations["@" + key] = value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Get localized string by the specified key.
        /// </summary>
        /// <param name="key">Localization key.</param>
        /// <returns>Localize string or the key if key localization not found.</returns>
        private string GetLocalizedString(string key)
        {
            string value;
            // The fallback returns the key itself, "@" prefix included, so a missing translation
            // stays visible in the data.
            return _localizations.TryGetValue(key, out value) ? value : key;
        }

        #endregion

        #region Parser context

        /// <summary>
        /// Parser context.
        /// </summary>
        private class ParserContext
        {
            private readonly string _tableName;

            private readonly int _dataRowIndex;

            /// <summary>
            /// Create parser context.
            /// </summary>
            /// <param name="tableName">Name of the table.</param>
            public ParserContext(string tableName)
            {
                _tableName = tableName;
                // -1 marks a context that is not tied to any data row.
                _dataRowIndex = -1;
            }

            /// <summary>
            /// Create parser context.
            /// </summary>
            /// <param name="tableName">Name of the table.</param>
            /// <param name="dataRowIndex">Index of the data row.</param>
            public ParserContext(string tableName, int dataRowIndex)
            {
                _tableName = tableName;
                _dataRowIndex = dataRowIndex;
            }

            /// <summary>
            /// Table name.
            /// </summary>
            public string TableName
            {
                get { return _tableName; }
            }

            /// <summary>
            /// Data row index in XML.
            /// </summary>
            public int DataRowIndex
            {
                get { return _dataRowIndex; }
            }
        }
        #endregion
    }
}
