/*
 * Wraps native crypto plug-in objects (certificates, client and server keys, algorithms, client
 * and server providers) in disposable managed classes, each holding an IntPtr handle that its
 * partial-class OnDispose releases. CertificateKeyValidator ties a client provider to a server
 * provider through an open session and judges a certificate by generating a key and exporting it
 * under that certificate. CryptoPlugin creates the providers and the validator. It is the only
 * class here with a finalizer, and on that path it calls OnFinalize instead of OnDispose. Failures
 * are logged; EAPException is rethrown as is, and any other exception is wrapped in an
 * EAPException carrying the cryptography error code.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Aladdin.ASDCPI;
using MelmeLin.Common;
using MelmeLin.Common.Interfaces;
using SYRERIX.Common;
using SYRERIX.Common.Host;

namespace MelmeLin.Cryptography
{  
    public partial class Certificate : IDisposable
    {
        //handle of the plug-in's certificate object (ISDCertificate)
        private IntPtr certPtr;

        /// <summary>
        /// Internal, so only code in this assembly can read the raw handle and pass it back to
        /// native calls.
        /// </summary>
        internal IntPtr NativePointer { get { return this.certPtr; } }

        private bool disposed;

        /// <summary>
        /// Dispose pattern: work is done only when disposing is true. Certificate declares no
        /// finalizer, so the false branch is never reached from here. U1 marshals the bool as one
        /// byte.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.OnDispose();
            }
        }

		public void Dispose()
		{
			this.Dispose(true);
			// Suppressing finalization after release keeps the GC from queuing this object for a
			// finalizer pass.
			GC.SuppressFinalize(this);
		}
    }
}

namespace MelmeLin.Cryptography
{
    public partial class ClientKey : WithCounters, IDisposable
    {
        //handle of the plug-in's client key object (ISDClientKey)
        private IntPtr keyPtr;

        internal IntPtr NativePointer { get { return this.keyPtr; } }

        /// <summary>
        /// Same pattern as Certificate: OnDispose runs only for an explicit Dispose call.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.OnDispose();
            }
        }

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
    }
}

namespace MelmeLin.Cryptography
{
    public partial class ServerKey : IDisposable
    {
        // server key sector size in bytes
        private static int sectorSize = 512;// in bytes

        //handle of the plug-in's server key object (ISDServerKey)
        private IntPtr keyPtr;

        /// <summary>
        /// Only the disposing path releases anything; ServerKey declares no finalizer.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.OnDispose();
            }
        }

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
    }
}

namespace MelmeLin.Cryptography
{
    public partial class Algorithm : WithCounters, IDisposable
    {
         // mutex for allocate pointer
        private static Mutex mutex = new Mutex();

        //handle of the plug-in's algorithm object (ISDAlgorithm)
        private IntPtr algPtr;

        /// <summary>
        /// Releases the algorithm handle through OnDispose; the static mutex is shared by every
        /// Algorithm instance and is not touched here.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.OnDispose();
            }
        }

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
    }
}

namespace MelmeLin.Cryptography
{
    public partial class ServerNortaViovider : ICryptoTransport, IDisposable
    {
        //handle of the plug-in's server provider object (ISDServerProvider)
        private IntPtr serverPtr;

        /// <summary>
        /// Exposes the server provider handle inside the assembly, for example so a client provider
        /// can open a session against it.
        /// </summary>
        internal IntPtr NativePointer { get { return this.serverPtr; } }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.OnDispose();
            }
        }

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
    }
}

namespace MelmeLin.Cryptography
{
    public partial class ClientNortaViovider : WithCounters, IDisposable
    {
        // mutex for allocate delegate
        private static Mutex mutex = new Mutex();
        // only one instance
        private static GCHandle delegateGCH = new GCHandle();

        private IntPtr clientPtr;

        /// <summary>
        /// Holds an ICryptoTransport; ServerNortaViovider implements that interface.
        /// </summary>
        private ICryptoTransport m_Proxy;

        /// <summary>
        /// Resolves a bare name against the folder of the running assembly rather than the working
        /// directory, e.g. "a.dll" becomes "&lt;assembly folder&gt;\a.dll".
        /// </summary>
        private string BuildFileName(string FileName)
        {
            return Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), FileName);
        }

        /// <summary>
        /// Returns a new GUID in the default hyphenated 36-character text form.
        /// </summary>
        public string GenRandom()
        {
            return Guid.NewGuid().ToString();
        }

        //X509Certificate2 rus support
        public List<X509Certificate2> GetX509Certificates()
        {
            DisposableCollection<Certificate> certificates = null;
            List<X509Certificate2> items = null;
            EAPException e1 = null;
            Exception e = null;
            X509Certificate2 cert = null;
            byte[] data = null;
            try
            {
                // The collection is disposed in finally on success and failure alike. The returned
                // X509Certificate2 objects are built from exported byte arrays, not from the
                // collection items.
                certificates = GetCertificates();
                items = new List<X509Certificate2>();
                for (int idx = 0; idx < certificates.Count; idx++)
                {
                    data = certificates[idx].ExportCertificate();
                    // The X509Certificate2 constructor throws CryptographicException on bytes it
                    // cannot parse; that lands in the general catch and is wrapped.
                    cert = new X509Certificate2(data);
                    items.Add(cert);
                }
                return items;
            }
            catch (EAPException ex)
            {
                // "throw;" rethrows the same EAPException with its stack trace intact after
                // logging.
                e1 = ex;
                Logger.Log.Error("Error has occurred while getting X509Certificates list", e1);
                throw;
            }
            catch (Exception ex1)
            {
                // Any non-EAP failure becomes an EAPException with the cryptography error code,
                // with the original kept as inner exception; the partly filled list is discarded.
                e = ex1;
                Logger.Log.Error("Error has occurred while getting X509Certificates list", e);
                throw new EAPException(Messages.E_EAP_CRYPTO_X509_CERT_LIST_ERROR, EAPException.E_EAP_CRYPTOGRAPHY_ERROR, e);
            }
            finally
            {
                if (certificates != null)
                {
                    certificates.Dispose();
                }
            }
        }
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.OnDispose();
            }
        }

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
    }
}

namespace MelmeLin.Cryptography
{
    /// <summary>
    /// Checks certificates through a client/server provider pair that it takes over for its whole
    /// lifetime and releases on Dispose.
    /// </summary>
    public class CertificateKeyValidator : ICertificateKeyValidator
    {

        private ClientNortaViovider cliProv;

        private ServerNortaViovider srvProv;

        public CertificateKeyValidator(ServerNortaViovider ServerProv, ClientNortaViovider ClientProv)
        {
            Exception e = null;
            EAPException e1 = null;
            try
            {
                // Both fields are set before OpenSession, so they already hold the providers if
                // the session call throws.
                this.cliProv = ClientProv;
                this.srvProv = ServerProv;
                ClientProv.OpenSession(ServerProv);
            }
            catch (EAPException ex)
            {
                e1 = ex;
                Logger.Log.Error("Error has occurred while creating certificate key validator instance", e1);
                throw;
            }
            catch (Exception ex1)
            {
                e = ex1;
                Logger.Log.Error("Error has occurred while creating certificate key validator instance", e);
                throw new EAPException(Messages.E_EAP_CRYPTO_CERT_KEY_VALIDATOR_ERROR, EAPException.E_EAP_CRYPTOGRAPHY_ERROR, e);
            }
        }

        /// <summary>
        /// Closes the session first, then disposes the server provider and then the client
        /// provider.
        /// </summary>
        private void ReleaseProviders()
        {
            cliProv.CloseSession();
            if (srvProv != null)
            {
                ((IDisposable)srvProv).Dispose();
            }
            if (cliProv != null)
            {
                ((IDisposable)cliProv).Dispose();
            }
        }
    
        /// <summary>
        /// Imports Body as a certificate, then uses only the first algorithm the client provider
        /// reports to generate a key and export it under that certificate. Reaching the end means
        /// true. Only an EAPException with E_EAP_CERTIFICATE_NOT_VALID turns into false; other
        /// exceptions propagate unwrapped.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool Validate(byte[] Body)  
        {
            Certificate cert = null;
            List<Algorithm> algs = null;
            Algorithm alg = null;
            ClientKey cliKey = null;
            EAPException e = null;
            byte[] data = null;
            Logger.Log.Debug("Validate certificate key >>>");
            try
            {
                cert = cliProv.ImportCertificate(Body);
                algs = cliProv.GetAlgorithms();
                if (algs.Count > 0)
                {
                    alg = algs[0];
                    cliKey = alg.GenerateKey();
                    data = cliKey.ExportKey(cert);
                    ((IDisposable)cliKey).Dispose();
                    cliKey = null;
                    ((IDisposable)alg).Dispose();
                    alg = null;
                    ((IDisposable)cert).Dispose();
                    cert = null;
                    Logger.Log.Debug("Certificate is valid");
                    Logger.Log.Debug("Validate certificate key <<<");
                    // The exported key bytes are not used; success of the export is the test.
                    return true;
                }
                else
                {
                    // No algorithms is reported with the general cryptography code, not the
                    // not-valid code, so the catch below rethrows it instead of returning false.
                    throw new EAPException("Crypto plugin algorithm not found", EAPException.E_EAP_CRYPTOGRAPHY_ERROR);
                }
            }
            catch (EAPException ex)
            {
                e = ex;
                // Example: the plug-in rejects the certificate with ID
                // E_EAP_CERTIFICATE_NOT_VALID, so Validate returns false; an error with ID
                // E_EAP_CRYPTOGRAPHY_ERROR is rethrown.
                if (e.ID == EAPException.E_EAP_CERTIFICATE_NOT_VALID)
                {
                    Logger.Log.Debug("Certificate is not valid");
                    return false;
                }
                else
                {
                    throw;
                }
            }            
            finally
            {
                // Frees only what an exception left non-null; on the success path all three are
                // already null.
                if (cliKey != null)
                {
                    ((IDisposable)cliKey).Dispose();
                }
                if (alg != null)
                {
                    ((IDisposable)alg).Dispose();
                }
                if (cert != null)
                {
                    ((IDisposable)cert).Dispose();
                }
            }
        }

        /// <summary>
        /// Disposing the validator disposes both providers given to the constructor, so callers
        /// must not use them afterwards.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.ReleaseProviders();
            }
        }

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

   }

}

namespace MelmeLin.Cryptography
{
    [Counter("ImportKeyByPass", "Import key by password time in milliseconds", "Cryptography", "", PerformanceCounterType.NumberOfItems64)]
    [Counter("ImportKeyByCert", "Import key by certificate time in milliseconds", "Cryptography", "", PerformanceCounterType.NumberOfItems64)]
    [Counter("ImportKeyByKey", "Import key by another key time in milliseconds", "Cryptography", "", PerformanceCounterType.NumberOfItems64)]
    [Counter("ExportKeyByPass", "Export key by password time in milliseconds", "Cryptography", "", PerformanceCounterType.NumberOfItems64)]
    [Counter("ExportKeyByCert", "Export key by certificate time in milliseconds", "Cryptography", "", PerformanceCounterType.NumberOfItems64)]
    [Counter("ExportKeyByKey", "Export key by another key time in milliseconds", "Cryptography", "", PerformanceCounterType.NumberOfItems64)]
    [Counter("ImportCertificate", "Import certificate time in milliseconds", "Cryptography", "", PerformanceCounterType.NumberOfItems64)]
    [Counter("EnumCertificates", "Enum certificate time in milliseconds", "Cryptography", "", PerformanceCounterType.NumberOfItems64)]
    [Counter("EnumAlgorithms", "Enum algorithms time in milliseconds", "Cryptography", "", PerformanceCounterType.NumberOfItems64)]
    [Counter("GenerateKey", "Generate key time in milliseconds", "Cryptography", "", PerformanceCounterType.NumberOfItems64)]
    public partial class CryptoPlugin : IDisposable
    {
        
        /// <summary>
        /// Static and shared by all CryptoPlugin instances; it starts as a default, unallocated
        /// GCHandle.
        /// </summary>
        private static GCHandle delegateSCardPIN = new GCHandle();

        private PluginModule m_library;

        private PerformanceCounted m_Counters;

        private string m_PluginPath;

        private string m_ResFilePath;

        private Version m_Version;

        private Guid m_PluginID;

        /// <summary>
        /// Native handle of the loaded plug-in.
        /// </summary>
        private IntPtr m_Plugin;

        public Version Version
        {
            get { return m_Version; }
        }

        public Guid PluginID
        {
            get { return m_PluginID; }
        }

        public string PluginPath
        {
            get { return m_PluginPath; }
        }

        public string ResFilePath
        {
            get { return m_ResFilePath; }
        }

        /// <summary>
        /// Public static and not readonly, so any code can reassign these identifiers.
        /// </summary>
        public static Guid RSA_PLUGIN_ID = new Guid("{056F24C6-69A5-4C90-9D86-3E4EF108FF86}");
        public static Guid NORTAVIO_PLUGIN_ID = new Guid("{2EAF867C-BCC2-4BD7-B940-B92F04249E74}");
        public static Guid NORTAVIO_2012_256_PLUGIN_ID = new Guid("{1BCD5EBD-AA56-4FB0-A3C6-0A9EBEC6CA18}");
        public static Guid NORTAVIO_2012_512_PLUGIN_ID = new Guid("{CD71CF05-1E56-4DC5-8EBC-ED9E085DA7E8}");
        public static Guid INFOTECS_PLUGIN_ID = new Guid("{2B9081DD-7D8F-44B1-BB9E-9B1FEDCF397B}");
        public static Guid SIGNAL_COM_PLUGIN_ID = new Guid("{41D4344E-7A91-4EFC-8ACB-B843384AC5E0}");
        /// <summary>
        /// Registry subkey path and value name held as public static strings; like the GUIDs they
        /// can be reassigned at run time.
        /// </summary>
        public static string PLUGINS_REG_PATH = @"SOFTWARE\Aladdin\Secret Disk\CryptoPlugins";
        public static string PLUGIN_FILE_KEY_NAME = "Path";

        public ICertificateKeyValidator CreateKeyValidator()
        {
            EAPException e1 = null;
            Exception e = null;
            CertificateKeyValidator validator = null;
            try
            {
                // Arguments are evaluated left to right: the server provider is created first,
                // then the client provider with the Native PIN dialog type. The validator then
                // owns both.
                validator = new CertificateKeyValidator(CreateServerNortaViovider(), CreateClientNortaViovider(PinCodeDialogType.Native));
                return validator;
            }
            catch (EAPException ex)
            {
                e1 = ex;
                Logger.Log.Error("Error has occurred while creating client crypto provider instance", e1);
                throw;
            }
            catch (Exception ex1)
            {
                e = ex1;
                Logger.Log.Error("Error has occurred while creating client crypto provider instance", e);
                throw new EAPException(Messages.E_EAP_CRYPTO_CLI_PROV_FAILED, EAPException.E_EAP_CRYPTOGRAPHY_ERROR, e);
            }
        }

		/// <summary>
		/// The parameterless overload uses the Custom PIN dialog type, unlike CreateKeyValidator,
		/// which passes Native.
		/// </summary>
		public ClientNortaViovider CreateClientNortaViovider()
		{
			return this.CreateClientNortaViovider(PinCodeDialogType.Custom);
		}

		/// <summary>
		/// The attribute lets this method catch corrupted-state exceptions such as access
		/// violations from native code. Exactly one branch runs: OnDispose for an explicit Dispose,
		/// OnFinalize when called from the finalizer.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				this.OnDispose();
				return;
			}
			this.OnFinalize();
		}

		public void Dispose()
		{
			// After an explicit Dispose, finalization is suppressed, so OnFinalize does not also
			// run.
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Runs only if Dispose was never called and passes false, so only OnFinalize runs.
		/// </summary>
		~CryptoPlugin()
		{
			this.Dispose(false);
		}
    }
}
