// Written for this build: the element reads and writes with a null marker (xsi:nil) that
// CryptoSetting's IXmlSerializable implementation calls.
using System;
using System.Xml;

namespace MelmeLin.Admin.Interfaces.DataObject
{
    /// <summary>
    /// Writes and reads one XML element whose null value is marked by xsi:nil="true" rather than
    /// left empty, so an empty string and null stay distinct.
    /// </summary>
    public static class XmlNullableExtensions
    {
        private const string XsiNamespace = "http://www.w3.org/2001/XMLSchema-instance";

        public static void WriteNullable(this XmlWriter writer, string name, object value)
        {
            writer.WriteStartElement(name);
            if (value == null)
                writer.WriteAttributeString("nil", XsiNamespace, "true");
            else
                writer.WriteValue(value);
            // WriteFullEndElement writes a separate end tag even when there is no content, so a
            // nil element comes out as <name ...></name>.
            writer.WriteFullEndElement();
        }

        public static T ReadNullableContentAs<T>(this XmlReader reader, string name)
        {
            reader.MoveToContent();
            if (reader.GetAttribute("nil", XsiNamespace) == "true")
            {
                // IsEmptyElement is read before ReadStartElement moves past the start tag; a nil
                // element written in full form still has an end tag that has to be consumed.
                bool isEmpty = reader.IsEmptyElement;
                reader.ReadStartElement(name);
                if (!isEmpty)
                {
                    reader.MoveToContent();
                    reader.ReadEndElement();
                }
                return default(T);
            }
            // A Nullable target is read as its underlying type, so int? reads the content as int;
            // null comes back only through the nil branch.
            Type type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            return (T)reader.ReadElementContentAs(type, null, name, string.Empty);
        }
    }
}
