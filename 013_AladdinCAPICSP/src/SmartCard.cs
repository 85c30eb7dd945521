/*
 * Defines smart-card actions that capture their arguments and act on a container in Invoke. One
 * marks the container as default in its SCardStore. Another writes a certificate into a public
 * key's parameter. The create-or-delete action only stores its store and info.
 */
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ISO.PKIX;
using Aladdin.ASN1.ISO.PKCS.PKCS7;
using Aladdin.CAPI;
using Aladdin.CAPI.SCard;

namespace Aladdin.CAPI.CSP
{
	///////////////////////////////////////////////////////////////////////////
	// установить контейнер по умолчанию

	internal class SetDefaultContainerAction
		{
		/// <summary>
		/// container.Info.Store must be an SCardStore and container this namespace's Container, or
		/// the casts throw.
		/// </summary>
		public object Invoke(Aladdin.CAPI.Container container)
			{
			((SCardStore)container.Info.Store).SetDefaultContainer(
				((Container)container).Handle
				);
			return null;
			}
		}

	///////////////////////////////////////////////////////////////////////////
	// установить сертификат

	internal class SetCertificateAction
		{
		private KeyHandle hPublicKey; private byte[] certificate;

		public SetCertificateAction(KeyHandle hPublicKey, byte[] certificate)
			{
			this.hPublicKey = hPublicKey; this.certificate = certificate;
			}
		/// <summary>
		/// The container is ignored; the certificate is written through the stored key handle.
		/// </summary>
		public object Invoke(Aladdin.CAPI.Container container)
			{
			Handle.SetParam(hPublicKey, KP.CERTIFICATE, certificate, 0);
			return null;
			}
		}
	
	///////////////////////////////////////////////////////////////////////////
	// создать или удалить контейнер

	internal class CreateContainerAction
		{
		public CreateContainerAction(SCardStore store, ContainerInfo info)
			{
			this.store = store; this.info = info;
			}
		private SCardStore store;
		private ContainerInfo info;
		};
}
