/*
 * Holds a serializable description of one key container on a token: its reader, provider and name.
 */
namespace MelmeLin.Common.Crypto
{
  using System.Runtime.Serialization;

  [DataContract]
  public class TokenContainer : ITokenContainer
  {
    [DataMember]
    public string ReaderName { get; set; }

    [DataMember]
    public NortaViovider Provider { get; set; }

    [DataMember]
    public string Name { get; set; }
  }
}
