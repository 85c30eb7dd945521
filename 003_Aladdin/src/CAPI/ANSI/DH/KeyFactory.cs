/*
 * Holds Diffie-Hellman domain parameters p, q and g both as an ANSI X9.42 DomainParameters
 * structure and as plain integers, and serves as its own IParameters. It encodes public and
 * private keys as DER INTEGERs inside a BIT STRING or an OCTET STRING, and decodes them back into
 * key objects bound to this factory. KeyPairGenerator reads p, q and g through the factory to draw
 * a secret x between 1 and q−1 and computes y = g^x mod p.
 */
using PostSharp.Aspects;
using Aladdin.Logging;
using Aladdin.Math;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;

namespace Aladdin.CAPI.ANSI.DH
{
	///////////////////////////////////////////////////////////////////////////
	// Фабрика ключей ДХ стандарта ANSI ASN.1
	///////////////////////////////////////////////////////////////////////////
	public class KeyFactory : IKeyFactory, IParameters
	{
		// параметры
		private ASN1.ANSI.X942.DomainParameters parameters; 

		// параметры
		private BigInteger p; 
		/// <summary>
		/// The second constructor passes p, g, q to DomainParameters in that order, which matches
		/// the X9.42 sequence; the optional j and validation fields are left null.
		/// </summary>
		private BigInteger q; 
		/// <summary>
		/// Base of the public values; raised to x for public keys and used by no other code here.
		/// </summary>
		private BigInteger g; 

        // конструктор
        [PublicAspect] public KeyFactory(IEncodable encodable)
        {
            // раскодировать параметры
            parameters = new ASN1.ANSI.X942.DomainParameters(encodable); 

            // получить параметры
            p = parameters.P.Value; q = parameters.Q.Value; g = parameters.G.Value;
        }

        // конструктор
        [PublicAspect] public KeyFactory(IParameters parameters)
        {
            // получить параметры
            p = parameters.P; q = parameters.Q; g = parameters.G;

            // установить параметры
            this.parameters = new ASN1.ANSI.X942.DomainParameters(
                new Integer(p), new Integer(g), new Integer(q), null, null
            );
        }

        // алгоритм
		public string Oid { get { return "1.2.840.10046.2.1"; } }

        // параметры
		public CAPI.IParameters Parameters { get { return this; } } 

        // модуль p
		public BigInteger P { get { return p; } }

        // порядок q
		public BigInteger Q { get { return q; } }

        // генератор g
		public BigInteger G { get { return g; } }

        // алгоритм DER-кодирования
        public IEncodable Encodable
		{
			// When built from IParameters this is the rebuilt structure without j or validation
			// data; when built from an encoding it is the decoded structure as given.
			get { return parameters; }
		}

        // закодировать открытый ключ
        [PublicAspect] public BitString EncodePublicKey(
            CAPI.IPublicKey publicKey)
        {
            // Throws InvalidCastException for a key of another type; the INTEGER's DER bytes
            // become the BIT STRING contents, and DecodePublicKey reverses this by decoding those
            // contents as an INTEGER.
            IPublicKey key = (IPublicKey)publicKey;

            // закодировать ключ
            return new BitString(new Integer(key.Y).Encoded); 
        }

        // закодировать секретный ключ
        [PublicAspect] public OctetString EncodePrivateKey(
            CAPI.IPrivateKey privateKey)
        {
            // DecodePrivateKey reverses this encoding; unlike a public key, the resulting private
            // key also carries the IFactory it was created with.
            IPrivateKey key = (IPrivateKey)privateKey;

            // закодировать ключ
            return new OctetString(new Integer(key.X).Encoded); 
        }

        // раскодировать открытый ключ
        [PublicAspect] public CAPI.IPublicKey DecodePublicKey(BitString encoded)
        {
            // раскодировать открытый ключ
            Integer y = new Integer(ASN1.Encodable.Decode(encoded.Value));

            // сформировать ключ
            return new PublicKey(this, y.Value);
        }

        // раскодировать секретный ключ
        [PublicAspect] public CAPI.IPrivateKey DecodePrivateKey(
            IFactory factory, OctetString encoded)
        {
            // раскодировать секретный ключ
            Integer x = new Integer(ASN1.Encodable.Decode(encoded.Value));

            // сформировать ключ
            return new PrivateKey(factory, this, x.Value);
        }
	};

	///////////////////////////////////////////////////////////////////////////
	// Генератор ключевой пары
	///////////////////////////////////////////////////////////////////////////
	public class KeyPairGenerator : SoftwareKeyPairGenerator
	{
		// конструктор
		[PublicAspect]
		public KeyPairGenerator(IRand rand, IFactory factory, IKeyFactory keyFactory)
			: base(rand, factory, keyFactory) {}

		// сгенерировать ключевую пару: 0 < x < q, y = g^x mod p
		public override void Generate(KeyUsage keyUsage, 
			out CAPI.IPublicKey publicKey, out CAPI.IPrivateKey privateKey)
		{
			// получить параметры
			IParameters parameters = (IParameters)KeyFactory.Parameters;

			// сгенерировать секретный параметр
			BigInteger x = CAPI.Rand.Generate(Rand, BigInteger.One, parameters.Q.Subtract(BigInteger.One));

			// сформировать ключи
			publicKey  = new PublicKey(KeyFactory, parameters.G.ModPow(x, parameters.P));
			// Toy trace with p=23, q=11 and g=2: x=6 gives y = 2^6 mod 23 = 64 mod 23 = 18.
			privateKey = new PrivateKey(Factory, KeyFactory, x);
		}
	};
};
