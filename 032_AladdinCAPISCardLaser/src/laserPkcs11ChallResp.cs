/*
 * Challenge-response protocol for the Laser applet over PKCS#11. The constructor plugs
 * ReceiveChallenge and ApplyResponse into the base protocol's collect and apply steps. Both steps
 * work through a shared list of named entries: the challenge and the generator type go in, and a
 * hex "response" entry is expected back.
 */
using System.Collections.Generic;
using Aladdin.CAPI;
using Aladdin.CAPI.SCard.PCSC;
using Aladdin.CAPI.SCard.PKCS11;
using Aladdin.CAPI.SCard.ApduServices;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using Aladdin.CAPI.PKCS11;
using log4net;
namespace Aladdin.CAPI.SCard.Laser
{
	class LaserPkcs11ChallResp : JcChallRespProtocol
	{
		protected override IGenerateResponse GetResponseGenerator(List<INamedData> paramResp)
		{
			return new CLaserResponseGenerator(paramResp);
		}

		protected void ReceiveChallenge(List<INamedData> exchangeData)
		{
			// The challenge comes from the card in the slot of this applet type, found by reader
			// name, and is stored hex encoded.
			byte[] challenge = m_Module.Laser.GetChallenge(m_Module.FindModelSlot(this.m_ReaderSession.Reader.Name, m_JcAppletType));
			CIdentityData identity = new CIdentityData("challenge", new SoapHexBinary(challenge).ToString());
			exchangeData.Add(identity);

			// An assembly-qualified name, so a consumer of the list can create
			// CLaserResponseGenerator by type.
			CIdentityData respTypeId = new CIdentityData("responseTypeName",
				typeof(CLaserResponseGenerator).AssemblyQualifiedName);
			exchangeData.Add(respTypeId);
		}

		protected void ApplyResponse(List<INamedData> exchangeData)
		{
			byte[] response = SoapHexBinary.Parse(
				exchangeData.Find(new CIdentityFind("response").CheckName).Value()).Value;

			// Authenticates on the PKCS#11 session held by the session service.
			m_Module.ChallRespAuth(response, m_SessionService.Pkcs11Session);
		}

		public LaserPkcs11ChallResp(IReaderSession readerSession, AppSessionService sessionService)
			: base(readerSession, JcAppletEnum.modelLaser, sessionService)
		{
			m_CollectChallenge = ReceiveChallenge;
			m_ApplyResponse = ApplyResponse;
		}
	}
}
