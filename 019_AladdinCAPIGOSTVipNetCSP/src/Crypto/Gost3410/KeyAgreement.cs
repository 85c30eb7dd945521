/*
 * Adapts the base GOST R 34.10 key agreement to a CSP provider by supplying provider-backed key
 * pair generation, key derivation and key wrapping. The base class calls these overrides, and
 * every object built here shares the provider stored by the constructor.
 */
using System;

using Aladdin.CAPI.CSP;

using Aladdin.CAPI.GOST.VipNet.CSP.Crypto.Gost28147;

namespace Aladdin.CAPI.GOST.VipNet.CSP.Crypto.Gost3410
{
    /////////////////////////////////////////////////////////////////////////////
    // Соглашение о ключах
    /////////////////////////////////////////////////////////////////////////////
    public class KeyAgreement : NortaVio.GOSTR3410.KeyAgreement
    {
        // Криптопровайдер
        private readonly CAPI.CSP.Provider m_Provider;

        // Конструктор
        public KeyAgreement(CAPI.CSP.Provider provider, string wrapOid, string sboxOid) : base(wrapOid, sboxOid)
        {
            m_Provider = provider;
        }

        // Генератор ключей
        protected override ISoftwareKeyPairGenerator GetKeyGenerator(IRand rand, 
            IFactory factory, IKeyFactory keyFactory)
        {
            // Only keyFactory and the stored provider reach the generator; rand and factory are
            // not passed on.
            return new KeyPairGenerator(m_Provider, keyFactory);
        }

        // Разделение ключей
        protected override IKeyDeriveX GetKeyDerive(string wrapOid)
        {
            return new KeyDeriveX(m_Provider, wrapOid);
        }

        // Зашифрование ключей
        protected override IKeyWrap GetKeyWrap(string wrapOid, string sboxOid, byte[] ukm)
        {
            IKeyWrap keyWrap = null;

            // Стандартное шифрование
            if (wrapOid == "1.2.643.2.2.13.0")
            {
                // The plain wrap accepts only an all-zero UKM: any nonzero byte throws, while an
                // empty array passes.
                foreach (byte b in ukm) 
                    if (b != 0) throw new ArgumentException(Localization.Message.E_BAD_UKM, nameof(ukm));
                
                keyWrap = new KeyWrap(m_Provider, sboxOid);
            }

            // Диверсификация ключей
            if (wrapOid == "1.2.643.2.2.13.1")
            {
                // The diversifying wrap receives the UKM as given.
                keyWrap = new KeyDiversifyWrap(m_Provider, sboxOid, ukm);
            }

            // Any other wrap OID returns null.
            return keyWrap;
        }
    };
}
