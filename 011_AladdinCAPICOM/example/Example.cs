using System;
using System.IO;
using System.Text;

using Microsoft.Win32;

namespace Aladdin.CAPI.COM
{
    ///////////////////////////////////////////////////////////////////////////
    // Пример COM-клиента: то, что делает сценарий, создающий объект
    // Aladdin.CAPI.COM.Entry.v4.0 (COM здесь нет, объект создается напрямую)
    ///////////////////////////////////////////////////////////////////////////
    public static class Example
    {
        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.WriteLine("args: environment container.pfx password [text]"); return -1;
            }
            // полный путь контейнера
            string file = Path.GetFullPath(args[1]); string name = Path.GetFileName(file);

            // данные для подписи
            string text = (args.Length > 3) ? args[3] : "Aladdin.CAPI.COM";

            // хранилище PKCS#12 пользователя, которое показывает диалог выбора ключа
            RegistryKey store = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Aladdin\CAPI\PKCS12");

            // признак добавления контейнера в хранилище
            bool added = (store.GetValue(name) == null);
            try
            {
                // создать объект через его интерфейс и открыть криптоокружение
                IEntry entry = new Entry();
                IFactory factory = entry.CreateFactory(1033, Path.GetFullPath(args[0]));

                // перечислить сертификаты каталога контейнера
                foreach (ICertificate certificate in factory.EnumerateCertificates(
                    Path.GetDirectoryName(file), KeyUsage.none))
                {
                    Console.WriteLine("certificate: {0}", certificate.Subject);
                }
                // поместить контейнер в хранилище пользователя
                if (added) store.SetValue(name, File.ReadAllBytes(file));

                // выбрать закрытый ключ в диалоге
                IPrivateKey privateKey = factory.SelectPrivateKey(
                    IntPtr.Zero, KeyUsage.digitalSignature, null);

                // проверить выбор ключа
                if (privateKey == null) { Console.WriteLine("no key selected"); return -1; }

                Console.WriteLine("key: {0}, {1}", privateKey.ProviderName, privateKey.ContainerName);

                // указать пароль контейнера
                privateKey.Password = args[2];

                // подписать данные
                string signed = privateKey.SignData(
                    Convert.ToBase64String(Encoding.UTF8.GetBytes(text)), false);

                Console.WriteLine("signed: {0}", signed);

                // проверить подпись
                string content = privateKey.Certificate.VerifySign(signed);

                Console.WriteLine("verified: {0}",
                    Encoding.UTF8.GetString(Convert.FromBase64String(content)));
                return 0;
            }
            catch (Exception e) { Console.WriteLine(e.ToString()); return -1; }

            // удалить добавленный контейнер из хранилища
            finally { if (added) store.DeleteValue(name, false); store.Close(); }
        }
    }
}
