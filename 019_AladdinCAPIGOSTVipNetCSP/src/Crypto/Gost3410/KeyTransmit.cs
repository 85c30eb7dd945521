/*
 * Adapts the base key-transmit scheme to one CSP provider. Each override builds its algorithm
 * object from the stored provider, so key pair generation, shared-key derivation and key wrapping
 * all go through it.
 */
#region Using
using System;

//
//
using Aladdin.ASN1;

using Aladdin.CAPI;
using Aladdin.CAPI.CSP;

using Aladdin.CAPI.GOST.NortaVio;
using Aladdin.CAPI.GOST.NortaVio.GOSTR3410;

using Aladdin.CAPI.GOST.VipNet.CSP;
using Aladdin.CAPI.GOST.VipNet.CSP.Crypto.Gost28147;
#endregion

namespace Aladdin.CAPI.GOST.VipNet.CSP.Crypto.Gost3410
{
public class KeyTransmit : NortaVio.GOSTR3410.KeyTransmit
{
    
    // провайдер
    private readonly Aladdin.CAPI.CSP.Provider m_Provider;
    
    // конструктор
    [global::Aladdin.Logging.PublicAspect()]
    public KeyTransmit(Aladdin.CAPI.CSP.Provider provider, String sboxOid) : 
            base(provider.Factory, sboxOid)
    {
        // Kept because the overrides need the provider itself, not just the factory handed to the
        // base constructor.
        m_Provider = provider;
    }
    
    // получить генератор ключей
    [global::Aladdin.Logging.PublicAspect()]
    protected override ISoftwareKeyPairGenerator GetKeyGenerator(IRand rand, IFactory factory, IKeyFactory keyFactory)
    {
        return new KeyPairGenerator(m_Provider, keyFactory);
    }
    
    // получить алгоритм вычисления общего ключа
    [global::Aladdin.Logging.PublicAspect()]
    protected override IKeyDeriveX GetKeyDerive()
    {
        // Uses the same fixed OID string as the receive side.
        return new KeyDeriveX(m_Provider, "1.2.643.2.2.13.1");
    }
    
    // получить алгоритм обменного шифрования
    [global::Aladdin.Logging.PublicAspect()]
    protected override IKeyWrap GetKeyWrap(String oid, Byte[] ukm)
    {
        // The handle is read at call time, so the wrap uses whatever context the provider holds
        // then; oid and ukm pass through unchanged.
        ProviderHandle handle = m_Provider.Handle;
        return new Gost28147.KeyDiversifyWrap(handle.Context, oid, ukm);
    }
}
}
