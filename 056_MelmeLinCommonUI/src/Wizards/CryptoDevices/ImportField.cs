/*
 * Describes one importable column: the header name to find in the file, the object property to
 * fill by reflection, a type, and whether the header must contain it.
 */
using System;

namespace MelmeLin.Common.UI.Wizards.CryptoDevices
{
    public class ImportField
    {
        #region Public Properties

        public string CsvFieldName { get; set; }

        public string ObjectFieldName { get; set; }

        public Type FieldType { get; set; }

        public bool IsMandatory { get; set; }

        #endregion Public Properties

        #region Constructors

        /// <summary>
        /// isMandatory defaults to false, so the column is optional unless stated.
        /// </summary>
        public ImportField(string csvFieldName, string objectFieldName, Type fieldType, bool isMandatory = false)
        {
            CsvFieldName = csvFieldName;
            ObjectFieldName = objectFieldName;
            FieldType = fieldType;
            IsMandatory = isMandatory;
        }

        #endregion Constructors
    }
}
