using Aladdin.Math;

namespace Aladdin.ASN1.ANSI.X957
{
	/// <summary>
	/// Параметры DSA по умолчанию: группа X9.42 EphemeralParameters, закодированная как Dss-Parms 
	/// (p, q, g).
	/// </summary>
	public static class EphemeralParameters
	{
		public static readonly DssParms Instance = new DssParms(
			new Integer(X942.EphemeralParameters.P), 
			new Integer(X942.EphemeralParameters.Q), 
			new Integer(X942.EphemeralParameters.G)
		);
	}
}
