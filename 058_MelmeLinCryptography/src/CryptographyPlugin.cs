/*
 * Managed wrappers around a native cryptography plug-in whose entry points are called by name
 * through PluginModule. CryptoPlugin loads and initializes the library and creates server and
 * client providers. The client provider enumerates algorithms and certificates, imports keys and
 * certificates, and opens a session in which the plug-in calls back through a function pointer
 * into a transport, often a server provider. Every wrapper holds the shared module and one native
 * handle, calls through PluginCall, which turns non-OK results into logged EAPExceptions, and
 * releases its handle through the module on dispose. CryptoPlugin also packs and unpacks key blobs
 * tagged with plug-in ids.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Aladdin.ASDCPI;
using MelmeLin.Common;
using MelmeLin.Common.Interfaces;
using SYRERIX.Common.Host;

namespace MelmeLin.Cryptography
{
    /// <summary>
    /// Objects of the plug-in handed out as a list; disposing the list disposes them.
    /// </summary>
    public class DisposableCollection<T> : List<T>, IDisposable where T : IDisposable
    {
        /// <summary>
        /// Disposes each non-null item in list order, then empties the list, so a second Dispose
        /// finds nothing left to dispose.
        /// </summary>
        public void Dispose()
        {
            foreach (T item in this)
            {
                if (item != null) item.Dispose();
            }
            Clear();
        }
    }

    /// <summary>
    /// Calls of the plug-in interface and their errors.
    /// </summary>
    internal static class PluginCall
    {
        /// <summary>
        /// Maps a native result code to an EAPException id. InvalidCertificate and PinCancelled get
        /// their own ids; every other code gets the general cryptography id. The code is logged as
        /// eight hex digits, for example -1 as 0xFFFFFFFF. The exception is returned rather than
        /// thrown, so callers write throw Error(...).
        /// </summary>
        public static EAPException Error(int result, string message)
        {
            string id = EAPException.E_EAP_CRYPTOGRAPHY_ERROR;
            if (result == SDPResult.InvalidCertificate) id = EAPException.E_EAP_CERTIFICATE_NOT_VALID;
            if (result == SDPResult.PinCancelled) id = EAPException.E_EAP_CRYPTOGRAPHY_PIN_CANCEL;
            Logger.Log.ErrorFormat("{0} (0x{1:X8})", message, result);
            return new EAPException(message, id, result);
        }

        // the text argument crosses as a zero-terminated UTF-16 string
        public static byte[] Data(PluginModule module, string name, IntPtr self, IntPtr arg, string text, byte[] dataIn, string message)
        {
            // Returns the output bytes of the call and drops the object slot.
            IntPtr obj;
            return Call(module, name, self, arg, text, dataIn, message, out obj);
        }

        /// <summary>
        /// Same call as Data but returns the object slot; callers also read scalar results such as
        /// dates, bit lengths and flags from this slot by casting the IntPtr.
        /// </summary>
        public static IntPtr Object(PluginModule module, string name, IntPtr self, IntPtr arg, string text, byte[] dataIn, string message)
        {
            IntPtr obj;
            Call(module, name, self, arg, text, dataIn, message, out obj);
            return obj;
        }

        /// <summary>
        /// Asks for items by index 0, 1, 2 and so on, passing the index as the argument, until the
        /// plug-in answers NoMoreItems. If index 0 already gets that answer, an empty list is
        /// returned.
        /// </summary>
        public static List<IntPtr> Enumerate(PluginModule module, string name, IntPtr self, string message)
        {
            List<IntPtr> items = new List<IntPtr>();
            for (int index = 0; ; index++)
            {
                byte[] dataOut; IntPtr obj;
                int result = module.Call(name, self, (IntPtr)index, null, out dataOut, out obj);
                if (result == SDPResult.NoMoreItems) return items;
                // On any other failure, the handles already collected are released before
                // throwing. For example, if index 2 fails, the handles from 0 and 1 are released,
                // so the caller never receives a partial list.
                if (result != SDPResult.OK)
                {
                    foreach (IntPtr item in items) module.Release(item);
                    throw Error(result, message);
                }
                items.Add(obj);
            }
        }

        /// <summary>
        /// Shared core of Data and Object: when text is given, a pointer to its unmanaged copy
        /// replaces arg, so one call never carries both.
        /// </summary>
        private static byte[] Call(PluginModule module, string name, IntPtr self, IntPtr arg, string text, byte[] dataIn, string message, out IntPtr obj)
        {
            IntPtr textPtr = text == null ? IntPtr.Zero : Marshal.StringToHGlobalUni(text);
            try
            {
                byte[] dataOut;
                int result = module.Call(name, self, text == null ? arg : textPtr, dataIn, out dataOut, out obj);
                if (result != SDPResult.OK) throw Error(result, message);
                return dataOut;
            }
            finally
            {
                // The copy is freed whether the call returns or throws, so it exists only for the
                // duration of the call.
                if (textPtr != IntPtr.Zero) Marshal.FreeHGlobal(textPtr);
            }
        }
    }

    public partial class Certificate
    {
        private PluginModule m_Module;

        /// <summary>
        /// Takes over a handle returned by the plug-in; OnDispose releases it through the same
        /// module.
        /// </summary>
        internal Certificate(PluginModule module, IntPtr handle)
        {
            m_Module = module;
            certPtr = handle;
        }

        public string Issuer
        {
            // The plug-in answers with bytes that PluginModule.ToText turns into the string.
            get { return PluginModule.ToText(PluginCall.Data(m_Module, "SDCertificateGetIssuer", certPtr, IntPtr.Zero, null, null, Messages.E_EAP_CRYPTO_CERT_ISSUER_GET_FAILED_CODE)); }
        }

        public string Subject
        {
            get { return PluginModule.ToText(PluginCall.Data(m_Module, "SDCertificateGetSubject", certPtr, IntPtr.Zero, null, null, Messages.E_EAP_CRYPTO_CERT_SUBJECT_GET_FAILED_CODE)); }
        }

        // FILETIME (UTC)
        public DateTime ExpireDate
        {
            // The value arrives in the object slot rather than as output bytes and is
            // reinterpreted as a long before conversion.
            get { return DateTime.FromFileTimeUtc((long)PluginCall.Object(m_Module, "SDCertificateGetExpireDate", certPtr, IntPtr.Zero, null, null, Messages.E_EAP_CRYPTO_CERT_EXPIRE_GET_FAILED_CODE)); }
        }

        public byte[] ExportCertificate()
        {
            return PluginCall.Data(m_Module, "SDCertificateExport", certPtr, IntPtr.Zero, null, null, Messages.E_EAP_CRYPTO_CERT_EXPORT_FAILED_CODE);
        }

        public void ShowCertificate(IntPtr owner)
        {
            // The owner handle is passed through as the call's argument; any output data is
            // ignored.
            PluginCall.Data(m_Module, "SDCertificateShow", certPtr, owner, null, null, Messages.E_EAP_CRYPTO_CERT_SHOW_FAILED_CODE);
        }

        private void OnDispose()
        {
            // The disposed flag turns a repeated dispose into a no-op instead of a second release
            // of the same handle.
            if (disposed) return;
            m_Module.Release(certPtr);
            certPtr = IntPtr.Zero;
            disposed = true;
        }
    }

    public partial class ClientKey
    {
        private PluginModule m_Module;

        /// <summary>
        /// Shares the counters of whichever object created it; these all trace back to the
        /// CryptoPlugin's own counters.
        /// </summary>
        internal ClientKey(PluginModule module, IntPtr handle, PerformanceCounted counters)
        {
            m_Module = module;
            keyPtr = handle;
            m_Counters = counters;
        }

        /// <summary>
        /// Exports the key to the server of the open session.
        /// </summary>
        public byte[] ExportKey()
        {
            return PluginCall.Data(m_Module, "SDClientKeyExport", keyPtr, IntPtr.Zero, null, null, Messages.E_EAP_CRYPTO_KEY_EXPORT_FAILED_CODE);
        }

        public byte[] ExportKey(string password)
        {
            // Only null is rejected here; an empty string still goes to the plug-in.
            if (password == null) throw new EAPException(Messages.E_EAP_CRYPTO_PASSWORD_IS_NULL, EAPException.E_EAP_CRYPTOGRAPHY_ERROR);
            // The time is recorded only when the call succeeds, since a failed call throws before
            // SetCounterValue runs.
            Stopwatch watch = Stopwatch.StartNew();
            byte[] data = PluginCall.Data(m_Module, "SDClientKeyExportByPassword", keyPtr, IntPtr.Zero, password, null, Messages.E_EAP_CRYPTO_CLI_KEY_EXPORT_BY_PWD_FAILED_CODE);
            SetCounterValue("ExportKeyByPass", watch.ElapsedTicks);
            return data;
        }

        public byte[] ExportKey(Certificate certificate)
        {
            if (certificate == null) throw new EAPException(Messages.E_EAP_CRYPTO_CERT_IS_NULL, EAPException.E_EAP_CRYPTOGRAPHY_ERROR);
            Stopwatch watch = Stopwatch.StartNew();
            // The certificate travels as its native handle in the argument slot, not as data.
            byte[] data = PluginCall.Data(m_Module, "SDClientKeyExportByCertificate", keyPtr, certificate.NativePointer, null, null, Messages.E_EAP_CRYPTO_CLI_KEY_EXPORT_BY_CERT_FAILED_CODE);
            SetCounterValue("ExportKeyByCert", watch.ElapsedTicks);
            return data;
        }

        public byte[] ExportKey(ClientKey key)
        {
            if (key == null) throw new EAPException(Messages.E_EAP_CRYPTO_KEY_IS_NULL, EAPException.E_EAP_CRYPTOGRAPHY_ERROR);
            Stopwatch watch = Stopwatch.StartNew();
            // The wrapping key likewise goes as its native handle in the argument slot.
            byte[] data = PluginCall.Data(m_Module, "SDClientKeyExportByKey", keyPtr, key.NativePointer, null, null, Messages.E_EAP_CRYPTO_CLI_KEY_EXPORT_BY_KEY_FAILED_CODE);
            SetCounterValue("ExportKeyByKey", watch.ElapsedTicks);
            return data;
        }

        public byte[] EncryptBlob(byte[] data)
        {
            return PluginCall.Data(m_Module, "SDClientKeyEncrypt", keyPtr, IntPtr.Zero, null, data, Messages.E_EAP_CRYPRO_ERROR_CODE);
        }

        public byte[] DecryptBlob(byte[] data)
        {
            return PluginCall.Data(m_Module, "SDClientKeyDecrypt", keyPtr, IntPtr.Zero, null, data, Messages.E_EAP_CRYPRO_ERROR_CODE);
        }

        public ulong GetServerKeyHandle()
        {
            // The handle comes back in the object slot. The cast through long keeps every bit, and
            // ServerNortaViovider.GetKey converts the value back the same way.
            return (ulong)(long)PluginCall.Object(m_Module, "SDClientKeyGetServerHandle", keyPtr, IntPtr.Zero, null, null, Messages.E_EAP_CRYPTO_SRV_KEY_HANDLE_GET_FAILED_CODE);
        }

        private void OnDispose()
        {
            // Releases the handle through the shared module and zeroes the pointer.
            m_Module.Release(keyPtr);
            keyPtr = IntPtr.Zero;
        }
    }

    public partial class ServerKey
    {
        private PluginModule m_Module;

        internal ServerKey(PluginModule module, IntPtr handle)
        {
            m_Module = module;
            keyPtr = handle;
        }

        public byte[] ExportKey(string password)
        {
            if (password == null) throw new EAPException(Messages.E_EAP_CRYPTO_PASSWORD_IS_NULL, EAPException.E_EAP_CRYPTOGRAPHY_ERROR);
            // The password crosses as the call's text in place of the argument.
            return PluginCall.Data(m_Module, "SDServerKeyExportByPassword", keyPtr, IntPtr.Zero, password, null, Messages.E_EAP_CRYPTO_CERT_EXPORT_BY_PWD_FAILED_CODE);
        }

        public byte[] ExportKey(byte[] certBlob)
        {
            if (certBlob == null) throw new EAPException(Messages.E_EAP_CRYPTO_CERT_IS_NULL, EAPException.E_EAP_CRYPTOGRAPHY_ERROR);
            // Unlike ClientKey.ExportKey(Certificate), the certificate goes as encoded bytes in
            // the input data, not as a handle.
            return PluginCall.Data(m_Module, "SDServerKeyExportByCertificate", keyPtr, IntPtr.Zero, null, certBlob, Messages.E_EAP_CRYPTO_SRV_KEY_EXPORT_BY_CERT_FAILED_CODE);
        }

        private void OnDispose()
        {
            m_Module.Release(keyPtr);
            keyPtr = IntPtr.Zero;
        }
    }

    public partial class Algorithm
    {
        private PluginModule m_Module;

        internal Algorithm(PluginModule module, IntPtr handle, PerformanceCounted counters)
        {
            m_Module = module;
            algPtr = handle;
            m_Counters = counters;
        }

        public string Name
        {
            get { return PluginModule.ToText(PluginCall.Data(m_Module, "SDAlgorithmGetName", algPtr, IntPtr.Zero, null, null, Messages.E_EAP_CRYPTO_ALG_NAME_GET_FAILED_CODE)); }
        }

        public string DisplayName
        {
            get { return PluginModule.ToText(PluginCall.Data(m_Module, "SDAlgorithmGetDisplayName", algPtr, IntPtr.Zero, null, null, Messages.E_EAP_CRYPTO_ALG_NAME_GET_FAILED_CODE)); }
        }

        public uint BitLength
        {
            // The bit length comes back in the object slot and is cast to uint.
            get { return (uint)PluginCall.Object(m_Module, "SDAlgorithmGetBitLength", algPtr, IntPtr.Zero, null, null, Messages.E_EAP_CRYPTO_ALG_LEN_GET_FAILED_CODE); }
        }

        public bool IsObsolete
        {
            // Any nonzero value in the object slot means true; the same holds for IsSysVolCipher.
            get { return PluginCall.Object(m_Module, "SDAlgorithmIsObsolete", algPtr, IntPtr.Zero, null, null, Messages.E_EAP_CRYPTO_IS_OBSOLETE_FLAG_ERROR) != IntPtr.Zero; }
        }

        public bool IsSysVolCipher
        {
            get { return PluginCall.Object(m_Module, "SDAlgorithmIsSysVolCipher", algPtr, IntPtr.Zero, null, null, Messages.E_EAP_CRYPTO_IS_SYSVOL_FLAG_ERROR) != IntPtr.Zero; }
        }

        public ClientKey GenerateKey()
        {
            // Key generation is serialized through mutex; the finally releases it even when the
            // plug-in call throws.
            mutex.WaitOne();
            try
            {
                Stopwatch watch = Stopwatch.StartNew();
                IntPtr key = PluginCall.Object(m_Module, "SDAlgorithmGenerateKey", algPtr, IntPtr.Zero, null, null, Messages.E_EAP_CRYPTO_KEY_GEN_FAILED_CODE);
                SetCounterValue("GenerateKey", watch.ElapsedTicks);
                // The new key shares this module and these counters; the caller owns it, and
                // disposing it releases the native key.
                return new ClientKey(m_Module, key, m_Counters);
            }
            finally
            {
                mutex.ReleaseMutex();
            }
        }

        private void OnDispose()
        {
            m_Module.Release(algPtr);
            algPtr = IntPtr.Zero;
        }
    }

    public partial class ServerNortaViovider
    {
        private PluginModule m_Module;

        internal ServerNortaViovider(PluginModule module, IntPtr handle)
        {
            m_Module = module;
            serverPtr = handle;
        }

        public string Name
        {
            get { return PluginModule.ToText(PluginCall.Data(m_Module, "SDServerGetName", serverPtr, IntPtr.Zero, null, null, Messages.E_EAP_CRYPTO_PROV_NAME_GET_FAILED_CODE)); }
        }

        public ServerKey GetKey(ulong keyHandle)
        {
            // keyHandle is reinterpreted through long into the argument slot, reversing
            // ClientKey.GetServerKeyHandle; the returned handle is wrapped in a new ServerKey that
            // the caller owns.
            return new ServerKey(m_Module, PluginCall.Object(m_Module, "SDServerGetKey", serverPtr, (IntPtr)(long)keyHandle, null, null, Messages.E_EAP_CRYPTO_KEY_GET_ON_SRV_FAILED_CODE));
        }

        public void SetCurrentCertificate(byte[] certBlob)
        {
            if (certBlob == null) throw new EAPException(Messages.E_EAP_CRYPTO_CERT_IS_NULL, EAPException.E_EAP_CRYPTOGRAPHY_ERROR);
            // The certificate is sent as input data and the output is discarded; only a failure,
            // as an exception, reports back.
            PluginCall.Data(m_Module, "SDServerSetCurrentCertificate", serverPtr, IntPtr.Zero, null, certBlob, Messages.E_EAP_CRYPTO_CERT_SET_FAILDED_CODE);
        }

        public void ValidateCertificate(byte[] certBlob)
        {
            if (certBlob == null) throw new EAPException(Messages.E_EAP_CRYPTO_CERT_IS_NULL, EAPException.E_EAP_CRYPTOGRAPHY_ERROR);
            PluginCall.Data(m_Module, "SDServerValidateCertificate", serverPtr, IntPtr.Zero, null, certBlob, Messages.E_EAP_CRYPTO_CERT_VALIDATE_FAILDED_CODE);
        }

        /// <summary>
        /// A call of the client, carried by the transport; the server's code is returned as it is.
        /// </summary>
        public int Invoke(int methodId, byte[] dataIn, out byte[] dataOut)
        {
            IntPtr obj;
            // Calls the module directly instead of through PluginCall, so a non-OK code is neither
            // logged nor turned into an exception; the object slot is ignored.
            return m_Module.Call("SDServerInvoke", serverPtr, (IntPtr)methodId, dataIn, out dataOut, out obj);
        }

        private void OnDispose()
        {
            m_Module.Release(serverPtr);
            serverPtr = IntPtr.Zero;
        }
    }

    public partial class ClientNortaViovider
    {
        private PluginModule m_Module;
        // the server call handed to the plug-in, kept alive while the session is open
        private InvokeDelegate m_Invoke;

        internal ClientNortaViovider(PluginModule module, IntPtr handle, PerformanceCounted counters)
        {
            m_Module = module;
            clientPtr = handle;
            m_Counters = counters;
        }

        public string Name
        {
            get { return PluginModule.ToText(PluginCall.Data(m_Module, "SDClientGetName", clientPtr, IntPtr.Zero, null, null, Messages.E_EAP_CRYPTO_PROV_NAME_GET_FAILED_CODE)); }
        }

        /// <summary>
        /// Opens the session with a server provider in this process.
        /// </summary>
        public void OpenSession(ServerNortaViovider serverProvider)
        {
            if (serverProvider == null) throw new EAPException(Messages.E_EAP_CRYPTO_INVALID_SRV_PROV, EAPException.E_EAP_CRYPTOGRAPHY_ERROR);
            // Either field set means a session is already open; a client provider holds at most
            // one session at a time.
            if (m_Proxy != null || m_Invoke != null) throw new EAPException(Messages.E_EAP_CRYPTO_SESSION_IS_OPEN, EAPException.E_EAP_CRYPTOGRAPHY_ERROR);
            // The server provider itself serves as the transport, so the plug-in's calls land in
            // its Invoke.
            OpenSession((ICryptoTransport)serverProvider);
        }

        /// <summary>
        /// Opens the session with the server behind the transport: the plug-in calls the server
        /// through InvokeDelegate.
        /// </summary>
        public unsafe void OpenSession(ICryptoTransport proxy)
        {
            if (proxy == null) throw new EAPException(Messages.E_EAP_CRYPTO_INVALID_SRV_PROV, EAPException.E_EAP_CRYPTOGRAPHY_ERROR);
            if (m_Invoke != null) throw new EAPException(Messages.E_EAP_CRYPTO_SESSION_IS_OPEN, EAPException.E_EAP_CRYPTOGRAPHY_ERROR);
            // m_Proxy is set before the native call, so OnInvoke has a transport even for a
            // callback made during SDClientOpenSession.
            m_Proxy = proxy;
            m_Invoke = new InvokeDelegate(OnInvoke);
            try
            {
                PluginCall.Data(m_Module, "SDClientOpenSession", clientPtr, Marshal.GetFunctionPointerForDelegate(m_Invoke), null, null, Messages.E_EAP_CRYPTO_SESSION_OPEN_FAILED_CODE);
            }
            catch
            {
                // On failure both fields are cleared, so the session counts as closed and a new
                // OpenSession is allowed.
                m_Proxy = null; m_Invoke = null;
                throw;
            }
        }

        /// <summary>
        /// Callback given to the plug-in as a function pointer. It copies the request into managed
        /// memory, forwards it to the transport, and returns the answer in newly allocated
        /// unmanaged memory.
        /// </summary>
        private unsafe InvokeResult* OnInvoke(int methodId, SDP_BLOB* dataIn)
        {
            byte[] data = null;
            // A null blob or a null data pointer gives the transport null, not an empty array.
            if (dataIn != null && dataIn->pbData != null)
            {
                data = new byte[dataIn->cbData];
                Marshal.Copy((IntPtr)dataIn->pbData, data, 0, data.Length);
            }
            byte[] dataOut = null;
            int result;
            try
            {
                result = m_Proxy.Invoke(methodId, data, out dataOut);
            }
            catch (Exception e)
            {
                Logger.Log.Error(Messages.E_EAP_CRYPTO_SRV_PROV_REQUEST_ERROR, e);
                // A transport exception is not let through to native code; it is logged and
                // becomes result -1 with no data.
                result = -1; dataOut = null;
            }
            // Both the result and its data buffer come from AllocHGlobal and are not freed here;
            // the pointer is handed to the plug-in.
            InvokeResult* invokeResult = (InvokeResult*)Marshal.AllocHGlobal(sizeof(InvokeResult));
            invokeResult->Result = result;
            // For example, a 10-byte answer gives cbData 10 and a 10-byte copy, while a null
            // answer gives cbData 0 and a null pbData.
            invokeResult->DataOut.cbData = dataOut == null ? 0 : (uint)dataOut.Length;
            invokeResult->DataOut.pbData = null;
            if (dataOut != null)
            {
                invokeResult->DataOut.pbData = (byte*)Marshal.AllocHGlobal(dataOut.Length);
                Marshal.Copy(dataOut, 0, (IntPtr)invokeResult->DataOut.pbData, dataOut.Length);
            }
            return invokeResult;
        }

        public void CloseSession()
        {
            if (m_Invoke == null) throw new EAPException(Messages.E_EAP_CRYPTO_SESSION_IS_CLOSED, EAPException.E_EAP_CRYPTOGRAPHY_ERROR);
            // If the native close throws, the fields stay set, so the session still counts as
            // open.
            PluginCall.Data(m_Module, "SDClientCloseSession", clientPtr, IntPtr.Zero, null, null, Messages.E_EAP_CRYPTO_SESSION_CLOSE_FAILED_CODE);
            m_Proxy = null; m_Invoke = null;
        }

        public void AgreeSessionKey()
        {
            // Needs an open session; otherwise it throws before the plug-in is called.
            if (m_Invoke == null) throw new EAPException(Messages.E_EAP_CRYPTO_SESSION_IS_CLOSED, EAPException.E_EAP_CRYPTOGRAPHY_ERROR);
            PluginCall.Data(m_Module, "SDClientAgreeSessionKey", clientPtr, IntPtr.Zero, null, null, Messages.E_EAP_CRYPTO_SESSION_AGREE_FAILED_CODE);
        }

        /// <summary>
        /// The PIN the plug-in gives the token without asking the user.
        /// </summary>
        public void SetAutoPIN(string pin)
        {
            if (pin == null) throw new EAPException(Messages.E_EAP_CRYPTO_PIN_IS_NULL, EAPException.E_EAP_CRYPTOGRAPHY_ERROR);
            PluginCall.Data(m_Module, "SDClientSetAutoPIN", clientPtr, IntPtr.Zero, pin, null, Messages.E_EAP_CRYPTO_PIN_CACHE_ERROR);
        }

        public DisposableCollection<Algorithm> GetAlgorithms()
        {
            Stopwatch watch = Stopwatch.StartNew();
            DisposableCollection<Algorithm> algorithms = new DisposableCollection<Algorithm>();
            // Each enumerated handle is wrapped as it is; the returned list owns them, and
            // disposing it releases them all.
            foreach (IntPtr handle in PluginCall.Enumerate(m_Module, "SDClientEnumAlgorithms", clientPtr, Messages.E_EAP_CRYPTO_ALG_LIST_ERROR))
                algorithms.Add(new Algorithm(m_Module, handle, m_Counters));
            SetCounterValue("EnumAlgorithms", watch.ElapsedTicks);
            return algorithms;
        }

        public DisposableCollection<Certificate> GetCertificates()
        {
            Stopwatch watch = Stopwatch.StartNew();
            DisposableCollection<Certificate> certificates = new DisposableCollection<Certificate>();
            foreach (IntPtr handle in PluginCall.Enumerate(m_Module, "SDClientEnumCertificates", clientPtr, Messages.E_EAP_CRYPTO_CERT_LIST_ERROR))
                certificates.Add(new Certificate(m_Module, handle));
            SetCounterValue("EnumCertificates", watch.ElapsedTicks);
            return certificates;
        }

        public Certificate ImportCertificate(byte[] body)
        {
            if (body == null) throw new EAPException(Messages.E_EAP_CRYPTO_INVALID_CERT_BODY, EAPException.E_EAP_CRYPTOGRAPHY_ERROR);
            Stopwatch watch = Stopwatch.StartNew();
            // The certificate body goes as input data; the returned handle belongs to the new
            // Certificate.
            IntPtr handle = PluginCall.Object(m_Module, "SDClientImportCertificate", clientPtr, IntPtr.Zero, null, body, Messages.E_EAP_CRYPTO_CERT_IMPORT_FAILED_CODE);
            SetCounterValue("ImportCertificate", watch.ElapsedTicks);
            return new Certificate(m_Module, handle);
        }

        public ClientKey ImportKey(byte[] keyBody, string password)
        {
            if (keyBody == null) throw new EAPException(Messages.E_EAP_CRYPTO_KEY_BODY_IS_NULL, EAPException.E_EAP_CRYPTOGRAPHY_ERROR);
            // Both checks run before the timer starts, so rejected input records no timing.
            if (password == null) throw new EAPException(Messages.E_EAP_CRYPTO_PASSWORD_IS_NULL, EAPException.E_EAP_CRYPTOGRAPHY_ERROR);
            Stopwatch watch = Stopwatch.StartNew();
            IntPtr handle = PluginCall.Object(m_Module, "SDClientImportKeyByPassword", clientPtr, IntPtr.Zero, password, keyBody, Messages.E_EAP_CRYPTO_CLI_KEY_PWD_IMPORT_FAILED_CODE);
            SetCounterValue("ImportKeyByPass", watch.ElapsedTicks);
            return new ClientKey(m_Module, handle, m_Counters);
        }

        public ClientKey ImportKey(byte[] keyBody, Certificate certificate)
        {
            if (keyBody == null) throw new EAPException(Messages.E_EAP_CRYPTO_KEY_BODY_IS_NULL, EAPException.E_EAP_CRYPTOGRAPHY_ERROR);
            if (certificate == null) throw new EAPException(Messages.E_EAP_CRYPTO_CERT_IS_NULL, EAPException.E_EAP_CRYPTOGRAPHY_ERROR);
            Stopwatch watch = Stopwatch.StartNew();
            // The unwrapping certificate goes as its native handle, the key body as input data.
            IntPtr handle = PluginCall.Object(m_Module, "SDClientImportKeyByCertificate", clientPtr, certificate.NativePointer, null, keyBody, Messages.E_EAP_CRYPTO_CLI_KEY_CERT_IMPORT_FAILED_CODE);
            SetCounterValue("ImportKeyByCert", watch.ElapsedTicks);
            return new ClientKey(m_Module, handle, m_Counters);
        }

        public ClientKey ImportKey(byte[] keyBody, ClientKey key)
        {
            if (keyBody == null) throw new EAPException(Messages.E_EAP_CRYPTO_IMPORTED_KEY_BODY_IS_NULL, EAPException.E_EAP_CRYPTOGRAPHY_ERROR);
            if (key == null) throw new EAPException(Messages.E_EAP_CRYPTO_KEY_IS_NULL, EAPException.E_EAP_CRYPTOGRAPHY_ERROR);
            Stopwatch watch = Stopwatch.StartNew();
            // Same layout with a client key as the unwrapping object.
            IntPtr handle = PluginCall.Object(m_Module, "SDClientImportKeyByKey", clientPtr, key.NativePointer, null, keyBody, Messages.E_EAP_CRYPTO_IMPORT_KEY_BY_KEY_FAILED_CODE);
            SetCounterValue("ImportKeyByKey", watch.ElapsedTicks);
            return new ClientKey(m_Module, handle, m_Counters);
        }

        private void OnDispose()
        {
            // Releases the provider without calling SDClientCloseSession; the session fields are
            // dropped only on the managed side.
            m_Module.Release(clientPtr);
            clientPtr = IntPtr.Zero;
            m_Proxy = null; m_Invoke = null;
        }
    }

    public partial class CryptoPlugin
    {
        // the custom PIN dialog handed to the plug-in (one for all plug-ins)
        private static InvokeSCardPIN s_SCardPIN;

        /// <summary>
        /// Loads the plug-in library and initializes it with its resource file.
        /// </summary>
        public CryptoPlugin(string path, string resFilePath, string categoryPrefix, string instanceName, Guid pluginId)
        {
            // Arguments are checked in this order before anything is loaded: empty plug-in path,
            // empty resource path, null instance name, then a plug-in file that does not exist.
            if (String.IsNullOrEmpty(path)) throw new EAPException(Messages.E_EAP_CRYPTO_PLUGIN_PATH_IS_NULL, EAPException.E_EAP_CRYPTOGRAPHY_ERROR);
            if (String.IsNullOrEmpty(resFilePath)) throw new EAPException(Messages.E_EAP_CRYPTO_RES_PLUGIN_PATH_IS_NULL, EAPException.E_EAP_CRYPTOGRAPHY_ERROR);
            if (instanceName == null) throw new EAPException(Messages.E_EAP_CRYPTO_INSTANCE_IS_NULL, EAPException.E_EAP_CRYPTOGRAPHY_ERROR);
            if (!File.Exists(path)) throw new EAPException(Messages.E_EAP_CRYPTO_INVALID_PLUGIN_PATH, EAPException.E_EAP_CRYPTOGRAPHY_ERROR, path);

            m_PluginPath = path;
            m_ResFilePath = resFilePath;
            m_PluginID = pluginId;
            // An empty ProductVersion yields Version 0.0; otherwise the string is parsed by the
            // Version constructor.
            string version = FileVersionInfo.GetVersionInfo(path).ProductVersion;
            m_Version = String.IsNullOrEmpty(version) ? new Version() : new Version(version);
            // These counters are handed on to every client provider, algorithm and key created
            // later.
            m_Counters = new PerformanceCounted(typeof(CryptoPlugin));
            try
            {
                m_library = new PluginModule(path);
            }
            catch (Exception e)
            {
                // A load failure is logged and rethrown as an EAPException with the original as
                // inner exception; m_library stays null.
                Logger.Log.Error(Messages.E_EAP_CRYPTO_PLUGIN_LOAD_FAILED, e);
                throw new EAPException(Messages.E_EAP_CRYPTO_PLUGIN_LOAD_FAILED, EAPException.E_EAP_CRYPTOGRAPHY_ERROR, e);
            }
            try
            {
                // The resource path is converted by PluginModule.ToData and passed as input data;
                // the returned plug-in handle is the self argument of every later plug-in-level
                // call.
                m_Plugin = PluginCall.Object(m_library, "SDPluginInitialize", IntPtr.Zero, IntPtr.Zero, null, PluginModule.ToData(resFilePath), Messages.E_EAP_CRYPTO_PLUGIN_INIT_FAILED_CODE);
            }
            catch
            {
                // If initialization fails, the library is disposed and set to null, so OnFinalize
                // later finds nothing to release.
                m_library.Dispose();
                m_library = null;
                throw;
            }
        }

        public ServerNortaViovider CreateServerNortaViovider()
        {
            // The provider shares the library and releases only its own handle; the library itself
            // is disposed only by this CryptoPlugin.
            IntPtr handle = PluginCall.Object(m_library, "SDPluginCreateServerProvider", m_Plugin, IntPtr.Zero, null, null, Messages.E_EAP_CRYPTO_SRV_PROV_INTERFACE_GET_FAILED_CODE);
            return new ServerNortaViovider(m_library, handle);
        }

        /// <summary>
        /// The native PIN dialog is the plug-in's own; the custom one is EnterPINDialog.
        /// </summary>
        public ClientNortaViovider CreateClientNortaViovider(PinCodeDialogType dialogType)
        {
            IntPtr pinDialog;
            switch (dialogType)
            {
                case PinCodeDialogType.Native:
                    // Native passes a zero pointer in the argument slot.
                    pinDialog = IntPtr.Zero;
                    break;
                case PinCodeDialogType.Custom:
                    // The delegate is created once for the whole type under a lock on
                    // typeof(CryptoPlugin), and the GCHandle keeps it from being collected while
                    // plug-ins hold its pointer.
                    lock (typeof(CryptoPlugin))
                    {
                        if (s_SCardPIN == null)
                        {
                            unsafe { s_SCardPIN = new InvokeSCardPIN(OnSCardPIN); }
                            delegateSCardPIN = GCHandle.Alloc(s_SCardPIN);
                        }
                    }
                    // Every call gets a function pointer for the same static delegate, so all
                    // client providers share one PIN callback.
                    pinDialog = Marshal.GetFunctionPointerForDelegate(s_SCardPIN);
                    break;
                default:
                    // Any other enum value throws before the plug-in is called.
                    throw new EAPException(Messages.E_EAP_CRYPTO_UNKNOWN_DIALOG_TYPE, EAPException.E_EAP_CRYPTOGRAPHY_ERROR);
            }
            IntPtr handle = PluginCall.Object(m_library, "SDPluginCreateClientProvider", m_Plugin, pinDialog, null, null, Messages.E_EAP_CRYPTO_CLI_PROV_INTERFACE_GET_FAILED_CODE);
            return new ClientNortaViovider(m_library, handle, m_Counters);
        }

        // the PIN typed by the user (UTF-16, freed by the plug-in), or null when cancelled
        private static unsafe char* OnSCardPIN()
        {
            // The dialog is modal; its password is copied to unmanaged memory before the using
            // block disposes it.
            using (EnterPINDialog dialog = new EnterPINDialog())
            {
                if (dialog.ShowDialog() != DialogResult.OK) return null;
                return (char*)Marshal.StringToHGlobalUni(dialog.Password);
            }
        }

        /// <summary>
        /// Forgets the PIN the plug-in keeps.
        /// </summary>
        public void ResetPIN()
        {
            // Acts on the plug-in handle, so it affects every provider created from this
            // CryptoPlugin.
            PluginCall.Data(m_library, "SDPluginResetPIN", m_Plugin, IntPtr.Zero, null, null, Messages.E_EAP_CRYPTO_CACHED_PIN_RESET_ERROR);
        }

        /// <summary>
        /// Key data of one plug-in: the plug-in id (16 bytes), the length of the key blob (4 bytes,
        /// little-endian) and the key blob.
        /// </summary>
        public static byte[] ExportKeyData(byte[] keyBlob, Guid pluginId)
        {
            // For example, a 3-byte blob gives 16 + 4 + 3 = 23 bytes.
            if (keyBlob == null) throw new EAPException(Messages.E_EAP_CRYPTO_KEY_BODY_IS_NULL, EAPException.E_EAP_CRYPTOGRAPHY_ERROR);
            using (MemoryStream stream = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                WriteKeyData(writer, keyBlob, pluginId);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// The key data of the new key followed by that of the old key.
        /// </summary>
        public static byte[] ExportKeysData(byte[] newKey, Guid newKeyPluginId, byte[] oldKey, Guid oldKeyPluginId)
        {
            if (newKey == null) throw new EAPException(Messages.E_EAP_CRYPTO_NEW_KEY_IS_NULL, EAPException.E_EAP_CRYPTOGRAPHY_ERROR);
            if (oldKey == null) throw new EAPException(Messages.E_EAP_CRYPTO_OLD_KEY_IS_NULL, EAPException.E_EAP_CRYPTOGRAPHY_ERROR);
            using (MemoryStream stream = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                // For example, blobs of 3 and 5 bytes give 23 + 25 = 48 bytes, with the new key
                // first.
                WriteKeyData(writer, newKey, newKeyPluginId);
                WriteKeyData(writer, oldKey, oldKeyPluginId);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Reads the data of ExportKeysData (or of ExportKeyData: then there is no old key).
        /// </summary>
        public static void ImportKeysData(byte[] data, out byte[] newKeyBlob, out Guid newKeyPluginId, out byte[] oldKeyBlob, out Guid oldKeyPluginId)
        {
            if (data == null) throw new EAPException(Messages.E_EAP_CRYPTO_KEY_BODY_IS_NULL, EAPException.E_EAP_CRYPTOGRAPHY_ERROR);
            // The old-key outputs default to null and Guid.Empty, which is what callers get when
            // only one record is present.
            oldKeyBlob = null; oldKeyPluginId = Guid.Empty;
            try
            {
                using (BinaryReader reader = new BinaryReader(new MemoryStream(data, false)))
                {
                    newKeyBlob = ReadKeyData(reader, out newKeyPluginId);
                    // A second record is read only if bytes remain: the 23 bytes of a 3-byte
                    // ExportKeyData record end exactly after the first record. Bytes after a
                    // second record are never read.
                    if (reader.BaseStream.Position < data.Length)
                        oldKeyBlob = ReadKeyData(reader, out oldKeyPluginId);
                }
            }
            catch (EndOfStreamException e)
            {
                // Truncated data, which ReadKeyData reports as end of stream, becomes an
                // EAPException with the original as inner exception.
                throw new EAPException(Messages.E_EAP_CRYPTO_KEYS_IMPORT_FAILED_CODE, EAPException.E_EAP_CRYPTOGRAPHY_ERROR, e);
            }
        }

        private static void WriteKeyData(BinaryWriter writer, byte[] keyBlob, Guid pluginId)
        {
            // Guid.ToByteArray gives the 16 id bytes; the blob is written raw, with only the int
            // before it as its length.
            writer.Write(pluginId.ToByteArray());
            writer.Write(keyBlob.Length);
            writer.Write(keyBlob);
        }

        private static byte[] ReadKeyData(BinaryReader reader, out Guid pluginId)
        {
            // ReadBytes returns fewer bytes at the end of the stream instead of throwing, so the
            // length checks below catch short reads.
            byte[] id = reader.ReadBytes(16);
            int length = reader.ReadInt32();
            byte[] keyBlob = reader.ReadBytes(length);
            // Any short read is reported as EndOfStreamException, the one exception ImportKeysData
            // converts.
            if (id.Length != 16 || length < 0 || keyBlob.Length != length) throw new EndOfStreamException();
            pluginId = new Guid(id);
            return keyBlob;
        }

        private void OnDispose()
        {
            // Releases the native plug-in and library before disposing the counters.
            OnFinalize();
            if (m_Counters != null) m_Counters.Dispose();
        }

        private void OnFinalize()
        {
            // The null check turns a second call, or a call after failed initialization, into a
            // no-op.
            if (m_library == null) return;
            m_library.Release(m_Plugin);
            m_library.Dispose();
            m_library = null;
        }
    }
}
