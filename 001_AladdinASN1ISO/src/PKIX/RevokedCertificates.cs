using System;
using Aladdin.Logging;
using ASN = Aladdin.ASN1;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;

namespace Aladdin.ASN1.ISO.PKIX
{
  public class RevokedCertificates : Sequence<RevokedCertificate>
  {
    // Constructor
    public RevokedCertificates(IEncodable encodable) : base(encodable) {}

    // Constructor
    public RevokedCertificates(params RevokedCertificate[] values) : 
      base(values) {}
  }

  //
  // Type RevokedCertificate is defined in [X509]
  //
  // RevokedCertificate ::= SEQUENCE {
  //   userCertificate CertificateSerialNumber, 
  //   revocationDate  Time,
  //   crlEntryExtensions  Extensions OPTIONAL
  //      -- if present, must be v2
  // }
  //

  // Type RevokedCertificate
  public class RevokedCertificate : Sequence
  {
    // Constructor
    public RevokedCertificate(IEncodable encodable) : base(encodable, info) 
    {}

    // Public Properties

    public Integer UserCertificate
    {
      get 
      {
        return (Integer)this[0]; 
      }
    }
    public ASN.VisibleString RevocationDate
    {
      get 
      {
        return (ASN.VisibleString)this[1]; 
      }
    }
    /// <summary>
    /// Extensions are optional, so position 2 may be absent from an entry.
    /// </summary>
    public Extensions CRLEntryExtensions
    {
      get 
      {
        return (Extensions)this[2]; 
      }
    }

    // Private data
    private static readonly Item[] info;

    // Initialization
    static RevokedCertificate()
    {
      // Positions follow this order: serial number at 0, time at 1, extensions at 2, matching the
      // indices the properties read.
      info = new Item[]
      {
        new Item(ObjectCreator<Integer>.Factory, TypeUse.Required),
        new Item(ChoiceCreator<Time>.Factory, TypeUse.Required),
        new Item(ObjectCreator<Extensions>.Factory, TypeUse.Optional)
      };
    }
  }
}
