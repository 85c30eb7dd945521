/*
 * Command-line tool that picks one of five actions from the first argument: create a key
 * container, delete it, store a certificate in it, export its certificate to a file, or write a
 * certification request to a file. Each action opens a crypto environment from the file path in
 * args[1], chooses a key provider by name with OpenProvider, and opens the store and the
 * container, both named by args[3]. Any exception in any action is caught, printed with its stack
 * trace, and gives -1. Unknown commands and too few arguments also give -1, and success gives 0.
 */
using System;
using System.IO;

namespace Aladdin.CAPI
{
    static class Entry
    {
        // generate criptographic container
        static void PrintHelpGenerate()
        {
            Console.WriteLine("create new container");
            // Each usage line lists the arguments in index order, including the command itself, so
            // its word count is the minimum that Main checks: 8 for -gen, 5 for -del, 6 for
            // -writecert and -readcert, and 7 for -certreq.
            Console.WriteLine("args: -gen environment provider container password oid usage subject");
        }

        // delete criptographic container
        static void PrintHelpDelete()
        {
            Console.WriteLine("delete existing container");
            Console.WriteLine("args: -del environment provider container password");
        }

        // write certificate to container
        static void PrintHelpWriteCert()
        {
            Console.WriteLine("write certificate to container");
            Console.WriteLine("args: -writecert environment provider container password file");
        }

        // read certificate from container
        static void PrintHelpReadCert()
        {
            Console.WriteLine("read container certificate to file");
            Console.WriteLine("args: -readcert environment provider container usage file");
        }

        // create certificate request and write to file
        static void PrintHelpCertReq()
        {
            Console.WriteLine("write certification request to file");
            Console.WriteLine("args: -certreq environment provider container password usage file");
        }

        /// <summary>
        /// Resolves a provider name in a fixed order. A case-insensitive "PKCS12" substring comes
        /// first, so a name containing both "PKCS12" and "PBE" gets the PKCS12 provider. Otherwise
        /// any name containing "PBE" gets the PBE provider, and every other name is looked up as it
        /// stands in the environment's Providers collection.
        /// </summary>
        static IProvider OpenProvider(ICryptoEnvironment environment, string providerName)
        {
            if (providerName.ToUpper().Contains("PKCS12"))
                return new Aladdin.CAPI.PKCS12.Provider(environment.Factories);

            if (providerName.ToUpper().Contains("PBE"))
                return new Aladdin.CAPI.PBE.Provider(environment.Factories);

            return environment.Factories.Providers[providerName];
        }

        /// <summary>
        /// Runs the main thread in a single-threaded COM apartment.
        /// </summary>
        [STAThread]
        public static int Main(string[] args)
        {
            // print help
            if (args.Length < 2)
            {
                // With fewer than two arguments there is neither a command nor an environment
                // path, so every usage text is printed.
                PrintHelpGenerate();
                PrintHelpDelete();
                PrintHelpWriteCert();
                PrintHelpReadCert();
                PrintHelpCertReq();

                return -1;
            }

            try
            {
                // The path is made absolute through FileInfo before the environment is built. This
                // happens before the command is checked, so even an unrecognised command
                // constructs the environment first.
                FileInfo fileInfo = new FileInfo(args[1]);

                // открыть криптоокружение
                ICryptoEnvironment environment = new CryptoEnvironment(fileInfo.FullName, null);

                // generate crypto container
                if (args[0].ToLower() == "-gen")
                {
                    // With exactly 8 arguments, args[5] is the algorithm identifier passed
                    // straight to key generation, args[6] is a KeyUsage name parsed
                    // case-insensitively, and args[7] is the subject text encoded as a
                    // distinguished name.
                    if (args.Length < 8)
                    {
                        PrintHelpGenerate();
                        return -1;
                    }

                    Console.WriteLine("generate container key pair...");

                    // создать аутентификацию
                    Authentication auth = new PasswordAuthentication(args[4]);

                    // разобрать параметры
                    KeyUsage usage = (KeyUsage)Enum.Parse(typeof(KeyUsage), args[6], true);
                    // Usage and subject are parsed before any provider or container is opened, so
                    // an unknown usage name throws from Enum.Parse before the container is
                    // touched.
                    Aladdin.ASN1.IEncodable name = PKI.EncodeDistinguishedName(args[7]);

                    // получить время действия
                    DateTime now = DateTime.Now, until = now.AddYears(1);

                    // открыть провайдер ключей
                    IProvider provider = OpenProvider(environment, args[2]);

                    // открыть хранилище ключей
                    ProviderStore store = provider.GetStore(args[3]);

                    // открыть контейнер ключей
                    ContainerInfo info = store.GetContainerInfo(args[3]);

                    // создать ключевую пару в контейнере
                    ContainerUtils.GenerateKeyPair(environment, info, auth, args[5], usage, KeyFlags.None, name, now, until);

                    // The key pair is valid from the local current time until the same moment one
                    // year later.
                    Console.WriteLine("container key pair is generated");

                    return 0;
                }

                // delete crypto container
                if (args[0].ToLower() == "-del")
                {
                    // Deletion needs the password at args[4]. The container info comes from the
                    // store opened under the same name, and deletion goes through that same store.
                    if (args.Length < 5)
                    {
                        PrintHelpDelete();
                        return -1;
                    }

                    Console.WriteLine("delete container...");

                    // создать аутентификацию
                    Authentication auth = new PasswordAuthentication(args[4]);

                    // открыть провайдер ключей
                    IProvider provider = OpenProvider(environment, args[2]);

                    // открыть хранилище ключей
                    ProviderStore store = provider.GetStore(args[3]);

                    // открыть контейнер ключей
                    ContainerInfo info = store.GetContainerInfo(args[3]);

                    // удалить контейнер ключей
                    store.DeleteContainer(info, auth);

                    Console.WriteLine("container is deleted");

                    return 0;
                }

                // write certificate to crypto container
                if (args[0].ToLower() == "-writecert")
                {
                    // The certificate file at args[5] is read and parsed before the provider is
                    // opened, so a missing or unreadable file fails before any container access.
                    if (args.Length < 6)
                    {
                        PrintHelpWriteCert();
                        return -1;
                    }

                    Console.WriteLine("write certificate to container...");

                    // считать сертификат
                    Certificate certificate = new Certificate(
                        File.ReadAllBytes(args[5]), environment.Factories
                        );

                    // создать аутентификацию
                    Authentication auth = new PasswordAuthentication(args[4]);

                    // открыть провайдер ключей
                    IProvider provider = OpenProvider(environment, args[2]);
                    
                    // открыть хранилище ключей
                    ProviderStore store = provider.GetStore(args[3]);

                    // открыть контейнер ключей
                    ContainerInfo info = store.GetContainerInfo(args[3]);

                    // записать сертификат в контейнер
                    ContainerUtils.SetCertificate(environment, info, auth, certificate);

                    Console.WriteLine("certificate is written to container");

                    return 0;
                }

                // read certificate from crypto container
                if (args[0].ToLower() == "-readcert")
                {
                    // Reading needs no password: args[4] is the KeyUsage name and args[5] is the
                    // output path.
                    if (args.Length < 6)
                    {
                        PrintHelpReadCert();
                        return -1;
                    }
                    
                    // Only the first certificate whose usage matches is written. If none match,
                    // ObjectNotFoundException is thrown, and the handler below reports it and
                    // returns -1.
                    Console.WriteLine("read certificate to file...");

                    // разобрать параметры
                    KeyUsage usage = (KeyUsage)Enum.Parse(typeof(KeyUsage), args[4], true);

                    // открыть провайдер ключей
                    IProvider provider = OpenProvider(environment, args[2]);

                    // открыть хранилище ключей
                    ProviderStore store = provider.GetStore(args[3]);

                    // открыть контейнер ключей
                    ContainerInfo info = store.GetContainerInfo(args[3]);

                    // перечислить сертификаты
                    Certificate[] certificates = 
                        Crypto.EnumerateCertificates(info, usage, null); 
                    
                    // проверить наличие
                    if (certificates.Length == 0) throw new ObjectNotFoundException();

                    // записать сертификат
                    File.WriteAllBytes(args[5], certificates[0].Encoded);

                    Console.WriteLine("certificate is written to file");

                    return 0;
                }

                // create certificate request and write to file
                if (args[0].ToLower() == "-certreq")
                {
                    // Here args[4] is the password, args[5] the KeyUsage name and args[6] the
                    // output path. The request is built from the first matching certificate, using
                    // the password to reach the container key.
                    if (args.Length < 7)
                    {
                        PrintHelpCertReq();
                        return -1;
                    }
                    
                    // The certificate lookup mirrors -readcert, so an empty result raises
                    // ObjectNotFoundException the same way before any request is created.
                    Console.WriteLine("create certification request and write to file...");

                    // разобрать параметры
                    KeyUsage usage = (KeyUsage)Enum.Parse(typeof(KeyUsage), args[5], true);
                    
                    // создать аутентификацию
                    Authentication auth = new PasswordAuthentication(args[4]);

                    // открыть провайдер ключей
                    IProvider provider = OpenProvider(environment, args[2]);

                    // открыть хранилище ключей
                    ProviderStore store = provider.GetStore(args[3]);

                    // открыть контейнер ключей
                    ContainerInfo info = store.GetContainerInfo(args[3]);

                    // перечислить сертификаты
                    Certificate[] certificates = 
                        Crypto.EnumerateCertificates(info, usage, null); 
                    
                    // проверить наличие
                    if (certificates.Length == 0) throw new ObjectNotFoundException();

                    // создать запрос на сертификат
                    CertificateRequest request = 
                        ContainerUtils.CreateCertificateRequest(environment, info, auth, certificates[0]);

                    // записать запрос на сертификат
                    File.WriteAllBytes(args[6], request.Encoded);

                    // Only the encoded request bytes are written, replacing any existing file at
                    // args[6].
                    Console.WriteLine("certification request is written to file");

                    return 0;
                }

                // Reached only when args[0] matches none of the five commands; the comparison
                // lowercases the argument, so "-GEN" is also accepted.
                PrintHelpGenerate();
                PrintHelpDelete();
                PrintHelpWriteCert();
                PrintHelpReadCert();
                PrintHelpCertReq();

                return -1;
            }
            catch (Exception exception)
            {
                // All failures end here and return -1, including argument parse errors, provider
                // lookup, file IO and missing certificates. Message and stack trace are printed
                // one after the other with Write.
                Console.Write(exception.Message);
                Console.Write(exception.StackTrace);

                return -1;
            }
        }
    }
}
