using System;
using Aladdin.ASN1.ISO.PKCS.PKCS7;
using Aladdin.ASN1.ISO.PKCS.PKCS12;

namespace Aladdin.CAPI.PKCS12
{
    /// <summary>
    /// PKCS12 container whose authenticated safe is wrapped in SignedData. Changes are refused
    /// until SetSignedKey has supplied a key and certificate. Each change then re-signs with the
    /// first signer's algorithms and attributes.
    /// </summary>
    public class PfxSignedEncryptedContainer : PfxEncryptedContainer
    {

        // Ключ 
        private IPrivateKey privateKey;

        // Сертификат
        private Certificate certificate;


        //
        // Конструктор
        //

        public PfxSignedEncryptedContainer(
            PFX content, IFactory factory, ICulture culture, IRand rand)
            : base(content, factory, culture, rand)
        {
        }


        //
        // Ключ и сертификат
        //

        public void SetSignedKey(
            IPrivateKey privateKey, Certificate certificate)
        {
            // проверить целостность
            SignedData signedData = new SignedData(content.AuthSafe.Inner);

            // проверить сертификат
            CMS.VerifySign(Factory, certificate, signedData);

            // сохранить ключ
            this.privateKey  = privateKey;
            // OnChange signs with this pair, so this certificate is also the one the existing
            // signature was checked against above; a failed check keeps neither.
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
