using System;

// Структуры, которые передают вызовы PcscNative. Где pcsc-lite раскладывает структуру иначе, чем
// winscard.h (DWORD там unsigned long, MAX_ATR_SIZE 33), описаны обе раскладки: имя с
// подчеркиванием или суффиксом W - Windows, без него - pcsc-lite.

internal struct _SECURITY_ATTRIBUTES
{
    public uint nLength;
    public IntPtr lpSecurityDescriptor;
    public int bInheritHandle;
}

// передаются только по указателю
internal struct HWND__ { }
internal struct OPENCARDNAME_EXW { }

// winscard.h (одинакова для A- и W-функций)
internal unsafe struct SCARD_READERSTATEW
{
    public IntPtr szReader;
    public IntPtr pvUserData;
    public uint dwCurrentState;
    public uint dwEventState;
    public uint cbAtr;
    public fixed byte rgbAtr[36];
}

// pcsclite.h
internal unsafe struct SCARD_READERSTATE
{
    public IntPtr szReader;
    public IntPtr pvUserData;
    public UIntPtr dwCurrentState;
    public UIntPtr dwEventState;
    public UIntPtr cbAtr;
    public fixed byte rgbAtr[33];
}

// winscard.h
internal struct _SCARD_IO_REQUEST
{
    public uint dwProtocol;
    public uint cbPciLength;
}

// pcsclite.h
internal struct SCARD_IO_REQUEST
{
    public UIntPtr dwProtocol;
    public UIntPtr cbPciLength;
}
