/*
 * Declares a key pair generator that adds no behaviour of its own and takes everything from the
 * base CSP generator.
 */
using Aladdin.CAPI;
using Aladdin.CAPI.CSP;

using Aladdin.CAPI.GOST;

namespace Aladdin.CAPI.GOST.NortaVio.CSP.GOSTR3410
{
    ///////////////////////////////////////////////////////////////////////////
    // Генератор ключей для алгоритма ГОСТ Р 34.10-2012.
    ///////////////////////////////////////////////////////////////////////////
    public class KeyPairGenerator2012 : Aladdin.CAPI.CSP.KeyPairGenerator
    {
        /// <summary>
        /// Both arguments go to the base constructor unchanged, so key generation depends on the
        /// provider and key factory the caller supplies.
        /// </summary>
        public KeyPairGenerator2012(Aladdin.CAPI.CSP.Provider provider, IKeyFactory keyFactory) : base(provider, keyFactory) {}
    }
}
