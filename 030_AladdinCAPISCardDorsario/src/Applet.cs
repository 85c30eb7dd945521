#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using Aladdin.CAPI.SCard.PKCS11;
using Aladdin.CAPI.SCard.PKCS11.DORSARIO;
using Aladdin.CAPI.SCard.PCSC;
using Aladdin.Logging;
using Aladdin.CAPI.SCard.Localization;
using log4net;

#endregion Using Directives

namespace Aladdin.CAPI.SCard.Dorsario
{
	/// <summary>
	/// Dorsario applet implementation
	/// </summary>
	public class Applet : IApplet, IAppletDescription
	{
		protected readonly log4net.ILog m_Logger = LogManager.GetLogger("ServicesLogging");

		#region Private Fields

		private readonly Aladdin.CAPI.Environment.ConfigTokenApplet m_ConfigTokenApplet;
		private readonly IEnvironment m_Environment;
		private IAppletAuth m_AuthService;
		private readonly IReaderSession m_ReaderSession;
		private string[] m_ProvidersSupported = new string[0];
		/// <summary>
		/// Stays uint.MaxValue when the environment-only constructor is used.
		/// </summary>
		private readonly uint m_Slot = uint.MaxValue;

		protected uint Slot
		{
			[DebugAspect]
			get
			{
				return this.m_Slot;
			}
		}

		#endregion Private Fields
		/// <summary>
		/// Initializes a new instance of <see cref="Applet"/> class.
		/// </summary>
		/// <param name="environment">environment</param>
		[DebugAspect]
		public Applet(IEnvironment environment)
		{
			// Сохраняем входные параметры
			m_Environment = environment;

			// Инициализируем свойства объекта
			m_ProvidersSupported = ((ITokenEnvironment)environment).GetSupportedProvidersForApplet(Id);
			// Both constructors read config through ITokenEnvironment, so the environment passed
			// in must implement it or the cast throws.
			m_ConfigTokenApplet = ((ITokenEnvironment)environment).GetAppletConfig(Id);
		}

		/// <summary>
		/// Initializes a new instance of <see cref="Applet"/> class.
		/// </summary>
		/// <param name="readerSession">PCSC reader session</param>
		[DebugAspect]
		public Applet(IEnvironment environment, IReaderSession readerSession, uint slot)
		{
			// Сохраняем входные параметры
			m_Environment = environment;
			m_ReaderSession = readerSession;

			// Инициализируем свойства объекта
			m_ProvidersSupported = ((ITokenEnvironment)environment).GetSupportedProvidersForApplet(Id);
			m_ConfigTokenApplet = ((ITokenEnvironment)environment).GetAppletConfig(Id);
			m_Slot = slot;
		}

		#region IApplet Members

		/// <summary>
		/// Returns the description of this <see cref="IApplet"/>.
		/// </summary>
		public IAppletDescription Description
		{
			[DebugAspect]
			get
			{
				return this;
			}
		}

		#endregion IApplet Members

		#region IAppletDescription Members

		/// <summary>
		/// Returns the unique identifier of this <see cref="IAppletDescription"/>.
		/// </summary>
		public virtual Guid Id
		{
			[DebugAspect]
			get
			{
				// The GUID is fixed per applet kind; both constructors pass it to the environment
				// to look up supported providers and applet config, so changing it detaches this
				// applet from its configuration.
				return Guid.Parse("60CE6BFD-A1C9-4E34-9371-685829032FEF");
			}
		}

		/// <summary>
		/// Returns the display name of this <see cref="IAppletDescription"/> depending on the specified <paramref name="culture"/>.
		/// </summary>
		/// <param name="culture">culture object</param>
		/// <returns>a string containing the display name of the <see cref="IAppletDescription"/></returns>
		[DebugAspect]
		public string DisplayName(CultureInfo culture)
		{
			return m_ConfigTokenApplet.DisplayName;
		}

		/// <summary>
		/// Получить формат параметры апплета.
		/// </summary>
		/// <returns>возвращает объект <see cref="FormatParams"/></returns>
		[DebugAspect]
		public FormatParams GetFormatParams()
		{
			return new DorsarioFormatParams();
		}

		[DebugAspect]
		public IEnumerable<EnviromentIssue> checkEnviroment()
		{
			var issues = new List<EnviromentIssue>();
			try
			{
				// The module is created only to prove the driver loads; any exception becomes a
				// single Fatal issue instead of propagating.
				var module = new DorsarioModule(@"isbc_pkcs11_main.dll");
			}
			catch (Exception ex)
			{
				issues.Add(new EnviromentIssue(EnviromentIssueType.PKCS11LoadFailed, String.Format("Failed to load required PKCS11 module, error: {0}", ex.Message)));
			}

			return issues;
		}

		/// <summary>
		/// Returns available for this <see cref="IAppletDescription"/> services.
		/// </summary>
		public IAppletServiceDescription[] AvailableServices
		{
			[DebugAspect]
			get
			{
				// Services are offered only when the driver check reports no issues; any issue
				// yields an empty array rather than a partial set.
				if (checkEnviroment().Count() == 0)
				{
					return CAppletServiceCreator.CreateAvailables(typeof(InfoService), typeof(AuthService), typeof(FormatService));
				}
				else
				{
					return new IAppletServiceDescription[0];
				}
			}
		}

		/// <summary>
		/// Creates an <see cref="IAppletService"/> object of the corresponding specified <paramref name="serviceType"/>.
		/// </summary>
		/// <param name="serviceType">type of <see cref="IAppletService"/></param>
		/// <returns><see cref="IAppletService"/> object; null, if no service of the corresponding to specified type is defined</returns>
		[DebugAspect]
		public IAppletService GetAppletService(Type serviceType)
		{
			IAppletService result;

			// Если требуется информация об апплете
			if (typeof(IAppletInfo) == serviceType)
			{
				m_Logger.Info(@"IAppletInfo requested");
				// The info service receives whatever auth service exists at this moment, which is
				// null until an IAppletAuth or CPkcs11Auth request has been made on this instance.
				return new InfoService(m_ReaderSession.Reader.Name, m_AuthService, Slot);
			}

			// Если требуется сервис аутентификации
			if (typeof(IAppletAuth) == serviceType || typeof(CPkcs11Auth) == serviceType)
			{
				m_Logger.Info(@"CPkcs11Auth requested");
				// The auth service needs the concrete ReaderSession type, so other IReaderSession
				// implementations are rejected with an ArgumentException.
				var readerSession = m_ReaderSession as ReaderSession;

				if (readerSession == null)
				{
					throw new ArgumentException(CommonMessage.E_READER_SESSION_IS_NOT_DEFINED);
				}

				// The auth service is created once and reused, so later info services and auth
				// requests share the same instance.
				if (m_AuthService == null)
				{
					m_AuthService = new AuthService(readerSession);
				}

				result = m_AuthService;

				return result;
			}

			// Если требуется сервис форматирования
			if (typeof(IAppletFormat) == serviceType)
			{
				return new FormatService(m_ReaderSession, m_Environment);
			}

			// Сервис не поддерживается, вернуть пустое значение
			return null;
		}

		/// <summary>
		/// Минимально-доступный объем памяти для выполнения операций над котейнерами.
		/// </summary>
		[DebugAspect]
		public virtual uint MinOperationAllowebleMemorySpace
		{
			// Throws if the applet config has no limit under this key.
			get { return m_ConfigTokenApplet.Limits[@"MinOperationAllowebleMemorySpace"].Value; }
		}

		/// <summary>
		/// Возвращает класс с описанием генератора ответов.
		/// </summary>
		[DebugAspect]
		public Type ResponseGenerator
		{
			get
			{
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Available providers
		/// </summary>
		[DebugAspect]
		public IProvider[] AvailableProviders
		{
			get
			{
				const IProvider[] availableProviders = null;
				return availableProviders;
			}
		}

		/// <summary>
		/// Список поддерживаемых провайдеров
		/// </summary>
		[DebugAspect]
		public string[] SupportedProviders
		{
			get
			{
				return m_ProvidersSupported;
			}
		}

		#endregion IAppletDescription Members
	}
}
