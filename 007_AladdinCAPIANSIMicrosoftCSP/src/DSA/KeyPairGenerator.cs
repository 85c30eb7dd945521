/*
 * Declares the DSA key pair generator for this CSP provider; it adds nothing to
 * CAPI.CSP.KeyPairGenerator and only forwards the provider and key factory to its base
 * constructor.
 */
#region Using Directives



using Aladdin.ASN1;
using Aladdin.ASN1.ISO;

using Aladdin.Math;
using Aladdin.CAPI.CSP;

#endregion
#region Names

using PublicKey = Aladdin.CAPI.ANSI.DSA.PublicKey;

#endregion
namespace Aladdin.CAPI.ANSI.Microsoft.CSP.DSA
{
    #region KeyPairGenerator
    
    public class KeyPairGenerator : CAPI.CSP.KeyPairGenerator
    {
        #region Construction

        public KeyPairGenerator(Provider provider, IKeyFactory keyFactory) : base(provider, keyFactory) {}
        
        #endregion
    }

    #endregion
}
