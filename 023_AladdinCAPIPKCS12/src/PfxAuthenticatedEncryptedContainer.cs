using System;
using System.Security;

using Aladdin.Logging;

using Aladdin.ASN1;
using Aladdin.ASN1.ISO.PKCS.PKCS12;
using Aladdin.ASN1.ISO.PKCS.PKCS7;
using Aladdin.ASN1.ISO.PKCS.PKCS8;

using Aladdin.Math;

using Aladdin.CAPI.ANSI;

namespace Aladdin.CAPI.PKCS12
{
    //////////////////////////////////////////////////////////////////////////
    // Аутентифицированный контейнер PKCS12.
    //////////////////////////////////////////////////////////////////////////
    [DebugAspect]
    public class PfxAuthenticatedEncryptedContainer : PfxEncryptedContainer
    {
        // Пароль контейнера.
        private string password;

        // Создать объект.
        public PfxAuthenticatedEncryptedContainer(
            PFX content, IFactory factory, 
            ICulture culture, IRand rand
            ) : base(content, factory, culture, rand)
        {
        }

        // Установить пароль.
        public void SetAuthenticatedPassword(string password)
        {
            // Проверить пароль.
            Tools.CheckAuthenticatedContainer(
                Factory, Culture, content, password);

            // Установить пароль.
            this.password = password;
        }

        // Изменить защищаемые данные.
        override protected void OnChange(AuthenticatedSafe authenticatedSafe)
        {
            // Проверить пароль.
            if (password == null) throw new UnauthorizedAccessException(); 
            
            // Сгенерировать новую случайную соль.
            byte[] salt = new byte[content.MacData.MacSalt.Value.Length];
            // Overview: keeps a PKCS#12 container whose content is protected by a password-keyed
            // MAC, and rebuilds it when that content changes. SetAuthenticatedPassword first
            // checks the password against the container through Tools.CheckAuthenticatedContainer
            // and stores it only if that call returns normally. The stored password must be set
            // before any change, since OnChange throws UnauthorizedAccessException while it is
            // null. A rebuild keeps the old MAC digest algorithm and iteration count but draws a
            // new salt.
            Rand.Generate(salt, 0, salt.Length);

            // Сохранить количество итераций при хэшировании.
            int iterations = (int)content.MacData.Iterations.Value.IntValue;

            // Перекодировать данные контейнера.
            content = Tools.CreateAuthenticatedContainer(Factory, 
                Culture, authenticatedSafe, content.MacData.Mac.DigestAlgorithm, 
                salt, iterations, password
                );
        }
    }
}
