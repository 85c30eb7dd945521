/*
 * Provides raw-pointer helpers behind several native-style containers: arrays of 40-byte file-info
 * records in two layouts, arrays of 7-byte record-info entries, a tree whose 32-byte nodes carry a
 * ushort key, and a bit vector stored as 32-bit words. Every iterator helper that touches memory
 * treats its struct as one 64-bit address at offset 0: Bind, Store, Set and Init write it, Read
 * returns it, Advance and Offset add multiples of the element size, and the equality helpers
 * compare the two stored addresses. Allocation helpers reject a count whose byte size would pass
 * 2^64, then call @new; on rejection or a null result they call juo and return null. The construct
 * helpers copy one element into caller-supplied storage and, if that copy throws, pass the target
 * address to delete before the exception continues. For file-info and node arrays the max-size
 * helpers return the same bounds the allocators test, so a caller checking against them sees the
 * limit the allocator enforces.
 */
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module1
{
    internal static unsafe libapdu.CFSDataStore_v2.CFileInfoEx* AllocateFileInfoArray(ulong _Count, libapdu.CFSDataStore_v2.CFileInfoEx* unused)
    {
        void* pVoid = null;
        if (_Count != 0)
        {
            // 0x666666666666666 × 40 = 0xFFFFFFFFFFFFFFF0, the last multiple of 40 below 2^64, so
            // one more element would make the byte size wrap to a small value. Because ||
            // short-circuits, @new is never reached for such a count.
            if (_Count > 0x666666666666666L || (pVoid = @new(_Count * 40L)) == null)
            {
                // Both rejection paths end here: juo runs first, and null comes back only if juo
                // returns normally.
                juo();
                return null;
            }
        }
        return (libapdu.CFSDataStore_v2.CFileInfoEx*) pVoid;
    }

    /// <summary>
    /// Returns raw storage for _Count 7-byte record entries, with the same zero-count and failure
    /// rules as AllocateFileInfoArray. The second argument is not read.
    /// </summary>
    internal static unsafe libapdu.CFSDataStore_v2.tagRecordInfo* AllocateRecordInfoArray(ulong _Count, libapdu.CFSDataStore_v2.tagRecordInfo* unused)
    {
        void* pVoid = null;
        if (_Count != 0)
        {
            // 0x2492492492492492 × 7 = 0xFFFFFFFFFFFFFFFE, so this bound is the largest count
            // whose 7-byte total still fits in 64 bits.
            if (_Count > 0x2492492492492492L || (pVoid = @new(_Count * 7L)) == null)
            {
                juo();
                return null;
            }
        }
        return (libapdu.CFSDataStore_v2.tagRecordInfo*) pVoid;
    }

    /// <summary>
    /// Writes the entry address into the iterator's first 8 bytes and returns the same iterator so
    /// calls can chain. Nothing is dereferenced, so a null or past-the-end address is stored as
    /// given.
    /// </summary>
    internal static unsafe std.RecordIterator* SetRecordIterator(std.RecordIterator* _Iter, libapdu.CFSDataStore_v2.tagRecordInfo* _Right)
    {
        *((long*) _Iter) = (long) _Right;
        return _Iter;
    }

    /// <summary>
    /// File-info counterpart of SetRecordIterator: stores the element address in the first 8 bytes
    /// and returns the iterator.
    /// </summary>
    internal static unsafe std.FileIterator* SetFileIterator(std.FileIterator* _Iter, libapdu.CFSDataStore_v2.CFileInfoEx* _Right)
    {
        *((long*) _Iter) = (long) _Right;
        return _Iter;
    }

    /// <summary>
    /// Returns its argument unchanged; nothing is read through it.
    /// </summary>
    internal static unsafe libapdu.CFSDataStore_v2.CFileInfoEx* PassThroughFileInfo(libapdu.CFSDataStore_v2.CFileInfoEx* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Copy-constructs *_V0 into the slot at _Ptr through CopyConstructFileInfo. A null _Ptr skips
    /// the copy yet still counts as success, so nothing is deleted in that case. _Al is not read.
    /// </summary>
    internal static unsafe void ConstructFileInfoAt(std.FileInfoAllocatorV2* _Al, libapdu.CFSDataStore_v2.CFileInfoEx* _Ptr, libapdu.CFSDataStore_v2.CFileInfoEx* _V0)
    {
        libapdu.CFSDataStore_v2.CFileInfoEx* ptr = _Ptr;
        // flag becomes true only after the copy returns, which lets the finally block tell a
        // thrown copy from a finished one.
        bool flag = false;
        try
        {
            if (_Ptr != null)
            {
                CopyConstructFileInfo(_Ptr, _V0);
            }
            flag = true;
        }
        finally
        {
            // Reached only when CopyConstructFileInfo threw: the slot address saved before the
            // call goes to delete, and the exception then keeps propagating to the caller.
            if (!flag)
            {
                delete((void*) ptr, (void*) _Ptr);
            }
        }
    }

    internal static unsafe libapdu.CFSDataStore_v2.CFileInfoEx* ForwardFileInfo(libapdu.CFSDataStore_v2.CFileInfoEx* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Same guarded copy as ConstructFileInfoAt: CopyConstructFileInfo fills _Ptr from _V0, a null
    /// _Ptr is skipped, and a throwing copy sends the slot address to delete.
    /// </summary>
    internal static unsafe void ConstructFileInfoCopy(std.FileInfoAllocatorV2* _Al, libapdu.CFSDataStore_v2.CFileInfoEx* _Ptr, libapdu.CFSDataStore_v2.CFileInfoEx* _V0)
    {
        libapdu.CFSDataStore_v2.CFileInfoEx* ptr = _Ptr;
        bool flag = false;
        try
        {
            if (_Ptr != null)
            {
                CopyConstructFileInfo(_Ptr, _V0);
            }
            flag = true;
        }
        finally
        {
            if (!flag)
            {
                delete((void*) ptr, (void*) _Ptr);
            }
        }
    }

    /// <summary>
    /// Returns a default _Nonscalar_ptr_iterator_tag regardless of the two pointers.
    /// CopyFileInfoRange builds the same default value locally instead of calling this.
    /// </summary>
    internal static unsafe std._Nonscalar_ptr_iterator_tag CompareFileInfoIteratorTag(libapdu.CFSDataStore_v2.CFileInfoEx* first, libapdu.CFSDataStore_v2.CFileInfoEx* second)
    {
        return default(std._Nonscalar_ptr_iterator_tag);
    }

    internal static unsafe libapdu.CFSDataStore_v2.tagRecordInfo* PassThroughRecordInfo(libapdu.CFSDataStore_v2.tagRecordInfo* _Arg)
    {
        return _Arg;
    }

    internal static unsafe libapdu.CFSDataStore_v2.tagRecordInfo* ForwardRecordInfo(libapdu.CFSDataStore_v2.tagRecordInfo* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Forwards the source range, _Dest and _Al to CopyFileInfoRangeTagged, adding a null argument
    /// and a default tag, and returns whatever that call returns.
    /// </summary>
    internal static unsafe libapdu.CFSDataStore_v2.CFileInfoEx* CopyFileInfoRange(libapdu.CFSDataStore_v2.CFileInfoEx* _First, libapdu.CFSDataStore_v2.CFileInfoEx* _Last, libapdu.CFSDataStore_v2.CFileInfoEx* _Dest, std.FileInfoCopyAllocator* _Al)
    {
        std._Nonscalar_ptr_iterator_tag tag = default(std._Nonscalar_ptr_iterator_tag);
        return CopyFileInfoRangeTagged(_First, _Last, _Dest, _Al, null, tag);
    }

    /// <summary>
    /// Record-entry twin of CompareFileInfoIteratorTag; the pointers are not read.
    /// </summary>
    internal static unsafe std._Nonscalar_ptr_iterator_tag CompareRecordIteratorTag(libapdu.CFSDataStore_v2.tagRecordInfo* first, libapdu.CFSDataStore_v2.tagRecordInfo* second)
    {
        return default(std._Nonscalar_ptr_iterator_tag);
    }

    internal static unsafe void ReleaseRecordRange(libapdu.CFSDataStore_v2.tagRecordInfo* _First, libapdu.CFSDataStore_v2.tagRecordInfo* _Last, std.RecordAllocator* _Al, std._Nonscalar_ptr_iterator_tag tag)
    {
    }

    /// <summary>
    /// Record-entry counterpart of CopyFileInfoRange: adds a null argument and a default tag and
    /// hands off to CopyRecordRangeTagged.
    /// </summary>
    internal static unsafe libapdu.CFSDataStore_v2.tagRecordInfo* CopyRecordRange(libapdu.CFSDataStore_v2.tagRecordInfo* _First, libapdu.CFSDataStore_v2.tagRecordInfo* _Last, libapdu.CFSDataStore_v2.tagRecordInfo* _Dest, std.RecordAllocator* _Al)
    {
        std._Nonscalar_ptr_iterator_tag tag = default(std._Nonscalar_ptr_iterator_tag);
        return CopyRecordRangeTagged(_First, _Last, _Dest, _Al, null, tag);
    }

    /// <summary>
    /// Same guarded copy as ConstructFileInfoAt, taking the source as _Val: a null _Ptr is skipped,
    /// and an exception during the copy sends _Ptr to delete.
    /// </summary>
    internal static unsafe void ConstructFileInfoValue(std.FileInfoAllocatorV2* _Al, libapdu.CFSDataStore_v2.CFileInfoEx* _Ptr, libapdu.CFSDataStore_v2.CFileInfoEx* _Val)
    {
        libapdu.CFSDataStore_v2.CFileInfoEx* ptr = _Ptr;
        bool flag = false;
        try
        {
            if (_Ptr != null)
            {
                CopyConstructFileInfo(_Ptr, _Val);
            }
            flag = true;
        }
        finally
        {
            if (!flag)
            {
                delete((void*) ptr, (void*) _Ptr);
            }
        }
    }

    /// <summary>
    /// Stores the entry address in the iterator's first 8 bytes; ReadRecordIterator returns the
    /// same value.
    /// </summary>
    internal static unsafe std.RecordIterator* StoreRecordIterator(std.RecordIterator* self, libapdu.CFSDataStore_v2.tagRecordInfo* _Right)
    {
        *((long*) self) = (long) _Right;
        return self;
    }

    /// <summary>
    /// Inverse of StoreRecordIterator: reads the first 8 bytes back as the entry pointer.
    /// </summary>
    internal static unsafe libapdu.CFSDataStore_v2.tagRecordInfo* ReadRecordIterator(std.RecordIterator* self)
    {
        return (libapdu.CFSDataStore_v2.tagRecordInfo*) *((long*) self);
    }

    /// <summary>
    /// Stores the file-info address in the iterator's first 8 bytes; ReadFileIterator reads it
    /// back.
    /// </summary>
    internal static unsafe std.FileIterator* StoreFileIterator(std.FileIterator* self, libapdu.CFSDataStore_v2.CFileInfoEx* _Right)
    {
        *((long*) self) = (long) _Right;
        return self;
    }

    internal static unsafe libapdu.CFSDataStore_v2.CFileInfoEx* ReadFileIterator(std.FileIterator* self)
    {
        return (libapdu.CFSDataStore_v2.CFileInfoEx*) *((long*) self);
    }

    /// <summary>
    /// Same guarded copy as ConstructFileInfoAt; the slot is deleted only if CopyConstructFileInfo
    /// throws.
    /// </summary>
    internal static unsafe void ConstructFileInfoFill(std.FileInfoAllocatorV2* _Al, libapdu.CFSDataStore_v2.CFileInfoEx* _Ptr, libapdu.CFSDataStore_v2.CFileInfoEx* _V0)
    {
        libapdu.CFSDataStore_v2.CFileInfoEx* ptr = _Ptr;
        bool flag = false;
        try
        {
            if (_Ptr != null)
            {
                CopyConstructFileInfo(_Ptr, _V0);
            }
            flag = true;
        }
        finally
        {
            if (!flag)
            {
                delete((void*) ptr, (void*) _Ptr);
            }
        }
    }

    internal static unsafe libapdu.CFSDataStore_v2.CFileInfoEx* EchoFileInfo(libapdu.CFSDataStore_v2.CFileInfoEx* _Arg)
    {
        return _Arg;
    }

    internal static unsafe libapdu.CFSDataStore_v2.CFileInfoEx* NullFileInfoPointer(libapdu.CFSDataStore_v2.CFileInfoEx* unused)
    {
        return null;
    }

    internal static unsafe void ReleaseRecordSlot(std.RecordAllocator* _Al, libapdu.CFSDataStore_v2.tagRecordInfo* _Ptr)
    {
    }

    internal static unsafe libapdu.CFSDataStore_v2.tagRecordInfo* NullRecordInfoPointer(libapdu.CFSDataStore_v2.tagRecordInfo* unused)
    {
        return null;
    }

    /// <summary>
    /// Same guarded copy as ConstructFileInfoAt, taking a FileInfoCopyAllocator that is not read.
    /// </summary>
    internal static unsafe void ConstructFileInfoFromPair(std.FileInfoCopyAllocator* _Al, libapdu.CFSDataStore_v2.CFileInfoEx* _Ptr, libapdu.CFSDataStore_v2.CFileInfoEx* _V0)
    {
        libapdu.CFSDataStore_v2.CFileInfoEx* ptr = _Ptr;
        bool flag = false;
        try
        {
            if (_Ptr != null)
            {
                CopyConstructFileInfo(_Ptr, _V0);
            }
            flag = true;
        }
        finally
        {
            if (!flag)
            {
                delete((void*) ptr, (void*) _Ptr);
            }
        }
    }

    internal static unsafe void ReleaseRecordNode(std.RecordNodeAllocator* _Al, libapdu.CFSDataStore_v2.tagRecordInfo* _Ptr)
    {
    }

    internal static unsafe libapdu.CFSDataStore_v2.CFileInfoEx* EchoFileInfoPointer(libapdu.CFSDataStore_v2.CFileInfoEx* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Same guarded copy as ConstructFileInfoAt: null _Ptr is skipped, and on an exception the slot
    /// address goes to delete.
    /// </summary>
    internal static unsafe void ConstructFileInfoInPlace(std.FileInfoAllocatorV2* _Al, libapdu.CFSDataStore_v2.CFileInfoEx* _Ptr, libapdu.CFSDataStore_v2.CFileInfoEx* _V0)
    {
        libapdu.CFSDataStore_v2.CFileInfoEx* ptr = _Ptr;
        bool flag = false;
        try
        {
            if (_Ptr != null)
            {
                CopyConstructFileInfo(_Ptr, _V0);
            }
            flag = true;
        }
        finally
        {
            if (!flag)
            {
                delete((void*) ptr, (void*) _Ptr);
            }
        }
    }

    internal static unsafe void DiscardRecordNode(std.RecordNodeAllocator* _Al, libapdu.CFSDataStore_v2.tagRecordInfo* _Ptr)
    {
    }

    internal static unsafe libapdu.CFSDataStore_v2.tagRecordInfo* EchoRecordInfo(libapdu.CFSDataStore_v2.tagRecordInfo* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Same guarded copy as ConstructFileInfoAt, with the same null and exception handling.
    /// </summary>
    internal static unsafe void ConstructFileInfoCopyAt(std.FileInfoAllocatorV2* _Al, libapdu.CFSDataStore_v2.CFileInfoEx* _Ptr, libapdu.CFSDataStore_v2.CFileInfoEx* _V0)
    {
        libapdu.CFSDataStore_v2.CFileInfoEx* ptr = _Ptr;
        bool flag = false;
        try
        {
            if (_Ptr != null)
            {
                CopyConstructFileInfo(_Ptr, _V0);
            }
            flag = true;
        }
        finally
        {
            if (!flag)
            {
                delete((void*) ptr, (void*) _Ptr);
            }
        }
    }

    /// <summary>
    /// Returns the constant 240 for any store; self is not read.
    /// </summary>
    internal static unsafe ushort GetDefaultStatusWord(libapdu.CFSDataStore* self)
    {
        return 240;
    }

    /// <summary>
    /// Copies the tree's first 8-byte field, a node address, into result. GetTreeRootSlot,
    /// GetTreeHeadSlot and GetTreeSentinelSlot read that same field.
    /// </summary>
    internal static unsafe std.TreeIterator* CopyPointerValue(std.KeyTree* self, std.TreeIterator* result)
    {
        *((long*) result) = *((long*) self);
        return result;
    }

    /// <summary>
    /// Delegates all clearing to TidyFileInfoVector.
    /// </summary>
    internal static unsafe void ResetBuffer(std.FileInfoVector* self)
    {
        TidyFileInfoVector(self);
    }

    /// <summary>
    /// The vector's first field is its element base address, the same one ComputeFileInfoAddress
    /// indexes from, so the cursor starts at element 0.
    /// </summary>
    internal static unsafe std.FileInfoIterator* CopyBufferCursor(std.FileInfoVector* self, std.FileInfoIterator* result)
    {
        *((long*) result) = *((long*) self);
        return result;
    }

    /// <summary>
    /// Element address = base at offset 0 + _Pos × 40; for example _Pos 3 gives base + 120. No
    /// range check is made, so _Pos must stay below the element count.
    /// </summary>
    internal static unsafe libapdu.CFSDataStore.CFileInfoEx* ComputeFileInfoAddress(std.FileInfoVector* self, ulong _Pos)
    {
        return (libapdu.CFSDataStore.CFileInfoEx*) (((long) (_Pos * 40L)) + *((long*) self));
    }

    /// <summary>
    /// Returns the address 0x1a (26) bytes past the node the iterator holds. Nodes are 32 bytes
    /// (AllocateNodeArray sizes them as 0x20), so this spot lies inside the node; CastToKeyPointer
    /// reinterprets such an address as a ushort.
    /// </summary>
    internal static unsafe std.TreeValue* GetNodeHeaderAddress(std.TreeIterator* self)
    {
        return (std.TreeValue*) (*((long*) self) + 0x1aL);
    }

    /// <summary>
    /// Equality means the same stored node address; nothing about the owning tree is compared.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool AreIteratorsEqual(std.TreeConstIterator* self, std.TreeConstIterator* _Right)
    {
        return (*((long*) self) == *((long*) _Right));
    }

    /// <summary>
    /// Exact negation of AreIteratorsEqual.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool AreIteratorsNotEqual(std.TreeConstIterator* self, std.TreeConstIterator* _Right)
    {
        return !(*((long*) self) == *((long*) _Right));
    }

    /// <summary>
    /// Returns the element address held in the cursor's first 8 bytes.
    /// </summary>
    internal static unsafe libapdu.CFSDataStore.CFileInfoEx* ReadFileCursor(std.FileInfoIterator* self)
    {
        return (libapdu.CFSDataStore.CFileInfoEx*) *((long*) self);
    }

    /// <summary>
    /// Compares only the stored element addresses.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool AreBufferIteratorsNotEqual(std.FileInfoConstIterator* self, std.FileInfoConstIterator* _Right)
    {
        return !(*((long*) self) == *((long*) _Right));
    }

    /// <summary>
    /// Passes the address held in the first field to delete; the field is not cleared afterwards.
    /// </summary>
    internal static unsafe void FreeKeyBlock(std.KeyTreeComparerBase* self)
    {
        delete((void*) *((long*) self));
    }

    /// <summary>
    /// Same as FreeKeyBlock for a node base: deletes the block addressed by the first field.
    /// </summary>
    internal static unsafe void FreeListBlock(std.KeyTreeNodeBase* self)
    {
        delete((void*) *((long*) self));
    }

    /// <summary>
    /// Looks up *_Keyval with FindNodeForKey and stores the returned node address, whatever it is,
    /// into result.
    /// </summary>
    internal static unsafe std.TreeIterator* AssignNodeFromKey(std.KeyTree* self, std.TreeIterator* result, ushort* _Keyval)
    {
        *((long*) result) = (long) FindNodeForKey(self, _Keyval);
        return result;
    }

    /// <summary>
    /// Reinterprets the tree's first field as a pointer to a link slot, that is, the first 8 bytes
    /// of the node it addresses. GetTreeHeadSlot and GetTreeSentinelSlot return the slots 8 and 16
    /// bytes further on.
    /// </summary>
    internal static unsafe std.TreeNode** GetTreeRootSlot(std.KeyTree* self)
    {
        return (std.TreeNode**) *((long*) self);
    }

    /// <summary>
    /// Strict unsigned 16-bit comparison, so equal keys give false both ways: 5 &lt; 9 is true,
    /// while 9 &lt; 5 and 5 &lt; 5 are false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsKeyLessThan(std.KeyLess* self, ushort* _Left, ushort* _Right)
    {
        return (*_Left < *_Right);
    }

    /// <summary>
    /// Returns result unchanged; self is not read.
    /// </summary>
    internal static unsafe std.KeyLess* ForwardComparer(std.KeyTreeComparerBase* self, std.KeyLess* result)
    {
        return result;
    }

    internal static unsafe std.NodeCursor* EchoNodeCursor(std.NodeCursor* self)
    {
        return self;
    }

    /// <summary>
    /// Deletes the block whose address is in the storage's first field.
    /// </summary>
    internal static unsafe void FreeNodeStorage(std.TreeNodeStorage* self)
    {
        delete((void*) *((long*) self));
    }

    internal static unsafe void IgnoreFileInfoPair(std.FileInfoVector* self, libapdu.CFSDataStore.CFileInfoEx* first, libapdu.CFSDataStore.CFileInfoEx* second)
    {
    }

    internal static unsafe std.FileInfoAllocator* EchoAllocator(std.FileInfoAllocator* self)
    {
        return self;
    }

    internal static unsafe std.FileInfoAllocatorWrap* ForwardAllocatorRef(std.FileInfoVectorBase* self, std.FileInfoAllocatorWrap* result)
    {
        return result;
    }

    /// <summary>
    /// Only the node address is kept; _Plist is not read, so the iterator records nothing about its
    /// container.
    /// </summary>
    internal static unsafe std.TreeIterator* InitNodeWithList(std.TreeIterator* self, std.TreeNode* _Pnode, std.TreeContainer* _Plist)
    {
        *((long*) self) = (long) _Pnode;
        return self;
    }

    /// <summary>
    /// Same 26-byte offset as GetNodeHeaderAddress, applied to the node this iterator holds.
    /// </summary>
    internal static unsafe std.TreeValue* GetNodeHeaderSlot(std.TreeIterator* self)
    {
        return (std.TreeValue*) (*((long*) self) + 0x1aL);
    }

    /// <summary>
    /// Reinterprets the iterator as its base at the same address and lets ConstructTreeIteratorBase
    /// set it up.
    /// </summary>
    internal static unsafe std.TreeIterator* ResetNodeHead(std.TreeIterator* self)
    {
        ConstructTreeIteratorBase((std.TreeIteratorBase*) self);
        return self;
    }

    /// <summary>
    /// Const-iterator version of the 26-byte node offset.
    /// </summary>
    internal static unsafe std.TreeValue* GetIteratorHeaderAddress(std.TreeConstIterator* self)
    {
        return (std.TreeValue*) (*((long*) self) + 0x1aL);
    }

    /// <summary>
    /// Returns the stored node address.
    /// </summary>
    internal static unsafe std.TreeNode* ReadNodeLink(std.TreeIteratorBase* self)
    {
        return (std.TreeNode*) *((long*) self);
    }

    /// <summary>
    /// Stores _Parg as the cursor position; _Pvector is not read.
    /// </summary>
    internal static unsafe std.FileInfoIterator* BindFileCursor(std.FileInfoIterator* self, libapdu.CFSDataStore.CFileInfoEx* _Parg, std._Container_base0* _Pvector)
    {
        *((long*) self) = (long) _Parg;
        return self;
    }

    /// <summary>
    /// Steps to the next CFileInfoEx by adding 40 bytes, the element size the allocators use; the
    /// end of the array is not checked.
    /// </summary>
    internal static unsafe std.FileInfoIterator* AdvanceFileCursor(std.FileInfoIterator* self)
    {
        *((long*) self) = *((long*) self) + 40L;
        return self;
    }

    /// <summary>
    /// Moves by _Off whole elements, with sign: _Off = -2 subtracts 80 bytes, _Off = 3 adds 120.
    /// </summary>
    internal static unsafe std.FileInfoIterator* OffsetFileCursor(std.FileInfoIterator* self, long _Off)
    {
        *((long*) self) = *((long*) self) + (_Off * 40L);
        return self;
    }

    /// <summary>
    /// Returns the element address held in the const cursor.
    /// </summary>
    internal static unsafe libapdu.CFSDataStore.CFileInfoEx* ReadBufferCursor(std.FileInfoConstIterator* self)
    {
        return (libapdu.CFSDataStore.CFileInfoEx*) *((long*) self);
    }

    /// <summary>
    /// Equal when both cursors hold the same element address.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool AreBufferCursorsEqual(std.FileInfoConstIterator* self, std.FileInfoConstIterator* _Right)
    {
        return (*((long*) self) == *((long*) _Right));
    }

    /// <summary>
    /// Reinterprets a node value address as a ushort key; self is not read.
    /// </summary>
    internal static unsafe ushort* CastToKeyPointer(std.KeyTree* self, std.TreeValue* _Val)
    {
        return (ushort*) _Val;
    }

    /// <summary>
    /// Deletes the node itself; the storage object is not read.
    /// </summary>
    internal static unsafe void FreeNodeBlock(std.TreeNodeStorage* self, std.TreeNode* _Pnode)
    {
        delete((void*) _Pnode);
    }

    /// <summary>
    /// A node's address also serves as the address of its first 8-byte link slot.
    /// </summary>
    internal static unsafe std.TreeNode** CastToNodeSlot(std.TreeNode* _Pnode)
    {
        return (std.TreeNode**) _Pnode;
    }

    /// <summary>
    /// Same bound the file-info allocators test, so checking a size against it rules out the
    /// 40-byte overflow.
    /// </summary>
    internal static unsafe ulong GetMaxFileInfoCount(std.FileInfoVector* self)
    {
        return 0x666666666666666L;
    }

    internal static unsafe std.FileInfoAllocatorWrap* EchoAllocatorPointer(std.FileInfoAllocatorWrap* self)
    {
        return self;
    }

    internal static unsafe void FreeFileInfoBlock(std.FileInfoAllocatorWrap* self, libapdu.CFSDataStore.CFileInfoEx* _Ptr, ulong _Count)
    {
        delete((void*) _Ptr);
    }

    /// <summary>
    /// Const-iterator form of InitNodeWithList: keeps _Pnode and ignores _Plist.
    /// </summary>
    internal static unsafe std.TreeConstIterator* InitIteratorWithList(std.TreeConstIterator* self, std.TreeNode* _Pnode, std.TreeContainer* _Plist)
    {
        *((long*) self) = (long) _Pnode;
        return self;
    }

    /// <summary>
    /// Delegates to ConstructTreeIteratorBase on the same address.
    /// </summary>
    internal static unsafe std.TreeConstIterator* ResetIteratorHead(std.TreeConstIterator* self)
    {
        ConstructTreeIteratorBase((std.TreeIteratorBase*) self);
        return self;
    }

    /// <summary>
    /// Stores _Parg; _Pvector is not read.
    /// </summary>
    internal static unsafe std.FileInfoConstIterator* BindBufferCursor(std.FileInfoConstIterator* self, libapdu.CFSDataStore.CFileInfoEx* _Parg, std._Container_base0* _Pvector)
    {
        *((long*) self) = (long) _Parg;
        return self;
    }

    /// <summary>
    /// Advances the const cursor by one 40-byte element.
    /// </summary>
    internal static unsafe std.FileInfoConstIterator* AdvanceBufferCursor(std.FileInfoConstIterator* self)
    {
        *((long*) self) = *((long*) self) + 40L;
        return self;
    }

    /// <summary>
    /// Signed move by _Off × 40 bytes, as in OffsetFileCursor.
    /// </summary>
    internal static unsafe std.FileInfoConstIterator* OffsetBufferCursor(std.FileInfoConstIterator* self, long _Off)
    {
        *((long*) self) = *((long*) self) + (_Off * 40L);
        return self;
    }

    internal static unsafe void IgnoreBufferCursorCopy(std.FileInfoConstIterator* self, std.FileInfoConstIterator* other)
    {
    }

    internal static unsafe std.TreeValue* EchoKeyPointer(std.TreeValue* _Val)
    {
        return _Val;
    }

    /// <summary>
    /// Slot 8 bytes into the node addressed by the tree's first field.
    /// </summary>
    internal static unsafe std.TreeNode** GetTreeHeadSlot(std.KeyTree* self)
    {
        return (std.TreeNode**) (*((long*) self) + 8L);
    }

    internal static unsafe std.TreeNodeAllocator* ForwardNodeAllocator(std.TreeNodeStorage* self, std.TreeNodeAllocator* result)
    {
        return result;
    }

    /// <summary>
    /// Deletes the node block; _Count is not read.
    /// </summary>
    internal static unsafe void FreeNodeArray(std.TreeNodeAllocator* self, std.TreeNode* _Ptr, ulong _Count)
    {
        delete((void*) _Ptr);
    }

    /// <summary>
    /// Deletes the file-info block; _Count is not read.
    /// </summary>
    internal static unsafe void FreeFileInfoArray(std.FileInfoAllocator* self, libapdu.CFSDataStore.CFileInfoEx* _Ptr, ulong _Count)
    {
        delete((void*) _Ptr);
    }

    /// <summary>
    /// Same bound, zero-count and failure behaviour as AllocateFileInfoArray, for the CFSDataStore
    /// element layout rather than CFSDataStore_v2.
    /// </summary>
    internal static unsafe libapdu.CFSDataStore.CFileInfoEx* AllocateFileInfoBlock(std.FileInfoAllocatorWrap* self, ulong _Count)
    {
        void* pVoid = null;
        if (_Count != 0)
        {
            if (_Count > 0x666666666666666L || (pVoid = @new(_Count * 40L)) == null)
            {
                juo();
                return null;
            }
        }
        return (libapdu.CFSDataStore.CFileInfoEx*) pVoid;
    }

    /// <summary>
    /// Matches the bound AllocateFileInfoBlock tests.
    /// </summary>
    internal static unsafe ulong GetMaxFileInfoCapacity(std.FileInfoAllocatorWrap* self)
    {
        return 0x666666666666666L;
    }

    /// <summary>
    /// Stores only _Pnode; _Plist is not read.
    /// </summary>
    internal static unsafe std.TreeIteratorBase* InitNodeLink(std.TreeIteratorBase* self, std.TreeNode* _Pnode, std.TreeContainer* _Plist)
    {
        *((long*) self) = (long) _Pnode;
        return self;
    }

    /// <summary>
    /// Slot 16 bytes into the node addressed by the tree's first field.
    /// </summary>
    internal static unsafe std.TreeNode** GetTreeSentinelSlot(std.KeyTree* self)
    {
        return (std.TreeNode**) (*((long*) self) + 0x10L);
    }

    internal static unsafe std.TreeNodeAllocator* EchoNodeAllocator(std.TreeNodeAllocator* self)
    {
        return self;
    }

    /// <summary>
    /// Deletes the node block as one allocation; _Count is not read.
    /// </summary>
    internal static unsafe void FreeNodeAllocation(std.RawNodeAllocator* self, std.TreeNode* _Ptr, ulong _Count)
    {
        delete((void*) _Ptr);
    }

    /// <summary>
    /// Same bounded 40-byte allocation as AllocateFileInfoBlock.
    /// </summary>
    internal static unsafe libapdu.CFSDataStore.CFileInfoEx* AllocateFileInfoStorage(std.FileInfoAllocator* self, ulong _Count)
    {
        void* pVoid = null;
        if (_Count != 0)
        {
            if (_Count > 0x666666666666666L || (pVoid = @new(_Count * 40L)) == null)
            {
                juo();
                return null;
            }
        }
        return (libapdu.CFSDataStore.CFileInfoEx*) pVoid;
    }

    /// <summary>
    /// Same file-info bound, read through the allocator type.
    /// </summary>
    internal static unsafe ulong GetMaxFileInfoStorage(std.FileInfoAllocator* _Al)
    {
        return 0x666666666666666L;
    }

    internal static unsafe std.RawNodeAllocator* EchoRawAllocator(std.RawNodeAllocator* self)
    {
        return self;
    }

    /// <summary>
    /// Same file-info bound as GetMaxFileInfoStorage.
    /// </summary>
    internal static unsafe ulong GetMaxFileInfoAllocation(std.FileInfoAllocator* self)
    {
        return 0x666666666666666L;
    }

    /// <summary>
    /// Allocates _Count tree nodes of 32 bytes each. 0x7ffffffffffffff is 2^59 - 1, and 2^59 × 32
    /// would reach 2^64, so this check keeps the byte size from wrapping. Zero returns null without
    /// calling juo.
    /// </summary>
    internal static unsafe std.TreeNode* AllocateNodeArray(std.TreeNodeAllocator* self, ulong _Count)
    {
        void* pVoid = null;
        if (_Count != 0)
        {
            if (_Count > 0x7ffffffffffffffL || (pVoid = @new(_Count * 0x20L)) == null)
            {
                juo();
                return null;
            }
        }
        return (std.TreeNode*) pVoid;
    }

    /// <summary>
    /// Same bounded 32-byte node allocation as AllocateNodeArray.
    /// </summary>
    internal static unsafe std.TreeNode* AllocateRawNodeArray(std.RawNodeAllocator* self, ulong _Count)
    {
        void* pVoid = null;
        if (_Count != 0)
        {
            if (_Count > 0x7ffffffffffffffL || (pVoid = @new(_Count * 0x20L)) == null)
            {
                juo();
                return null;
            }
        }
        return (std.TreeNode*) pVoid;
    }

    internal static unsafe libapdu.CFSDataStore.CFileInfoEx* EchoFileInfoValue(libapdu.CFSDataStore.CFileInfoEx* _Val)
    {
        return _Val;
    }

    /// <summary>
    /// Reinterprets the wrapper allocator as FileInfoAllocator at the same address and delegates to
    /// ConstructFileInfoWith.
    /// </summary>
    internal static unsafe void ForwardConstructFileInfo(std.FileInfoAllocatorWrap* self, libapdu.CFSDataStore.CFileInfoEx* _Ptr, libapdu.CFSDataStore.CFileInfoEx* _V0)
    {
        ConstructFileInfoWith((std.FileInfoAllocator*) self, _Ptr, _V0);
    }

    /// <summary>
    /// Reinterprets the allocator the same way and delegates to FillFileInfoWith.
    /// </summary>
    internal static unsafe void ForwardFileInfoFill(std.FileInfoAllocatorWrap* self, libapdu.CFSDataStore.CFileInfoEx* _Ptr, libapdu.CFSDataStore.CFileInfoEx* _V0)
    {
        FillFileInfoWith((std.FileInfoAllocator*) self, _Ptr, _V0);
    }

    /// <summary>
    /// Reinterprets the value address as ushort*, as CastToKeyPointer does.
    /// </summary>
    internal static unsafe ushort* CastToCharPointer(std.TreeValue* _Val)
    {
        return (ushort*) _Val;
    }

    internal static unsafe std.TreeNode** EchoNodeSlot(std.TreeNode** _Val)
    {
        return _Val;
    }

    internal static unsafe void ReleaseNodeSlot(std.TreeNodeAllocator* self, std.TreeNode** _Ptr)
    {
    }

    internal static unsafe std.TreeValue* EchoKeyCursor(std.TreeValue* _Val)
    {
        return _Val;
    }

    /// <summary>
    /// Swaps through a temporary; when both pointers address the same byte, the value is left as it
    /// was.
    /// </summary>
    internal static unsafe void SwapSignedBytes(sbyte* _Left, sbyte* _Right)
    {
        sbyte num = *_Left;
        *_Left = *_Right;
        *_Right = num;
    }

    internal static unsafe void ReleaseKeyNode(std.TreeNodeAllocator* self, std.TreeValue* _Ptr)
    {
    }

    /// <summary>
    /// Same bounded 40-byte allocation as AllocateFileInfoArray; the second argument is not read.
    /// </summary>
    internal static unsafe libapdu.CFSDataStore.CFileInfoEx* AllocateFileInfoBuffer(ulong _Count, libapdu.CFSDataStore.CFileInfoEx* unused)
    {
        void* pVoid = null;
        if (_Count != 0)
        {
            if (_Count > 0x666666666666666L || (pVoid = @new(_Count * 40L)) == null)
            {
                juo();
                return null;
            }
        }
        return (libapdu.CFSDataStore.CFileInfoEx*) pVoid;
    }

    /// <summary>
    /// Copies one 8-byte node address from *_V0 into *_Ptr, and a null _Ptr skips the write. The
    /// guard follows the file-info constructors, so an exception during the copy sends _Ptr to
    /// delete.
    /// </summary>
    internal static unsafe void ConstructNodeSlot(std.TreeNodeAllocator* self, std.TreeNode** _Ptr, std.TreeNode** _V0)
    {
        std.TreeNode** pptr = _Ptr;
        bool flag = false;
        try
        {
            if (_Ptr != null)
            {
                *((long*) _Ptr) = *((long*) _V0);
            }
            flag = true;
        }
        finally
        {
            if (!flag)
            {
                delete((void*) pptr, (void*) _Ptr);
            }
        }
    }

    /// <summary>
    /// Same bounded 32-byte node allocation as AllocateNodeArray; the second argument is not read.
    /// </summary>
    internal static unsafe std.TreeNode* AllocateNodeBuffer(ulong _Count, std.TreeNode* unused)
    {
        void* pVoid = null;
        if (_Count != 0)
        {
            if (_Count > 0x7ffffffffffffffL || (pVoid = @new(_Count * 0x20L)) == null)
            {
                juo();
                return null;
            }
        }
        return (std.TreeNode*) pVoid;
    }

    internal static unsafe std.RangeCursor* EchoRangeCursor(std.RangeCursor* _Arg)
    {
        return _Arg;
    }

    internal static unsafe libapdu.CFSDataStore.CFileInfoEx* EchoFileInfoCursor(libapdu.CFSDataStore.CFileInfoEx* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Thin forwarder to ConstructFileInfoWith with the same arguments.
    /// </summary>
    internal static unsafe void ForwardFileInfoConstruct(std.FileInfoAllocator* _Al, libapdu.CFSDataStore.CFileInfoEx* _Ptr, libapdu.CFSDataStore.CFileInfoEx* _V0)
    {
        ConstructFileInfoWith(_Al, _Ptr, _V0);
    }

    internal static unsafe libapdu.CFSDataStore.CFileInfoEx* EchoFileInfoHandle(libapdu.CFSDataStore.CFileInfoEx* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Thin forwarder to FillFileInfoWith with the same arguments.
    /// </summary>
    internal static unsafe void ForwardFileInfoFillAt(std.FileInfoAllocator* _Al, libapdu.CFSDataStore.CFileInfoEx* _Ptr, libapdu.CFSDataStore.CFileInfoEx* _V0)
    {
        FillFileInfoWith(_Al, _Ptr, _V0);
    }

    internal static unsafe std._Nonscalar_ptr_iterator_tag FileInfoIteratorTag2(libapdu.CFSDataStore.CFileInfoEx* first, libapdu.CFSDataStore.CFileInfoEx* second)
    {
        return default(std._Nonscalar_ptr_iterator_tag);
    }

    internal static unsafe void ReleaseNodeSlotRaw(std.RawNodeAllocator* _Al, std.TreeNode** _Ptr)
    {
    }

    /// <summary>
    /// Adds a null argument and a default tag and returns the result of
    /// CopyFileInfoRangeForwardTagged.
    /// </summary>
    internal static unsafe libapdu.CFSDataStore.CFileInfoEx* CopyFileInfoRangeForward(libapdu.CFSDataStore.CFileInfoEx* _First, libapdu.CFSDataStore.CFileInfoEx* _Last, libapdu.CFSDataStore.CFileInfoEx* _Dest, std.FileInfoAllocatorWrap* _Al)
    {
        std._Nonscalar_ptr_iterator_tag tag = default(std._Nonscalar_ptr_iterator_tag);
        return CopyFileInfoRangeForwardTagged(_First, _Last, _Dest, _Al, null, tag);
    }

    internal static unsafe sbyte* EchoSignedBytePointer(sbyte* _Arg)
    {
        return _Arg;
    }

    internal static unsafe void ReleaseKeyRaw(std.RawNodeAllocator* _Al, std.TreeValue* _Ptr)
    {
    }

    internal static unsafe std.TreeNode** EchoNodeSlotPointer(std.TreeNode** _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Same guarded 8-byte link copy as ConstructNodeSlot, taking a raw node allocator.
    /// </summary>
    internal static unsafe void ConstructNodeSlotRaw(std.RawNodeAllocator* _Al, std.TreeNode** _Ptr, std.TreeNode** _V0)
    {
        std.TreeNode** pptr = _Ptr;
        bool flag = false;
        try
        {
            if (_Ptr != null)
            {
                *((long*) _Ptr) = *((long*) _V0);
            }
            flag = true;
        }
        finally
        {
            if (!flag)
            {
                delete((void*) pptr, (void*) _Ptr);
            }
        }
    }

    /// <summary>
    /// Deletes the node; the tree is not read.
    /// </summary>
    internal static unsafe void FreeNewNode(std.KeyTree* self, std.TreeNode* _Newnode)
    {
        delete((void*) _Newnode);
    }

    /// <summary>
    /// Deletes the node; the node base is not read.
    /// </summary>
    internal static unsafe void FreeNodeHandle(std.KeyTreeNodeBase* self, std.TreeNode* _Pnode)
    {
        delete((void*) _Pnode);
    }

    /// <summary>
    /// Zeroes the stored address, so two cleared iterators compare equal under AreIteratorsEqual.
    /// </summary>
    internal static unsafe std.TreeConstIterator* ClearIteratorValue(std.TreeConstIterator* self)
    {
        *((long*) self) = 0L;
        return self;
    }

    /// <summary>
    /// Delegates to ResetTreeIteratorBase on the same address.
    /// </summary>
    internal static unsafe std.TreeConstIterator* ClearIteratorAndHead(std.TreeConstIterator* self)
    {
        ResetTreeIteratorBase((std.TreeIteratorBase*) self);
        return self;
    }

    /// <summary>
    /// Zeroes the stored node address.
    /// </summary>
    internal static unsafe std.TreeIteratorBase* ClearNodeLink(std.TreeIteratorBase* self)
    {
        *((long*) self) = 0L;
        return self;
    }

    internal static unsafe std.TreeValue* EchoKeyHandle(std.TreeValue* _Arg)
    {
        return _Arg;
    }

    internal static unsafe libapdu.CFSDataStore.CFileInfoEx* EchoFileInfoReference(libapdu.CFSDataStore.CFileInfoEx* _Arg)
    {
        return _Arg;
    }

    internal static unsafe void ReleaseNodeSlotHandle(std.RawNodeAllocator* _Al, std.TreeNode** _Ptr)
    {
    }

    internal static unsafe libapdu.CFSDataStore.CFileInfoEx* NullFileInfoHandle(libapdu.CFSDataStore.CFileInfoEx* unused)
    {
        return null;
    }

    internal static unsafe void ReleaseKeyHandle(std.RawNodeAllocator* _Al, std.TreeValue* _Ptr)
    {
    }

    /// <summary>
    /// Same guarded 8-byte link copy as ConstructNodeSlot.
    /// </summary>
    internal static unsafe void ConstructNodeSlotHandle(std.RawNodeAllocator* _Al, std.TreeNode** _Ptr, std.TreeNode** _V0)
    {
        std.TreeNode** pptr = _Ptr;
        bool flag = false;
        try
        {
            if (_Ptr != null)
            {
                *((long*) _Ptr) = *((long*) _V0);
            }
            flag = true;
        }
        finally
        {
            if (!flag)
            {
                delete((void*) pptr, (void*) _Ptr);
            }
        }
    }

    /// <summary>
    /// Matches the 2^59 - 1 bound the node allocators test.
    /// </summary>
    internal static unsafe ulong GetMaxNodeCount(std.KeyTree* self)
    {
        return 0x7ffffffffffffffL;
    }

    /// <summary>
    /// Delegates to ResetTreeIteratorBase, like ClearIteratorAndHead.
    /// </summary>
    internal static unsafe std.TreeIterator* ClearNodeHead(std.TreeIterator* self)
    {
        ResetTreeIteratorBase((std.TreeIteratorBase*) self);
        return self;
    }

    internal static unsafe ulong GetMaxNodeAllocation(std.TreeNodeAllocator* self)
    {
        return 0x7ffffffffffffffL;
    }

    internal static unsafe ulong GetMaxRawAllocation(std.RawNodeAllocator* _Al)
    {
        return 0x7ffffffffffffffL;
    }

    internal static unsafe ulong GetMaxRawCount(std.RawNodeAllocator* self)
    {
        return 0x7ffffffffffffffL;
    }

    /// <summary>
    /// Returns _Node unchanged; the tree and the third argument are not read.
    /// </summary>
    internal static unsafe std.TreeNode* PassThroughNode(std.KeyTree* self, std.TreeNode* _Node, std.TreeValue* unused)
    {
        return _Node;
    }

    /// <summary>
    /// Reinterprets the wrapper as FileInfoAllocator and delegates to CopyFileInfoWith.
    /// </summary>
    internal static unsafe void ForwardFileInfoCopy(std.FileInfoAllocatorWrap* self, libapdu.CFSDataStore.CFileInfoEx* _Ptr, libapdu.CFSDataStore.CFileInfoEx* _V0)
    {
        CopyFileInfoWith((std.FileInfoAllocator*) self, _Ptr, _V0);
    }

    internal static unsafe std.TreeIterator* EchoNodeHandle(std.TreeIterator* _Arg)
    {
        return _Arg;
    }

    internal static unsafe bool* EchoBoolPointer(bool* _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.TreeIterator* EchoNodeReference(std.TreeIterator* _Arg)
    {
        return _Arg;
    }

    internal static unsafe libapdu.CFSDataStore.CFileInfoEx* EchoFileInfoSlot(libapdu.CFSDataStore.CFileInfoEx* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Thin forwarder to CopyFileInfoWith.
    /// </summary>
    internal static unsafe void ForwardFileInfoCopyAt(std.FileInfoAllocator* _Al, libapdu.CFSDataStore.CFileInfoEx* _Ptr, libapdu.CFSDataStore.CFileInfoEx* _V0)
    {
        CopyFileInfoWith(_Al, _Ptr, _V0);
    }

    /// <summary>
    /// Returns the constant 2 for any PIN object; self is not read.
    /// </summary>
    internal static unsafe byte GetPinRetryLimit(libapdu.CRuTokenPin* self)
    {
        return 2;
    }

    internal static unsafe void ResetPinState(libapdu.CRuTokenPin* self)
    {
    }

    /// <summary>
    /// Hands the same address, reinterpreted as CPinCommon, to ClearPinCommonBase.
    /// </summary>
    internal static unsafe void ClearPinCommon(libapdu.CRuTokenPin* self)
    {
        ClearPinCommonBase((libapdu.CPinCommon*) self);
    }

    internal static unsafe void SetPinData(libapdu.CRuTokenPin* self, Item24* data)
    {
    }

    /// <summary>
    /// Accepts whatever isalnum accepts, plus 0x2b '+' and 0x2f '/', the two non-alphanumeric
    /// symbols of the standard Base64 alphabet; '=' gives false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsBase64Character(byte c)
    {
        return ((isalnum(c) != 0) || ((c == 0x2b) || (c == 0x2f)));
    }

    /// <summary>
    /// Appends exactly one copy of _Ch through AppendCharacters with a count of 1.
    /// </summary>
    internal static unsafe ContainerA* AppendCharacter(ContainerA* self, sbyte _Ch)
    {
        return AppendCharacters(self, 1L, _Ch);
    }

    /// <summary>
    /// Copies the buffer's first 8-byte field into result as a cursor position.
    /// </summary>
    internal static unsafe InfoIterator* CopyCursorValue(Buffer136* self, InfoIterator* result)
    {
        *((long*) result) = *((long*) self);
        return result;
    }

    internal static unsafe InfoAllocator* SelectSecondHandle(InfoAllocator* self, InfoAllocator* result)
    {
        return result;
    }

    /// <summary>
    /// Reinterprets the base as a BitWordVector at the same address and tidies it with
    /// TidyBitWordVector.
    /// </summary>
    internal static unsafe void ClearBitVectorHead(std.BitVectorBase* self)
    {
        TidyBitWordVector((std.BitWordVector*) self);
    }

    internal static unsafe std.BitVectorCursor* EchoBitCursor(std.BitVectorCursor* self)
    {
        return self;
    }

    /// <summary>
    /// Returns the word-array address held in the first field.
    /// </summary>
    internal static unsafe uint* ReadBitWords(std.BitWordSource* self)
    {
        return (uint*) *((long*) self);
    }

    internal static unsafe InfoAllocator* ReturnLeftHandle(InfoAllocator* self, AllocatorLn* _Right)
    {
        return self;
    }

    internal static unsafe AllocatorLn* ReturnFirstIterator(AllocatorLn* self, AllocatorLn* _Al)
    {
        return self;
    }

    /// <summary>
    /// Bit count is bounded only by the ulong range here; the word-level limits are in
    /// GetMaxBitVectorSize and GetMaxBitStorage.
    /// </summary>
    internal static unsafe ulong GetMaxBitCount(std.BitVectorStorage* self)
    {
        return ulong.MaxValue;
    }

    internal static unsafe void IgnoreBitVectorRoot(std.BitVectorBase* self)
    {
    }

    internal static unsafe void IgnoreBitVectorHead(std.BitVectorBase* self)
    {
    }

    /// <summary>
    /// Rounds a bit count up to whole 32-bit words: 0 gives 0, 32 gives 63 &gt;&gt; 5 = 1, and 33
    /// gives 64 &gt;&gt; 5 = 2.
    /// </summary>
    internal static ulong ComputeBitWordCount(ulong _Count)
    {
        return (_Count + 0x1fL) >> 5;
    }

    internal static unsafe void ClearBitVectorData(std.BitWordVector* self)
    {
        // Delegates to TidyBitWordVector.
        TidyBitWordVector(self);
    }

    /// <summary>
    /// Starts the cursor at the word array's base address.
    /// </summary>
    internal static unsafe std.BitWordIterator* CopyBitVectorCursor(std.BitWordVector* self, std.BitWordIterator* result)
    {
        *((long*) result) = *((long*) self);
        return result;
    }

    /// <summary>
    /// Word address = base + _Pos × 4; for example _Pos 5 gives base + 20. No range check is made.
    /// </summary>
    internal static unsafe uint* ComputeBitWordAddress(std.BitWordVector* self, ulong _Pos)
    {
        return (uint*) (((long) (_Pos * 4L)) + *((long*) self));
    }

    internal static unsafe std.BitReferenceIterator* AdvanceBitIterator(std.BitReferenceIterator* self, long _Off)
    {
        // Reinterprets the iterator as a bit position at the same address and lets
        // AdvanceBitPosition move it by _Off.
        AdvanceBitPosition((std.BitPosition*) self, _Off);
        return self;
    }

    internal static unsafe AllocatorLn* SelectSecondIterator(AllocatorLn* self, AllocatorLn* result)
    {
        return result;
    }

    internal static unsafe ulong GetMaxBitVectorSize(std.BitWordVector* self)
    {
        // 0x3fffffffffffffff is 2^62 - 1 words; multiplied by 4 bytes the total stays below 2^64.
        return 0x3fffffffffffffffL;
    }

    internal static unsafe void IgnoreBitRange(std.BitWordVector* self, uint* _First, uint* _Last)
    {
    }

    /// <summary>
    /// Stores the word address; _Pvector is not read.
    /// </summary>
    internal static unsafe std.BitWordIterator* BindBitCursor(std.BitWordIterator* self, uint* _Parg, std._Container_base0* _Pvector)
    {
        *((long*) self) = (long) _Parg;
        return self;
    }

    /// <summary>
    /// Moves by _Off 4-byte words, with sign: _Off = -1 steps back 4 bytes.
    /// </summary>
    internal static unsafe std.BitWordIterator* OffsetBitCursor(std.BitWordIterator* self, long _Off)
    {
        *((long*) self) = *((long*) self) + (_Off * 4L);
        return self;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool AreBitCursorsEqual(std.BitIterator* self, std.BitIterator* _Right)
    {
        // Compares only the stored word addresses.
        return (*((long*) self) == *((long*) _Right));
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool AreBitCursorsNotEqual(std.BitIterator* self, std.BitIterator* _Right)
    {
        return !(*((long*) self) == *((long*) _Right));
    }

    internal static unsafe std.BitWordAllocator* ReturnBitRangeTarget(std.BitVectorAllocatorHolder* self, std.BitWordAllocator* result)
    {
        return result;
    }

    internal static unsafe void FreeBitWords(std.BitWordAllocator* self, uint* _Ptr, ulong _Count)
    {
        // Deletes the word block; _Count is not read.
        delete((void*) _Ptr);
    }

    internal static unsafe ulong GetMaxBitStorage(std.BitWordAllocator* self)
    {
        // Same word limit as GetMaxBitVectorSize.
        return 0x3fffffffffffffffL;
    }

    internal static unsafe std.BitIterator* BindBitIterator(std.BitIterator* self, uint* _Parg, std._Container_base0* _Pvector)
    {
        *((long*) self) = (long) _Parg;
        return self;
    }

    internal static unsafe std.BitIterator* OffsetBitIterator(std.BitIterator* self, long _Off)
    {
        *((long*) self) = *((long*) self) + (_Off * 4L);
        return self;
    }

    internal static unsafe void IgnoreBitIteratorCopy(std.BitIterator* self, std.BitIterator* other)
    {
    }
}
