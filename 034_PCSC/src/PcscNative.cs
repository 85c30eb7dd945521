/*
 * Declares P/Invoke entry points into the PC/SC smart-card API in winscard.dll, the card-selection
 * dialog in scarddlg.dll, and a few kernel32 and user32 functions, and adds small helpers on top
 * of them. Native handles travel as UIntPtr or raw pointers. A card context is treated as a block
 * whose first eight bytes hold the context handle: InitializeContext writes it through
 * SCardEstablishContext, GetHandle reads it, DetachContext takes it out and zeroes the slot, and
 * ReleaseContext releases it only while it is non-zero. The scope helpers translate between
 * Aladdin.CAPI.Scope and small unsigned codes, TraceApdu turns APDU bytes into a hex log line, and
 * HRESULT_FROM_WIN32 folds Win32 error codes into HRESULT form.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

/// <summary>
/// Every member is static and the class keeps no fields, so any state lives in the context blocks
/// and handles that callers pass in.
/// </summary>
internal class PcscNative
{
    /// <summary>
    /// Each declaration here uses SuppressUnmanagedCodeSecurity, which skips the runtime's per-call
    /// stack walk for unmanaged-code permission. PreserveSig returns the native status code as a
    /// plain value instead of raising an exception, and SetLastError captures the thread's last
    /// Win32 error right after the call. Here p2 is a provider id, p3 the output buffer, and p4
    /// carries the buffer length in and the written length out.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("winscard.dll", EntryPoint = "SCardGetCardTypeProviderName", CharSet = CharSet.Ansi, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern unsafe int SCardGetCardTypeProviderName(UIntPtr p0, byte* p1, UIntPtr p2, byte* p3, UIntPtr* p4);

    /// <summary>
    /// Releases a block that the PC/SC service allocated for the caller during an earlier call; p0
    /// is the context that call used.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("winscard.dll", EntryPoint = "SCardFreeMemory", CharSet = CharSet.Ansi, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern unsafe int SCardFreeMemory(UIntPtr p0, void* p1);

    /// <summary>
    /// With CharSet.Ansi and ExactSpelling false, the runtime also tries the name with an A suffix
    /// when the plain export is missing, so the byte* strings here are ANSI text. Here p1 holds ATR
    /// bytes, p2 and p3 an interface GUID array and its count, p4 the output multi-string, and p5
    /// its in/out length.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("winscard.dll", EntryPoint = "SCardListCards", CharSet = CharSet.Ansi, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern unsafe int SCardListCards(UIntPtr p0, byte* p1, Guid* p2, UIntPtr p3, byte* p4, UIntPtr* p5);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("winscard.dll", EntryPoint = "SCardReleaseContext", CharSet = CharSet.Ansi, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern int SCardReleaseContext(UIntPtr p0);

    /// <summary>
    /// Takes the wide-character dialog structure, so names inside it are UTF-16 even though the
    /// winscard calls above pass ANSI strings.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("scarddlg.dll", EntryPoint = "SCardUIDlgSelectCardW", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern unsafe int SCardUIDlgSelectCardW(OPENCARDNAME_EXW* p0);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("winscard.dll", EntryPoint = "SCardDisconnect", CharSet = CharSet.Ansi, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern int SCardDisconnect(UIntPtr p0, UIntPtr p1);

    /// <summary>
    /// Here p1 is the reader name, p2 the share mode, and p3 the accepted protocols; p4 receives
    /// the card handle and p5 the protocol actually chosen.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("winscard.dll", EntryPoint = "SCardConnect", CharSet = CharSet.Ansi, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern unsafe int SCardConnect(UIntPtr p0, byte* p1, UIntPtr p2, UIntPtr p3, UIntPtr* p4, UIntPtr* p5);

    /// <summary>
    /// Blocks until a reader in the p2 state array (p3 entries) changes or the p1 timeout in
    /// milliseconds runs out; SCardCancel on the same context ends the wait early.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("winscard.dll", EntryPoint = "SCardGetStatusChange", CharSet = CharSet.Ansi, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern unsafe int SCardGetStatusChange(UIntPtr p0, UIntPtr p1, void* p2, UIntPtr p3);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("winscard.dll", EntryPoint = "SCardForgetReader", CharSet = CharSet.Ansi, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern unsafe int SCardForgetReader(UIntPtr p0, byte* p1);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("winscard.dll", EntryPoint = "SCardIntroduceReader", CharSet = CharSet.Ansi, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern unsafe int SCardIntroduceReader(UIntPtr p0, byte* p1, byte* p2);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("winscard.dll", EntryPoint = "SCardForgetCardType", CharSet = CharSet.Ansi, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern unsafe int SCardForgetCardType(UIntPtr p0, byte* p1);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("winscard.dll", EntryPoint = "SCardSetCardTypeProviderName", CharSet = CharSet.Ansi, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern unsafe int SCardSetCardTypeProviderName(UIntPtr p0, byte* p1, UIntPtr p2, byte* p3);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("winscard.dll", EntryPoint = "SCardIntroduceCardType", CharSet = CharSet.Ansi, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern unsafe int SCardIntroduceCardType(UIntPtr p0, byte* p1, Guid* p2, Guid* p3, UIntPtr p4, byte* p5, byte* p6, UIntPtr p7);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("winscard.dll", EntryPoint = "SCardForgetReaderGroup", CharSet = CharSet.Ansi, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern unsafe int SCardForgetReaderGroup(UIntPtr p0, byte* p1);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("winscard.dll", EntryPoint = "SCardIntroduceReaderGroup", CharSet = CharSet.Ansi, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern unsafe int SCardIntroduceReaderGroup(UIntPtr p0, byte* p1);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("winscard.dll", EntryPoint = "SCardListReaderGroups", CharSet = CharSet.Ansi, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern unsafe int SCardListReaderGroups(UIntPtr p0, byte* p1, UIntPtr* p2);

    /// <summary>
    /// Here p0 is the native scope code and p1 and p2 are reserved pointers; p3 receives the new
    /// context handle, which InitializeContext aims at the first slot of a CardContext.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("winscard.dll", EntryPoint = "SCardEstablishContext", CharSet = CharSet.Ansi, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern unsafe int SCardEstablishContext(UIntPtr p0, void* p1, void* p2, UIntPtr* p3);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("winscard.dll", EntryPoint = "SCardRemoveReaderFromGroup", CharSet = CharSet.Ansi, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern unsafe int SCardRemoveReaderFromGroup(UIntPtr p0, byte* p1, byte* p2);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("winscard.dll", EntryPoint = "SCardAddReaderToGroup", CharSet = CharSet.Ansi, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern unsafe int SCardAddReaderToGroup(UIntPtr p0, byte* p1, byte* p2);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("winscard.dll", EntryPoint = "SCardStatus", CharSet = CharSet.Ansi, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern unsafe int SCardStatus(UIntPtr p0, byte* p1, UIntPtr* p2, UIntPtr* p3, UIntPtr* p4, byte* p5, UIntPtr* p6);

    /// <summary>
    /// Here p1 names the reader groups to search, p2 receives the reader names as a multi-string,
    /// and p3 carries the buffer length in and the required length out.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("winscard.dll", EntryPoint = "SCardListReaders", CharSet = CharSet.Ansi, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern unsafe int SCardListReaders(UIntPtr p0, byte* p1, byte* p2, UIntPtr* p3);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("winscard.dll", EntryPoint = "SCardReconnect", CharSet = CharSet.Ansi, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern unsafe int SCardReconnect(UIntPtr p0, UIntPtr p1, UIntPtr p2, UIntPtr p3, UIntPtr* p4);

    /// <summary>
    /// Here p1 and p4 are the send and receive protocol headers, p2 and p3 the command bytes and
    /// their length, p5 the response buffer, and p6 its in/out length.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("winscard.dll", EntryPoint = "SCardTransmit", CharSet = CharSet.Ansi, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern unsafe int SCardTransmit(UIntPtr p0, void* p1, byte* p2, UIntPtr p3, void* p4, byte* p5, UIntPtr* p6);

    /// <summary>
    /// Here p1 is the control code, p2 and p3 the input buffer and length, p4 and p5 the output
    /// buffer and capacity, and p6 receives the number of bytes written.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("winscard.dll", EntryPoint = "SCardControl", CharSet = CharSet.Ansi, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern unsafe int SCardControl(UIntPtr p0, UIntPtr p1, void* p2, UIntPtr p3, void* p4, UIntPtr p5, UIntPtr* p6);

    /// <summary>
    /// Must pair with an earlier SCardBeginTransaction on the same card handle; p1 is the
    /// disposition to apply to the card when the transaction ends.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("winscard.dll", EntryPoint = "SCardEndTransaction", CharSet = CharSet.Ansi, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern int SCardEndTransaction(UIntPtr p0, UIntPtr p1);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("winscard.dll", EntryPoint = "SCardBeginTransaction", CharSet = CharSet.Ansi, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern int SCardBeginTransaction(UIntPtr p0);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("winscard.dll", EntryPoint = "SCardCancel", CharSet = CharSet.Ansi, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern int SCardCancel(UIntPtr p0);

    /// <summary>
    /// Waits up to p1 milliseconds on a kernel object such as an event from CreateEventW; kernel
    /// handles in this group are raw void* and are closed with CloseHandle.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("kernel32.dll", EntryPoint = "WaitForSingleObject", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern unsafe uint WaitForSingleObject(void* p0, uint p1);

    /// <summary>
    /// The arguments are the source process, source handle, target process, the slot that receives
    /// the copy, the access mask, the inherit flag, and options. GetCurrentProcess yields the
    /// pseudo-handle that fills the process arguments for a copy within this process.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("kernel32.dll", EntryPoint = "DuplicateHandle", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern unsafe int DuplicateHandle(void* p0, void* p1, void* p2, void** p3, uint p4, int p5, uint p6);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("kernel32.dll", EntryPoint = "GetLastError", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern uint GetLastError();

    /// <summary>
    /// Here p0 holds optional security attributes, p1 the manual-reset flag, p2 the initial
    /// signalled state, and p3 an optional UTF-16 name.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("kernel32.dll", EntryPoint = "CreateEventW", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern unsafe void* CreateEventW(_SECURITY_ATTRIBUTES* p0, int p1, int p2, char* p3);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("kernel32.dll", EntryPoint = "GetCurrentProcess", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern unsafe void* GetCurrentProcess();

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("kernel32.dll", EntryPoint = "CloseHandle", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern unsafe int CloseHandle(void* p0);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("kernel32.dll", EntryPoint = "SetEvent", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern unsafe int SetEvent(void* p0);

    /// <summary>
    /// Parameters are fixed at 64-bit widths for WPARAM and LPARAM.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("user32.dll", EntryPoint = "SendMessageW", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern unsafe long SendMessageW(HWND__* p0, uint p1, ulong p2, long p3);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("kernel32.dll", EntryPoint = "Sleep", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
    internal static extern void Sleep(uint p0);

    /// <summary>
    /// Zero in the slot means no context was established or it was taken by DetachContext, so no
    /// release is attempted. The slot is not cleared here; only DetachContext zeroes it.
    /// </summary>
    internal static unsafe void ReleaseContext(Aladdin.CAPI.SCard.PCSC.CardContext* context)
    {
        // Reading through long* and casting to ulong keeps all 64 bits, so a handle with its top
        // bit set stays non-zero.
        ulong handle = (ulong)(*(long*)context);
        if (handle != 0ul)
        {
            SCardReleaseContext((UIntPtr)handle);
        }
    }

    /// <summary>
    /// Reads the same slot as ReleaseContext without changing it; a result of zero means the block
    /// holds no context.
    /// </summary>
    internal static unsafe ulong GetHandle(Aladdin.CAPI.SCard.PCSC.CardContext* context)
    {
        return (ulong)(*(long*)context);
    }

    /// <summary>
    /// Maps Any to 0, System to 1 and User to 2, testing each value with Equals; any other scope
    /// throws SCardInvalidScopeException.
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
    /// Inverse of the overload above, so the codes 0, 1 and 2 round-trip; any other code throws
    /// SCardInvalidScopeException.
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
    /// Passes User to SCardEstablishContext as 0 and both System and Any as 2, which differs from
    /// the ConvertScope codes. For example, Scope.Any fails the first test and reaches the call
    /// with 2. Any other scope throws SCardInvalidScopeException. On success the handle lands in
    /// the block's first slot and the same pointer is returned; a non-zero status throws
    /// SCardEstablishContextException carrying that code.
    /// </summary>
    internal static unsafe Aladdin.CAPI.SCard.PCSC.CardContext* InitializeContext(Aladdin.CAPI.SCard.PCSC.CardContext* context, Aladdin.CAPI.Scope scope)
    {
        int result;
        if (!scope.Equals(Aladdin.CAPI.Scope.System) && !scope.Equals(Aladdin.CAPI.Scope.Any))
        {
            if (scope.Equals(Aladdin.CAPI.Scope.User))
            {
                int userResult = SCardEstablishContext((UIntPtr)0u, null, null, (UIntPtr*)context);
                if (userResult != 0)
                {
                    throw new Aladdin.CAPI.SCard.PCSC.SCardEstablishContextException(userResult);
                }
                return context;
            }
            throw new Aladdin.CAPI.SCard.PCSC.SCardInvalidScopeException();
        }
        result = SCardEstablishContext((UIntPtr)2u, null, null, (UIntPtr*)context);
        if (result != 0)
        {
            throw new Aladdin.CAPI.SCard.PCSC.SCardEstablishContextException(result);
        }
        return context;
    }

    /// <summary>
    /// Closes the card handle hSession with disposition 0, the PC/SC value that leaves the card as
    /// it is.
    /// </summary>
    internal static unsafe void DisconnectSession(ulong hContext, ulong hSession, void* state)
    {
        SCardDisconnect((UIntPtr)hSession, UIntPtr.Zero);
    }

    /// <summary>
    /// Hands ownership of the handle to the caller. Zeroing the slot makes a later ReleaseContext
    /// on the block skip the release, so the caller must release the returned handle.
    /// </summary>
    internal static unsafe ulong DetachContext(Aladdin.CAPI.SCard.PCSC.CardContext* context)
    {
        long handle = *(long*)context;
        *(long*)context = 0L;
        return (ulong)handle;
    }

    /// <summary>
    /// Logs the bytes as uppercase two-digit hex under the category APDU at Debug level; apdu must
    /// not be null. For example, {0x00, 0xA4} builds "00 A4 ", which is trimmed to "00 A4" and
    /// logged as "title: 00 A4.".
    /// </summary>
    internal static void TraceApdu(Aladdin.CAPI.SCard.PCSC.CardSystem system, string title, byte[] apdu)
    {
        int index;
        object[] args;
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        index = 0;
        // Guards the do-while, which would otherwise read apdu[0] on an empty array; an empty APDU
        // logs "title: .".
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
        // TrimEnd with an empty char array trims white space, which removes the space left after
        // the last byte.
        char[] trimChars = new char[0];
        args[1] = builder.ToString().TrimEnd(trimChars);
        system.WriteLog("APDU", Aladdin.CAPI.LogLevel.Debug, "{0}: {1}.", args);
    }

    /// <summary>
    /// Codes whose signed value is zero or negative, such as success or an existing HRESULT, pass
    /// through unchanged. Other codes keep their low 16 bits and are ORed with 0x80070000. For
    /// example, 5 becomes 0x80070005, which is -2147024891 as an int; 0x12345 loses its upper bits
    /// and becomes 0x80072345.
    /// </summary>
    internal static int HRESULT_FROM_WIN32(uint x)
    {
        uint result;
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
    /// Forwards to SendMessageW unchanged and returns what the window procedure produced; the call
    /// blocks until that window has processed the message.
    /// </summary>
    internal static unsafe long SendMessage(HWND__* hWnd, uint Msg, ulong wParam, long lParam)
    {
        return SendMessageW(hWnd, Msg, wParam, lParam);
    }
}
