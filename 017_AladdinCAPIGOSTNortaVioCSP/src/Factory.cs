using System;
using System.Collections.Generic;

using Aladdin.ASN1.ISO;

namespace Aladdin.CAPI.GOST.NortaVio.CSP
{
    /// <summary>
    /// Фабрика провайдеров ГОСТ (NortaVio CSP).
    /// </summary>
    public class Factory : CAPI.Factory
    {
        // провайдеры криптоалгоритмов
        private Dictionary<String, IProvider> providers;

        // конструктор
        public Factory()
        {
            // создать список провайдеров
            providers = new Dictionary<String, IProvider>(); IProvider p; 

            // добавить провайдеры ГОСТ Р 34.10-2001 и ГОСТ Р 34.10-2012 (256 бит)
            providers.Add((p = new Provider(this, "NortaVio GOST R 34.10-2001 Cryptographic Service Provider")).Name, p); 
            providers.Add((p = new Provider_12_256(this)).Name, p); 
        }
        // провайдеры криптоалгоритмов
        public override Dictionary<String, IProvider> Providers { get { return providers; } }

        // создать фабрику ключей
        public override IKeyFactory GetKeyFactory(AlgorithmIdentifier parameters) 
        {
            return Aladdin.CAPI.GOST.NortaVio.Factory.Instance.GetKeyFactory(parameters); 
        }
        // создать генератор ключей
        public override IKeyPairGenerator CreateGenerator(IKeyFactory keyFactory, IRand rand)
        { 
            return Aladdin.CAPI.GOST.NortaVio.Factory.Instance.CreateGenerator(keyFactory, rand);
        }
        // создать алгоритм
        public override IAlgorithm CreateAlgorithm(AlgorithmIdentifier parameters, Type type, params Object[] context)
        {
            // алгоритм провайдеров
            IAlgorithm algorithm = base.CreateAlgorithm(parameters, type, context);

            // алгоритм программной реализации
            return (algorithm != null) ? algorithm : 
                Aladdin.CAPI.GOST.NortaVio.Factory.Instance.CreateAlgorithm(parameters, type, context);
        }
    }
}
