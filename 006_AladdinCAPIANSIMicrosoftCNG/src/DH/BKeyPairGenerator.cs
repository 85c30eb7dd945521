namespace Aladdin.CAPI.ANSI.Microsoft.CNG.DH
{
    /// <summary>
    /// Passes null as the second base argument and forwards the provider handle and factories
    /// unchanged.
    /// </summary>
    public class BKeyPairGenerator : CAPI.CNG.BKeyPairGenerator
    {
        // конструктор
        public BKeyPairGenerator(CAPI.CNG.BProviderHandle hProvider, 
            CAPI.IFactory factory, CAPI.IKeyFactory keyFactory) :
            base(hProvider, null, factory, keyFactory) {}
    }
}
