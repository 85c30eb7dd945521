using System;
using Aladdin.Logging;

namespace Aladdin.ASN1.ISO.PKCS.PKCS12.BT
{
	/*==========================================================
	 *
	 * 		CrlBag ::= SEQUENCE {
	 *			crlId		BAG-TYPE.&id ({CrlTypes}),
	 *			crlValue	[0] EXPLICIT BAG-TYPE.&Type ({CrlTypes}{@crlId})
	 *	}
	 *
	 ----------------------------------------------------------*/

	public class CRLBag : Sequence
	{
        /// <summary>
        /// The layout mirrors CertBag: an identifier first, then the value under explicit tag [0].
        /// </summary>
		private static readonly Item[] info = new Item[] {
			new Item(ObjectCreator<ObjectIdentifier>.Factory(), TypeUse.Value, Tag.Any),
			new Item(ImplicitCreator.Factory, TypeUse.Explicit, Tag.Context(0)) 
		};
		
		/**
		 * Constructor just passes items to Encodable.
		 *
		 * @param encodable the encodable.
		 **/
		public CRLBag(IEncodable encodable) : base(encodable, info)
		{
		}


		[DebugAspect]
		public CRLBag(string crlId, IEncodable crltValue)
			: base(info, new IEncodable[] { new ObjectIdentifier(crlId), crltValue })
		{ }

		/**
		 *	Access to CRL Type.
		 **/

		public ObjectIdentifier CrlId
		{
			// Index 0 is always built by the ObjectIdentifier factory, so the cast holds.
			get { return (ObjectIdentifier)this[0]; }
		}

		/// <summary>
		/// Interpret this value according to CrlId.
		/// </summary>
		public IEncodable CrltValue
		{
			get { return this[1]; }
		}
	}
}
