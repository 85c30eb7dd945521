/*
 * Holds DSA domain parameters p, q, g in two forms: the DssParms structure returned by Encodable
 * and the plain big integers exposed through IParameters. Either constructor fills both forms, so
 * they describe the same values. Public and private key values are each written as one ASN.1
 * INTEGER, wrapped in a bit string or an octet string, and decoding reverses that and binds the
 * new key to this factory.
 */
namespace Aladdin.CAPI.ANSI.DSA
{
    using ASN1;
    using ASN1.ANSI.X957;
    using Logging;
    using Math;

    ///////////////////////////////////////////////////////////////////////////
    //
    // DSS key factory
    //
    ///////////////////////////////////////////////////////////////////////////
    public class KeyFactory : IKeyFactory, IParameters
    {
        // constructor
        public KeyFactory(IEncodable encodable)
        {
            // decode parameters
            parameters = new DssParms(encodable);

            // Copies the integers out of the decoded structure so P, Q and G can be read without
            // decoding again.
            p = parameters.P.Value; q = parameters.Q.Value; g = parameters.G.Value;
        }
        /// <summary>
        /// Works the other way round: takes plain integers from any IParameters object and builds
        /// the DssParms encoding from them.
        /// </summary>
        public KeyFactory(IParameters parameters)
        {
            // save parameters
            p = parameters.P; q = parameters.Q; g = parameters.G;

            // encode parameters
            this.parameters = new DssParms(new ASN1.Integer(p), new ASN1.Integer(q), new ASN1.Integer(g));
        }

        /// <summary>
        /// Object identifier under which these DSA keys and parameters are labelled.
        /// </summary>
        public string Oid { get { return "1.2.840.10040.4.1"; } }
        /// <summary>
        /// The factory is its own parameters object, so keys made through it read the same p, q and
        /// g.
        /// </summary>
        public CAPI.IParameters Parameters { get { return this; } }
        public BigInteger P { get { return p; } }
        public BigInteger Q { get { return q; } }
        public BigInteger G { get { return g; } }
        public IEncodable Encodable { get { return parameters; } }

        public BitString EncodePublicKey (CAPI.IPublicKey publicKey)
        {
            // The cast throws InvalidCastException for a key that is not a DSA public key; only y
            // is encoded, since p, q and g travel separately.
            var dsaPublicKey = (IPublicKey)publicKey; return new BitString(new ASN1.Integer(dsaPublicKey.Y).Encoded);
        }
        public OctetString EncodePrivateKey(CAPI.IPrivateKey privateKey)
        {
            // Same cast rule as for public keys; only x is encoded inside the octet string.
            var dsaPrivateKey = (IPrivateKey)privateKey; return new OctetString(new ASN1.Integer(dsaPrivateKey.X).Encoded);
        }

        // key decoding
        public CAPI.IPublicKey DecodePublicKey(BitString encoded)
        {
            // decode key value
            var value = new ASN1.Integer(ASN1.Encodable.Decode(encoded.Value));

            // decode key
            return new PublicKey(this, value.Value);
        }
        /// <summary>
        /// Unlike public-key decoding, the private key also needs the IFactory passed in by the
        /// caller.
        /// </summary>
        public CAPI.IPrivateKey DecodePrivateKey(IFactory factory, OctetString encoded)
        {
            // decode key value
            var value = new ASN1.Integer(ASN1.Encodable.Decode(encoded.Value));

            // decode key
            return new PrivateKey(factory, this, value.Value);
        }

        // private: encodable parameters
        private DssParms   parameters;
        /// <summary>
        /// Both constructors set these from the same values as the parameters field.
        /// </summary>
        private BigInteger p, q, g;
    };
}
