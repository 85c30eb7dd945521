/*
 * Creates CAppLaser applet objects: a descriptive one for SupportedApplets and a session-bound one
 * from GetSCardApplets, both using the environment given at construction.
 */
using System;
using Aladdin.CAPI.SCard.ApduServices;
using Aladdin.CAPI.SCard.PKCS11;
using log4net;

namespace Aladdin.CAPI.SCard.Laser
{
	/// <summary>
	/// Провайдер апплета Laser: апплет есть на смарт-карте считывателя, если модуль jcPKCS11
	/// находит для него слот модели JaCarta Laser.
	/// </summary>
	public class CLaserAppProvider : IAppletProvider
	{
		private log4net.ILog m_Logger = LogManager.GetLogger("ServicesLogging");
		private IEnvironment m_Environment;

		public CLaserAppProvider(IEnvironment environment)
		{
			m_Environment = environment;
		}

		public virtual LockRequierdEnum LockRequired
		{
			// Callers are told to lock the reader while this provider works with it.
			get { return LockRequierdEnum.needLock; }
		}

		public virtual IAppletDescription[] SupportedApplets
		{
			get { return new IAppletDescription[] { new CAppLaser(m_Environment) }; }
		}

		public virtual IApplet[] GetSCardApplets(IReaderSession readerSession)
		{
			m_Logger.Info("GetSCardApplets");
			// The module is disposed as soon as the slot check ends, before the applet is built.
			using (JcModule module = new JcModule())
			{
				// When no slot matches, the result is an empty array rather than null.
				if (!module.SlotExists(readerSession.Reader.Name, JcAppletEnum.modelLaser)) return new IApplet[0];
			}
			return new IApplet[] { new CAppLaser(m_Environment, new CardSenderHolder(readerSession), readerSession) };
		}
	}
}
