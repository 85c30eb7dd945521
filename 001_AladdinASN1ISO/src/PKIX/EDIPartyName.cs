/*
 * Models a two-field ASN.1 SEQUENCE: an optional field under context tag 0 and a required one
 * under tag 1, both made by the DirectoryString choice factory. Instances come from decoding an
 * encoding or from two values, and the properties read the fields by position.
 */
using Aladdin.ASN1;
using Aladdin.Logging;

namespace Aladdin.ASN1.ISO.PKIX
{
	// IMPLICIT TAGS

	public class EDIPartyName : Sequence	
	{	
		// item info

		[DebugAspect]
		static EDIPartyName()
		{
			info = new Item[]
			{
				new Item(ChoiceCreator<DirectoryString>.Factory(), TypeUse.Optional, Tag.Context(0)), 
				new Item(ChoiceCreator<DirectoryString>.Factory(), TypeUse.Required, Tag.Context(1))
			};
		}

		private static readonly Item[] info;

		// constructors

		[DebugAspect]
		public EDIPartyName(IEncodable encodable) : base(encodable, info) {}

		// constructor

		[DebugAspect]
		public EDIPartyName(OctetString nameAssigner, OctetString partyName) : base(info, nameAssigner, partyName) {}

		// properties

		public OctetString NameAssigner
		{
			get { return (OctetString)this[0]; }
		}

		public OctetString PartyName
		{
			get { return (OctetString)this[1]; }
		}
	}
}
