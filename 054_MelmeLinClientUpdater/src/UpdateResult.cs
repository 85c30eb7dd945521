/*
 * Holds the outcome of one update run; Program.PublishUpdateResult serializes it into
 * UpdateResult.xml with lowercase element names in the namespace given on the root.
 */
using System;
using System.Xml.Serialization;

namespace MelmeLin.Client.Updater
{
    [XmlRoot("updateResult",
        Namespace = "http://schemas.datacontract.org/2004/07/UpdateResult"
        )]
    public class UpdateResult
    {
        [XmlElement("version")]
        public string Version { get; set; }

        [XmlElement("eventDate")]
        public DateTime EventDate { get; set; }

        [XmlElement("exception")]
        public string Exception { get; set; }

        [XmlElement("user")]
        public string UserName { get; set; }

        [XmlElement("oldVersion")]
        public string OldVersion { get; set; }
    }
}
