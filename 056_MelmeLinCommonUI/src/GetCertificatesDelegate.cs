/*
 * A delegate with no arguments that returns ICertificate objects.
 */
using MelmeLin.Common.Crypto;

namespace MelmeLin.Common.UI
{
	public delegate ICertificate[] GetCertificatesDelegate();
}
