/*
 * Low-level helpers for unmanaged code built on the libapdu interfaces. The allocation helpers cap
 * element counts so the byte size cannot overflow before calling new. The holder helpers store one
 * interface pointer in a struct's first 8 bytes; Set writes it, Get reads it, and Move copies it
 * to a target and zeroes the holder. Iterator helpers move raw addresses by element size, and UTF
 * helpers test code-point ranges. The rest are DES and MD5 bit-mixing steps, status-word remapping
 * for two error classes, fixed per-class constants, and forwarders into routines such as gmj, ghw
 * and delete.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

internal static partial class Module1
{
  /// <summary>
  /// Returns self and ignores other, so assigning one allocator to another through this copies
  /// nothing.
  /// </summary>
  [SpecialName]
  internal static unsafe AllocatorBase* AdvanceHolder (AllocatorBase* self, AllocatorBase* other) => self;

  /// <summary>
  /// Allocates room for _Count 2-byte chars. A zero count returns null without allocating, which
  /// callers must treat as an empty buffer, not a failure.
  /// </summary>
  internal static unsafe char* AllocateChars (AllocatorRef* self, ulong _Count)
  {
    void* memory = null;
    if (_Count != 0UL)
    {
      // 9223372036854775807 is the largest count whose doubled byte size still fits in a ulong, so
      // the multiplication below cannot wrap; larger counts go to juo and yield null.
      if (9223372036854775807UL < _Count)
      {
        juo();
        return null;
      }
      // Byte size is two per char, so a _Count of 5 requests 10 bytes.
      memory = @new(_Count * 2UL);
      // A failed allocation is reported through juo the same way as an oversized count, and null
      // is returned.
      if (memory == null)
      {
        juo();
        return null;
      }
    }
    return (char*) memory;
  }

  /// <summary>
  /// Reports the same cap that AllocateChars enforces, so callers can check a count before
  /// allocating.
  /// </summary>
  internal static unsafe ulong MaxSizeBytes (AllocatorRef* self) => 9223372036854775807;

  /// <summary>
  /// Same size rules and results as AllocateChars, reached through an AllocatorBase instead of an
  /// AllocatorRef.
  /// </summary>
  internal static unsafe char* AllocateChars2 (AllocatorBase* self, ulong _Count)
  {
    void* memory = null;
    if (_Count != 0UL)
    {
      if (9223372036854775807UL < _Count)
      {
        juo();
        return null;
      }
      memory = @new(_Count * 2UL);
      if (memory == null)
      {
        juo();
        return null;
      }
    }
    return (char*) memory;
  }

  internal static unsafe ulong MaxSize2 (AllocatorBase* _Al) => 9223372036854775807;

  internal static unsafe ulong MaxSize3 (AllocatorBase* self) => 9223372036854775807;

  /// <summary>
  /// Copies the 8-byte pointer held at _V0 into the slot at _Ptr. A null _Ptr skips the copy but
  /// still counts as constructed.
  /// </summary>
  internal static unsafe void ConstructRange (AllocatorRef* self, char** _Ptr, char** _V0)
  {
    char** original = _Ptr;
    bool constructed = false;
    try
    {
      if (_Ptr != null)
        *(long*) _Ptr = *(long*) _V0;
      constructed = true;
    }
    finally
    {
      // Frees the slot only when the copy threw before constructed was set; after a normal copy
      // nothing is freed.
      if (!constructed)
        delete((void*) original, (void*) _Ptr);
    }
  }

  /// <summary>
  /// Same zero, cap and failure handling as AllocateChars; hint is not used.
  /// </summary>
  internal static unsafe char* AllocateWide (ulong _Count, char* hint)
  {
    void* memory = null;
    if (_Count != 0UL)
    {
      if (9223372036854775807UL < _Count)
      {
        juo();
        return null;
      }
      memory = @new(_Count * 2UL);
      if (memory == null)
      {
        juo();
        return null;
      }
    }
    return (char*) memory;
  }

  /// <summary>
  /// Stores _Right as the iterator's raw 64-bit address and returns the iterator so calls can be
  /// chained.
  /// </summary>
  internal static unsafe IteratorPtr* AssignIter (IteratorPtr* _Iter, byte* _Right)
  {
    *(long*) _Iter = (long) _Right;
    return _Iter;
  }

  internal static unsafe char** IdentityChars (char** _Arg) => _Arg;

  /// <summary>
  /// Identical behaviour to ConstructRange, taking an AllocatorBase.
  /// </summary>
  internal static unsafe void ConstructRange2(AllocatorBase* _Al, char** _Ptr, char** _V0)
  {
    char** original = _Ptr;
    bool constructed = false;
    try
    {
      if (_Ptr != null)
        *(long*) _Ptr = *(long*) _V0;
      constructed = true;
    }
    finally
    {
      if (!constructed)
        delete((void*) original, (void*) _Ptr);
    }
  }

  /// <summary>
  /// Writes the address read back by GetIterPtr; the two always see the same 8 bytes.
  /// </summary>
  internal static unsafe IteratorPtr* AssignIterPtr (IteratorPtr* self, byte* _Right)
  {
    *(long*) self = (long) _Right;
    return self;
  }

  internal static unsafe byte* GetIterPtr (IteratorPtr* self) => (byte*) *(long*) self;

  /// <summary>
  /// Identical behaviour to ConstructRange, taking an AllocatorBase.
  /// </summary>
  internal static unsafe void ConstructRange3 (AllocatorBase* self, char** _Ptr, char** _V0)
  {
    char** original = _Ptr;
    bool constructed = false;
    try
    {
      if (_Ptr != null)
        *(long*) _Ptr = *(long*) _V0;
      constructed = true;
    }
    finally
    {
      if (!constructed)
        delete((void*) original, (void*) _Ptr);
    }
  }

  /// <summary>
  /// Has an empty body, so calling it leaves the applet unchanged.
  /// </summary>
  internal static unsafe void ResetApplet(libapdu.IApplet* self)
  {
  }

  internal static unsafe void ResetApplet2 (libapdu.IApplet* self)
  {
  }

  /// <summary>
  /// Has an empty body; fsid is ignored and no file is selected.
  /// </summary>
  internal static unsafe void SelectFile (libapdu.IApplet* self, ushort fsid)
  {
  }
  
  /// <summary>
  /// Each Throw helper passes its error object to jux as its std.exception base.
  /// </summary>
  internal static unsafe void ThrowUtf8Exception (utf8.exception* error) => jux((std.exception*) error);

  internal static unsafe void ThrowInvalidCodePoint (utf8.invalid_code_point* error) => jux((std.exception*) error);

  internal static unsafe void ThrowInvalidUtf8 (utf8.invalid_utf8* error) => jux((std.exception*) error);

  internal static unsafe void ThrowInvalidUtf16 (utf8.invalid_utf16* error) => jux((std.exception*) error);

  /// <summary>
  /// Registers gpa with _atexit_m; each RegisterExit helper does the same for its own routine.
  /// </summary>
  internal static unsafe void RegisterExitA() => _atexit_m((delegate*<void>) &gpa);

  internal static unsafe void RegisterExitB() => _atexit_m((delegate*<void>) &gpc);

  internal static unsafe void RegisterExitC() => _atexit_m((delegate*<void>) &gpe);

  internal static unsafe void RegisterExitD() => _atexit_m((delegate*<void>) &gpg);

  internal static unsafe void RegisterExitE() => _atexit_m((delegate*<void>) &gpi);

  internal static unsafe void RegisterExitF() => _atexit_m((delegate*<void>) &gpk);

  internal static unsafe void RegisterExitG() => _atexit_m((delegate*<void>) &gpm);

  /// <summary>
  /// Stores the error interface pointer in the holder's first 8 bytes; the other Set holder helpers
  /// below follow the same pattern.
  /// </summary>
  internal static unsafe ErrorHolder* SetErrorHolder (ErrorHolder* self, libapdu.IAppError* _Ptr)
  {
    *(long*) self = (long) _Ptr;
    return self;
  }

  internal static unsafe PackHolder* SetPackHolder (PackHolder* self, libapdu.IAppPack* _Ptr)
  {
    *(long*) self = (long) _Ptr;
    return self;
  }

  internal static unsafe FsHolder* SetFsHolder (FsHolder* self, libapdu.IAppFS* _Ptr)
  {
    *(long*) self = (long) _Ptr;
    return self;
  }

  /// <summary>
  /// Reads the pointer back without clearing it, so the holder still owns it afterwards.
  /// </summary>
  internal static unsafe libapdu.IAppFS* GetFsHolder (FsHolder* self) => (libapdu.IAppFS*) *(long*) self;

  internal static unsafe PinHolder* SetPinHolder (PinHolder* self, libapdu.IAppPin* _Ptr)
  {
    *(long*) self = (long) _Ptr;
    return self;
  }

  internal static unsafe libapdu.IAppPin* GetPinHolder (PinHolder* self) => (libapdu.IAppPin*) *(long*) self;

  internal static unsafe InfoHolder* SetInfoHolder (InfoHolder* self, libapdu.IAppInfo* _Ptr)
  {
    *(long*) self = (long) _Ptr;
    return self;
  }

  internal static unsafe libapdu.IAppInfo* GetInfoHolder (InfoHolder* self) => (libapdu.IAppInfo*) *(long*) self;

  internal static unsafe LabelHolder* SetLabelHolder (LabelHolder* self, libapdu.IAppLabel* _Ptr)
  {
    *(long*) self = (long) _Ptr;
    return self;
  }

  internal static unsafe libapdu.IAppLabel* GetLabelHolder (LabelHolder* self) => (libapdu.IAppLabel*) *(long*) self;

  internal static unsafe CryptoHolder* SetCryptoHolder (CryptoHolder* self, libapdu.IAppCrypto* _Ptr)
  {
    *(long*) self = (long) _Ptr;
    return self;
  }

  internal static unsafe libapdu.IAppCrypto* GetCryptoHolder (CryptoHolder* self) => (libapdu.IAppCrypto*) *(long*) self;

  internal static unsafe LicHolder* SetLicHolder (LicHolder* self, libapdu.IAppLic* _Ptr)
  {
    *(long*) self = (long) _Ptr;
    return self;
  }

  internal static unsafe libapdu.IAppLic* GetLicHolder (LicHolder* self) => (libapdu.IAppLic*) *(long*) self;

  internal static unsafe BioHolder* SetBioHolder (BioHolder* self, libapdu.IAppBio* _Ptr)
  {
    *(long*) self = (long) _Ptr;
    return self;
  }

  internal static unsafe libapdu.IAppBio* GetBioHolder (BioHolder* self) => (libapdu.IAppBio*) *(long*) self;

  internal static unsafe AppletHolder* SetAppletHolder (AppletHolder* self, libapdu.IApplet* _Ptr)
  {
    *(long*) self = (long) _Ptr;
    return self;
  }

  internal static unsafe libapdu.IApplet* GetApplet (AppletHolder* self) => (libapdu.IApplet*) *(long*) self;

  /// <summary>
  /// Reads the sender without clearing the holder, unlike TakeSender.
  /// </summary>
  internal static unsafe libapdu.ISender* GetSender (SenderHolder* self) => (libapdu.ISender*) *(long*) self;

  internal static unsafe TokenHolder* SetTokenHolder (TokenHolder* self, libapdu.IToken* _Ptr)
  {
    *(long*) self = (long) _Ptr;
    return self;
  }

  internal static unsafe libapdu.IApplet* GetAppletFromHolder (AppletHolder* self) => (libapdu.IApplet*) *(long*) self;

  /// <summary>
  /// Returns the stored sender and zeroes the holder, so after the call the holder no longer refers
  /// to it.
  /// </summary>
  internal static unsafe libapdu.ISender* TakeSender (SenderHolder* self)
  {
    // The value must be read before the slot is zeroed, or the pointer would be lost.
    long sender = *(long*)self;
            *(long*)self = 0L;
    return (libapdu.ISender*) sender;
  }

  /// <summary>
  /// Moves the pointer into target and zeroes the holder, so only target refers to it afterwards.
  /// Each Move helper below works the same way for its own interface type.
  /// </summary>
  internal static unsafe ErrorPtr* MoveErrorPtr (ErrorHolder* self, ErrorPtr* target)
  {
    *(long*) target = (long) *(libapdu.IAppError**) self;
            *(long*)self = 0L;
    return target;
  }

  internal static unsafe PackPtr* MovePackPtr (PackHolder* self, PackPtr* target)
  {
    *(long*) target = (long) *(libapdu.IAppPack**) self;
            *(long*)self = 0L;
    return target;
  }

  internal static unsafe FsPtr* MoveFsPtr (FsHolder* self, FsPtr* target)
  {
    *(long*) target = (long) *(libapdu.IAppFS**) self;
            *(long*)self = 0L;
    return target;
  }

  internal static unsafe PinPtr* MovePinPtr (PinHolder* self, PinPtr* target)
  {
    *(long*) target = (long) *(libapdu.IAppPin**) self;
            *(long*)self = 0L;
    return target;
  }

  internal static unsafe InfoPtr* MoveInfoPtr (InfoHolder* self, InfoPtr* target)
  {
    *(long*) target = (long) *(libapdu.IAppInfo**) self;
            *(long*)self = 0L;
    return target;
  }

  internal static unsafe LabelPtr* MoveLabelPtr (LabelHolder* self, LabelPtr* target)
  {
    *(long*) target = (long) *(libapdu.IAppLabel**) self;
            *(long*)self = 0L;
    return target;
  }

  internal static unsafe CryptoPtr* MoveCryptoPtr (CryptoHolder* self, CryptoPtr* target)
  {
    *(long*) target = (long) *(libapdu.IAppCrypto**) self;
            *(long*)self = 0L;
    return target;
  }

  internal static unsafe LicPtr* MoveLicPtr (LicHolder* self, LicPtr* target)
  {
    *(long*) target = (long) *(libapdu.IAppLic**) self;
            *(long*)self = 0L;
    return target;
  }

  internal static unsafe BioPtr* MoveBioPtr (BioHolder* self, BioPtr* target)
  {
    *(long*) target = (long) *(libapdu.IAppBio**) self;
            *(long*)self = 0L;
    return target;
  }

  internal static unsafe AppletPtr* MoveAppletPtr (AppletHolder* self, AppletPtr* target)
  {
    *(long*) target = (long) *(libapdu.IApplet**) self;
            *(long*)self = 0L;
    return target;
  }

  /// <summary>
  /// Points the iterator at the container by storing the container's address in its first 8 bytes.
  /// </summary>
  internal static unsafe ContainerIterA* SetContainerA (ContainerIterA* self, ContainerA* _Cont)
  {
    *(long*) self = (long) _Cont;
    return self;
  }

  internal static unsafe ContainerIterB* SetContainerB (ContainerIterB* self, ContainerB* _Cont)
  {
    *(long*) self = (long) _Cont;
    return self;
  }

  internal static unsafe TokenPtr* MoveTokenPtr (TokenHolder* self, TokenPtr* target)
  {
    *(long*) target = (long) *(libapdu.IToken**) self;
            *(long*)self = 0L;
    return target;
  }

  /// <summary>
  /// Passes the stored container address and the value at _Val to gvk, then returns the iterator
  /// for chaining.
  /// </summary>
  internal static unsafe ContainerIterA* AssignSByte (ContainerIterA* self, sbyte* _Val)
  {
    gvk(*(long*) self, *_Val);
    return self;
  }

  /// <summary>
  /// Same as AssignSByte, using gvc and a char value.
  /// </summary>
  internal static unsafe ContainerIterB* AssignChar (ContainerIterB* self, char* _Val)
  {
    gvc(*(long*) self, *_Val);
    return self;
  }

  /// <summary>
  /// Returns the current byte address the iterator holds.
  /// </summary>
  internal static unsafe sbyte* GetCharPtr (CharIterator* self) => (sbyte*) *(long*) self;

  /// <summary>
  /// Returns true when the two iterators hold different addresses and false when they match.
  /// </summary>
  internal static unsafe bool CharEquals (CharIterator* self, CharIterator* _Right) => *(sbyte**) self != *(sbyte**) _Right;

  internal static unsafe ErrorPtr* AssignErrorHolder (ErrorPtr* self, libapdu.IAppError* _Right)
  {
    *(long*) self = (long) _Right;
    return self;
  }

  internal static unsafe PackPtr* AssignPackHolder (PackPtr* self, libapdu.IAppPack* _Right)
  {
    *(long*) self = (long) _Right;
    return self;
  }

  internal static unsafe FsPtr* AssignFsHolder (FsPtr* self, libapdu.IAppFS* _Right)
  {
    *(long*) self = (long) _Right;
    return self;
  }

  internal static unsafe PinPtr* AssignPinHolder (PinPtr* self, libapdu.IAppPin* _Right)
  {
    *(long*) self = (long) _Right;
    return self;
  }

  internal static unsafe InfoPtr* AssignInfoHolder (InfoPtr* self, libapdu.IAppInfo* _Right)
  {
    *(long*) self = (long) _Right;
    return self;
  }

  internal static unsafe LabelPtr* AssignLabelHolder (LabelPtr* self, libapdu.IAppLabel* _Right)
  {
    *(long*) self = (long) _Right;
    return self;
  }

  internal static unsafe CryptoPtr* AssignCryptoHolder (CryptoPtr* self, libapdu.IAppCrypto* _Right)
  {
    *(long*) self = (long) _Right;
    return self;
  }

  internal static unsafe LicPtr* AssignLicHolder (LicPtr* self, libapdu.IAppLic* _Right)
  {
    *(long*) self = (long) _Right;
    return self;
  }

  internal static unsafe BioPtr* AssignBioHolder (BioPtr* self, libapdu.IAppBio* _Right)
  {
    *(long*) self = (long) _Right;
    return self;
  }

  internal static unsafe AppletPtr* AssignAppletHolder (AppletPtr* self, libapdu.IApplet* _Right)
  {
    *(long*) self = (long) _Right;
    return self;
  }

  internal static unsafe TokenPtr* AssignTokenHolder (TokenPtr* self, libapdu.IToken* _Right)
  {
    *(long*) self = (long) _Right;
    return self;
  }

  /// <summary>
  /// Moves the iterator forward one byte.
  /// </summary>
  internal static unsafe CharIterator* IncrementChar (CharIterator* self)
  {
    ++*(sbyte**)self;
    return self;
  }

  /// <summary>
  /// Returns true when the two iterators hold the same address.
  /// </summary>
  internal static unsafe bool CharNotEquals (CharIterator* self, CharIterator* _Right) => *(sbyte**) self == *(sbyte**) _Right;

  internal static ushort ToUShort([MarshalAs(UnmanagedType.U2)] char oc) => oc;

  /// <summary>
  /// The unsigned subtraction wraps values below 55296 to large numbers, so one compare checks both
  /// ends: 55296 gives 0 and true, 56319 gives 1023 and true, 56320 gives false.
  /// </summary>
  internal static bool IsHighSurrogate(uint cp) => cp - 55296U <= 1023U;

  /// <summary>
  /// Same single-compare range test, starting at 56320 and covering 1024 values.
  /// </summary>
  internal static bool IsLowSurrogate(uint cp) => cp - 56320U <= 1023U;

  internal static unsafe std.random_access_iterator_tag *IdentityTagA(std.random_access_iterator_tag *self,IteratorPtr *iterator) => self;

  internal static unsafe sbyte *IdentitySByte(sbyte *_Arg) => _Arg;

  internal static unsafe char *IdentityChar(char *_Arg) => _Arg;

  internal static unsafe void ThrowNotEnoughRoom(utf8.not_enough_room *error) => jux((std.exception *) error);

  /// <summary>
  /// True only for values up to 1114111 that fall outside the 2048-value span starting at 55296;
  /// for example 55300 is rejected and 57344 is accepted.
  /// </summary>
  internal static bool IsValidCodePoint(uint cp) => cp <= 1114111U && cp - 55296U > 2047U;

  /// <summary>
  /// Covers both surrogate spans checked above, 2048 values from 55296.
  /// </summary>
  internal static bool IsSurrogateCodePoint(uint cp) => cp - 55296U <= 2047U;

  internal static unsafe std.random_access_iterator_tag *IdentityTagB(std.random_access_iterator_tag *self,ByteIterator *iterator) => self;

  /// <summary>
  /// Returns true when length differs from the minimal byte count for cp: 1 below 128, 2 below
  /// 2048, 3 below 65536. For example, cp 65 with length 2 gives true.
  /// </summary>
  internal static bool IsValidUtf8Length(uint cp, long length)
  {
    if (cp < 128U)
      return length != 1L;
    if (cp < 2048U)
      return length != 2L;
    // For cp of 65536 or more this always returns false, whatever the length.
    return cp < 65536U && length != 3L;
  }

  internal static byte ToByte(sbyte oc) => (byte) oc;

  /// <summary>
  /// Tests that the top two bits are 10; for example -128 gives true and -64 gives false.
  /// </summary>
  internal static bool IsUtf8Continuation(sbyte oc) => (oc & 192) == 128;

  /// <summary>
  /// Builds the non-scalar tag and passes the byte range, destination and allocator to gup,
  /// returning its result.
  /// </summary>
  internal static unsafe byte* CopyBytes(ByteIterator _First, ByteIterator _Last, byte* _Dest, ByteAllocator* _Al)
  {
    std._Nonscalar_ptr_iterator_tag _Nonscalar_ptr_iterator_tag = new std._Nonscalar_ptr_iterator_tag();
    return gup(_First, _Last, _Dest, _Al, _Nonscalar_ptr_iterator_tag);
  }

  /// <summary>
  /// Returns a fresh tag; the arguments are used only to choose this overload.
  /// </summary>
  internal static unsafe std._Nonscalar_ptr_iterator_tag MakeNonscalarTag(ByteIterator *first, byte **dest)
  {
    std._Nonscalar_ptr_iterator_tag _Nonscalar_ptr_iterator_tag = new std._Nonscalar_ptr_iterator_tag();
    return _Nonscalar_ptr_iterator_tag;
  }

  internal static unsafe sbyte* GetSBytePtr (ByteIterator* self) => *(sbyte**) self;

  internal static unsafe ByteIterator* IncrementByteIter (ByteIterator* self)
  {
    ++*(sbyte**)self;
    return self;
  }

  /// <summary>
  /// Writes one byte taken from _V0 to _Ptr. It uses the same guard as ConstructRange, so the slot
  /// is freed only if the write threw.
  /// </summary>
  internal static unsafe void AssignByteRef (ByteAllocator* self, byte* _Ptr, sbyte* _V0)
  {
    byte* original = _Ptr;
    bool constructed = false;
    try
    {
      if (_Ptr != null)
        *_Ptr = (byte) *_V0;
      constructed = true;
    }
    finally
    {
      if (!constructed)
        delete((void*) original, (void*) _Ptr);
    }
  }

  internal static unsafe sbyte* IdentitySByteAlt (sbyte* _Arg) => _Arg;

  /// <summary>
  /// Same single-byte construction as AssignByteRef.
  /// </summary>
  internal static unsafe void ConstructByteA (ByteAllocatorRef* _Al, byte* _Ptr, sbyte* _V0)
  {
    byte* original = _Ptr;
    bool constructed = false;
    try
    {
      if (_Ptr != null)
        *_Ptr = (byte) *_V0;
      constructed = true;
    }
    finally
    {
      if (!constructed)
        delete((void*) original, (void*) _Ptr);
    }
  }

  /// <summary>
  /// Same single-byte construction as AssignByteRef.
  /// </summary>
  internal static unsafe void ConstructByteB (ByteAllocatorRef* self, byte* _Ptr, sbyte* _V0)
  {
    byte* original = _Ptr;
    bool constructed = false;
    try
    {
      if (_Ptr != null)
        *_Ptr = (byte) *_V0;
      constructed = true;
    }
    finally
    {
      if (!constructed)
        delete((void*) original, (void*) _Ptr);
    }
  }

  /// <summary>
  /// _Off counts 2-byte elements, so an address of 1000 with _Off 3 becomes 1006; a negative _Off
  /// moves backwards.
  /// </summary>
  internal static unsafe WideIterator *AdvanceWide(WideIterator *self,long _Off)
  {
    *(long*) self = *(long*) self + _Off * 2L;
    return self;
  }

  internal static unsafe WideIteratorAlt* AdvanceWideAlt (WideIteratorAlt* self, long _Off)
  {
    *(long*) self = *(long*) self + _Off * 2L;
    return self;
  }

  internal static unsafe void NoOpCompare (CharIterator* self, CharIterator* other)
  {
  }

  /// <summary>
  /// Gives the distance in bytes, which equals the element count because these iterators step one
  /// byte at a time.
  /// </summary>
  internal static unsafe long ByteDifference (CharIterator* self, CharIterator* _Right) => (long) (*(long*) self - *(long*) _Right);

  /// <summary>
  /// Moves by _Off bytes, with no scaling.
  /// </summary>
  internal static unsafe CharIterator* AdvanceChar (CharIterator* self, long _Off)
  {
    *(long*) self = *(long*) self + _Off;
    return self;
  }

  internal static unsafe ByteIterator* AdvanceByteIter (ByteIterator* self, long _Off)
  {
    *(long*) self = *(long*) self + _Off;
    return self;
  }

  internal static unsafe ContainerIterB *IdentityContainerB(ContainerIterB* self) => self;

  internal static unsafe ContainerIterB* SetContainerBAlt(ContainerIterB* self,ContainerB* _Cont)
  {
    *(long*) self = (long) _Cont;
    return self;
  }

  internal static unsafe ContainerIterA* IdentityContainerA(ContainerIterA* self) => self;

  internal static unsafe ContainerIterA* SetContainerAAlt(ContainerIterA* self,ContainerA* _Cont)
  {
    *(long*) self = (long) _Cont;
    return self;
  }

  internal static unsafe ContainerB* IdentityCont(ContainerB* _Arg) => _Arg;

  /// <summary>
  /// Stores only _Parg; _Pstring is not kept.
  /// </summary>
  internal static unsafe CharIterator* InitCharIter(CharIterator* self,sbyte* _Parg,std._Container_base0* _Pstring)
  {
    *(long*) self = (long) _Parg;
    return self;
  }

  /// <summary>
  /// Stores only _Parg; _Pstring is not kept.
  /// </summary>
  internal static unsafe ByteIterator* InitByteIter(ByteIterator* self,sbyte* _Parg,std._Container_base0* _Pstring)
  {
    *(long*) self = (long) _Parg;
    return self;
  }

  internal static unsafe ContainerA* IdentityContA(ContainerA* _Arg) => _Arg;

  /// <summary>
  /// Always runs ghw on the block; the block is freed only when bit 0 of flags is set. The same
  /// address comes back either way, so after a freeing call it must not be used.
  /// </summary>
  internal static unsafe void* ReleaseRawBlock(NativeBlock24* self, uint flags)
  {
    ghw(self);
    if (((int) flags & 1) != 0)
      delete((void*) self);
    return (void*) self;
  }

  /// <summary>
  /// Runs ghw on the block without freeing its memory; freeing is left to the Dealloc helpers.
  /// </summary>
  internal static unsafe void DestroyBlockA(AllocatorHe* self, NativeBlock24* _Ptr) => ghw(_Ptr);

  internal static unsafe void DestroyBlockB(AllocatorHe* _Al, NativeBlock24* _Ptr) => ghw(_Ptr);

  internal static unsafe void DestroyBlockC(AllocatorHg* self, NativeBlock24* _Ptr) => ghw(_Ptr);

  internal static unsafe std._Nonscalar_ptr_iterator_tag MakeRawTag(NativeBlock24 *first, NativeBlock24 *last)
  {
    std._Nonscalar_ptr_iterator_tag _Nonscalar_ptr_iterator_tag = new std._Nonscalar_ptr_iterator_tag();
    return _Nonscalar_ptr_iterator_tag;
  }

  /// <summary>
  /// Frees the block with delete; count is ignored.
  /// </summary>
  internal static unsafe void DeallocBlockA (AllocatorHe* self, NativeBlock24* _Ptr, ulong count) => delete((void*) _Ptr);

  internal static unsafe void DeallocBlockB (AllocatorHg* self, NativeBlock24* _Ptr, ulong _Count) => delete((void*) _Ptr);

  internal static unsafe AllocatorHe* IdentityBlockA (AllocatorHe* self) => self;

  internal static unsafe AllocatorHg* IdentityBlockB (AllocatorHg* self) => self;

  /// <summary>
  /// Returns target unchanged and ignores self.
  /// </summary>
  internal static unsafe AllocatorHg* ConvertBlock (BlockAllocatorRef* self, AllocatorHg* target) => target;

  internal static unsafe void DestroyListRef (AllocatorFr* self) => gxo(self);

  /// <summary>
  /// Forwards to the C runtime _time64, which returns seconds since the Unix epoch and also stores
  /// them through _Time when it is non-null.
  /// </summary>
  internal static unsafe long GetUnixTime (long* _Time) => _time64(_Time);

  /// <summary>
  /// Passes the buffer and its length, cast to int, to etCryptoRandomGenerate, with 0 as the first
  /// argument.
  /// </summary>
  internal static unsafe void FillRandomBytes (void* buffer, ulong length) => etCryptoRandomGenerate(0L, (IntPtr) buffer, (int) length);

  /// <summary>
  /// Same as CopyBytes, but takes IteratorPtr bounds and forwards to has.
  /// </summary>
  internal static unsafe byte* CopyBytesRange(IteratorPtr _First,IteratorPtr _Last,byte* _Dest,ByteAllocator* _Al)
  {
    std._Nonscalar_ptr_iterator_tag _Nonscalar_ptr_iterator_tag = new std._Nonscalar_ptr_iterator_tag();
    return has(_First, _Last, _Dest, _Al, _Nonscalar_ptr_iterator_tag);
  }

  internal static unsafe std._Nonscalar_ptr_iterator_tag MakeByteTag(IteratorPtr *first, byte **dest)
  {
    std._Nonscalar_ptr_iterator_tag _Nonscalar_ptr_iterator_tag = new std._Nonscalar_ptr_iterator_tag();
    return _Nonscalar_ptr_iterator_tag;
  }

  /// <summary>
  /// Resets through the shared IApplet path in gmj; the other Reset helpers for applet classes do
  /// the same cast and call.
  /// </summary>
  internal static unsafe void ResetAppletR2(libapdu.CAppletR2* self) => gmj((libapdu.IApplet*) self);

  /// <summary>
  /// Returns a fixed 128 for this file-system class, whatever the instance holds.
  /// </summary>
  internal static unsafe byte GetFsProMaxLen(FileSystemPro4* self) => 128;

  internal static unsafe byte GetPinProRetries(libapdu.CPinPro* self) => 3;

  /// <summary>
  /// Passes the object to hci as its CPinPro base.
  /// </summary>
  internal static unsafe void ResetPinPro4(libapdu.CPinPro4 *self) => hci((libapdu.CPinPro *) self);

  internal static unsafe void ResetAppletPro(libapdu.CAppletPro* self) => gmj((libapdu.IApplet*) self);

  internal static unsafe libapdu.IAppError* GetErrorApplet(ErrorHolder* self) => (libapdu.IAppError*) *(long*) self;

  internal static unsafe libapdu.IAppInfo* GetInfoApplet(InfoHolder* self) => (libapdu.IAppInfo*) *(long*) self;

  [SpecialName]
  internal static unsafe ItemAllocator* IdentityItemAllocator(ItemAllocator* self,ItemAllocator* other) => self;

  internal static unsafe std.random_access_iterator_tag *IdentityTagC(std.random_access_iterator_tag *self,ushort **iterator) => self;

  internal static unsafe std._Scalar_ptr_iterator_tag MakeScalarTag (ushort* first, ushort* last)
  {
    std._Scalar_ptr_iterator_tag _Scalar_ptr_iterator_tag = new std._Scalar_ptr_iterator_tag();
    return _Scalar_ptr_iterator_tag;
  }

  /// <summary>
  /// Casts the Java applet to IApplet and forwards it to gmj.
  /// </summary>
  internal static unsafe void ResetJavaApplet(libapdu.CAppletJava* self) => gmj((libapdu.IApplet*) self);

  /// <summary>
  /// Forwards the count and the byte value to hdu.
  /// </summary>
  internal static unsafe void FillBytes(Item24* self,ulong _Count,byte* _Val) => hdu(self, _Count, _Val);

  /// <summary>
  /// Forwards to fvy, which writes its result into target; target is returned for chaining.
  /// </summary>
  internal static unsafe IteratorPtr* InsertBytes(Item24* self,IteratorPtr* target,SizeHolder _Where,ulong _Count,byte* _Val)
  {
    fvy(self, target, _Where, _Count, _Val);
    return target;
  }

  internal static unsafe void ResetJavaManager (libapdu.CAppletJavaManager* self) => gmj((libapdu.IApplet*) self);

  internal static unsafe void NoOpJavaManager (libapdu.CAppletJavaManager* self)
  {
  }

  internal static unsafe void ResetIdProtect(libapdu.CAppletIdprotect *self) => gmj((libapdu.IApplet *) self);

  internal static unsafe libapdu.IAppFS* GetFsApplet(FsHolder* self) => (libapdu.IAppFS*) *(long*) self;

  internal static unsafe libapdu.IAppPin* GetPinApplet(PinHolder* self) => (libapdu.IAppPin*) *(long*) self;

  internal static unsafe libapdu.IAppBio* GetBioApplet(BioHolder* self) => (libapdu.IAppBio*) *(long*) self;

  internal static unsafe void ResetLicensing(libapdu.CAppletLicensing* self) => gmj((libapdu.IApplet*) self);

  internal static unsafe void NoOpLicensing(libapdu.CAppletLicensing* self)
  {
  }

  internal static unsafe void ResetGost(libapdu.CAppletGost* self) => gmj((libapdu.IApplet*) self);

  internal static unsafe void ResetNortaVio (libapdu.CAppletNortaVio* self) => gmj((libapdu.IApplet*) self);

  internal static unsafe void NoOpNortaVio (libapdu.CAppletNortaVio* self)
  {
  }

  internal static unsafe void ResetJoker(libapdu.CAppletJoker* self) => gmj((libapdu.IApplet*) self);

  internal static unsafe void ResetDataStore(libapdu.CAppletDataStore* self) => gmj((libapdu.IApplet*) self);

  internal static unsafe void ResetRuToken (libapdu.CRuTokenApplet* self) => gmj((libapdu.IApplet*) self);

  internal static unsafe void NoOpRuToken (libapdu.CRuTokenApplet* self)
  {
  }

  /// <summary>
  /// Always reports true, whatever sender is passed, including null.
  /// </summary>
  internal static unsafe bool IsSenderValid(libapdu.ISender* sender) => true;

  internal static unsafe void NoOpRuTokenAlt(libapdu.CRuTokenApplet* self)
  {
  }

  /// <summary>
  /// Computes a mix of the three words in which each bit of b picks the matching bit of c when set
  /// and of d when clear. It adds the result to *a, x and ac, rotates the sum left by s bits and
  /// adds b.
  /// </summary>
  internal static unsafe void Md5Step(uint* a,uint b,uint c,uint d,uint x,int s,uint ac)
  {
    uint sum = (~b & d | b & c) + *a + x + ac;
    *a = (sum >> (32 - s) | sum << s) + b;
  }

  /// <summary>
  /// Rotates a 28-bit value right by one bit, n times. A zero or negative n only masks the value to
  /// 28 bits.
  /// </summary>
  internal static uint RotateKey28(uint source,short n)
  {
    while (n > 0)
    {
      --n;
      // Bit 0 moves to bit 27 and the rest shift down, and the mask drops anything above bit 27;
      // for example source 1 with n 1 gives 134217728.
      source = (source << 27 | source >> 1) & 268435455U;
    }
    return source & 268435455U;
  }

  /// <summary>
  /// Reorders the bits of the two 32-bit halves through five masked swap steps. Each step exchanges
  /// the bits selected by its mask between the halves at shift distances 4, 16, 2, 8 and 1.
  /// </summary>
  internal static unsafe void DesInitialPermute(uint* pL,uint* pR)
  {
    uint left = *pL;
    uint right = *pR;
    // Each step XORs the shifted half with the other, keeps only the masked bits, then applies
    // that difference to both halves, which swaps those bits.
    uint work = (right >> 4 ^ left) & 252645135U;
    left ^= work;
    right ^= work << 4;
    work = (left >> 16 ^ right) & 65535U;
    right ^= work;
    left ^= work << 16;
    work = (right >> 2 ^ left) & 858993459U;
    left ^= work;
    right ^= work << 2;
    work = (left >> 8 ^ right) & 16711935U;
    right ^= work;
    left ^= work << 8;
    work = (right >> 1 ^ left) & 1431655765U;
    *pR = left ^ work;
    *pL = work << 1 ^ right;
  }

  /// <summary>
  /// Undoes DesInitialPermute. It reads the crossed halves back and replays the same five swaps in
  /// reverse order, so calling it on that function's output restores the original pL and pR.
  /// </summary>
  internal static unsafe void DesFinalPermute(uint* pL,uint* pR)
  {
    uint right = *pR;
    uint left = *pL;
    uint work = (left >> 1 ^ right) & 1431655765U;
    right ^= work;
    left ^= work << 1;
    work = (right >> 8 ^ left) & 16711935U;
    left ^= work;
    right ^= work << 8;
    work = (left >> 2 ^ right) & 858993459U;
    right ^= work;
    left ^= work << 2;
    work = (right >> 16 ^ left) & 65535U;
    left ^= work;
    right ^= work << 16;
    work = (left >> 4 ^ right) & 252645135U;
    *pL = right ^ work;
    *pR = work << 4 ^ left;
  }

  /// <summary>
  /// Has an empty body; the context's contents are left as they are.
  /// </summary>
  internal static unsafe void ClearDesContext(libapdu.tagDesContext* dc)
  {
  }

  internal static unsafe void ClearDesxContext(libapdu.tagDesxContext* dc)
  {
  }

  /// <summary>
  /// Remaps two status words to replacement values before passing the result to gon; all other
  /// values pass through unchanged.
  /// </summary>
  internal static unsafe void SetErrorR2(libapdu.CErrorR2* self,ushort sw)
  {
    // For example, 28550 becomes 27266 and 38992 becomes 28416, while 36864 stays 36864.
    sw = sw == (ushort) 28550 ? (ushort) 27266 : (sw == (ushort) 38992 ? (ushort) 28416 : sw);
    gon((libapdu.IAppError*) self, sw);
  }

  /// <summary>
  /// Returns a fixed 200, whatever the instance holds.
  /// </summary>
  internal static unsafe ushort GetFsR2MaxLen(FileSystemR2* self) => 200;

  /// <summary>
  /// Forwards the insert to hjs, which fills target; target is returned for chaining.
  /// </summary>
  internal static unsafe UshortIterator* InsertWideBlock(NativeBlock24* self,UshortIterator* target,WideBlockPos _Where,ushort* _Val)
  {
    hjs(self, target, _Where, _Val);
    return target;
  }

  /// <summary>
  /// Moves back by _Off 2-byte elements, so an address of 1006 with _Off 3 becomes 1000.
  /// </summary>
  internal static unsafe UshortIterator* RetreatWideBlock(UshortIterator* self,long _Off)
  {
    *(long*) self = *(long*) self + _Off * -2L;
    return self;
  }

  internal static unsafe std.random_access_iterator_tag *IdentityTagD(std.random_access_iterator_tag *self,UshortIterator *iterator) => self;

  /// <summary>
  /// Moves forward by _Off 2-byte elements; the tag overload below does the same and ignores its
  /// tag.
  /// </summary>
  internal static unsafe void AdvanceWideBlock(UshortIterator* _Where,long _Off) => *(long*) _Where = *(long*) _Where + _Off * 2L;

  internal static unsafe void AdvanceWideBlockTag(UshortIterator* _Where,long _Off,std.random_access_iterator_tag tag) => *(long*) _Where = *(long*) _Where + _Off * 2L;

  /// <summary>
  /// Always reports false, whatever the instance holds.
  /// </summary>
  internal static unsafe bool IsInfoR2Locked(libapdu.CInfoR2* self) => false;

  internal static unsafe void NoOpPinCommon(libapdu.CPinCommon* self)
  {
  }

  internal static unsafe byte GetPinR2Retries(libapdu.CPinR2* self) => 2;

  /// <summary>
  /// Passes the object to hbz as its CPinCommon base.
  /// </summary>
  internal static unsafe void ResetPinR2(libapdu.CPinR2* self) => hbz((libapdu.CPinCommon*) self);

  /// <summary>
  /// Negates hlw, so it is true exactly when hlw reports the two blocks as not matching.
  /// </summary>
  internal static unsafe bool BlockNotEqual(NativeBlock24* _Left,NativeBlock24* _Right) => !hlw(_Left, _Right);

  internal static unsafe ushort* GetWideBlockPtr(WideBlockPos* self) => (ushort*) *(long*) self;

  internal static unsafe byte GetLabelR2Len(libapdu.CLabelR2* self) => 2;

  /// <summary>
  /// Same two-value remap as SetErrorR2, for the Pro error class.
  /// </summary>
  internal static unsafe void SetErrorPro(libapdu.CErrorPro *self,ushort sw)
  {
    sw = sw == (ushort) 28550 ? (ushort) 27266 : (sw == (ushort) 38992 ? (ushort) 28416 : sw);
    gon((libapdu.IAppError *) self, sw);
  }

  /// <summary>
  /// The Pro file-system getters return fixed values of 129 and 255, whatever the instance holds.
  /// </summary>
  internal static unsafe byte GetFsProLen(FileSystemPro* self) => 129;

  internal static unsafe ushort GetFsProMaxSize(FileSystemPro* self) => 255;

  internal static unsafe byte GetPinProLen(libapdu.CPinPro* self) => 2;

  internal static unsafe libapdu.IAppPack* GetPackApplet(PackHolder* self) => (libapdu.IAppPack*) *(long*) self;

  /// <summary>
  /// Moves back by _Off bytes, with no scaling.
  /// </summary>
  internal static unsafe IteratorPtr *RetreatByteIter(IteratorPtr *self,long _Off)
  {
    *(long*) self = *(long*) self - _Off;
    return self;
  }

  internal static unsafe byte GetLabelProLen(libapdu.CLabelPro* self) => 3;

  /// <summary>
  /// Forwards the buffer to hqb.
  /// </summary>
  internal static unsafe void ResetListBase(ItemBuffer24* self) => hqb(self);

  internal static unsafe ItemAllocator* IdentityItemAllocator(ItemAllocator* self) => self;

  internal static unsafe void NoOpNodeList(NodeListHead *self,Allocator24 *other)
  {
  }

  /// <summary>
  /// Returns target and ignores self.
  /// </summary>
  internal static unsafe Allocator24 *IdentityNodeList(NodeListHead *self,Allocator24 *target) => target;

  /// <summary>
  /// Frees the node array with delete; _Count is ignored.
  /// </summary>
  internal static unsafe void DeallocNodeList(Allocator24* self,Item24* _Ptr,ulong _Count) => delete((void*) _Ptr);

  /// <summary>
  /// 768614336404564650 is the largest count whose size at 24 bytes each still fits in a ulong.
  /// </summary>
  internal static unsafe ulong MaxNodeCount (ItemBuffer24* self) => 768614336404564650;

  internal static unsafe void DeallocNodeAlloc(ItemAllocator *self,Item24 *_Ptr,ulong count) => delete((void *) _Ptr);

  internal static unsafe Allocator24* IdentityNodeListRef (Allocator24* self) => self;

  /// <summary>
  /// Allocates _Count 24-byte items. Zero returns null without allocating, and an oversized count
  /// or a failed allocation goes to juo and returns null.
  /// </summary>
  internal static unsafe Item24* AllocNodeList(Allocator24* self,ulong _Count)
  {
    void* memory = null;
    if (_Count != 0UL)
    {
      // This cap guarantees that _Count * 24 below cannot wrap.
      if (768614336404564650UL < _Count)
      {
        juo();
        return null;
      }
      // For example, a _Count of 4 requests 96 bytes.
      memory = @new(_Count * 24UL);
      if (memory == null)
      {
        juo();
        return null;
      }
    }
    return (Item24*) memory;
  }

  /// <summary>
  /// Same sizing, cap and failure rules as AllocNodeList, reached through an ItemAllocator.
  /// </summary>
  internal static unsafe Item24* AllocNodeAlloc(ItemAllocator* self,ulong _Count)
  {
    void* memory = null;
    if (_Count != 0UL)
    {
      if (768614336404564650UL < _Count)
      {
        juo();
        return null;
      }
      memory = @new(_Count * 24UL);
      if (memory == null)
      {
        juo();
        return null;
      }
    }
    return (Item24*) memory;
  }

  /// <summary>
  /// Reports the same cap that AllocNodeList enforces.
  /// </summary>
  internal static unsafe ulong MaxNodeListCount(Allocator24* self) => 768614336404564650;

  internal static unsafe ulong MaxNodeAllocCount(ItemAllocator* _Al) => 768614336404564650;

  internal static unsafe ulong MaxNodeAllocCountAlt(ItemAllocator* self) => 768614336404564650;
}
