/*
 * A software cryptographic provider whose containers are PKCS#12 files with .pfx or .p12
 * extensions, or values under a registry key, and whose settings live under one registry path in
 * both machine and user scopes. A culture supplies algorithm parameters. It starts as the ANSI
 * culture and can be replaced, together with both random generators, through SetCulture. New
 * containers are empty authenticated safes. Their password-based MAC takes its hash, salt and
 * iteration count from the culture, with salt drawn from the Default generator.
 */
using System.IO;
using System.Linq;
using System.Collections.Generic;

using Aladdin.Logging;

using Aladdin.ASN1;
using Aladdin.ASN1.ISO.PKCS;
using Aladdin.ASN1.ISO.PKCS.PKCS5;
using Aladdin.ASN1.ISO.PKCS.PKCS12;

using Microsoft.Win32;

// PROVIDER
namespace Aladdin.CAPI.PKCS12
{
    public class Provider : SoftwareProvider
    {
        // Раздел реестра по умолчанию
        private static readonly string DefaultKey;

        // Глобальный и локальный сегменты реестра
        private static readonly RegistryScope ScopeSystem;
        private static readonly RegistryScope ScopeUser;

        // Статический конструктор
        static Provider()
        {
            // Both scopes use this same subkey path, so machine-wide and per-user settings keep
            // one layout in different hives.
            DefaultKey = "SOFTWARE\\Aladdin\\CAPI\\PKCS12";
            ScopeSystem = new RegistryScope(Registry.LocalMachine, DefaultKey);
            ScopeUser = new RegistryScope(Registry.CurrentUser, DefaultKey);
        }
        // Параметры алгоритмов
        private ICulture culture;

        // Конструктор
        public Provider(IFactory factory) : base(factory, ScopeSystem, ScopeUser) {
          // Both CreateContainer and OpenContainer read this field, so a provider always has a
          // usable culture before SetCulture is called.
          culture = null; culture = Aladdin.CAPI.ANSI.Culture.Instance; 
        }
        // Название
        public override string Name { get { return "PKCS12 Cryptographic Provider"; } }
        // Установить параметры
        public void SetCulture(ICulture culture, IRand rand, IRand randX)
        {
            // The Default generator set here is the one CreateContainer passes to the culture when
            // it builds the MAC parameters.
            this.culture = culture; SetRand(RandType.Default, rand); SetRand(RandType.Enhanced, randX);
        }
        // Перечислить контейнеры
        public override string[] EnumerateContainers(string directory) { 

            // список контейнеров
            List<string> containers = new List<string>();

            // добавить контейнеры
            containers.AddRange(Directory.GetFiles(directory, "*.pfx"));
            // The .pfx paths come first, then the .p12 paths, each as a full path from
            // Directory.GetFiles.
            containers.AddRange(Directory.GetFiles(directory, "*.p12"));

            // вернуть список
            return containers.ToArray();
        }
        // Перечислить контейнеры
        public override string[] EnumerateContainers(RegistryKey key)
        {
            // Each value name in the key is treated as one container, and subkeys are not listed.
            return key.GetValueNames();
        }
        // Создать контейнер
        protected override byte[] CreateContainer(string password)
        {
            // фабрика  
            IFactory factory = Factory; 
            // генератор случайных чисел
            IRand rand = GetRand(RandType.Default);

            // параметры алгоритма зашиты
            PBMParameter mac = 
					new PBMParameter(culture.AlgorithmParameters("1.2.840.113533.7.66.13", rand).Parameters); 

			// защищенный контейнер
			AuthenticatedSafe safe = 
					new AuthenticatedSafe(new ContentInfo[] {});
		
			// создать зашищенный контейнер
			return Tools.CreateAuthenticatedContainer(
						factory, culture, safe, mac.OWF, 
						mac.Salt.Value, mac.IterationCount.Value.IntValue, password).Encoded;
        }
        // Открыть контейнер
        public override SoftwareContainer OpenContainer(
            ContainerInfo info, Stream stream, PasswordCallback callback)
        {
            // The password is not asked for here; the callback is handed to Container along with
            // the current culture.
            return new Container(info, stream, culture, callback);
        }
    }
}
