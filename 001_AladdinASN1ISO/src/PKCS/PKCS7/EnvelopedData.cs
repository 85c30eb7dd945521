/*
 * Decodes CMS EnvelopedData: version, optional originator info under [0], recipient infos,
 * encrypted content info, and optional unprotected attributes under [1]. Only a decoding
 * constructor exists.
 */
namespace Aladdin.ASN1.ISO.PKCS.PKCS7
{
    ///////////////////////////////////////////////////////////////////////////
    // EnvelopedData ::= SEQUENCE {
    //      version               CMSVersion,
    //      originatorInfo   [0]  IMPLICIT OriginatorInfo OPTIONAL,
    //      recipientInfos        RecipientInfos,
    //      encryptedContentInfo  EncryptedContentInfo,
    //      unprotectedAttrs [1]  IMPLICIT UnprotectedAttributes OPTIONAL }   // RFC 5652 (6.1)

    public class EnvelopedData : Sequence
    {
        /// <summary>
        /// Optional entries keep their schema position. Recipient infos therefore stay at index 2
        /// and the content at index 3 whether or not originator info is present.
        /// </summary>
        private static readonly Item[] info = new Item[] {
            new Item(ObjectCreator<Integer             >.Factory(), TypeUse.Required),
            new Item(ObjectCreator<OriginatorInfo      >.Factory(), TypeUse.Optional, Tag.Context(0)),
            new Item(ObjectCreator<RecipientInfos      >.Factory(), TypeUse.Required),
            new Item(ObjectCreator<EncryptedContentInfo>.Factory(), TypeUse.Required),
            new Item(ObjectCreator<Attributes          >.Factory(), TypeUse.Optional, Tag.Context(1))
        };
        // конструктор
        public EnvelopedData(IEncodable encodable) : base(encodable, info) {}

        public RecipientInfos       RecipientInfos       { get { return (RecipientInfos      )this[2]; } }
        public EncryptedContentInfo EncryptedContentInfo { get { return (EncryptedContentInfo)this[3]; } }
        /// <summary>
        /// Reads the optional [1] attributes at position 4, so callers must handle their absence.
        /// </summary>
        public Attributes           UnprotectedAttrs     { get { return (Attributes          )this[4]; } }
    }
}
