/*
 * Extends the shared user bookmark set with a single public key string, serialized as an XML
 * element like the inherited fields.
 */
using System.Xml.Serialization;
using MelmeLin.Admin.Interfaces.Entities.Printing;

namespace MelmeLin.Admin.Interfaces.Entities.Tokens.Documents
{
    [System.Serializable]
    public class CertificateRequestBookmarks : TokenDocumentBookmarks
    {
        [XmlElement, BookmarkValueAttribute]
        public string PublicKey { get; set; }
    }
}
