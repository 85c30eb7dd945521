/*
 * Mostly read-only views of objects found on a token: certificates, containers and key pairs, each
 * carrying a reader name and a provider. A key pair links to its certificate, and ITokenKeyPair2
 * adds the key algorithm.
 */
using System;

namespace MelmeLin.Common.Crypto
{
  public interface ITokenCertificate
  {
    byte[] Body { get; }
    string IssuerName { get; }
    string SubjectName { get; }
    DateTime IssuedOn { get; }
    DateTime ExpiredOn { get; }
    string PublicKeyInfo { get; }
    string ReaderName { get; }
    string ContainerName { get; }
    KeySpecs KeySpecs { get; }
    string KeyId { get; }
    /// <summary>
    /// Thumbprint and SerialNumber are the only settable members here.
    /// </summary>
    string Thumbprint { get; set; }
    string SerialNumber { get; set; }
    NortaViovider Provider { get; }
  }

  public interface ITokenContainer
  {
    string ReaderName { get; }
    NortaViovider Provider { get; }
    string Name { get; }
  }

  public interface ITokenKeyPair
  {
    NortaViovider Provider { get; }
    string ReaderName { get; }
    string ContainerName { get; }
    KeySpecs KeySpecs { get; }
    string KeyId { get; }
    ITokenCertificate Certificate { get; }
    bool DefaultKeyContainer { get; }
  }

  public interface ITokenKeyPair2 : ITokenKeyPair
  {
    AlgTypes AlgType { get; }
  }
}
