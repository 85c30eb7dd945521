/*
 * Exposes three CryptoAPI providers through one factory and sends everything they cannot do to the
 * software ANSI factory. Key factories and key pair generators always come from the ANSI factory.
 * Algorithms are first looked up by the base factory over the registered providers, and the ANSI
 * factory is used only when that lookup returns null.
 */
using System;
using System.Collections.Generic;
using Aladdin.ASN1.ISO;

namespace Aladdin.CAPI.ANSI.Microsoft.CSP
{
    ///////////////////////////////////////////////////////////////////////////
    // Фабрика провайдеров Microsoft CryptoAPI (RSA/AES, DSS/DH, смарт-карты). 
    // Алгоритмы, которых нет у провайдеров, берутся из программной фабрики ANSI.
    ///////////////////////////////////////////////////////////////////////////
    public class Factory : Aladdin.CAPI.Factory, IFactoryRSA
    {
        // поставщики
        private Dictionary<string, IProvider> providers = new Dictionary<string, IProvider>();

        // конструктор (открывает провайдеры)
        public Factory()
        {
            // Providers are keyed by their Name, so Dictionary.Add throws ArgumentException if two
            // of them report the same name and construction fails.
            IProvider provider = new ProviderAES(this); providers.Add(provider.Name, provider);
            provider = new ProviderDSS(this);           providers.Add(provider.Name, provider);
            provider = new ProviderSCard(this);         providers.Add(provider.Name, provider);
        }
        // поставщики
        public override Dictionary<string, IProvider> Providers { get { return providers; } }

        // фабрика ключей
        public override IKeyFactory GetKeyFactory(AlgorithmIdentifier parameters)
        {
            // This and the two generator methods below never use the CryptoAPI providers; they
            // always delegate to the shared ANSI factory instance.
            return ANSI.Factory.Instance.GetKeyFactory(parameters);
        }
        // генератор ключей
        public override IKeyPairGenerator CreateGenerator(IKeyFactory keyFactory, IRand rand)
        {
            return ANSI.Factory.Instance.CreateGenerator(keyFactory, rand);
        }
        /// <summary>
        /// Declared virtual rather than override, so it belongs to IFactoryRSA and not to the base
        /// factory.
        /// </summary>
        public virtual IKeyPairGenerator CreateGeneratorRSA(int bits, IRand rand)
        {
            return ANSI.Factory.Instance.CreateGeneratorRSA(bits, rand);
        }
        // алгоритм
        public override IAlgorithm CreateAlgorithm(AlgorithmIdentifier parameters, Type type, params object[] context)
        {
            IAlgorithm algorithm = base.CreateAlgorithm(parameters, type, context);

            // The extra context arguments are used only by the base lookup and are not passed to
            // the ANSI fallback.
            return algorithm != null ? algorithm : ANSI.Factory.Instance.CreateAlgorithm(parameters, type);
        }
    }
}
