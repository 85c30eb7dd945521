namespace Aladdin.CAPI.ANSI.Microsoft.CNG.DH
{
    /// <summary>
    /// Takes no key size, unlike the RSA generator, so the size comes from elsewhere.
    /// </summary>
    public class NKeyPairGenerator : CAPI.CNG.NKeyPairGenerator
    {
        // конструктор
        public NKeyPairGenerator(CAPI.CNG.NProvider provider, 
            CAPI.IKeyFactory keyFactory) : base(provider, keyFactory) {}
    }
}
