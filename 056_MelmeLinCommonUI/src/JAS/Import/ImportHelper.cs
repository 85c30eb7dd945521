/*
 * Imports messaging tokens from a delimited text file whose first line names the columns.
 * ReadMessagingTokensFromCsv reads and trims every line. It maps header columns to the entries of
 * MessagingTokenImportFields through ParseMessagingTokenHeader, then builds one MessagingToken per
 * following line through ParseMessagingToken. SetProperty writes each cell through reflection to
 * the token property with the field's ObjectFieldName, converting the text to the property's type.
 * A field with no matching property is handled by name; a "PhoneNumber" cell is reduced to digits
 * and appended to the token's PhoneNumbers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using MelmeLin.Admin.Interfaces.JAS;
using MelmeLin.Common.UI.Localization;


namespace MelmeLin.Common.UI.JAS.Import
{
    /// <summary>
    /// Maps one CSV column name to a target property name. IsMandatory requires the column in the
    /// header, and IsMultiply lets the column appear more than once.
    /// </summary>
    public class ImportField
    {
        public string CsvFieldName { get; set; }
        public string ObjectFieldName { get; set; }
        public Type FieldType { get; set; }
        public bool IsMandatory { get; set; }
        public bool IsMultiply { get; set; }
        public bool IsCustom { get; set; }

        public ImportField(string csvFieldName, string objectFieldName, Type fieldType, bool isMandatory = false, bool isMultiply = false, bool isCustom = false)
        {
            CsvFieldName = csvFieldName;
            ObjectFieldName = objectFieldName;
            FieldType = fieldType;
            IsMandatory = isMandatory;
            IsMultiply = isMultiply;
            IsCustom = isCustom;
        }
    }

    public class ImportHelper
    {
        #region Fields

        /// <summary>
        /// Only PhoneNumber is mandatory and may repeat, so a file can list several phone columns
        /// for one token.
        /// </summary>
        public static readonly ImportField[] MessagingTokenImportFields = new ImportField[]
        {
            new ImportField("UserDomain", "UserDomain", typeof(string)),
            new ImportField("UserName", "UserName", typeof(string)),
            new ImportField("UserEmail", "UserEmail", typeof(string)),
            new ImportField("PhoneNumber", "PhoneNumber", typeof(string), 
                isMandatory: true, isMultiply: true, isCustom: true),
            new ImportField("SystemId", "SystemId", typeof(string))
        };

        #endregion

        #region Methods

        /// <summary>
        /// Each line is trimmed of surrounding whitespace, and blank lines are kept as empty
        /// strings.
        /// </summary>
        public static string[] ReadLinesFromFile(string fileName)
        {
            List<string> lines = new List<string>();
            using (StreamReader sr = new StreamReader(File.OpenRead(fileName)))
            {
                while (!sr.EndOfStream)
                {
                    lines.Add(sr.ReadLine().Trim());
                }
            }
            return lines.ToArray();
        }

        public static MessagingToken[] ReadMessagingTokensFromCsv(string fileName, string csvDelimiter)
        {
            string[] lines = ReadLinesFromFile(fileName);
            List<MessagingToken> messagingTokens = new List<MessagingToken>();
            // A file with only a header, or an empty file, gives an empty array. Every line after
            // the header, blank ones included, becomes a token.
            if (lines.Length > 1)
            {
                var fieldsDictionary = ParseMessagingTokenHeader(lines[0], csvDelimiter);
                for (int line = 1; line < lines.Length; line++)
                {
                    messagingTokens.Add(ParseMessagingToken(fieldsDictionary, lines[line], csvDelimiter));
                }
            }
            return messagingTokens.ToArray();
        }

        /// <summary>
        /// Joins all digit runs, so "+7 (495) 123-45" becomes "749512345". Text with no digits
        /// gives an empty string.
        /// </summary>
        private static string ConvertTelephoneNumberString(string phoneNumber)
        {
            // оставляем в строке только цифры
            return String.Join(string.Empty, (new Regex(@"\d+").
                Matches(phoneNumber)).OfType<Match>().
                Select(m => m.Value));
        }
        private static void SetProperty(ImportField importField, string stringValue, object target)
        {
            // Looks up a public property on the target's runtime type by ObjectFieldName. If none
            // is found, the field goes to the name-based custom branch below.
            var property = target.GetType().GetProperty(importField.ObjectFieldName);
            if (property != null)
            {
                // Учет Nullable типов
                if (property.PropertyType.IsGenericType && 
                    property.PropertyType.GetGenericTypeDefinition() == typeof(Nullable<>))
                {
                    property.SetValue(target, 
                        (!String.IsNullOrEmpty(stringValue)) ? 
                        Convert.ChangeType(stringValue, 
                        Nullable.GetUnderlyingType(property.PropertyType) ): null, null);
                    return;
                }

                object value = null;
                try
                {
                    // bool значение не может быть задано пустой строкой.
                    if (String.IsNullOrEmpty(stringValue) && property.PropertyType == typeof(bool))
                    {
                        value = false;
                    }

                    if (value == null)
                    {
                        value = Convert.ChangeType(stringValue, property.PropertyType);
                    }
                }
                catch (Exception)
                {
                    // Any conversion error, such as text in a numeric column, is reported as an
                    // import error that names the CSV column and the target type.
                    throw new EAPLocaleException(EAPLocaleException.E_EAP_OTP_IMPORT_ERROR, new InvalidExpressionException(
                        string.Format(Messages.ImportHelper_CannotConvertToPropertyType, 
                        importField.CsvFieldName, property.PropertyType.ToString())));
                }
                property.SetValue(target, value, null);
            }
            else
            {
                // Это пользовательское поле.
                switch (importField.ObjectFieldName)
                {
                    case "PhoneNumber":
                        if (target is MessagingToken)
                        {
                            MessagingToken mt = (MessagingToken)target;
                            string number = ConvertTelephoneNumberString(stringValue);
                            // The array grows by one for each PhoneNumber cell, keeping column
                            // order. An empty cell still adds an empty string.
                            var ph = mt.PhoneNumbers ?? new string[0];
                            Array.Resize(ref ph, ph.Length + 1);
                            ph[ph.Length - 1] = number;
                            mt.PhoneNumbers = ph;
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Returns, for each import field, the header column indexes whose text equals its
        /// CsvFieldName exactly. Every field gets an entry, which may be an empty list.
        /// </summary>
        private static Dictionary<ImportField, List<int>> ParseMessagingTokenHeader(string messagingTokenLineHeader, string csvDelimiter)
        {
            Dictionary<ImportField, List<int>> result = new Dictionary<ImportField, List<int>>();
            // Each header string consist from some fields.
            List<string> fields = messagingTokenLineHeader.Split(new string[] { csvDelimiter },
                StringSplitOptions.None).ToList();
            // Run across all allowed import fields and search equals into header field.
            // May be no equal fields or more than one - in first case if field is mandatory
            // then exception is throwed, in second case if field can't be mutliply throw it too.
            foreach (var importField in MessagingTokenImportFields)
            {
                // Example with delimiter ";": "UserName;PhoneNumber;PhoneNumber" gives UserName
                // [0] and PhoneNumber [1, 2], and the other fields get an empty list. The match is
                // exact and case-sensitive, so a column with spaces around its name is not found.
                List<int> positions = Enumerable.Range(0, fields.Count).
                    Where(f => fields[f] == importField.CsvFieldName).ToList();
                if (positions.Count == 0 && importField.IsMandatory)
                {
                    // field not found
                    throw new EAPLocaleException(EAPLocaleException.E_EAP_OTP_INVALID_IMPORT_FILE, new ArgumentNullException(
                        String.Format(Messages.ImportHelper_MandatoryFieldNotFound, importField.CsvFieldName)));
                }
                if (positions.Count > 1 && !importField.IsMultiply)
                {
                    // field can't be multiply.
                    throw new EAPLocaleException(EAPLocaleException.E_EAP_OTP_INVALID_IMPORT_FILE,
                        new ArgumentException(String.Format(Messages.ImportHelper_NotMultiplyField_FoundMoreThenOnce,
                            importField.CsvFieldName, positions.Count)));
                }
                if (!result.ContainsKey(importField))
                {
                    result.Add(importField, new List<int>());
                }
                foreach (var p in positions)
                {
                    result[importField].Add(p);
                }

            }
            return result;
        }

        private static MessagingToken ParseMessagingToken(
            Dictionary<ImportField, List<int>> existingFieldsDictionary,
            string messagingTokenLine, string csvDelimiter)
        {
            // Empty cells are kept by StringSplitOptions.None so that cell indexes line up with
            // header positions.
            string[] fieldValues = messagingTokenLine.Split(new string[] { csvDelimiter },
                StringSplitOptions.None);

            MessagingToken mt = new MessagingToken();
            for (int fieldIndex = 0; fieldIndex < fieldValues.Count(); fieldIndex++)
            {
                // Finds the field that owns this column index. Columns not named in the header,
                // and cells beyond the header's width, match nothing and are skipped.
                var foundFields = existingFieldsDictionary.Where(fd => fd.Value.Contains(fieldIndex)).ToList();
                // A row with fewer cells than the header just leaves the missing fields unset on
                // the token.
                if (foundFields.Count == 1)
                {
                    SetProperty(foundFields[0].Key, fieldValues[fieldIndex], mt);
                }
            }
            return mt;
        }

        #endregion
    }
}
