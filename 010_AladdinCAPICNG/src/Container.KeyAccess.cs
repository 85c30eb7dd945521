using System;
using System.Security.Cryptography;

namespace Aladdin.CAPI.CNG
{
    public partial class Container
    {
        // конструктор
        public Container(ContainerInfo info, Authentication authentication) 
            : base(info, authentication)
        {
            // операции выполняются без интерфейса пользователя
            ProviderStore store = (ProviderStore)info.Store; mode = NCRYPT.SILENT; 

            // найти ключ контейнера (обмена или подписи)
            foreach (uint type in new uint[] { NS.AT_KEYEXCHANGE, NS.AT_SIGNATURE }) try
            {
                // открыть ключ
                hKey = store.OpenKey(info, type, NCRYPT.SILENT); keyType = type; break; 
            }
            // при отсутствии ключа контейнер пуст
            catch (System.Security.Cryptography.CryptographicException e) 
            { 
                if (e.HResult != unchecked((int)0x80090016) && e.HResult != unchecked((int)0x80090011)) throw; 
            }
        }
        // способ аутентификации
        public Authentication Authentication { get { return authentication; } }

        // номер ключа для способа использования
        public byte[] GetKeyID(KeyUsage keyUsage) { return GetKeyID(keyUsage, 0); }

        public byte[] GetKeyID(KeyUsage keyUsage, uint keyType)
        {
            // ключ обмена для шифрования и согласования
            if ((keyUsage & (KeyUsage.keyEncipherment | KeyUsage.dataEncipherment | 
                KeyUsage.keyAgreement)) != 0) keyType = NS.AT_KEYEXCHANGE; 

            // ключ подписи для подписи
            else if ((keyUsage & (KeyUsage.digitalSignature | KeyUsage.nonRepudiation | 
                KeyUsage.certificateSignature | KeyUsage.crlSignature)) != 0) keyType = NS.AT_SIGNATURE; 

            // вернуть номер ключа
            return (keyType == 0) ? null : new byte[] { (byte)keyType };
        }
        // открытый ключ
        public override IPublicKey GetPublicKey(byte[] keyID)
        {
            // проверить наличие ключа
            if (keyType == 0 || keyID[0] != keyType) throw new CryptographicException(unchecked((int)0x8009000D)); 

            // экспортировать открытый ключ
            return ((NProvider)Info.Store.Provider).ExportPublicKey(null, GetKeyHandle(keyType)); 
        }
        // сертификат открытого ключа
        public override Certificate GetCertificate(byte[] keyID)
        {
            // проверить наличие ключа
            if (keyType == 0 || keyID[0] != keyType) return null; byte[] encoded; 
            
            // прочитать сертификат из свойства ключа
            try { encoded = Handle.GetParam(GetKeyHandle(keyType), "SmartCardKeyCertificate", 0); }

            // сертификата может не быть
            catch (System.Security.Cryptography.CryptographicException) { return null; }

            // раскодировать сертификат
            return (encoded.Length == 0) ? null : new Certificate(encoded, Info.Store.Provider.Factory); 
        }
        // удалить ключевую пару
        public override void DeleteKeyPair(byte[] keyID)
        {
            // проверить наличие ключа
            if (keyType == 0 || keyID[0] != keyType) return; 

            // удалить ключ (дескриптор освобождается)
            Invoke(new DeleteKeyAction(new NKeyHandle(hKey, 0), keyType, NCRYPT.SILENT).Invoke, true); 

            // контейнер пуст
            hKey = new NKeyHandle(0, 0); keyType = 0; 
        }
        // установить PIN
        protected override void SetPassword(string password)
        {
            // сохранить аутентификацию
            base.SetPassword(password); 

            // передать PIN ключу
            if (keyType != 0) Handle.SetParam(GetKeyHandle(keyType), "SmartCardPin", password, 0);
        }
    }
}
