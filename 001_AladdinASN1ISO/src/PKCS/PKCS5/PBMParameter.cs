/*
 * Models a four-element ASN.1 sequence holding a salt, a one-way-function algorithm, an iteration
 * count and a MAC algorithm. It can wrap an existing encodable or be built from the four parts,
 * and typed properties read each element back by position.
 */
namespace Aladdin.ASN1.ISO.PKCS.PKCS5
{
    public class PBMParameter : Sequence
    {
        private static readonly Item[] info;

        public PBMParameter(IEncodable encodable) : base(encodable, info)
        {
        }        
        
        /// <summary>
        /// The values go in the same order as the info entries, so each one sits at the index its
        /// property later casts.
        /// </summary>
        public PBMParameter(OctetString salt, AlgorithmIdentifier owf, Integer iterationCount, AlgorithmIdentifier mac)
            : base(info, new IEncodable[] { salt, owf, iterationCount, mac })
        {
        }

        public OctetString Salt
        {
            get { return (OctetString)this[0]; }
        }
        
        public AlgorithmIdentifier OWF
        {
            get { return (AlgorithmIdentifier)this[1]; }
        }

        public Integer IterationCount
        {
            get { return (Integer)this[2]; }
        }

        public AlgorithmIdentifier MAC
        {
            get { return (AlgorithmIdentifier)this[3]; }
        }

        static PBMParameter() 
        {
            // The entry order sets the element positions: salt is 0, OWF is 1, iteration count is
            // 2 and MAC is 3. Reordering these entries would break the casts in the properties
            // above.
            info = new Item[] {
                new Item(ObjectCreator<OctetString>.Factory()        , TypeUse.Implicit), // SALT
                new Item(ObjectCreator<AlgorithmIdentifier>.Factory(), TypeUse.Implicit), // OWF
                new Item(ObjectCreator<Integer>.Factory()            , TypeUse.Implicit), // iterationCount
                new Item(ObjectCreator<AlgorithmIdentifier>.Factory(), TypeUse.Implicit)  // MAC
            };
        }
    }
}
