/*
 * Describes the Laser applet and hands out its services. GetAppletService builds each service on
 * first request and caches it by requested type; it picks JaCarta 3 variants of the info services
 * when isJacarta3 says so. AvailableServices lists the service types for description, with the
 * same JaCarta 3 choice. SupportedProviders drops one GOST provider for cards whose ATR is in a
 * fixed set. checkEnviroment reports whether the PKCS#11 module can be loaded.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Aladdin.CAPI;
using Aladdin.CAPI.SCard;
using Aladdin.CAPI.SCard.PCSC;
using Aladdin.CAPI.SCard.PKCS11;
using System.Xml.Serialization;
using System.Runtime.InteropServices;
using Aladdin.CAPI.SCard.ApduServices;
using System.Collections;
using System.Diagnostics;
using log4net;
using Microsoft.Win32;
namespace Aladdin.CAPI.SCard.Laser
{
	#region Applet class

	class CAppLaser : JcApplet
	{
		/// <summary>
		/// Services built by GetAppletService, keyed by the requested Type.
		/// </summary>
		Hashtable m_Services;
		CardSenderHolder m_CardSender;
		/// <summary>
		/// One auth service returned for both IAppletAuth and CPkcs11Auth requests, kept apart from
		/// m_Services.
		/// </summary>
		IAppletAuth m_AuthService;

		[return: MarshalAs(UnmanagedType.U1)]
		private bool isIdProtect()
		{
			if (m_ReaderSession == null)
				return false;
			List<string> lstIDP = new List<string>();
			lstIDP.AddRange(new List<string>
				{
					//GOST TK26
					"3BDC18FF8191FE1FC38073C8211366010B0352000538",	//спец карта для 16 ключей с комментариями
					"3B9A968131FE45546963546F6B20312E3006",				//спец карта для 16 ключей
					//GOST TC26
					"3BDA96FF81B1FE451FC3546963546F6B20312E31E4"
				});
			INamedData[] arrATR = new SCardReadATR(null).ReadIdentityData(m_ReaderSession);	//комплект АТР
			for (int i = 0; i < arrATR.Length; ++i)
			{
				string curAtr = arrATR[i].Value().Replace("-", "");
				if (lstIDP.IndexOf(curAtr) >= 0)
					return true;
			}
			return false;
		}

		public CAppLaser(IEnvironment environment, CardSenderHolder cardSender, IReaderSession session) : base(environment, session, JcAppletEnum.modelLaser)
		{
			m_CardSender = cardSender;
			m_Services = new Hashtable();
		}

		public CAppLaser(IEnvironment environment) : //базовый
			base(environment)
		{
			m_Services = new Hashtable();
		}

		public override string DisplayName(CultureInfo culture)
		{
			m_Logger.Debug("Name");
			return m_ConfigTokenApplet.DisplayName;
		}

		public override Type ResponseGenerator
		{
			get
			{
				return typeof(CLaserResponseGenerator);
			}
		}

		/// <summary>
		/// The named provider is removed only for cards matched by isIdProtect, and the result is
		/// cached in m_ProvidersSupported. The check runs while the cache is null or still holds
		/// the provider; once the provider is removed, later calls return the cache as is. For
		/// other cards the field is returned unchanged, and it may be null.
		/// </summary>
		public override string[] SupportedProviders
		{
			get
			{
				const string strProvider = "NortaVio GOST R 34.10-2001 Cryptographic Service Provider";
				if (m_ProvidersSupported == null || Array.IndexOf(m_ProvidersSupported, strProvider) >= 0)
				{
					//читаем идентификаторы ридера
					if (isIdProtect())
					{
						List<string> lstSupProv = new List<string>();
						//вытаскиваем имена только тех провайдеров, которые работают с апплетом
						Guid gidApplet = this.Id;
						// The list comes from the environment for this applet's Id.
						lstSupProv.AddRange(((ITokenEnvironment)m_Environment).GetSupportedProvidersForApplet(gidApplet));
						lstSupProv.Remove(strProvider);
						m_ProvidersSupported = lstSupProv.ToArray();
					}

				}
				return m_ProvidersSupported;
			}
		}
		public override IAppletServiceDescription[] AvailableServices
		{
			get
			{
				m_Logger.Debug("AvailableServices");
				// The JaCarta 3 check chooses which APDU and PKCS#11 info types are listed.
				bool bJC3 = isJacarta3();
				//тут невозможно определить, работаем ли мы в токене MPCOS  - этот метод используется главным образом для профайлов
				// слоты которых еще не понятно, к какому эмулятору привести
				//указываем ветвления по версии апплета как и всегда
				Type[] apiTypes = new Type[]
				{
					typeof(CFileSystem),
					(bJC3) ? (typeof(LaserApduInfo_JC3)) : (typeof(LaserApduInfo)),
					(bJC3) ? (typeof(LaserPkcs11Info_JC3)) : (typeof(LaserPkcs11Info)),
					typeof(AppletFormatLaser),
					typeof(CLaserAuth),
					typeof(CLaserPkcs11Auth),
					typeof(CSlAuthenticatorsService)
				};

				return CAppletServiceCreator.CreateAvailables(apiTypes);
			}
		}
		public override IAppletDescription Description
		{
			get
			{
				return this;
			}
		}

		public override Guid Id
		{
			get
			{
				// Fixed applet GUID; SupportedProviders uses it to ask the environment for this
				// applet's providers.
				Guid gid = new Guid("7F258209-7691-4B2C-A5E9-33CFCAE47023");
				return gid;
			}
		}

		public override FormatParams GetFormatParams()
		{
			m_Logger.Debug("GetFormatParams");
			return new CFormatParamsLaser();
		}

		public override IEnumerable<EnviromentIssue> checkEnviroment()
		{
			m_Logger.Debug("checkEnviroment");
			
			List<EnviromentIssue> result = new List<EnviromentIssue>();
			// Loads the module and disposes it at once, only to see whether loading works. Any
			// exception becomes one PKCS11LoadFailed issue, and an empty list means no issue.
			try
			{
				using (Aladdin.CAPI.PKCS11.Module jacartaModule = new Aladdin.CAPI.PKCS11.Module(AppletFormatLaser.ModuleName))
				{ }
			}
			catch (Exception exc)
			{
				result.Add(new EnviromentIssue(
					EnviromentIssueType.PKCS11LoadFailed,
					string.Format("Failed to load required PKCS11 module, error: {0}", exc.Message)
					));
			}
			return result;
		}


		/// <summary>
		/// Services of the applet on the reader's card, made once each: info and authentication
		/// through PKCS#11, the APDU ones (file system, APDU authentication and info, secure logon)
		/// with the Laser applet id; null for a type the applet has no service of.
		/// </summary>
		public override IAppletService GetAppletService(Type serviceType)
		{
			m_Logger.Debug("GetAppletService");
			// Laser applet id passed to every APDU-based service.
			const ushort appletId = 0x2101;
			// A type already served returns the cached object, so each service is built once per
			// applet object.
			if (m_Services.ContainsKey(serviceType)) return (IAppletService)m_Services[serviceType];

			IAppletService service = null;
			if (typeof(IAppletInfo) == serviceType)
				service = isJacarta3() ? new LaserPkcs11Info_JC3(m_ReaderSession.Reader.Name, Slot) : new LaserPkcs11Info(m_ReaderSession.Reader.Name, Slot);
			else if (typeof(CAppletInfo) == serviceType)
				service = isJacarta3() ? new LaserApduInfo_JC3(this, m_CardSender, appletId) : new LaserApduInfo(this, m_CardSender, appletId);
			else if (typeof(IAppletFS) == serviceType)
				service = new CFileSystem(this, m_CardSender, appletId);
			else if (typeof(IAppletFormat) == serviceType)
				service = new AppletFormatLaser(m_CardSender, m_ReaderSession, m_Environment);
			else if (typeof(ISlAuthenticatorsService) == serviceType)
				service = new CSlAuthenticatorsService(m_CardSender, appletId);
			else if (typeof(CLaserAuth) == serviceType)
				service = new CLaserAuth(m_CardSender, appletId);
			else if (typeof(IAppletAuth) == serviceType || typeof(CPkcs11Auth) == serviceType)
			{
				// The auth service is built on the first request for either type and then shared.
				// m_CardSender is cast to ReaderSession here.
				if (m_AuthService == null) m_AuthService = new CLaserPkcs11Auth((ReaderSession)m_CardSender);
				return m_AuthService;
			}
			// Only non-null services are cached, so a request for an unknown type is checked again
			// on every call and returns null.
			if (service != null) m_Services[serviceType] = service;
			return service;
		}

        public override uint MinOperationAllowebleMemorySpace
        {
            get 
            {
                // Read from the applet's configured limits under this key.
                return m_ConfigTokenApplet.Limits["MinOperationAllowebleMemorySpace"].Value; 
            }
		}


	}
	#endregion
}
