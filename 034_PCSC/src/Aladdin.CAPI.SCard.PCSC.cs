using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

internal class Module1
{
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?SCardGetCardTypeProviderNameW@@YAJQ_KPEB_WI0PEAI@Z", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern unsafe int SCardGetCardTypeProviderNameW(ulong p0, char* p1, uint p2, char* p3, uint* p4);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?SCardFreeMemory@@YAJQ_KPEB_W@Z", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern unsafe int SCardFreeMemory(ulong p0, void* p1);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?SCardListCardsW@@YAJQ_KPEBE_KPEB_WPEAI@Z", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern unsafe int SCardListCardsW(ulong p0, byte* p1, _GUID* p2, uint p3, char* p4, uint* p5);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?SCardReleaseContext@@YAJQ_K@Z", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern int SCardReleaseContext(ulong p0);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?SCardUIDlgSelectCardW@@YAJPEAU_OPENCARDNAME_EXW@@@Z", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern unsafe int SCardUIDlgSelectCardW(OPENCARDNAME_EXW* p0);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?SCardDisconnect@@YAJQ_KI@Z", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern int SCardDisconnect(ulong p0, uint p1);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?SCardConnectW@@YAJQ_KPEB_WIIPEA_KPEAI@Z", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern unsafe int SCardConnectW(ulong p0, char* p1, uint p2, uint p3, ulong* p4, uint* p5);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?SCardGetStatusChangeW@@YAJQ_KIPEAU_SCARD_READERSTATEW@@I@Z", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern unsafe int SCardGetStatusChangeW(ulong p0, uint p1, SCARD_READERSTATEW* p2, uint p3);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?SCardForgetReaderW@@YAJQ_KPEB_W@Z", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern unsafe int SCardForgetReaderW(ulong p0, char* p1);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?SCardIntroduceReaderW@@YAJQ_KPEB_W0@Z", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern unsafe int SCardIntroduceReaderW(ulong p0, char* p1, char* p2);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?SCardForgetCardTypeW@@YAJQ_KPEB_W@Z", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern unsafe int SCardForgetCardTypeW(ulong p0, char* p1);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?SCardSetCardTypeProviderNameW@@YAJQ_KPEB_WI0@Z", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern unsafe int SCardSetCardTypeProviderNameW(ulong p0, char* p1, uint p2, char* p3);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?SCardIntroduceCardTypeW@@YAJQ_KPEB_WPEB_KAEAKKQELI1I@Z", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern unsafe int SCardIntroduceCardTypeW(ulong p0, char* p1, _GUID* p2, _GUID* p3, uint p4, byte* p5, byte* p6, uint p7);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?SCardForgetReaderGroupW@@YAJQ_KPEB_W@Z", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern unsafe int SCardForgetReaderGroupW(ulong p0, char* p1);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?SCardIntroduceReaderGroupW@@YAJQ_KPEB_W@Z", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern unsafe int SCardIntroduceReaderGroupW(ulong p0, char* p1);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?SCardListReaderGroupsW@@YAJQ_KPEB_WPEAI@Z", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern unsafe int SCardListReaderGroupsW(ulong p0, char* p1, uint* p2);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?SCardEstablishContext@@YAJIPEBX0PEA_K@Z", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern unsafe int SCardEstablishContext(uint p0, void* p1, void* p2, ulong* p3);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?SCardRemoveReaderFromGroupW@@YAJQ_KPEB_W0@Z", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern unsafe int SCardRemoveReaderFromGroupW(ulong p0, char* p1, char* p2);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?SCardAddReaderToGroupW@@YAJQ_KPEB_W0@Z", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern unsafe int SCardAddReaderToGroupW(ulong p0, char* p1, char* p2);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?SCardStatusW@@YAJQ_KPEB_WPEAIPEAI2PEAE2@Z", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern unsafe int SCardStatusW(ulong p0, char* p1, uint* p2, uint* p3, uint* p4, byte* p5, uint* p6);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?SCardListReadersW@@YAJQ_KPEB_W1PEAI@Z", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern unsafe int SCardListReadersW(ulong p0, char* p1, char* p2, uint* p3);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?SCardReconnect@@YAJQ_KIIIPEAI@Z", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern unsafe int SCardReconnect(ulong p0, uint p1, uint p2, uint p3, uint* p4);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?SCardTransmit@@YAJQ_KPEBU_SCARD_IO_REQUEST@@PEBEKPEAU1@2PEAK@Z", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern unsafe int SCardTransmit(ulong p0, _SCARD_IO_REQUEST* p1, byte* p2, uint p3, _SCARD_IO_REQUEST* p4, byte* p5, uint* p6);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?SCardControl@@YAJQ_KKPEBXKPEAXKPEAK@Z", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern unsafe int SCardControl(ulong p0, uint p1, void* p2, uint p3, void* p4, uint p5, uint* p6);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?SCardEndTransaction@@YAJQ_KI@Z", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern int SCardEndTransaction(ulong p0, uint p1);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?SCardBeginTransaction@@YAJQ_K@Z", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern int SCardBeginTransaction(ulong p0);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?SCardCancel@@YAJQ_K@Z", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern int SCardCancel(ulong p0);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "WaitForSingleObject", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern unsafe uint WaitForSingleObject(void* p0, uint p1);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "DuplicateHandle", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern unsafe int DuplicateHandle(void* p0, void* p1, void* p2, void** p3, uint p4, int p5, uint p6);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetLastError", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern uint GetLastError();

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CreateEventW", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern unsafe void* CreateEventW(_SECURITY_ATTRIBUTES* p0, int p1, int p2, char* p3);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetCurrentProcess", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern unsafe void* GetCurrentProcess();

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CloseHandle", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern unsafe int CloseHandle(void* p0);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SetEvent", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern unsafe int SetEvent(void* p0);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SendMessageW", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern unsafe long SendMessageW(HWND__* p0, uint p1, ulong p2, long p3);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Sleep", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern void Sleep(uint p0);

    /// <summary>
    /// Reads the context's first eight bytes as its PC/SC handle. A zero handle means no context is
    /// held, so nothing is released.
    /// </summary>
    internal static unsafe void ReleaseContext(Aladdin.CAPI.SCard.PCSC.CardContext* context)
    {
        ulong handle = (ulong)(*(long*)context);
        if (handle != 0ul)
        {
            SCardReleaseContext(handle);
        }
    }

    /// <summary>
    /// Returns the handle stored in the context's first eight bytes without changing ownership. The
    /// context stays responsible for releasing it.
    /// </summary>
    internal static unsafe ulong GetHandle(Aladdin.CAPI.SCard.PCSC.CardContext* context)
    {
        return (ulong)(*(long*)context);
    }

    /// <summary>
    /// Maps a scope to this library's numeric code: Any is 0, System is 1 and User is 2. Any other
    /// scope value throws SCardInvalidScopeException. These codes are not the values passed to
    /// SCardEstablishContext; InitializeContext chooses those itself.
    /// </summary>
    internal static uint ConvertScope(Aladdin.CAPI.Scope scope)
    {
        if (scope.Equals(Aladdin.CAPI.Scope.Any))
        {
            return 0u;
        }
        else
        {
            if (scope.Equals(Aladdin.CAPI.Scope.System))
            {
                return 1u;
            }
            else
            {
                if (scope.Equals(Aladdin.CAPI.Scope.User))
                {
                    return 2u;
                }
                else
                {
                    throw new Aladdin.CAPI.SCard.PCSC.SCardInvalidScopeException();
                }
            }
        }
    }

    /// <summary>
    /// Inverse of the scope-to-code overload, so a round trip keeps the value. Any code other than
    /// 0, 1 or 2 throws SCardInvalidScopeException instead of defaulting.
    /// </summary>
    internal static Aladdin.CAPI.Scope ConvertScope(uint scope)
    {
        if (scope == 0u)
        {
            return Aladdin.CAPI.Scope.Any;
        }
        else
        {
            if (scope == 1u)
            {
                return Aladdin.CAPI.Scope.System;
            }
            else
            {
                if (scope == 2u)
                {
                    return Aladdin.CAPI.Scope.User;
                }
                else
                {
                    throw new Aladdin.CAPI.SCard.PCSC.SCardInvalidScopeException();
                }
            }
        }
    }

    /// <summary>
    /// Establishes a PC/SC context and writes its handle into the given context, which is returned
    /// for chaining. System and Any both get a system-scope context. User gets a user-scope
    /// context. Any other scope throws before WinSCard is called. On failure the nonzero WinSCard
    /// code is carried in SCardEstablishContextException.
    /// </summary>
    internal static unsafe Aladdin.CAPI.SCard.PCSC.CardContext* InitializeContext(Aladdin.CAPI.SCard.PCSC.CardContext* context, Aladdin.CAPI.Scope scope)
    {
        int result;
        if (!scope.Equals(Aladdin.CAPI.Scope.System) && !scope.Equals(Aladdin.CAPI.Scope.Any))
        {
            if (scope.Equals(Aladdin.CAPI.Scope.User))
            {
                // In PC/SC, dwScope 0 is SCARD_SCOPE_USER.
                int userResult = SCardEstablishContext(0u, null, null, (ulong*)context);
                if (userResult != 0)
                {
                    throw new Aladdin.CAPI.SCard.PCSC.SCardEstablishContextException(userResult);
                }
                return context;
            }
            throw new Aladdin.CAPI.SCard.PCSC.SCardInvalidScopeException();
        }
        // In PC/SC, dwScope 2 is SCARD_SCOPE_SYSTEM. Any shares this branch, so it behaves exactly
        // like System.
        result = SCardEstablishContext(2u, null, null, (ulong*)context);
        if (result != 0)
        {
            throw new Aladdin.CAPI.SCard.PCSC.SCardEstablishContextException(result);
        }
        return context;
    }

    /// <summary>
    /// Disposition 0 is SCARD_LEAVE_CARD, so the card is neither reset nor powered down. The
    /// WinSCard result is discarded, so a failed disconnect does not throw.
    /// </summary>
    internal static unsafe void DisconnectSession(ulong hContext, ulong hSession, void* state)
    {
        SCardDisconnect(hSession, 0u);
    }

    /// <summary>
    /// Hands the handle to the caller and zeroes the stored copy. A later ReleaseContext on the
    /// same context then sees zero and skips the release, so the caller now owns the returned
    /// handle.
    /// </summary>
    internal static unsafe ulong DetachContext(Aladdin.CAPI.SCard.PCSC.CardContext* context)
    {
        long handle = *(long*)context;
        *(long*)context = 0L;
        return (ulong)handle;
    }

    /// <summary>
    /// Logs the bytes as two-digit uppercase hex separated by spaces under the "APDU" category at
    /// Debug level. For example, bytes 00 A4 04 with title "Send" log "Send: 00 A4 04.". An empty
    /// array logs "Send: .". A null array throws on apdu.Length.
    /// </summary>
    internal static void TraceApdu(Aladdin.CAPI.SCard.PCSC.CardSystem system, string title, byte[] apdu)
    {
        int index;
        object[] args;
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        index = 0;
        // The guard is needed because the do-while would otherwise read apdu[0] on an empty array.
        if (0 < apdu.Length)
        {
            do
            {
                builder.AppendFormat("{0,2:X2} ", apdu[index]);
                index = index + 1;
            }
            while (index < apdu.Length);
        }
        args = new object[2];
        args[0] = title;
        // An empty trim set makes TrimEnd remove whitespace, which drops the single space after
        // the last byte.
        char[] trimChars = new char[0];
        args[1] = builder.ToString().TrimEnd(trimChars);
        system.WriteLog("APDU", Aladdin.CAPI.LogLevel.Debug, "{0}: {1}.", args);
    }

    /// <summary>
    /// Converts a Win32 error code to an HRESULT. Zero, and any value whose top bit is already set,
    /// pass through unchanged. Other values keep their low 16 bits and get the failure bit and
    /// facility 7 (0x80070000). For example, 5 becomes 0x80070005.
    /// </summary>
    internal static int HRESULT_FROM_WIN32(uint x)
    {
        uint result;
        // The signed cast makes values of 0x80000000 and above negative, so codes that are already
        // HRESULTs are not wrapped a second time.
        if ((int)x <= 0)
        {
            result = x;
        }
        else
        {
            result = (x & 65535u) | 2147942400u;
        }
        return (int)result;
    }

    /// <summary>
    /// Forwards to SendMessageW unchanged and returns its result.
    /// </summary>
    internal static unsafe long SendMessage(HWND__* hWnd, uint Msg, ulong wParam, long lParam)
    {
        return SendMessageW(hWnd, Msg, wParam, lParam);
    }
}
