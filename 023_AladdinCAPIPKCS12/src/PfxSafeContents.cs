using System;
using System.Collections.Generic;

using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ISO.PKCS;
using Aladdin.ASN1.ISO.PKCS.PKCS7;
using Aladdin.ASN1.ISO.PKCS.PKCS12;

namespace Aladdin.CAPI.PKCS12
{
    ///////////////////////////////////////////////////////////////////////////
    // Вложенный контент контейнера PKCS12 (ContentInfo со списком SafeContents)
    ///////////////////////////////////////////////////////////////////////////
    public class PfxSafeContents
    {
        // Контейнер и закодированный контент (null после изменения)
        private PfxContainer container; private ContentInfo contentInfo;
        // Тип шифрования и шифратор контента
        private Type encryptionType; private PfxEncryptor encryptor;
        // Элементы контента (null до расшифрования) и признак расшифрования
        private List<PfxSafeBag> safeBags; private bool decrypted;

        // Конструктор для закодированного контента
        internal PfxSafeContents(PfxContainer container, ContentInfo contentInfo)
        {
            // сохранить переданные параметры
            this.container = container; this.contentInfo = contentInfo;

            // определить тип содержимого
            string contentType = contentInfo.ContentType.Value;

            // для открытых данных раскодировать элементы
            if (contentType == "1.2.840.113549.1.7.1")
            {
                // раскодировать элементы
                safeBags = Decode(new OctetString(contentInfo.Inner).Value);
            }
            // для зашифрованных данных сохранить тип шифрования
            else if (contentType == "1.2.840.113549.1.7.6") encryptionType = typeof(EncryptedData);
            else if (contentType == "1.2.840.113549.1.7.3") encryptionType = typeof(EnvelopedData);
        }
        // Конструктор для нового контента
        internal PfxSafeContents(PfxContainer container, PfxEncryptor encryptor)
        {
            // сохранить переданные параметры
            this.container = container; this.encryptor = encryptor; 

            // создать пустой список элементов
            contentInfo = null; safeBags = new List<PfxSafeBag>();
        }
        // Контейнер
        internal PfxContainer Container { get { return container; } }

        // Доступные элементы
        internal List<PfxSafeBag> SafeBags 
        { 
            get { return (safeBags != null) ? safeBags : new List<PfxSafeBag>(); } 
        }
        // Признак наличия зашифрованных элементов
        internal bool HasEncryptedItems
        {
            get {
                // проверить шифрование контента
                if (encryptionType != null) return true; 

                // проверить шифрование элементов
                foreach (PfxSafeBag safeBag in SafeBags) if (safeBag.IsEncrypted) return true; 

                return false; 
            }
        }
        // Признак наличия расшифрованных элементов
        internal bool HasDecryptedItems
        {
            get {
                // проверить расшифрование контента
                if (decrypted) return true; 

                // проверить расшифрование элементов
                foreach (PfxSafeBag safeBag in SafeBags) if (safeBag.IsDecrypted) return true; 

                return false; 
            }
        }
        // Расшифровать контент и его элементы
        internal void Decrypt(PfxDecryptor decryptor)
        {
            // проверить необходимость расшифрования контента
            if (safeBags == null && encryptionType != null)
            {
                // расшифровать контент
                PfxEncryptor encryptor; byte[] data = decryptor(
                    contentInfo.Inner.Encoded, encryptionType, out encryptor
                );
                // раскодировать элементы
                safeBags = Decode(data); this.encryptor = encryptor; decrypted = true;
            }
            // расшифровать элементы
            foreach (PfxSafeBag safeBag in SafeBags) safeBag.Decrypt(decryptor);
        }
        // Закодированный контент
        internal ContentInfo Encoded
        {
            get {
                // проверить наличие кодировки
                if (contentInfo != null) return contentInfo; 

                // закодировать элементы
                List<SafeBag> encoded = new List<SafeBag>();

                foreach (PfxSafeBag safeBag in safeBags) encoded.Add(safeBag.Encoded);

                // закодировать список элементов
                byte[] data = new SafeContents(encoded.ToArray()).Encoded;

                // закодировать открытые данные
                if (encryptor == null) contentInfo = new ContentInfo(
                    "1.2.840.113549.1.7.1", new OctetString(data)
                ); 
                // закодировать зашифрованные данные
                else contentInfo = EncodeEncrypted(encryptor(data)); return contentInfo; 
            }
        }
        ///////////////////////////////////////////////////////////////////////
        // Изменение элементов
        ///////////////////////////////////////////////////////////////////////
        public void AddObject(SafeBag safeBag, PfxEncryptor encryptor)
        {
            // проверить возможность модификации
            container.CheckWrite();

            // добавить элемент
            Add(safeBag, encryptor); Change();
        }
        public void RemoveObject(PfxSafeBag safeBag)
        {
            // проверить возможность модификации
            container.CheckWrite();

            // удалить элемент
            safeBags.Remove(safeBag); Change();
        }
        // Добавить элемент без перекодирования контейнера
        internal void Add(SafeBag safeBag, PfxEncryptor encryptor)
        {
            // добавить элемент
            safeBags.Add(new PfxSafeBag(this, safeBag, encryptor));
        }
        // Перекодировать контент и контейнер
        internal void Change() { contentInfo = null; container.Change(); }

        ///////////////////////////////////////////////////////////////////////
        // Кодирование
        ///////////////////////////////////////////////////////////////////////
        private List<PfxSafeBag> Decode(byte[] data)
        {
            // раскодировать список элементов
            List<PfxSafeBag> safeBags = new List<PfxSafeBag>();

            // для всех элементов
            foreach (SafeBag safeBag in new SafeContents(Encodable.Decode(data)))
            {
                // сохранить элемент
                safeBags.Add(new PfxSafeBag(this, safeBag));
            }
            return safeBags; 
        }
        // Закодировать результат шифратора: ContentInfo, EnvelopedData, 
        // EncryptedData или EncryptedContentInfo (шифрование на пароле)
        private static ContentInfo EncodeEncrypted(byte[] encrypted)
        {
            // раскодировать структуру
            IEncodable encodable = Encodable.Decode(encrypted); 

            // извлечь первые поля структуры
            Sequence sequence = new Sequence(encodable);

            // проверить наличие идентификатора типа
            if (sequence[0].Tag == Tag.ObjectIdentifier)
            {
                // определить тип данных
                string oid = new ObjectIdentifier(sequence[0]).Value; 

                // вернуть готовый контент
                if (oid == "1.2.840.113549.1.7.3" || oid == "1.2.840.113549.1.7.6")
                {
                    return new ContentInfo(encodable); 
                }
                // закодировать зашифрованные данные
                EncryptedData encryptedData = new EncryptedData(
                    new Integer(0), new EncryptedContentInfo(encodable), null
                ); 
                return new ContentInfo("1.2.840.113549.1.7.6", encryptedData); 
            }
            // за версией EncryptedData следует EncryptedContentInfo
            if (sequence[1].Tag == Tag.Sequence) 
            {
                // закодировать зашифрованные данные
                return new ContentInfo("1.2.840.113549.1.7.6", new EncryptedData(encodable)); 
            }
            // закодировать зашифрованные для получателей данные
            return new ContentInfo("1.2.840.113549.1.7.3", new EnvelopedData(encodable)); 
        }
    }
}
