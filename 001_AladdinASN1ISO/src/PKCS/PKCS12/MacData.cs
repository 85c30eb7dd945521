using Aladdin.Logging;

namespace Aladdin.ASN1.ISO.PKCS.PKCS12
{
	/************************************************
	 *
	 * MacData ::= SEQUENCE {
	 *		mac 		DigestInfo,
	 *		macSalt		OCTET STRING,
	 *		iterations	INTEGER DEFAULT 1 
	 *	    --Note: The default is for historical reasons only
	 *	 }
	 *
	 ***********************************************/

	public class MacData : Sequence
	{
		/// <summary>
		/// Iterations is optional with a default of Integer(1), so the third element still reads as
		/// 1 when the encoding leaves it out.
		/// </summary>
		private static readonly Item[] info = new Item[] {
            new Item(ObjectCreator<DigestInfo>.Factory(), TypeUse.Value, Tag.Any),
            new Item(ObjectCreator<OctetString>.Factory(), TypeUse.Value, Tag.Any),
			new Item(ObjectCreator<Integer>.Factory(), TypeUse.Optional, Tag.Any, new Integer(1))
		};
		
		/**
		 * Constructor just passes items to Encodable.
		 *
		 * @param encodable the encodable.
		 **/
		public MacData(IEncodable encodable) : base(encodable, info)
		{
		}
		
		/**
		 * Constructor from MD, MD_Salt, and iterations
		 *
		 * @param mac		the digest info of the MAC
		 * @param macSalt	the salt.
		 * @param iterations	the number of iterations
		 **/
		[DebugAspect]
		public MacData(DigestInfo mac, OctetString macSalt, Integer iterations)
			: base(info, new IEncodable[] { mac, macSalt, iterations })
		{
		}

		/// <summary>
		/// The casts in these accessors hold because each item is built by the factory for that
		/// type.
		/// </summary>
		public DigestInfo Mac
		{
			get { return (DigestInfo)this[0]; }
		}

		public OctetString MacSalt
		{
			get { return (OctetString)this[1]; }
		}

		public Integer Iterations
		{
			// This yields the default of 1 when the field is absent from the encoding.
			get { return (Integer)this[2]; }
		}
	}
}
