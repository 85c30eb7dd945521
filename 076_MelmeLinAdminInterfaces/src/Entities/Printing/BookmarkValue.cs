/*
 * Builds the name/value pairs used as bookmarks when printing. GetBookmarks reads the public
 * properties of any object marked with BookmarkValueAttribute and turns each non-null value into a
 * text entry. A list of CustomBookmarkValueItem is expanded into one entry per item.
 * GetDefaultBookmarks supplies a fixed set of entries with empty values, which callers fill in by
 * name through SetBookmarkValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using SYRERIX.Common;

namespace MelmeLin.Admin.Interfaces.Entities.Printing
{
    [DataContract]
    public class BookmarkValue
    { 
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Value { get; set; }

        public BookmarkValue()
        {
        }

        public BookmarkValue(string name)
        {
            this.Name = name;
        }

        /// <summary>
        /// Returns default book mark set
        /// </summary>
        public static BookmarkValue[] GetDefaultBookmarks()
        {
            // A new list is built on every call, so callers may change the returned entries
            // freely. Every Value starts as null.
            var bookmarks = new List<BookmarkValue>()
            {
                new BookmarkValue("IssueDate"),
                new BookmarkValue("PublicKey"),
                new BookmarkValue("FullName"),
                new BookmarkValue("AccountName"),
                new BookmarkValue("Mail"),
                new BookmarkValue("Department"),
                new BookmarkValue("Title"),
                new BookmarkValue("GlobalId"),
                new BookmarkValue("ExpiredOn"),
                new BookmarkValue("IssuedOn"),
                new BookmarkValue("IssuerName"),
                new BookmarkValue("SerialNumber"),
                new BookmarkValue("SubjectName"),
                new BookmarkValue("Version"),
                new BookmarkValue("SignatureAlgorithm"),
                new BookmarkValue("PublicKeySignatureAlgorithm"),
                new BookmarkValue("PublicKeyValue"),
                new BookmarkValue("PublicKeyExchangeAlgorithm"),
                new BookmarkValue("PublicKeySize"),
                new BookmarkValue("InitiatorFullName"),
            };

            return bookmarks.ToArray();
        }

        /// <summary>
        /// Property order comes from Type.GetProperties, which does not promise declaration order,
        /// so the order of the result should not be relied on.
        /// </summary>
        public static BookmarkValue[] GetBookmarks(object bookmarkContainer)
        {
            Helpers.CheckNull(bookmarkContainer, "bookmarkContainer");
            PropertyInfo[] properties = bookmarkContainer.GetType().GetProperties();
            List<BookmarkValue> values = new List<BookmarkValue>();
            foreach (PropertyInfo info in properties)
            {
                // Attributes declared on inherited members count as well. Only the first
                // BookmarkValueAttribute on a property is used, and properties without one are
                // skipped.
                BookmarkValueAttribute attribute = (BookmarkValueAttribute)info.GetCustomAttributes(typeof(BookmarkValueAttribute), true).FirstOrDefault();
                if (attribute != null)
                {
                    // A missing or empty attribute name falls back to the property name. For
                    // example, [BookmarkValue] on FullName gives the key "FullName", while
                    // [BookmarkValue("Mail")] on Email gives "Mail".
                    string key = !string.IsNullOrEmpty(attribute.Name) ? attribute.Name : info.Name;
                    object value = info.GetValue(bookmarkContainer, null);
                    // A null property value produces no entry at all, not an empty one.
                    if (value != null)
                    {
                        // A custom item list adds its own Code/Value pairs and never adds an entry
                        // under the property's key.
                        if (value is List<CustomBookmarkValueItem>)
                        {
                            values.AddRange(GetCustomAttributes(value as List<CustomBookmarkValueItem>));
                        }
                        else
                        {
                            string valueText;
                            // A boxed DateTime? that has a value also matches here. Both formats
                            // use the current culture, and TruncateDateTime drops the time part.
                            if (value is DateTime)
                            {
                                valueText = attribute.TruncateDateTime 
                                    ? ((DateTime)value).ToShortDateString()
                                    : ((DateTime)value).ToString();
                            }
                            else
                            {
                                valueText = value.ToString();
                            }

                            var entry = new BookmarkValue()
                            {
                                Name = key,
                                Value = valueText
                            };
                            values.Add(entry);
                        }
                    }
                }
            }
            return values.ToArray();
        }

        /// <summary>
        /// Maps each item to an entry named by its Code, and a null Value becomes an empty string.
        /// A null list gives an empty result.
        /// </summary>
        static List<BookmarkValue> GetCustomAttributes(List<CustomBookmarkValueItem> customAttributes)
        {
            if (customAttributes == null)
            {
                return new List<BookmarkValue>();
            }

            List<BookmarkValue> resultCustomAttributes = new List<BookmarkValue>();
            foreach (CustomBookmarkValueItem customAttribute in customAttributes)
            {
                resultCustomAttributes.Add(new BookmarkValue {
                    Name = customAttribute.Code,
                    Value = customAttribute.Value != null ? customAttribute.Value.ToString() : string.Empty 
                });
            }
            return resultCustomAttributes;
        }
    }

    /// <summary>
    /// Marks a property for GetBookmarks. Name overrides the bookmark key, and TruncateDateTime
    /// selects short-date output.
    /// </summary>
    [Serializable]
    public class BookmarkValueAttribute : Attribute
    {
        public string Name { get; set; }
        public bool Concatenate { get; set; }
        public bool TruncateDateTime { get; set; }

        public BookmarkValueAttribute()
        {
            this.Concatenate = false;
            this.TruncateDateTime = false;
        }

        public BookmarkValueAttribute(string name)
            : this()
        {
            this.Name = name;
        }
    }

    /// <summary>
    /// Extensions for collection of <see cref="BookmarkValue"/>.
    /// </summary>
    public static class BookmarkValueExtension
    {
        /// <summary>
        /// Sets the value of the first entry whose name matches exactly (ordinal and
        /// case-sensitive). An unknown name is ignored without error, and later entries with the
        /// same name are left untouched.
        /// </summary>
        public static void SetBookmarkValue(this IEnumerable<BookmarkValue> bookmarkValues, string name, string value)
        {
            Helpers.CheckNull(bookmarkValues, "bookmarkValues");
            Helpers.CheckNullOrEmpty(name, "name");

            BookmarkValue bookmarkValue = bookmarkValues.FirstOrDefault((b) => b.Name == name);
            if (bookmarkValue == null) return;

            bookmarkValue.Value = value;
        }
    }

    public class CustomBookmarkValueItem
    {
        public string Code { get; set; }
        public object Value { get; set; }
    }
}
