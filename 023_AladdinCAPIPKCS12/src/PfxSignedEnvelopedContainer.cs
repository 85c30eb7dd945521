using System;
using Aladdin.ASN1.ISO.PKCS.PKCS7;
using Aladdin.ASN1.ISO.PKCS.PKCS12;

namespace Aladdin.CAPI.PKCS12
{
    // Контейнер PKCS12 (SignedEnvelopedData)
    public class PfxSignedEnvelopedContainer : PfxEnvelopedContainer
    {

        // Ключ 
        private IPrivateKey privateKey;

        // Сертификат
        private Certificate certificate;


        //
        // Конструктор
        //

        public PfxSignedEnvelopedContainer(
            PFX content, IFactory factory, ICulture culture, IRand rand)
            : base(content, factory, culture, rand)
        {
        }


        //
        // Задать ключ и сертификат
        //

        public void SetSignedKey(
            IPrivateKey privateKey, Certificate certificate)
        {
            // проверить целостность
            SignedData signedData = new SignedData(content.AuthSafe.Inner);

            // проверить сертификат
            CMS.VerifySign(Factory, certificate, signedData);

            // задать ключ и сертификат
            this.privateKey  = privateKey;
            // OnChange signs with the pair kept here, and every change throws
            // UnauthorizedAccessException until both are non-null. The existing signature has
            // been checked against this certificate first; a failed check keeps neither. Re-signing
            // keeps the digest and signature algorithms and the attributes of the first signer
            // info, along with the certificates and CRLs already in the content.
            this.certificate = certificate;
        }


        //
        // Реализация
        //

        protected override void OnChange(AuthenticatedSafe authenticatedSafe)
        {
            // проверить наличие ключа
            if (privateKey == null || certificate == null)
                throw new UnauthorizedAccessException();

            // получить контейнер
            SignedData signedData = new SignedData(content.AuthSafe.Inner);

            // получить атрибуты
            SignerInfo signerInfo = signedData.SignerInfos[0];

            // выполнить подпись
            content = Tools.CreateSignedContainer(Factory, signedData.Version,
                authenticatedSafe, Rand, privateKey, certificate, signerInfo.DigestAlgorithm, signerInfo.SignatureAlgorithm,
                signerInfo.SignedAttrs, signerInfo.UnsignedAttrs, signedData.Certificates, signedData.Crls);
        }
    }
}
