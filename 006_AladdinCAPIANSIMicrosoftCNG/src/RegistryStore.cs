/*
 * Registry-backed key store for a CNG key storage provider that names containers by scope. Machine
 * keys, enumerated with NCRYPT_MACHINE_KEY_FLAG, get the prefix \\.\HKLM\, user keys get
 * \\.\HKCU\, and Scope.Any lists both groups, machine keys first. GetContainerInfo turns such a
 * name back into a scope and a bare key name. CreateKey, OpenKey and ImportKeyPair hand that bare
 * name to the provider handle and add the machine flag only for System scope. Certificates go to
 * the My system store of the local machine or the current user, matching the container's scope.
 */
using System;
using System.Collections.Generic;

using Aladdin.CAPI.CNG;

namespace Aladdin.CAPI.ANSI.Microsoft.CNG
{
    /// <summary>
    /// Every operation reaches CNG through the provider's NProviderHandle, so Provider must be an
    /// NProvider. All instances share one static password cache.
    /// </summary>
    public class RegistryStore : CAPI.CNG.ProviderStore
    {
        // кэш паролей
        private static PasswordCache Cache = new PasswordCache();

        // конструктор
        public RegistryStore(CAPI.CNG.NProvider provider) :
            base(provider, KeyFlags.None, Cache) {}

        // перечислить ключи
        override protected string[] EnumerateKeys(IScope scope)
        {
            // получить описатель провайдера
            CAPI.CNG.NProviderHandle hProvider = 
                ((CAPI.CNG.NProvider)Provider).Handle;

            // создать результат
            List<string> result = new List<string>();

            // проверить наличие ключей в системном контейнере
            if (scope.Equals(Scope.System) || 
                scope.Equals(Scope.Any))
            {
                // перечислить ключи
                string[] names = hProvider.EnumerateKeys(null,
                    NS.NCRYPT_MACHINE_KEY_FLAG | NS.NCRYPT_SILENT_FLAG);

                // перечислить ключи
                foreach (string name in names)
                    result.Add(@"\\.\HKLM\" + name);
            }

            // проверить наличие ключей в пользовательском контейнере
            if (scope.Equals(Scope.User) || 
                scope.Equals(Scope.Any))
            {
                // перечислить ключи
                string[] names = hProvider.EnumerateKeys(null, 
                    NS.NCRYPT_SILENT_FLAG);

                // перечислить ключи
                foreach (string name in names)
                    result.Add(@"\\.\HKCU\" + name);
            }

            // вернуть результат
            return result.ToArray();
        }
        
        // информация о контейнере с заданным именем
        public override ContainerInfo GetContainerInfo(string name)
        {
            // Both prefixes are nine characters long, so Substring(9) strips exactly the prefix:
            // \\.\HKLM\Key1 becomes System scope with unique name Key1, while the full prefixed
            // string stays as the container name.
            if (name.StartsWith(@"\\.\HKLM\"))
                return new ContainerInfo(this, name, 
                    Scope.System, name.Substring(9));

            // The user prefix maps to User scope in the same way, so \\.\HKCU\Key1 also yields
            // unique name Key1, now passed to CNG without the machine flag.
            if (name.StartsWith(@"\\.\HKCU\"))
                return new ContainerInfo(this, name, 
                    Scope.User, name.Substring(9));

            // A name with neither prefix, such as a bare key name, is rejected with
            // ArgumentException. CreateKey, OpenKey and ImportKeyPair likewise throw
            // ArgumentException for any scope other than System or User.
            throw new ArgumentException();
        }

        // создать ключ
        public override CAPI.CNG.NKeyHandle CreateKey(ContainerInfo info,
            string alg, uint keyType, int exportable, 
            CAPI.CNG.HandleAction action, uint flags)
        {
            // для текущего провайдера
            CAPI.CNG.NProviderHandle hProvider = 
                ((CAPI.CNG.NProvider)Provider).Handle;

            // определить тип ключа
            if (info.Scope.Equals(Scope.System)) 
                return hProvider.CreateKey(info.UniqueName, alg, 
                    keyType, exportable, action, 
                    flags | NS.NCRYPT_MACHINE_KEY_FLAG); 

            // определить тип ключа
            if (info.Scope.Equals(Scope.User)) 
                return hProvider.CreateKey(info.UniqueName, alg, 
                    keyType, exportable, action, flags);

            // неправильный параметр
            throw new ArgumentException();
        }

        // открыть существующий ключ
        public override CAPI.CNG.NKeyHandle OpenKey(ContainerInfo info, 
            uint keyType, uint flags)
        {
            // для текущего провайдера
            CAPI.CNG.NProviderHandle hProvider = 
                ((CAPI.CNG.NProvider)Provider).Handle;

            // определить тип ключа
            if (info.Scope.Equals(Scope.System)) 
                return hProvider.OpenKey(info.UniqueName, keyType, 
                    flags | NS.NCRYPT_MACHINE_KEY_FLAG);

            // определить тип ключа
            if (info.Scope.Equals(Scope.User)) 
                return hProvider.OpenKey(info.UniqueName, keyType, flags); 

            // неправильный параметр
            throw new ArgumentException();
        }

        // импортировать пару ключей
        public override CAPI.CNG.NKeyHandle ImportKeyPair(ContainerInfo info, 
            CAPI.CNG.NKeyHandle hKey, string typeBlob, IntPtr ptrBlob, 
            uint cbBlob, int exportable, CAPI.CNG.HandleAction action, 
            uint flags)
        {
            // для текущего провайдера
            CAPI.CNG.NProviderHandle hProvider = 
                ((CAPI.CNG.NProvider)Provider).Handle;

            // определить тип ключа
            if (info.Scope.Equals(Scope.System)) 
                return hProvider.ImportKeyPair(info.UniqueName, hKey, typeBlob, 
                    ptrBlob, cbBlob, exportable, action, 
                    flags | NS.NCRYPT_MACHINE_KEY_FLAG); 

            // определить тип ключа
            if (info.Scope.Equals(Scope.User)) 
                return hProvider.ImportKeyPair(info.UniqueName, hKey, typeBlob, 
                    ptrBlob, cbBlob, exportable, action, flags); 

            // неправильный параметр
            throw new ArgumentException();
        }

        // записать сертификат
        public override void SetCertificate(
            CAPI.CNG.Container container, uint keyType, Certificate certificate)
        {
            // The same variable serves both using blocks, and each block disposes its store after
            // the write. A container whose scope is neither System nor User leads to no write and
            // no exception.
            CAPI.ANSI.Microsoft.CSP.CertificateStore store = null;
            
            // для системного контейнера
            if (container.Info.Scope.Equals(Scope.System))
            {
                // создать системное хранилище
                using (store = new CAPI.ANSI.Microsoft.CSP.CertificateStore(
                    "System", "My",
                    CAPI.ANSI.Microsoft.CSP.NS.CERT_SYSTEM_STORE_LOCAL_MACHINE))
                {
                    // записать сертификат
                    store.Write(certificate.Encoded);
                }
            }

            // для пользовательского контейнера
            if (container.Info.Scope.Equals(Scope.User))
            {
                // создать системное хранилище
                using (store = new CAPI.ANSI.Microsoft.CSP.CertificateStore(
                    "System", "My",
                    CAPI.ANSI.Microsoft.CSP.NS.CERT_SYSTEM_STORE_CURRENT_USER))
                {
                    // записать сертификат
                    store.Write(certificate.Encoded);
                }
            }
        }
    }
}
