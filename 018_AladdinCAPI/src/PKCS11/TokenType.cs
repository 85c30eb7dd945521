/*
 * Wraps a card model string as an ICardType; Token.Type builds a new instance from its token's
 * model on every read.
 */
using System.Security.Cryptography.X509Certificates;

using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ISO.PKIX;
using Aladdin.ASN1.ISO.PKCS;
using Aladdin.ASN1.ISO.PKCS.PKCS7;

namespace Aladdin.CAPI.PKCS11
{
  ////////////////////////////////////////////////////////////////////////////
  // Тип смарт-карты PKCS#11 провайдера

  public class TokenType : Aladdin.CAPI.ICardType
  {
    private string description;

    public TokenType(string description) 
    {
      // Stored as given, with no check for null.
      this.description = description;
    }

    public string Description 
    {
      get { return description; }
    }
  }
}
