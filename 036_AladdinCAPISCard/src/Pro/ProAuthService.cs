/*
 * Provides localized messages and two asynchronous applet formatters for Pro cards, plus the
 * default parameter set used to format them. Localizator reads strings from an embedded resource
 * table. AppletFormatPro and AppletFormatPro2 differ only in the extension function-list pointer
 * type and in logging. Each one hands its parameters, progress callback, session and the caller's
 * UI culture to a FormatFunctor and runs its DoFormat on a new thread. Errors go through
 * ReportError, which either reports to the callback or throws. CFormatParamsPRO supplies the named
 * settings with defaults and limits that a format run receives.
 */
using System;
using System.Text;
using System.Threading;
using System.Globalization;
using Aladdin.CAPI.SCard.ApduServices;
using Aladdin.CAPI;
using Aladdin.CAPI.SCard.PKCS11;
using Aladdin.CAPI.PKCS11;
using log4net;

namespace Aladdin.CAPI.SCard.Pro
{
	/// <summary>
	/// Static lookup of message strings by key, used for exception texts such as
	/// E_METHOD_NOT_IMPLEMENTED and E_CHALL_RESP.
	/// </summary>
	internal class Localizator
	{
		private static System.Resources.ResourceManager m_ResourceManager;

		static Localizator()
		{
			// The resource base name must match the embedded resource in this type's assembly;
			// ResourceManager resolves the culture from the current UI culture at lookup time.
			m_ResourceManager = new System.Resources.ResourceManager("Aladdin.CAPI.SCard.Pro.Message", typeof(Localizator).Assembly);
		}

		public static String GetString(String strName)
		{
			// ResourceManager.GetString returns null when the key has no entry.
			return m_ResourceManager.GetString(strName);
		}
	}


	internal partial class AppletFormatPro : IAppletFormat, IAppletServiceDescription
	{
#region private data
		private log4net.ILog _log;

		private Module m_module;
		private IReaderSession m_session;
		private CardSenderHolder m_SCard;
		private unsafe CK_FUNCTION_LIST* g_pFunctionList;
		private unsafe tag_ETCK_FUNCTION_LIST_EX* g_pFunctionListEx;
		/// <summary>
		/// With a callback, the error is reported as (null, false, message) and the method returns,
		/// so the caller must stop on its own. Without a callback, it throws instead. Either way,
		/// the message is logged first.
		/// </summary>
		private void ReportError(ProgressCallback formatStatus, String message)
		{
			_log.Error(message);
			if (null != formatStatus)
				formatStatus(null, false, message);
			else
				throw new System.Exception(message);
		}
#endregion
#region constructor
		/// <summary>
		/// Both native function-list pointers start null in the constructor; the module, card
		/// sender and session are only stored here.
		/// </summary>
		public unsafe AppletFormatPro(Module pkcs11Module, CardSenderHolder scard, IReaderSession session)
		{
			m_module = pkcs11Module;
			m_session = session;
			m_SCard = scard;
			_log = LogManager.GetLogger("ServicesLogging");
			g_pFunctionList = null;
			g_pFunctionListEx = null;
		}

#endregion
#region IAppletFormat Members

		/// <summary>
		/// Returns the thread already started, so the caller can Join it or poll it; results and
		/// errors reach the caller only through formatStatus.
		/// </summary>
		public virtual Thread ExecuteAsync(FormatParams formatParams, ProgressCallback formatStatus)
		{
			_log.Info("ExecuteAsync");
			// The caller's CurrentUICulture is captured here and passed along so the worker thread
			// can produce messages in the same language as the calling thread.
			FormatFunctor threadFunctor = new FormatFunctor(this, formatParams, formatStatus, m_session, Thread.CurrentThread.CurrentUICulture);

			Thread th = new Thread(threadFunctor.DoFormat);
			th.Start();
			return th;
		}
#endregion
#region IAppletServiceDescription Members

		public virtual IAppletServiceDescription Description
		{
			get
			{
				_log.Info("Description");
				return this;
			}
		}
#endregion
#region IAppletService Members

		/// <summary>
		/// Selection is not offered through this service; every call throws with a localized
		/// message.
		/// </summary>
		public virtual void Select()
		{
			_log.Info("Select");
			throw new Exception(Localizator.GetString("E_METHOD_NOT_IMPLEMENTED"));
		}

#endregion
#region IAppletServiceDescription Members

		public virtual String DisplayName(CultureInfo culture)
		{
			return "init applet";
		}
#endregion
#region IService<IService> Members

		/// <summary>
		/// The service registers itself under IAppletFormat, not under its own concrete type.
		/// </summary>
		public virtual Type ServiceType
		{
			get { return typeof(IAppletFormat); }
		}

#endregion
	}

	internal partial class AppletFormatPro2 : IAppletFormat, IAppletServiceDescription
	{
#region private data
		private log4net.ILog _log;

		private Module m_module;
		private IReaderSession m_session;
		private CardSenderHolder m_SCard;
		private unsafe CK_FUNCTION_LIST* g_pFunctionList;
		/// <summary>
		/// Unlike AppletFormatPro, the extension list here is typed JC_FUNCTION_LIST; the standard
		/// CK_FUNCTION_LIST pointer is the same.
		/// </summary>
		private unsafe JC_FUNCTION_LIST* g_pFunctionListEx;
		private void ReportError(ProgressCallback formatStatus, String message)
		{
			_log.Error(message);
			if (null != formatStatus)
				formatStatus(null, false, message);
			else
				throw new System.Exception(message);
		}
#endregion
#region constructor
		public unsafe AppletFormatPro2(Module pkcs11Module, CardSenderHolder scard, IReaderSession session)
		{
			m_module = pkcs11Module;
			m_session = session;
			m_SCard = scard;
			_log = LogManager.GetLogger("ServicesLogging");
			g_pFunctionList = null;
			g_pFunctionListEx = null;
		}

#endregion
#region IAppletFormat Members

		/// <summary>
		/// Same flow as AppletFormatPro.ExecuteAsync: a FormatFunctor is started on a new thread
		/// and that thread is returned right away.
		/// </summary>
		public virtual Thread ExecuteAsync(FormatParams formatParams, ProgressCallback formatStatus)
		{
			_log.Info("ExecuteAsync");
			FormatFunctor formatWorker = new FormatFunctor(this, formatParams, formatStatus, m_session, Thread.CurrentThread.CurrentUICulture);

			Thread formatThread = new Thread(formatWorker.DoFormat);
			formatThread.Start();
			return formatThread;
		}
#endregion
#region IAppletServiceDescription Members

		/// <summary>
		/// Returns itself without logging, unlike the AppletFormatPro version.
		/// </summary>
		public virtual IAppletServiceDescription Description
		{
			get { return this; }
		}
#endregion
#region IAppletService Members

		public virtual void Select()
		{
			_log.Info("Select");
			throw new Exception(Localizator.GetString("E_METHOD_NOT_IMPLEMENTED"));
		}

#endregion
#region IAppletServiceDescription Members

		public virtual String DisplayName(CultureInfo culture)
		{
			return "init applet";
		}
#endregion
#region IService<IService> Members

		public virtual Type ServiceType
		{
			get { return typeof(IAppletFormat); }
		}

#endregion
	}

	/// <summary>
	/// DefaultMember("Item") marks the indexer named Item as the default member for
	/// reflection-based and late-bound callers.
	/// </summary>
	[System.Reflection.DefaultMember("Item")]
	public class CFormatParamsPRO : FormatParams
	{
		public CFormatParamsPRO()
		{
			// In each entry, the arguments give the name, value type, default value, a further
			// string, a description and, where present, two numeric limits. The limits match the
			// ranges in the descriptions; for example, "numbers" allows 0 to 2.
			base.Add(new AppletFormatParam("soPIN", AppletFormatParamType.String, "1234567890", "", "Admin pin", 4, 16));
			// For string settings, the limits fit length rules: the label allows 1 to 32, as its
			// description states.
			base.Add(new AppletFormatParam("label", AppletFormatParamType.String, "eToken", "", "Token label (32 chars max)", 1, 32));
			base.Add(new AppletFormatParam("userPIN", AppletFormatParamType.String, "1234567890", "", "User pin", 4, 16));
			base.Add(new AppletFormatParam("minPinAge", AppletFormatParamType.Int, "0", "", "Minimum user pin usage period in days (0 - DONTCARE)", 0, 1000));
			base.Add(new AppletFormatParam("maxPinAge", AppletFormatParamType.Int, "0", "", "Maximum user pin usage period in days (0 - DONTCARE)", 0, 1000));
			base.Add(new AppletFormatParam("warnPeriod", AppletFormatParamType.Int, "0", "", "Password expiry warning period (0 - DO NOT WARN)", 0, 1000));
			base.Add(new AppletFormatParam("pinLen", AppletFormatParamType.Int, "6", "", "Minimum user pin len", 4, 16));
			base.Add(new AppletFormatParam("historySize", AppletFormatParamType.Int, "10", "", "Password history size", 0, 16));
			// This is the only entry whose fourth argument is non-empty ("3"); later entries pass
			// null there instead of "".
			base.Add(new AppletFormatParam("repeated", AppletFormatParamType.Int, "0", "3", "The number of times that each character can be repeated in the password.", 0, 16));
			// Boolean entries carry no numeric limits. When mixChars is false, the numbers, upper,
			// lower and special settings below apply.
			base.Add(new AppletFormatParam("mixChars", AppletFormatParamType.Boolean, "false", "", "false for manual complexity settings (numbers, upper, lower, special, repeated)"));
			base.Add(new AppletFormatParam("numbers", AppletFormatParamType.Int, "0", "", "Number chars - relevant only when mixChars is false (0 - 2: DONTCARE/FORBID/ENFORCE)", 0, 2));
			base.Add(new AppletFormatParam("upper", AppletFormatParamType.Int, "0", "", "Upper case chars - relevant only when mixChars  is false (0 - 2: DONTCARE/FORBID/ENFORCE)", 0, 2));
			base.Add(new AppletFormatParam("lower", AppletFormatParamType.Int, "0", "", "Lower case chars - relevant only when mixChars  is false (0 - 2: DONTCARE/FORBID/ENFORCE)", 0, 2));
			base.Add(new AppletFormatParam("special", AppletFormatParamType.Int, "0", "", "Special chars - relevant only when mixChars  is false (0 - 2: DONTCARE/FORBID/ENFORCE)", 0, 2));
			base.Add(new AppletFormatParam("etckSecAuthConditional", AppletFormatParamType.Int, "0", "", "0 - 5: NEVER/CONDITIONAL/ALWAYS/MANDATORY/USER", 0, 5));
			base.Add(new AppletFormatParam("etckCacheMode", AppletFormatParamType.Int, "0", "", "0 - 2: OFF/LOGIN/ON", 0, 2));
			// Both attempt counters allow 1 to 15 with a default of 10, so zero attempts cannot be
			// configured.
			base.Add(new AppletFormatParam("maxAttemptsUser", AppletFormatParamType.Int, "10", null, "Max failed user pin attempts before pin lock", 1, 15));
			base.Add(new AppletFormatParam("maxAttemptsUserA", AppletFormatParamType.Int, "10", null, "Max failed admin pin attempts before pin lock", 1, 15));
			base.Add(new AppletFormatParam("userMustChange", AppletFormatParamType.Boolean, "false", null, "User must change pin after next logon"));
			base.Add(new AppletFormatParam("loadFIPS", AppletFormatParamType.Boolean, "false", null, "Load FIPS support"));
			base.Add(new AppletFormatParam("loadRSA2k", AppletFormatParamType.Boolean, "true", null, "Load RSA2k support"));
			base.Add(new AppletFormatParam("currentInitializationKey", AppletFormatParamType.String, "default", null, "Current initialization key"));
			base.Add(new AppletFormatParam("newInitializationKey", AppletFormatParamType.String, "default", null, "New initialization key"));
		}
	}
}
