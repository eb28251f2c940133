/*
 * Static helpers let native-layout structures be used from C# by reading and writing their raw
 * fields through pointers. Iterators, holders and owners are treated as records whose first
 * pointer-sized field is the data, so comparing, advancing, swapping or releasing them touches
 * only that field. The allocation helpers share one pattern. A zero count gives null, and a failed
 * @new calls xcy and gives null. Where an element limit exists, a count above it takes the same
 * xcy path. Managed readers and writers reach native memory through GCHandle values stored in a
 * holder, which must go through Store, then any number of Get calls, then exactly one Free. The
 * last part computes capacities for voxel columns and gathers extents across polyline geometry,
 * parts and polylines.
 */
#pragma warning disable 1591

using System;
using System.Runtime.InteropServices;
using System.Security;

internal unsafe partial class Module1
{
    // return _Iter += _Diff;
    internal static unsafe NativeInterop.Record8Bytes23* AdvanceIterator(NativeInterop.Record8Bytes23* iterator, long _Off)
    {
        *(long*)iterator = *(long*)iterator + _Off;
        // The offset is added to the raw 64-bit pointer value, so it counts bytes, not elements.
        // An iterator holding 1000 and advanced by 8 holds 1008. The same iterator pointer is
        // returned so calls can be chained.
        return iterator;
    }

    // return (_Left._Ptr == _Right._Ptr);
    [return: MarshalAsAttribute(UnmanagedType.U1)]
    internal static unsafe bool IteratorsEqual(NativeInterop.Record8Bytes23* _Left, NativeInterop.Record8Bytes23* _Right)
    {
        // Iterators are equal when their first 8 bytes, the element pointer, match.
        return (*(long*)_Left == *(long*)_Right);
    }

    // return (!(_Left._Ptr == _Right._Ptr));
    [return: MarshalAsAttribute(UnmanagedType.U1)]
    internal static unsafe bool IteratorsNotEqual(NativeInterop.Record8Bytes23* _Left, NativeInterop.Record8Bytes23* _Right)
    {
        // This is the same 8-byte comparison as IteratorsEqual, negated, so for any pair of
        // iterators exactly one of the two returns true.
        return (!(*(long*)_Left == *(long*)_Right));
    }

    // allocate
    internal static unsafe byte* AllocateBytes(NativeInterop.ByteAllocator* allocator, ulong _Count)
    {
        // A zero count returns null without allocating. Callers must accept null for an empty
        // request.
        void* block = null;
        if (_Count != 0)
        {
            // The count goes to @new as a byte count with no scaling, since each element here is a
            // single byte.
            block = @new(_Count);
            // A null from @new is reported through xcy, and this path then ends by returning null,
            // so callers must check the result.
            if (block == null)
            {
                xcy();
                return null;
            }
        }
        return (byte*) block;
    }

    /// <summary>
    /// No size cap is reported here. Compare StorageAllocatorMaxSize and the other pointer-element
    /// allocators, which cap at ulong.MaxValue / 8.
    /// </summary>
    internal static unsafe ulong ByteAllocatorMaxSize(NativeInterop.ByteAllocator* allocator)
    {
        return ulong.MaxValue;
    }

    /// <summary>
    /// Does nothing, so any pair of iterators passes, including a reversed pair or iterators from
    /// different blocks.
    /// </summary>
    internal static unsafe void CheckIteratorRange(NativeInterop.Record8Bytes23* first, NativeInterop.Record8Bytes23* last)
    {
        // <empty>
    }

    // allocate
    internal static unsafe byte* AllocateSlotBytes(NativeInterop.ByteSlotAllocator* allocator, ulong _Count)
    {
        // This uses the same zero-count and failure handling as AllocateBytes. The allocator
        // argument is never read.
        void* block = null;
        if (_Count != 0)
        {
            block = @new(_Count);
            if (block == null)
            {
                xcy();
                return null;
            }
        }
        return (byte*) block;
    }

    /// <summary>
    /// Like ByteAllocatorMaxSize, this reports no cap below ulong.MaxValue.
    /// </summary>
    internal static unsafe ulong SlotAllocatorMaxSize(NativeInterop.ByteSlotAllocator* _Al)
    {
        return ulong.MaxValue;
    }

    /// <summary>
    /// The count limit equals the byte limit because each element is one byte.
    /// </summary>
    internal static unsafe ulong SlotAllocatorMaxCount(NativeInterop.ByteSlotAllocator* allocator)
    {
        return ulong.MaxValue;
    }

    // Destroy range
    internal static unsafe void DestroyByteRange(byte* _First, byte* _Last, NativeInterop.ByteAllocator* _Al)
    {
        // <empty>
    }

    // allocate
    internal static unsafe byte* AllocateByteBuffer(ulong _Count, byte* _Hint)
    {
        // _Hint is not read. Placement depends only on @new, and the zero and failure rules match
        // AllocateBytes.
        void* block = null;
        if (_Count != 0)
        {
            block = @new(_Count);
            if (block == null)
            {
                xcy();
                return null;
            }
        }
        return (byte*) block;
    }

    /// <summary>
    /// Returns null whatever pointer is passed in. The argument is never read.
    /// </summary>
    internal static unsafe byte* NullBytePointer(byte* pointer)
    {
        return null;
    }

    /// <summary>
    /// Returns a default tag of the type that the four-argument DestroyByteRange takes. The first
    /// and last pointers are not read.
    /// </summary>
    internal static unsafe NativeInterop._Scalar_ptr_iterator_tag BytePointerCategory(byte* first, byte* last)
    {
        NativeInterop._Scalar_ptr_iterator_tag _default = default(NativeInterop._Scalar_ptr_iterator_tag);
        return _default;
    }

    // Destroy range
    internal static unsafe void DestroyByteRange(byte* _First, byte* _Last, NativeInterop.ByteAllocator* _Al,
        NativeInterop._Scalar_ptr_iterator_tag _Tag)
    {
        // <empty>
    }

    // construct by copying
    internal static unsafe Quaranor.Implementation.vec4uninit* CopyUninitializedVector(Quaranor.Implementation.vec4uninit* vector)
    {
        // Returns its argument unchanged. No bytes are copied and nothing is written.
        return vector;
    }

    // construct
    internal static unsafe Quaranor.Implementation.vec4* ConstructUninitializedVector(Quaranor.Implementation.vec4* vector,
        Quaranor.Implementation.vec4.Uninitialized _Marker)
    {
        // Nothing is written, so the vector memory keeps whatever it held, and the same pointer
        // comes back.
        return vector;
    }

    // Normalize
    internal static unsafe Quaranor.Implementation.vec4* NormalizeVector(Quaranor.Implementation.vec4* vector)
    {
        // otd is called on the vector, and the square root of its result goes to pyt along with
        // the same vector. A zero from otd gives 0 to pyt, and a negative value gives NaN. The
        // vector pointer is returned for chaining.
        pyt(vector, global::System.Math.Sqrt(otd(vector)));
        return vector;
    }

    // return min of two
    internal static unsafe uint* MinUInt(uint* _Left, uint* _Right)
    {
        // Ties return _Left. The pointer is returned, not the value, so callers may write through
        // it.
        return (*_Right >= *_Left ? _Left : _Right);
    }

    // Compare NTCS elements
    [return: MarshalAsAttribute(UnmanagedType.U1)]
    internal static unsafe bool SBytePointersEqual(sbyte* _Left, sbyte* _Right)
    {
        // Only the one character each pointer points at is compared. Nothing past it is read, and
        // no terminator is checked.
        return ((*_Left) == (*_Right));
    }

    internal static unsafe sbyte MetaToChar(int* _Meta)
    {
        // The cast keeps the low 8 bits. 65 gives 65, 200 gives -56, and Eof's -1 gives -1.
        return (sbyte)*_Meta;
    }

    /// <summary>
    /// Going through byte makes characters at 0x80 and above come out as 128..255. No character can
    /// then equal Eof's -1.
    /// </summary>
    internal static unsafe int CharToMeta(sbyte* _Ch)
    {
        // For example, -56 becomes byte 200 and then int 200, which undoes MetaToChar for a value
        // of 200.
        return (int)((byte)*_Ch);
    }

    // Compare int values
    [return: MarshalAsAttribute(UnmanagedType.U1)]
    internal static unsafe bool IntsEqual(int* _Left, int* _Right)
    {
        // The values are compared, not the pointers, so two different addresses holding the same
        // int are equal.
        return ((*_Left) == (*_Right));
    }

    /// <summary>
    /// Maps the end-of-file value -1 to 0 and passes every other value through unchanged.
    /// </summary>
    internal static unsafe int NotEof(int* _Meta)
    {
        int _Ch = *_Meta;
        // For example, 65 stays 65 and -1 becomes 0, so the result can never equal Eof.
        return ((((_Ch == -1)) ? (0) : _Ch));
    }

    internal static int Eof()
    {
        // This is the -1 that NotEof checks for, and a value CharToMeta can never produce.
        return -1;
    }

    /// <summary>
    /// GCHandle.Alloc makes a normal handle that keeps the writer alive until FreeWriterHandle
    /// runs. Storing the raw handle lets native code hold a managed object.
    /// </summary>
    internal static unsafe OpaqueRecord8I* StoreWriterHandle(OpaqueRecord8I* holder, Quaranor.ISerializableWriter t)
    {
        // The handle's pointer form is written into the holder's first field, and any earlier
        // content is overwritten without being freed. Each Store must therefore be paired with one
        // FreeWriterHandle before the holder is reused.
        IntPtr handle = (IntPtr) GCHandle.Alloc(t);
        *(void**)holder = handle.ToPointer();
        return holder;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeWriterHandle(OpaqueRecord8I* holder)
    {
        // Each stored handle must be freed exactly once. The holder is nulled afterwards, and a
        // later Get on it throws InvalidOperationException from the zero-handle conversion.
        IntPtr _iptr = new IntPtr(*(void**)holder);
        GCHandle _handle;
        _handle = (GCHandle)_iptr;
        // Once the handle is freed, the writer can be collected as soon as nothing else references
        // it.
        _handle.Free();
        *(void**)holder = null;
    }

    [System.Security.SecuritySafeCriticalAttribute]
    internal static unsafe Quaranor.ISerializableWriter GetWriter(OpaqueRecord8I* holder)
    {
        // Reads the live target. The holder must still contain a handle from StoreWriterHandle.
        IntPtr _iptr = new IntPtr(*(void**)holder);
        GCHandle _handle;
        _handle = (GCHandle)_iptr;
        // The cast throws InvalidCastException if the handle holds some other object. If a null
        // writer was stored, it yields null.
        return (Quaranor.ISerializableWriter) _handle.Target;
    }

    /// <summary>
    /// Keeps the reader alive until FreeReaderHandle frees the handle, mirroring the writer path.
    /// </summary>
    internal static unsafe OpaqueRecord8H* StoreReaderHandle(OpaqueRecord8H* holder, Quaranor.ISerializableReader t)
    {
        // The holder uses the same layout as the writer holder, with the handle's pointer form in
        // its first pointer-sized field.
        IntPtr handle = (IntPtr) GCHandle.Alloc(t);
        *(void**)holder = handle.ToPointer();
        return holder;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeReaderHandle(OpaqueRecord8H* holder)
    {
        // Free once only. The holder is cleared so a stale pointer is not reused as a handle.
        IntPtr _iptr = new IntPtr(*(void**)holder);
        GCHandle _handle;
        _handle = (GCHandle)_iptr;
        // After Free, the handle value must not be converted back. Clearing the holder on the next
        // line makes any later conversion fail instead.
        _handle.Free();
        *(void**)holder = null;
    }

    [System.Security.SecuritySafeCriticalAttribute]
    internal static unsafe Quaranor.ISerializableReader GetReader(OpaqueRecord8H* holder)
    {
        // Converting the stored pointer back throws InvalidOperationException once
        // FreeReaderHandle has nulled the holder.
        IntPtr _iptr = new IntPtr(*(void**)holder);
        GCHandle _handle;
        _handle = (GCHandle)_iptr;
        return (Quaranor.ISerializableReader) _handle.Target;
    }

    // convert/copy
    internal static unsafe NativeInterop.FwAlloc* ConvertNodeAllocator(NativeInterop.NativeNodeAllocator* allocator, NativeInterop.FwAlloc* other)
    {
        // Returns other unchanged. The source allocator is not read.
        return other;
    }

    [System.Security.SecuritySafeCriticalAttribute]
    internal static unsafe Quaranor.ISerializableWriter GetWriterTarget(OpaqueRecord8I* holder)
    {
        // This is the same as GetWriter: both resolve the same stored handle, so either may be
        // used until FreeWriterHandle runs.
        IntPtr _iptr = new IntPtr(*(void**)holder);
        GCHandle _handle;
        _handle = (GCHandle)_iptr;
        return (Quaranor.ISerializableWriter) _handle.Target;
    }

    [System.Security.SecuritySafeCriticalAttribute]
    internal static unsafe Quaranor.ISerializableReader GetReaderTarget(OpaqueRecord8H* holder)
    {
        // This is the same as GetReader and follows the same lifetime rule tied to
        // FreeReaderHandle.
        IntPtr _iptr = new IntPtr(*(void**)holder);
        GCHandle _handle;
        _handle = (GCHandle)_iptr;
        return (Quaranor.ISerializableReader) _handle.Target;
    }

    // convert mode
    internal static unsafe int ConvertOpenMode(NativeInterop.NativeBitFlags* flags, int _Mode)
    {
        int _Result = 0;
        // When bit 0 of _Mode is clear, the result starts at 4. When it is set, the result starts
        // at 0.
        _Result = ((((_Mode & 1) != 0))
            ? _Result
            : 4);
        // When bit 1 is clear, 2 is added, so a _Mode of 0 ends as 4 | 2 = 6, and a _Mode of 3
        // ends as 0.
        if ((_Mode & 2) == 0)
        {
            _Result |= 2;
        }
        // Bit 3 passes through unchanged as 8.
        if ((_Mode & 8) != 0)
        {
            _Result |= 8;
        }
        // Bit 2 moves to 16. For example, _Mode 4 gives 4 | 2 | 16 = 22, and _Mode 9 gives 0 | 2 |
        // 8 = 10.
        if ((_Mode & 4) != 0)
        {
            _Result |= 16;
        }
        // Bits of _Mode above bit 3 are ignored, and flags is never read.
        return _Result;
    }

    internal static unsafe void DestroyCountedBase(boost.counted_base* counted)
    {
        // <empty>
    }

    // return *this = other
    internal static unsafe boost.detail.shared_count* AssignSharedCount(boost.detail.shared_count* _This,
        boost.detail.shared_count* r)
    {
        // Only the first pointer-sized field of each count is read and written.
        boost.counted_base* @private = *(boost.counted_base**)r;

        // The incoming pointer goes through oid before the old one goes through oie. When both
        // counts hold the same pointer, oid therefore still runs on it first.
        oid(@private);

        oie(*(boost.counted_base**)_This);
        *(boost.counted_base**)_This = @private;
        // The stored pointer changes only after both calls have run, and _This is returned for
        // chaining.
        return _This;
    }

    internal static unsafe Utilities.AttributeStorageBase* AsAttributeStorageBase(Utilities.AttributeStorage* _This)
    {
        // A plain pointer cast: the base view starts at the same address as the storage.
        return (Utilities.AttributeStorageBase*) _This;
    }

    internal static unsafe NativeInterop.AttributeListBase* AsAttributeListBase(AttributesListImpl* _This)
    {
        // A plain pointer cast. The list base is read at the list's own address.
        return (NativeInterop.AttributeListBase*) _This;
    }

    internal static int ConstantOne()
    {
        return 1;
    }

    /// <summary>
    /// Pads the voxel count by 20% when asked, stores the result as a 16-bit column capacity, and
    /// passes it on. For example, 1000 voxels padded gives 1200, unpadded gives 1000.
    /// </summary>
    internal static unsafe uint ReserveColumnCapacity(Quaranor.ModelData.MemoryManager* _This, ulong voxelCount, ushort* columnCapacity,
        [MarshalAsAttribute(UnmanagedType.U1)] bool shouldPadColumns)
    {
        ulong capacity;
        if (shouldPadColumns)
        {
            // A voxelCount of 0 gives 0 with or without padding.
            capacity = voxelCount * 6 / 5;
        }
        else
        {
            capacity = voxelCount;
        }
        *columnCapacity = (ushort) capacity;
        // The truncated value is written through columnCapacity before qes sees it, so qes reads
        // the same 16-bit number the caller holds. Above 65535 only the low 16 bits remain, so
        // 70000 becomes 4464.
        return qes(_This, columnCapacity);
    }

    internal static unsafe void ResizeAttributeData(Utilities.AttributeStorage* attribute, ulong dataCount)
    {
        // dataCount goes straight to sto, with no check or scaling here.
        sto(attribute, dataCount);
    }

    /// <summary>
    /// Same sizing as ReserveColumnCapacity without reserving anything: 1000 padded gives 1200. The
    /// result also wraps above 65535.
    /// </summary>
    internal static ushort ColumnCapacityFor(ulong voxelCount,
        [MarshalAsAttribute(UnmanagedType.U1)] bool shouldPadColumns)
    {
        ulong capacity;
        if (shouldPadColumns)
        {
            // Multiplying before dividing keeps the fraction. 7 * 6 / 5 = 8, where 7 / 5 * 6 would
            // give 6.
            capacity = voxelCount * 6 / 5;
        }
        else
        {
            capacity = voxelCount;
        }
        // For example, 60000 padded is 72000, which comes out as 6464 after the 16-bit cast.
        return (ushort) capacity;
    }

    /// <summary>
    /// Grows by half the old count, but never below oldCount + increment. A count of 1 jumps to 2,
    /// because 1 &gt;&gt; 1 adds nothing.
    /// </summary>
    internal static ulong GrowCapacity(ulong oldCount, ulong increment)
    {
        ulong _Newoff = 0;
        ulong grown;
        if (oldCount == (ulong) 1)
        {
            grown = 2;
        }
        else
        {
            // For example, 10 becomes 15.
            grown = (oldCount >> 1) + oldCount;
        }
        // With oldCount 0 and increment 0, grown is 0, which meets the needed 0, so 0 is returned.
        _Newoff = oldCount + increment;
        // With old 10 and increment 2, the needed size 12 fits in 15, so 15 is returned.
        if (grown >= _Newoff)
        {
            return grown;
        }
        long required;
        // _Newoff reaches this test as 1 only for oldCount 0 with increment 1. grown is then 0, so
        // this branch gives 2. The case of oldCount 1 with increment 0 already returned 2 above.
        if (_Newoff == (ulong) 1)
        {
            required = 2;
        }
        else
        {
            // With old 10 and increment 10, the needed size 20 exceeds 15, so 20 plus half of 20
            // gives 30.
            required = (long)(_Newoff >> 1) + (long)_Newoff;
        }
        return (ulong) required;
    }

    /// <summary>
    /// Plain 1.5x step: 10 gives 15, 4 gives 6, and 1 gives 2 so the count always increases. A
    /// count of 0 stays 0.
    /// </summary>
    internal static ulong NextCapacity(ulong oldCount)
    {
        long grown;
        if (oldCount == (ulong) 1)
        {
            grown = 2;
        }
        else
        {
            // Halving rounds down, so 2 gives 3 and 3 gives 4.
            grown = (long)(oldCount >> 1) + (long)oldCount;
        }
        return (ulong) grown;
    }

    internal static unsafe uint InvalidColumnCapacity(Quaranor.ModelData.MemoryManager* _This, ushort* columnCapacity)
    {
        // Returns uint.MaxValue without touching the manager or columnCapacity.
        return uint.MaxValue;
    }

    // convert
    internal static unsafe int* AsIntPointer(Utilities.AttributeCursor* cursor)
    {
        // The cursor's address is reinterpreted, so its first 4 bytes are read as the int.
        return (int*) cursor;
    }

    internal static unsafe uint* UIntElementAt(NativeInterop.NativeBlock22* _This, ulong _Pos)
    {
        // The block's first field is the element array, and _Pos counts 4-byte elements, so
        // position 3 is 12 bytes in. No range check is done, so _Pos must be inside the array.
        return *(uint**)_This + _Pos;
    }

    internal static unsafe ushort* UShortElementAt(NativeInterop.NativeBlock23* _This, ulong _Pos)
    {
        // Elements are 2 bytes here, so position 3 is 6 bytes past the start, again with no range
        // check.
        return *(ushort**)_This + _Pos;
    }

    internal static unsafe boost.NativeRefTarget* GetRefTarget(NativeInterop.Record8Bytes16* _This)
    {
        // The record's first field is returned as the target. The record itself is not changed.
        return *(boost.NativeRefTarget**)_This;
    }

    /// <summary>
    /// One step is 16 bytes, matching the slot stride used by AttributeSlotAt and SharedSlotAt.
    /// </summary>
    internal static unsafe NativeInterop.Record8Bytes16* AdvanceSlotIterator(NativeInterop.Record8Bytes16* _This)
    {
        *(long*)_This = *(long*)_This + 16;
        return _This;
    }

    [return: MarshalAsAttribute(UnmanagedType.U1)]
    internal static unsafe bool SlotIteratorsNotEqual(NativeInterop.Record8Bytes16* _This, NativeInterop.Record8Bytes16* _Right)
    {
        // Equality is by position only. Because AdvanceSlotIterator steps 16 bytes, a loop ends
        // only if the end position lies a multiple of 16 bytes from the start.
        return (!(*(long*)_This == *(long*)_Right));
    }

    // get pointer to preallocated node
    internal static unsafe NativeInterop.NativeValueRef* GetPreallocatedNode(NativeInterop.NativeListHead* _This)
    {
        // The preallocated node sits 32 bytes past the pointer held in the list head.
        return (NativeInterop.NativeValueRef*)(*(byte**)_This + 32);
    }

    internal static unsafe void ReleaseStorageVector(NativeInterop.NativeBlock11* _This)
    {
        // All release work is left to qfw. Nothing else in the block is changed here.
        qfw(_This);
    }

    // index element
    internal static unsafe Utilities.AttributeStorage** StorageElementAt(NativeInterop.NativeBlock11* _This, ulong _Pos)
    {
        // Elements are storage pointers, which the allocators here size at 8 bytes, so position 2
        // is 16 bytes into the array.
        return *(Utilities.AttributeStorage***)_This + _Pos;
    }

    internal static unsafe void FreeOwner(NativeInterop.NativeOwner* _This)
    {
        // Frees the block whose address sits in the first field. The field keeps its old value, so
        // this must run only once per owned block.
        delete(*(void**)_This);
    }

    internal static unsafe void FreeBuffer(NativeInterop.NativeBuffer* _This)
    {
        // The same single-free rule as FreeOwner applies to the buffer's first field.
        delete(*(void**)_This);
    }

    /// <summary>
    /// Head node layout: left link at offset 0, parent at 8, right at 16.
    /// </summary>
    internal static unsafe NativeInterop.NativeTreeNode** HeadLeftLink(NativeInterop.NativeTreeHead* _This)
    {
        // The left link sits at offset 0, so its address is the head node pointer itself.
        return (NativeInterop.NativeTreeNode**)*(byte**)_This;
    }

    internal static unsafe NativeInterop.NativeTreeNode** HeadRightLink(NativeInterop.NativeTreeHead* _This)
    {
        // Offset 16 holds the right link, as laid out for the head node.
        return (NativeInterop.NativeTreeNode**)(*(byte**)_This + 16);
    }

    internal static unsafe NativeInterop.NativeTreeNode** HeadParentLink(NativeInterop.NativeTreeHead* _This)
    {
        // Offset 8 holds the parent link, between the left and right links.
        return (NativeInterop.NativeTreeNode**)(*(byte**)_This + 8);
    }

    internal static unsafe NativeInterop.NativeTreeIterator* TreeIteratorSelf(NativeInterop.NativeTreeIterator* _This)
    {
        return _This;
    }

    internal static unsafe void FreeTreeAllocator(NativeInterop.NativeTreeAllocator* _This)
    {
        // Frees the block at the allocator's first field, the same way FreeOwner does.
        delete(*(void**)_This);
    }

    [return: MarshalAsAttribute(UnmanagedType.U1)]
    internal static unsafe bool SlotIteratorsEqual(NativeInterop.Record8Bytes16* _This, NativeInterop.Record8Bytes16* _Right)
    {
        return (*(long*)_This == *(long*)_Right);
    }

    // get pointer to preallocated node
    internal static unsafe NativeInterop.NativeValueRef* GetPreallocatedNodeConst(NativeInterop.NativeListHead* _This)
    {
        // Uses the same 32-byte offset as GetPreallocatedNode. Both must change together if the
        // node layout moves.
        return (NativeInterop.NativeValueRef*)(*(byte**)_This + 32);
    }

    internal static unsafe void DestroyStorageRange(NativeInterop.NativeBlock11* _This, Utilities.AttributeStorage** _First,
        Utilities.AttributeStorage** _Last)
    {
        // <empty>
    }

    internal static unsafe NativeInterop.AttributeStorageNodeAllocator* NodeAllocatorSelf(NativeInterop.AttributeStorageNodeAllocator* _This)
    {
        return _This;
    }

    internal static unsafe NativeInterop.AttributeStorageAllocatorBase* ConvertStorageAllocator(NativeInterop.Record24Bytes02* _This,
        NativeInterop.AttributeStorageAllocatorBase* other)
    {
        return other;
    }

    internal static unsafe NativeInterop.NativeValueRef* ValueRefIdentity(NativeInterop.NativeValueRef* _Val)
    {
        return _Val;
    }

    internal static unsafe NativeInterop.NativeTreeNodeRef* TreeBegin(NativeInterop.NativeTreeHead* _This, NativeInterop.NativeTreeNodeRef* result)
    {
        *(void**)result = **(void***)_This;
        // Reads the head node's left link, its first field, and writes it into result, so the
        // begin position is the node that link points to.
        return result;
    }

    internal static unsafe void FreeTreeNode(NativeInterop.NativeTreeAllocator* _This, NativeInterop.NativeTreeNode* _Pnode)
    {
        // Frees one node with delete. No links are changed here.
        delete(_Pnode);
    }

    internal static unsafe NativeInterop.TreeNodeAllocator* ConvertTreeAllocator(NativeInterop.NativeTreeAllocator* _This,
        NativeInterop.TreeNodeAllocator* other)
    {
        return other;
    }

    internal static unsafe void DeallocateTreeNodes(NativeInterop.TreeNodeAllocator* _This, NativeInterop.NativeTreeNode* _Ptr, ulong _Count)
    {
        // _Count is not read. The block is freed with delete whatever count was used to allocate
        // it.
        delete(_Ptr);
    }

    internal static unsafe NativeInterop.NativeTreeNode** NodeLinks(NativeInterop.NativeTreeNode* _Pnode)
    {
        // A node's link fields start at its first byte, so the node address serves as its link
        // array.
        return (NativeInterop.NativeTreeNode**) _Pnode;
    }

    internal static unsafe void CheckSlotIterators(NativeInterop.Record8Bytes16* _This, NativeInterop.Record8Bytes16* other)
    {
        // <empty>
    }

    // return capacity limit
    internal static unsafe ulong StorageVectorMaxSize(NativeInterop.NativeBlock11* _This)
    {
        // Matches the element limit checked in AllocateStorage, ulong.MaxValue / 8.
        return 2305843009213693951;
    }

    internal static unsafe void DestroyStorageVectorRange(NativeInterop.NativeBlock11* _This, Utilities.AttributeStorage** _First,
        Utilities.AttributeStorage** _Last)
    {
        // <empty>
    }

    internal static unsafe NativeInterop.AttributeStorageAllocatorBase* StorageAllocatorSelf(NativeInterop.AttributeStorageAllocatorBase* _This)
    {
        return _This;
    }

    internal static unsafe void DeallocateStorage(NativeInterop.AttributeStorageAllocatorBase* _This, Utilities.AttributeStorage** _Ptr, ulong _Count)
    {
        // As in DeallocateTreeNodes, the count is ignored and the whole block goes to delete.
        delete(_Ptr);
    }

    internal static unsafe NativeInterop.TreeNodeAllocator* TreeNodeAllocatorSelf(NativeInterop.TreeNodeAllocator* _This)
    {
        return _This;
    }

    internal static unsafe void DeallocateTreeNodeRefs(NativeInterop.TreeNodeRefAllocator* _This, NativeInterop.NativeTreeNode* _Ptr, ulong _Count)
    {
        // The count is ignored, and the node block is freed with delete.
        delete(_Ptr);
    }

    internal static unsafe void DeallocateStorageNodes(NativeInterop.AttributeStorageNodeAllocator* _This, Utilities.AttributeStorage** _Ptr, ulong _Count)
    {
        // The count is ignored, and the pointer array is freed with delete.
        delete(_Ptr);
    }

    // allocate
    internal static unsafe Utilities.AttributeStorage** AllocateStorage(NativeInterop.AttributeStorageAllocatorBase* _This, ulong _Count)
    {
        void* block = null;
        if (_Count != 0)
        {
            // 2305843009213693951 is ulong.MaxValue / 8, so _Count * 8 below cannot overflow.
            if (_Count > 2305843009213693951)
            {
                xcy();
                return null;
            }
            // Each element is an 8-byte storage pointer, so 3 elements ask @new for 24 bytes.
            block = @new(_Count * 8);
            if (block == null)
            {
                xcy();
                return null;
            }
        }
        return (Utilities.AttributeStorage**) block;
    }

    internal static unsafe ulong StorageAllocatorMaxSize(NativeInterop.AttributeStorageAllocatorBase* _This)
    {
        return 2305843009213693951;
    }

    internal static unsafe NativeInterop.NativeTreeNodeRef* InitTreeNodeRef(NativeInterop.NativeTreeNodeRef* _This, NativeInterop.NativeTreeNode* _Pnode,
        NativeInterop.NativeTreeList* _Plist)
    {
        *(NativeInterop.NativeTreeNode**)_This = _Pnode;
        // _Plist is not read. Only the node pointer is stored, at offset 0.
        return _This;
    }

    [return: MarshalAsAttribute(UnmanagedType.U1)]
    internal static unsafe bool TreeIteratorsEqual(NativeInterop.NativeTreeIteratorBase* _This, NativeInterop.NativeTreeIteratorBase* _Right)
    {
        // Tree iterators compare by node pointer only.
        return (*(long*)_This == *(long*)_Right);
    }

    [return: MarshalAsAttribute(UnmanagedType.U1)]
    internal static unsafe bool TreeIteratorsNotEqual(NativeInterop.NativeTreeIteratorBase* _This, NativeInterop.NativeTreeIteratorBase* _Right)
    {
        return (!(*(long*)_This == *(long*)_Right));
    }

    internal static unsafe NativeInterop.TreeNodeRefAllocator* TreeNodeRefAllocatorSelf(NativeInterop.TreeNodeRefAllocator* _This)
    {
        return _This;
    }

    // allocate
    internal static unsafe Utilities.AttributeStorage** AllocateStorageNodes(NativeInterop.AttributeStorageNodeAllocator* _This, ulong _Count)
    {
        void* block = null;
        if (_Count != 0)
        {
            // Uses the same limit and failure path as AllocateStorage.
            if (_Count > 2305843009213693951)
            {
                xcy();
                return null;
            }
            block = @new(_Count * 8);
            if (block == null)
            {
                xcy();
                return null;
            }
        }
        return (Utilities.AttributeStorage**) block;
    }

    internal static unsafe ulong StorageNodeAllocatorMaxSize(NativeInterop.AttributeStorageNodeAllocator* _Al)
    {
        return 2305843009213693951;
    }

    internal static unsafe NativeInterop.NativeTreeIteratorBase* InitTreeIterator(NativeInterop.NativeTreeIteratorBase* _This,
        NativeInterop.NativeTreeNode* _Pnode, NativeInterop.NativeTreeList* _Plist)
    {
        *(NativeInterop.NativeTreeNode**)_This = _Pnode;
        // As in InitTreeNodeRef, only the node is stored and _Plist is ignored.
        return _This;
    }

    internal static unsafe NativeInterop.NativeTreeIteratorBase* IncrementTreeIterator(NativeInterop.NativeTreeIteratorBase* _This)
    {
        // The iterator is passed as a tree link. InitTreeIterator and InitTreeLink both put the
        // node pointer at offset 0, so both views read the same field. Stepping itself is done by
        // qhy.
        qhy((NativeInterop.NativeTreeLink*) _This);
        return _This;
    }

    internal static unsafe NativeInterop.NativeTreeNode* GetTreeLinkNode(NativeInterop.NativeTreeLink* _This)
    {
        // Reads the node pointer that InitTreeLink stored at offset 0.
        return *(NativeInterop.NativeTreeNode**)_This;
    }

    internal static unsafe ulong StorageNodeAllocatorMaxCount(NativeInterop.AttributeStorageNodeAllocator* _This)
    {
        return 2305843009213693951;
    }

    internal static unsafe NativeInterop.NativeTreeLink* InitTreeLink(NativeInterop.NativeTreeLink* _This, NativeInterop.NativeTreeNode* _Pnode,
        NativeInterop.NativeTreeList* _Plist)
    {
        *(NativeInterop.NativeTreeNode**)_This = _Pnode;
        return _This;
    }

    // allocate
    internal static unsafe NativeInterop.NativeTreeNode* AllocateTreeNodes(NativeInterop.TreeNodeAllocator* _This, ulong _Count)
    {
        void* block = null;
        if (_Count != 0)
        {
            // 461168601842738790 is ulong.MaxValue / 40, so _Count * 40 below cannot overflow for
            // these 40-byte nodes.
            if (_Count > 461168601842738790)
            {
                xcy();
                return null;
            }
            // For example, 3 nodes ask @new for 120 bytes.
            block = @new(_Count * 40);
            if (block == null)
            {
                xcy();
                return null;
            }
        }
        return (NativeInterop.NativeTreeNode*) block;
    }

    // allocate
    internal static unsafe NativeInterop.NativeTreeNode* AllocateTreeNodeRefs(NativeInterop.TreeNodeRefAllocator* _This, ulong _Count)
    {
        void* block = null;
        if (_Count != 0)
        {
            // Uses the same 40-byte node limit and failure path as AllocateTreeNodes.
            if (_Count > 461168601842738790)
            {
                xcy();
                return null;
            }
            block = @new(_Count * 40);
            if (block == null)
            {
                xcy();
                return null;
            }
        }
        return (NativeInterop.NativeTreeNode*) block;
    }

    internal static unsafe sbyte* GetAttributeData(Utilities.AttributeStorageBase* _This)
    {
        // The storage's first field is returned as the data pointer. Nothing is copied.
        return *(sbyte**)_This;
    }

    internal static unsafe void ReleaseAttributeStorageVector(Utilities.AttributeStorageVector* _This)
    {
        boost.SharedSlot* @this = *(boost.SharedSlot**)_This;
        if (@this != null)
        {
            // A null slot pointer skips qjk, so releasing an empty vector does nothing. The
            // vector's pointer field is left as it was either way.
            qjk(@this, 3);
        }
    }

    internal static unsafe boost.SharedSlot* AttributeSlotAt(Utilities.AttributeStorageVector* _This, ulong position)
    {
        // Slots are 16 bytes apart. For example, position 3 lands 48 bytes past the base.
        return (boost.SharedSlot*)(*(byte**)_This + position * 16);
    }

    // comparator
    [return: MarshalAsAttribute(UnmanagedType.U1)]
    internal static unsafe bool EdElementEquals(NativeInterop.EdElement* _Left, char* _Right)
    {
        // ooc returns 0 for a match. Any other value, positive or negative, counts as unequal.
        return (ooc(_Left, _Right) == 0);
    }

    internal static unsafe Utilities.AttributeStorage** StoragePointerIdentity(Utilities.AttributeStorage** _Val)
    {
        return _Val;
    }

    internal static unsafe void ConstructStorage(NativeInterop.AttributeStorageAllocatorBase* _This, Utilities.AttributeStorage** _Ptr,
        Utilities.AttributeStorage** _V0)
    {
        // The finally block frees the slot only when the assignment did not complete. A null
        // destination counts as success and writes nothing.
        Utilities.AttributeStorage** _Ptr_Save = _Ptr;
        bool _Success = false;
        try
        {
            if (_Ptr == null)
            {
                _Success = true;
                return;
            }
            *_Ptr = *_V0;
            _Success = true;
        }
        finally
        {
            if (!_Success)
            {
                // If reading *_V0 throws, delete runs on the destination and the exception
                // continues. Both arguments hold the same address, because _Ptr is never
                // reassigned.
                delete(_Ptr_Save, _Ptr);
            }
        }
    }

    internal static unsafe void ConstructStorageNoThrow(NativeInterop.AttributeStorageAllocatorBase* _This, Utilities.AttributeStorage** _Ptr,
        Utilities.AttributeStorage** _V0)
    {
        // Null destination is skipped, with no cleanup path.
        if (_Ptr != null)
        {
            *_Ptr = *_V0;
        }
    }

    internal static unsafe NativeInterop.TreeNodePointer* TreeNodePointerIdentity(NativeInterop.TreeNodePointer* _Val)
    {
        return _Val;
    }

    internal static unsafe void DestroyTreeNodePointer(NativeInterop.TreeNodeAllocator* _This, NativeInterop.TreeNodePointer* _Ptr)
    {
        // <empty>
    }

    internal static unsafe NativeInterop.NativeValueRef* ValueRefPassThrough(NativeInterop.NativeValueRef* _Val)
    {
        return _Val;
    }

    internal static unsafe NativeInterop.NativeTreeNode** TreeNodeLinksIdentity(NativeInterop.NativeTreeNode** _Val)
    {
        return _Val;
    }

    internal static unsafe void DestroyTreeNodeLinks(NativeInterop.TreeNodeAllocator* _This, NativeInterop.NativeTreeNode** _Ptr)
    {
        // <empty>
    }

    // destroy range
    internal static unsafe void DestroyStorageElements(Utilities.AttributeStorage** _First, Utilities.AttributeStorage** _Last,
        NativeInterop.AttributeStorageAllocatorBase* _Al)
    {
        // nothing to destroy when type does not have a destructor
    }

    // allocate
    internal static unsafe Utilities.AttributeStorage** AllocateStorageArray(ulong _Count,
        Utilities.AttributeStorage** _Hint)
    {
        void* block = null;
        if (_Count != 0)
        {
            if (_Count > 2305843009213693951)
            {
                xcy();
                return null;
            }
            block = @new(_Count * 8);
            if (block == null)
            {
                xcy();
                return null;
            }
        }
        return (Utilities.AttributeStorage**) block;
    }

    internal static unsafe void ConstructTreeNodeLink(NativeInterop.TreeNodeAllocator* _This, NativeInterop.NativeTreeNode** _Ptr,
        NativeInterop.NativeTreeNode** _V0)
    {
        // Follows the same try/finally rule as ConstructStorage, applied to a tree node link slot.
        NativeInterop.NativeTreeNode** _Ptr_Save = _Ptr;
        bool _Success = false;
        try
        {
            if (_Ptr == null)
            {
                _Success = true;
                return;
            }
            *_Ptr = *_V0;
            _Success = true;
        }
        finally
        {
            if (!_Success)
            {
                delete(_Ptr_Save, _Ptr);
            }
        }
    }

    // allocate
    internal static unsafe NativeInterop.NativeTreeNode* AllocateTreeNodeArray(ulong _Count, NativeInterop.NativeTreeNode* _Hint)
    {
        void* block = null;
        if (_Count != 0)
        {
            // Uses the same 40-byte limit as AllocateTreeNodes. _Hint is not read.
            if (_Count > 461168601842738790)
            {
                xcy();
                return null;
            }
            block = @new(_Count * 40);
            if (block == null)
            {
                xcy();
                return null;
            }
        }
        return (NativeInterop.NativeTreeNode*) block;
    }

    internal static unsafe sbyte* GetSwappablePointer(boost.NativeSwappable* _This)
    {
        // Returns the stored pointer without changing the holder.
        return *(sbyte**)_This;
    }

    // swap
    internal static unsafe void SwapSwappable(boost.NativeSwappable* _This, boost.NativeSwappable* other)
    {
        // Only the stored pointers are exchanged. Nothing is copied or freed.
        sbyte* @private = *(sbyte**)other;
        *(sbyte**)other = *(sbyte**)_This;
        *(sbyte**)_This = @private;
    }

    /// <summary>
    /// p is stored without touching the previous pointer, so an earlier slot array is not released
    /// by this call.
    /// </summary>
    internal static unsafe boost.SharedSlotHandle* InitSharedSlotHandle(boost.SharedSlotHandle* _This, boost.SharedSlot* p)
    {
        *(boost.SharedSlot**)_This = p;
        return _This;
    }

    internal static unsafe void ReleaseSharedSlotHandle(boost.SharedSlotHandle* _This)
    {
        // Releases the same way as ReleaseAttributeStorageVector: nothing on null, otherwise qjk
        // with 3.
        boost.SharedSlot* @this = *(boost.SharedSlot**)_This;
        if (@this != null)
        {
            qjk(@this, 3);
        }
    }

    internal static unsafe boost.SharedSlot* SharedSlotAt(boost.SharedSlotHandle* _This, long i)
    {
        // i may be negative. -1 lands 16 bytes before the base, and 2 lands 32 bytes after it.
        return (boost.SharedSlot*)(*(byte**)_This + i * 16);
    }

    internal static unsafe boost.SharedSlot* GetSharedSlots(boost.SharedSlotHandle* _This)
    {
        return *(boost.SharedSlot**)_This;
    }

    internal static unsafe void SwapSharedSlotHandles(boost.SharedSlotHandle* _This, boost.SharedSlotHandle* other)
    {
        // Only the stored slot pointers are exchanged, so what each handle refers to moves with
        // them and nothing is released.
        boost.SharedSlot* @private = *(boost.SharedSlot**)other;
        *(boost.SharedSlot**)other = *(boost.SharedSlot**)_This;
        *(boost.SharedSlot**)_This = @private;
    }

    internal static unsafe void SwapUInt64(ulong* _Left, ulong* _Right)
    {
        // The values are exchanged through a temporary. Passing the same pointer twice leaves the
        // value unchanged.
        ulong _Tmp = *_Left;
        *_Left = *_Right;
        *_Right = _Tmp;
    }

    internal static unsafe Utilities.AttributeStorage** StoragePointerPassThrough(Utilities.AttributeStorage** _Arg)
    {
        return _Arg;
    }

    internal static unsafe void ConstructStorageNode(NativeInterop.AttributeStorageNodeAllocator* _Al, Utilities.AttributeStorage** _Ptr,
        Utilities.AttributeStorage** _V0)
    {
        // Follows the same null-destination and finally rule as ConstructStorage.
        Utilities.AttributeStorage** _Ptr_Save = _Ptr;
        bool _Success = false;
        try
        {
            if (_Ptr == null)
            {
                _Success = true;
                return;
            }
            *_Ptr = *_V0;
            _Success = true;
        }
        finally
        {
            if (!_Success)
            {
                delete(_Ptr_Save, _Ptr);
            }
        }
    }

    internal static unsafe Utilities.AttributeStorage** StoragePointerForward(Utilities.AttributeStorage** _Arg)
    {
        return _Arg;
    }

    internal static unsafe void ConstructStorageNodeNoThrow(NativeInterop.AttributeStorageNodeAllocator* _Al, Utilities.AttributeStorage** _Ptr,
        Utilities.AttributeStorage** _V0)
    {
        // A null destination is skipped with no cleanup, as in ConstructStorageNoThrow.
        if (_Ptr != null)
        {
            *_Ptr = *_V0;
        }
    }

    internal static unsafe void DestroyTreeNodePointerRef(NativeInterop.TreeNodeRefAllocator* _Al, NativeInterop.TreeNodePointer* _Ptr)
    {
        // <empty>
    }

    internal static unsafe void DestroyTreeNodeLinksRef(NativeInterop.TreeNodeRefAllocator* _Al, NativeInterop.NativeTreeNode** _Ptr)
    {
        // <empty>
    }

    internal static unsafe NativeInterop._Scalar_ptr_iterator_tag StoragePointerCategory(Utilities.AttributeStorage** first,
        Utilities.AttributeStorage** last)
    {
        // Returns the default tag for the four-argument DestroyStorageElements. The range pointers
        // are not read.
        NativeInterop._Scalar_ptr_iterator_tag _default = default(NativeInterop._Scalar_ptr_iterator_tag);
        return _default;
    }

    // destroy range
    internal static unsafe void DestroyStorageElements(Utilities.AttributeStorage** _First, Utilities.AttributeStorage** _Last,
        NativeInterop.AttributeStorageAllocatorBase* _Al, NativeInterop._Scalar_ptr_iterator_tag _Tag)
    {
        // nothing to destroy when type does not have a destructor
    }

    internal static unsafe NativeInterop.NativeTreeNode** TreeNodeLinksForward(NativeInterop.NativeTreeNode** _Arg)
    {
        return _Arg;
    }

    internal static unsafe void ConstructTreeNodeRefLink(NativeInterop.TreeNodeRefAllocator* _Al, NativeInterop.NativeTreeNode** _Ptr,
        NativeInterop.NativeTreeNode** _V0)
    {
        // Follows the same try/finally rule as ConstructTreeNodeLink, for the reference-allocator
        // path.
        NativeInterop.NativeTreeNode** _Ptr_Save = _Ptr;
        bool _Success = false;
        try
        {
            if (_Ptr == null)
            {
                _Success = true;
                return;
            }
            *_Ptr = *_V0;
            _Success = true;
        }
        finally
        {
            if (!_Success)
            {
                delete(_Ptr_Save, _Ptr);
            }
        }
    }

    internal static unsafe void ReleaseSharedSlots(boost.SharedSlot* x)
    {
        // Checks for null like ReleaseSharedSlotHandle but takes the slot pointer directly.
        if (x != null)
        {
            qjk(x, 3);
        }
    }

    internal static unsafe void AssignStorageNode(NativeInterop.AttributeStorageNodeAllocator* allocator, Utilities.AttributeStorage** _Ptr,
        Utilities.AttributeStorage** _Val)
    {
        // A plain copy of the pointed-to storage pointer, skipped for a null destination.
        if (_Ptr != null)
        {
            *_Ptr = *_Val;
        }
    }

    // destroy
    internal static unsafe void DisposeAttributeStorage(boost.CountedOwner* _This, Utilities.AttributeStorage* x)
    {
        // Goes through DeleteAttributeStorage, so a null x does nothing. _This is not read.
        DeleteAttributeStorage(x);
    }

    // destroy
    internal static unsafe void DisposeMemoryManager(boost.CountedManagerOwner* _This, Quaranor.ModelData.MemoryManager* x)
    {
        // Goes through DeleteMemoryManager, which tests for null. _This is not read.
        DeleteMemoryManager(x);
    }

    internal static unsafe ulong* UInt64Identity(ulong* _Arg)
    {
        return _Arg;
    }

    internal static unsafe void ConstructStorageNodeSafe(NativeInterop.AttributeStorageNodeAllocator* _Al, Utilities.AttributeStorage** _Ptr,
        Utilities.AttributeStorage** _V0)
    {
        // Follows the same finally rule as ConstructStorageNode. Only the copy of *_V0 can leave
        // _Success false.
        Utilities.AttributeStorage** _Ptr_Save = _Ptr;
        bool _Success = false;
        try
        {
            if (_Ptr == null)
            {
                _Success = true;
                return;
            }
            *_Ptr = *_V0;
            _Success = true;
        }
        finally
        {
            if (!_Success)
            {
                delete(_Ptr_Save, _Ptr);
            }
        }
    }

    // destroy range
    internal static unsafe void DestroyTreeNodePointerAlt(NativeInterop.TreeNodeRefAllocator* _Al, NativeInterop.TreeNodePointer* _Ptr)
    {
        // <empty>
    }

    internal static unsafe void DestroyTreeNodeLinksAlt(NativeInterop.TreeNodeRefAllocator* _Al, NativeInterop.NativeTreeNode** _Ptr)
    {
        // <empty>
    }

    internal static unsafe Utilities.AttributeStorage** NullStoragePointer(Utilities.AttributeStorage** pointer)
    {
        // Returns null. The argument is never read.
        return null;
    }

    internal static unsafe void ConstructTreeNodeRefLinkSafe(NativeInterop.TreeNodeRefAllocator* _Al, NativeInterop.NativeTreeNode** _Ptr,
        NativeInterop.NativeTreeNode** _V0)
    {
        // Follows the same try/finally rule as the other tree link constructors.
        NativeInterop.NativeTreeNode** _Ptr_Save = _Ptr;
        bool _Success = false;
        try
        {
            if (_Ptr == null)
            {
                _Success = true;
                return;
            }
            *_Ptr = *_V0;
            _Success = true;
        }
        finally
        {
            if (!_Success)
            {
                delete(_Ptr_Save, _Ptr);
            }
        }
    }

    /// <summary>
    /// A null pointer does nothing. Otherwise cleanup runs before the memory is freed.
    /// </summary>
    internal static unsafe void DeleteAttributeStorage(Utilities.AttributeStorage* x)
    {
        if (x != null)
        {
            // cleanup code
            sti(x);
            // Memory is freed only after sti has run, so sti still sees valid storage.
            delete(x);
        }
    }

    internal static unsafe void DeleteMemoryManager(Quaranor.ModelData.MemoryManager* x)
    {
        if (x != null)
        {
            // dtor_code
            qdc(x);
            // qdc runs before delete for the same reason, and null is skipped entirely.
            delete(x);
        }
    }

    /// <summary>
    /// Bit 0 of flags decides whether the memory is also freed. The same pointer is returned either
    /// way, so the caller must not use it after a free.
    /// </summary>
    internal static unsafe void* DestroyAttributeStorage(Utilities.AttributeStorage* storage, uint flags)
    {
        // There is no null test here, unlike DeleteAttributeStorage, so storage reaches sti
        // exactly as passed.
        sti(storage);
        // For example, flags 1 or 3 free the memory, while 0 or 2 only run sti.
        if ((flags & 1) != 0)
        {
            delete(storage);
        }
        return (void*) storage;
    }

    internal static unsafe void* DestroyMemoryManager(Quaranor.ModelData.MemoryManager* manager, uint flags)
    {
        // The manager follows the same flag rule: qdc always runs, and delete runs only when bit 0
        // is set. The returned pointer is dangling after a free.
        qdc(manager);
        if ((flags & 1) != 0)
        {
            delete(manager);
        }
        return (void*) manager;
    }

    internal static unsafe boost.SharedSlot* SharedSlotIdentity(boost.SharedSlot* _Src)
    {
        return _Src;
    }

    internal static Quaranor.PartDescriptor CreatePartDescriptor(short partId,
        int nVoxels, ref Quaranor.CubeInt3D cube)
    {
        // Builds a descriptor from the id, voxel count and cube. The cube is read through the
        // reference.
        return new Quaranor.PartDescriptor(partId, nVoxels, cube);
    }

    internal static uint EmptyPartId()
    {
        // A fixed uint.MaxValue, independent of any part.
        return uint.MaxValue;
    }

    internal static Quaranor.TransformableVisitor CreateFindHitVisitor(Quaranor.PickedObject pickedObject,
        Quaranor.Point3D screenSpaceLocation, Quaranor.Point3D direction)
    {
        // Returns the concrete FindHitVpcVisitor, typed as the base visitor, built from the pick
        // target and the two points.
        return new Quaranor.FindHitVpcVisitor(pickedObject, screenSpaceLocation, direction);
    }

    internal static int GetCount(Quaranor.Polyline collection)
    {
        // For a polyline the count is its point count. The GetCount overloads for PolylineGeometry
        // and PolylinePart count parts and polylines, giving one call shape at every level.
        return collection.PointCount_get();
    }

    internal static unsafe NativeInterop.Record8Bytes59* InitOwnedBytes(NativeInterop.Record8Bytes59* owner, sbyte* _Ptr)
    {
        *(sbyte**)owner = _Ptr;
        // _Ptr is taken over without freeing whatever the holder held before.
        return owner;
    }

    /// <summary>
    /// Frees the held bytes. Call only while the holder still owns them.
    /// </summary>
    internal static unsafe void FreeOwnedBytes(NativeInterop.Record8Bytes59* owner)
    {
        // The holder keeps the freed address, so a second free or a read through GetOwnedBytes
        // afterwards must not happen.
        delete(*(void**)owner);
    }

    internal static unsafe sbyte* GetOwnedBytes(NativeInterop.Record8Bytes59* owner)
    {
        // Returns the held pointer without giving up ownership.
        return *(sbyte**)owner;
    }

    /// <summary>
    /// Hands ownership to the caller. The holder is nulled, so a later FreeOwnedBytes frees nothing
    /// that was released.
    /// </summary>
    internal static unsafe sbyte* ReleaseOwnedBytes(NativeInterop.Record8Bytes59* owner)
    {
        sbyte* _Tmp = *(sbyte**)owner;
        *(sbyte**)owner = null;
        return _Tmp;
    }

    /// <summary>
    /// Ties and NaN comparisons return _Left, because the comparison is false.
    /// </summary>
    internal static unsafe float* MinFloat(float* _Left, float* _Right)
    {
        return ((*_Right < *_Left)
            ? (_Right)
            : (_Left));
    }

    /// <summary>
    /// Ties and NaN comparisons return _Left, the same as MinFloat.
    /// </summary>
    internal static unsafe float* MaxFloat(float* _Left, float* _Right)
    {
        return ((*_Left < *_Right)
            ? (_Right)
            : (_Left));
    }

    internal static unsafe void ResetRenderLayer(Rallalia.Core.Renderer.RenderLayer* to)
    {
        // <empty>
    }

    /// <summary>
    /// Copies one value. Neither pointer is tested for null, unlike ClearShort.
    /// </summary>
    internal static unsafe void CopyShort(short* to, short* from)
    {
        *to = *from;
    }

    /// <summary>
    /// Copies one byte, with no null test on either side.
    /// </summary>
    internal static unsafe void CopyByte(byte* to, byte* from)
    {
        *to = *from;
    }

    internal static unsafe void ClearShort(short* to)
    {
        // A null target is skipped, so clearing through a missing field does nothing.
        if (to != null)
        {
            *to = 0;
        }
    }

    internal static unsafe void ClearByte(byte* to)
    {
        if (to != null)
        {
            *to = 0;
        }
    }

    internal static unsafe void DestroyShort(short* to)
    {
        // <empty>
    }

    internal static unsafe void DestroyByte(byte* to)
    {
        // <empty>
    }

    internal static int GetCount(Quaranor.PolylineGeometry collection)
    {
        // For geometry the count is the number of parts, which GetExtents and GetScreenExtents
        // index by position.
        return collection.PartCount_get();
    }

    /// <summary>
    /// Part extents include the part offset, unlike the per-polyline extents, which are size only.
    /// </summary>
    internal static Quaranor.Dimensions3D GetExtents(Quaranor.PolylineGeometry collection, int position)
    {
        Quaranor.PolylinePart part = collection.GetPart(position);
        Quaranor.Dimensions3D result;
        Quaranor.PointInt3D offset = part.Offset_get();
        result = part.Size_get();
        // The offset's X, Y and Z are added to the size's width, height and depth.
        return OffsetDimensions(ref result, ref offset);
    }

    internal static Quaranor.Rect2D GetScreenExtents(Quaranor.PolylineGeometry collection, int position)
    {
        // Screen extents come straight from the part, with no offset added, unlike GetExtents.
        return collection.GetPart(position).SSExtents_get();
    }

    /// <summary>
    /// A null or part-less geometry gives 0,0,0. Otherwise every part's far corner is folded in.
    /// </summary>
    internal static Quaranor.Dimensions3D GetTotalExtents(Quaranor.PolylineGeometry collection)
    {
        int i;
        int n;
        Quaranor.Dimensions3D result = new Quaranor.Dimensions3D(0, 0, 0);
        if (collection != null)
        {
            i = 0;
            n = collection.PartCount_get();
            // The guard keeps the do-while from running for a count of 0, and a negative count
            // also skips it.
            if (i < n)
            {
                do
                {
                    Quaranor.Dimensions3D partExtents = GetExtents(collection, i);
                    // Each part's far corner goes into MaxDimensions3D together with the running
                    // result, which starts at 0,0,0.
                    result = MaxDimensions3D(ref result, ref partExtents);
                    i = i + 1;
                } while (i < n);
            }
        }
        return result;
    }

    /// <summary>
    /// A null or part-less geometry gives the zero rectangle at the origin. Otherwise each part's
    /// screen rectangle is merged in.
    /// </summary>
    internal static Quaranor.Rect2D GetTotalScreenExtents(Quaranor.PolylineGeometry collection)
    {
        int i;
        int n;
        Quaranor.Rect2D result;
        Quaranor.Rect2D partExtents;
        Quaranor.ScreenPoint bottomRight = new Quaranor.ScreenPoint(0, 0);
        Quaranor.ScreenPoint topLeft = new Quaranor.ScreenPoint(0, 0);
        Quaranor.Rect2D empty = new Quaranor.Rect2D(topLeft, bottomRight);
        result = empty;
        if (collection != null)
        {
            i = 0;
            n = collection.PartCount_get();
            if (i < n)
            {
                do
                {
                    partExtents = collection.GetPart(i).SSExtents_get();
                    // Union's return value replaces result, so the merged rectangle carries
                    // forward part by part.
                    result = result.Union(partExtents);
                    i = i + 1;
                } while (i < n);
            }
        }
        return result;
    }

    /// <summary>
    /// Adds the offset to the size to give the far corner. For example, size 4,5,6 at offset 1,2,3
    /// gives 5,7,9.
    /// </summary>
    internal static Quaranor.Dimensions3D OffsetDimensions(ref Quaranor.Dimensions3D size,
        ref Quaranor.PointInt3D offset)
    {
        Quaranor.Dimensions3D _result = new Quaranor.Dimensions3D(size.Width_get() + offset.X_get(), size.Height_get() + offset.Y_get(), size.Depth_get() + offset.Z_get());
        return _result;
    }

    internal static int GetCount(Quaranor.PolylinePart collection)
    {
        // For a part the count is its polyline count.
        return collection.PolylineCount_get();
    }

    internal static Quaranor.Dimensions3D GetExtents(Quaranor.PolylinePart collection, int position)
    {
        // position indexes polylines within the part and goes straight to GetPolyline, with no
        // range check here.
        return collection.GetPolyline(position).Size_get();
    }

    internal static Quaranor.Rect2D GetScreenExtents(Quaranor.PolylinePart collection, int position)
    {
        // Returns the polyline's own screen rectangle, with no part offset applied.
        return collection.GetPolyline(position).SSExtents_get();
    }
}
