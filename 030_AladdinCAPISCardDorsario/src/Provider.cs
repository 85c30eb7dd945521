/*
 * Exposes the DORSARIO applet to the card framework. SupportedApplets builds one new description
 * on every read. GetSCardApplets loads the PKCS#11 module and finds the slot for the session's
 * reader. It returns an applet bound to that slot only when the token there is identified as the
 * pki type.
 */
using Aladdin.CAPI.PKCS11;
using Aladdin.CAPI.SCard.PKCS11.DORSARIO;
using log4net;
using System;
using System.Collections.Generic;
using Aladdin.Logging;

namespace Aladdin.CAPI.SCard.Dorsario
{
	/// <summary>
	/// Publishes one applet description and reports the applet only for a reader whose token the
	/// PKCS#11 module identifies as DORSARIO.
	/// </summary>
	public class Provider : IAppletProvider
	{
		[DebugAspect]
		public Provider(IEnvironment environment)
		{
			m_Environment = environment;
		}
		#region Implementation of IAppletProvider

		public LockRequierdEnum LockRequired
		{
			[DebugAspect]
			get
			{			
				return LockRequierdEnum.needLock;
			}
		}

		[DebugAspect]
		public virtual IAppletDescription[] SupportedApplets
		{
			get { return new IAppletDescription[] { new Applet(m_Environment) }; }
		}

        [DebugAspect]
		public virtual IApplet[] GetSCardApplets(IReaderSession readerSession)
		{
			var lstApplet = new List<IApplet>();

			try
			{
				var dorsarioModule = new DorsarioModule("isbc_pkcs11_main.dll");
				//Ищем слот
				UInt32 slotId = dorsarioModule.FindReaderSlot(readerSession.Reader.Name);
				DorsarioAppletEnum appletType = dorsarioModule.IdentifyAppletType(slotId);
				// A non-pki type gives an empty array.
				if (appletType == DorsarioAppletEnum.pki) {
					lstApplet.Add(new Applet(m_Environment, readerSession, slotId));
				}
			}
			catch (ObjectNotFoundException)
			{
				m_Logger.Debug("DORSARIO applet was not found");
				//аплеты не обнаружены - это штатная ситуация
			}
			catch (Exception ex)
			{
				m_Logger.Warn("DORSARIO applet query failed", ex);
			}
			
			return lstApplet.ToArray();
		}

		#endregion
		
		#region Data

	    protected readonly log4net.ILog
	        m_Logger = LogManager.GetLogger("ServicesLogging");

	    protected readonly IEnvironment m_Environment;
		#endregion
	}
}
