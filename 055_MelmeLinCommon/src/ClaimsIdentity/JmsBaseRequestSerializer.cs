/*
 * Extends the WS-Trust 1.3 request serializer so that element names a subclass returns from
 * GetCustomParameters travel as plain text elements; all other elements go to the base serializer.
 * A null list counts as empty.
 */
using System.Linq;
using System.Xml;
using Microsoft.IdentityModel.Protocols.WSTrust;

namespace MelmeLin.Common.ClaimsIdentity
{
    public abstract class JmsBaseRequestSerializer: WSTrust13RequestSerializer
    {
        public abstract string[] GetCustomParameters();

        public override void WriteXmlElement(XmlWriter writer, string elementName, object elementValue, RequestSecurityToken rst, WSTrustSerializationContext context)
        {
            if ((GetCustomParameters() ?? new string[0]).Any(p => p == elementName))
            {
                // A value that is not a string throws on this cast.
                writer.WriteElementString(elementName, (string) elementValue);
                return;
            }

            base.WriteXmlElement(writer, elementName, elementValue, rst, context);
        }

        public override void ReadXmlElement(XmlReader reader, RequestSecurityToken rst, WSTrustSerializationContext context)
        {
            // The first listed name whose start tag is at the reader's position wins.
            var s = (GetCustomParameters() ?? new string[0]).FirstOrDefault(p => reader.IsStartElement(p));
            if (!string.IsNullOrWhiteSpace(s))
            {
                // Reading the content consumes the whole element, and Add throws if this name was
                // already stored on the request.
                rst.Properties.Add(s, reader.ReadElementContentAsString());
                return;
            }

            base.ReadXmlElement(reader, rst, context);
        }
    }
}
