/*
 * Holds a serializable data-contract copy of a certificate on a token: its raw body, issuer and
 * subject, validity dates, thumbprint and serial, and where its key lives (reader, container, key
 * spec, key id, provider). The copy constructor turns any ITokenCertificate into this concrete
 * type, member by member. ToString reports every property except Body, and writes "null" for
 * missing strings and a missing provider.
 */
namespace MelmeLin.Common.Crypto
{
  using System;
  using System.Security.Cryptography.X509Certificates;
  using System.Runtime.Serialization;
  using SYRERIX.Common;

  [DataContract]
  public class TokenCertificate : ITokenCertificate
  {
    public TokenCertificate()
    {
    }

    /// <summary>
    /// Copies every property from cert, which must not be null because it is dereferenced at once.
    /// The Body array is shared by reference, not cloned.
    /// </summary>
    public TokenCertificate(ITokenCertificate cert)
    {
      Body = cert.Body;
      IssuerName = cert.IssuerName;
      SubjectName = cert.SubjectName;
      IssuedOn = cert.IssuedOn;
      ExpiredOn = cert.ExpiredOn;

      PublicKeyInfo = cert.PublicKeyInfo;
      ReaderName = cert.ReaderName;
      ContainerName = cert.ContainerName;
      KeySpecs = cert.KeySpecs;
      KeyId = cert.KeyId;
      Thumbprint = cert.Thumbprint;
      SerialNumber = cert.SerialNumber;
      Provider = cert.Provider;
    }

    [DataMember]
    public byte[] Body { get; set; }

    [DataMember]
    public string IssuerName { get; set; }

    [DataMember]
    public string SubjectName { get; set; }

    [DataMember]
    public DateTime IssuedOn { get; set; }

    [DataMember]
    public DateTime ExpiredOn { get; set; }

    [DataMember]
    public string PublicKeyInfo { get; set; }

    [DataMember]
    public string ReaderName { get; set; }

    [DataMember]
    public string ContainerName { get; set; }

    [DataMember]
    public KeySpecs KeySpecs { get; set; }

    [DataMember]
    public string KeyId { get; set; }

    [DataMember]
    public string Thumbprint { get; set; }

    [DataMember]
    public string SerialNumber { get; set; }

    [DataMember]
    public NortaViovider Provider { get; set; }

    public override string ToString()
    {
      // Body is left out; Provider is shown by its Name.
      return string.Format("ReaderName: {0}, ContainerName: {1}, KeySpec: {2}, KeyId: {3}, Provider: {4}, " +
        "IssuerName: {5}, SubjectName: {6}, IssuedOn: {7}, ExpiredOn: {8}, PublicKeyInfo: {9}, Thumb: {10}, " +
        "Serial: {11}", ReaderName ?? "null", ContainerName ?? "null", KeySpecs, KeyId ?? "null", 
        Provider != null ? Provider.Name : "null", IssuerName ?? "null", SubjectName ?? "null", 
        IssuedOn, ExpiredOn, PublicKeyInfo ?? "null", Thumbprint ?? "null", SerialNumber ?? "null");
    }
  }
}
