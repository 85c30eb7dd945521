namespace Aladdin.ASN1.ISO.PKCS.PKCS12
{
////////////////////////////////////////////////////////////////////////////////
// AuthenticatedSafe ::= SEQUENCE {
//   ContentInfo } -- BER-encoded
//
// According to BER rules, construction of the AuthenticatedSafe type shall
// use indefinite length construction.
//
// The AuthenticatedSafe type is encoded in BER, but not in DER.
////////////////////////////////////////////////////////////////////////////////

public class AuthenticatedSafe : Sequence<ContentInfo>
{
  // constructors
  public AuthenticatedSafe(IEncodable encodable) : base(encodable) {}
  /// <summary>
  /// Items are stored in the order given, and an empty argument list is accepted. The header's BER
  /// indefinite-length rule is not applied by this constructor.
  /// </summary>
  public AuthenticatedSafe(params ContentInfo[] values) : base(values) {}
}

}
