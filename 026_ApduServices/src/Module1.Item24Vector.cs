/*
 * Raw-memory helpers for native containers with three element sizes: 24-byte Item24 and
 * NativeBlock24, 136-byte CCryptoInfo, and 2-byte ushort. Each container and iterator handled here
 * keeps its element pointer in its first 8 bytes, so indexing, advancing and distance are plain
 * byte arithmetic scaled by the element size. Storage is obtained through the Allocate* functions,
 * which check the count against an overflow bound before calling @new. Slots are then filled by
 * the Construct* wrappers and torn down by the Destroy* or Free* calls, and the Deallocate*
 * functions hand the block back to delete. The file also remaps card status words for two error
 * classes and answers fixed capability queries with constants.
 */
using System.Runtime.InteropServices;
using libapdu;
using std;

internal partial class Module1
{
    /// <summary>
    /// Inequality is the negation of hqw on the same two pointers, so it always gives the opposite
    /// of hqw's answer.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool ItemsDiffer(Item24 *_Left, Item24 *_Right)
    {
        return !hqw(_Left, _Right);
    }

    /// <summary>
    /// Reports the two allocators as unequal without reading either pointer, so it gives false even
    /// when both arguments are the same object or null.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool AllocatorsNeverEqual(Allocator24 *_Left, Allocator24 *_Right)
    {
        return false;
    }

    internal unsafe static Item24 *AllocateItems24(ulong _Count, Item24 *__unnamed001)
    {
        void* ptr = null;
        if (_Count != 0uL)
        {
            if (768614336404564650uL >= _Count)
            {
                ptr = @new(_Count * 24uL);
            }
            // Reached both when the count exceeded the bound and when @new returned null. In
            // either case juo runs and the caller receives null.
            if (ptr == null)
            {
                juo();
                return null;
            }
        }
        return (Item24*)ptr;
    }

    /// <summary>
    /// Reports equality without reading either allocator, so any two Allocator24 pointers compare
    /// equal.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool AllocatorsAlwaysEqual(Allocator24 *_Left, Allocator24 *_Right)
    {
        return true;
    }

    /// <summary>
    /// Neither pointer is read. The result is always a default-initialised tag.
    /// </summary>
    internal unsafe static _Nonscalar_ptr_iterator_tag MakeIteratorTag24(Item24 *A_0, Item24 *A_1)
    {
        _Nonscalar_ptr_iterator_tag result = default(_Nonscalar_ptr_iterator_tag);
        return result;
    }

    /// <summary>
    /// Builds a default iterator tag and forwards the range, destination and allocator to hrc
    /// together with that tag. It returns hrc's pointer unchanged.
    /// </summary>
    internal unsafe static Item24 *CopyItems24(Item24 *_First, Item24 *_Last, Item24 *_Dest, Allocator24 *_Al)
    {
        _Nonscalar_ptr_iterator_tag _Nonscalar_ptr_iterator_tag = default(_Nonscalar_ptr_iterator_tag);
        _Nonscalar_ptr_iterator_tag _Tag = _Nonscalar_ptr_iterator_tag;
        return hrc(_First, _Last, _Dest, _Al, _Tag);
    }

    /// <summary>
    /// Always true. The ItemAllocator arguments are not read.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool ItemAllocatorsEqual(ItemAllocator *A_0, ItemAllocator *A_1)
    {
        return true;
    }

    /// <summary>
    /// The allocator is ignored and only fuc runs on the element. No delete is called, so the
    /// slot's storage stays allocated for reuse or a later Deallocate.
    /// </summary>
    internal unsafe static void DestroyItem24(Allocator24 *a, Item24 *_Ptr)
    {
        fuc(_Ptr);
    }

    /// <summary>
    /// Copies _V0 into the slot at _Ptr through ftl. A null _Ptr constructs nothing and only sets
    /// the flag. The flag is set only after ftl returns, so if ftl throws, the finally block sees
    /// false and calls the two-argument delete with the slot pointer. After a normal return nothing
    /// else happens.
    /// </summary>
    internal unsafe static void ConstructItem24(Allocator24 *a, Item24 *_Ptr, Item24 *_V0)
    {
        Item24* ptr = _Ptr;
        bool flag = false;
        try
        {
            if (_Ptr == null)
            {
                flag = true;
            }
            else
            {
                ftl(_Ptr, _V0);
                flag = true;
            }
        }
        finally
        {
            // False here only when ftl threw before the assignment after it; a null _Ptr sets the
            // flag itself and so never reaches delete.
            if (!flag)
            {
                delete((void*)ptr, (void*)_Ptr);
            }
        }
    }

    /// <summary>
    /// Same teardown as DestroyItem24, typed on ItemAllocator. The allocator is not read.
    /// </summary>
    internal unsafe static void DestroyItemWithAllocator(ItemAllocator *_Al, Item24 *_Ptr)
    {
        fuc(_Ptr);
    }

    /// <summary>
    /// Reinterprets the first 8 bytes of the SizeHolder as a byte pointer. Nothing is validated, so
    /// a zero field yields a null pointer.
    /// </summary>
    internal unsafe static byte *ReadSizeValue(SizeHolder *a)
    {
        return (byte *)(*(long *)a);
    }

    internal unsafe static Item24 *IdentityItem24(Item24 *_Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Same null-check and throw-only cleanup as ConstructItem24, with an ItemAllocator parameter
    /// that is not read.
    /// </summary>
    internal unsafe static void ConstructItemWithAllocator(ItemAllocator *_Al, Item24 *_Ptr, Item24 *_V0)
    {
        Item24* ptr = _Ptr;
        bool flag = false;
        try
        {
            if (_Ptr == null)
            {
                flag = true;
            }
            else
            {
                ftl(_Ptr, _V0);
                flag = true;
            }
        }
        finally
        {
            if (!flag)
            {
                delete((void*)ptr, (void*)_Ptr);
            }
        }
    }

    internal unsafe static void DestroyItemViaAllocator(ItemAllocator *a, Item24 *_Ptr)
    {
        fuc(_Ptr);
    }

    /// <summary>
    /// Runs fuc on the object, then checks bit 0 of A_0 to decide whether delete also runs. For
    /// example, A_0 = 1 tears down and calls delete, while A_0 = 0 or 2 only tears down. The same
    /// pointer is returned either way, and after a delete the caller must not dereference it.
    /// </summary>
    internal unsafe static void* FreeItem24(Item24 *a, uint A_0)
    {
        fuc(a);
        if ((A_0 & 1u) != 0u)
        {
            delete((void*)a);
        }
        return (void*)a;
    }

    /// <summary>
    /// Same guarded ftl copy as ConstructItem24, for an ItemAllocator.
    /// </summary>
    internal unsafe static void ConstructItemViaAllocator(ItemAllocator *a, Item24 *_Ptr, Item24 *_V0)
    {
        Item24* ptr = _Ptr;
        bool flag = false;
        try
        {
            if (_Ptr == null)
            {
                flag = true;
            }
            else
            {
                ftl(_Ptr, _V0);
                flag = true;
            }
        }
        finally
        {
            if (!flag)
            {
                delete((void*)ptr, (void*)_Ptr);
            }
        }
    }

    /// <summary>
    /// Both finder resets pass the object to hrt through a raw CCryFinder cast. C# pointer casts
    /// apply no offset, so the CCryFinder portion must start at offset zero of CPro4Finder and
    /// CPro4FipsFinder.
    /// </summary>
    internal unsafe static void ResetPro4Finder(CPro4Finder* a)
    {
        hrt((CCryFinder*)a);
    }

    internal unsafe static void ResetPro4FipsFinder(CPro4FipsFinder* a)
    {
        hrt((CCryFinder*)a);
    }

    /// <summary>
    /// Reinterprets CryPro4 as CryPro without offset and forwards it to hsk.
    /// </summary>
    internal unsafe static void ResetCryPro4(CryPro4* a)
    {
        hsk((CryPro*)a);
    }

    /// <summary>
    /// huc runs on the target before htw reads _Right. The a != _Right check stops self-assignment,
    /// which would otherwise have htw read an object that huc had just processed. The target
    /// pointer is returned so calls can be chained.
    /// </summary>
    internal unsafe static Buffer136 *AssignBuffer136(Buffer136 *a, Buffer136 *_Right)
    {
        if (a != _Right)
        {
            huc(a);
            htw(a, _Right);
        }
        return a;
    }

    internal unsafe static void ClearBuffer136(Buffer136 *a)
    {
        huc(a);
    }

    /// <summary>
    /// Base pointer from the buffer's first 8 bytes plus _Pos * 136. For example, _Pos = 3
    /// addresses base + 408. No bounds check is made against the buffer's length.
    /// </summary>
    internal unsafe static CCryptoInfo *BufferItemAt136(Buffer136 *a, ulong _Pos)
    {
        return (CCryptoInfo*)((long)(_Pos * 136uL) + *(long*)a);
    }

    /// <summary>
    /// Does nothing. The allocator and both range ends are ignored.
    /// </summary>
    internal unsafe static void NoOpRangeInit(AllocatorFr *a, NativeBlock24 *A_0, NativeBlock24 *A_1)
    {
    }

    /// <summary>
    /// Copies the buffer's base pointer into the iterator, so the iterator points at element 0.
    /// </summary>
    internal unsafe static BufferIterator *CopyBufferIterator(Buffer136 *a, BufferIterator *b)
    {
        *(long *)b = *(long *)a;
        return b;
    }

    /// <summary>
    /// Does nothing with the buffer or the given range.
    /// </summary>
    internal unsafe static void NoOpBufferFill(Buffer136 *a, CCryptoInfo *A_0, CCryptoInfo *A_1)
    {
    }

    internal unsafe static AllocatorLn *IdentityAllocatorLn(AllocatorLn *a)
    {
        return a;
    }

    internal unsafe static void NoOpInfoAllocatorInit(InfoBufferAllocator *a, InfoAllocator *A_0)
    {
    }

    /// <summary>
    /// Returns the second argument untouched. The InfoBufferAllocator is not read.
    /// </summary>
    internal unsafe static InfoAllocator *IdentityInfoAllocatorRef(InfoBufferAllocator *a, InfoAllocator *b)
    {
        return b;
    }

    /// <summary>
    /// Same bound as the 24-byte allocation functions: the largest count whose size in bytes, count
    /// * 24, fits in a ulong.
    /// </summary>
    internal unsafe static ulong MaxCountFr(AllocatorFr *a)
    {
        return 768614336404564650uL;
    }

    /// <summary>
    /// Largest count of 136-byte elements whose byte size fits in a ulong. 135637824071393761 * 136
    /// = 18446744073709551496, and adding one more element exceeds 2^64 − 1.
    /// </summary>
    internal unsafe static ulong MaxCountBuffer136(Buffer136 *a)
    {
        return 135637824071393761uL;
    }

    internal unsafe static InfoAllocator *IdentityInfoAllocator(InfoAllocator *a)
    {
        return a;
    }

    /// <summary>
    /// The count is ignored and only the pointer goes to delete. No gwx runs here, so elements must
    /// already have been destroyed.
    /// </summary>
    internal unsafe static void DeallocateInfos(InfoAllocator *a, CCryptoInfo *_Ptr, ulong _Count)
    {
        delete((void*)_Ptr);
    }

    /// <summary>
    /// Stores _Parg as the iterator's single 8-byte field. _Pvector is not read or recorded.
    /// </summary>
    internal unsafe static BufferIterator *SetIteratorInfo(BufferIterator *a, CCryptoInfo *_Parg, _Container_base0 *_Pvector)
    {
        *(long *)a = (long)_Parg;
        return a;
    }

    /// <summary>
    /// Same overflow-checked allocation as AllocateItems24, producing a NativeBlock24 block for an
    /// AllocatorHg. A zero count gives null without reaching juo.
    /// </summary>
    internal unsafe static NativeBlock24 *AllocateDy24Hg(AllocatorHg *a, ulong _Count)
    {
        void* ptr = null;
        if (_Count != 0uL)
        {
            if (768614336404564650uL >= _Count)
            {
                ptr = @new(_Count * 24uL);
            }
            if (ptr == null)
            {
                juo();
                return null;
            }
        }
        return (NativeBlock24*)ptr;
    }

    internal unsafe static ulong MaxCountHg(AllocatorHg *a)
    {
        return 768614336404564650uL;
    }

    /// <summary>
    /// Frees the block with delete. The count and allocator are ignored and elements are not torn
    /// down.
    /// </summary>
    internal unsafe static void DeallocateInfosLn(AllocatorLn *a, CCryptoInfo *_Ptr, ulong __unnamed001)
    {
        delete((void*)_Ptr);
    }

    internal unsafe static CCryptoInfo *AllocateInfos136(InfoAllocator *a, ulong _Count)
    {
        void* ptr = null;
        if (_Count != 0uL)
        {
            if (135637824071393761uL >= _Count)
            {
                ptr = @new(_Count * 136uL);
            }
            if (ptr == null)
            {
                juo();
                return null;
            }
        }
        return (CCryptoInfo*)ptr;
    }

    internal unsafe static ulong MaxCountInfoAllocator(InfoAllocator *a)
    {
        return 135637824071393761uL;
    }

    /// <summary>
    /// Writes _Parg into the iterator's pointer field. _Pvector is unused.
    /// </summary>
    internal unsafe static InfoIterator *SetInfoIterator(InfoIterator *a, CCryptoInfo *_Parg, _Container_base0 *_Pvector)
    {
        *(long *)a = (long)_Parg;
        return a;
    }

    /// <summary>
    /// Identical to AllocateDy24Hg apart from the allocator type.
    /// </summary>
    internal unsafe static NativeBlock24 *AllocateDy24He(AllocatorHe *a, ulong _Count)
    {
        void* ptr = null;
        if (_Count != 0uL)
        {
            if (768614336404564650uL >= _Count)
            {
                ptr = @new(_Count * 24uL);
            }
            if (ptr == null)
            {
                juo();
                return null;
            }
        }
        return (NativeBlock24*)ptr;
    }

    internal unsafe static ulong MaxCountHe(AllocatorHe *_Al)
    {
        return 768614336404564650uL;
    }

    /// <summary>
    /// Same 136-byte allocation and bound as AllocateInfos136, for AllocatorLn.
    /// </summary>
    internal unsafe static CCryptoInfo *AllocateInfosLn(AllocatorLn *a, ulong _Count)
    {
        void* ptr = null;
        if (_Count != 0uL)
        {
            if (135637824071393761uL >= _Count)
            {
                ptr = @new(_Count * 136uL);
            }
            if (ptr == null)
            {
                juo();
                return null;
            }
        }
        return (CCryptoInfo*)ptr;
    }

    internal unsafe static ulong MaxCountLn(AllocatorLn *_Al)
    {
        return 135637824071393761uL;
    }

    /// <summary>
    /// Same element bound as MaxCountHe, repeated for another caller.
    /// </summary>
    internal unsafe static ulong MaxCountHeItems(AllocatorHe *a)
    {
        return 768614336404564650uL;
    }

    internal unsafe static ulong MaxCountLnInfos(AllocatorLn *a)
    {
        return 135637824071393761uL;
    }

    internal unsafe static AllocatorFr *IdentityFr(AllocatorFr *_Arg)
    {
        return _Arg;
    }

    internal unsafe static NativeBlock24 *IdentityDy(NativeBlock24 *_Val)
    {
        return _Val;
    }

    /// <summary>
    /// Copies _V0 into the NativeBlock24 slot through ggm. A null _Ptr skips the copy. If ggm
    /// throws, the flag is still false and the finally block calls delete on the slot pointer.
    /// </summary>
    internal unsafe static void ConstructDyViaHg(AllocatorHg *a, NativeBlock24 *_Ptr, NativeBlock24 *_V0)
    {
        NativeBlock24* ptr = _Ptr;
        bool flag = false;
        try
        {
            if (_Ptr == null)
            {
                flag = true;
            }
            else
            {
                ggm(_Ptr, _V0);
                flag = true;
            }
        }
        finally
        {
            if (!flag)
            {
                delete((void*)ptr, (void*)_Ptr);
            }
        }
    }

    /// <summary>
    /// Same guarded ggm copy as ConstructDyViaHg.
    /// </summary>
    internal unsafe static void ConstructDyWithHg(AllocatorHg *a, NativeBlock24 *_Ptr, NativeBlock24 *_V0)
    {
        NativeBlock24* ptr = _Ptr;
        bool flag = false;
        try
        {
            if (_Ptr == null)
            {
                flag = true;
            }
            else
            {
                ggm(_Ptr, _V0);
                flag = true;
            }
        }
        finally
        {
            if (!flag)
            {
                delete((void*)ptr, (void*)_Ptr);
            }
        }
    }

    /// <summary>
    /// Returns false without reading the allocators. InfoAllocatorsAlwaysEqual returns true for the
    /// same type, so the answer depends on which of the two a caller uses.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool InfoAllocatorsNeverEqual(InfoAllocator *_Left, InfoAllocator *_Right)
    {
        return false;
    }

    internal unsafe static Buffer136 *IdentityBuffer136(Buffer136 *_Arg)
    {
        return _Arg;
    }

    internal unsafe static CCryptoInfo *IdentityInfo(CCryptoInfo *_Val)
    {
        return _Val;
    }

    /// <summary>
    /// CCryptoInfo counterpart of the construct wrappers: gww copies _V0 into _Ptr. delete runs
    /// only if gww throws, and a null _Ptr does nothing.
    /// </summary>
    internal unsafe static void ConstructInfoViaLk(InfoAllocator *a, CCryptoInfo *_Ptr, CCryptoInfo *_V0)
    {
        CCryptoInfo* ptr = _Ptr;
        bool flag = false;
        try
        {
            if (_Ptr == null)
            {
                flag = true;
            }
            else
            {
                gww(_Ptr, _V0);
                flag = true;
            }
        }
        finally
        {
            if (!flag)
            {
                delete((void*)ptr, (void*)_Ptr);
            }
        }
    }

    /// <summary>
    /// Same as ConstructInfoViaLk.
    /// </summary>
    internal unsafe static void ConstructInfoWithLk(InfoAllocator *a, CCryptoInfo *_Ptr, CCryptoInfo *_V0)
    {
        CCryptoInfo* ptr = _Ptr;
        bool flag = false;
        try
        {
            if (_Ptr == null)
            {
                flag = true;
            }
            else
            {
                gww(_Ptr, _V0);
                flag = true;
            }
        }
        finally
        {
            if (!flag)
            {
                delete((void*)ptr, (void*)_Ptr);
            }
        }
    }

    /// <summary>
    /// Allocator-free variant of the 24-byte allocation, with the same bound and null results. The
    /// hint parameter is ignored.
    /// </summary>
    internal unsafe static NativeBlock24 *AllocateDyItems(ulong _Count, NativeBlock24 *__unnamed001)
    {
        void* ptr = null;
        if (_Count != 0uL)
        {
            if (768614336404564650uL >= _Count)
            {
                ptr = @new(_Count * 24uL);
            }
            if (ptr == null)
            {
                juo();
                return null;
            }
        }
        return (NativeBlock24*)ptr;
    }

    /// <summary>
    /// Allocator-free 136-byte allocation. The bound check precedes the multiplication so _Count *
    /// 136 never wraps.
    /// </summary>
    internal unsafe static CCryptoInfo *AllocateInfoItems(ulong _Count, CCryptoInfo *__unnamed001)
    {
        void* ptr = null;
        if (_Count != 0uL)
        {
            if (135637824071393761uL >= _Count)
            {
                ptr = @new(_Count * 136uL);
            }
            if (ptr == null)
            {
                juo();
                return null;
            }
        }
        return (CCryptoInfo*)ptr;
    }

    /// <summary>
    /// Compares only the stored pointers. Iterators from different buffers are equal if they hold
    /// the same address.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool InfoIteratorsEqual(InfoIterator *a, InfoIterator *_Right)
    {
        return *(long *)a == *(long *)_Right;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool InfoIteratorsDiffer(InfoIterator *a, InfoIterator *_Right)
    {
        return *(long *)a != *(long *)_Right;
    }

    /// <summary>
    /// Leaves the target unchanged. A_0 is not read.
    /// </summary>
    internal unsafe static void NoOpInfoIteratorAssign(InfoIterator *a, InfoIterator *A_0)
    {
    }

    /// <summary>
    /// Always returns null and ignores its argument.
    /// </summary>
    internal unsafe static long *NullSizeRef(IteratorPtr A_0)
    {
        return null;
    }

    internal unsafe static sbyte* IdentitySbyte(sbyte* _Src)
    {
        return _Src;
    }

    internal unsafe static long* NullLongPointer(sbyte* A_0)
    {
        return null;
    }

    internal unsafe static NativeBlock24 *IdentityDyRef(NativeBlock24 *_Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Same guarded ggm copy, for an AllocatorHe. The allocator is not read.
    /// </summary>
    internal unsafe static void ConstructDyViaHe(AllocatorHe *_Al, NativeBlock24 *_Ptr, NativeBlock24 *_V0)
    {
        NativeBlock24* ptr = _Ptr;
        bool flag = false;
        try
        {
            if (_Ptr == null)
            {
                flag = true;
            }
            else
            {
                ggm(_Ptr, _V0);
                flag = true;
            }
        }
        finally
        {
            if (!flag)
            {
                delete((void*)ptr, (void*)_Ptr);
            }
        }
    }

    internal unsafe static NativeBlock24 *IdentityDyPtr(NativeBlock24 *_Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Identical to ConstructDyViaHe.
    /// </summary>
    internal unsafe static void ConstructDyWithHe(AllocatorHe *_Al, NativeBlock24 *_Ptr, NativeBlock24 *_V0)
    {
        NativeBlock24* ptr = _Ptr;
        bool flag = false;
        try
        {
            if (_Ptr == null)
            {
                flag = true;
            }
            else
            {
                ggm(_Ptr, _V0);
                flag = true;
            }
        }
        finally
        {
            if (!flag)
            {
                delete((void*)ptr, (void*)_Ptr);
            }
        }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool InfoAllocatorsAlwaysEqual(InfoAllocator *_Left, InfoAllocator *_Right)
    {
        return true;
    }

    internal unsafe static CCryptoInfo *IdentityInfoPtr(CCryptoInfo *_Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Guarded gww copy for AllocatorLn. delete runs only on a throw.
    /// </summary>
    internal unsafe static void ConstructInfoViaLn(AllocatorLn *_Al, CCryptoInfo *_Ptr, CCryptoInfo *_V0)
    {
        CCryptoInfo* ptr = _Ptr;
        bool flag = false;
        try
        {
            if (_Ptr == null)
            {
                flag = true;
            }
            else
            {
                gww(_Ptr, _V0);
                flag = true;
            }
        }
        finally
        {
            if (!flag)
            {
                delete((void*)ptr, (void*)_Ptr);
            }
        }
    }

    internal unsafe static CCryptoInfo *IdentityInfoRef(CCryptoInfo *_Arg)
    {
        return _Arg;
    }

    internal unsafe static void ConstructInfoWithLn(AllocatorLn *_Al, CCryptoInfo *_Ptr, CCryptoInfo *_V0)
    {
        CCryptoInfo* ptr = _Ptr;
        bool flag = false;
        try
        {
            if (_Ptr == null)
            {
                flag = true;
            }
            else
            {
                gww(_Ptr, _V0);
                flag = true;
            }
        }
        finally
        {
            if (!flag)
            {
                delete((void*)ptr, (void*)_Ptr);
            }
        }
    }

    /// <summary>
    /// Returns a default tag. Neither pointer is read.
    /// </summary>
    internal unsafe static _Nonscalar_ptr_iterator_tag MakeIteratorTagInfo(CCryptoInfo *A_0, CCryptoInfo *A_1)
    {
        _Nonscalar_ptr_iterator_tag result = default(_Nonscalar_ptr_iterator_tag);
        return result;
    }

    /// <summary>
    /// Passes the range, destination and allocator to hxs along with a typed null and a default
    /// tag, and returns hxs's result.
    /// </summary>
    internal unsafe static NativeBlock24* CopyDyItems(NativeBlock24* _First, NativeBlock24* _Last, NativeBlock24* _Dest, AllocatorHg *_Al)
    {
        _Nonscalar_ptr_iterator_tag _Nonscalar_ptr_iterator_tag = default(_Nonscalar_ptr_iterator_tag);
        _Nonscalar_ptr_iterator_tag _Tag = _Nonscalar_ptr_iterator_tag;
        return hxs(_First, _Last, _Dest, _Al, (NativeBlock24*)null, _Tag);
    }

    /// <summary>
    /// Same forwarding for CCryptoInfo ranges, to hxu.
    /// </summary>
    internal unsafe static CCryptoInfo *CopyInfoItems(CCryptoInfo *_First, CCryptoInfo *_Last, CCryptoInfo *_Dest, InfoAllocator *_Al)
    {
        _Nonscalar_ptr_iterator_tag _Nonscalar_ptr_iterator_tag = default(_Nonscalar_ptr_iterator_tag);
        _Nonscalar_ptr_iterator_tag _Tag = _Nonscalar_ptr_iterator_tag;
        return hxu(_First, _Last, _Dest, _Al, (CCryptoInfo*)null, _Tag);
    }

    /// <summary>
    /// Same guard as the other NativeBlock24 wrappers, copying _Val via ggm.
    /// </summary>
    internal unsafe static void ConstructDyWithHeValue(AllocatorHe *a, NativeBlock24 *_Ptr, NativeBlock24 *_Val)
    {
        NativeBlock24* ptr = _Ptr;
        bool flag = false;
        try
        {
            if (_Ptr == null)
            {
                flag = true;
            }
            else
            {
                ggm(_Ptr, _Val);
                flag = true;
            }
        }
        finally
        {
            if (!flag)
            {
                delete((void*)ptr, (void*)_Ptr);
            }
        }
    }

    /// <summary>
    /// Returns the target without reading A_0, so assignment copies no allocator state.
    /// </summary>
    internal unsafe static AllocatorLn* AssignAllocatorLn(AllocatorLn* a, AllocatorLn* A_0)
    {
        return a;
    }

    /// <summary>
    /// Guarded gww copy of _Val into _Ptr. A throw from gww leads to delete on _Ptr.
    /// </summary>
    internal unsafe static void ConstructInfoViaLnValue(AllocatorLn* a, CCryptoInfo* _Ptr, CCryptoInfo* _Val)
    {
        CCryptoInfo* ptr = _Ptr;
        bool flag = false;
        try
        {
            if (_Ptr == null)
            {
                flag = true;
            }
            else
            {
                gww(_Ptr, _Val);
                flag = true;
            }
        }
        finally
        {
            if (!flag)
            {
                delete((void*)ptr, (void*)_Ptr);
            }
        }
    }

    /// <summary>
    /// Moves the stored pointer by _Off whole 136-byte elements, in either direction. For example,
    /// _Off = −2 moves it back 272 bytes. No range or overflow check is made.
    /// </summary>
    internal unsafe static BufferIterator* AdvanceNgIterator(BufferIterator* a, long _Off)
    {
        *(long*)a = *(long*)a + _Off * 136L;
        return a;
    }

    /// <summary>
    /// Same 136-byte step for InfoIterator.
    /// </summary>
    internal unsafe static InfoIterator* AdvanceNhIterator(InfoIterator* a, long _Off)
    {
        *(long*)a = *(long*)a + _Off * 136L;
        return a;
    }

    /// <summary>
    /// Another copy of the guarded ggm construction.
    /// </summary>
    internal unsafe static void ConstructDyViaHeAlt(AllocatorHe *a, NativeBlock24 *_Ptr, NativeBlock24 *_V0)
    {
        NativeBlock24* ptr = _Ptr;
        bool flag = false;
        try
        {
            if (_Ptr == null)
            {
                flag = true;
            }
            else
            {
                ggm(_Ptr, _V0);
                flag = true;
            }
        }
        finally
        {
            if (!flag)
            {
                delete((void*)ptr, (void*)_Ptr);
            }
        }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool AllocatorLnAlwaysEqual(AllocatorLn *A_0, AllocatorLn *A_1)
    {
        return true;
    }

    /// <summary>
    /// Returns the tag pointer. The iterator argument is unused.
    /// </summary>
    internal unsafe static random_access_iterator_tag *IdentityIteratorTag(random_access_iterator_tag *a, InfoIteratorNf *A_0)
    {
        return a;
    }

    /// <summary>
    /// Guarded gww construction again, with the same throw-only delete.
    /// </summary>
    internal unsafe static void ConstructInfoViaLnAlt(AllocatorLn *a, CCryptoInfo *_Ptr, CCryptoInfo *_V0)
    {
        CCryptoInfo* ptr = _Ptr;
        bool flag = false;
        try
        {
            if (_Ptr == null)
            {
                flag = true;
            }
            else
            {
                gww(_Ptr, _V0);
                flag = true;
            }
        }
        finally
        {
            if (!flag)
            {
                delete((void*)ptr, (void*)_Ptr);
            }
        }
    }

    /// <summary>
    /// Tears down one CCryptoInfo with gwx. The storage is not released.
    /// </summary>
    internal unsafe static void DestroyInfoViaLk(InfoAllocator *a, CCryptoInfo *_Ptr)
    {
        gwx(_Ptr);
    }

    /// <summary>
    /// Both functions return null regardless of the argument.
    /// </summary>
    internal unsafe static NativeBlock24 *NullDyPointer(NativeBlock24 *A_0)
    {
        return null;
    }

    internal unsafe static CCryptoInfo *NullInfoPointer(CCryptoInfo *A_0)
    {
        return null;
    }

    internal unsafe static random_access_iterator_tag *IdentityIteratorTagSbyte(random_access_iterator_tag *a, sbyte **A_0)
    {
        return a;
    }

    /// <summary>
    /// Same gwx teardown. _Al is not read.
    /// </summary>
    internal unsafe static void DestroyInfoViaLn(AllocatorLn *_Al, CCryptoInfo *_Ptr)
    {
        gwx(_Ptr);
    }

    /// <summary>
    /// Same pattern as ConstructInfoViaLk.
    /// </summary>
    internal unsafe static void ConstructInfoWithLkAlt(InfoAllocator *a, CCryptoInfo *_Ptr, CCryptoInfo *_V0)
    {
        CCryptoInfo* ptr = _Ptr;
        bool flag = false;
        try
        {
            if (_Ptr == null)
            {
                flag = true;
            }
            else
            {
                gww(_Ptr, _V0);
                flag = true;
            }
        }
        finally
        {
            if (!flag)
            {
                delete((void*)ptr, (void*)_Ptr);
            }
        }
    }

    internal unsafe static CCryptoInfo *IdentityInfoValue(CCryptoInfo *_Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Iterators arrive by value. They are forwarded with a default tag to hys, whose return
    /// becomes the result.
    /// </summary>
    internal unsafe static CCryptoInfo *CopyInfoRange(InfoIteratorNf _First, InfoIteratorNf _Last, CCryptoInfo *_Dest, InfoAllocator *_Al)
    {
        _Nonscalar_ptr_iterator_tag _Nonscalar_ptr_iterator_tag = default(_Nonscalar_ptr_iterator_tag);
        _Nonscalar_ptr_iterator_tag _Tag = _Nonscalar_ptr_iterator_tag;
        return hys(_First, _Last, _Dest, _Al, _Tag);
    }

    internal unsafe static CCryptoInfo *IdentityInfoSource(CCryptoInfo *_Src)
    {
        return _Src;
    }

    internal unsafe static random_access_iterator_tag *IdentityIteratorTagInfo(random_access_iterator_tag *a, CCryptoInfo **A_0)
    {
        return a;
    }

    /// <summary>
    /// Forwards the three range pointers to hyu with two nulls. The random_access_iterator_tag
    /// argument is not passed on.
    /// </summary>
    internal unsafe static void MoveInfoRange(CCryptoInfo *_First, CCryptoInfo *_Mid, CCryptoInfo *_Last, random_access_iterator_tag __unnamed003)
    {
        hyu(_First, _Mid, _Last, null, null);
    }

    /// <summary>
    /// Updates the caller's pointer in place by _Off * 136 bytes. Nothing is returned and the
    /// target is not checked.
    /// </summary>
    internal unsafe static void AdvanceInfoPointer(CCryptoInfo **_Where, long _Off)
    {
        *(long*)_Where = *(long*)_Where + _Off * 136L;
    }

    /// <summary>
    /// gwx teardown only, with no delete.
    /// </summary>
    internal unsafe static void DestroyInfoViaLnAlt(AllocatorLn *a, CCryptoInfo *_Ptr)
    {
        gwx(_Ptr);
    }

    internal unsafe static CCryptoInfo *IdentityInfoAlt(CCryptoInfo *_Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Same guarded gww construction for AllocatorLn.
    /// </summary>
    internal unsafe static void ConstructInfoWithLnAlt(AllocatorLn *_Al, CCryptoInfo *_Ptr, CCryptoInfo *_V0)
    {
        CCryptoInfo* ptr = _Ptr;
        bool flag = false;
        try
        {
            if (_Ptr == null)
            {
                flag = true;
            }
            else
            {
                gww(_Ptr, _V0);
                flag = true;
            }
        }
        finally
        {
            if (!flag)
            {
                delete((void*)ptr, (void*)_Ptr);
            }
        }
    }

    /// <summary>
    /// Runs gwx first, then calls delete only when bit 0 of A_0 is set. For example, A_0 = 3
    /// deletes and A_0 = 2 does not. The original pointer is returned either way.
    /// </summary>
    internal unsafe static void* FreeInfo(CCryptoInfo *a, uint A_0)
    {
        gwx(a);
        if ((A_0 & 1u) != 0u)
        {
            delete((void*)a);
        }
        return (void*)a;
    }

    /// <summary>
    /// Returns a default tag without reading either argument.
    /// </summary>
    internal unsafe static _Nonscalar_ptr_iterator_tag MakeIteratorTagNf(InfoIteratorNf *A_0, CCryptoInfo **A_1)
    {
        _Nonscalar_ptr_iterator_tag result = default(_Nonscalar_ptr_iterator_tag);
        return result;
    }

    internal unsafe static long *NullLongInfoPointer(CCryptoInfo *A_0)
    {
        return null;
    }

    /// <summary>
    /// Same in-place 136-byte advance as AdvanceInfoPointer. The tag argument is ignored.
    /// </summary>
    internal unsafe static void AdvanceInfoPointerTagged(CCryptoInfo **_Where, long _Off, random_access_iterator_tag __unnamed002)
    {
        *(long*)_Where = *(long*)_Where + _Off * 136L;
    }

    /// <summary>
    /// Guarded gww construction, identical in behaviour to ConstructInfoViaLn.
    /// </summary>
    internal unsafe static void ConstructInfoViaLnBare(AllocatorLn *a, CCryptoInfo *_Ptr, CCryptoInfo *_V0)
    {
        CCryptoInfo* ptr = _Ptr;
        bool flag = false;
        try
        {
            if (_Ptr == null)
            {
                flag = true;
            }
            else
            {
                gww(_Ptr, _V0);
                flag = true;
            }
        }
        finally
        {
            if (!flag)
            {
                delete((void*)ptr, (void*)_Ptr);
            }
        }
    }

    /// <summary>
    /// Byte difference of the two stored pointers divided by 136. For example, a at base + 408 and
    /// _Right at base + 136 give 2. The result is negative when a precedes _Right, and a gap that
    /// is not a multiple of 136 truncates toward zero.
    /// </summary>
    internal unsafe static long InfoDistance(BufferIterator *a, InfoIterator *_Right)
    {
        return (*(long*)a - *(long*)_Right) / 136L;
    }

    /// <summary>
    /// Reads the iterator's pointer field as a CCryptoInfo pointer.
    /// </summary>
    internal unsafe static CCryptoInfo *ReadNfPointer(InfoIteratorNf *a)
    {
        return (CCryptoInfo*)(*(long*)a);
    }

    /// <summary>
    /// Pre-increment: steps one 136-byte element and returns the same iterator.
    /// </summary>
    internal unsafe static InfoIteratorNf* AdvanceNf(InfoIteratorNf* a)
    {
        *(long*)a = *(long*)a + 136L;
        return a;
    }

    internal unsafe static CCryptoInfo* ReadNgPointer(BufferIterator* _Ptr)
    {
        return (CCryptoInfo*)(*(long*)_Ptr);
    }

    internal unsafe static BufferIterator* AdvanceNg(BufferIterator* _Ptr)
    {
        *(long*)_Ptr = *(long*)_Ptr + 136L;
        return _Ptr;
    }

    /// <summary>
    /// Same element distance as InfoDistance, with both operands being InfoIterator.
    /// </summary>
    internal unsafe static long NhDistance(InfoIterator *a, InfoIterator *_Right)
    {
        return (*(long*)a - *(long*)_Right) / 136L;
    }

    internal unsafe static CCryptoInfo* ReadNhPointer(InfoIterator* a)
    {
        return (CCryptoInfo*)(*(long*)a);
    }

    /// <summary>
    /// One-element 136-byte step, modifying the iterator in place.
    /// </summary>
    internal unsafe static InfoIterator* AdvanceNh(InfoIterator* a)
    {
        *(long*)a = *(long*)a + 136L;
        return a;
    }

    /// <summary>
    /// Delegates entirely to ItemIdentityHzl with the same two pointers.
    /// </summary>
    internal unsafe static void MoveInfoAssign(CCryptoInfo* _Left, CCryptoInfo* _Right)
    {
        ItemIdentityHzl(_Left, _Right);
    }

    internal unsafe static CCryptoInfo* IdentityInfoThird(CCryptoInfo* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Translates selected status words before passing them to gon through an IAppError cast. The
    /// explicit cases win over the default range test, so 0x6731 becomes 0x6B00 rather than 0x6F00.
    /// Any other value from 0x6710 to 0x67FF becomes 0x6F00, for example 0x6750. Values such as
    /// 0x6700 and 0x670A through 0x670F, and everything outside 0x67xx, pass through unchanged.
    /// </summary>
    internal unsafe static void MapJavaErrorStatus(CErrorJava* a, ushort sw)
    {
        switch (sw)
        {
            case 0x6701:
                sw = 0x6283;
                break;
            case 0x6702:
                sw = 0x6F00;
                break;
            case 0x6703:
                sw = 0x6A89;
                break;
            case 0x6704:
            case 0x6706:
            case 0x6708:
            case 0x6709:
            case 0x6721:
            case 0x6723:
            case 0x6725:
            case 0x6731:
                sw = 0x6B00;
                break;
            case 0x6705:
                sw = 0x6300;
                break;
            case 0x6707:
            case 0x6734:
                sw = 0x6A82;
                break;
            case 0x6735:
                sw = 0x6400;
                break;
            case 0x6736:
                sw = 0x6900;
                break;
            // Only unlisted values reach this range test. The upper bound 0x67FF keeps other
            // status classes untouched.
            default:
                if (sw >= 0x6710 && sw <= 0x67FF)
                {
                    sw = 0x6F00;
                }
                break;
        }
        gon((IAppError*)a, sw);
    }

    /// <summary>
    /// Exchanges the low and high bytes: 0x1234 gives 0x3412. The shift of src by 8 drops the old
    /// high byte into the low position.
    /// </summary>
    internal static ushort SwapBytes16(ushort src)
    {
        return (ushort)(((src & 0xFF) << 8) | (src >> 8));
    }

    /// <summary>
    /// Fixed value. The object is not read.
    /// </summary>
    internal unsafe static ushort JavaFsMaxStatus(CFSJava* a)
    {
        return 245;
    }

    /// <summary>
    /// Fixed count of 3 for every CPinJava instance.
    /// </summary>
    internal unsafe static byte JavaPinRetryCount(CPinJava* a)
    {
        return 3;
    }

    /// <summary>
    /// Base pointer from the first 8 bytes plus _Pos * 24. For example, _Pos = 2 addresses base +
    /// 48. No bounds check is made.
    /// </summary>
    internal unsafe static Item24* BufferItemAt24(ItemBuffer24* a, ulong _Pos)
    {
        return (Item24*)((long)(_Pos * 24uL) + *(long*)a);
    }

    /// <summary>
    /// Points the iterator at the buffer's first element by copying its base pointer.
    /// </summary>
    internal unsafe static ItemIteratorNm* CopyBufferIterator24(ItemBuffer24* a, ItemIteratorNm* b)
    {
        *(long*)b = *(long*)a;
        return b;
    }

    /// <summary>
    /// Stores _Parg in the iterator and ignores _Pvector.
    /// </summary>
    internal unsafe static ItemIteratorNm* SetItemIterator24(ItemIteratorNm* a, Item24* _Parg, _Container_base0* _Pvector)
    {
        *(long*)a = (long)_Parg;
        return a;
    }

    /// <summary>
    /// Moves by _Off 24-byte elements, in either direction, without bounds checks.
    /// </summary>
    internal unsafe static ItemIteratorNm* AdvanceItemIterator24(ItemIteratorNm* a, long _Off)
    {
        *(long*)a = *(long*)a + _Off * 24L;
        return a;
    }

    /// <summary>
    /// Compares stored addresses only.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool ItemIteratorsEqual(ItemIterator* a, ItemIterator* _Right)
    {
        return *(long*)a == *(long*)_Right;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool ItemIteratorsDiffer(ItemIterator* a, ItemIterator* _Right)
    {
        return *(long*)a != *(long*)_Right;
    }

    /// <summary>
    /// Same as SetItemIterator24 for the ItemIterator type.
    /// </summary>
    internal unsafe static ItemIterator* SetItemIteratorNl(ItemIterator* a, Item24* _Parg, _Container_base0* _Pvector)
    {
        *(long*)a = (long)_Parg;
        return a;
    }

    /// <summary>
    /// 24-byte element step, modifying the iterator in place.
    /// </summary>
    internal unsafe static ItemIterator* AdvanceItemIteratorNl(ItemIterator* a, long _Off)
    {
        *(long*)a = *(long*)a + _Off * 24L;
        return a;
    }

    internal unsafe static void NoOpItemIteratorAssign(ItemIterator* a, ItemIterator* A_0)
    {
    }

    /// <summary>
    /// Count-based teardown: forwards start, count and allocator to ibu with a null and a default
    /// tag.
    /// </summary>
    internal unsafe static void DestroyItemRange24(Item24* _First, ulong _Count, Allocator24* _Al)
    {
        _Nonscalar_ptr_iterator_tag _Nonscalar_ptr_iterator_tag = default(_Nonscalar_ptr_iterator_tag);
        _Nonscalar_ptr_iterator_tag _Tag = _Nonscalar_ptr_iterator_tag;
        ibu(_First, _Count, _Al, null, _Tag);
    }

    internal unsafe static Item24* NullItemPointer(Item24* A_0)
    {
        return null;
    }

    /// <summary>
    /// Forwards the range to ibz with a null and a default tag, and returns ibz's pointer.
    /// </summary>
    internal unsafe static Item24* CopyItemRange24(Item24* _First, Item24* _Last, Item24* _Dest, Allocator24* _Al)
    {
        _Nonscalar_ptr_iterator_tag _Nonscalar_ptr_iterator_tag = default(_Nonscalar_ptr_iterator_tag);
        _Nonscalar_ptr_iterator_tag _Tag = _Nonscalar_ptr_iterator_tag;
        return ibz(_First, _Last, _Dest, _Al, null, _Tag);
    }

    internal unsafe static Item24* IdentityItemValue(Item24* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Fixed value of 3. The object is not read.
    /// </summary>
    internal unsafe static byte JavaLabelLength(CLabelJava* a)
    {
        return 3;
    }

    /// <summary>
    /// Passes the Java finder to hrt through a raw CCryFinder cast, like the Pro4 finder resets.
    /// </summary>
    internal unsafe static void ResetJavaFinder(CJavaFinder* a)
    {
        hrt((CCryFinder*)a);
    }

    /// <summary>
    /// Only 0x6B00 is rewritten, to 0x6A84. Every other status word reaches gon unchanged.
    /// </summary>
    internal unsafe static void MapIdprotectErrorStatus(CErrorIdprotect* a, ushort sw)
    {
        if (sw == 0x6B00)
        {
            sw = 0x6A84;
        }
        gon((IAppError*)a, sw);
    }

    /// <summary>
    /// Returns the pointer held in the first 8 bytes of the CBERTLV object.
    /// </summary>
    internal unsafe static byte* ReadBertlvPointer(CBERTLV* a)
    {
        return (byte*)(*(long*)a);
    }

    /// <summary>
    /// Treats the block's first 8 bytes as the base of a ushort array. For example, _Pos = 5
    /// addresses base + 10.
    /// </summary>
    internal unsafe static ushort* DyItemAt2(NativeBlock24* a, ulong _Pos)
    {
        return (ushort*)((long)(_Pos * 2uL) + *(long*)a);
    }

    internal unsafe static random_access_iterator_tag* IdentityIteratorTagSbyteAlt(random_access_iterator_tag* a, sbyte** A_0)
    {
        return a;
    }

    /// <summary>
    /// Forwards the sbyte source range and byte destination to ihd with a default tag.
    /// </summary>
    internal unsafe static byte* CopySbyteRange(sbyte* _First, sbyte* _Last, byte* _Dest, ByteAllocator* _Al)
    {
        _Nonscalar_ptr_iterator_tag _Nonscalar_ptr_iterator_tag = default(_Nonscalar_ptr_iterator_tag);
        _Nonscalar_ptr_iterator_tag _Tag = _Nonscalar_ptr_iterator_tag;
        return ihd(_First, _Last, _Dest, _Al, _Tag);
    }

    internal unsafe static _Nonscalar_ptr_iterator_tag MakeIteratorTagSbyte(sbyte* A_0, byte* A_1)
    {
        _Nonscalar_ptr_iterator_tag result = default(_Nonscalar_ptr_iterator_tag);
        return result;
    }

    /// <summary>
    /// Fixed count of 3 for CPinIdprotect.
    /// </summary>
    internal unsafe static byte IdprotectPinRetryCount(CPinIdprotect* a)
    {
        return 3;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IdprotectInfoNever(CInfoIdprotect* a)
    {
        return false;
    }

    /// <summary>
    /// Fixed maximum of 255.
    /// </summary>
    internal unsafe static byte IdprotectInfoMaxValue(CInfoIdprotect* a)
    {
        return 255;
    }

    internal unsafe static byte IdprotectLabelLength(CLabelIdprotect* a)
    {
        return 3;
    }

    /// <summary>
    /// Zeroes the stored 8-byte value and returns the same object.
    /// </summary>
    internal unsafe static IteratorPtr* ClearSizeRef(IteratorPtr* a)
    {
        *(long*)a = 0L;
        return a;
    }

    /// <summary>
    /// Compares the stored values as unsigned. A field with its top bit set therefore counts as
    /// larger than any value without it.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool SizeHolderLess(SizeHolder* a, SizeHolder* _Right)
    {
        return (ulong)(*(long*)a) < (ulong)(*(long*)_Right);
    }

    internal unsafe static SizeHolder* ClearSizeHolder(SizeHolder* a)
    {
        *(long*)a = 0L;
        return a;
    }

    /// <summary>
    /// Fixed value of 255, compared with 245 for the Java file system.
    /// </summary>
    internal unsafe static ushort IdprotectFsMaxStatus(CFSIdprotect* a)
    {
        return 255;
    }

    /// <summary>
    /// The ushort iterators are passed by value to iko with a default tag. iko's return is the
    /// result.
    /// </summary>
    internal unsafe static ushort* CopyUshortRange(UshortIterator _First, UshortIterator _Last, ushort* _Dest, UshortAllocator* _Al)
    {
        _Nonscalar_ptr_iterator_tag _Nonscalar_ptr_iterator_tag = default(_Nonscalar_ptr_iterator_tag);
        _Nonscalar_ptr_iterator_tag _Tag = _Nonscalar_ptr_iterator_tag;
        return iko(_First, _Last, _Dest, _Al, _Tag);
    }

    /// <summary>
    /// Returns a default tag. The arguments are unused.
    /// </summary>
    internal unsafe static _Nonscalar_ptr_iterator_tag MakeIteratorTagDw(UshortIterator* A_0, ushort** A_1)
    {
        _Nonscalar_ptr_iterator_tag result = default(_Nonscalar_ptr_iterator_tag);
        return result;
    }
}
