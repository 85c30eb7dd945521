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

///////////////////////////////////////////////////////////////////////////
//
// Реализация ключевой системы на основе алгоритмов ГОСТ Р 28147-89,
// ГОСТ Р 34.10-2001 и ГОСТ Р 34.11-94 в продукте VipNet CSP v3.2.
//
///////////////////////////////////////////////////////////////////////////
namespace Aladdin.CAPI.GOST.VipNet.CSP.Crypto.Gost3410
{
/// <summary>
/// Recipient side; overrides only key derivation and wrapping so that both run inside this
/// provider.
/// </summary>
public class KeyReceive : NortaVio.GOSTR3410.KeyRecieve
{
    
    // провайдер
    private readonly Aladdin.CAPI.CSP.Provider m_Provider;
    
    // конструктор
    [global::Aladdin.Logging.PublicAspect()]
    public KeyReceive(Aladdin.CAPI.CSP.Provider provider)
    {
        m_Provider = provider;
    }
    
    // получить алгоритм вычисления общего ключа
    [global::Aladdin.Logging.PublicAspect()]
    protected override IKeyDeriveX GetKeyDerive()
    {
        // This identifier must match the one in KeyTransmit.GetKeyDerive, or sender and recipient
        // derive different shared keys.
        return new KeyDeriveX(m_Provider, "1.2.643.2.2.13.1");
    }
    
    // получить алгоритм обменного шифрования
    [global::Aladdin.Logging.PublicAspect()]
    protected override IKeyWrap GetKeyWrap(String oid, Byte[] ukm)
    {
        ProviderHandle handle = m_Provider.Handle;
        // The wrap runs in the provider's context, with the caller's oid and ukm passed through; a
        // different ukm on the recipient side yields a different key, so unwrapping fails.
        return new Gost28147.KeyDiversifyWrap(handle.Context, oid, ukm);
    }
}
}
