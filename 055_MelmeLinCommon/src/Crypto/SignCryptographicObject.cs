/*
 * Holds signing settings (an EKU filter, a store location and encoded attributes) that round-trip
 * through DataContractSerializer XML. ToXml serializes into an in-memory string, and FromXml
 * parses the string into an XElement and deserializes from its reader.
 */
namespace MelmeLin.Common.Crypto
{
  using System.IO;
  using System.Runtime.Serialization;
  using System.Security.Cryptography.X509Certificates;
  using System.Xml;
  using System.Xml.Linq;
  using SYRERIX.Common;

  [DataContract]
  public class SignCryptographicObject
  {
    [DataMember]
    public string[] EnchancedKeyUsageFilter { get; set; }

    [DataMember]
    public StoreLocation StoreLocation { get; set; }

    [DataMember]
    public string EncodedAttributes { get; set; }

    public string ToXml()
    {
      DataContractSerializer serializer = new DataContractSerializer(typeof(SignCryptographicObject));
      using (TextWriter textWriter = new StringWriter())
      {
        using (XmlWriter xmlWriter = new XmlTextWriter(textWriter))
        {
          serializer.WriteObject(xmlWriter, this);
          // The text is read from the StringWriter while the XmlWriter is still open, inside both
          // using blocks.
          return textWriter.ToString();
        }
      }
    }    

    public static SignCryptographicObject FromXml(string xml)
    {
      Helpers.CheckNullOrEmpty(xml, "xml");

      DataContractSerializer serializer = new DataContractSerializer(typeof(SignCryptographicObject));
      // Malformed XML makes XElement.Parse throw before deserialization starts.
      return (SignCryptographicObject)serializer.ReadObject((XElement.Parse(xml)).CreateReader());
    }
  }
}
