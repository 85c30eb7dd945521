/*
 * Wraps and unwraps a content key under a key-encryption key through the CSP. Both keys become
 * provider handles, and KeyEncryptor does the wrapping under AlgID with the substitution-table OID
 * and a UKM. Unwrapping ends by reading the key value back through BlockEngine. KeyWrap draws a
 * fresh 8-byte UKM from the random source on each encryption, while KeyDiversifyWrap instead
 * reuses the UKM and algorithm ID given to its constructor.
 */
using System;
using Aladdin.CAPI;
using Aladdin.CAPI.CSP;

namespace Aladdin.CAPI.GOST.NortaVio.CSP.GOST28147
{
    ///////////////////////////////////////////////////////////////////////////
    // Экспорт ключа по ГОСТ 28147-89 (CALG_SIMPLE_EXPORT)
    ///////////////////////////////////////////////////////////////////////////
    public class KeyWrap : IKeyWrap
    {
        // контекст провайдера и таблица подстановок
        protected ContextHandle hContext; protected string sboxOID; 

        // конструктор
        public KeyWrap(ContextHandle hContext, string sboxOID) { this.hContext = hContext; this.sboxOID = sboxOID; }

        // конструктор
        public KeyWrap(Aladdin.CAPI.CSP.Provider provider, string sboxOID) : this(provider.Handle.Context, sboxOID) {}

        // размер ключа
        public int   KeySize  { get { return 32; } }
        /// <summary>
        /// Only one key size, 32 bytes, is offered.
        /// </summary>
        public int[] KeySizes { get { return new int[] { 32 }; } }

        // идентификатор алгоритма экспорта
        protected virtual uint AlgID { get { return 26144; } }

        // синхропосылка экспорта
        protected virtual byte[] GenerateUKM(IRand rand) 
        { 
            // A new 8-byte UKM is made per call, and rand must fill the whole buffer.
            byte[] ukm = new byte[8]; rand.Generate(ukm, 0, ukm.Length); return ukm; 
        }
        // описатель ключа
        private KeyHandle KeyToHandle(IKey key)
        {
            // для ключей провайдера создать копию описателя
            if (key is SessionKey) return ((SessionKey)key).Duplicate(); 
            
            // импортировать значение ключа
            return BlockEngine.ConstructKey(hContext, key.Value, sboxOID); 
        }
        // зашифровать ключ
        public byte[] EncryptKey(IRand rand, IKey key, IKey CEK)
        {
            // The UKM is drawn before either handle exists. key is the KEK and CEK is the key
            // being wrapped. A SessionKey gives a duplicated handle and any other key is imported
            // from its Value, and the using blocks dispose both handles even when wrapping throws.
            byte[] ukm = GenerateUKM(rand); using (KeyHandle hKEK = KeyToHandle(key))
            using (KeyHandle hCEK = KeyToHandle(CEK))
            {
                // зашифровать ключ
                return KeyEncryptor.EncryptKey(AlgID, sboxOID, ukm, hKEK, hCEK); 
            }
        }
        // расшифровать ключ
        public IKey DecryptKey(IKey key, byte[] wrappedCEK)
        {
            // The decrypted key handle lives only inside the using block, so its value is read out
            // through BlockEngine.GetKey before both handles are disposed.
            using (KeyHandle hKEK = KeyToHandle(key))
            using (KeyHandle hCEK = KeyEncryptor.DecryptKey(hContext, AlgID, sboxOID, hKEK, wrappedCEK))
            {
                // извлечь значение ключа
                return new BlockEngine(hContext, sboxOID).GetKey(hCEK); 
            }
        }
    }

    ///////////////////////////////////////////////////////////////////////////
    // Экспорт ключа с диверсификацией ключа по заданной синхропосылке
    ///////////////////////////////////////////////////////////////////////////
    public class KeyDiversifyWrap : KeyWrap
    {
        // синхропосылка и алгоритм экспорта
        private byte[] ukm; private uint algID; 

        // конструктор
        public KeyDiversifyWrap(Aladdin.CAPI.CSP.Provider provider, string sboxOID, byte[] ukm, uint algID) 
            : base(provider, sboxOID) { this.ukm = ukm; this.algID = algID; }

        // конструктор
        public KeyDiversifyWrap(ContextHandle hContext, string sboxOID, byte[] ukm, uint algID) 
            : base(hContext, sboxOID) { this.ukm = ukm; this.algID = algID; }

        // идентификатор алгоритма экспорта
        protected override uint AlgID { get { return algID; } }

        // синхропосылка экспорта
        protected override byte[] GenerateUKM(IRand rand) { return ukm; }
    }
}
