/*
 * Models a two-element ASN.1 sequence whose items are both required Time choices, and exposes the
 * first as NotBefore and the second as NotAfter by position.
 */
using Aladdin.ASN1;
using Aladdin.Logging;
using PostSharp.Aspects;
namespace Aladdin.ASN1.ISO.PKIX
{
// The ASN.1 validity type...
public class Validity : Sequence
{
	// The item information...
	static readonly Item[] info = new Item[] {
		new Item(ChoiceCreator<Time>.Factory(), TypeUse.Required),
		new Item(ChoiceCreator<Time>.Factory(), TypeUse.Required)
	};

    /// <summary>
    /// Hands the encodable and the shared two-item table to the Sequence base.
    /// </summary>
    [DebugAspect(Severity = Severity.DumpAll)]
    public Validity(IEncodable encodable) : base(encodable, info)
    {}

	// Public properties...
	public VisibleString NotBefore { get { return (VisibleString)this[0]; } }
	/// <summary>
	/// Index 1 is the second entry in info, so reordering that table would swap the two properties.
	/// </summary>
	public VisibleString NotAfter  { get { return (VisibleString)this[1]; } }
}
}
