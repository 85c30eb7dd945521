/*
 * Decodes the encrypted bytes as a CMS ContentInfo, checks its content type, and decrypts the
 * inner EnvelopedData with the authenticator's key and certificate.
 */
using System.IO;

using Aladdin.ASN1;
using Aladdin.ASN1.ISO.PKCS;
using Aladdin.ASN1.ISO.PKCS.PKCS7;

namespace MelmeLin.CryptoCore.SyncStub
{
    using CAPI = Aladdin.CAPI;

    public partial class CryptoServiceInMemoryStub
    {
        /// <summary>
        /// Расшифровывает CMS EnvelopedData закрытым ключом аутентификатора
        /// </summary>
        protected byte[] DecryptData(CAPI.IPrivateKey privateKey, CAPI.Certificate certificate, byte[] encrypted)
        {
            ContentInfo contentInfo = new ContentInfo(Encodable.Decode(encrypted));
            // Any other content type throws InvalidDataException before decryption is attempted.
            if (contentInfo.ContentType.Value != "1.2.840.113549.1.7.3")
            {
                throw new InvalidDataException();
            }
            // The algorithm identifier that Decrypt reports through oid is not used.
            string oid;
            return CAPI.CMS.Decrypt(Config.Factories, privateKey, certificate, new EnvelopedData(contentInfo.Inner), out oid);
        }
    }
}
