using System;
using Aladdin.Logging;

namespace Aladdin.ASN1.ISO.PKCS
{
	/*==========================================================
	 *
	 * 		ContentInfo ::= SEQUENCE {
	 *			contentType	ContentType,
	 *			content		[0] EXPLICIT ANY DEFINED BY contentType
	 *	}
	 *
	 ----------------------------------------------------------*/

	public class ContentInfo : Sequence
	{
		/// <summary>
		/// The item order must match the ASN.1 definition: index 0 is the content type and index 1
		/// the explicitly tagged [0] content, which the accessors below rely on.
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
		public ContentInfo(IEncodable encodable) : base(encodable, info)
		{
		}

		/// <summary>
		/// The content type is given as a dotted string and wrapped in an ObjectIdentifier before
		/// the content.
		/// </summary>
		[DebugAspect]
		public ContentInfo(string contentType, IEncodable content)
			: base(info, new IEncodable[] { new ObjectIdentifier(contentType), content })
		{ }

		/**
		 *	Access to Content Type.
		 **/

		public ObjectIdentifier ContentType
		{
			get { return (ObjectIdentifier)this[0]; }
		}

		public IEncodable Inner
		{
			// Returns the element under the [0] explicit tag, whose type is chosen by ContentType.
			get { return this[1]; }
		}
	}
}
