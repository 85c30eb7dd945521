/*
 * Represents CMS EncryptedData: a version, the encrypted content information, and an optional set
 * of unprotected attributes carried under context tag [1].
 */
namespace Aladdin.ASN1.ISO.PKCS.PKCS7
{
    ///////////////////////////////////////////////////////////////////////////
    // EncryptedData ::= SEQUENCE {
    //      version               CMSVersion,
    //      encryptedContentInfo  EncryptedContentInfo,
    //      unprotectedAttrs [1]  IMPLICIT UnprotectedAttributes OPTIONAL }   // RFC 5652 (8)

    public class EncryptedData : Sequence
    {
        /// <summary>
        /// The attributes entry is optional and tagged [1], which tells it apart from the required
        /// elements before it.
        /// </summary>
        private static readonly Item[] info = new Item[] {
            new Item(ObjectCreator<Integer             >.Factory(), TypeUse.Required),
            new Item(ObjectCreator<EncryptedContentInfo>.Factory(), TypeUse.Required),
            new Item(ObjectCreator<Attributes          >.Factory(), TypeUse.Optional, Tag.Context(1))
        };
        // конструкторы
        public EncryptedData(IEncodable encodable) : base(encodable, info) {}
        public EncryptedData(Integer version, EncryptedContentInfo encryptedContentInfo, 
            Attributes unprotectedAttrs) : base(info, new IEncodable[] { 
                version, encryptedContentInfo, unprotectedAttrs }) {}

        /// <summary>
        /// Only the content information has a property; the version and the attributes are read as
        /// this[0] and this[2].
        /// </summary>
        public EncryptedContentInfo EncryptedContentInfo { get { return (EncryptedContentInfo)this[1]; } }
    }
}
