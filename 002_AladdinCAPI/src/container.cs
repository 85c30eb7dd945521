/*
 * Abstract key and certificate container tied to a store. Create opens an existing container, or
 * creates one if opening fails. Authenticate runs the held authentication once and remembers
 * success. Invoke runs a function either directly or through the authentication. Subclasses
 * provide key enumeration and key and certificate access, while the base finds keys that match a
 * public key by re-encoding each stored key.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Aladdin.Logging;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO.PKIX;

namespace Aladdin.CAPI
{
    //
    // Хранилище ключей и сертификатов
    //
    public abstract class Container : IDisposable
    {
        /// <summary>
        /// The created flag tells the caller which path was taken. Any exception from opening, not
        /// only a missing container, leads to creation.
        /// </summary>
        public static Container Create(
            ContainerInfo info, Authentication authentication, out bool created)
        {
            try
            {
                created = false;
                return info.Store.OpenContainer(info, FileAccess.ReadWrite, authentication);
            }
            catch
            {
                // The flag is set before CreateContainer runs, so if creation also throws, the
                // exception goes to the caller.
                created = true;
                return info.Store.CreateContainer(info, authentication);
            }
        }

        /// <summary>
        /// The authenticated flag starts false, so the first Authenticate call always runs the
        /// authentication.
        /// </summary>
        public Container(ContainerInfo info, Authentication authentication)
        {
            this.info = info;
            this.authentication = authentication; authenticated = false;
        }
        public virtual void Dispose() {}

        // информация о контейнере
        public ContainerInfo Info { get { return info; } }

        // аутентификация на контейнере
        public virtual void Authenticate()
        {
            // After one success, later calls return at once.
            if (authenticated) return;

            // Without an authentication object there is nothing to check against, so access is
            // refused.
            if (authentication == null) throw new UnauthorizedAccessException();

            // The flag is set only after Authenticate returns, so a failed attempt throws and the
            // next call tries again.
            authentication.Authenticate(this); authenticated = true; 
            // аутентификация прошла успешно
        }

        // получить идентификаторы ключей в контейнере
        public abstract byte[][ ] GetKeyIDs(KeyUsage keyUsage);
        /// <summary>
        /// Returns an empty array when no key matches, and several IDs if more than one stored key
        /// has the same public key.
        /// </summary>
        public virtual byte[][ ] GetKeyIDs(SubjectPublicKeyInfo keyInfo)
        {
            // получить список идентификаторов ключей
            List<byte[]> ids = new List<byte[]>();

            // Lists keys through the abstract overload with KeyUsage.none.
            foreach(byte[] keyID in GetKeyIDs(KeyUsage.none))
            {
                // получить открытый ключ
                IPublicKey publicKey = GetPublicKey(keyID);

                // закодировать открытый ключ
                SubjectPublicKeyInfo key = PKI.EncodePublicKey(publicKey);

                // Compares whole SubjectPublicKeyInfo encodings through Equals, so the algorithm
                // parameters must match as well as the key value.
                if (!key.Equals(keyInfo)) continue; ids.Add(keyID);
            }
            return ids.ToArray();
        }

        // свойства ключа
        public virtual KeyFlags GetKeyFlags() { return KeyFlags.None; }

        // получить открытый ключ
        public abstract IPublicKey GetPublicKey(byte[] keyID);

        // получить закрытый ключ
        public abstract IPrivateKey GetPrivateKey(byte[] keyID);

        // получить сертификат
        public abstract Certificate GetCertificate(byte[] keyID);

        // удалить закрытый ключ и сертифкат
        public abstract void DeleteKeyPair(byte[] keyID);

        // записать сертифкат
        public abstract void SetCertificate(byte[] keyID, Certificate certificate);

        // сохранить ключи
        public virtual byte[] SetKeyPair(IRand rand,
            KeyUsage keyUsage, KeyFlags keyFlags, IPublicKey publicKey, IPrivateKey privateKey)
        {
            // проверить свойства ключа
            if ((keyFlags | Info.Store.KeyFlags) != Info.Store.KeyFlags)
            {
                // A requested flag missing from the store's set changes the OR. For example, store
                // flags 01 and requested 10 give 11, which is not equal to 01, so the call is
                // rejected.
                throw new NotSupportedException();
            }
            // The base method stores nothing and returns null as the key identifier.
            return null; // идентификатор ключа
        }

        // выполнить функцию в контексте аутентификации
        public Object Invoke(ContainerFunction function, bool test)
        {
            // With no authentication object the function runs directly on this container, and the
            // test argument is not used.
            if (authentication == null) return function(this);
                    
            // запустить под аутентификацией
            return authentication.UseContainer(this, function, test);
        }

        // способ аутентификации
        protected Authentication authentication;

        // настройки контейнера
        private ContainerInfo info;

        // признак выполненной аутентификации
        private bool authenticated;
    }
}
