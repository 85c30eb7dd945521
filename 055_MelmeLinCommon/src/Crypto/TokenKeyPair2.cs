/*
 * Adds an algorithm type to TokenKeyPair; AlgType has no [DataMember], so data-contract
 * serialization skips it.
 */
namespace MelmeLin.Common.Crypto
{
  using System.Runtime.Serialization;

  [DataContract]
  public class TokenKeyPair2 : TokenKeyPair, ITokenKeyPair2
  {
    public AlgTypes AlgType { get; set; }
  }
}
