/*
 * Builds the GOST algorithm set for a PKCS#11 token. The constructor registers one provider over
 * the jcPKCS11-2.dll module, stored under the provider's own Name, and the overrides route each
 * request. Key factories come from KeyParamFactory. Key-pair generators always come from
 * G.Factory.Instance. Algorithms are looked up first in the base factory and, only when that
 * yields null, in G.Factory.Instance.
 */
using System;
using System.Collections.Generic;

using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ISO.PKCS.PKCS5;
using Aladdin.ASN1.GOST.NortaVio;
using Aladdin.ASN1.GOST.NortaVio;
using Aladdin.ASN1.GOST.NortaVio;
using Aladdin.ASN1.GOST.NortaVio;

using Aladdin.CAPI.GOST;
using Aladdin.CAPI.GOST.GOSTR3410;
using Aladdin.CAPI.GOST.GOSTR3411;
using Aladdin.CAPI.GOST.GOST28147;
using Aladdin.CAPI.PKCS11;
using Aladdin.CAPI.GOST.PKCS11;
using G = Aladdin.CAPI.GOST.NortaVio;
using P = Aladdin.CAPI.GOST.PKCS11;

namespace Aladdin.CAPI.GOST.PKCS11
{
    public class Factory : CAPI.Factory
    {
        /// <summary>
        /// Keyed by provider Name; Dictionary.Add throws on a duplicate key, so each registered
        /// provider must report a distinct Name.
        /// </summary>
        private Dictionary<string, IProvider> providers;
       
        public Factory(PasswordCallback callback)
        {
            providers = new Dictionary<string, IProvider>(); 
            IProvider provider = new Provider(this, "jcPKCS11-2.dll", callback);
            providers.Add(provider.Name, provider);
        }

        public override Dictionary<string, IProvider> Providers
        {
            // Returns the live dictionary rather than a copy, so callers see and can change the
            // registered set.
            get { return providers; }
        }

        public override IKeyFactory GetKeyFactory(AlgorithmIdentifier parameters)
        {
            return KeyParamFactory.GetKeyFactory(parameters);
        }

        public override IKeyPairGenerator CreateGenerator(IKeyFactory keyFactory, IRand rand)
        {
            return G.Factory.Instance.CreateGenerator(keyFactory, rand);
        }

        public override IAlgorithm CreateAlgorithm(
            AlgorithmIdentifier parameters, Type type, params Object[] context)
        {
            // получить алгоритм библиотеки
            IAlgorithm algorithm = base.CreateAlgorithm(parameters, type);

            // проверить наличие алгоритма
            if (algorithm != null) return algorithm;

            // проверить алгоритм
            return G.Factory.Instance.CreateAlgorithm(parameters, type);
        }
    }
}
