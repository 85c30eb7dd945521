using System;
using Aladdin.Logging;

namespace Aladdin.ASN1.ISO.PKCS.PKCS12.BT
{
	/*==========================================================
	 *
	 * 		CertBag ::= SEQUENCE {
	 *			certId		BAG-TYPE.&id ({CertTypes}),
	 *			certValue	[0] EXPLICIT BAG-TYPE.&Type ({CertTypes}{@certId})
	 *	}
	 *
	 ----------------------------------------------------------*/

	public class CertBag : Sequence
    {
        // The Value is an implicit assignment of the sequence and is explicitly tagged as zero.
        private static readonly Item[] info = new Item[] {
        new Item(ObjectCreator<ObjectIdentifier>.Factory(), TypeUse.Value, Tag.Any),
        new Item(ImplicitCreator.Factory, TypeUse.Explicit, Tag.Context(0))
        };

        

		/**
		 * Constructor just passes items to Encodable.
		 *
		 * @param encodable the encodable.
		 **/
		public CertBag(IEncodable encodable) : base(encodable, info)
		{
		}


        /// <summary>
        /// The certId string is wrapped in an ObjectIdentifier; certValue is stored as given and
        /// encoded under explicit tag [0].
        /// </summary>
        [DebugAspect]
        public CertBag(string certId, IEncodable certValue)
            : base(info, new IEncodable[]{new ObjectIdentifier(certId), certValue})
        { }

		/**
		 *	Access to Certificate Type.
		 **/

		public ObjectIdentifier CertId
		{
			// The cast holds because the first item is always created by the ObjectIdentifier
			// factory.
			get { return (ObjectIdentifier)this[0]; }
		}

		public IEncodable CertValue
		{
			// The concrete type of the value depends on CertId, so it is returned as a plain
			// IEncodable.
			get { return this[1]; }
		}
	}
}
