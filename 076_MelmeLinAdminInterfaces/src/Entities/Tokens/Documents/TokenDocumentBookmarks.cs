/*
 * Base set of bookmark values shared by the token document bookmark classes: the user's identity
 * fields, the issue date, the initiator's name and custom user attributes. Each property is an XML
 * element marked with BookmarkValueAttribute. IssueDate is the one value typed as DateTime rather
 * than string.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using MelmeLin.Admin.Interfaces.Entities.Printing;

namespace MelmeLin.Admin.Interfaces.Entities.Tokens.Documents
{
    [System.Serializable]
    public class TokenDocumentBookmarks
    {
        [XmlElement, BookmarkValueAttribute]
        public string FullName { get; set; }

        [XmlElement, BookmarkValueAttribute]
        public string AccountName { get; set; }

        [XmlElement, BookmarkValueAttribute]
        public string Mail { get; set; }

        [XmlElement, BookmarkValueAttribute]
        public string Department { get; set; }

        [XmlElement, BookmarkValueAttribute]
        public string Title { get; set; }

        [XmlElement, BookmarkValueAttribute]
        public string GlobalId { get; set; }

        [XmlElement, BookmarkValueAttribute]
        public System.DateTime IssueDate { get; set; }

        [XmlElement, BookmarkValueAttribute]
        public string InitiatorFullName { get; set; }

        /// <summary>
        /// No constructor initializes this list, so it stays null until a caller assigns it.
        /// </summary>
        [XmlElement, BookmarkValueAttribute]
        public List<CustomBookmarkValueItem> CustomUserAttributes { get; set; }
    }
}
