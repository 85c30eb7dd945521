/*
 * Builds the set of CSP providers and answers key, generator and algorithm requests for them. The
 * constructor fills a name-keyed dictionary with one ProviderFull and one ProviderPro, and
 * Providers hands that dictionary out as is. Key factories are made only for the two key OIDs
 * ending in 1.33 and 1.37, and null is returned otherwise. Generators always come from the shared
 * Elbezo factory, while algorithms are sought first in the base factory and only on null in that
 * shared factory.
 */
using System;
using System.Collections.Generic;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.STB.Elbezo;

namespace Aladdin.CAPI.STB.Elbezo.CSP
{
    #region Factory

    /// <summary>
    /// Extra context arguments given to CreateAlgorithm are forwarded to neither the base nor the
    /// shared factory.
    /// </summary>
    public class Factory : CAPI.Factory
    {
        #region Construction

        // конструктор
        public Factory()
        {
            // v and p hold each new provider so its Name can key the entry for that same object.
            IProvider p, v; 

            // создать список провайдеров
            providers = new Dictionary<String, IProvider>();

            // добавить провайдеры
            providers.Add((v = new ProviderFull(this)).Name, v); 
            // Dictionary.Add throws ArgumentException if both providers report the same Name.
            providers.Add((p = new ProviderPro(this)).Name,  p); 
        }
        #endregion

        #region Abstract Members

        // провайдеры криптоалгоритмов
        public override Dictionary<String, IProvider> Providers { get { return providers; } }
   
        // создать ключ
        public override IKeyFactory GetKeyFactory(AlgorithmIdentifier parameters) 
        {
            // для одноцелевых ключей
            if (parameters.Algorithm.Value == "1.3.6.1.4.1.12656.1.33") 
            {
                // создать параметры ключа
                return new Elbezo.STB11762.KeyFactory(parameters.Algorithm.Value, parameters.Parameters);
            }
            // для многоцелевых ключей
            if (parameters.Algorithm.Value == "1.3.6.1.4.1.12656.1.37") 
            {
                // создать параметры ключа
                return new Elbezo.STB11762.KeyFactory(parameters.Algorithm.Value, parameters.Parameters);                
            }
            // в противном случае параметры не поддерживаются
            return null; 
        }       
        // параметры генерации ключевой пары
        public override IKeyPairGenerator CreateGenerator(IKeyFactory keyFactory, IRand rand)
        { 
            // создать параметры генерации
            return Aladdin.CAPI.STB.Elbezo.Factory.Instance.CreateGenerator(keyFactory, rand);
        }
        // создать алгоритм
        public override IAlgorithm CreateAlgorithm(AlgorithmIdentifier parameters, Type type, params Object[] context)
        {
            // пусто для login-контекста
            IAlgorithm algorithm = base.CreateAlgorithm(parameters, type);

            // проверить признак создания алгоритма
            return (algorithm != null) ? algorithm : 
                Aladdin.CAPI.STB.Elbezo.Factory.Instance.CreateAlgorithm(parameters, type);
        }
        #endregion

        #region Data

        /// <summary>
        /// Created once in the constructor; no code here removes entries.
        /// </summary>
        private Dictionary<String, IProvider> providers;
        #endregion
    }
    #endregion
}
