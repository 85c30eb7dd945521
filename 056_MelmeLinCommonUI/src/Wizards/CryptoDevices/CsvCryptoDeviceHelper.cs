/*
 * Reads and writes the tab-separated files used to move crypto device licenses and packages.
 * Writing puts a localized header line first, then one line per item, saved as UTF-16. Reading
 * loads all lines and maps the header's column names onto the ImportField tables, throwing
 * EAPLocaleException when a mandatory column is missing. It then fills each item's properties by
 * reflection through SetProperty, which converts the text to each property's type. Columns are
 * found by header name, so their order only needs to match between a file's header and its rows,
 * and the header names must equal the CsvFieldName values.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using MelmeLin.Common.Localization;
using MelmeLin.Common.UI.Localization;
using ErrorMessages = MelmeLin.Common.UI.Localization.ErrorMessages;
using System;

namespace MelmeLin.Common.UI.Wizards.CryptoDevices
{
    public class CsvCryptoDeviceHelper
    {
        #region Fields

        /// <summary>
        /// Used both to split and to join, so a value that contains a tab shifts every later column
        /// of its line.
        /// </summary>
        public static readonly char CsvDelimeter = '\t';

        #endregion Fields

        #region Public Properties

        #region Licenses
        /// <summary>
        /// CsvFieldName is matched against the header text, and ObjectFieldName names the
        /// CsvCryptoDeviceLicense property set by reflection. SerialNumber and the three dates must
        /// be present in the header.
        /// </summary>
        public static readonly ImportField[] LicenseImportFields =
            {
                new ImportField("SerialNumber", "SerialNumber", typeof (string), true),

                new ImportField("IssuedName", "IssuedName", typeof (string), false),

                new ImportField("GrantedName", "GrantedName", typeof (string), false),

                new ImportField("IssuedDate", "IssuedDate", typeof (DateTime?), true),

                new ImportField("ValidFrom", "ValidFrom", typeof (DateTime?), true),

                new ImportField("ValidTo", "ValidTo", typeof (DateTime?), true)
            };
        #endregion

        #region Packages
        /// <summary>
        /// Name and PackageNumber are the only package columns the header must contain.
        /// </summary>
        public static readonly ImportField[] PackageImportFields =
            {
                new ImportField("Name", "Name", typeof (string), true),

                new ImportField("Description", "Description", typeof (string), false),

                new ImportField("PackageNumber", "PackageNumber", typeof (string), true),

                new ImportField("DocumentNumber", "DocumentNumber", typeof (string), false),

                new ImportField("IsCopy", "IsCopy", typeof (bool), false),

                new ImportField("OriginalNumber", "OriginalNumber", typeof (string), false),

                new ImportField("ReceivedFrom", "ReceivedFrom", typeof (string), false),

                new ImportField("MediaType", "MediaType", typeof (string), false)
            };
        #endregion
        
        #endregion Public Properties

        #region Private Methods

        /// <summary>
        /// Finds the target property by ObjectFieldName. For a Nullable&lt;T&gt; property, empty
        /// text gives null and other text is converted to T, and a conversion failure there is
        /// thrown unchanged. For other types, an empty bool cell becomes false and everything else
        /// goes through Convert.ChangeType, whose failure is rethrown as EAPLocaleException naming
        /// the CSV column and the target type.
        /// </summary>
        private static void SetProperty(ImportField importField, string stringValue, object target)
        {
            var propInfo = target.GetType().GetProperty(importField.ObjectFieldName);
            if (propInfo.PropertyType.IsGenericType && propInfo.PropertyType.GetGenericTypeDefinition() == typeof(Nullable<>))
            {
                // Convert.ChangeType uses the current culture, so a date written in the short date
                // pattern reads back reliably only under a culture with the same pattern.
                propInfo.SetValue(target, !string.IsNullOrEmpty(stringValue)
                                              ? Convert.ChangeType(stringValue, Nullable.GetUnderlyingType(propInfo.PropertyType))
                                              : null, null);
                return;
            }

            object safeValue = null;

            try
            {
                // For example, an empty IsCopy cell gives false, while "True" or "false" parse
                // through Convert.ChangeType below.
                if (string.IsNullOrEmpty(stringValue) && propInfo.PropertyType == typeof(bool))
                {
                    safeValue = false;
                }

                // Still null unless the bool case matched; an empty cell for a string property
                // converts to an empty string.
                if (safeValue == null)
                    safeValue = Convert.ChangeType(stringValue, propInfo.PropertyType);
            }
            catch (Exception)
            {
                throw new EAPLocaleException(EAPLocaleException.E_EAP_CRYPTODEVICE_LICENSE_INVALID_IMPORT_FILE, new InvalidExpressionException(String.Format(ErrorMessages.CsvCryptoDeviceHelper_CannotConvertToPropertyType, importField.CsvFieldName, propInfo.PropertyType.ToString())));
            }

            propInfo.SetValue(target, safeValue, null);
        }

        #endregion Private Methods

        #region CryptoDeviceLicense
        /// <summary>
        /// Reads every line into memory first; StreamReader recognizes the UTF-16 byte order mark
        /// that the writer emits. An empty file or one holding only a header yields an empty array.
        /// Every later line, even a blank one, becomes one license.
        /// </summary>
        public static CsvCryptoDeviceLicense[] ReadCryptoDeviceLicensesFromCsv(string fileName)
        {
            //read file to memory
            var lines = new List<string>();
            using (var stream = new StreamReader(File.OpenRead(fileName)))
            {
                while (!stream.EndOfStream)
                {
                    lines.Add(stream.ReadLine());
                }
            }

            var result = new List<CsvCryptoDeviceLicense>();
            if (lines.Count > 1)
            {
                //parsing headers
                var existingFieldsDictionary = ParseCryptoDeviceLicenseHeader(lines[0]);

                //parsing licenses
                for (var i = 1; i < lines.Count; i++) result.Add(ParseCryptoDeviceLicense(existingFieldsDictionary, lines[i]));
            }

            return result.ToArray();
        }
        /// <summary>
        /// Each name is matched exactly and case-sensitively, and a repeated column name maps to
        /// its first position. Optional columns missing from the header are left out of the map.
        /// </summary>
        private static Dictionary<ImportField, int> ParseCryptoDeviceLicenseHeader(string cryptoDeviceLicenseLineHeader)
        {
            var result = new Dictionary<ImportField, int>();

            var fields = cryptoDeviceLicenseLineHeader.Split(CsvDelimeter).ToList();

            foreach (var csvTag in LicenseImportFields)
            {
                var index = fields.IndexOf(csvTag.CsvFieldName);
                if (index < 0 && csvTag.IsMandatory)
                {
                    throw new EAPLocaleException(EAPLocaleException.E_EAP_CRYPTODEVICE_LICENSE_INVALID_IMPORT_FILE,
                                                 new ArgumentNullException(string.Format(ErrorMessages.CsvCryptoDeviceHelper_MandatoryFieldNotFound, csvTag.CsvFieldName)));
                }

                if (index >= 0) result.Add(csvTag, index);
            }

            return result;
        }
        /// <summary>
        /// Cells past the end of a short line are skipped and those properties keep their defaults.
        /// For example, with the header ordered as the writer orders the columns, "A\t\tG" sets
        /// SerialNumber to A, IssuedName to empty and GrantedName to G, and leaves all three dates
        /// null.
        /// </summary>
        private static CsvCryptoDeviceLicense ParseCryptoDeviceLicense(Dictionary<ImportField, int> existingFieldsDictionary, string cryptoDeviceLicenseLine)
        {
            var fields = cryptoDeviceLicenseLine.Split(CsvDelimeter);
            var result = new CsvCryptoDeviceLicense();

            foreach (var entry in existingFieldsDictionary)
            {
                if (fields.Length > entry.Value) SetProperty(entry.Key, fields[entry.Value], result);
            }

            return result;
        }
        /// <summary>
        /// The header text comes from ActionResources, and the whole file is written in one call as
        /// UTF-16 text.
        /// </summary>
        public static void WriteCryptoDeviceLicensesToCsv(string fileName, IEnumerable<CsvCryptoDeviceLicense> licenses)
        {
            var lines = new List<string>();
            lines.Add(ActionResources.CsvCryptoDeviceHelper_WriteCryptoDeviceLicensesToCsv_CsvHeaderText);
            lines.AddRange(licenses.Select(l => ConvertCryptoDeviceLicenseToString(l)));

            File.WriteAllLines(fileName, lines.ToArray(), System.Text.Encoding.Unicode);
        }
        /// <summary>
        /// Joins the six columns in a fixed order, with dates in the current culture's short date
        /// pattern. For serial A, no issued name, granted name G and no dates, the text is
        /// "A\t\tG\t\t" before trimming and "A\t\tG" after.
        /// </summary>
        private static string ConvertCryptoDeviceLicenseToString(CsvCryptoDeviceLicense license)
        {
            var result = license.SerialNumber + CsvDelimeter +
                         license.IssuedName + CsvDelimeter +
                         license.GrantedName + CsvDelimeter;

            if (license.IssuedDate != null) result += license.IssuedDate.Value.ToString("d") + CsvDelimeter;
            else result += CsvDelimeter;

            if (license.ValidFrom != null) result += license.ValidFrom.Value.ToString("d") + CsvDelimeter;
            else result += CsvDelimeter;

            // Without ValidTo nothing is appended, and the trim below removes the tabs left by
            // earlier empty date columns.
            if (license.ValidTo != null) result += license.ValidTo.Value.ToString("d") + CsvDelimeter;

            result = result.TrimEnd(CsvDelimeter);

            return result;
        }
        #endregion

        #region CryptoDevicePackage

        /// <summary>
        /// Same steps as the license reader: lines into memory, header map from the first line,
        /// then one package for each later line.
        /// </summary>
        public static CsvCryptoDevicePackage[] ReadCryptoDevicePackagesFromCsv(string fileName)
        {
            //read file to memory
            var lines = new List<string>();
            using (var stream = new StreamReader(File.OpenRead(fileName)))
            {
                while (!stream.EndOfStream)
                {
                    lines.Add(stream.ReadLine());
                }
            }

            var result = new List<CsvCryptoDevicePackage>();
            if (lines.Count > 1)
            {
                //parsing headers
                var existingFieldsDictionary = ParseCryptoDevicePackageHeader(lines[0]);

                //parsing packages
                for (var i = 1; i < lines.Count; i++)
                    result.Add(ParseCryptoDevicePackage(existingFieldsDictionary, lines[i]));
            }

            return result.ToArray();
        }

        /// <summary>
        /// Same matching as the license header, but a missing mandatory column is reported with the
        /// package error code.
        /// </summary>
        private static Dictionary<ImportField, int> ParseCryptoDevicePackageHeader(string cryptoDevicePackageLineHeader)
        {
            var result = new Dictionary<ImportField, int>();

            var fields = cryptoDevicePackageLineHeader.Split(CsvDelimeter).ToList();

            foreach (var csvTag in PackageImportFields)
            {
                var index = fields.IndexOf(csvTag.CsvFieldName);
                if (index < 0 && csvTag.IsMandatory)
                {
                    throw new EAPLocaleException(EAPLocaleException.E_EAP_CRYPTODEVICE_PACKAGE_INVALID_IMPORT_FILE,
                                                 new ArgumentNullException(string.Format(ErrorMessages.CsvCryptoDeviceHelper_MandatoryFieldNotFound, csvTag.CsvFieldName)));
                }

                if (index >= 0) result.Add(csvTag, index);
            }

            return result;
        }

        /// <summary>
        /// Short lines leave the missing trailing properties unset, as in the license parser.
        /// </summary>
        private static CsvCryptoDevicePackage ParseCryptoDevicePackage(Dictionary<ImportField, int> existingFieldsDictionary, string cryptoDevicePackageLine)
        {
            var fields = cryptoDevicePackageLine.Split(CsvDelimeter);
            var result = new CsvCryptoDevicePackage();

            foreach (var entry in existingFieldsDictionary)
            {
                if (fields.Length > entry.Value) SetProperty(entry.Key, fields[entry.Value], result);
            }

            return result;
        }

        /// <summary>
        /// Writes the localized package header followed by one line per package, as UTF-16.
        /// </summary>
        public static void WriteCryptoDevicePackagesToCsv(string fileName, IEnumerable<CsvCryptoDevicePackage> packages)
        {
            var lines = new List<string>();
            lines.Add(ActionResources.CsvCryptoDeviceHelper_WriteCryptoDevicePackagesToCsv_CsvHeaderText);
            lines.AddRange(packages.Select(l => ConvertCryptoDevicePackageToString(l)));

            File.WriteAllLines(fileName, lines.ToArray(), System.Text.Encoding.Unicode);
        }
        /// <summary>
        /// Null strings join as empty text, and IsCopy is written as True or False, which
        /// SetProperty parses back. Trailing empty columns are trimmed, so with null ReceivedFrom
        /// and MediaType the line ends after OriginalNumber and both properties stay null when read
        /// back.
        /// </summary>
        private static string ConvertCryptoDevicePackageToString(CsvCryptoDevicePackage package)
        {
            return (package.Name + CsvDelimeter +
                   package.Description + CsvDelimeter +
                   package.PackageNumber + CsvDelimeter +
                   package.DocumentNumber + CsvDelimeter +
                   package.IsCopy + CsvDelimeter +
                   package.OriginalNumber + CsvDelimeter +
                   package.ReceivedFrom + CsvDelimeter +
                   package.MediaType
                  ).TrimEnd(CsvDelimeter);
        }
        #endregion
    }
}
