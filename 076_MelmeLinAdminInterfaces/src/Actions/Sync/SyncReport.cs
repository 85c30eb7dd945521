/*
 * Collects sync report items for one user and token, tells whether any item is an error or records
 * an action, and converts the report to and from XML text. Serialize and Deserialize use
 * XmlSerializer, which works from public read/write properties rather than the DataContract
 * attributes. The get-only HasErrors and IsNotEmpty are therefore never written.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Serialization;
using MelmeLin.Common.Localization;

namespace MelmeLin.Admin.Interfaces.Actions.Sync
{
    [DataContract]
    public class SyncReport
    {
        public SyncReport()
        {
            // Starts as an empty array so both checks below have something to scan. A null Items
            // still gives false in both.
            Items = new SyncReportItem[0];
        }

        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public string TokenId { get; set; }

        [DataMember]
        public SyncReportItem[] Items { get; set; }

        public Boolean HasErrors
        {
            get
            {
                if (Items != null)
                {
                    return Items.Any(i => i.IsError);
                }
                return false;
            }
        }

        public Boolean IsNotEmpty
        {
            get
            {
                // [NoAction, NoAction] gives false, while [NoAction, General] gives true.
                if (Items != null && Items.Length != 0)
                {
                    return Items.Any(i => i.ItemType != ReportItemType.NoAction);
                }
                return false;
            }
        }

        public string Serialize()
        {
            var xmlWriterSettings = new XmlWriterSettings { OmitXmlDeclaration = true };
            var stream = new MemoryStream();
            using (XmlWriter xw = XmlWriter.Create(stream, xmlWriterSettings))
            {
                // Empty namespaces stop the serializer from adding xsi and xsd declarations to the
                // root element.
                new XmlSerializer(typeof(SyncReport)).Serialize(xw, this, new XmlSerializerNamespaces());
            }
            // The writer is disposed before this line so its output is flushed into the stream;
            // the stream is then rewound and read back as text.
            stream.Seek(0, SeekOrigin.Begin);

            using (var streamReader = new StreamReader(stream))
            {
                return streamReader.ReadToEnd();
            }
        }

        public static SyncReport Deserialize(string source)
        {
            var xmlReaderSettings = new XmlReaderSettings();

            using (XmlReader reader = XmlReader.Create(new StringReader(source), xmlReaderSettings))
            {
                return (SyncReport)new XmlSerializer(typeof(SyncReport)).Deserialize(reader);
            }
        }
    }
}
