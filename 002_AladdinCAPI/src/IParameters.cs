using Aladdin.ASN1;
using Aladdin.ASN1.ISO;

namespace Aladdin.CAPI
{
/// <summary>
/// Implementations expose their parameters only through this encodable form.
/// </summary>
public interface IParameters
{
	// Кодирование в виде:
	// Parameters ::= ENCODABLE
	IEncodable Encodable {get;}
}
}
