/*
 * Represents a public key parameter as an ASN.1 SEQUENCE of an object identifier and a choice
 * value. The shared info table drives both decoding and building from parts, and the accessors
 * read items by position.
 */
using Aladdin.ASN1;

namespace Aladdin.ASN1.STB.Elbezo
{
	////////////////////////////////////////////////////////////////////////////
	// Параметр открытого ключа: SEQUENCE { paramId OBJECT IDENTIFIER, paramValue ParamValue }

	public class PublicKeyParam : Sequence
	{
		// описание полей
		private static readonly Item[] info = new Item[] { 
			new Item(ObjectCreator<ObjectIdentifier>.Factory(), TypeUse.Required), 
			new Item(ChoiceCreator<ParamValue>.Factory(), TypeUse.Required) 
		};

		// конструктор
		public PublicKeyParam(IEncodable encodable) : base(encodable, info) {}

		/// <summary>
		/// Arguments go in info's order, so ParamId reads item 0 and ParamValue reads item 1.
		/// </summary>
		public PublicKeyParam(string paramId, IEncodable paramValue)
			: base(info, new ObjectIdentifier(paramId), paramValue) {}

		// идентификатор параметра
		public ObjectIdentifier ParamId { get { return (ObjectIdentifier)this[0]; } }

		// значение параметра
		public IEncodable ParamValue { get { return this[1]; } }
	}
}
