/*
 * Defines an ASN.1 CHOICE with nine alternatives, each marked by its own context tag from 0
 * through 8, taken from a static table shared by all instances. The base Choice is built from that
 * table alone, and no value or accessor is given here.
 */
using Aladdin.Logging;

namespace Aladdin.ASN1.ISO.PKIX
{
	// EXPLICIT TAGS

	public class GeneralName : Choice
	{	
		// item info

		[DebugAspect]
		static GeneralName()
		{
			info = new Item[]
			{
				new Item(ImplicitCreator.Factory, TypeUse.Required, Tag.Context(0)),
				new Item(ObjectCreator<IA5String>.Factory(), TypeUse.Required, Tag.Context(1)),
				new Item(ObjectCreator< IA5String>.Factory(), TypeUse.Required, Tag.Context(2)), 
				new Item(ObjectCreator<X400.OrAddress>.Factory(), TypeUse.Required, Tag.Context(3)), 
				new Item(ObjectCreator<DirectoryName>.Factory(), TypeUse.Required, Tag.Context(4)), 
				new Item(ObjectCreator<EDIPartyName>.Factory(), TypeUse.Required, Tag.Context(5)), 
				new Item(ObjectCreator<IA5String>.Factory(), TypeUse.Required, Tag.Context(6)),
				new Item(ObjectCreator< OctetString>.Factory(), TypeUse.Required, Tag.Context(7)), 
				new Item(ObjectCreator<ObjectIdentifier>.Factory(), TypeUse.Required, Tag.Context(8)),
			};
		}

		private static readonly Item[] info;

		// constructor

		[DebugAspect]
		public GeneralName() : base(info) {}
	}
}
