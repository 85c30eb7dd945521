/*
 * Describes an ASN.1 SEQUENCE of three optional fields under context tags 0 to 2, laid out by one
 * static item table that every instance shares. The base Sequence either decodes an existing
 * encoding against that table or builds the sequence from three values, and the properties read
 * the fields back by position.
 */
using Aladdin.ASN1;
using Aladdin.Logging;

namespace Aladdin.ASN1.ISO.PKIX
{
	// IMPLICIT TAGS

	public class AttributeSubject : Sequence
	{	
		// item info

		[DebugAspect]
		static AttributeSubject()
		{
			info = new Item[]
			{
				new Item(ObjectCreator<IssuerSerial>.Factory(), TypeUse.Optional, Tag.Context(0)), 
				new Item(ObjectCreator<GeneralNames>.Factory(), TypeUse.Optional, Tag.Context(1)), 
				new Item(ObjectCreator<ObjectDigestInfo>.Factory(), TypeUse.Optional, Tag.Context(2))
			};
		}

		/// <summary>
		/// The order of entries fixes the index each property reads, so reordering them breaks the
		/// casts below.
		/// </summary>
		private static readonly Item[] info;

		// constructors

		[DebugAspect]
		public AttributeSubject(IEncodable encodable) : base(encodable, info) {}

		// constructor

		[DebugAspect]
		public AttributeSubject(IssuerSerial baseCertificateID, GeneralNames entityName, ObjectDigestInfo objectDigestInfo) : 
			base(info, baseCertificateID, entityName, objectDigestInfo) {}

		// properties

		public IssuerSerial BaseCertificateID
		{
			get { return (IssuerSerial)this[0]; }
		}

		public GeneralNames EntityName
		{
			get { return (GeneralNames)this[1]; }
		}

		public ObjectDigestInfo ObjectDigestInfo
		{
			get { return (ObjectDigestInfo)this[2]; }
		}
	}
}
