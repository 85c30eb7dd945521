/*
 * Base for generators that create key pairs in software. A subclass supplies the abstract
 * three-argument Generate. The five-argument Generate calls it first and then, if a container is
 * given, stores the new pair there using the same random engine.
 */
using Aladdin.ASN1;

namespace Aladdin.CAPI
{
    /**
     * Software key pair generator.
     */
    public abstract class SoftwareKeyPairGenerator : ISoftwareKeyPairGenerator
    {
        /**
         * Conctructs key pair generator.
         * @param rand random engine.
         * @param factory engine factory.
         * @param keyFactory key factory.
         */
        public SoftwareKeyPairGenerator(IRand rand, IFactory factory, IKeyFactory keyFactory)
        {
            this.rand      = rand;
            this.factory   = factory;
            this.keyFactory = keyFactory;
        }

        public IRand Rand 
        { 
            get { return rand; } 
        }

        public IFactory Factory 
        { 
            get { return factory; }
        }

        public IKeyFactory KeyFactory
        {
            get { return keyFactory; }
        }

        /// <summary>
        /// Both keys are always returned through the out parameters. The byte result is null when
        /// container is null; otherwise it is whatever SetKeyPair returns.
        /// </summary>
        public byte[] Generate(
            KeyUsage keyUsage, KeyFlags keyFlags, Container container, 
            out IPublicKey publicKey, out IPrivateKey privateKey)
        {
            Generate(keyUsage, out publicKey, out privateKey);

            return container == null ? null :
                container.SetKeyPair(rand, keyUsage, keyFlags, publicKey, privateKey);
        }

        /// <summary>
        /// Subclass hook that builds the pair itself; it runs before any container is touched.
        /// </summary>
        public abstract void Generate(
            KeyUsage keyUsage, out IPublicKey publicKey, out IPrivateKey privateKey); 
        

        // Rand
        private IRand rand;

        // Engine factory
        private IFactory factory;

        // Key factory
        private IKeyFactory keyFactory;
    }
}
