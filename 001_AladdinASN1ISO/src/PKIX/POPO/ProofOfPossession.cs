/*
 * Defines the ASN.1 shapes for a CRMF proof of possession. SigningKeyInput is a two-element
 * sequence: an AuthInfo choice followed by a SubjectPublicKeyInfo. ProofOfPossession is a choice
 * among four context-tagged alternatives. Each class passes a static Item table to its Sequence or
 * Choice base constructor, and that table fixes the element order, types and tags.
 */
using System;
using Aladdin.Logging;
using ASN = Aladdin.ASN1;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ISO.PKIX.POPO; 

//
// Type POPOSigningKeyInput is defined in [CRMF]
//
// POPOSigningKeyInput ::= SEQUENCE {
//   authInfo       AuthInfo,
//   publicKey      SubjectPublicKeyInfo }
// 

namespace Aladdin.ASN1.ISO.PKIX.POPO
{
  public class SigningKeyInput : Sequence
  {
    // Constructor
    public SigningKeyInput(IEncodable encodable) : base(encodable, info) 
    {}

    // Constructor
    public SigningKeyInput(
      IEncodable authInfo, SubjectPublicKeyInfo publicKey) : 
        base(info, new IEncodable[] { authInfo, publicKey })
    {}

    // Public Properties
    public IEncodable AuthInfo
    {
      get 
      { 
        return this[0]; 
      }
    }
    public SubjectPublicKeyInfo PublicKey
    {
      get 
      { 
        // The cast relies on position 1 having been built by the SubjectPublicKeyInfo factory in
        // the info table.
        return (SubjectPublicKeyInfo)this[1]; 
      }
    }

    // Private data
    private static readonly Item[] info;

    // Initialization
    static SigningKeyInput()
    {
      // Table order sets the indexes that AuthInfo (0) and PublicKey (1) read, and both elements
      // are required.
      info = new Item[]
      {
        new Item(ChoiceCreator<AuthInfo>.Factory, TypeUse.Required),
        new Item(ObjectCreator<SubjectPublicKeyInfo>.Factory, 
          TypeUse.Required)
      };
    }
  }

  // Type ProofOfPossession
  public class ProofOfPossession : Choice
  {
    private static readonly Item[] info;

    // Constructor
    public ProofOfPossession() : base(info) {}

    static ProofOfPossession()
    {
      // Tags 2 and 3 share the PrivKey factory, so only the context tag tells those two
      // alternatives apart. Tag 0 carries an ASN.1 Null.
      info = new Item[]
      {
        new Item(ObjectCreator<Null>.Factory, 
          TypeUse.Required, Tag.Context(0)),
        new Item(ObjectCreator<SigningKey>.Factory, 
          TypeUse.Required, Tag.Context(1)),
        new Item(ChoiceCreator<PrivKey>.Factory, 
          TypeUse.Required, Tag.Context(2)),
        new Item(ChoiceCreator<PrivKey>.Factory, 
          TypeUse.Required, Tag.Context(3))
      };
    }
  }
}
