using System;
using Aladdin.ASN1.ISO.PKIX;
using Aladdin.CAPI;
using Aladdin.CAPI.CSP;

namespace Aladdin.CAPI.GOST.NortaVio.CSP.GOSTR3410
{
    ///////////////////////////////////////////////////////////////////////////
    // Согласование ключа ГОСТ Р 34.10-2001 (VKO) в провайдере: 
    // импорт открытого ключа на закрытом ключе дает ключ сеанса
    ///////////////////////////////////////////////////////////////////////////
    public class KeyDeriveX : IKeyDeriveX
    {
        // провайдер и алгоритм защиты ключа
        private Aladdin.CAPI.CSP.Provider provider; private string wrapOID;

        // конструктор
        public KeyDeriveX(Aladdin.CAPI.CSP.Provider provider, string wrapOID) { this.provider = provider; this.wrapOID = wrapOID; }

        // сгенерировать UKM (для простого экспорта UKM нулевой)
        public virtual byte[] Generate(IPublicKey publicKey, IRand rand)
        {
            byte[] ukm = new byte[8]; if (wrapOID != "1.2.643.2.2.13.0") rand.Generate(ukm, 0, ukm.Length); return ukm;
        }
        // вычислить общий ключ
        public virtual IKey DeriveKey(IPrivateKey privateKey, IPublicKey publicKey, byte[] random)
        {
            // представление открытого ключа для провайдера
            byte[] blob = provider.ConvertPublicKeyInfo(0x2E23u, PKI.EncodePublicKey(publicKey));

            // закрытый ключ провайдера
            Aladdin.CAPI.CSP.PrivateKey key = (Aladdin.CAPI.CSP.PrivateKey)privateKey; 

            // импортировать открытый ключ на закрытом ключе
            KeyHandle hKey = (key.Container != null) ? 
                key.Container.ImportKey(key.Handle, blob, (uint)blob.Length, 0) : 
                provider.Handle.Context.ImportKey(key.Handle, blob, (uint)blob.Length, 0);

            // вернуть ключ сеанса
            return new SessionKey(hKey, 1);
        }
    }

    ///////////////////////////////////////////////////////////////////////////
    // Передача ключа ГОСТ Р 34.10-2001 (эфемерный ключ, VKO и экспорт в провайдере)
    ///////////////////////////////////////////////////////////////////////////
    public class KeyTransmit : NortaVio.GOSTR3410.KeyTransmit
    {
        // провайдер
        private Aladdin.CAPI.CSP.Provider provider;

        // конструктор
        public KeyTransmit(Aladdin.CAPI.CSP.Provider provider, string sboxOID) : base(provider.Factory, sboxOID) { this.provider = provider; }

        // генератор эфемерных ключей
        protected override ISoftwareKeyPairGenerator GetKeyGenerator(IRand rand, IFactory factory, IKeyFactory keyFactory)
        {
            return new KeyPairGenerator(provider, keyFactory);
        }
        // алгоритм согласования ключа
        protected override IKeyDeriveX GetKeyDerive() { return new KeyDeriveX(provider, "1.2.643.2.2.13.1"); }

        // алгоритм защиты ключа (CALG_PRO_EXPORT)
        protected override IKeyWrap GetKeyWrap(string sboxOID, byte[] ukm)
        {
            return new GOST28147.KeyDiversifyWrap(provider, sboxOID, ukm, 26143);
        }
    }

    ///////////////////////////////////////////////////////////////////////////
    // Прием ключа ГОСТ Р 34.10-2001
    ///////////////////////////////////////////////////////////////////////////
    public class KeyRecieve : NortaVio.GOSTR3410.KeyRecieve
    {
        // провайдер
        private Aladdin.CAPI.CSP.Provider provider;

        // конструктор
        public KeyRecieve(Aladdin.CAPI.CSP.Provider provider) { this.provider = provider; }

        // алгоритм согласования ключа
        protected override IKeyDeriveX GetKeyDerive() { return new KeyDeriveX(provider, "1.2.643.2.2.13.1"); }

        // алгоритм защиты ключа (CALG_PRO_EXPORT)
        protected override IKeyWrap GetKeyWrap(string sboxOID, byte[] ukm)
        {
            return new GOST28147.KeyDiversifyWrap(provider, sboxOID, ukm, 26143);
        }
    }

    ///////////////////////////////////////////////////////////////////////////
    // Согласование ключа ГОСТ Р 34.10-2001
    ///////////////////////////////////////////////////////////////////////////
    public class KeyAgreement : NortaVio.GOSTR3410.KeyAgreement
    {
        // провайдер
        private Aladdin.CAPI.CSP.Provider provider;

        // конструктор
        public KeyAgreement(Aladdin.CAPI.CSP.Provider provider, string wrapOID, string sboxOID) 
            : base(wrapOID, sboxOID) { this.provider = provider; }

        // генератор эфемерных ключей
        protected override ISoftwareKeyPairGenerator GetKeyGenerator(IRand rand, IFactory factory, IKeyFactory keyFactory)
        {
            return new KeyPairGenerator(provider, keyFactory);
        }
        // алгоритм согласования ключа
        protected override IKeyDeriveX GetKeyDerive(string wrapOID) { return new KeyDeriveX(provider, wrapOID); }

        // алгоритм защиты ключа
        protected override IKeyWrap GetKeyWrap(string wrapOID, string sboxOID, byte[] ukm)
        {
            // простой экспорт допускает только нулевой UKM
            if (wrapOID == "1.2.643.2.2.13.0")
            {
                foreach (byte b in ukm) if (b != 0) throw new ArgumentException();

                return new GOST28147.KeyWrap(provider, sboxOID);
            }
            // экспорт с диверсификацией ключа
            if (wrapOID == "1.2.643.2.2.13.1") return new GOST28147.KeyDiversifyWrap(provider, sboxOID, ukm, 26143);

            return null; 
        }
    }

    ///////////////////////////////////////////////////////////////////////////
    // Экспорт ключа ГОСТ Р 34.10-2012 (CALG_PRO12_EXPORT, таблица подстановок TC26 Z)
    ///////////////////////////////////////////////////////////////////////////
    public class KeyWrap_2012 : GOST28147.KeyWrap
    {
        // конструктор
        public KeyWrap_2012(ContextHandle hContext) : base(hContext, "1.2.643.7.1.2.5.1.1") {}

        // идентификатор алгоритма экспорта
        protected override uint AlgID { get { return 0x6621; } }
    }
}
