// Written for this build: the XML form of profile values and value metadata that Profile and
// ProfileMetadata keep in their string columns.
using System.Xml.Linq;
using System.Xml.Serialization;

namespace MelmeLin.Admin.Interfaces.Entities
{
    public static class ProfileHelper
    {
        public static XElement SerializeToXelement(object value)
        {
            if (value == null)
                return null;
            XDocument document = new XDocument();
            using (var writer = document.CreateWriter())
            {
                new XmlSerializer(value.GetType()).Serialize(writer, value);
            }
            return document.Root;
        }

        public static T DesrializeFromXelement<T>(XElement element)
        {
            if (element == null)
                return default(T);
            using (var reader = element.CreateReader())
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }
    }
}
