using Aladdin.CAPI;
using Aladdin.CAPI.CSP;
using Aladdin.CAPI.GOST.NortaVio;
using Aladdin.CAPI.GOST.NortaVio.GOST28147;

namespace Aladdin.CAPI.GOST.VipNet.CSP.Crypto.Gost28147
{
    /// <summary>
    /// Вариация ключей.
    /// </summary>
    public class KeyDiversify : Aladdin.CAPI.GOST.NortaVio.GOST28147.KeyDiversify
    {
        /// <summary>
        /// Поставщик.
        /// </summary>
        protected CAPI.CSP.ContextHandle m_hContext;

        ////////////////////////////////////////////////////////////////////
        // Конструкторы
        ////////////////////////////////////////////////////////////////////
        internal KeyDiversify(CAPI.CSP.ContextHandle hContext, string sboxOid, byte[] ukm) : 
            base(sboxOid, ukm) 
        { 
            // сохранить переданные параметры
            m_hContext = hContext; 
        }
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="provider">Поставщик.</param>
        /// <param name="sboxOid">Параметры.</param>
        /// <param name="ukm">Синхропосылка.</param>
        public KeyDiversify(CAPI.CSP.Provider provider, string sboxOid, byte[] ukm) : base(sboxOid, ukm) 
        { 
            // сохранить переданные параметры
            m_hContext = provider.Handle.Context; 
        }
        /// <summary>
        /// Получить вариированный ключ.
        /// </summary>
        /// <param name="key">Исходный ключ.</param>
        /// <returns>Вариированный ключ.</returns>
        protected override byte[] GetKeyValue(IKey key)
        {
            // для сессионного ключа
            if (key.GetType() == typeof(CAPI.CSP.SessionKey))
            {
                // получить дескриптор ключа
                CAPI.CSP.KeyHandle hKey = ((CAPI.CSP.SessionKey)key).Duplicate();

                // Duplicate gives a handle owned here, so it is always destroyed, even when GetKey
                // fails; the caller's session key is left untouched.
                try
                {
                    // получить ключевой объект
                    BlockEngine pEngine = new BlockEngine(m_hContext); key = pEngine.GetKey(hKey);
                }
                finally { hKey.Destroy(); }
            }
            // вычислить вариантов
            return base.GetKeyValue(key); 
        }
        /// <summary>
        /// Cоздать объект шифрования.
        /// </summary>
        /// <param name="sboxOid">Идентификатор таблицы подстановки.</param>
        /// <param name="iv">Синхропосылка.</param>
        /// <returns>Объект шифрования.</returns>
        protected override ICipher GetCipher(string sboxOid, byte[] iv)
        {
            // создать объект шифрования
            return new BlockCipher(m_hContext, sboxOid, KeyMeshing.None, CipherMode.CFB, PaddingMode.None, iv);
        }
    }
}
