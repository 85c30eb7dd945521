// Stand-in for the WIF 3.5 WS-Trust 1.3 message model (Microsoft.IdentityModel.Protocols.WSTrust):
// the RST/RSTR messages and the serializers that write and read them as WS-Trust 1.3 XML, with
// the hooks (WriteXmlElement/ReadXmlElement) that the MelmeLin serializers override.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml;

namespace Microsoft.IdentityModel.Protocols.WSTrust
{
    public static class WSTrust13Constants
    {
        public const string Prefix = "trust";
        public const string NamespaceURI = "http://docs.oasis-open.org/ws-sx/ws-trust/200512";
    }

    public static class RequestTypes
    {
        public const string Issue = WSTrust13Constants.NamespaceURI + "/Issue";
    }

    public static class KeyTypes
    {
        public const string Symmetric = WSTrust13Constants.NamespaceURI + "/SymmetricKey";
    }

    /// <summary>Common part of RST and RSTR.</summary>
    public abstract class WSTrustMessage : OpenObject
    {
        public string Context { get; set; }

        public string RequestType { get; set; }

        public string KeyType { get; set; }

        public int? KeySizeInBits { get; set; }

        public EndpointAddress AppliesTo { get; set; }
    }

    public class RequestSecurityToken : WSTrustMessage
    {
        public RequestSecurityToken()
        {
        }

        public RequestSecurityToken(string requestType)
        {
            RequestType = requestType;
        }
    }

    public class RequestSecurityTokenResponse : WSTrustMessage
    {
        public RequestedSecurityToken RequestedSecurityToken { get; set; }

        public Lifetime Lifetime { get; set; }
    }

    /// <summary>The issued token as XML.</summary>
    public class RequestedSecurityToken
    {
        public RequestedSecurityToken(XmlElement tokenAsXml)
        {
            SecurityTokenXml = tokenAsXml;
        }

        public XmlElement SecurityTokenXml { get; private set; }
    }

    /// <summary>Validity period of the issued token.</summary>
    public class Lifetime
    {
        public Lifetime(DateTime? created, DateTime? expires)
        {
            Created = created;
            Expires = expires;
        }

        public DateTime? Created { get; private set; }

        public DateTime? Expires { get; private set; }
    }

    /// <summary>
    /// WSTrustSerializationContext is empty in this stub, unlike WIF, where the context carries the
    /// security token handlers and token resolvers that the serializers use to read and write
    /// tokens. So here a RequestedSecurityToken is only ever written and read as raw XML.
    /// </summary>
    public class WSTrustSerializationContext
    {
    }

    /// <summary>
    /// Writes and reads the elements that both message kinds share.
    /// </summary>
    internal static class WSTrustMessageXml
    {
        public const string WsuNamespace = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd";

        public static void WriteMessage<T>(XmlWriter writer, string elementName, T message, Action<string, object> writeElement)
            where T : WSTrustMessage
        {
            writer.WriteStartElement(WSTrust13Constants.Prefix, elementName, WSTrust13Constants.NamespaceURI);
            if (message.Context != null)
                writer.WriteAttributeString("Context", message.Context);
            if (message.RequestType != null)
                writeElement("RequestType", message.RequestType);
            if (message.AppliesTo != null)
                writeElement("AppliesTo", message.AppliesTo);
            if (message.KeyType != null)
                writeElement("KeyType", message.KeyType);
            if (message.KeySizeInBits.HasValue)
                writeElement("KeySize", message.KeySizeInBits.Value);
            var response = message as RequestSecurityTokenResponse;
            if (response != null && response.Lifetime != null)
                writeElement("Lifetime", response.Lifetime);
            if (response != null && response.RequestedSecurityToken != null)
                writeElement("RequestedSecurityToken", response.RequestedSecurityToken);
            foreach (KeyValuePair<string, object> property in message.Properties)
                writeElement(property.Key, property.Value);
            writer.WriteEndElement();
        }

        /// <summary>The standard elements; false for any other element name.</summary>
        public static bool WriteStandardElement(XmlWriter writer, string elementName, object elementValue)
        {
            switch (elementName)
            {
                case "RequestType":
                case "KeyType":
                    writer.WriteElementString(WSTrust13Constants.Prefix, elementName, WSTrust13Constants.NamespaceURI, (string)elementValue);
                    return true;
                case "KeySize":
                    writer.WriteElementString(WSTrust13Constants.Prefix, elementName, WSTrust13Constants.NamespaceURI,
                        Convert.ToString(elementValue, CultureInfo.InvariantCulture));
                    return true;
                case "AppliesTo":
                    writer.WriteStartElement("wsp", "AppliesTo", "http://schemas.xmlsoap.org/ws/2004/09/policy");
                    ((EndpointAddress)elementValue).WriteTo(AddressingVersion.WSAddressing10, writer);
                    writer.WriteEndElement();
                    return true;
                case "Lifetime":
                    var lifetime = (Lifetime)elementValue;
                    writer.WriteStartElement(WSTrust13Constants.Prefix, elementName, WSTrust13Constants.NamespaceURI);
                    if (lifetime.Created.HasValue)
                        writer.WriteElementString("wsu", "Created", WsuNamespace, XmlConvert.ToString(lifetime.Created.Value, XmlDateTimeSerializationMode.Utc));
                    if (lifetime.Expires.HasValue)
                        writer.WriteElementString("wsu", "Expires", WsuNamespace, XmlConvert.ToString(lifetime.Expires.Value, XmlDateTimeSerializationMode.Utc));
                    writer.WriteEndElement();
                    return true;
                case "RequestedSecurityToken":
                    writer.WriteStartElement(WSTrust13Constants.Prefix, elementName, WSTrust13Constants.NamespaceURI);
                    ((RequestedSecurityToken)elementValue).SecurityTokenXml.WriteTo(writer);
                    writer.WriteEndElement();
                    return true;
            }
            return false;
        }

        public static T ReadMessage<T>(XmlReader reader, string elementName, T message, Action<XmlReader> readElement)
            where T : WSTrustMessage
        {
            reader.MoveToContent();
            if (!reader.IsStartElement(elementName, WSTrust13Constants.NamespaceURI))
                throw new XmlException(string.Format("Element '{0}' of WS-Trust 1.3 expected, found '{1}'.", elementName, reader.Name));
            message.Context = reader.GetAttribute("Context");
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return message;
            }
            reader.ReadStartElement();
            reader.MoveToContent();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType == XmlNodeType.Element)
                    readElement(reader);
                else
                    reader.Read();
                reader.MoveToContent();
            }
            reader.ReadEndElement();
            return message;
        }

        /// <summary>Reads a standard element into the message, or skips an unknown one.</summary>
        public static void ReadStandardElement(XmlReader reader, WSTrustMessage message)
        {
            if (reader.IsStartElement("RequestType", WSTrust13Constants.NamespaceURI))
                message.RequestType = reader.ReadElementContentAsString();
            else if (reader.IsStartElement("KeyType", WSTrust13Constants.NamespaceURI))
                message.KeyType = reader.ReadElementContentAsString();
            else if (reader.IsStartElement("KeySize", WSTrust13Constants.NamespaceURI))
                message.KeySizeInBits = reader.ReadElementContentAsInt();
            else if (reader.IsStartElement("AppliesTo", "http://schemas.xmlsoap.org/ws/2004/09/policy"))
            {
                reader.ReadStartElement();
                message.AppliesTo = EndpointAddress.ReadFrom(AddressingVersion.WSAddressing10, XmlDictionaryReader.CreateDictionaryReader(reader));
                reader.ReadEndElement();
            }
            else if (message is RequestSecurityTokenResponse && reader.IsStartElement("Lifetime", WSTrust13Constants.NamespaceURI))
            {
                var lifetime = (XmlElement)new XmlDocument().ReadNode(reader);
                XmlNode created = lifetime.SelectSingleNode("*[local-name()='Created']");
                XmlNode expires = lifetime.SelectSingleNode("*[local-name()='Expires']");
                ((RequestSecurityTokenResponse)message).Lifetime = new Lifetime(
                    created == null ? (DateTime?)null : XmlConvert.ToDateTime(created.InnerText, XmlDateTimeSerializationMode.Utc),
                    expires == null ? (DateTime?)null : XmlConvert.ToDateTime(expires.InnerText, XmlDateTimeSerializationMode.Utc));
            }
            else if (message is RequestSecurityTokenResponse && reader.IsStartElement("RequestedSecurityToken", WSTrust13Constants.NamespaceURI))
            {
                var requested = (XmlElement)new XmlDocument().ReadNode(reader);
                ((RequestSecurityTokenResponse)message).RequestedSecurityToken =
                    new RequestedSecurityToken(requested.SelectSingleNode("*") as XmlElement);
            }
            else
                reader.Skip();
        }
    }

    public abstract class WSTrustRequestSerializer
    {
        public abstract RequestSecurityToken ReadXml(XmlReader reader, WSTrustSerializationContext context);

        public abstract void WriteXml(RequestSecurityToken request, XmlWriter writer, WSTrustSerializationContext context);

        public abstract void ReadXmlElement(XmlReader reader, RequestSecurityToken requestSecurityToken, WSTrustSerializationContext context);

        public abstract void WriteXmlElement(XmlWriter writer, string elementName, object elementValue, RequestSecurityToken requestSecurityToken, WSTrustSerializationContext context);
    }

    public abstract class WSTrustResponseSerializer
    {
        public abstract RequestSecurityTokenResponse ReadXml(XmlReader reader, WSTrustSerializationContext context);

        public abstract void WriteXml(RequestSecurityTokenResponse response, XmlWriter writer, WSTrustSerializationContext context);

        public abstract void ReadXmlElement(XmlReader reader, RequestSecurityTokenResponse requestSecurityTokenResponse, WSTrustSerializationContext context);

        public abstract void WriteXmlElement(XmlWriter writer, string elementName, object elementValue, RequestSecurityTokenResponse requestSecurityTokenResponse, WSTrustSerializationContext context);
    }

    /// <summary>
    /// RequestSecurityToken as WS-Trust 1.3 XML. Every element goes through WriteXmlElement and
    /// ReadXmlElement; the base knows the standard elements, refuses to write others and skips
    /// unknown ones when reading.
    /// </summary>
    public class WSTrust13RequestSerializer : WSTrustRequestSerializer
    {
        public override RequestSecurityToken ReadXml(XmlReader reader, WSTrustSerializationContext context)
        {
            var rst = new RequestSecurityToken();
            return WSTrustMessageXml.ReadMessage(reader, "RequestSecurityToken", rst, r => ReadXmlElement(r, rst, context));
        }

        public override void WriteXml(RequestSecurityToken request, XmlWriter writer, WSTrustSerializationContext context)
        {
            WSTrustMessageXml.WriteMessage(writer, "RequestSecurityToken", request,
                (name, value) => WriteXmlElement(writer, name, value, request, context));
        }

        public override void ReadXmlElement(XmlReader reader, RequestSecurityToken requestSecurityToken, WSTrustSerializationContext context)
        {
            WSTrustMessageXml.ReadStandardElement(reader, requestSecurityToken);
        }

        public override void WriteXmlElement(XmlWriter writer, string elementName, object elementValue, RequestSecurityToken requestSecurityToken, WSTrustSerializationContext context)
        {
            if (!WSTrustMessageXml.WriteStandardElement(writer, elementName, elementValue))
                throw new InvalidOperationException(string.Format("No serialization is defined for the element '{0}'.", elementName));
        }
    }

    /// <summary>
    /// RequestSecurityTokenResponse as WS-Trust 1.3 XML, with the same hooks as the request
    /// serializer.
    /// </summary>
    public class WSTrust13ResponseSerializer : WSTrustResponseSerializer
    {
        public override RequestSecurityTokenResponse ReadXml(XmlReader reader, WSTrustSerializationContext context)
        {
            var rstr = new RequestSecurityTokenResponse();
            return WSTrustMessageXml.ReadMessage(reader, "RequestSecurityTokenResponse", rstr, r => ReadXmlElement(r, rstr, context));
        }

        public override void WriteXml(RequestSecurityTokenResponse response, XmlWriter writer, WSTrustSerializationContext context)
        {
            WSTrustMessageXml.WriteMessage(writer, "RequestSecurityTokenResponse", response,
                (name, value) => WriteXmlElement(writer, name, value, response, context));
        }

        public override void ReadXmlElement(XmlReader reader, RequestSecurityTokenResponse requestSecurityTokenResponse, WSTrustSerializationContext context)
        {
            WSTrustMessageXml.ReadStandardElement(reader, requestSecurityTokenResponse);
        }

        public override void WriteXmlElement(XmlWriter writer, string elementName, object elementValue, RequestSecurityTokenResponse requestSecurityTokenResponse, WSTrustSerializationContext context)
        {
            if (!WSTrustMessageXml.WriteStandardElement(writer, elementName, elementValue))
                throw new InvalidOperationException(string.Format("No serialization is defined for the element '{0}'.", elementName));
        }
    }
}
