using System;

using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ISO.PKCS.PKCS12;

namespace Aladdin.CAPI.PKCS12
{
    ///////////////////////////////////////////////////////////////////////////
    // Элемент контейнера PKCS12 (SafeBag)
    ///////////////////////////////////////////////////////////////////////////
    public class PfxSafeBag
    {
        // Родительский контент
        private PfxSafeContents parent; 
        // Закодированное (null после изменения) и расшифрованное значения
        private SafeBag encoded; private SafeBag decoded; 
        // Шифратор и признак расшифрования
        private PfxEncryptor encryptor; private bool decrypted;

        // Конструктор для закодированного элемента
        internal PfxSafeBag(PfxSafeContents parent, SafeBag encoded)
        {
            // сохранить переданные параметры
            this.parent = parent; this.encoded = encoded; decoded = encoded; 
        }
        // Конструктор для нового элемента
        internal PfxSafeBag(PfxSafeContents parent, SafeBag decoded, PfxEncryptor encryptor)
        {
            // сохранить переданные параметры
            this.parent = parent; this.decoded = decoded; this.encryptor = encryptor; 
        }
        // Родительский контент
        public PfxSafeContents Parent { get { return parent; } }

        // Расшифрованное значение
        public SafeBag Decoded { get { return decoded; } }

        // Закодированное значение
        internal SafeBag Encoded 
        { 
            get {
                // зашифровать значение при необходимости
                if (encoded == null) encoded = PfxFactory.Encrypt(decoded, encryptor); return encoded; 
            }
        }
        // Признак зашифрованного элемента
        internal bool IsEncrypted 
        { 
            get { return encryptor != null || PfxFactory.GetEncryptedType(decoded) != null; }
        }
        // Признак расшифрованного элемента
        internal bool IsDecrypted { get { return decrypted; } }

        // Идентификатор ключа (атрибут localKeyId)
        internal byte[] KeyID
        {
            get {
                // проверить наличие атрибутов
                if (decoded.BagAttributes == null) return null; 

                // для всех атрибутов
                foreach (ASN1.ISO.Attribute attribute in decoded.BagAttributes)
                {
                    // проверить тип атрибута
                    if (attribute.Type.Value != "1.2.840.113549.1.9.21") continue; 

                    // вернуть значение атрибута
                    return new Set<OctetString>(attribute.Values)[0].Value; 
                }
                return null; 
            }
        }
        // Изменить значение
        public void SetValue(SafeBag safeBag)
        {
            // проверить возможность модификации
            parent.Container.CheckWrite();

            // изменить значение
            decoded = safeBag; encoded = null; parent.Change();
        }
        // Расшифровать элемент
        internal void Decrypt(PfxDecryptor decryptor)
        {
            // проверить необходимость расшифрования
            if (PfxFactory.GetEncryptedType(decoded) == null) return; 

            // расшифровать элемент
            decoded = PfxFactory.Decrypt(decoded, decryptor, out encryptor); decrypted = true; 
        }
    }
}
