using System;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using Aladdin.Logging;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ISO.PKCS;
using Aladdin.ASN1.ISO.PKCS.PKCS7;
using Aladdin.CAPI;
using Aladdin.CAPI.PKCS12;

namespace Aladdin.CAPI.COM
{
    /// <summary>
    /// AutoDual lets COM clients call the members through both early and late binding.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class Certificate : ICertificate
    {
        /// <summary>
        /// This is the culture applied to the thread around the string methods, so that errors
        /// reach COM clients in a fixed language.
        /// </summary>
        private System.Globalization.CultureInfo cultureInfo;
        private ICryptoEnvironment environment; private CAPI.Certificate certificate;

        [PublicAspect]
        internal Certificate(System.Globalization.CultureInfo cultureInfo, ICryptoEnvironment environment, CAPI.Certificate certificate)
        {
            // Сохранить переданные параметры
            this.cultureInfo = cultureInfo;
            this.environment = environment;
            this.certificate = certificate;
        }

        [PublicAspect]
        public CAPI.Certificate Object 
        {
            get {return certificate;}
        }

        /// <summary>
        /// The whole certificate encoding is returned as Base64.
        /// </summary>
        [PublicAspect]
        public virtual string Encode()
        {
            // Закодировать сертификат
            return Convert.ToBase64String(certificate.Encoded);
        }

        [PublicAspect]
        public virtual string Issuer 
        {
            get {return certificate.IssuerName;}
        }

        [PublicAspect]
        public virtual string Subject
        {
            get {return certificate.SubjectName;}
        }

        [PublicAspect]
        public virtual string IssuerDN 
        {
            // The encoded issuer name is returned as Base64 text, because COM callers take strings
            // rather than byte arrays.
            get {return Convert.ToBase64String(certificate.IssuerDN);}
        }

        [PublicAspect]
        public virtual string SubjectDN
        {
            get {return Convert.ToBase64String(certificate.SubjectDN);}
        }

        #region Зашифровать и проверить подпись

        // Зашифровать и проверить подпись
        //
        [PublicAspect, ComVisible(false)]
        public byte[] Encrypt(byte[] data)
        {
            // Выбрать алгоритмы
            string algorithm = certificate.PublicKey.KeyFactory.Oid;
            // The culture and the random source are both chosen by the OID of the certificate's
            // key factory. The envelope therefore matches the holder's key algorithm.
            ICulture culture = environment.Culture(algorithm); 
            // RandType.Enhanced asks for the strengthened randomness, which is used for the
            // content key of the envelope.
            IRand rand = environment.Rand(algorithm, RandType.Enhanced);

            // Зашифровать данные
            ContentInfo info = Culture.Encrypt(
                environment.Factories, culture, rand, certificate, 
                "1.2.840.113549.1.7.1", data, null);

            // Сформировать CMS-контейнер
            return info.Encoded; 
        }

        // Зашифровать данные
        //
        [PublicAspect]
        public virtual string Encrypt(string data)
        {
            // Сохранить текущую культуру
            System.Globalization.CultureInfo cultureInfo = 
                System.Threading.Thread.CurrentThread.CurrentUICulture;
            
            // Установить сохраненную культуру
            System.Threading.Thread.CurrentThread.CurrentUICulture = this.cultureInfo;

            // The UI culture is swapped only for this call, so messages raised while encrypting
            // follow the culture the object was created with. The finally block restores the
            // caller's culture even when a part is not valid Base64 or fails to encrypt.
            try { 
                // Проверить наличие запятых
                string[] inputs = data.Split(new char[] { ',' });

                // Для всех данных
                for (int i = 0; i < inputs.Length; i++) 
                {   
                    // Зашифровать данные
                    byte[] output = Encrypt(Convert.FromBase64String(inputs[i]));

                    // Сохранить результат
                    inputs[i] = Convert.ToBase64String(output);
                }

                // Outputs keep the order and count of the inputs. For example, "QQ==,Qg==" yields
                // two envelopes joined by one comma. An empty input string is still one empty
                // part, so it is encrypted as empty data.
                return string.Join(",", inputs);

            } finally {

                // Вернуть текущую культуру
                System.Threading.Thread.CurrentThread.CurrentUICulture = cultureInfo;
            }
        }

        // Проверить подпись
        //
        [PublicAspect, ComVisible(false)]
        public byte[] VerifySign(byte[] data)
        {    
            // Раскодировать информацию
            ContentInfo info = new ContentInfo(ASN1.Encodable.Decode(data));

            // Проверить тип контейнера
            if (info.ContentType.Value != "1.2.840.113549.1.7.2") 
                throw new InvalidDataException();

            // Раскодировать контейнер
            SignedData signedData = new SignedData(info.Inner);
         
            // Проверить подпись
            CMS.VerifySign(environment.Factories, certificate, signedData);

            // Вернуть данные
            return signedData.EncapContentInfo.EContent.Value;
        }

        // Проверить подпись
        //
        [PublicAspect]
        public virtual string VerifySign(string data) 
        {
            // Сохранить текущую культуру
            System.Globalization.CultureInfo cultureInfo =
                System.Threading.Thread.CurrentThread.CurrentUICulture;

            // Установить сохраненную культуру
            System.Threading.Thread.CurrentThread.CurrentUICulture = this.cultureInfo;

            // The culture handling is the same as in Encrypt. The first part that fails to decode
            // or verify aborts the whole call, and nothing is returned for the parts before it.
            try { 
                // Проверить наличие запятых
                string[] inputs = data.Split(new char[] { ',' });

                // Создать выходной буфер
                StringBuilder builder = new StringBuilder();

                // Для всех данных
                for (int i = 0; i < inputs.Length; i++) 
                {   
                    // Проверить подпись
                    byte[] output = VerifySign(Convert.FromBase64String(inputs[i]));

                    // Разделить результат запятыми
                    if (i != 0) builder.Append(','); 

                    // Сохранить результат
                    builder.Append(Convert.ToBase64String(output));
                }

                // A comma is added before every message but the first. One verified message
                // therefore gives its content with no separator.
                return builder.ToString();

            } finally {

                // Вернуть сохраненную культуру
                System.Threading.Thread.CurrentThread.CurrentUICulture = cultureInfo;
            }
        }
        #endregion
    }
}
