/*
 * Reads a text import file made of records whose values follow known header names such as "NAME:",
 * and parses it into a list of header-to-value maps. ParseImportFile skips comment lines, joins
 * the rest into chunks and hands each chunk to ParsePortion. ParsePortion splits the chunk on the
 * allowed headers. The current record, header and value are passed by reference so that a record
 * can span two chunks. A header that repeats closes the current record and starts a new one.
 * Callers then read ImportFileDataResults and use the Get/Check helpers to split a value into
 * "key=value" parts separated by ";" or to confirm that headers are present.
 */
using System;
using System.IO;
using System.Collections.Generic;
using MelmeLin.Common.UI.Localization;
using System.Text;
using System.Text.RegularExpressions;
using System.Linq;

namespace MelmeLin.Common.UI.JAS.Import
{
    /// <summary>
    /// One parsed record: each header name, without its trailing ":", maps to the raw text that
    /// follows it.
    /// </summary>
    public class ImportFileData
    {
        public Dictionary<string, string> Values { get; set; }
        public List<string> Lines { get; set; }

        public ImportFileData()
        {
            Values = new Dictionary<string, string>();
            Lines = new List<string>();
        }
    }

    public class ImportDatHelper
    {
        private readonly string _commentSymbol = "#";
        private readonly string _headerParameterSeparator = ":";
        private readonly string _innerParametersSeparator = ";";
        private readonly string _innerParameterEqualSeparator = "=";
        /// <summary>
        /// Number of non-comment lines gathered before a chunk is parsed, so the regex split works
        /// on at most this many lines at a time.
        /// </summary>
        private readonly int _portionLinesCount = 100 * 1000;


        public List<string> AllowedHeaderParameters { get; private set; }
        /// <summary>
        /// Replaced with a new list at the start of each parse, so a list a caller got from an
        /// earlier parse is left as it was.
        /// </summary>
        public List<ImportFileData> ImportFileDataResults { get; private set; }

        public ImportDatHelper(List<string> allowedHeaderParameters)
        {
            AllowedHeaderParameters = allowedHeaderParameters;
            ImportFileDataResults = new List<ImportFileData>();
        }

        public void ParseImportFile(string importFilename)
        {
            try
            {
                ClearImportDataResults();
                // Build strings for regular expressions.
                var allAllowedParameters = AllowedHeaderParameters.Select(s => s + _headerParameterSeparator);
                string delimitersPattern = "(" + string.Join("|",
                    allAllowedParameters.Select(d => Regex.Escape(d)).ToArray()) + ")";
                char[] headerEndChars = _headerParameterSeparator.ToCharArray();

                string currentHeader = string.Empty;
                string currentValue = string.Empty;
                ImportFileData importData = new ImportFileData();
                StringBuilder portionStringBuilder = new StringBuilder();
                int linesCount = 0;
                bool firstPortion = true;
                using (FileStream fs = File.Open(importFilename, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    using (BufferedStream bs = new BufferedStream(fs))
                    {
                        using (StreamReader sr = new StreamReader(bs))
                        {
                            string s;
                            while ((s = sr.ReadLine()) != null)
                            {
                                // Пропускаем комментарии.
                                if (s.StartsWith(_commentSymbol))
                                {
                                    continue;
                                }
                                // Lines are joined with no separator, so a value that runs over
                                // several lines is glued together and a header may start right
                                // after the previous line's text.
                                portionStringBuilder.Append(s);
                                linesCount++;
                                if (linesCount == _portionLinesCount)
                                {
                                    // Parse big portion.
                                    ParsePortion(ref portionStringBuilder, delimitersPattern, headerEndChars,
                                        firstPortion, ref importData, ref currentHeader, ref currentValue);
                                    // After the first chunk, any text before the first header of a
                                    // chunk continues the last value of the chunk before it.
                                    firstPortion = false;
                                    linesCount = 0;
                                }
                            }
                        }
                    }
                }
                // Parses whatever is left after the loop: fewer than a full chunk of lines, or an
                // empty builder when the line count hit the limit exactly.
                ParsePortion(ref portionStringBuilder, delimitersPattern, headerEndChars, firstPortion, ref importData,
                    ref currentHeader, ref currentValue);
                // The last record is never closed by a repeated header, so it is only added here.
                // AppendToImportDataResults skips it if it has no values.
                AppendToImportDataResults(importData);
            }
            catch (System.Exception ex)
            {
                // Any failure, including an I/O error or a parse error, reaches the caller as this
                // localized InvalidOperationException with the cause as its inner exception.
                throw new System.InvalidOperationException(Messages.ImportDatHelper_ParseImportFile_Error, ex);
            }
        }

        private void ParsePortion(ref StringBuilder fileStringBuilder, string delimitersPattern, char[] headerEndChars,
            bool firstPortion, ref ImportFileData importData, ref string header, ref string value)
        {
            // Example with headers ID and NAME: "ID: 1NAME: a" splits into ["", "ID:", " 1",
            // "NAME:", " a"]. Index 0 is leading text, and odd/even indexes after it are
            // header/value pairs.
            string[] headerContentPairs = Regex.Split(fileStringBuilder.ToString(), delimitersPattern);
            fileStringBuilder.Clear();
            // Первый элемент - это не заголовок. Игнорируется.
            if (!firstPortion && headerContentPairs.Length != 0)
            {
                // Appends the leading text to the value of the last header from the previous
                // chunk, trimming only the end of the text.
                importData.Values[header] += headerContentPairs[0].TrimEnd();
            }
            for (int pair = 1; pair < headerContentPairs.Length; pair += 2)
            {
                // Trims the ":" off the matched delimiter to get the plain header name, which is
                // used as the dictionary key.
                header = headerContentPairs[pair].TrimEnd(headerEndChars);
                value = headerContentPairs[pair + 1];
                // Значит запись такого типа уже была, начинаем сначала.
                if (importData.Values.ContainsKey(header))
                {
                    AppendToImportDataResults(importData);
                    importData = new ImportFileData();
                }
                // Only leading whitespace is cut here. Trailing text may still be extended by the
                // next chunk.
                importData.Values[header] = value.TrimStart();
            }
        }

        /// <summary>
        /// Splits a header's value on ";" and drops empty pieces. A header that is missing gives an
        /// empty array rather than an exception.
        /// </summary>
        public string[] GetInnerParameterValues(ImportFileData importData, string headerParameterKey)
        {
            if (!importData.Values.ContainsKey(headerParameterKey))
            {
                return new string[] { };
            }
            return importData.Values[headerParameterKey].Split(new string[] { _innerParametersSeparator },
                StringSplitOptions.RemoveEmptyEntries);
        }

        public string GetInnerParameterValue(ImportFileData importData, string headerParameterKey, string innerParameterKey)
        {
            if (!importData.Values.ContainsKey(headerParameterKey))
            {
                return string.Empty;
            }
            var contentValues = importData.Values[headerParameterKey].Split(new string[] { _innerParametersSeparator },
                StringSplitOptions.RemoveEmptyEntries);
            return GetInnerParameterValue(contentValues, innerParameterKey);
        }

        /// <summary>
        /// Looks for exactly one entry that starts with "key=". For example, ["a=1", "b=2"] with
        /// key "a" gives "1". No match gives an empty string, and two or more matches throw
        /// EAPLocaleException.
        /// </summary>
        public string GetInnerParameterValue(string[] contentValues, string innerParameterKey)
        {
            string searchFor = innerParameterKey + _innerParameterEqualSeparator;
            var rr = contentValues.Where(dv => dv.StartsWith(searchFor));
            if (rr.Count() != 0)
            {
                if (rr.Count() == 1)
                {
                    return rr.First().Substring(searchFor.Length);
                }
                else if (rr.Count() > 1)
                {
                    // Несколько дублирующихся записей внутренних параметров заголовка что не может быть.
                    throw new EAPLocaleException(EAPLocaleException.E_EAP_OTP_IMPORT_ERROR,
                        new ArgumentException(string.Format(Messages.ImportDatHelper_DuplicateInnerParameters,
                            innerParameterKey)));
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns an exception object instead of throwing it, so the caller decides what to do.
        /// The result is null when the header exists.
        /// </summary>
        public System.Exception CheckHeaderParameter(
            ImportFileData importData,
            string headerParameterKey
            )
        {
            if (!importData.Values.ContainsKey(headerParameterKey))
            {
                return new ArgumentNullException(headerParameterKey,
                    String.Format(Messages.ImportDatHelper_CheckHeaderParameter_HeaderParameterNotFound, headerParameterKey));
            }
            return null;
        }

        /// <summary>
        /// Checks AllowedHeaderParameters in list order and returns the error for the first header
        /// that is missing, or null if all are present.
        /// </summary>
        public System.Exception CheckHeaderParameters(
            ImportFileData importData
            )
        {
            foreach (var param in AllowedHeaderParameters)
            {
                var ex = CheckHeaderParameter(importData, param);
                if (ex != null)
                {
                    return ex;
                }
            }
            return null;
        }

        private void ClearImportDataResults()
        {
            ImportFileDataResults = new List<ImportFileData>();
        }

        /// <summary>
        /// Null records and records with no values are never added to the results.
        /// </summary>
        private void AppendToImportDataResults(ImportFileData currentImportData)
        {
            if (currentImportData != null &&
                !IsEmptyImportData(currentImportData))
            {
                ImportFileDataResults.Add(currentImportData);
            }
        }

        private bool IsEmptyImportData(ImportFileData importData)
        {
            return importData.Values == null || importData.Values.Count == 0;
        }
    }
}
