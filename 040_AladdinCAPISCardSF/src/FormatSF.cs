/*
 * Formats the card in one reader session by running native scenario plugins in a fixed order
 * chosen by boolean flags in FormatParams. Each scenario gets a native library from the token
 * environment by its scenario GUID, resolves an exported entry point, copies a parameter struct
 * into unmanaged memory that points at pinned managed buffers, and calls it. There are two calling
 * styles. The first passes GuidType and DeviceId and reads failure text from the same library
 * through GetErrorMessage, which is why the last library handle is kept in m_CurrentHandle. The
 * second passes a pinned GUID pointer and a DeviceHandle and turns the returned code into text
 * from localized resources. Execute never throws: success or the first exception is reported
 * through the ProgressCallback, and ExecuteAsync runs Execute on a new thread.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.Threading;
using log4net;
using Aladdin.Logging;
using Aladdin.CAPI.Environment;

namespace Aladdin.CAPI.SCard.SF
{
    /// <summary>
    /// Acts as its own service description and offers itself under the IAppletFormat contract;
    /// every scenario method reads the reader name from the session given to the two-argument
    /// constructor.
    /// </summary>
    [DebugAspect]
    class FormatSF : IAppletFormat, IAppletService, IAppletServiceDescription
    {
        private readonly log4net.ILog m_Logger = LogManager.GetLogger("ServicesLogging");
        /// <summary>
        /// Supplies the reader name for every scenario and is passed back to the progress callback;
        /// with the parameterless constructor it stays null, and any scenario then fails inside
        /// Execute's try block and is reported through the callback.
        /// </summary>
        private readonly IReaderSession m_ReaderSession = null;
        private readonly IEnvironment m_Environment = null;

        /// <summary>
        /// The delegate type name is also the export name, because LoadFunction looks the entry up
        /// by typeof(T).Name, so renaming this delegate changes which native function is resolved.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate UInt32 ExecuteScenario([In] ref GuidType guid, [In] ref DeviceId deviceid, [In] IntPtr par);

        /// <summary>
        /// Bound to the same "ExecuteScenario" export by an explicit string lookup, but with a
        /// different signature: the scenario id goes in as a pointer to 16 pinned bytes and the
        /// device as a DeviceHandle value.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate UInt32 ExecuteScenarioM([In] IntPtr scenarioId, [In] DeviceHandle hDevice, [In] IntPtr scenarioParams);

        private delegate UInt32 ExecuteScenarioMTest();

        /// <summary>
        /// Two-phase export: a call with a zero buffer pointer reports the needed size in size, and
        /// a second call with a pointer to a Blob fills the buffer.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate UInt32 GetErrorMessage([In] IntPtr errorBuf, [Out] out UInt32 size);

        /// <summary>
        /// Resolves an exported function by its ANSI name in an already loaded native module;
        /// returns IntPtr.Zero when the export is absent.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern IntPtr GetProcAddress(IntPtr hModule, string lpProcName);

        /// <summary>
        /// Each GUID picks the native library through GetScenarioLibrary and is also passed to that
        /// library as 16 bytes built by GuidToByteArray, so the two uses must stay the same value.
        /// </summary>
        Guid mChangeSoPinScenarioGuid = Guid.Parse("4FE151B2-283D-4359-92CF-C06A54F519A5");
        Guid mSetInfoScenarioGuid = Guid.Parse("FBFC3BD9-B6C5-48B9-87CA-D6C810FBF031");
        Guid mDeinitScenarioGuid = Guid.Parse("377D15F2-385D-472A-A27A-D17F2AA45966");
        Guid mDeinitLogSystemScenarioGuid = Guid.Parse("C7C4A361-7B63-41C2-8659-5D4309569BC4");
        Guid mWriteLogScenarioGuid = Guid.Parse("59AF4638-72BB-4822-B860-73A6CE033C03");
        Guid mInitLogSystemScenarioGuid = Guid.Parse("F3AF7411-21C8-456A-8943-29D451E3FA88");
        Guid mMarkScenarioGuid = Guid.Parse("63F15946-36EC-404E-8A0B-230019324E92");
        Guid mWriteISOAdminScenarioGuid = Guid.Parse("98CA9A94-A428-45DB-928B-3E2458FD919A");
        Guid mWriteISOUserScenarioGuid = Guid.Parse("39FF8862-270B-47F3-8B45-C4B7E49D9AE1");
        Guid mInitAppletsScenarioGuid = Guid.Parse("42AFC09A-1CBA-4389-9C90-87030E4C912D");
        Guid mInitUserTokenScenarioGuid = Guid.Parse("D0B6D7FD-71FE-4CA5-9A8F-D63B77EABE42");

        // ожидание завершения ресета
        int m_cWaitTimeout = 5000;
        /// <summary>
        /// Set by GetScenarioFunc and read by GetLastErrorMessage, so the error text always comes
        /// from the library of the last first-style scenario started; calls on one instance must
        /// not overlap, or one run could read another run's library.
        /// </summary>
        NativeLibraryHandle m_CurrentHandle = null;

        /// <summary>
        /// Leaves the session and environment null, so only the members that do not touch them
        /// (Description, ServiceType, DisplayName, IsFormatted, Select) behave normally on such an
        /// instance.
        /// </summary>
        public FormatSF()
        {
        }

        public FormatSF(IReaderSession readerSession, IEnvironment environment)
        {
            m_ReaderSession = readerSession;
            m_Environment = environment;
        }

        [DebugAspect(AttributeExclude = true)]
        public IAppletServiceDescription Description
        {
            // The class implements IAppletServiceDescription itself, so the description is the
            // same object.
            get { return this; }
        }

        [DebugAspect(AttributeExclude = true)]
        public Type ServiceType
        {
            // Reports the contract this service is registered under, not the concrete class.
            get { return typeof(IAppletFormat); }
        }

        [DebugAspect(AttributeExclude = true)]
        public string DisplayName(CultureInfo culture)
        {
            // The culture argument is ignored; the same text is returned for every culture.
            return "FormatSF initialization service";
        }

        /// <summary>
        /// Looks up the export named after the delegate type T, so
        /// LoadFunction&lt;GetErrorMessage&gt; resolves "GetErrorMessage"; a missing export raises
        /// Win32Exception instead of returning null.
        /// </summary>
        T LoadFunction<T>(NativeLibraryHandle handle) where T : class
        {
            IntPtr pFnc = GetProcAddress(handle.Handle, typeof(T).Name);

            if (pFnc == IntPtr.Zero)
            {
                throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
            }

            return (Marshal.GetDelegateForFunctionPointer(pFnc, typeof(T)) as T);
        }

        private ExecuteScenario GetScenarioFunc(Guid scenarioGuid)
        {
            // The handle is stored rather than disposed because GetLastErrorMessage must load
            // GetErrorMessage from the same library after a failed call.
            m_CurrentHandle = ((ITokenEnvironment)m_Environment).GetScenarioLibrary(scenarioGuid);
            return LoadFunction<ExecuteScenario>(m_CurrentHandle);
        }

        private byte[] StringToByteArray(string hex)
        {
            // Parses a hex string into bytes in order, e.g. "0A1B" gives {0x0A, 0x1B}; every PIN
            // and key in the parameters goes through this parse.
            return System.Runtime.Remoting.Metadata.W3cXsd2001.SoapHexBinary.Parse(hex).Value;
        }

        private byte[] GuidToByteArray(Guid guid)
        {
            // Uses the GUID's textual digit order rather than Guid.ToByteArray's mixed-endian
            // layout: "00112233-4455-6677-8899-aabbccddeeff" gives 00 11 22 33 44 55 … ff, where
            // ToByteArray would start 33 22 11 00 55 44 77 66.
            return System.Runtime.Remoting.Metadata.W3cXsd2001.SoapHexBinary.Parse(guid.ToString().ToLower().Replace("-", "")).Value;
        }

        /// <summary>
        /// Maps a plugin status to an exception; ERR_SUCCESS returns quietly, so this doubles as a
        /// status check after any native call. Scenario codes wrap the localized scenario name and
        /// the detail message into E_PLUGIN_SCENARIO, and any value not listed, including raw
        /// native codes that do not match the enum, becomes E_UNKNOWN_PLUGIN_ERROR.
        /// </summary>
        private void ThrowException(SfPluginErrors error, string message = "")
        {
            switch (error)
            {
                case SfPluginErrors.ERR_BAD_ARGUMENT:
                    // The detail message is dropped for this code.
                    throw new System.ArgumentException();
                case SfPluginErrors.ERR_INTERNAL:
                    throw new Exception(Localization.Message.E_INTERNAL);
                case SfPluginErrors.ERR_CHANGE_SO_KEY_SCENARIO:
                    throw new Exception(string.Format(Localization.Message.E_PLUGIN_SCENARIO, Localization.Message.CHANGE_SO_KEY, message));
                case SfPluginErrors.ERR_SET_INFO_SCENARIO:
                    throw new Exception(string.Format(Localization.Message.E_PLUGIN_SCENARIO, Localization.Message.SET_OWNER_INFO, message));
                case SfPluginErrors.ERR_DEINIT_SCENARIO:
                    throw new Exception(string.Format(Localization.Message.E_PLUGIN_SCENARIO, Localization.Message.DEINIT_APPLETS, message));
                case SfPluginErrors.ERR_DEINIT_LOG_SYSTEM_SCENARIO:
                    throw new Exception(string.Format(Localization.Message.E_PLUGIN_SCENARIO, Localization.Message.DEINIT_LOG_SYSTEM, message));
                case SfPluginErrors.ERR_WRITE_LOG_SCENARIO:
                    throw new Exception(string.Format(Localization.Message.E_PLUGIN_SCENARIO, Localization.Message.WRITE_SECURITY_LOG, message));
                case SfPluginErrors.ERR_INIT_LOG_SYSTEM:
                    throw new Exception(string.Format(Localization.Message.E_PLUGIN_SCENARIO, Localization.Message.INIT_LOG_SYSTEM, message));
                case SfPluginErrors.ERR_MARK_LAYOUT:
                    throw new Exception(string.Format(Localization.Message.E_PLUGIN_SCENARIO, Localization.Message.MARK_LAYOUT, message));
                case SfPluginErrors.ERR_INIT_ADMIN_TOKEN:
                    throw new Exception(string.Format(Localization.Message.E_PLUGIN_SCENARIO, Localization.Message.INIT_ADMIN_TOKEN, message));
                case SfPluginErrors.ERR_INIT_USER_TOKEN:
                    throw new Exception(string.Format(Localization.Message.E_PLUGIN_SCENARIO, Localization.Message.INIT_USER_TOKEN, message));
                case SfPluginErrors.ERR_WRITE_ISO:
                    throw new Exception(string.Format(Localization.Message.E_PLUGIN_SCENARIO, Localization.Message.WRITE_ISO, message));
                case SfPluginErrors.ERR_SUCCESS:
                    return;
                default:
                    throw new Exception(Localization.Message.E_UNKNOWN_PLUGIN_ERROR);
            }
        }
        /// <summary>
        /// Turns a second-style scenario return code into localized text: the high 16 bits choose a
        /// message template and the low 16 bits an optional detail string. The result is then
        /// thrown under the scenario's own error kind.
        /// </summary>
        private void InitPluginThrowException(SfPluginErrors scenarion, UInt32 errorCode)
        {
            string errMessagePrefix = string.Empty;
            string errPostCode = string.Empty;
            try
            {
                // Formats without zero padding: errorCode 0x00030005 gives the key
                // "ERR_PLUGIN_0x30000", and the detail key becomes "ERR_PLUGIN_0x30000_CODE_0x5".
                string errorResourceName = string.Format("ERR_PLUGIN_{0}", string.Format("0x{0:X}", errorCode & 0xFFFF0000));
                errMessagePrefix = Aladdin.CAPI.SCard.SF.Localization.Message.ResourceManager.GetString(errorResourceName);
                errPostCode = Aladdin.CAPI.SCard.SF.Localization.Message.ResourceManager.GetString(string.Format("{0}_CODE_{1}", errorResourceName, string.Format("0x{0:X}", errorCode & 0xFFFF)));
                // When no detail resource exists, GetString returns null and the low word itself
                // (for 0x00030005, "0x5") is put into the template instead.
                errMessagePrefix = string.Format(errMessagePrefix, (errPostCode == null) ? string.Format("0x{0:X}", (UInt16)(errorCode & 0xFFFF)) : errPostCode);
            }
            catch(Exception ex)
            {
                // Any failure while building the text, such as a missing template that leaves a
                // null format string, is replaced by that exception's own message, so a scenario
                // error is still raised.
                errMessagePrefix = ex.Message;
            }
            // Callers pass a scenario-specific code, never ERR_SUCCESS, so this always throws.
            ThrowException(scenarion, errMessagePrefix);
        }

        /// <summary>
        /// Fetches the last error text from the library kept in m_CurrentHandle, using the two-call
        /// size protocol of GetErrorMessage. It is decoded as ASCII. If either call fails, that
        /// status is thrown instead of the scenario's own error.
        /// </summary>
        private string GetLastErrorMessage()
        {
            var getErrorMessageFunc = LoadFunction<GetErrorMessage>(m_CurrentHandle);
            GCHandle pinned_error = new GCHandle();
            UInt32 errorBufSize = 0;
            IntPtr errBufRef = IntPtr.Zero;
            // First call with a zero pointer only obtains the buffer size.
            var retCode = getErrorMessageFunc(errBufRef, out errorBufSize);
            byte[] errorBuf = null;
            // A failed size query throws here, before any memory is allocated, so the finally
            // block has nothing to release.
            ThrowException((SfPluginErrors)retCode);

            try
            {
                errorBuf = new byte[errorBufSize];
                // Pinned so the address stored in the Blob stays valid while the native code
                // writes into it.
                pinned_error = GCHandle.Alloc(errorBuf, GCHandleType.Pinned);

                Blob errorBlob = new Blob();
                errorBlob.ptr = pinned_error.AddrOfPinnedObject();
                errorBlob.size = (UInt32)errorBuf.Length;
                // The native side receives a pointer to a Blob, so the Blob itself is copied into
                // unmanaged memory.
                errBufRef = Marshal.AllocHGlobal(Marshal.SizeOf(errorBlob));
                Marshal.StructureToPtr(errorBlob, errBufRef, false);
                retCode = getErrorMessageFunc(errBufRef, out errorBufSize);

                ThrowException((SfPluginErrors)retCode);
            }
            finally
            {
                // Both the unmanaged Blob and the pin are released even if the second call throws.
                if (errBufRef != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(errBufRef);
                }
                if (pinned_error.IsAllocated)
                {
                    pinned_error.Free();
                }
            }

            // The bytes stay in the managed array after unpinning, so decoding after the finally
            // block is valid.
            return Encoding.ASCII.GetString(errorBuf);
        }

        /// <summary>
        /// Replaces the card's SO key: currentSOPIN is the key now on the card and soPIN is the new
        /// one, both as hex. On failure the library's own error text is attached.
        /// </summary>
        private void ChangeSoPinScenario(FormatParams formatParams)
        {
            // Must run before anything that can call GetLastErrorMessage, because it sets
            // m_CurrentHandle to this scenario's library.
            var executeScenario = GetScenarioFunc(mChangeSoPinScenarioGuid);
            byte[] readerName = Encoding.ASCII.GetBytes(m_ReaderSession.Reader.Name);
            byte[] oldSoPin = StringToByteArray(formatParams["currentSOPIN"].Value);
            byte[] newSoPin = StringToByteArray(formatParams["soPIN"].Value);
            GCHandle pinned_readerName = new GCHandle();
            IntPtr paramsRef = IntPtr.Zero;

            try
            {
                // Only a pointer and a length go into DeviceId, so the name bytes must stay pinned
                // until the native call returns.
                pinned_readerName = GCHandle.Alloc(readerName, GCHandleType.Pinned);
                var guid = new GuidType();
                guid.data = GuidToByteArray(this.mChangeSoPinScenarioGuid);
                var deviceId = new DeviceId();
                deviceId.readerName.ptr = pinned_readerName.AddrOfPinnedObject();
                deviceId.readerName.size = (UInt32)readerName.Length;
                var changeSoPinParams = new ChangeSoKeyParam();
                changeSoPinParams.oldSoKey = oldSoPin;
                changeSoPinParams.newSoKey = newSoPin;
                paramsRef = Marshal.AllocHGlobal(Marshal.SizeOf(changeSoPinParams));
                // Copies the struct into freshly allocated memory; false because there is no
                // earlier content to release.
                Marshal.StructureToPtr(changeSoPinParams, paramsRef, false);
                UInt32 errCode = executeScenario(ref guid, ref deviceId, paramsRef);
                if(errCode != (UInt32)SfPluginErrors.ERR_SUCCESS)
                {
                    // The native return code is cast straight to SfPluginErrors, so ThrowException
                    // picks the message by the plugin's numeric code.
                    ThrowException((SfPluginErrors)errCode, GetLastErrorMessage());
                }
            }
            finally
            {
                // Runs on success and failure alike; each release is guarded because an exception
                // before allocation leaves the handle or pointer unset.
                if (pinned_readerName.IsAllocated)
                {
                    pinned_readerName.Free();
                }
                if (paramsRef != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(paramsRef);
                }
            }
        }

        /// <summary>
        /// Writes the owner details, encoded as UTF-8, to the card, authenticating with the SO key
        /// that is on the card at this point in Execute.
        /// </summary>
        private void SetInfoScenario(FormatParams formatParams)
        {
            var executeScenario = GetScenarioFunc(mSetInfoScenarioGuid);
            byte[] readerName = Encoding.ASCII.GetBytes(m_ReaderSession.Reader.Name);
            byte[] fullName = Encoding.UTF8.GetBytes(formatParams["fullName"].Value);
            byte[] militaryUnit = Encoding.UTF8.GetBytes(formatParams["militaryUnit"].Value);
            byte[] militaryRank = Encoding.UTF8.GetBytes(formatParams["militaryRank"].Value);
            byte[] positionHeld = Encoding.UTF8.GetBytes(formatParams["positionHeld"].Value);
            byte[] personalNumber = Encoding.UTF8.GetBytes(formatParams["personalNumber"].Value);
            byte[] label = Encoding.UTF8.GetBytes(formatParams["label"].Value);
            byte[] soKey = null;
            // If the change-key scenario is enabled, it has already run, so the card now holds
            // soPIN; otherwise it still holds currentSOPIN. For example, with the flag set,
            // currentSOPIN "1111" and soPIN "2222", "2222" is used.
            if (formatParams["changeSoPinScenario"].ValueAsBoolean)
            {
                soKey = StringToByteArray(formatParams["soPIN"].Value);
            }
            else
            {
                soKey = StringToByteArray(formatParams["currentSOPIN"].Value);
            }
            GCHandle pinned_readerName = new GCHandle();
            GCHandle pinned_fullName = new GCHandle();
            GCHandle pinned_militaryUnit = new GCHandle();
            GCHandle pinned_militaryRank = new GCHandle();
            GCHandle pinned_positionHeld = new GCHandle();
            GCHandle pinned_personalNumber = new GCHandle();
            GCHandle pinned_label = new GCHandle();
            IntPtr paramsRef = IntPtr.Zero;

            try
            {
                // Every text field is passed as a pointer and length pair, so all seven buffers
                // stay pinned through the native call.
                pinned_readerName = GCHandle.Alloc(readerName, GCHandleType.Pinned);
                pinned_fullName = GCHandle.Alloc(fullName, GCHandleType.Pinned);
                pinned_militaryUnit = GCHandle.Alloc(militaryUnit, GCHandleType.Pinned);
                pinned_militaryRank = GCHandle.Alloc(militaryRank, GCHandleType.Pinned);
                pinned_positionHeld = GCHandle.Alloc(positionHeld, GCHandleType.Pinned);
                pinned_personalNumber = GCHandle.Alloc(personalNumber, GCHandleType.Pinned);
                pinned_label = GCHandle.Alloc(label, GCHandleType.Pinned);
                var guid = new GuidType();
                guid.data = GuidToByteArray(this.mSetInfoScenarioGuid);
                var deviceId = new DeviceId();
                deviceId.readerName.ptr = pinned_readerName.AddrOfPinnedObject();
                deviceId.readerName.size = (UInt32)readerName.Length;
                var setInfoParams = new SetInfoParam();
                setInfoParams.soKey = soKey;
                setInfoParams.fullName.ptr = pinned_fullName.AddrOfPinnedObject();
                setInfoParams.fullName.size = (UInt32)fullName.Length;
                setInfoParams.militaryUnit.ptr = pinned_militaryUnit.AddrOfPinnedObject();
                setInfoParams.militaryUnit.size = (UInt32)militaryUnit.Length;
                setInfoParams.militaryRank.ptr = pinned_militaryRank.AddrOfPinnedObject();
                setInfoParams.militaryRank.size = (UInt32)militaryRank.Length;
                setInfoParams.positionHeld.ptr = pinned_positionHeld.AddrOfPinnedObject();
                setInfoParams.positionHeld.size = (UInt32)positionHeld.Length;
                setInfoParams.personalNumber.ptr = pinned_personalNumber.AddrOfPinnedObject();
                setInfoParams.personalNumber.size = (UInt32)personalNumber.Length;
                setInfoParams.label.ptr = pinned_label.AddrOfPinnedObject();
                setInfoParams.label.size = (UInt32)label.Length;
                paramsRef = Marshal.AllocHGlobal(Marshal.SizeOf(setInfoParams));
                Marshal.StructureToPtr(setInfoParams, paramsRef, false);
                UInt32 errCode = executeScenario(ref guid, ref deviceId, paramsRef);
                if (errCode != (UInt32)SfPluginErrors.ERR_SUCCESS)
                {
                    ThrowException((SfPluginErrors)errCode, GetLastErrorMessage());
                }
            }
            finally
            {
                // Each pin is checked on its own because an exception partway through pinning
                // leaves the later handles unallocated.
                if (pinned_readerName.IsAllocated)
                {
                    pinned_readerName.Free();
                }
                if (paramsRef != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(paramsRef);
                }
                if (pinned_fullName.IsAllocated)
                {
                    pinned_fullName.Free();
                }
                if (pinned_militaryUnit.IsAllocated)
                {
                    pinned_militaryUnit.Free();
                }
                if (pinned_militaryRank.IsAllocated)
                {
                    pinned_militaryRank.Free();
                }
                if (pinned_positionHeld.IsAllocated)
                {
                    pinned_positionHeld.Free();
                }
                if (pinned_personalNumber.IsAllocated)
                {
                    pinned_personalNumber.Free();
                }
                if (pinned_label.IsAllocated)
                {
                    pinned_label.Free();
                }
            }
        }

        /// <summary>
        /// Erases the card's applets using currentSOPIN only; Execute copies soPIN into
        /// currentSOPIN first when the key was just changed. Afterwards it waits for the card to
        /// come back.
        /// </summary>
        private void DeinitScenario(FormatParams formatParams)
        {
            var executeScenario = GetScenarioFunc(mDeinitScenarioGuid);
            byte[] readerName = Encoding.ASCII.GetBytes(m_ReaderSession.Reader.Name);
            byte[] soKey = StringToByteArray(formatParams["currentSOPIN"].Value);
            GCHandle pinned_readerName = new GCHandle();
            IntPtr paramsRef = IntPtr.Zero;

            try
            {
                pinned_readerName = GCHandle.Alloc(readerName, GCHandleType.Pinned);
                var guid = new GuidType();
                guid.data = GuidToByteArray(this.mDeinitScenarioGuid);
                var deviceId = new DeviceId();
                deviceId.readerName.ptr = pinned_readerName.AddrOfPinnedObject();
                deviceId.readerName.size = (UInt32)readerName.Length;
                var deinitParams = new DeinitParam();
                deinitParams.soKey = soKey;
                paramsRef = Marshal.AllocHGlobal(Marshal.SizeOf(deinitParams));
                Marshal.StructureToPtr(deinitParams, paramsRef, false);
                UInt32 errCode = executeScenario(ref guid, ref deviceId, paramsRef);
                if (errCode != (UInt32)SfPluginErrors.ERR_SUCCESS)
                {
                    ThrowException((SfPluginErrors)errCode, GetLastErrorMessage());
                }
            }
            finally
            {
                if (pinned_readerName.IsAllocated)
                {
                    pinned_readerName.Free();
                }
                if (paramsRef != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(paramsRef);
                }
            }
            // Reached only on success; a failed erase throws before the wait.
            WaitForCardConnection();
        }

        /// <summary>
        /// Polls up to 30 times, 2 s apart, for a reader with the session's name that holds a card,
        /// then always sleeps m_cWaitTimeout more. If the card appears on the third check, the wait
        /// is 2 + 2 + 5 = 9 s. If it never appears, the wait is about 65 s and the method returns
        /// without an error.
        /// </summary>
        private void WaitForCardConnection()
        {
            for (int i = 0; i < 30; i++)
            {
                // Matches by reader name because the earlier card object may no longer be valid
                // after the reset.
                if ((((CardSystem)PCSC.CardSystem.Instance).EnumerateReaders(Scope.Any).FirstOrDefault(r => r.GetCard() != null && r.Name == m_ReaderSession.Reader.Name)) != null)
                {
                    break;
                }
                Thread.Sleep(2000);
            }
            // Runs even when the card was found on the first check, so every erase costs at least
            // 5 s.
            Thread.Sleep(this.m_cWaitTimeout);
        }

        /// <summary>
        /// Clears the card's log system, choosing the SO key the same way as SetInfoScenario,
        /// because the change-key scenario may already have run.
        /// </summary>
        private void DeinitLogSystemScenario(FormatParams formatParams)
        {
            var executeScenario = GetScenarioFunc(mDeinitLogSystemScenarioGuid);
            byte[] readerName = Encoding.ASCII.GetBytes(m_ReaderSession.Reader.Name);
            byte[] soKey = null;
            if (formatParams["changeSoPinScenario"].ValueAsBoolean)
            {
                soKey = StringToByteArray(formatParams["soPIN"].Value);
            }
            else
            {
                soKey = StringToByteArray(formatParams["currentSOPIN"].Value);
            }
            GCHandle pinned_readerName = new GCHandle();
            IntPtr paramsRef = IntPtr.Zero;

            try
            {
                pinned_readerName = GCHandle.Alloc(readerName, GCHandleType.Pinned);
                var guid = new GuidType();
                guid.data = GuidToByteArray(this.mDeinitLogSystemScenarioGuid);
                var deviceId = new DeviceId();
                deviceId.readerName.ptr = pinned_readerName.AddrOfPinnedObject();
                deviceId.readerName.size = (UInt32)readerName.Length;
                var deinitParams = new DeinitLogSystemParam();
                deinitParams.soKey = soKey;
                paramsRef = Marshal.AllocHGlobal(Marshal.SizeOf(deinitParams));
                Marshal.StructureToPtr(deinitParams, paramsRef, false);
                UInt32 errCode = executeScenario(ref guid, ref deviceId, paramsRef);
                if (errCode != (UInt32)SfPluginErrors.ERR_SUCCESS)
                {
                    ThrowException((SfPluginErrors)errCode, GetLastErrorMessage());
                }
            }
            finally
            {
                if (pinned_readerName.IsAllocated)
                {
                    pinned_readerName.Free();
                }
                if (paramsRef != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(paramsRef);
                }
            }
        }

        /// <summary>
        /// Appends an event record to the card's log, tagged with host name, user name (both ASCII)
        /// and a MAC address; Execute calls it after erase-only runs and after each token
        /// initialisation.
        /// </summary>
        private void WriteLogScenario(FormatParams formatParams, JournalsEvents eventCode)
        {
            var executeScenario = GetScenarioFunc(mWriteLogScenarioGuid);
            byte[] readerName = Encoding.ASCII.GetBytes(m_ReaderSession.Reader.Name);
            byte[] hostName = Encoding.ASCII.GetBytes(formatParams["hostName"].Value);
            byte[] userName = Encoding.ASCII.GetBytes(formatParams["userName"].Value);
            byte[] mac = StringToByteArray(formatParams["mac"].Value);

            // The MAC must parse to exactly 6 bytes, e.g. "001A2B3C4D5E"; the check comes before
            // any pinning, so nothing needs releasing when it throws.
            if (mac.Length != 6)
            {
                throw new System.ArgumentException("mac");
            }

            GCHandle pinned_readerName = new GCHandle();
            GCHandle pinned_hostName = new GCHandle();
            GCHandle pinned_userName = new GCHandle();
            IntPtr paramsRef = IntPtr.Zero;

            try
            {
                pinned_readerName = GCHandle.Alloc(readerName, GCHandleType.Pinned);
                pinned_hostName = GCHandle.Alloc(hostName, GCHandleType.Pinned);
                pinned_userName = GCHandle.Alloc(userName, GCHandleType.Pinned);
                var guid = new GuidType();
                guid.data = GuidToByteArray(this.mWriteLogScenarioGuid);
                var deviceId = new DeviceId();
                deviceId.readerName.ptr = pinned_readerName.AddrOfPinnedObject();
                deviceId.readerName.size = (UInt32)readerName.Length;
                var writeLogMessageParams = new WriteLogMessageParam();
                writeLogMessageParams.mac = mac;
                writeLogMessageParams.userName.ptr = pinned_userName.AddrOfPinnedObject();
                writeLogMessageParams.userName.size = (UInt32)userName.Length;
                writeLogMessageParams.hostName.ptr = pinned_hostName.AddrOfPinnedObject();
                writeLogMessageParams.hostName.size = (UInt32)hostName.Length;
                writeLogMessageParams.eventCode = (UInt32)eventCode;
                paramsRef = Marshal.AllocHGlobal(Marshal.SizeOf(writeLogMessageParams));
                Marshal.StructureToPtr(writeLogMessageParams, paramsRef, false);
                UInt32 errCode = executeScenario(ref guid, ref deviceId, paramsRef);
                if (errCode != (UInt32)SfPluginErrors.ERR_SUCCESS)
                {
                    ThrowException((SfPluginErrors)errCode, GetLastErrorMessage());
                }
            }
            finally
            {
                if (pinned_readerName.IsAllocated)
                {
                    pinned_readerName.Free();
                }
                if (paramsRef != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(paramsRef);
                }
                if (pinned_userName.IsAllocated)
                {
                    pinned_userName.Free();
                }
                if (pinned_hostName.IsAllocated)
                {
                    pinned_hostName.Free();
                }
            }
        }

        /// <summary>
        /// Second-style scenario: the device is named rather than opened, the scenario id is passed
        /// as a pinned byte pointer, and failures are turned into text through resources. The key
        /// comes from soPIN, not currentSOPIN, so soPIN must hold the card's key whether or not it
        /// was changed. m_CurrentHandle is not used.
        /// </summary>
        private void InitLogSystemScenario(FormatParams formatParams)
        {
            UInt32 ret = 0x0;
            GCHandle pinned_scenID = new GCHandle();
            try
            {

                DeviceHandle hDev = new DeviceHandle();
                hDev.ReaderHandle = 0; // We work with reader NAME
                hDev.ReaderName = m_ReaderSession.Reader.Name;

                byte[] scenID = GuidToByteArray(mInitLogSystemScenarioGuid);
                pinned_scenID = GCHandle.Alloc(scenID, GCHandleType.Pinned);
                IntPtr pScenID = pinned_scenID.AddrOfPinnedObject();

                // Scenario parameters
                InitLogSystemParameters parameters = new InitLogSystemParameters();
                // Each entry writes its value into the struct field passed by reference; the keys,
                // including "envoronmentTime" as spelled, must match the names used by whoever
                // fills FormatParams.
                formatParams["nsdBlockable"].writeValue(ref parameters.NSDBlockable);
                formatParams["ccidBlockable"].writeValue(ref parameters.CCIDBlockable);
                formatParams["secureBlockable"].writeValue(ref parameters.SecureBlockable);
                formatParams["nsdSize"].writeValue(ref parameters.NSDSize);
                formatParams["ccidSize"].writeValue(ref parameters.CCIDSize);
                formatParams["secureSize"].writeValue(ref parameters.SecureSize);
                formatParams["envoronmentTime"].writeValue(ref parameters.EnvoronmentTime);
                formatParams["initTime"].writeValue(ref parameters.InitTime);
                parameters.SoKey = System.Runtime.Remoting.Metadata.W3cXsd2001.SoapHexBinary.Parse(formatParams["soPIN"].Value).Value;

                IntPtr pParameters = Marshal.AllocHGlobal(Marshal.SizeOf(parameters));
                Marshal.StructureToPtr(parameters, pParameters, false);

                // The library handle is disposed when the block ends, including when
                // InitPluginThrowException throws.
                using (NativeLibraryHandle hScenLib = ((ITokenEnvironment)m_Environment).GetScenarioLibrary(mInitLogSystemScenarioGuid))
                {
                    // The export is found by the literal name "ExecuteScenario" and bound to the
                    // ExecuteScenarioM signature.
                    IntPtr pfExecuteScenario = GetProcAddress(hScenLib.Handle, "ExecuteScenario");
                    if (pfExecuteScenario == IntPtr.Zero)
                    {
                        throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
                    }

                    ExecuteScenarioM executeScenarioM = (Marshal.GetDelegateForFunctionPointer(pfExecuteScenario, typeof(ExecuteScenarioM)) as ExecuteScenarioM);
                    ret = executeScenarioM(pScenID, hDev, pParameters);

                    if (ret != (UInt32)SfPluginErrors.ERR_SUCCESS)
                    {
                        // Reported as ERR_INIT_LOG_SYSTEM, with detail text looked up from the
                        // code's high and low words.
                        InitPluginThrowException(SfPluginErrors.ERR_INIT_LOG_SYSTEM, ret);
                    }
                }
            }
            finally
            {
                if (pinned_scenID.IsAllocated)
                {
                    pinned_scenID.Free();
                }
            }
        }

        /// <summary>
        /// Splits the card storage into the three areas whose sizes are read as unsigned values,
        /// authenticating with soPIN; failures are reported as ERR_MARK_LAYOUT.
        /// </summary>
        private void MarkScenario(FormatParams formatParams)
        {
            UInt32 ret = 0x0;
            GCHandle pinned_scenID = new GCHandle();
            try
            {

                DeviceHandle hDev = new DeviceHandle();
                hDev.ReaderHandle = 0; // We work with reader NAME
                hDev.ReaderName = m_ReaderSession.Reader.Name;

                byte[] scenID = GuidToByteArray(mMarkScenarioGuid);
                pinned_scenID = GCHandle.Alloc(scenID, GCHandleType.Pinned);
                IntPtr pScenID = pinned_scenID.AddrOfPinnedObject();

                // Scenario parameters
                MarkSFParameters parameters = new MarkSFParameters();
                parameters.HiddenCDROMSize = formatParams["hiddenCDROMSize"].ValueAsUInt;
                parameters.OpenCDROMSize = formatParams["openCDROMSize"].ValueAsUInt;
                parameters.OpenRWSize = formatParams["openRWSize"].ValueAsUInt;
                parameters.SoKey = System.Runtime.Remoting.Metadata.W3cXsd2001.SoapHexBinary.Parse(formatParams["soPIN"].Value).Value;

                IntPtr pParameters = Marshal.AllocHGlobal(Marshal.SizeOf(parameters));
                Marshal.StructureToPtr(parameters, pParameters, false);

                using (NativeLibraryHandle hScenLib = ((ITokenEnvironment)m_Environment).GetScenarioLibrary(mMarkScenarioGuid))
                {
                    IntPtr pfExecuteScenario = GetProcAddress(hScenLib.Handle, "ExecuteScenario");
                    if (pfExecuteScenario == IntPtr.Zero)
                    {
                        throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
                    }

                    ExecuteScenarioM executeScenarioM = (Marshal.GetDelegateForFunctionPointer(pfExecuteScenario, typeof(ExecuteScenarioM)) as ExecuteScenarioM);
                    ret = executeScenarioM(pScenID, hDev, pParameters);

                    if (ret != (UInt32)SfPluginErrors.ERR_SUCCESS)
                    {
                        InitPluginThrowException(SfPluginErrors.ERR_MARK_LAYOUT, ret);
                    }
                }
            }
            finally
            {
                if (pinned_scenID.IsAllocated)
                {
                    pinned_scenID.Free();
                }
            }
        }

        /// <summary>
        /// Initialises the applets on the card in this session using the applets-init scenario GUID
        /// for both library and id. It passes the SO key, the MKM and MKT hex values, the PIN
        /// policy, the crypto type and the user PIN.
        /// </summary>
        private void InitAdminTokenScenario(FormatParams formatParams)
        {
            UInt32 ret = 0x0;
            GCHandle pinned_scenID = new GCHandle();
            try
            {

                DeviceHandle hDev = new DeviceHandle();
                hDev.ReaderHandle = 0; // We work with reader NAME
                hDev.ReaderName = m_ReaderSession.Reader.Name;

                byte[] scenID = GuidToByteArray(mInitAppletsScenarioGuid);
                pinned_scenID = GCHandle.Alloc(scenID, GCHandleType.Pinned);
                IntPtr pScenID = pinned_scenID.AddrOfPinnedObject();

                // Scenario parameters
                InitAppletsParameters parameters = new InitAppletsParameters();
                parameters.SoKey = System.Runtime.Remoting.Metadata.W3cXsd2001.SoapHexBinary.Parse(formatParams["soPIN"].Value).Value;
                parameters.MKM = System.Runtime.Remoting.Metadata.W3cXsd2001.SoapHexBinary.Parse(formatParams["mkm"].Value).Value;
                parameters.MKT = System.Runtime.Remoting.Metadata.W3cXsd2001.SoapHexBinary.Parse(formatParams["mkt"].Value).Value;
                formatParams["userMustChange"].writeValue(ref parameters.Ct2PasPolicyChangeReq);
                // Passes how far the chosen PIN length is above the allowed minimum: pinLen 8 with
                // Min 6 gives 2. In the default unchecked context the byte cast keeps the low 8
                // bits, so 5 with Min 6 gives 255.
                parameters.Ct2PasPolicyLenIncrease = (byte)(formatParams["pinLen"].ValueAsInt - formatParams["pinLen"].Min);
                formatParams["lower"].writeValue(ref parameters.Ct2PasPolicyLowerCase);
                formatParams["numbers"].writeValue(ref parameters.Ct2PasPolicyNumDigits);
                formatParams["special"].writeValue(ref parameters.Ct2PasPolicySpecChars);
                formatParams["upper"].writeValue(ref parameters.Ct2PasPolicyUpperCase);
                formatParams["cryptoType"].writeValue(ref parameters.CryptoType);
                formatParams["userPIN"].writeValue(ref parameters.Ct2UserPin);

                IntPtr pParameters = Marshal.AllocHGlobal(Marshal.SizeOf(parameters));
                Marshal.StructureToPtr(parameters, pParameters, false);

                using (NativeLibraryHandle hScenLib = ((ITokenEnvironment)m_Environment).GetScenarioLibrary(mInitAppletsScenarioGuid))
                {
                    IntPtr pfExecuteScenario = GetProcAddress(hScenLib.Handle, "ExecuteScenario");
                    if (pfExecuteScenario == IntPtr.Zero)
                    {
                        throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
                    }

                    ExecuteScenarioM executeScenarioM = (Marshal.GetDelegateForFunctionPointer(pfExecuteScenario, typeof(ExecuteScenarioM)) as ExecuteScenarioM);
                    ret = executeScenarioM(pScenID, hDev, pParameters);

                    if (ret != (UInt32)SfPluginErrors.ERR_SUCCESS)
                    {
                        InitPluginThrowException(SfPluginErrors.ERR_INIT_ADMIN_TOKEN, ret);
                    }
                }
            }
            finally
            {
                if (pinned_scenID.IsAllocated)
                {
                    pinned_scenID.Free();
                }
            }
        }

        /// <summary>
        /// Initialises a user token with help from an admin token in another reader. The admin card
        /// is found by its ID property and named by its reader. The same PIN policy fields as the
        /// admin scenario are used, plus the admin's SO key, user PIN and master key set index.
        /// </summary>
        private void InitUserTokenScenario(FormatParams formatParams)
        {
            UInt32 ret = 0x0;
            GCHandle pinned_scenID = new GCHandle();
            IntPtr pScenID = IntPtr.Zero;
            IntPtr pParameters = IntPtr.Zero;

            try
            {

                DeviceHandle hDev = new DeviceHandle();
                hDev.ReaderHandle = 0; // We work with reader name
                hDev.ReaderName = m_ReaderSession.Reader.Name;

                byte[] scenID = this.GuidToByteArray(this.mInitUserTokenScenarioGuid);
                pinned_scenID = GCHandle.Alloc(scenID, GCHandleType.Pinned);
                pScenID = pinned_scenID.AddrOfPinnedObject();

                // Scenario parameters
                InitUserTokenParameters parameters = new InitUserTokenParameters();
                parameters.UserTokenSoKey = System.Runtime.Remoting.Metadata.W3cXsd2001.SoapHexBinary.Parse(formatParams["soPIN"].Value).Value;
                formatParams["userMustChange"].writeValue(ref parameters.UserTokenCt2PasPolicyChangeReq);
                parameters.UserTokenCt2PasPolicyLenIncrease = (byte)(formatParams["pinLen"].ValueAsInt - formatParams["pinLen"].Min);
                formatParams["lower"].writeValue(ref parameters.UserTokenCt2PasPolicyLowerCase);
                formatParams["numbers"].writeValue(ref parameters.UserTokenCt2PasPolicyNumDigits);
                formatParams["special"].writeValue(ref parameters.UserTokenCt2PasPolicySpecChars);
                formatParams["upper"].writeValue(ref parameters.UserTokenCt2PasPolicyUpperCase);
                formatParams["cryptoType"].writeValue(ref parameters.UserTokenCryptoType);
                formatParams["userPIN"].writeValue(ref parameters.UserTokenCt2UserPin);
                // Дополниетлаьные параметры администратора
                parameters.AdminTokenHandle.ReaderHandle = 0; // Указывем имя вместо дескриптора
                // The Where clause drops readers without a card, so GetCard() is non-null in the
                // ID comparison; the first reader whose card ID equals adminTokenID is chosen.
                var reader = ((CardSystem)PCSC.CardSystem.Instance).EnumerateReaders(Scope.Any).Where(r => r.GetCard() != null).FirstOrDefault(r => r.GetCard().GetProperty(Environment.PropIFD.ID) == formatParams["adminTokenID"].Value);
                if(reader == null)
                {
                    // Thrown before the parameter block is allocated, naming the ID that was
                    // looked for.
                    throw new Exception(string.Format(Localization.Message.E_ADMIN_TOKEN_NOT_FOUND, formatParams["adminTokenID"].Value));
                }
                // Like the device handle, the admin token is identified by reader name with handle
                // 0.
                parameters.AdminTokenHandle.ReaderName = reader.Name;
                parameters.AdminTokenSoKey = System.Runtime.Remoting.Metadata.W3cXsd2001.SoapHexBinary.Parse(formatParams["adminTokenSOPIN"].Value).Value;
                formatParams["adminTokenUserPin"].writeValue(ref parameters.AdminTokenCt2UserPin);
                formatParams["mkSetIndex"].writeValue(ref parameters.AdminTokenMasterKeySetIndex);

                pParameters = Marshal.AllocHGlobal(Marshal.SizeOf(parameters));
                Marshal.StructureToPtr(parameters, pParameters, false);

                using (NativeLibraryHandle hScenLib = ((ITokenEnvironment)m_Environment).GetScenarioLibrary(mInitUserTokenScenarioGuid))
                {
                    IntPtr pfExecuteScenario = GetProcAddress(hScenLib.Handle, "ExecuteScenario");
                    if (pfExecuteScenario == IntPtr.Zero)
                    {
                        throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
                    }

                    ExecuteScenarioM executeScenarioM = (Marshal.GetDelegateForFunctionPointer(pfExecuteScenario, typeof(ExecuteScenarioM)) as ExecuteScenarioM);
                    ret = executeScenarioM(pScenID, hDev, pParameters);

                    if (ret != (UInt32)SfPluginErrors.ERR_SUCCESS)
                    {
                        InitPluginThrowException(SfPluginErrors.ERR_INIT_USER_TOKEN, ret);
                    }
                }
            }
            finally
            {
                if (pinned_scenID.IsAllocated)
                {
                    pinned_scenID.Free();
                }
            }
        }
        /// <summary>
        /// Writes the open and hidden ISO images, given by file path, to the card in this session
        /// using soPIN; failures are reported as ERR_WRITE_ISO.
        /// </summary>
        private void WriteISOAdminScenario(FormatParams formatParams)
        {
            UInt32 ret = 0x0;
            GCHandle pinned_scenID = new GCHandle();
            try
            {

                DeviceHandle hDev = new DeviceHandle();
                hDev.ReaderHandle = 0; // We work with reader NAME
                hDev.ReaderName = m_ReaderSession.Reader.Name;

                byte[] scenID = GuidToByteArray(mWriteISOAdminScenarioGuid);
                pinned_scenID = GCHandle.Alloc(scenID, GCHandleType.Pinned);
                IntPtr pScenID = pinned_scenID.AddrOfPinnedObject();

                // Scenario parameters
                WriteISOAdminParameters parameters = new WriteISOAdminParameters();
                parameters.SoKey = System.Runtime.Remoting.Metadata.W3cXsd2001.SoapHexBinary.Parse(formatParams["soPIN"].Value).Value;
                formatParams["openISOFilePath"].writeValue(ref parameters.OpenISOPath);
                formatParams["hiddenISOFilePath"].writeValue(ref parameters.HiddenISOPath);

                IntPtr pParameters = Marshal.AllocHGlobal(Marshal.SizeOf(parameters));
                Marshal.StructureToPtr(parameters, pParameters, false);

                using (NativeLibraryHandle hScenLib = ((ITokenEnvironment)m_Environment).GetScenarioLibrary(mWriteISOAdminScenarioGuid))
                {
                    IntPtr pfExecuteScenario = GetProcAddress(hScenLib.Handle, "ExecuteScenario");
                    if (pfExecuteScenario == IntPtr.Zero)
                    {
                        throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
                    }

                    ExecuteScenarioM executeScenarioM = (Marshal.GetDelegateForFunctionPointer(pfExecuteScenario, typeof(ExecuteScenarioM)) as ExecuteScenarioM);
                    ret = executeScenarioM(pScenID, hDev, pParameters);

                    if (ret != (UInt32)SfPluginErrors.ERR_SUCCESS)
                    {
                        InitPluginThrowException(SfPluginErrors.ERR_WRITE_ISO, ret);
                    }
                }
            }
            finally
            {
                if (pinned_scenID.IsAllocated)
                {
                    pinned_scenID.Free();
                }
            }
        }
        /// <summary>
        /// Same image write for a user token, with the admin token located by adminTokenID exactly
        /// as in InitUserTokenScenario; it shares ERR_WRITE_ISO with the admin variant, so the
        /// messages do not tell the two apart.
        /// </summary>
        private void WriteISOUserScenario(FormatParams formatParams)
        {
            UInt32 ret = 0x0;
            GCHandle pinned_scenID = new GCHandle();
            IntPtr pScenID = IntPtr.Zero;
            IntPtr pParameters = IntPtr.Zero;

            try
            {

                DeviceHandle hDev = new DeviceHandle();
                hDev.ReaderHandle = 0; // We work with reader name
                hDev.ReaderName = m_ReaderSession.Reader.Name;

                byte[] scenID = this.GuidToByteArray(this.mWriteISOUserScenarioGuid);
                pinned_scenID = GCHandle.Alloc(scenID, GCHandleType.Pinned);
                pScenID = pinned_scenID.AddrOfPinnedObject();

                // Scenario parameters
                WriteISOUserParameters parameters = new WriteISOUserParameters();
                parameters.UserTokenSoKey = System.Runtime.Remoting.Metadata.W3cXsd2001.SoapHexBinary.Parse(formatParams["soPIN"].Value).Value;
                formatParams["openISOFilePath"].writeValue(ref parameters.OpenISOPath);
                formatParams["hiddenISOFilePath"].writeValue(ref parameters.HiddenISOPath);
                // Дополниетлаьные параметры администратора
                parameters.AdminTokenHandle.ReaderHandle = 0; // Указывем имя вместо дескриптора
                var reader = ((CardSystem)PCSC.CardSystem.Instance).EnumerateReaders(Scope.Any).Where(r => r.GetCard() != null).FirstOrDefault(r => r.GetCard().GetProperty(Environment.PropIFD.ID) == formatParams["adminTokenID"].Value);
                if (reader == null)
                {
                    throw new Exception(string.Format(Localization.Message.E_ADMIN_TOKEN_NOT_FOUND, formatParams["adminTokenID"].Value));
                }
                parameters.AdminTokenHandle.ReaderName = reader.Name;
                parameters.AdminTokenSoKey = System.Runtime.Remoting.Metadata.W3cXsd2001.SoapHexBinary.Parse(formatParams["adminTokenSOPIN"].Value).Value;

                pParameters = Marshal.AllocHGlobal(Marshal.SizeOf(parameters));
                Marshal.StructureToPtr(parameters, pParameters, false);

                using (NativeLibraryHandle hScenLib = ((ITokenEnvironment)m_Environment).GetScenarioLibrary(mWriteISOUserScenarioGuid))
                {
                    IntPtr pfExecuteScenario = GetProcAddress(hScenLib.Handle, "ExecuteScenario");
                    if (pfExecuteScenario == IntPtr.Zero)
                    {
                        throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
                    }

                    ExecuteScenarioM executeScenarioM = (Marshal.GetDelegateForFunctionPointer(pfExecuteScenario, typeof(ExecuteScenarioM)) as ExecuteScenarioM);
                    ret = executeScenarioM(pScenID, hDev, pParameters);

                    if (ret != (UInt32)SfPluginErrors.ERR_SUCCESS)
                    {
                        InitPluginThrowException(SfPluginErrors.ERR_WRITE_ISO, ret);
                    }
                }
            }
            finally
            {
                if (pinned_scenID.IsAllocated)
                {
                    pinned_scenID.Free();
                }
            }
        }

        /// <summary>
        /// Runs each enabled scenario in the order below. The first exception stops the remaining
        /// ones, and steps already done are not undone.
        /// </summary>
        public void Execute(FormatParams formatParams, ProgressCallback formatStatus)
        {
            try
            {
                // Runs first so later scenarios can authenticate with the new key in soPIN.
                if (formatParams["changeSoPinScenario"].ValueAsBoolean)
                {
                    ChangeSoPinScenario(formatParams);
                }
                if (formatParams["deinitScenario"].ValueAsBoolean)
                {
                    if (formatParams["changeSoPinScenario"].ValueAsBoolean)
                    {
                        // Changes the caller's FormatParams as well: after this, currentSOPIN
                        // holds the new key for DeinitScenario and for any later reader of the
                        // parameters.
                        formatParams["currentSOPIN"].Value = formatParams["soPIN"].Value;
                    }
                    DeinitScenario(formatParams);
                    // An erase-only run logs EVENT_ERASE_SD; when either init scenario follows,
                    // that init writes its own log event instead.
                    if (!formatParams["initAdminScenario"].ValueAsBoolean && !formatParams["initUserScenario"].ValueAsBoolean)
                    {
                        WriteLogScenario(formatParams, JournalsEvents.EVENT_ERASE_SD);
                    }
                }
                if (formatParams["setInfoScenario"].ValueAsBoolean)
                {
                    SetInfoScenario(formatParams);
                }
                if (formatParams["deinitLogSystemScenario"].ValueAsBoolean)
                {
                    DeinitLogSystemScenario(formatParams);
                }
                if (formatParams["initLogSystemScenario"].ValueAsBoolean)
                {
                    InitLogSystemScenario(formatParams);
                }
                if (formatParams["markScenario"].ValueAsBoolean)
                {
                    MarkScenario(formatParams);
                }
                // Each init is logged only after it succeeds, since a failed init throws before
                // WriteLogScenario.
                if (formatParams["initAdminScenario"].ValueAsBoolean)
                {
                    InitAdminTokenScenario(formatParams);
                    WriteLogScenario(formatParams, JournalsEvents.EVENT_INIT_ADMIN);
                }
                if (formatParams["initUserScenario"].ValueAsBoolean)
                {
                    InitUserTokenScenario(formatParams);
                    WriteLogScenario(formatParams, JournalsEvents.EVENT_INIT_USER);
                }
                if (formatParams["writeISOAdminScenario"].ValueAsBoolean)
                {
                    WriteISOAdminScenario(formatParams);
                }
                if (formatParams["writeISOUserScenario"].ValueAsBoolean)
                {
                    WriteISOUserScenario(formatParams);
                }
                // Reached only when every enabled scenario succeeded; with no flags set it still
                // reports success.
                formatStatus(m_ReaderSession, true, "SF applet formatted successfully");
            }
            catch(Exception ex)
            {
                // Any failure, including a missing parameter key, is reported with the full
                // exception text and not rethrown, so callers learn the outcome only through the
                // callback.
                formatStatus(m_ReaderSession, false, ex.ToString());
            }
        }

        public Thread ExecuteAsync(FormatParams formatParams, ProgressCallback formatStatus)
        {
            // Thread defaults to a foreground thread, so the process stays alive until formatting
            // ends; the result arrives only through formatStatus.
            Thread asyncExec = new Thread(() => Execute(formatParams, formatStatus));
            asyncExec.Start();
            // The started thread is returned so a caller can Join it.
            return asyncExec;
        }

        [DebugAspect(AttributeExclude = true)]
        public bool IsFormatted()
        {
            // Reports true without reading the card.
            return true;
        }

        public void Select()
        {
            // Selecting the applet is not provided by this service; callers must not rely on it.
            throw new NotSupportedException();
        }
    }
}
