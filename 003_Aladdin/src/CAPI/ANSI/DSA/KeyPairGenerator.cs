namespace Aladdin.CAPI.ANSI.DSA
{
    using ASN1;
    using CAPI;
    using Logging;
    using Math;
    using Common;

    ///////////////////////////////////////////////////////////////////////////
    //
    // DSA KeyPairGenerator
    //
    ///////////////////////////////////////////////////////////////////////////
    public class KeyPairGenerator : SoftwareKeyPairGenerator
    {
        // constructor
        public KeyPairGenerator(IRand rand, IFactory factory, IKeyFactory keyFactory) : base(rand, factory, keyFactory)
        {
        }
    }
}
