/*
 * Response-side mirror of the request serializer: names from GetCustomParameters are written as
 * text elements and read into the response's Properties, and everything else goes to the WS-Trust
 * 1.3 base.
 */
using System.Linq;
using System.Xml;
using Microsoft.IdentityModel.Protocols.WSTrust;

namespace MelmeLin.Common.ClaimsIdentity
{
    public abstract class JmsBaseResponseSerializer: WSTrust13ResponseSerializer
    {
        public abstract string[] GetCustomParameters();

        public override void WriteXmlElement(XmlWriter writer, string elementName, object elementValue, RequestSecurityTokenResponse rstr, WSTrustSerializationContext context)
        {
            if ((GetCustomParameters() ?? new string[0]).Any(p => p == elementName))
            {
                writer.WriteElementString(elementName, (string)elementValue);
                return;
            }

            base.WriteXmlElement(writer, elementName, elementValue, rstr, context);
        }

        public override void ReadXmlElement(XmlReader reader, RequestSecurityTokenResponse rstr, WSTrustSerializationContext context)
        {
            // The method group binds to the IsStartElement(string) overload, which matches the
            // same way the request side's lambda does.
            var s = (GetCustomParameters() ?? new string[0]).FirstOrDefault(reader.IsStartElement);
            if (!string.IsNullOrWhiteSpace(s))
            {
                // A name that is already in Properties makes Add throw.
                rstr.Properties.Add(s, reader.ReadElementContentAsString());
                return;
            }

            base.ReadXmlElement(reader, rstr, context);
        }
    }
}
