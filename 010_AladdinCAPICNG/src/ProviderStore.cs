using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;

using System.Runtime.CompilerServices;

using System.Security.Cryptography;
using Aladdin.CAPI.SCard.PCSC;

namespace Aladdin.CAPI.CNG
{
    //////////////////////////////////////////////////////////////////////////
    // Хранилище с паролями
    //////////////////////////////////////////////////////////////////////////
    public class ProviderStore : PasswordProviderStore
    {
        // конструктор
        public ProviderStore(
            NProvider provider, KeyFlags keyFlags, PasswordCache cache)
            : base(provider, cache)
        {
            // указать флаги
            this.keyFlags = keyFlags;
        }
        // флаги установки ключей
        public override KeyFlags KeyFlags
        {
            get { return keyFlags; }
        }
		// проверить требование ввода PIN
        public override bool AuthenticationRequired(Exception e)
		{
            // для криптографических ошибок
            if (typeof(CryptographicException).IsAssignableFrom(e.GetType()))
            {
                // получить код ошибки
                uint code = (uint)System.Runtime.InteropServices.Marshal.GetHRForException(e);
                // проверить код ошибки
                return ((code == 0x80090022) || 
                        (code == 0x8010002A) ||
                        (code == 0x8010006B) ||
                        (code == 0x8010006A));
            }
            // требование ввода PIN не найдено 
            return false;
        }
		// перечислить контейнеры
		public override string[] EnumerateContainers(IScope scope)
		{
            // Removes duplicate names and keeps the first-seen order. Example: keys {"a","b","a"}
            // give {"a","b"}. List.Contains makes this quadratic in the number of keys.
            int i; 
            List<string> arrLst = new List<string>(); 
            // EnumerateKeys is virtual: the base store lists machine keys, while SCardStore
            // returns names prefixed with their reader.
            string[] arr = EnumerateKeys(scope);
            for (i = 0; i < arr.Length; i++) 
            { 
                if (!arrLst.Contains(arr[i])) arrLst.Add(arr[i]); 
            }
            // вернуть результат
            return arrLst.ToArray();
        }
        // перечислить ключи
        protected virtual string[] EnumerateKeys(IScope scope)
        {
            // для локальной машины
            if (scope.Equals(Scope.System) || scope.Equals(Scope.Any))
            {
                // дескриптор провайдера
                NProviderHandle provider = ((NProvider)Provider).Handle;
                // перечислить все ключи
                return provider.EnumerateKeys(null, NCRYPT.SILENT);
            }
            // Any scope other than System or Any yields an empty list here, so CreateContainer
            // then accepts every name as unique.
            return new string[0];
		}
        // создать контейнер
        public override Aladdin.CAPI.Container CreateContainer(
            ContainerInfo info, Authentication authentication)
		{
            int i; // перечислить существующие ключи
            // Uniqueness is checked against EnumerateContainers in the same scope, using ordinal,
            // case-sensitive string equality; a clash throws CryptographicException with the given
            // code.
            string[] arr = EnumerateContainers(info.Scope);
            for (i = 0; i < arr.Length; i++)
            {
                // проверить уникальность имени
                if (arr[i] == info.UniqueName) // ошибка
                    throw new CryptographicException(unchecked((int)0x8009000F));
            }
            // создать контейнер
            return new Container(info, authentication);
		}
        // открыть контейнер
        public override Aladdin.CAPI.Container OpenContainer(
            ContainerInfo info, 
            FileAccess access, Authentication authentication)
		{	
            // открыть контейнер
            return new Container(info, authentication);
        }
        // удалить контейнер
        public override void DeleteContainer(
            ContainerInfo info, Authentication authentication)
		{
            // container for deletion
            Container container = null;
            // All key pairs are deleted while the container is still open, and only then is the
            // container itself removed. The using block disposes the container and its key handle
            // even if a deletion throws. GetKeyIDs with Unknown returns at most one ID.
            using (container = new Container(info, authentication)) 
            {
                // получить номера ключей
                byte[][] arrKeyID = container.GetKeyIDs(KeyUsage.none);
                // для всех ключей
                for (int i = 0; i < arrKeyID.Length; i++)
                {
                    // для отдельных ключей
                    byte[] pbKeyID = arrKeyID[i];
                    // удалить ключевую пару
                    container.DeleteKeyPair(pbKeyID);
                }
                // удалить контейнер
                base.DeleteContainer(info, authentication);
            }
        }
        // создать ключ
		public virtual NKeyHandle CreateKey(ContainerInfo info, 
            string alg, uint keyType, int exportable, 
            HandleAction action, uint flags)
		{
            // дескриптор провайдера
            NProviderHandle provider = ((NProvider)Provider).Handle;
            // создать ключ
            return provider.CreateKey(info.UniqueName, 
                alg, keyType, exportable, action, flags);
        }
        // создать ключ
        public NKeyHandle CreateKey(Container container, 
            string alg, uint keyType, int exportable,
            HandleAction action, uint flags, Authentication authentication)
        {
            // для всех ошибок
            try { return CreateKey(container.Info, 
                      alg, keyType, exportable, action, flags);
            }
            // обработать ошибки
            catch (Exception e)
            {
                // проверить наличие ошибки аутентификации
                if (!AuthenticationRequired(e) || authentication == null) throw;
                // для парольной аутентификации
                if (typeof(PasswordAuthentication).IsAssignableFrom(
                    authentication.GetType()))
                {
                    // указать пользовательскую функцию
                    PasswordCallback callback = 
                        ((PasswordAuthentication)authentication).PasswordCallback;
                    // выполнить создание ключа по паролю
                    PasswordFunction action2 = new CreateKeyAction(container, 
                        alg, keyType, exportable, action, flags).Invoke;
                    // выполнить создание ключа по паролю
                    return (NKeyHandle)base.ProbePassword(
                        container.Info, callback, action2, false);
                }
                // внешняя ошибка
                throw;
            }
        }
        // импортировать ключ
        public virtual NKeyHandle ImportKeyPair(ContainerInfo info, NKeyHandle hKey, 
                string typeBlob, IntPtr ptrBlob, uint cbBlob, int exportable, 
                HandleAction action, uint flags)
        {
            // дескриптор провайдера
            NProviderHandle provider = ((NProvider)Provider).Handle;
            // импортировать ключ
            return provider.ImportKeyPair(info.UniqueName, hKey,
                typeBlob, ptrBlob, cbBlob, exportable, action, flags);
        }
        // импортировать ключ
        public NKeyHandle ImportKeyPair(Container container, NKeyHandle hKey, 
            string typeBlob, IntPtr ptrBlob, uint cbBlob, int exportable, 
            HandleAction action, uint flags, Authentication authentication)
        {
            // для всех ошибок
            try 
            { 
                // The first attempt is made without a PIN. It is repeated through ProbePassword
                // only when AuthenticationRequired recognises one of its listed codes and the
                // authentication is password-based. Any other error, or a null authentication,
                // rethrows the original exception unchanged. The CreateKey overload follows the
                // same rule.
                return ImportKeyPair(container.Info, hKey, 
                    typeBlob, ptrBlob, cbBlob, exportable, action, flags);
            }
            // обработать ошибки
            catch (Exception e)
            {
                // проверить наличие ошибки аутентификации
                if (!AuthenticationRequired(e) || authentication == null) throw;
                // для парольной аутентификации
                if (typeof(PasswordAuthentication).IsAssignableFrom(
                    authentication.GetType()))
                {
                    // указать пользовательскую функцию
                    PasswordCallback callback = 
                        ((PasswordAuthentication)authentication).PasswordCallback;
                    // выполнить импортирование ключа по паролю
                    PasswordFunction action2 = new ImportKeyPairAction(container, 
                        hKey, typeBlob, ptrBlob, cbBlob, exportable, action, flags).Invoke;
                    // выполнить создание ключа по паролю
                    return (NKeyHandle)base.ProbePassword(
                        container.Info, callback, action2, false);
                }
                // внешняя ошибка
                throw;
            }
        }
        // открыть ключ
		public virtual NKeyHandle OpenKey(ContainerInfo info, 
            uint keyType, uint flags)
		{
            // дескриптор провайдера
            NProviderHandle provider = ((NProvider)Provider).Handle;
            // открыть ключ
            return provider.OpenKey(info.UniqueName, keyType, flags);
        }
        // записать сертификат
        public virtual void SetCertificate(Container container, uint keyType, Certificate certificate)
        {
            // записать сертификат в свойство ключа
            NKeyHandle hKey = container.GetKeyHandle(keyType); 
            container.Invoke(new SetCertificateAction(hKey, certificate.Encoded).Invoke, true);
        }
        // флаги установки ключей
        private KeyFlags keyFlags;
    }

    /// <summary>
    /// Container names take the form \\.\reader\container and are enumerated reader by reader, so
    /// the same container name on two cards stays distinct.
    /// </summary>
    public class SCardStore : ProviderStore
    {
        // конструктор
        public SCardStore(
            NProvider provider, KeyFlags keyFlags, PasswordCache cache)
            : base(provider, keyFlags, cache)
        {
            // указать конструктор базового класса
        }
        // создать уникальный ключ
        public override object GetUniqueID(ContainerInfo info)
        { // указать имя контейнера
            // The full name, including the reader prefix, serves as the unique ID; containers on
            // different readers therefore never collide.
            return info.Name;
        }
        // перечислить ключи
        protected override string[] EnumerateKeys(IScope scope)
        {
            // список всех карт
            ICard[] cards = Aladdin.CAPI.SCard.PCSC.CardSystem.Instance.EnumerateCards(scope);
            // список контейнеров
            List<string> arrLst = new List<string>();
            // дескриптор провайдера
            NProviderHandle provider = ((NProvider)Provider).Handle;
            // для всех карт
            for (int i = 0; i < cards.Length; i++)
            {
                // получить смарт-карту
                ICard card = cards[i];
                // имя ридера
                string str = String.Format("\\\\.\\{0}\\", card.Reader.Name);
                // перечислить контейнеры
                string[] arr = provider.EnumerateKeys(str, NCRYPT.SILENT);
                // добавить контейнеры
                for (int j = 0; j < arr.Length; j++) 
                    arrLst.Add(str + arr[j]);
            }
            // вернуть результат
            return arrLst.ToArray();
        }
        // получить сведения о контейнере
        public override ContainerInfo GetContainerInfo(string name)
        {
            // проверить корректность имени
            if (!name.StartsWith("\\\\.\\") || 
            (name.IndexOf('\\', 4) < 0)) throw new ArgumentException();
            // разобрать имя контейнера
            string readerName = name.Substring(
                4, name.IndexOf('\\', 4) - 4);
            // Index 4 skips the four-character prefix \\.\, and the first backslash after it
            // separates the reader from the container. Example: \\.\Reader 0\key1 gives reader
            // "Reader 0" and unique name "key1". Any later backslashes stay in the unique name.
            string uniqueName = name.Substring(
                name.IndexOf('\\', 4) + 1);
            // найти ридер
            IScope scope = Aladdin.CAPI.SCard.PCSC.CardSystem.
                Instance.GetReader(readerName);
            // вернуть описание контейнера
            return new ContainerInfo(this, name, scope, uniqueName);
        }
    }
}
