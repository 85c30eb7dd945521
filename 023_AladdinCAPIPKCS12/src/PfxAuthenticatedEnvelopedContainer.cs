using System;

using Aladdin.ASN1;
using Aladdin.ASN1.ISO.PKCS.PKCS12;

namespace Aladdin.CAPI.PKCS12
{
    // Контейнер PKCS12 (AuthenticatedEnvelopedData)
    public class PfxAuthenticatedEnvelopedContainer : PfxEnvelopedContainer
    {

        // Пароль 
        private string password;


        //
        // Конструктор
        //

        public PfxAuthenticatedEnvelopedContainer(
            PFX content, IFactory factory, ICulture culture, IRand rand)
            : base(content, factory, culture, rand)
        {
        }


        //
        // Задать пароль
        //

        public void SetAuthenticatedPassword(string password)
        {
            // проверить целостность
            Tools.CheckAuthenticatedContainer(Factory, this.Culture, content, password);

            // сохранить пароль
            this.password = password;
        }


        //
        // Реализация
        //

        protected override void OnChange(AuthenticatedSafe authenticatedSafe)
        {
            // проверить наличие пароля
            if (password == null) throw new UnauthorizedAccessException();

            // выделить буфер для salt-значения
            byte[] macSalt = new byte[content.MacData.MacSalt.Value.Length]; 

            // сгенерировать salt-значение
            Rand.Generate(macSalt, 0, macSalt.Length);

            // получить число итераций
            int iterations = content.MacData.Iterations.Value.IntValue;   

            // создать контейнер с имитовставкой
            content = Tools.CreateAuthenticatedContainer(Factory, this.Culture, authenticatedSafe,
                content.MacData.Mac.DigestAlgorithm, macSalt, iterations, password);
        }
    }
}
