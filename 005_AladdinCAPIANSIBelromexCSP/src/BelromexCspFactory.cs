using System;
using System.Collections.Generic;
using System.Security.Cryptography;

using PostSharp.Extensibility;
using Aladdin.CAPI;

namespace Aladdin.CAPI.ANSI.Belromex.CSP
{
    using log4net;
    using log4net.Config;
    using Aladdin.ASN1;
    using Aladdin.ASN1.ISO;
    using Aladdin.CAPI.ANSI.RSA;
    /// <summary>
    /// Провайдер для BelromexCSP
    /// </summary>
    public class BelromexCspFactory : Aladdin.CAPI.Factory, IFactoryRSA, IFactory, IAlgorithms
    {
        private ILog m_log = LogManager.GetLogger("ServicesLogging");
        public BelromexCspFactory()
            : base()
        {
            m_providers = new Dictionary<string, IProvider>();
            //RSA
            IProvider provider = new BelromexRSAProvider(this);
            // Add throws on a duplicate name, so each registered provider needs a distinct Name.
            m_providers.Add(provider.Name, provider);
        }
        private Dictionary<string, IProvider> m_providers;

        /// <summary>
        /// Returns the live dictionary, not a copy; changes made by callers affect this factory.
        /// </summary>
        public virtual Dictionary<string, IProvider> Providers
        {
            get
            {
                return m_providers;
            }
        }

        public override IKeyFactory GetKeyFactory(AlgorithmIdentifier parameters)
        {
            switch (parameters.Algorithm.Value)
            {
                // RSA encryption identifier from PKCS #1; any other algorithm falls through and
                // yields null, so callers must check the result.
                case "1.2.840.113549.1.1.1":  
                    return new KeyFactory();

                default:
                    break;
            }


            return null;

        }

        /// <summary>
        /// Создает генератор ключей (пары ключей)
        /// </summary>
        /// <param name="keyFactory"></param>
        /// <param name="rand">Состояние датчика</param>
        /// <returns>Генератор ключей</returns>
        public virtual IKeyPairGenerator CreateGenerator(IKeyFactory keyFactory, IRand rand)
        {
            // Key pair generation is delegated to the shared library factory rather than the token
            // provider.
            return Factory.Instance.CreateGenerator(keyFactory, rand);
        }

        /// <summary>
        /// Создает генератор ключей для RSA
        /// </summary>
        /// <param name="bits">Длина ключа в битах.</param>
        /// <param name="rand">Состояние датчика</param>
        /// <returns>Объект, реализующий алгоритм генерации RSA-ключей.</returns>
        public virtual IKeyPairGenerator CreateGeneratorRSA(int bits, IRand rand)
        {
            return Factory.Instance.CreateGeneratorRSA(bits, rand);
        }


        /// <summary>
        /// Создает алгоритм через алгоритм идентификатор и тип
        /// </summary>
        /// <param name="parameters"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public virtual IAlgorithm CreateAlgorithm(
            AlgorithmIdentifier parameters, Type type, params object[] context)
        {
            // The context array is accepted but not forwarded; only the identifier and requested
            // type reach the shared factory.
            return Factory.Instance.CreateAlgorithm(parameters, type);
        }
    }
}
