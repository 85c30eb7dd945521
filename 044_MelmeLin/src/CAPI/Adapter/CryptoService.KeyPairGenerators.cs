using System.Collections.Generic;
using Aladdin.CAPI;
using Aladdin.CAPI.ANSI;

namespace MelmeLin.CAPI.Adapter
{
    public partial class CryptoService
    {
        private const string cRsaKeyOid = "1.2.840.113549.1.1.1";

        /// <summary>
        /// Генератор ключевой пары провайдера (ключ создаётся там, где его хранит провайдер).
        /// RSA of a given size comes from the provider's RSA generator when it has one.
        /// </summary>
        public static IKeyPairGenerator GetKeyPairGenerator(Aladdin.CAPI.IProvider provider, IRand rand, IKeyFactory keyFactory, int keySize)
        {
            if (keySize > 0 && keyFactory.Oid == cRsaKeyOid && provider is IProviderRSA)
                return ((IProviderRSA)provider).CreateGeneratorRSA(keySize);

            return provider.CreateGenerator(keyFactory);
        }

        /// <summary>
        /// Программный генератор ключевой пары (ключ создаётся в памяти и затем записывается в контейнер).
        /// RSA of a given size comes from the first factory that makes RSA generators.
        /// </summary>
        public static IKeyPairGenerator GetInMemoryKeyPairGenerator(Aladdin.CAPI.IProvider provider, IRand rand, IKeyFactory keyFactory, int keySize)
        {
            if (keySize > 0 && keyFactory.Oid == cRsaKeyOid)
            {
                var factories = provider.Factory as IEnumerable<IFactory> ?? new IFactory[] { provider.Factory };
                foreach (IFactory factory in factories)
                {
                    if (factory is IFactoryRSA) return ((IFactoryRSA)factory).CreateGeneratorRSA(keySize, rand);
                }
            }
            return provider.Factory.CreateGenerator(keyFactory, rand);
        }
    }
}
