using System;
using System.Runtime.Serialization;

namespace MelmeLin.Common.AccountSystem
{
    /// <summary>
    /// Защищаемое свойство учетной записи
    /// </summary>
    [DataContract]
    public class UserProperty
    {
        /// <summary>
        /// Идентификатор системы учетных записей
        /// </summary>
        [DataMember]
        public int AccountSystemId { get; set; }

        /// <summary>
        /// Идентификатор определения атрибута
        /// </summary>
        [DataMember]
        public int MetadataId { get; set; }

        /// <summary>
        /// Системное имя атрибута
        /// </summary>
        [DataMember]
        public string FieldName { get; set; }

        /// <summary>
        /// Отображаемое имя атрибута
        /// </summary>
        [DataMember]
        public string VisualName { get; set; }

        /// <summary>
        /// Значение
        /// </summary>
        [DataMember]
        public string Value { get; set; }

        /// <summary>
        /// Является ключевым
        /// </summary>
        [DataMember]
        public bool PrimaryKey { get; set; }

        /// <summary>
        /// Описание атрибута
        /// </summary>
        [DataMember]
        public string Description { get; set; }

        /// <summary>
        /// Возвращает идентификатор свойства
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Properties with the same system and field name, ignoring case, give the same string
            // whatever their other values.
            return FormatId(AccountSystemId, FieldName);
        }

        /// <summary>
        /// Форматирует идентификатор свойства
        /// </summary>
        /// <param name="accountSystemId">идентификатор системы учетных записей</param>
        /// <param name="fieldName">системное имя атрибута</param>
        /// <returns>строковый идентификатор</returns>
        public static string FormatId(int accountSystemId, string fieldName)
        {
            // Upper-casing makes the field name case-insensitive: account system 3 with "cn" or
            // "CN" gives "3@CN" either way. ToUpper follows the current culture, and a null
            // fieldName throws.
            return String.Format("{0}@{1}", accountSystemId, fieldName.ToUpper());
        }
    }
}
