/*
 * A delegate with no arguments that returns CertificateInfo objects.
 */
using MelmeLin.Common.Crypto;

namespace MelmeLin.Common.UI.Certificate
{
	public delegate CertificateInfo[] GetCertificatesDelegate();
}
