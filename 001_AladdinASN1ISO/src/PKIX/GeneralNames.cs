/*
 * Represents a sequence whose elements are each handled through the GeneralName choice factory.
 */
using Aladdin.Logging;

namespace Aladdin.ASN1.ISO.PKIX
{
    /// <summary>
    /// General Name Collection
    /// </summary>
	public class GeneralNames : Sequence
	{
        [DebugAspect]
		public GeneralNames(IEncodable encodable)
			: base(ChoiceCreator<GeneralName>.Factory(), encodable) {}

		/// <summary>
		/// Builds the collection from already-made values, in the given order.
		/// </summary>
		[DebugAspect]
        public GeneralNames(params IEncodable[] values)
			: base(ChoiceCreator<GeneralName>.Factory(), values) {}
	}
}
