using System;
using System.Collections.Generic;

using Aladdin.ASN1;
using Aladdin.ASN1.ISO.PKCS;
using Aladdin.ASN1.ISO.PKCS.PKCS7;
using Aladdin.ASN1.ISO.PKCS.PKCS8;
using Aladdin.ASN1.ISO.PKCS.PKCS12;

namespace Aladdin.CAPI.PKCS12
{
    // Отбор элемента контейнера
    public delegate bool PfxFinder(SafeBag safeBag);

    // Зашифровать данные элемента (параметры шифрования известны шифратору)
    public delegate byte[] PfxEncryptor(byte[] data);

    // Расшифровать данные заданного типа и вернуть шифратор для обратного преобразования
    public delegate byte[] PfxDecryptor(byte[] data, Type encryptionType, out PfxEncryptor encryptor);

    ///////////////////////////////////////////////////////////////////////////
    // Контейнер PKCS12: список вложенных контентов (AuthenticatedSafe),
    // каждый из которых содержит список элементов (SafeContents)
    ///////////////////////////////////////////////////////////////////////////
    public abstract class PfxContainer
    {
        // Закодированное содержимое контейнера
        protected PFX content;

        // Вложенные контенты
        private List<PfxSafeContents> items;

        // Конструктор
        protected PfxContainer(PFX content)
        {
            // сохранить содержимое
            this.content = content; items = new List<PfxSafeContents>();

            // извлечь защищаемые данные
            byte[] encoded = new OctetString(content.AuthSafe.Inner).Value;

            // для подписанных данных извлечь подписанное содержимое
            if (content.AuthSafe.ContentType.Value == "1.2.840.113549.1.7.2")
            {
                // извлечь подписанное содержимое
                encoded = new SignedData(content.AuthSafe.Inner).EncapContentInfo.EContent.Value;
            }
            // раскодировать вложенные контенты
            AuthenticatedSafe authenticatedSafe = new AuthenticatedSafe(Encodable.Decode(encoded));

            // сохранить вложенные контенты
            foreach (ContentInfo contentInfo in authenticatedSafe)
            {
                items.Add(new PfxSafeContents(this, contentInfo));
            }
        }
        // Закодированное содержимое контейнера
        public PFX Encoded { get { return content; } }

        // Возможность модификации контейнера
        protected abstract bool IsWriteOperationSupport();

        // Изменить защищаемые данные
        protected abstract void OnChange(AuthenticatedSafe authenticatedSafe);

        // Зашифровать данные (тип null - по умолчанию)
        internal abstract byte[] Encrypt(byte[] data, Type encryptionType);

        // Расшифровать данные
        internal abstract byte[] Decrypt(byte[] data, Type encryptionType, out PfxEncryptor encryptor);

        ///////////////////////////////////////////////////////////////////////
        // Расшифрование
        ///////////////////////////////////////////////////////////////////////
        protected void Decrypt(PfxDecryptor decryptor)
        {
            // расшифровать вложенные контенты и их элементы
            foreach (PfxSafeContents item in items) item.Decrypt(decryptor);
        }
        // Признак наличия зашифрованных элементов
        public bool HasEncryptedItems
        {
            get {
                // проверить наличие зашифрованных элементов
                foreach (PfxSafeContents item in items) if (item.HasEncryptedItems) return true; 

                return false; 
            }
        }
        // Признак наличия расшифрованных элементов
        public bool HasDecryptedItems
        {
            get {
                // проверить наличие расшифрованных элементов
                foreach (PfxSafeContents item in items) if (item.HasDecryptedItems) return true; 

                return false; 
            }
        }
        ///////////////////////////////////////////////////////////////////////
        // Поиск элементов
        ///////////////////////////////////////////////////////////////////////
        public void FindCertificates(PfxFinder finder, out byte[][] keyIDs)
        {
            // найти сертификаты
            keyIDs = FindKeyIDs("1.2.840.113549.1.12.10.1.3", finder);
        }
        public void FindCertificationRequests(PfxFinder finder, out byte[][] keyIDs)
        {
            // найти запросы на сертификат
            keyIDs = FindKeyIDs("1.2.840.113549.1.12.10.1.5", finder);
        }
        public PfxSafeBag FindCertificate(byte[] keyID)
        {
            // найти сертификат
            return FindObject("1.2.840.113549.1.12.10.1.3", keyID);
        }
        public PfxSafeBag FindCertificationRequest(byte[] keyID)
        {
            // найти запрос на сертификат
            return FindObject("1.2.840.113549.1.12.10.1.5", keyID);
        }
        public PfxSafeBag FindPrivateKey(byte[] keyID)
        {
            // найти расшифрованный личный ключ
            return FindObject("1.2.840.113549.1.12.10.1.1", keyID);
        }
        // Найти идентификаторы ключей элементов заданного типа
        private byte[][] FindKeyIDs(string bagID, PfxFinder finder)
        {
            // список идентификаторов
            List<byte[]> keyIDs = new List<byte[]>();

            // для всех доступных элементов
            foreach (PfxSafeBag safeBag in SafeBags)
            {
                // проверить тип элемента
                SafeBag decoded = safeBag.Decoded; if (decoded.BagId.Value != bagID) continue;

                // проверить наличие идентификатора
                byte[] keyID = safeBag.KeyID; if (keyID == null) continue; 

                // проверить выполнение условия
                if (finder == null || finder(decoded)) keyIDs.Add(keyID);
            }
            return keyIDs.ToArray();
        }
        // Найти элемент заданного типа по идентификатору ключа
        private PfxSafeBag FindObject(string bagID, byte[] keyID)
        {
            // для всех доступных элементов
            foreach (PfxSafeBag safeBag in SafeBags)
            {
                // проверить тип элемента и идентификатор ключа
                if (safeBag.Decoded.BagId.Value != bagID) continue;

                // проверить идентификатор ключа
                if (CAPI.Tools.ArrayEquals(safeBag.KeyID, keyID)) return safeBag;
            }
            return null;
        }
        // Доступные элементы
        private List<PfxSafeBag> SafeBags
        {
            get {
                // список элементов
                List<PfxSafeBag> safeBags = new List<PfxSafeBag>();

                // добавить элементы вложенных контентов
                foreach (PfxSafeContents item in items) safeBags.AddRange(item.SafeBags);

                return safeBags; 
            }
        }
        ///////////////////////////////////////////////////////////////////////
        // Добавление элементов
        ///////////////////////////////////////////////////////////////////////
        public void AddObjects(SafeBag[] safeBags, bool[] encrypted)
        {
            // проверить возможность модификации
            CheckWrite();

            // создать открытый и зашифрованный контенты
            PfxSafeContents plain = new PfxSafeContents(this, (PfxEncryptor)null);
            PfxSafeContents secret = new PfxSafeContents(this, new PfxEncryptor(
                delegate(byte[] data) { return Encrypt(data, null); }
            ));
            for (int i = 0; i < safeBags.Length; i++)
            {
                // открытые элементы добавить в открытый контент
                if (!encrypted[i]) plain.Add(safeBags[i], null); 

                // личные ключи зашифровать по отдельности
                else if (safeBags[i].BagId.Value == "1.2.840.113549.1.12.10.1.1")
                {
                    // добавить зашифрованный ключ
                    plain.Add(safeBags[i], KeyEncryptor); 
                }
                // остальные элементы добавить в зашифрованный контент
                else secret.Add(safeBags[i], null);
            }
            // добавить непустые контенты
            if (plain .SafeBags.Count > 0) items.Add(plain ); 
            if (secret.SafeBags.Count > 0) items.Add(secret); 

            // перекодировать контейнер
            Change();
        }
        public void AddChild(PfxSafeContents parent, SafeBag safeBag)
        {
            // добавить открытый элемент
            parent.AddObject(safeBag, null);
        }
        public void AddEncryptedChild(PfxSafeContents parent, SafeBag safeBag)
        {
            // добавить зашифрованный элемент
            parent.AddObject(safeBag, KeyEncryptor);
        }
        // Шифратор личных ключей
        private PfxEncryptor KeyEncryptor
        {
            get { return delegate(byte[] data) { return Encrypt(data, typeof(EncryptedPrivateKeyInfo)); }; }
        }
        ///////////////////////////////////////////////////////////////////////
        // Изменение контейнера
        ///////////////////////////////////////////////////////////////////////
        internal void CheckWrite()
        {
            // проверить возможность модификации
            if (!IsWriteOperationSupport()) throw new InvalidOperationException();
        }
        internal void Change()
        {
            // закодировать вложенные контенты
            List<ContentInfo> contentInfos = new List<ContentInfo>();

            foreach (PfxSafeContents item in items) contentInfos.Add(item.Encoded);

            // изменить защищаемые данные
            OnChange(new AuthenticatedSafe(contentInfos.ToArray()));
        }
    }
}
