/*
 * Holds a serializable description of a key pair on a token: its provider, reader, container, key
 * spec and key id, its certificate, and whether it is the default key container.
 */
namespace MelmeLin.Common.Crypto
{
  using System.Runtime.Serialization;

  [DataContract]
  public class TokenKeyPair : ITokenKeyPair
  {
    [DataMember]
    public NortaViovider Provider { get; set; }

    [DataMember]
    public string ReaderName { get; set; }

    [DataMember]
    public string ContainerName { get; set; }

    [DataMember]
    public KeySpecs KeySpecs { get; set; }

    [DataMember]
    public string KeyId { get; set; }

    [DataMember]
    public ITokenCertificate Certificate { get; set; }

    [DataMember]
    public bool DefaultKeyContainer { get; set; }
  }
}
