/*
 * Translates incoming 16-bit status values through four fixed tables and passes the result to gon.
 * Inputs a table does not list reach gon unchanged. Most other methods are pointer-level helpers
 * over native arrays of 40-, 32-, 24- and 7-byte elements. Each iterator keeps a single pointer in
 * its first eight bytes and advances by the element size. Before multiplying, each allocator
 * checks that the byte count fits in 64 bits: a zero count returns null, and an oversized count or
 * a null from @new calls juo and then returns null. The rest return fixed limits or delegate to
 * other methods.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using std;

internal partial class Module1
{
    /// <summary>
    /// Rewrites the small codes 1 through 9 and then calls gon. Each test is an exact equality, so
    /// an input takes at most one branch. Several inputs share an output: 2 and 5 both become
    /// 27273; 3, 7 and 9 all become 25600; 4 and 8 both become 27266. Any other value, including 0
    /// and everything above 9, reaches gon unchanged, so a new code needs a new branch here.
    /// </summary>
    internal static unsafe void MapLicensingStatus(libapdu.CErrorLicensing* self, ushort sw)
    {
        if (sw == 1)
        {
            // Example: an input of 1 leaves this chain as 26880 and is the only licensing code
            // that does.
            sw = 26880;
        }
        else
        {
            if (sw == 2)
            {
                sw = 27273;
            }
            else
            {
                if (sw == 3)
                {
                    sw = 25600;
                }
                else
                {
                    if (sw == 4)
                    {
                        sw = 27266;
                    }
                    else
                    {
                        if (sw == 5)
                        {
                            sw = 27273;
                        }
                        else
                        {
                            if (sw == 6)
                            {
                                // 6 is the only licensing code that yields 25344.
                                sw = 25344;
                            }
                            else
                            {
                                if (sw == 7)
                                {
                                    sw = 25600;
                                }
                                else
                                {
                                    if (sw == 8)
                                    {
                                        sw = 27266;
                                    }
                                    else
                                    {
                                        if (sw == 9)
                                        {
                                            sw = 25600;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        // sw is a by-value parameter, so this rewriting never touches the caller's variable. gon
        // receives the mapped value, or the original when nothing matched.
        gon((libapdu.IAppError*)self, sw);
    }

    /// <summary>
    /// Strips two families of values down to their low byte. It then maps the low byte, or a few
    /// wider raw codes, through a fixed table before calling gon. Values the table does not match,
    /// including masked values with an unlisted low byte, are forwarded as they are after masking.
    /// </summary>
    internal static unsafe void MapGostStatus(libapdu.CErrorGost* self, ushort sw)
    {
        // Values with high byte 27904 (0x6D00 under the 0xFF00 mask) keep only their low byte.
        // 37631 is 0x92FF, and 0x6D & 0x92 is zero. Example: 27909 (0x6D05) becomes 5, which the
        // table then turns into 28416.
        if (27904 == (sw & 65280))
        {
            sw = (ushort)(sw & 37631u);
        }
        // Same stripping for high byte 28160 (0x6E00): the mask 37375 is 0x91FF, and 0x6E & 0x91
        // is zero. The block above already leaves a value below 256, so at most one of the two
        // blocks changes sw. Example: 28176 becomes 16 and then 26880.
        if (28160 == (sw & 65280))
        {
            sw = (ushort)(sw & 37375u);
        }
        // The table is a chain of exact equalities, so no two branches overlap and their order has
        // no effect on the result.
        if (sw == 5)
        {
            sw = 28416;
        }
        else
        {
            if (sw == 6)
            {
                sw = 25600;
            }
            else
            {
                if (sw == 16)
                {
                    sw = 26880;
                }
                else
                {
                    if (sw == 18)
                    {
                        sw = 27266;
                    }
                    else
                    {
                        if (sw == 19)
                        {
                            sw = 27392;
                        }
                        else
                        {
                            if (sw == 48)
                            {
                                sw = 28416;
                            }
                            else
                            {
                                if (sw == 49)
                                {
                                    sw = 25600;
                                }
                                else
                                {
                                    // 160 and 162 both map to 25344. 161 is absent, so a masked
                                    // 161 reaches gon as plain 161.
                                    if (sw == 160)
                                    {
                                        sw = 25344;
                                    }
                                    else
                                    {
                                        if (sw == 162)
                                        {
                                            sw = 25344;
                                        }
                                        else
                                        {
                                            // 164 is the only GOST input mapped to 27011.
                                            if (sw == 164)
                                            {
                                                sw = 27011;
                                            }
                                            else
                                            {
                                                if (sw == 96)
                                                {
                                                    sw = 27266;
                                                }
                                                else
                                                {
                                                    if (sw == 98)
                                                    {
                                                        sw = 27392;
                                                    }
                                                    else
                                                    {
                                                        if (sw == 99)
                                                        {
                                                            sw = 27392;
                                                        }
                                                        else
                                                        {
                                                            if (sw == 130)
                                                            {
                                                                sw = 27266;
                                                            }
                                                            else
                                                            {
                                                                // 289, 368 and 257 through 260 exceed one byte. They
                                                                // match only when sw arrives raw, because the
                                                                // masking steps above never produce them.
                                                                if (sw == 289)
                                                                {
                                                                    sw = 28416;
                                                                }
                                                                else
                                                                {
                                                                    if (sw == 368)
                                                                    {
                                                                        sw = 26880;
                                                                    }
                                                                    else
                                                                    {
                                                                        if (sw == 257)
                                                                        {
                                                                            sw = 26880;
                                                                        }
                                                                        else
                                                                        {
                                                                            if (sw == 258)
                                                                            {
                                                                                sw = 26880;
                                                                            }
                                                                            else
                                                                            {
                                                                                if (sw == 260)
                                                                                {
                                                                                    sw = 26880;
                                                                                }
                                                                                else
                                                                                {
                                                                                    if (sw == 259)
                                                                                    {
                                                                                        sw = 27392;
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        // The same gon call ends each of the four mappers; only the value of sw that reaches it
        // differs.
        gon((libapdu.IAppError*)self, sw);
    }

    /// <summary>
    /// Reverses the byte order of a 32-bit value: each 16-bit half is byte-swapped and the two
    /// halves trade places. Example: 0x11223344 gives high = 0x1122. The low half 0x3344 becomes
    /// 0x4433 and moves up; the high half becomes 0x2211 and moves down; the result is 0x44332211.
    /// Applying it twice returns the input.
    /// </summary>
    internal static uint SwapUintBytes(uint src)
    {
        // The upper half is kept in its own variable so the second line can apply the same swap
        // expression to it.
        uint high = src >> 16;
        // The byte casts drop all bits outside the eight being moved, so nothing from one half
        // leaks into the other. Shifting the left part by 16 places the swapped low half in the
        // upper position.
        return (uint)((byte)((ushort)(src >> 8)) | ((ushort)((byte)src << 8))) << 16 |
                (uint)((byte)((ushort)(high >> 8)) | ((ushort)((byte)high << 8)));
    }

    /// <summary>
    /// Returns a fixed 65535, the ushort maximum, without reading self. The Joker and version-2
    /// data-store length getters below return 245 and 240.
    /// </summary>
    internal static unsafe ushort GetGostMaxLength(libapdu.CFSGost* self)
    {
        return 65535;
    }

    /// <summary>
    /// The source's whole state is one 64-bit pointer. Copying it into target gives an iterator at
    /// the same position, and returning target lets the call be used inline.
    /// </summary>
    internal static unsafe std.ny* CopyIteratorState(AllocatorFr* self, std.ny* target)
    {
        *((long*)target) = *((long*)self);
        return target;
    }

    /// <summary>
    /// Computes the address of element _Pos in an array of 24-byte elements whose base pointer sits
    /// in the first eight bytes of self. Example: base 1000 and _Pos 3 give 1072. _Pos is not
    /// checked against any length, so an index past the end yields an address past the array.
    /// </summary>
    internal static unsafe NativeBlock24* OffsetIterator24(AllocatorFr* self, ulong _Pos)
    {
        return (NativeBlock24*)(24UL * _Pos + (ulong)*((long*)self));
    }

    /// <summary>
    /// Does nothing beyond handing the container to ina.
    /// </summary>
    internal static unsafe void ClearContainer(std.ob* self)
    {
        ina(self);
    }

    /// <summary>
    /// Same single-pointer copy as CopyIteratorState, for a container of 40-byte file-info entries.
    /// </summary>
    internal static unsafe std.od* CopyContainerIterator(std.ob* self, std.od* target)
    {
        *((long*)target) = *((long*)self);
        return target;
    }

    /// <summary>
    /// Indexes 40-byte entries from the base pointer stored in the container's first eight bytes.
    /// Example: base 4096 and _Pos 2 give 4176. As with OffsetIterator24, no range check is made.
    /// </summary>
    internal static unsafe libapdu.CFSGost.CFileInfoEx* GetFileInfoAt(std.ob* self, ulong _Pos)
    {
        return (libapdu.CFSGost.CFileInfoEx*)((_Pos * 40UL) + (ulong)*((long*)self));
    }

    internal static unsafe void ResetBuffer(std.oa* self)
    {
        ini(self);
    }

    /// <summary>
    /// Copies the attribute container's stored pointer into a new iterator object.
    /// </summary>
    internal static unsafe std.oe* CopyBufferIterator(std.oa* self, std.oe* target)
    {
        *((long*)target) = *((long*)self);
        return target;
    }

    /// <summary>
    /// Reads the stored pointer and reinterprets it as an attribute. An iterator holding null
    /// yields a null pointer rather than an error.
    /// </summary>
    internal static unsafe libapdu.CFSGost.CAtribute* DereferenceAttribute(std.oe* self)
    {
        return (libapdu.CFSGost.CAtribute*)*((long*)self);
    }

    /// <summary>
    /// Compares only the two stored pointers; the nested byte conversions reduce to a plain
    /// inequality. The U1 marshalling attribute makes the result travel as a single byte when
    /// marshalled.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsIteratorNotEqual(std.of* self, std.of* _Right)
    {
        return ((byte)(*((long*)self) != *((long*)_Right) ? 1 : 0) != 0 ? 1 : 0) != 0;
    }

    /// <summary>
    /// True only when both iterators hold the same address. Iterators over different arrays
    /// therefore compare equal only if the addresses happen to coincide.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsIteratorEqual(std.og* self, std.og* _Right)
    {
        return (byte)(*((long*)self) == *((long*)_Right) ? 1 : 0) != 0;
    }

    internal static unsafe void SwapFileInfo(std.ob* self, libapdu.CFSGost.CFileInfoEx* first, libapdu.CFSGost.CFileInfoEx* last)
    {
    }

    internal static unsafe std.oh* GetAllocatorSelf(std.oh* self)
    {
        return self;
    }

    /// <summary>
    /// Ignores self and returns target untouched, so converting between these allocator types
    /// copies no data.
    /// </summary>
    internal static unsafe std.oj* ConvertAllocator(std.oi* self, std.oj* target)
    {
        return target;
    }

    internal static unsafe void SwapAttributes(std.oa* self, libapdu.CFSGost.CAtribute* first, libapdu.CFSGost.CAtribute* last)
    {
    }

    internal static unsafe std.om* GetAllocatorRef(std.om* self)
    {
        return self;
    }

    /// <summary>
    /// Same as ConvertAllocator for the attribute allocator types: target comes back as it was
    /// passed.
    /// </summary>
    internal static unsafe std.op* ConvertAttributeAllocator(std.oo* self, std.op* target)
    {
        return target;
    }

    /// <summary>
    /// Stores _Parg as the position. _Pvector is accepted but never read, so no link to the owning
    /// container is kept.
    /// </summary>
    internal static unsafe std.oe* InitAttributeIterator(std.oe* self, libapdu.CFSGost.CAtribute* _Parg, std._Container_base0* _Pvector)
    {
        *((long*)self) = (long)_Parg;
        return self;
    }

    /// <summary>
    /// Same read as DereferenceAttribute; both return the stored pointer reinterpreted.
    /// </summary>
    internal static unsafe libapdu.CFSGost.CAtribute* GetAttributeValue(std.oe* self)
    {
        return (libapdu.CFSGost.CAtribute*)*((long*)self);
    }

    /// <summary>
    /// Steps one attribute forward: 32 bytes, the same element size the attribute allocators
    /// multiply by. From the last element it reaches the one-past-end address, which is only
    /// meaningful for comparison.
    /// </summary>
    internal static unsafe std.oe* AdvanceAttributeIterator(std.oe* self)
    {
        *((long*)self) = (*((long*)self) + 32L);
        return self;
    }

    /// <summary>
    /// Pointer equality on the attribute-pointer type, identical in effect to IsIteratorEqual.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsAttributeIteratorEqual(std.of* self, std.of* _Right)
    {
        return (byte)(*((long*)self) == *((long*)_Right) ? 1 : 0) != 0;
    }

    /// <summary>
    /// Points the iterator at _Parg in a 24-byte element array. As elsewhere, the container
    /// argument is unused.
    /// </summary>
    internal static unsafe std.ny* InitIterator(std.ny* self, NativeBlock24* _Parg, std._Container_base0* _Pvector)
    {
        *((long*)self) = (long)_Parg;
        return self;
    }

    internal static unsafe void SwapIterators(std.og* self, std.og* other)
    {
    }

    /// <summary>
    /// Sets the file-info iterator to _Parg, ignoring _Pvector.
    /// </summary>
    internal static unsafe std.od* InitFileInfoIterator(std.od* self, libapdu.CFSGost.CFileInfoEx* _Parg, std._Container_base0* _Pvector)
    {
        *((long*)self) = (long)_Parg;
        return self;
    }

    /// <summary>
    /// Moves by _Off whole 40-byte entries, and a negative _Off moves backwards. Example: position
    /// 4000 and _Off -2 give 3920. Nothing keeps the result inside the array.
    /// </summary>
    internal static unsafe std.od* AdvanceFileInfoIterator(std.od* self, long _Off)
    {
        *((long*)self) = (40L * _Off + *((long*)self));
        return self;
    }

    internal static unsafe libapdu.CFSGost.CAtribute* IdentityAttribute(libapdu.CFSGost.CAtribute* _Val)
    {
        return _Val;
    }

    /// <summary>
    /// 461168601842738790 is the largest count whose 40-byte total still fits in an unsigned 64-bit
    /// value. 40 × 461168601842738790 = 18446744073709551600, just under 18446744073709551615. The
    /// 40-byte allocators apply the same bound before multiplying.
    /// </summary>
    internal static unsafe ulong GetFileInfoMaxCount(std.ob* self)
    {
        return 461168601842738790UL;
    }

    internal static unsafe std.oj* GetAllocatorCopy(std.oj* self)
    {
        return self;
    }

    /// <summary>
    /// _Count is not used: only the pointer is handed to delete. Blocks from AllocateFileInfos or
    /// its variants are the ones this pairs with.
    /// </summary>
    internal static unsafe void FreeFileInfoBuffer(std.oj* self, libapdu.CFSGost.CFileInfoEx* _Ptr, ulong _Count)
    {
        delete(_Ptr);
    }

    /// <summary>
    /// 576460752303423487 × 32 = 18446744073709551584, the largest multiple of 32 within 64 bits,
    /// matching the 32-byte attribute size.
    /// </summary>
    internal static unsafe ulong GetBufferMaxCount(std.oa* self)
    {
        return 576460752303423487UL;
    }

    internal static unsafe std.op* GetAllocatorCopyAttr(std.op* self)
    {
        return self;
    }

    /// <summary>
    /// As with FreeFileInfoBuffer, the count argument plays no part; the pointer alone goes to
    /// delete.
    /// </summary>
    internal static unsafe void FreeAttributeBuffer(std.op* self, libapdu.CFSGost.CAtribute* _Ptr, ulong _Count)
    {
        delete(_Ptr);
    }

    /// <summary>
    /// Stores _Parg as the attribute pointer's position; the container argument is unused.
    /// </summary>
    internal static unsafe std.of* InitAttributePointer(std.of* self, libapdu.CFSGost.CAtribute* _Parg, std._Container_base0* _Pvector)
    {
        *((long*)self) = (long)_Parg;
        return self;
    }

    internal static unsafe libapdu.CFSGost.CAtribute* GetAttributePointer(std.of* self)
    {
        return (libapdu.CFSGost.CAtribute*)*((long*)self);
    }

    /// <summary>
    /// Advances by one 32-byte attribute, the same step as AdvanceAttributeIterator but on the
    /// pointer-only iterator type.
    /// </summary>
    internal static unsafe std.of* AdvanceAttributePointer(std.of* self)
    {
        *((long*)self) = (*((long*)self) + 32L);
        return self;
    }

    internal static unsafe void SwapAttributePointers(std.of* self, std.of* other)
    {
    }

    /// <summary>
    /// Points a 24-byte-element iterator at _Parg without using _Pvector.
    /// </summary>
    internal static unsafe std.og* InitIteratorPointer(std.og* self, NativeBlock24* _Parg, std._Container_base0* _Pvector)
    {
        *((long*)self) = (long)_Parg;
        return self;
    }

    /// <summary>
    /// Sets the position of a version-1 file-info pointer iterator; only the pointer is stored.
    /// </summary>
    internal static unsafe std.nz* InitFileInfoPointer(std.nz* self, libapdu.CFSGost.CFileInfoEx* _Parg, std._Container_base0* _Pvector)
    {
        *((long*)self) = (long)_Parg;
        return self;
    }

    /// <summary>
    /// Moves by _Off entries of 40 bytes. Example: position 8000 and _Off 3 give 8120.
    /// </summary>
    internal static unsafe std.nz* AdvanceFileInfoPointer(std.nz* self, long _Off)
    {
        *((long*)self) = (_Off * 40L + *((long*)self));
        return self;
    }

    /// <summary>
    /// The count is ignored and delete receives only the pointer.
    /// </summary>
    internal static unsafe void FreeFileInfoAllocation(std.oh* self, libapdu.CFSGost.CFileInfoEx* _Ptr, ulong count)
    {
        delete(_Ptr);
    }

    internal static unsafe libapdu.CFSGost.CFileInfoEx* AllocateFileInfos(std.oj* self, ulong _Count)
    {
        void* block = null;
        if (_Count != 0UL)
        {
            // Checking the count before multiplying keeps 40 * _Count from wrapping. Within the
            // bound the product is at most 18446744073709551600. A larger count leaves block null
            // and falls into the failure path below.
            if (461168601842738790UL >= _Count)
            {
                block = @new(40UL * _Count);
            }
            // This one test covers both an oversized count and @new returning null, so both cases
            // behave the same way.
            if (block == null)
            {
                // juo is called first. If control returns from it, null is handed back, so callers
                // receive null both on failure and for a zero count.
                juo();
                return null;
            }
        }
        return ((libapdu.CFSGost.CFileInfoEx*)block);
    }

    /// <summary>
    /// Same bound as GetFileInfoMaxCount, reported through the allocator type.
    /// </summary>
    internal static unsafe ulong GetFileInfoAllocMax(std.oj* self)
    {
        return 461168601842738790UL;
    }

    internal static unsafe void FreeAttributeAllocation(std.om* self, libapdu.CFSGost.CAtribute* _Ptr, ulong count)
    {
        delete(_Ptr);
    }

    /// <summary>
    /// Same shape as AllocateFileInfos with 32-byte elements. Example: _Count 5 requests 160 bytes;
    /// a count above 576460752303423487 ends in juo and null.
    /// </summary>
    internal static unsafe libapdu.CFSGost.CAtribute* AllocateAttributes(std.op* self, ulong _Count)
    {
        void* block = null;
        if (_Count != 0UL)
        {
            if (576460752303423487UL >= _Count)
            {
                block = @new(32UL * _Count);
            }
            if (block == null)
            {
                juo();
                return null;
            }
        }
        return ((libapdu.CFSGost.CAtribute*)block);
    }

    internal static unsafe ulong GetAttributeAllocMax(std.op* self)
    {
        return 576460752303423487UL;
    }

    /// <summary>
    /// Same checks and size arithmetic as AllocateFileInfos; self is never read, so only the
    /// parameter type differs.
    /// </summary>
    internal static unsafe libapdu.CFSGost.CFileInfoEx* AllocateFileInfosFromAllocator(std.oh* self, ulong _Count)
    {
        void* block = null;
        if (_Count != 0UL)
        {
            if (461168601842738790UL >= _Count)
            {
                block = @new(40UL * _Count);
            }
            if (block == null)
            {
                juo();
                return null;
            }
        }
        return ((libapdu.CFSGost.CFileInfoEx*)block);
    }

    internal static unsafe ulong GetFileInfoAllocatorMax(std.oh* _Al)
    {
        return 461168601842738790UL;
    }

    /// <summary>
    /// Same as AllocateAttributes, taking a different allocator type that is never read.
    /// </summary>
    internal static unsafe libapdu.CFSGost.CAtribute* AllocateAttributesFromAllocator(std.om* self, ulong _Count)
    {
        void* block = null;
        if (_Count != 0UL)
        {
            if (576460752303423487UL >= _Count)
            {
                block = @new(32UL * _Count);
            }
            if (block == null)
            {
                juo();
                return null;
            }
        }
        return ((libapdu.CFSGost.CAtribute*)block);
    }

    internal static unsafe ulong GetAttributeAllocatorMax(std.om* _Al)
    {
        return 576460752303423487UL;
    }

    /// <summary>
    /// Same 40-byte bound as the other file-info limit getters.
    /// </summary>
    internal static unsafe ulong GetFileInfoAllocatorLimit(std.oh* self)
    {
        return 461168601842738790UL;
    }

    /// <summary>
    /// Same 32-byte bound as the other attribute limit getters.
    /// </summary>
    internal static unsafe ulong GetAttributeAllocatorLimit(std.om* self)
    {
        return 576460752303423487UL;
    }

    internal static unsafe NativeBlock24* IdentityIterator(NativeBlock24* _Val)
    {
        return _Val;
    }

    internal static unsafe libapdu.CFSGost.CFileInfoEx* IdentityFileInfo(libapdu.CFSGost.CFileInfoEx* _Val)
    {
        return _Val;
    }

    internal static unsafe std.oa* IdentityBuffer(std.oa* _Arg)
    {
        return _Arg;
    }

    internal static unsafe libapdu.CFSGost.CAtribute* IdentityAttributePtr(libapdu.CFSGost.CAtribute* _Val)
    {
        return _Val;
    }

    internal static unsafe libapdu.CFSGost.CAtribute* IdentityAttributeRef(libapdu.CFSGost.CAtribute* _Val)
    {
        return _Val;
    }

    /// <summary>
    /// typeTag is never read; only its pointer type tells this overload apart. The body matches
    /// AllocateFileInfos, so zero gives null and oversized counts end in juo.
    /// </summary>
    internal static unsafe libapdu.CFSGost.CFileInfoEx* AllocateFileInfosArray(ulong _Count, libapdu.CFSGost.CFileInfoEx* typeTag)
    {
        void* block = null;
        if (_Count != 0UL)
        {
            if (461168601842738790UL >= _Count)
            {
                block = @new(40UL * _Count);
            }
            if (block == null)
            {
                juo();
                return null;
            }
        }
        return ((libapdu.CFSGost.CFileInfoEx*)block);
    }

    /// <summary>
    /// Attribute counterpart of AllocateFileInfosArray, with 32-byte elements and the same bound.
    /// </summary>
    internal static unsafe libapdu.CFSGost.CAtribute* AllocateAttributesArray(ulong _Count, libapdu.CFSGost.CAtribute* typeTag)
    {
        void* block = null;
        if (_Count != 0UL)
        {
            if (576460752303423487UL >= _Count)
            {
                block = @new(32UL * _Count);
            }
            if (block == null)
            {
                juo();
                return null;
            }
        }
        return ((libapdu.CFSGost.CAtribute*)block);
    }

    /// <summary>
    /// Overwrites the iterator's stored pointer with _Right and returns the iterator so the
    /// assignment can be chained.
    /// </summary>
    internal static unsafe std.ny* AssignIterator(std.ny* _Iter, NativeBlock24* _Right)
    {
        *((long*)_Iter) = (long)_Right;
        return _Iter;
    }

    internal static unsafe libapdu.CFSGost.CFileInfoEx* IdentityFileInfoArg(libapdu.CFSGost.CFileInfoEx* _Arg)
    {
        return _Arg;
    }

    internal static unsafe libapdu.CFSGost.CFileInfoEx* IdentityFileInfoTarget(libapdu.CFSGost.CFileInfoEx* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Returns a default-initialised tag whatever range is passed; neither pointer is read.
    /// </summary>
    internal static unsafe std._Nonscalar_ptr_iterator_tag FileInfoIteratorTag(libapdu.CFSGost.CFileInfoEx* first, libapdu.CFSGost.CFileInfoEx* last)
    {
        return default(std._Nonscalar_ptr_iterator_tag);
    }

    internal static unsafe libapdu.CFSGost.CAtribute* IdentityAttributeArg(libapdu.CFSGost.CAtribute* _Arg)
    {
        return _Arg;
    }

    internal static unsafe libapdu.CFSGost.CAtribute* IdentityAttributeTarget(libapdu.CFSGost.CAtribute* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Does no copying itself. It passes the range, destination and allocator to iqy together with
    /// a zero and a default tag, and returns whatever iqy returns.
    /// </summary>
    internal static unsafe libapdu.CFSGost.CFileInfoEx* CopyFileInfos(libapdu.CFSGost.CFileInfoEx* _First, libapdu.CFSGost.CFileInfoEx* _Last, libapdu.CFSGost.CFileInfoEx* _Dest, std.oj* _Al)
    {
        std._Nonscalar_ptr_iterator_tag tag = default(std._Nonscalar_ptr_iterator_tag);
        return iqy(_First, _Last, _Dest, _Al, 0L, tag);
    }

    internal static unsafe std._Nonscalar_ptr_iterator_tag AttributeIteratorTag(libapdu.CFSGost.CAtribute* first, libapdu.CFSGost.CAtribute* last)
    {
        return default(std._Nonscalar_ptr_iterator_tag);
    }

    /// <summary>
    /// Attribute counterpart of CopyFileInfos, forwarding to irb in the same way.
    /// </summary>
    internal static unsafe libapdu.CFSGost.CAtribute* CopyAttributes(libapdu.CFSGost.CAtribute* _First, libapdu.CFSGost.CAtribute* _Last, libapdu.CFSGost.CAtribute* _Dest, std.op* _Al)
    {
        std._Nonscalar_ptr_iterator_tag tag = default(std._Nonscalar_ptr_iterator_tag);
        return irb(_First, _Last, _Dest, _Al, 0L, tag);
    }

    /// <summary>
    /// Same as AssignIterator: stores _Right and returns self.
    /// </summary>
    internal static unsafe std.ny* SetIteratorTarget(std.ny* self, NativeBlock24* _Right)
    {
        *((long*)self) = (long)_Right;
        return self;
    }

    /// <summary>
    /// Returns the 24-byte-element pointer currently held by the iterator.
    /// </summary>
    internal static unsafe NativeBlock24* GetIteratorTarget(std.ny* self)
    {
        return (NativeBlock24*)*((long*)self);
    }

    internal static unsafe libapdu.CFSGost.CFileInfoEx* IdentityFileInfoCursor(libapdu.CFSGost.CFileInfoEx* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Ignores value and returns null for any input.
    /// </summary>
    internal static unsafe libapdu.CFSGost.CFileInfoEx* NullFileInfo(libapdu.CFSGost.CFileInfoEx* value)
    {
        return null;
    }

    /// <summary>
    /// Like NullFileInfo: returns null whatever attribute pointer is passed.
    /// </summary>
    internal static unsafe libapdu.CFSGost.CAtribute* NullAttribute(libapdu.CFSGost.CAtribute* value)
    {
        return null;
    }

    internal static unsafe libapdu.CFSGost.CFileInfoEx* IdentityFileInfoLocal(libapdu.CFSGost.CFileInfoEx* _Arg)
    {
        return _Arg;
    }

    internal static unsafe libapdu.CFSGost.CAtribute* IdentityAttributeLocal(libapdu.CFSGost.CAtribute* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Returns a fixed 2 without reading self. The Joker variant below returns 3 and the data-store
    /// variant 2.
    /// </summary>
    internal static unsafe byte GetGostPinRetries(libapdu.CPinGost* self)
    {
        return 2;
    }

    /// <summary>
    /// Casts to the common PIN type and calls hbz, the same call ResetDataStorePin makes.
    /// </summary>
    internal static unsafe void ResetGostPin(libapdu.CPinGost* self)
    {
        hbz((libapdu.CPinCommon*)self);
    }

    /// <summary>
    /// Returns false for any object passed.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HasGostInfoFlag(libapdu.CInfoGost* self)
    {
        return false;
    }

    /// <summary>
    /// 255 is the byte maximum; it does not depend on self.
    /// </summary>
    internal static unsafe byte GetGostInfoMaxByte(libapdu.CInfoGost* self)
    {
        return 255;
    }

    /// <summary>
    /// 4294967295 is the uint maximum, returned for any object.
    /// </summary>
    internal static unsafe uint GetGostInfoMaxUint(libapdu.CInfoGost* self)
    {
        return 4294967295;
    }

    /// <summary>
    /// Fixed value 2, the same as the data-store label getter; the Joker one returns 3.
    /// </summary>
    internal static unsafe byte GetGostLabelLength(libapdu.CLabelGost* self)
    {
        return 2;
    }

    /// <summary>
    /// Maps codes from 26369 up to 26623, and most of that range collapses to 28416. Exact codes
    /// come first, then closed ranges. Codes 26378 through 26383 sit between 26377 and the first
    /// range and pass through unchanged, as does anything below 26369 or above 26623.
    /// </summary>
    internal static unsafe void MapJokerStatus(libapdu.CErrorJoker* self, ushort sw)
    {
        // 26369 is the only input in this file mapped to 25219.
        if (sw == 26369)
        {
            sw = 25219;
        }
        else
        {
            if (sw == 26370)
            {
                sw = 28416;
            }
            else
            {
                if (sw == 26371)
                {
                    sw = 27273;
                }
                else
                {
                    if (sw == 26372)
                    {
                        sw = 27392;
                    }
                    else
                    {
                        if (sw == 26373)
                        {
                            sw = 25344;
                        }
                        else
                        {
                            if (sw == 26374)
                            {
                                sw = 27392;
                            }
                            else
                            {
                                if (sw == 26375)
                                {
                                    sw = 27266;
                                }
                                else
                                {
                                    if (sw == 26376)
                                    {
                                        sw = 27392;
                                    }
                                    else
                                    {
                                        if (sw == 26377)
                                        {
                                            sw = 27392;
                                        }
                                        else
                                        {
                                            // Inclusive on both ends: 26384 and 26400 both become
                                            // 28416, while 26401 is handled separately below.
                                            if (sw >= 26384 && sw <= 26400)
                                            {
                                                sw = 28416;
                                            }
                                            else
                                            {
                                                if (sw == 26401)
                                                {
                                                    sw = 27392;
                                                }
                                                else
                                                {
                                                    if (sw == 26402)
                                                    {
                                                        sw = 28416;
                                                    }
                                                    else
                                                    {
                                                        if (sw == 26403)
                                                        {
                                                            sw = 27392;
                                                        }
                                                        else
                                                        {
                                                            if (sw == 26404)
                                                            {
                                                                sw = 28416;
                                                            }
                                                            else
                                                            {
                                                                if (sw == 26405)
                                                                {
                                                                    sw = 27392;
                                                                }
                                                                else
                                                                {
                                                                    // 26406 through 26416 inclusive. 26405 and 26417 are
                                                                    // listed on their own and map to 27392 instead.
                                                                    if (sw >= 26406 && sw <= 26416)
                                                                    {
                                                                        sw = 28416;
                                                                    }
                                                                    else
                                                                    {
                                                                        if (sw == 26417)
                                                                        {
                                                                            sw = 27392;
                                                                        }
                                                                        else
                                                                        {
                                                                            if (sw == 26418)
                                                                            {
                                                                                sw = 28416;
                                                                            }
                                                                            else
                                                                            {
                                                                                if (sw == 26419)
                                                                                {
                                                                                    sw = 28416;
                                                                                }
                                                                                else
                                                                                {
                                                                                    // 26420 to 27266, 26421 to 25600 and 26422 to 26880
                                                                                    // break up the otherwise uniform run of 28416
                                                                                    // outputs.
                                                                                    if (sw == 26420)
                                                                                    {
                                                                                        sw = 27266;
                                                                                    }
                                                                                    else
                                                                                    {
                                                                                        if (sw == 26421)
                                                                                        {
                                                                                            sw = 25600;
                                                                                        }
                                                                                        else
                                                                                        {
                                                                                            if (sw == 26422)
                                                                                            {
                                                                                                sw = 26880;
                                                                                            }
                                                                                            else
                                                                                            {
                                                                                                // 26423 through 26432 inclusive all map to 28416.
                                                                                                if (sw >= 26423 && sw <= 26432)
                                                                                                {
                                                                                                    sw = 28416;
                                                                                                }
                                                                                                else
                                                                                                {
                                                                                                    // Open-ended tail: each code from 26433 to 26623
                                                                                                    // becomes 28416. 26624 and above fail the inner test
                                                                                                    // and keep their value.
                                                                                                    if (sw >= 26433)
                                                                                                    {
                                                                                                        if (sw <= 26623)
                                                                                                        {
                                                                                                            sw = 28416;
                                                                                                        }
                                                                                                    }
                                                                                                }
                                                                                            }
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        gon((libapdu.IAppError*)self, sw);
    }

    /// <summary>
    /// Fixed 245, compared with 65535 from GetGostMaxLength and 240 from GetDataStoreV2MaxLength.
    /// </summary>
    internal static unsafe ushort GetJokerMaxLength(libapdu.CFSJoker* self)
    {
        return 245;
    }

    /// <summary>
    /// Fixed 3, one more than the GOST and data-store PIN getters.
    /// </summary>
    internal static unsafe byte GetJokerPinRetries(libapdu.CPinJoker* self)
    {
        return 3;
    }

    internal static unsafe byte GetJokerLabelLength(libapdu.CLabelJoker* self)
    {
        return 3;
    }

    /// <summary>
    /// Casts to the common finder type and calls hrt with it.
    /// </summary>
    internal static unsafe void ResetJokerFinder(libapdu.CJokerFinder* self)
    {
        hrt((libapdu.CCryFinder*)self);
    }

    /// <summary>
    /// Maps the eleven consecutive codes 26369 through 26379, plus 28416. These inputs overlap
    /// MapJokerStatus but map differently: 26369 becomes 27266 here and 25219 there. The mapper
    /// called must therefore match the error object's family. Unlisted codes pass through
    /// unchanged.
    /// </summary>
    internal static unsafe void MapDataStoreStatus(libapdu.CErrorDataStore* self, ushort sw)
    {
        if (sw == 26369)
        {
            sw = 27266;
        }
        else
        {
            if (sw == 26370)
            {
                sw = 25600;
            }
            else
            {
                if (sw == 26371)
                {
                    sw = 25344;
                }
                else
                {
                    // 26372 and 26374 both become 27011; 26371, 26373 and 26375 all become 25344.
                    if (sw == 26372)
                    {
                        sw = 27011;
                    }
                    else
                    {
                        if (sw == 26373)
                        {
                            sw = 25344;
                        }
                        else
                        {
                            if (sw == 26374)
                            {
                                sw = 27011;
                            }
                            else
                            {
                                if (sw == 26375)
                                {
                                    sw = 25344;
                                }
                                else
                                {
                                    if (sw == 26376)
                                    {
                                        sw = 27273;
                                    }
                                    else
                                    {
                                        if (sw == 26377)
                                        {
                                            sw = 26880;
                                        }
                                        else
                                        {
                                            if (sw == 26378)
                                            {
                                                sw = 27392;
                                            }
                                            else
                                            {
                                                if (sw == 26379)
                                                {
                                                    sw = 27392;
                                                }
                                                else
                                                {
                                                    // 28416 is also an output of the Joker and GOST
                                                    // mappers, but each call runs one table once, so no
                                                    // value is mapped twice.
                                                    if (sw == 28416)
                                                    {
                                                        sw = 25600;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        gon((libapdu.IAppError*)self, sw);
    }

    /// <summary>
    /// Returns false for any object passed, like the GOST variant.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HasDataStoreInfoFlag(libapdu.CInfoDataStore* self)
    {
        return false;
    }

    internal static unsafe byte GetDataStoreInfoByte(libapdu.CInfoDataStore* self)
    {
        return 255;
    }

    /// <summary>
    /// Returns the uint maximum regardless of the object.
    /// </summary>
    internal static unsafe uint GetDataStoreInfoMaxUint(libapdu.CInfoDataStore* self)
    {
        return 4294967295;
    }

    internal static unsafe byte GetDataStoreLabelLength(libapdu.CLabelDataStore* self)
    {
        return 2;
    }

    internal static unsafe byte GetDataStorePinRetries(libapdu.CPinDataStore* self)
    {
        return 2;
    }

    /// <summary>
    /// Same hbz delegation as ResetGostPin, after casting to the common PIN type.
    /// </summary>
    internal static unsafe void ResetDataStorePin(libapdu.CPinDataStore* self)
    {
        hbz((libapdu.CPinCommon*)self);
    }

    /// <summary>
    /// Writes the 16-bit name into the predicate's first two bytes and returns the predicate for
    /// chaining.
    /// </summary>
    internal static unsafe libapdu.CUserLabelPredicate* SetUserLabelFileName(libapdu.CUserLabelPredicate* self, ushort fileName)
    {
        *((ushort*)self) = fileName;
        return self;
    }

    /// <summary>
    /// Stores the name that MatchFileName later compares against, in the first two bytes.
    /// </summary>
    internal static unsafe libapdu.CFileNamePredicate* SetFileNamePredicateName(libapdu.CFileNamePredicate* self, ushort fileName)
    {
        *((ushort*)self) = fileName;
        return self;
    }

    /// <summary>
    /// True when the record's first ushort equals the name stored by SetFileNamePredicateName; the
    /// nested conversions reduce to one equality. Example: a predicate set to 12 matches a record
    /// whose leading ushort is 12 and no other.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool MatchFileName(libapdu.CFileNamePredicate* self, libapdu.CFSDataStore_v2.tagRecordInfo* arg)
    {
        return (byte)((*((ushort*)arg) == *((ushort*)self) ? 1 : 0) != 0 ? 1 : 0) != 0;
    }

    internal static unsafe libapdu.CFindRootPredicate* IdentityRootPredicate(libapdu.CFindRootPredicate* self)
    {
        return self;
    }

    /// <summary>
    /// Stores the folder name in the predicate's first two bytes.
    /// </summary>
    internal static unsafe libapdu.CFindFldrPredicate* SetFolderName(libapdu.CFindFldrPredicate* self, ushort folderName)
    {
        *((ushort*)self) = folderName;
        return self;
    }

    /// <summary>
    /// Treats the predicate as a 24-byte native block and passes it to ghw.
    /// </summary>
    internal static unsafe void ResetPathPredicate(libapdu.CFindPathPredicate* self)
    {
        ghw((NativeBlock24*)self);
    }

    /// <summary>
    /// Passes self and other to ggm as 24-byte blocks, self first. Returns self so the result can
    /// be used in a further expression.
    /// </summary>
    [SpecialName]
    internal static unsafe libapdu.CFindPathPredicate* CopyPathPredicate(libapdu.CFindPathPredicate* self, libapdu.CFindPathPredicate* other)
    {
        ggm((NativeBlock24*)self, (NativeBlock24*)other);
        return self;
    }

    internal static unsafe ushort GetDataStoreV2MaxLength(libapdu.CFSDataStore_v2* self)
    {
        return 240;
    }

    /// <summary>
    /// Calls izg with a fixed count of 1 and the address of _Val, then returns target, which izg
    /// was also given.
    /// </summary>
    internal static unsafe UshortIterator* FillWithValue(NativeBlock24* self, UshortIterator* target, WideBlockPos _Where, ushort* _Val)
    {
        izg(self, target, _Where, 1UL, _Val);
        return target;
    }

    internal static unsafe void ClearFileInfoContainer(std.pg* self)
    {
        izl(self);
    }

    /// <summary>
    /// Copies the stored pointer from the file-info container into a new iterator.
    /// </summary>
    internal static unsafe std.pe* CopyFileInfoIterator(std.pg* self, std.pe* target)
    {
        *((long*)target) = *((long*)self);
        return target;
    }

    /// <summary>
    /// Same 40-byte indexing as GetFileInfoAt, for the version-2 entries. Example: _Pos 5 on base
    /// 2000 gives 2200.
    /// </summary>
    internal static unsafe libapdu.CFSDataStore_v2.CFileInfoEx* OffsetDataStoreFileInfo(std.pg* self, ulong _Pos)
    {
        return (libapdu.CFSDataStore_v2.CFileInfoEx*)((40UL * _Pos) + (ulong)*((long*)self));
    }

    internal static unsafe void ClearRecordContainer(std.ph* self)
    {
        izs(self);
    }

    /// <summary>
    /// Copies the record container's base pointer into a new record iterator.
    /// </summary>
    internal static unsafe std.pd* CopyRecordIterator(std.ph* self, std.pd* target)
    {
        *((long*)target) = *((long*)self);
        return target;
    }

    /// <summary>
    /// Reinterprets the stored pointer as a record; a null iterator gives null.
    /// </summary>
    internal static unsafe libapdu.CFSDataStore_v2.tagRecordInfo* GetRecordInfoPointer(std.pd* self)
    {
        return (libapdu.CFSDataStore_v2.tagRecordInfo*)*((long*)self);
    }

    /// <summary>
    /// Equality of the two stored record pointers.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsRecordIteratorEqual(std.pi* self, std.pi* _Right)
    {
        return (byte)(*((long*)self) == *((long*)_Right) ? 1 : 0) != 0;
    }

    /// <summary>
    /// Negation of IsRecordIteratorEqual computed directly; the byte conversions do not change the
    /// result.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsRecordIteratorNotEqual(std.pi* self, std.pi* _Right)
    {
        return ((byte)(*((long*)self) != *((long*)_Right) ? 1 : 0) != 0 ? 1 : 0) != 0;
    }

    internal static unsafe libapdu.CFSDataStore_v2.CFileInfoEx* GetFileInfoPointer(std.pe* self)
    {
        return (libapdu.CFSDataStore_v2.CFileInfoEx*)*((long*)self);
    }

    /// <summary>
    /// File-info iterators are equal only when their stored addresses match.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsFileInfoIteratorEqual(std.pf* self, std.pf* _Right)
    {
        return (byte)(*((long*)self) == *((long*)_Right) ? 1 : 0) != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsFileInfoIteratorNotEqual(std.pf* self, std.pf* _Right)
    {
        return ((byte)(*((long*)self) != *((long*)_Right) ? 1 : 0) != 0 ? 1 : 0) != 0;
    }

    internal static unsafe void SwapDataStoreFileInfos(std.pg* self, libapdu.CFSDataStore_v2.CFileInfoEx* first, libapdu.CFSDataStore_v2.CFileInfoEx* last)
    {
    }

    internal static unsafe std.pj* GetDataStoreAllocator(std.pj* self)
    {
        return self;
    }

    /// <summary>
    /// Returns target without reading self.
    /// </summary>
    internal static unsafe std.pl* ConvertDataStoreAllocator(std.pk* self, std.pl* target)
    {
        return target;
    }

    internal static unsafe void SwapRecordInfos(std.ph* self, libapdu.CFSDataStore_v2.tagRecordInfo* first, libapdu.CFSDataStore_v2.tagRecordInfo* last)
    {
    }

    internal static unsafe std.po* GetRecordAllocator(std.po* self)
    {
        return self;
    }

    /// <summary>
    /// Record allocator conversion: target comes back as passed.
    /// </summary>
    internal static unsafe std.pq* ConvertRecordAllocator(std.pp* self, std.pq* target)
    {
        return target;
    }

    /// <summary>
    /// Stores _Parg as the record position; _Pvector goes unused.
    /// </summary>
    internal static unsafe std.pd* InitRecordIterator(std.pd* self, libapdu.CFSDataStore_v2.tagRecordInfo* _Parg, std._Container_base0* _Pvector)
    {
        *((long*)self) = (long)_Parg;
        return self;
    }

    internal static unsafe libapdu.CFSDataStore_v2.tagRecordInfo* GetRecordIteratorValue(std.pi* self)
    {
        return (libapdu.CFSDataStore_v2.tagRecordInfo*)*((long*)self);
    }

    internal static unsafe void SwapRecordIterators(std.pi* self, std.pi* other)
    {
    }

    /// <summary>
    /// Version-2 file-info iterator set to _Parg without any container link.
    /// </summary>
    internal static unsafe std.pe* InitFileInfoIteratorV2(std.pe* self, libapdu.CFSDataStore_v2.CFileInfoEx* _Parg, std._Container_base0* _Pvector)
    {
        *((long*)self) = (long)_Parg;
        return self;
    }

    /// <summary>
    /// Steps one 40-byte version-2 entry forward.
    /// </summary>
    internal static unsafe std.pe* AdvanceFileInfoIteratorV2(std.pe* self)
    {
        *((long*)self) = (*((long*)self) + 40L);
        return self;
    }

    internal static unsafe libapdu.CFSDataStore_v2.CFileInfoEx* GetFileInfoIteratorValue(std.pf* self)
    {
        return (libapdu.CFSDataStore_v2.CFileInfoEx*)*((long*)self);
    }

    internal static unsafe void SwapFileInfoIterators(std.pf* self, std.pf* other)
    {
    }

    /// <summary>
    /// Same 40-byte count bound as the version-1 file-info limit.
    /// </summary>
    internal static unsafe ulong GetFileInfoMaxCountV2(std.pg* self)
    {
        return 461168601842738790UL;
    }

    internal static unsafe std.pl* GetFileInfoAllocatorV2(std.pl* self)
    {
        return self;
    }

    /// <summary>
    /// Count is ignored; only _Ptr goes to delete.
    /// </summary>
    internal static unsafe void FreeFileInfoArray(std.pl* self, libapdu.CFSDataStore_v2.CFileInfoEx* _Ptr, ulong _Count)
    {
        delete(_Ptr);
    }

    /// <summary>
    /// Records are 7 bytes each. 2635249153387078802 × 7 = 18446744073709551614, the largest
    /// multiple of 7 below 18446744073709551615.
    /// </summary>
    internal static unsafe ulong GetRecordMaxCount(std.ph* self)
    {
        return 2635249153387078802UL;
    }

    internal static unsafe void ClearRecordRange(std.ph* self, libapdu.CFSDataStore_v2.tagRecordInfo* _First, libapdu.CFSDataStore_v2.tagRecordInfo* _Last)
    {
    }

    internal static unsafe std.pq* GetRecordAllocatorV2(std.pq* self)
    {
        return self;
    }

    /// <summary>
    /// Releases a record array through delete; _Count is not used.
    /// </summary>
    internal static unsafe void FreeRecordArray(std.pq* self, libapdu.CFSDataStore_v2.tagRecordInfo* _Ptr, ulong _Count)
    {
        delete(_Ptr);
    }

    /// <summary>
    /// Sets the record iterator position to _Parg.
    /// </summary>
    internal static unsafe std.pi* InitRecordIteratorV2(std.pi* self, libapdu.CFSDataStore_v2.tagRecordInfo* _Parg, std._Container_base0* _Pvector)
    {
        *((long*)self) = (long)_Parg;
        return self;
    }

    /// <summary>
    /// Sets a version-2 file-info iterator to _Parg.
    /// </summary>
    internal static unsafe std.pf* InitFileInfoIteratorV3(std.pf* self, libapdu.CFSDataStore_v2.CFileInfoEx* _Parg, std._Container_base0* _Pvector)
    {
        *((long*)self) = (long)_Parg;
        return self;
    }

    /// <summary>
    /// Advances by one 40-byte entry, like AdvanceFileInfoIteratorV2 on the other iterator type.
    /// </summary>
    internal static unsafe std.pf* AdvanceFileInfoIteratorV3(std.pf* self)
    {
        *((long*)self) = (*((long*)self) + 40L);
        return self;
    }

    /// <summary>
    /// The count is ignored; the pointer goes to delete.
    /// </summary>
    internal static unsafe void FreeFileInfoBlock(std.pj* self, libapdu.CFSDataStore_v2.CFileInfoEx* _Ptr, ulong count)
    {
        delete(_Ptr);
    }

    /// <summary>
    /// Version-2 file-info allocation with the same 40-byte arithmetic and bound as
    /// AllocateFileInfos. Zero returns null directly; failure calls juo.
    /// </summary>
    internal static unsafe libapdu.CFSDataStore_v2.CFileInfoEx* AllocateFileInfoBlock(std.pl* self, ulong _Count)
    {
        void* block = null;
        if (_Count != 0UL)
        {
            if (461168601842738790UL >= _Count)
            {
                block = @new(40UL * _Count);
            }
            if (block == null)
            {
                juo();
                return null;
            }
        }
        return ((libapdu.CFSDataStore_v2.CFileInfoEx*)block);
    }

    internal static unsafe ulong GetFileInfoBlockMax(std.pl* self)
    {
        return 461168601842738790UL;
    }

    internal static unsafe void FreeRecordBlock(std.po* self, libapdu.CFSDataStore_v2.tagRecordInfo* _Ptr, ulong count)
    {
        delete(_Ptr);
    }

    internal static unsafe libapdu.CFSDataStore_v2.tagRecordInfo* AllocateRecordBlock(std.pq* self, ulong _Count)
    {
        void* block = null;
        if (_Count != 0UL)
        {
            if (2635249153387078802UL >= _Count)
            {
                block = @new(7UL * _Count);
            }
            if (block == null)
            {
                juo();
                return null;
            }
        }
        return ((libapdu.CFSDataStore_v2.tagRecordInfo*)block);
    }

    internal static unsafe ulong GetRecordBlockMax(std.pq* self)
    {
        return 2635249153387078802UL;
    }

    /// <summary>
    /// Same as AllocateFileInfoBlock, reached through a different allocator type that is never
    /// read.
    /// </summary>
    internal static unsafe libapdu.CFSDataStore_v2.CFileInfoEx* AllocateFileInfoRange(std.pj* self, ulong _Count)
    {
        void* block = null;
        if (_Count != 0UL)
        {
            if (461168601842738790UL >= _Count)
            {
                block = @new(40UL * _Count);
            }
            if (block == null)
            {
                juo();
                return null;
            }
        }
        return ((libapdu.CFSDataStore_v2.CFileInfoEx*)block);
    }

    internal static unsafe ulong GetFileInfoRangeMax(std.pj* _Al)
    {
        return 461168601842738790UL;
    }

    /// <summary>
    /// Same as AllocateRecordBlock, reached through the other record allocator type.
    /// </summary>
    internal static unsafe libapdu.CFSDataStore_v2.tagRecordInfo* AllocateRecordRange(std.po* self, ulong _Count)
    {
        void* block = null;
        if (_Count != 0UL)
        {
            if (2635249153387078802UL >= _Count)
            {
                block = @new(7UL * _Count);
            }
            if (block == null)
            {
                juo();
                return null;
            }
        }
        return ((libapdu.CFSDataStore_v2.tagRecordInfo*)block);
    }

    internal static unsafe ulong GetRecordRangeMax(std.po* _Al)
    {
        return 2635249153387078802UL;
    }

    /// <summary>
    /// 40-byte bound again, for the range allocator.
    /// </summary>
    internal static unsafe ulong GetFileInfoRangeLimit(std.pj* self)
    {
        return 461168601842738790UL;
    }

    /// <summary>
    /// 7-byte record bound again, for the range allocator.
    /// </summary>
    internal static unsafe ulong GetRecordRangeLimit(std.po* self)
    {
        return 2635249153387078802UL;
    }

    internal static unsafe libapdu.CFSDataStore_v2.CFileInfoEx* IdentityDataStoreFileInfo(libapdu.CFSDataStore_v2.CFileInfoEx* _Val)
    {
        return _Val;
    }

    /// <summary>
    /// Builds one entry at _Ptr from source by calling ixj. A null _Ptr skips ixj and still counts
    /// as completed, so nothing is deleted.
    /// </summary>
    internal static unsafe void ConstructFileInfoRange(std.pl* self, libapdu.CFSDataStore_v2.CFileInfoEx* _Ptr, libapdu.CFSDataStore_v2.CFileInfoEx* source)
    {
        libapdu.CFSDataStore_v2.CFileInfoEx* target = _Ptr;
        bool completed = false;
        try
        {
            if (_Ptr != null)
            {
                ixj(_Ptr, source);
            }
            // Set only after ixj returns. If ixj throws, completed is still false and the finally
            // block calls delete(target, _Ptr) before the exception continues to the caller.
            // Moving this assignment above the ixj call would skip that cleanup.
            completed = true;
        }
        finally
        {
            if (!completed)
            {
                delete(target, _Ptr);
            }
        }
    }

    /// <summary>
    /// Same steps as ConstructFileInfoRange: ixj on a non-null _Ptr, and delete(target, _Ptr) only
    /// if ixj does not return normally.
    /// </summary>
    internal static unsafe void ConstructFileInfoRangeCopy(std.pl* self, libapdu.CFSDataStore_v2.CFileInfoEx* _Ptr, libapdu.CFSDataStore_v2.CFileInfoEx* source)
    {
        libapdu.CFSDataStore_v2.CFileInfoEx* target = _Ptr;
        bool completed = false;
        try
        {
            if (_Ptr != null)
            {
                ixj(_Ptr, source);
            }
            // Marks success after ixj; the finally block reads it to decide whether delete runs.
            completed = true;
        }
        finally
        {
            if (!completed)
            {
                delete(target, _Ptr);
            }
        }
    }

    internal static unsafe libapdu.CFSDataStore_v2.tagRecordInfo* IdentityRecordInfo(libapdu.CFSDataStore_v2.tagRecordInfo* _Val)
    {
        return _Val;
    }

    internal static unsafe void ClearRecordRangeAlloc(libapdu.CFSDataStore_v2.tagRecordInfo* _First, libapdu.CFSDataStore_v2.tagRecordInfo* _Last, std.pq* _Al)
    {
    }
}
