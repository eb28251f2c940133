/*
 * Supports saving a vspace through native memory and a managed output stream. A managed OStream is
 * pinned by a GCHandle whose 64-bit value is stored in the first 8 bytes of an adapter record.
 * GetAlgStream reads that value back to reach the stream, so a record must be filled by one of the
 * Allocate*Handle methods before any Stream* call, and released once with FreeAlgHandle or
 * ReleaseStreamHandle. Size methods add up the bytes of polyline geometry part by part, element
 * accessors index native vectors by a fixed stride from the base pointer in their first 8 bytes,
 * and the bounded allocators cap each count so that count times element size fits in 64 bits.
 * Typed Write* helpers pass a value's raw bytes and width to uge.
 */
using System;
using System.Runtime.InteropServices;
using NativeInterop;
using Quaranor;
using Quaranor.DataProvider;
using Quaranor.Internal;
using Quaranor.Internal.Util;
using AttributeInfo = Quaranor.Internal.VSpaceSaver.ModelSaveInfo.AttributeInfo;
using PhaseAttributeInfo = Quaranor.Internal.VSpaceSaver.ModelSaveInfo.PhaseAttributeInfo;
using PhaseInfo = Quaranor.Internal.VSpaceSaver.ModelSaveInfo.PhaseInfo;

internal partial class Module1
{
    /// <summary>
    /// Swapping and moving of Element24 both go to the same routine, tle, so ForwardMoveTb behaves
    /// exactly like ForwardSwapTb.
    /// </summary>
    internal static unsafe void ForwardSwapTb(Element24* _Left, Element24* _Right)
    {
        tle(_Left, _Right);
    }

    internal static unsafe void ForwardSwapAttrDescriptor(AttrPerPhaseDescriptor* _Left, AttrPerPhaseDescriptor* _Right)
    {
        uet(_Left, _Right);
    }

    internal static unsafe void ForwardSwapEd(EdElement* _Left, EdElement* _Right)
    {
        uev(_Left, _Right);
    }

    internal static unsafe void ForwardMoveTb(Element24* _Left, Element24* _Right)
    {
        tle(_Left, _Right);
    }

    /// <summary>
    /// Builds a default _Nonscalar_ptr_iterator_tag and passes it to ufd so that the overload
    /// taking that tag is chosen. The copy itself is done by ufd, and its result is returned
    /// unchanged.
    /// </summary>
    internal static unsafe sbyte* CopyNonscalarToDest(Record8Bytes17 _First, Record8Bytes17 _Last, sbyte* _Dest, FyAlloc* _Al)
    {
        _Nonscalar_ptr_iterator_tag tag = default(_Nonscalar_ptr_iterator_tag);
        return ufd(_First, _Last, _Dest, _Al, tag);
    }

    internal static unsafe void NoOpGfAssign(GfRef* target, GfRef* source)
    {
    }

    internal static unsafe AttrPerPhaseDescriptor* IdentityAttrDescriptor(AttrPerPhaseDescriptor* _Arg)
    {
        return _Arg;
    }

    internal static unsafe _Nonscalar_ptr_iterator_tag DefaultIteratorTag(Record8Bytes17* iterator, sbyte** pointer)
    {
        return default(_Nonscalar_ptr_iterator_tag);
    }

    /// <summary>
    /// Exchanges the two pointers stored at _Left and _Right through a temporary. Only the pointers
    /// move; the characters they point to are untouched.
    /// </summary>
    internal static unsafe void SwapCharPtrs(char** _Left, char** _Right)
    {
        char* temp = *_Left;
        *_Left = *_Right;
        *_Right = temp;
    }

    /// <summary>
    /// Adds 1 to the 64-bit value held in the iterator's first 8 bytes and returns the same
    /// iterator, so the call can be chained.
    /// </summary>
    internal static unsafe Record8Bytes17* IncrementCoIter(Record8Bytes17* iterator)
    {
        *(long*)iterator = *(long*)iterator + 1;
        return iterator;
    }

    /// <summary>
    /// Copies one byte from _V0 to _Ptr only when _Ptr is non-null. When _Ptr is null nothing is
    /// read from _V0, and the allocator is never used.
    /// </summary>
    internal static unsafe void AssignIfNotNullFy(FyAlloc* allocator, sbyte* _Ptr, sbyte* _V0)
    {
        if (_Ptr != null)
        {
            *_Ptr = *_V0;
        }
    }

    internal static unsafe void NoOpDestroyFy(FyAlloc* allocator, sbyte* _Ptr)
    {
    }

    internal static unsafe GjRef.BxtyRef* IdentityBxty(GjRef.BxtyRef* _Arg)
    {
        return _Arg;
    }

    internal static unsafe void SwapCharPtrPair(char** _Left, char** _Right)
    {
        char* temp = *_Left;
        *_Left = *_Right;
        *_Right = temp;
    }

    internal static unsafe sbyte* IdentitySbytePtr(sbyte* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Same one-byte conditional copy as AssignIfNotNullFy, for the Fw allocator. A null target is
    /// skipped silently.
    /// </summary>
    internal static unsafe void AssignIfNotNullFw(FwAlloc* _Al, sbyte* _Ptr, sbyte* _V0)
    {
        if (_Ptr != null)
        {
            *_Ptr = *_V0;
        }
    }

    internal static unsafe void NoOpDestroyFw(FwAlloc* _Al, sbyte* _Ptr)
    {
    }

    internal static unsafe char** IdentityCharPtrPtr(char** _Arg)
    {
        return _Arg;
    }

    internal static unsafe void AssignValueIfNotNullFw(FwAlloc* allocator, sbyte* _Ptr, sbyte* _Val)
    {
        if (_Ptr != null)
        {
            *_Ptr = *_Val;
        }
    }

    internal static unsafe void NoOpReleaseFw(FwAlloc* allocator, sbyte* _Ptr)
    {
    }

    /// <summary>
    /// GCHandle.Alloc creates a normal handle, which keeps output reachable until the handle is
    /// freed. The handle's value is written as a long into the adapter's first 8 bytes, where
    /// GetAlgStream expects it. Each call creates a new handle and must be matched by
    /// ReleaseStreamHandle.
    /// </summary>
    internal static unsafe OStreamAdapter* AllocateStreamHandle(OStreamAdapter* adapter, OStream output)
    {
        IntPtr handle = (IntPtr) GCHandle.Alloc(output);
        *(long*)adapter = handle.ToInt64();
        return adapter;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool StreamHasFailed(OStreamAdapter* adapter)
    {
        // The adapter is read through the OpaqueRecord8C view, which works because both layouts
        // keep the handle in their first 8 bytes.
        return GetAlgStream((OpaqueRecord8C*) adapter).HasFailed();
    }

    internal static unsafe void StreamWriteRaw(OStreamAdapter* adapter, sbyte* data, ulong count)
    {
        // count is narrowed to int before WriteRaw, so a write must stay within int range to keep
        // its length.
        GetAlgStream((OpaqueRecord8C*) adapter).WriteRaw((byte*) data, (int) count);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe BstrRef* AssignBstr(BstrRef* target, BstrRef* src)
    {
        *(long*)target = (long) CloneBstr(src);
        return target;
    }

    /// <summary>
    /// SysStringByteLen gives the length of the source in bytes. SysAllocStringByteLen with a null
    /// source allocates that many bytes without filling them, and memmove then copies the source
    /// bytes across. The copy is byte-exact, including any embedded zero bytes.
    /// </summary>
    internal static unsafe char* CloneBstr(BstrRef* bstr)
    {
        char* copy;
        int length = (int) SysStringByteLen(*(long*)bstr);
        copy = SysAllocStringByteLen(0, (uint) length);
        memmove((void*) copy, *(long*)bstr, (ulong) length);
        return copy;
    }

    internal static unsafe NativeBlock14* CastByteStreamToFn(ByteStream* stream)
    {
        return (NativeBlock14*) stream;
    }

    /// <summary>
    /// Every interface id succeeds: the adapter itself is written to result and 0 is returned,
    /// whatever iid holds.
    /// </summary>
    internal static unsafe int ByteStreamAdapterQueryInterface(ByteStreamAdapter* adapter, _GUID* iid, void** result)
    {
        *(long*)result = (long) adapter;
        return 0;
    }

    /// <summary>
    /// Returns the constant 1 and keeps no count, so AddRef and Release have no effect on the
    /// adapter's lifetime.
    /// </summary>
    internal static unsafe uint ByteStreamAdapterAddRef(ByteStreamAdapter* adapter)
    {
        return 1;
    }

    internal static unsafe uint ByteStreamAdapterRelease(ByteStreamAdapter* adapter)
    {
        return 1;
    }

    /// <summary>
    /// Frees the GCHandle that AllocateStreamHandle stored and zeroes the slot, using the same path
    /// as FreeAlgHandle.
    /// </summary>
    internal static unsafe void ReleaseStreamHandle(OStreamAdapter* adapter)
    {
        FreeAlgHandle((OpaqueRecord8C*) adapter);
    }

    internal static unsafe void ReleaseByteStream(ByteStream* stream)
    {
        pci((NativeBlock14*) stream);
    }

    /// <summary>
    /// Size of one polyline is 24 bytes per point, plus 2 per point when it has colour per point,
    /// plus 1 per point when it has style per point. Example: 10 points with colour and no style
    /// give 240 + 20 + 0 = 260.
    /// </summary>
    internal static ulong ComputePolylineSize(PolylinePart part, int j)
    {
        Polyline polyline = part.GetPolyline(j);
        ulong colorBytes;
        ulong pointBytes = (ulong) polyline.PointCount_get() * 24;
        if (polyline.HasColorPerPoint())
        {
            colorBytes = (ulong) polyline.PointCount_get() * 2;
        }
        else
        {
            colorBytes = 0;
        }

        long styleBytes;
        if (polyline.HasStylePerPoint())
        {
            styleBytes = polyline.PointCount_get();
        }
        else
        {
            styleBytes = 0;
        }

        return (ulong) styleBytes + colorBytes + pointBytes;
    }

    /// <summary>
    /// Starts from 17 bytes per polyline in part i and adds each polyline's own size. The do-while
    /// is guarded so that a part with zero polylines returns 0. Example: one polyline of 260 bytes
    /// gives 17 + 260 = 277.
    /// </summary>
    internal static ulong ComputePolylinePartSize(PolylineGeometry polylineGeometry, int i)
    {
        int index;
        ulong size;
        int polylineCount;
        PolylinePart part = polylineGeometry.GetPart(i);
        polylineCount = part.PolylineCount_get();
        size = (ulong) polylineCount * 17;
        index = 0;
        if (0 < polylineCount)
        {
            do
            {
                size = ComputePolylineSize(part, index) + size;
                index = index + 1;
            } while (index < polylineCount);
        }

        return size;
    }

    /// <summary>
    /// Total size is a fixed 7 bytes, plus 14 per part, plus each part's size. Example: one part of
    /// 277 bytes gives 7 + 14 + 277 = 298. With no parts the result is 7.
    /// </summary>
    internal static ulong ComputePolylineGeometrySize(PolylineGeometry polylineGeometry)
    {
        int index;
        ulong size;
        int partCount = polylineGeometry.PartCount_get();
        size = (ulong) partCount * 14 + 7;
        index = 0;
        if (0 < partCount)
        {
            do
            {
                size = ComputePolylinePartSize(polylineGeometry, index) + size;
                index = index + 1;
            } while (index < partCount);
        }

        return size;
    }

    /// <summary>
    /// Returns 1 for every vspace; the argument is not read.
    /// </summary>
    internal static unsafe ulong VSpaceVersion(VSpaceImpl* vspace)
    {
        return 1;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsPhaseValid(ulong attributePhase, ulong lastPhase)
    {
        int result;
        if (attributePhase != lastPhase && attributePhase != lastPhase + 1)
        {
            result = 0;
        }
        else
        {
            result = 1;
        }

        return (byte) result != 0;
    }

    /// <summary>
    /// Returns 2 for every index; attributeIndex is not read.
    /// </summary>
    internal static byte GetAttributeDefaultByte(ushort attributeIndex)
    {
        return 2;
    }

    /// <summary>
    /// Returns 0 for every index; attributeIndex is not read.
    /// </summary>
    internal static ushort GetAttributeDefaultUshort(byte attributeIndex)
    {
        return 0;
    }

    /// <summary>
    /// Treats the stream's first 8 bytes as a base pointer and adds _Pos bytes to it. No bounds
    /// check is made.
    /// </summary>
    internal static unsafe sbyte* GetStreamCurrentPos(NativeBlock14* stream, ulong _Pos)
    {
        return *(sbyte**)stream + (long) _Pos;
    }

    /// <summary>
    /// Same handle layout as AllocateStreamHandle, so GetAlgStream can read a record filled here.
    /// </summary>
    internal static unsafe OpaqueRecord8C* AllocateAlgHandle(OpaqueRecord8C* record, OStream t)
    {
        IntPtr handle = (IntPtr) GCHandle.Alloc(t);
        *(long*)record = handle.ToInt64();
        return record;
    }

    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void FreeAlgHandle(OpaqueRecord8C* record)
    {
        IntPtr pointer = (IntPtr) (*(long*)record);
        GCHandle handle = (GCHandle) pointer;
        handle.Free();
        *(long*)record = 0;
    }

    [System.Security.SecuritySafeCritical]
    internal static unsafe OStream GetAlgStream(OpaqueRecord8C* record)
    {
        IntPtr pointer = (IntPtr) (*(long*)record);
        GCHandle handle = (GCHandle) pointer;
        return (OStream) handle.Target;
    }

    internal static unsafe void ClearBceVector(NativeBlock03* vector)
    {
        uja(vector);
    }

    internal static unsafe PhaseAttributeInfo* GetPhaseAttributeAt(NativeBlock03* vector, ulong _Pos)
    {
        // Element address is the base pointer in the vector's first 8 bytes plus _Pos times the
        // 6-byte stride. Example: _Pos 3 is base + 18. The index is not checked against the
        // vector's size.
        return (PhaseAttributeInfo*) ((long) (_Pos * 6) + *(long*)vector);
    }

    internal static unsafe void ClearBcbVector(NativeBlock02* vector)
    {
        ujh(vector);
    }

    internal static unsafe AttributeInfo* GetAttributeInfoAt(NativeBlock02* vector, ulong _Pos)
    {
        // Stride is 24 bytes per AttributeInfo. Example: _Pos 2 is base + 48.
        return (AttributeInfo*) ((long) (_Pos * 24) + *(long*)vector);
    }

    /// <summary>
    /// Computes the same address as GetAttributeInfoAt.
    /// </summary>
    internal static unsafe AttributeInfo* GetAttributeInfoAtAlt(NativeBlock02* vector, ulong _Pos)
    {
        return (AttributeInfo*) ((long) (_Pos * 24) + *(long*)vector);
    }

    internal static unsafe void ClearBcfVector(NativeBlock04* vector)
    {
        ujo(vector);
    }

    internal static unsafe PhaseInfo* GetPhaseInfoAt(NativeBlock04* vector, ulong _Pos)
    {
        // Stride is 32 bytes per PhaseInfo. Example: _Pos 1 is base + 32.
        return (PhaseInfo*) ((long) (_Pos * 32) + *(long*)vector);
    }

    /// <summary>
    /// Computes the same address as GetPhaseInfoAt.
    /// </summary>
    internal static unsafe PhaseInfo* GetPhaseInfoAtAlt(NativeBlock04* vector, ulong _Pos)
    {
        return (PhaseInfo*) ((long) (_Pos * 32) + *(long*)vector);
    }

    /// <summary>
    /// Same handle layout as AllocateStreamHandle, written into a UtilStreamHandle.
    /// </summary>
    internal static unsafe UtilStreamHandle* AllocateUtilStreamHandle(UtilStreamHandle* streamHandle, OStream stream)
    {
        IntPtr handle = (IntPtr) GCHandle.Alloc(stream);
        *(long*)streamHandle = handle.ToInt64();
        return streamHandle;
    }

    internal static unsafe void ClearBchVector(BchVector* vector)
    {
        ujx(vector);
    }

    internal static unsafe ByteStreamAdapter* GetByteStreamAdapterAt(BchVector* vector, ulong _Pos)
    {
        // Stride of 32 bytes, matching the step used by AdvanceBcyIter and AdvanceBbzIterator.
        return (ByteStreamAdapter*) ((long) (_Pos * 32) + *(long*)vector);
    }

    internal static unsafe void ClearBciVector(BciVector* vector)
    {
        ukd(vector);
    }

    internal static unsafe ByteStreamAdapter** GetByteStreamAdapterPtrAt(BciVector* vector, ulong _Pos)
    {
        // Elements are 8-byte pointers, so the address is base + _Pos × 8.
        return (ByteStreamAdapter**) ((long) (_Pos * 8) + *(long*)vector);
    }

    internal static unsafe VxRef* GetVxAt(NativeBlock18* vector, ulong _Pos)
    {
        // Stride is 40 bytes per element. Example: _Pos 2 is base + 80.
        return (VxRef*) ((long) (_Pos * 40) + *(long*)vector);
    }

    /// <summary>
    /// Does nothing; no per-element work runs for this range.
    /// </summary>
    internal static unsafe void NoOpSwapPhaseAttr(NativeBlock03* vector, PhaseAttributeInfo* first, PhaseAttributeInfo* last)
    {
    }

    internal static unsafe BcjAlloc* IdentityBcj(BcjAlloc* allocator)
    {
        return allocator;
    }

    /// <summary>
    /// Returns the target allocator unchanged; source is not read.
    /// </summary>
    internal static unsafe BclAlloc* IdentityBclFromBck(BckRef* source, BclAlloc* allocator)
    {
        return allocator;
    }

    internal static unsafe void NoOpSwapAttrInfo(NativeBlock02* vector, AttributeInfo* first, AttributeInfo* last)
    {
    }

    internal static unsafe AttributeSlotAllocator* IdentityBco(AttributeSlotAllocator* allocator)
    {
        return allocator;
    }

    internal static unsafe AttributeAllocator* IdentityBcqFromBcp(BcpRef* source, AttributeAllocator* allocator)
    {
        return allocator;
    }

    internal static unsafe void NoOpSwapPhaseInfo(NativeBlock04* vector, PhaseInfo* first, PhaseInfo* last)
    {
    }

    internal static unsafe BctAlloc* IdentityBct(BctAlloc* allocator)
    {
        return allocator;
    }

    internal static unsafe BcvAlloc* IdentityBcvFromBcu(BcuRef* source, BcvAlloc* allocator)
    {
        return allocator;
    }

    /// <summary>
    /// Copies the vector's base pointer, the same one the element accessors read, into the
    /// iterator. The iterator then refers to the first element.
    /// </summary>
    internal static unsafe Record8Bytes34* CopyBchToBcy(BchVector* vector, Record8Bytes34* iterator)
    {
        *(long*)iterator = *(long*)vector;
        return iterator;
    }

    internal static unsafe BczAlloc* IdentityBcz(BczAlloc* allocator)
    {
        return allocator;
    }

    internal static unsafe BdbAlloc* IdentityBdbFromBda(BdaRef* source, BdbAlloc* allocator)
    {
        return allocator;
    }

    internal static unsafe void NoOpSwapByteAdapterPtr(BciVector* vector, ByteStreamAdapter** first, ByteStreamAdapter** last)
    {
    }

    internal static unsafe BdeAlloc* IdentityBde(BdeAlloc* allocator)
    {
        return allocator;
    }

    internal static unsafe BdgAlloc* IdentityBdgFromBdf(BdfRef* source, BdgAlloc* allocator)
    {
        return allocator;
    }

    internal static unsafe ulong MaxPhaseAttrCount(NativeBlock03* vector)
    {
        // The cap is the largest count whose product with the 6-byte element size fits in 64 bits:
        // 6 × 3074457345618258602 = 18446744073709551612.
        return 3074457345618258602;
    }

    internal static unsafe void NoOpDestroyPhaseAttrRange(NativeBlock03* vector, PhaseAttributeInfo* _First, PhaseAttributeInfo* _Last)
    {
    }

    internal static unsafe BclAlloc* IdentityBclAlloc(BclAlloc* allocator)
    {
        return allocator;
    }

    /// <summary>
    /// Frees the block with delete; _Count is not used.
    /// </summary>
    internal static unsafe void DeallocPhaseAttr(BclAlloc* allocator, PhaseAttributeInfo* _Ptr, ulong _Count)
    {
        delete((void*) _Ptr);
    }

    /// <summary>
    /// Largest count whose product with the 24-byte element size fits in 64 bits.
    /// </summary>
    internal static unsafe ulong MaxAttrCount(NativeBlock02* vector)
    {
        return 768614336404564650;
    }

    internal static unsafe void NoOpDestroyAttrRange(NativeBlock02* vector, AttributeInfo* _First, AttributeInfo* _Last)
    {
    }

    internal static unsafe AttributeAllocator* IdentityBcqAlloc(AttributeAllocator* allocator)
    {
        return allocator;
    }

    internal static unsafe void DeallocAttr(AttributeAllocator* allocator, AttributeInfo* _Ptr, ulong _Count)
    {
        delete((void*) _Ptr);
    }

    /// <summary>
    /// Largest count whose product with the 32-byte element size fits in 64 bits.
    /// </summary>
    internal static unsafe ulong MaxPhaseInfoCount(NativeBlock04* vector)
    {
        return 576460752303423487;
    }

    internal static unsafe BcvAlloc* IdentityBcvAlloc(BcvAlloc* allocator)
    {
        return allocator;
    }

    internal static unsafe void DeallocPhaseInfo(BcvAlloc* allocator, PhaseInfo* _Ptr, ulong _Count)
    {
        delete((void*) _Ptr);
    }

    internal static unsafe ulong MaxByteAdapterCount(BchVector* vector)
    {
        return 576460752303423487;
    }

    internal static unsafe BdbAlloc* IdentityBdbAlloc(BdbAlloc* allocator)
    {
        return allocator;
    }

    internal static unsafe void DeallocByteAdapter(BdbAlloc* allocator, ByteStreamAdapter* _Ptr, ulong _Count)
    {
        delete((void*) _Ptr);
    }

    /// <summary>
    /// Largest count whose product with the 8-byte pointer size fits in 64 bits.
    /// </summary>
    internal static unsafe ulong MaxByteAdapterPtrCount(BciVector* vector)
    {
        return 2305843009213693951;
    }

    internal static unsafe void NoOpDestroyByteAdapterPtrRange(BciVector* vector, ByteStreamAdapter** _First, ByteStreamAdapter** _Last)
    {
    }

    internal static unsafe BdgAlloc* IdentityBdgAlloc(BdgAlloc* allocator)
    {
        return allocator;
    }

    internal static unsafe void DeallocByteAdapterPtr(BdgAlloc* allocator, ByteStreamAdapter** _Ptr, ulong _Count)
    {
        delete((void*) _Ptr);
    }

    /// <summary>
    /// Stores _Parg as the iterator's position; the container argument is not read.
    /// </summary>
    internal static unsafe Record8Bytes34* ConstructBcyFromPtr(Record8Bytes34* iterator, ByteStreamAdapter* _Parg, _Container_base0* _Pvector)
    {
        *(long*)iterator = (long) _Parg;
        return iterator;
    }

    /// <summary>
    /// Moves the position by _Off whole 32-byte elements. Example: _Off 2 adds 64, and a negative
    /// _Off moves back.
    /// </summary>
    internal static unsafe Record8Bytes34* AdvanceBcyIter(Record8Bytes34* iterator, long _Off)
    {
        *(long*)iterator = *(long*)iterator + _Off * 32;
        return iterator;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool BbzEquals(Record8Bytes08* left, Record8Bytes08* _Right)
    {
        return (byte) (*(long*)left == *(long*)_Right ? 1 : 0) != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool BbzNotEquals(Record8Bytes08* left, Record8Bytes08* _Right)
    {
        // The exact negation of BbzEquals on the same 64-bit positions.
        return (byte) ((byte) (*(long*)left == *(long*)_Right ? 1 : 0) == 0 ? 1 : 0) != 0;
    }

    internal static unsafe void DeallocPhaseAttrBlock(BcjAlloc* allocator, PhaseAttributeInfo* _Ptr, ulong count)
    {
        delete((void*) _Ptr);
    }

    internal static unsafe PhaseAttributeInfo* AllocPhaseAttrArray(BclAlloc* allocator, ulong _Count)
    {
        void* block = null;
        if (_Count != 0)
        {
            if (3074457345618258602 < _Count || (block = @new(_Count * 6)) == null)
            {
                xcy();
                return null;
            }
        }

        return (PhaseAttributeInfo*) block;
    }

    internal static unsafe ulong MaxPhaseAttrAllocCount(BclAlloc* allocator)
    {
        return 3074457345618258602;
    }

    internal static unsafe void DeallocAttrBlock(AttributeSlotAllocator* allocator, AttributeInfo* _Ptr, ulong count)
    {
        delete((void*) _Ptr);
    }

    /// <summary>
    /// Same pattern as AllocPhaseAttrArray with a 24-byte element: zero gives null, and over the
    /// cap or out of memory goes through xcy.
    /// </summary>
    internal static unsafe AttributeInfo* AllocAttrArray(AttributeAllocator* allocator, ulong _Count)
    {
        void* block = null;
        if (_Count != 0)
        {
            if (768614336404564650 < _Count || (block = @new(_Count * 24)) == null)
            {
                xcy();
                return null;
            }
        }

        return (AttributeInfo*) block;
    }

    internal static unsafe ulong MaxAttrAllocCount(AttributeAllocator* allocator)
    {
        return 768614336404564650;
    }

    internal static unsafe void DeallocPhaseInfoBlock(BctAlloc* allocator, PhaseInfo* _Ptr, ulong count)
    {
        delete((void*) _Ptr);
    }

    /// <summary>
    /// Same pattern with a 32-byte element. Example: _Count 4 requests 128 bytes.
    /// </summary>
    internal static unsafe PhaseInfo* AllocPhaseInfoArray(BcvAlloc* allocator, ulong _Count)
    {
        void* block = null;
        if (_Count != 0)
        {
            if (576460752303423487 < _Count || (block = @new(_Count * 32)) == null)
            {
                xcy();
                return null;
            }
        }

        return (PhaseInfo*) block;
    }

    internal static unsafe ulong MaxPhaseInfoAllocCount(BcvAlloc* allocator)
    {
        return 576460752303423487;
    }

    internal static unsafe void DeallocByteAdapterBlock(BczAlloc* allocator, ByteStreamAdapter* _Ptr, ulong count)
    {
        delete((void*) _Ptr);
    }

    /// <summary>
    /// Same pattern with the 32-byte ByteStreamAdapter element.
    /// </summary>
    internal static unsafe ByteStreamAdapter* AllocByteAdapterArray(BdbAlloc* allocator, ulong _Count)
    {
        void* block = null;
        if (_Count != 0)
        {
            if (576460752303423487 < _Count || (block = @new(_Count * 32)) == null)
            {
                xcy();
                return null;
            }
        }

        return (ByteStreamAdapter*) block;
    }

    internal static unsafe ulong MaxByteAdapterAllocCount(BdbAlloc* allocator)
    {
        return 576460752303423487;
    }

    internal static unsafe void DeallocByteAdapterPtrBlock(BdeAlloc* allocator, ByteStreamAdapter** _Ptr, ulong count)
    {
        delete((void*) _Ptr);
    }

    /// <summary>
    /// Same pattern with 8-byte pointers. Example: _Count 5 requests 40 bytes.
    /// </summary>
    internal static unsafe ByteStreamAdapter** AllocByteAdapterPtrArray(BdgAlloc* allocator, ulong _Count)
    {
        void* block = null;
        if (_Count != 0)
        {
            if (2305843009213693951 < _Count || (block = @new(_Count * 8)) == null)
            {
                xcy();
                return null;
            }
        }

        return (ByteStreamAdapter**) block;
    }

    internal static unsafe ulong MaxByteAdapterPtrAllocCount(BdgAlloc* allocator)
    {
        return 2305843009213693951;
    }

    /// <summary>
    /// Stores _Parg as the iterator's position, matching ConstructBcyFromPtr.
    /// </summary>
    internal static unsafe Record8Bytes08* ConstructBbzIterator(Record8Bytes08* iterator, ByteStreamAdapter* _Parg, _Container_base0* _Pvector)
    {
        *(long*)iterator = (long) _Parg;
        return iterator;
    }

    /// <summary>
    /// Advances by whole 32-byte elements, the same step as AdvanceBcyIter.
    /// </summary>
    internal static unsafe Record8Bytes08* AdvanceBbzIterator(Record8Bytes08* iterator, long _Off)
    {
        *(long*)iterator = *(long*)iterator + _Off * 32;
        return iterator;
    }

    /// <summary>
    /// Does nothing; the target keeps its value.
    /// </summary>
    internal static unsafe void NoOpAssignBbz(Record8Bytes08* target, Record8Bytes08* source)
    {
    }

    /// <summary>
    /// Identical to AllocPhaseAttrArray, taking a BcjAlloc.
    /// </summary>
    internal static unsafe PhaseAttributeInfo* AllocPhaseAttrArrayBcj(BcjAlloc* allocator, ulong _Count)
    {
        void* block = null;
        if (_Count != 0)
        {
            if (3074457345618258602 < _Count || (block = @new(_Count * 6)) == null)
            {
                xcy();
                return null;
            }
        }

        return (PhaseAttributeInfo*) block;
    }

    internal static unsafe ulong MaxPhaseAttrCountBcj(BcjAlloc* _Al)
    {
        return 3074457345618258602;
    }

    /// <summary>
    /// Identical to AllocAttrArray, taking an AttributeSlotAllocator.
    /// </summary>
    internal static unsafe AttributeInfo* AllocAttrArrayBco(AttributeSlotAllocator* allocator, ulong _Count)
    {
        void* block = null;
        if (_Count != 0)
        {
            if (768614336404564650 < _Count || (block = @new(_Count * 24)) == null)
            {
                xcy();
                return null;
            }
        }

        return (AttributeInfo*) block;
    }

    internal static unsafe ulong MaxAttrCountBco(AttributeSlotAllocator* _Al)
    {
        return 768614336404564650;
    }

    /// <summary>
    /// Identical to AllocPhaseInfoArray, taking a BctAlloc.
    /// </summary>
    internal static unsafe PhaseInfo* AllocPhaseInfoArrayBct(BctAlloc* allocator, ulong _Count)
    {
        void* block = null;
        if (_Count != 0)
        {
            if (576460752303423487 < _Count || (block = @new(_Count * 32)) == null)
            {
                xcy();
                return null;
            }
        }

        return (PhaseInfo*) block;
    }

    internal static unsafe ulong MaxPhaseInfoCountBct(BctAlloc* _Al)
    {
        return 576460752303423487;
    }

    /// <summary>
    /// Identical to AllocByteAdapterArray, taking a BczAlloc.
    /// </summary>
    internal static unsafe ByteStreamAdapter* AllocByteAdapterArrayBcz(BczAlloc* allocator, ulong _Count)
    {
        void* block = null;
        if (_Count != 0)
        {
            if (576460752303423487 < _Count || (block = @new(_Count * 32)) == null)
            {
                xcy();
                return null;
            }
        }

        return (ByteStreamAdapter*) block;
    }

    internal static unsafe ulong MaxByteAdapterCountBcz(BczAlloc* _Al)
    {
        return 576460752303423487;
    }

    /// <summary>
    /// Identical to AllocByteAdapterPtrArray, taking a BdeAlloc.
    /// </summary>
    internal static unsafe ByteStreamAdapter** AllocByteAdapterPtrArrayBde(BdeAlloc* allocator, ulong _Count)
    {
        void* block = null;
        if (_Count != 0)
        {
            if (2305843009213693951 < _Count || (block = @new(_Count * 8)) == null)
            {
                xcy();
                return null;
            }
        }

        return (ByteStreamAdapter**) block;
    }

    internal static unsafe ulong MaxByteAdapterPtrCountBde(BdeAlloc* _Al)
    {
        return 2305843009213693951;
    }

    internal static unsafe ulong MaxPhaseAttrCountBcjAlt(BcjAlloc* allocator)
    {
        return 3074457345618258602;
    }

    internal static unsafe ulong MaxAttrCountBcoAlt(AttributeSlotAllocator* allocator)
    {
        return 768614336404564650;
    }

    internal static unsafe ulong MaxPhaseInfoCountBctAlt(BctAlloc* allocator)
    {
        return 576460752303423487;
    }

    internal static unsafe ulong MaxByteAdapterCountBczAlt(BczAlloc* allocator)
    {
        return 576460752303423487;
    }

    internal static unsafe ulong MaxByteAdapterPtrCountBdeAlt(BdeAlloc* allocator)
    {
        return 2305843009213693951;
    }

    /// <summary>
    /// Each Write* helper passes the value's address and its width in bytes to uge. The bytes go
    /// out as they lie in memory. Here the width is 2.
    /// </summary>
    internal static unsafe void WriteUshort(ByteStream* stream, ushort* datum)
    {
        uge(stream, (sbyte*) datum, 2);
    }

    /// <summary>
    /// Width 1.
    /// </summary>
    internal static unsafe void WriteByte(ByteStream* stream, byte* datum)
    {
        uge(stream, (sbyte*) datum, 1);
    }

    /// <summary>
    /// Width 4.
    /// </summary>
    internal static unsafe void WriteUint(ByteStream* stream, uint* datum)
    {
        uge(stream, (sbyte*) datum, 4);
    }

    internal static unsafe void WriteShort(ByteStream* stream, short* datum)
    {
        uge(stream, (sbyte*) datum, 2);
    }

    /// <summary>
    /// Width 8, the raw bytes of the double.
    /// </summary>
    internal static unsafe void WriteDouble(ByteStream* stream, double* datum)
    {
        uge(stream, (sbyte*) datum, 8);
    }

    /// <summary>
    /// Width 4, the raw bytes of the float.
    /// </summary>
    internal static unsafe void WriteFloat(ByteStream* stream, float* datum)
    {
        uge(stream, (sbyte*) datum, 4);
    }

    internal static unsafe PhaseAttributeInfo* IdentityPhaseAttr(PhaseAttributeInfo* _Val)
    {
        return _Val;
    }

    internal static unsafe AttributeInfo* IdentityAttrInfo(AttributeInfo* _Val)
    {
        return _Val;
    }

    internal static unsafe AttributeInfo* IdentityAttrInfoArg(AttributeInfo* _Arg)
    {
        return _Arg;
    }

    internal static unsafe PhaseInfo* IdentityPhaseInfo(PhaseInfo* _Val)
    {
        return _Val;
    }

    internal static unsafe PhaseInfo* IdentityPhaseInfoArg(PhaseInfo* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Passes 0 and a default iterator tag to upy, which selects the overload that handles the
    /// range of _Count adapters.
    /// </summary>
    internal static unsafe void DestroyByteAdapterRange(ByteStreamAdapter* _First, ulong _Count, BdbAlloc* _Al)
    {
        _Nonscalar_ptr_iterator_tag tag = default(_Nonscalar_ptr_iterator_tag);
        upy(_First, _Count, _Al, 0, tag);
    }

    internal static unsafe ByteStreamAdapter** IdentityByteAdapterPtr(ByteStreamAdapter** _Val)
    {
        return _Val;
    }

    internal static unsafe ByteStreamAdapter** IdentityByteAdapterPtrArg(ByteStreamAdapter** _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Copies the 8-byte pointer from _V0 into _Ptr when _Ptr is non-null. constructed is set only
    /// after the copy. If the copy throws, the finally block calls delete on the target.
    /// </summary>
    internal static unsafe void ConstructByteAdapterPtrAt(BdgAlloc* allocator, ByteStreamAdapter** _Ptr, ByteStreamAdapter** _V0)
    {
        ByteStreamAdapter** target = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr != null)
            {
                *(long*)_Ptr = *(long*)_V0;
            }

            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*) target, (void*) _Ptr);
            }
        }
    }

    /// <summary>
    /// Does nothing; no per-element teardown runs for these ranges, so freeing the storage is
    /// enough.
    /// </summary>
    internal static unsafe void DestroyPhaseAttrRange(PhaseAttributeInfo* _First, PhaseAttributeInfo* _Last, BclAlloc* _Al)
    {
    }

    internal static unsafe void DestroyAttrRange(AttributeInfo* _First, AttributeInfo* _Last, AttributeAllocator* _Al)
    {
    }

    internal static unsafe void DestroyByteAdapterPtrRange(ByteStreamAdapter** _First, ByteStreamAdapter** _Last, BdgAlloc* _Al)
    {
    }

    /// <summary>
    /// Same bounded allocation as AllocPhaseAttrArray. typeHint is not read and serves only to pick
    /// the element type.
    /// </summary>
    internal static unsafe PhaseAttributeInfo* AllocPhaseAttrRaw(ulong _Count, PhaseAttributeInfo* typeHint)
    {
        void* block = null;
        if (_Count != 0)
        {
            if (3074457345618258602 < _Count || (block = @new(_Count * 6)) == null)
            {
                xcy();
                return null;
            }
        }

        return (PhaseAttributeInfo*) block;
    }

    /// <summary>
    /// Bounded 24-byte allocation; typeHint is not read.
    /// </summary>
    internal static unsafe AttributeInfo* AllocAttrRaw(ulong _Count, AttributeInfo* typeHint)
    {
        void* block = null;
        if (_Count != 0)
        {
            if (768614336404564650 < _Count || (block = @new(_Count * 24)) == null)
            {
                xcy();
                return null;
            }
        }

        return (AttributeInfo*) block;
    }

    /// <summary>
    /// Bounded 32-byte allocation; typeHint is not read.
    /// </summary>
    internal static unsafe PhaseInfo* AllocPhaseInfoRaw(ulong _Count, PhaseInfo* typeHint)
    {
        void* block = null;
        if (_Count != 0)
        {
            if (576460752303423487 < _Count || (block = @new(_Count * 32)) == null)
            {
                xcy();
                return null;
            }
        }

        return (PhaseInfo*) block;
    }

    /// <summary>
    /// Bounded 32-byte allocation for adapters; typeHint is not read.
    /// </summary>
    internal static unsafe ByteStreamAdapter* AllocByteAdapterRaw(ulong _Count, ByteStreamAdapter* typeHint)
    {
        void* block = null;
        if (_Count != 0)
        {
            if (576460752303423487 < _Count || (block = @new(_Count * 32)) == null)
            {
                xcy();
                return null;
            }
        }

        return (ByteStreamAdapter*) block;
    }

    /// <summary>
    /// Bounded 8-byte pointer allocation; typeHint is not read.
    /// </summary>
    internal static unsafe ByteStreamAdapter** AllocByteAdapterPtrRaw(ulong _Count, ByteStreamAdapter** typeHint)
    {
        void* block = null;
        if (_Count != 0)
        {
            if (2305843009213693951 < _Count || (block = @new(_Count * 8)) == null)
            {
                xcy();
                return null;
            }
        }

        return (ByteStreamAdapter**) block;
    }

    internal static unsafe sbyte* IdentitySbyteSource(sbyte* _Src)
    {
        return _Src;
    }

    /// <summary>
    /// Replaces the iterator's position with _Right and returns the iterator.
    /// </summary>
    internal static unsafe Record8Bytes41* AssignFoIter(Record8Bytes41* _Iter, sbyte* _Right)
    {
        *(long*)_Iter = (long) _Right;
        return _Iter;
    }

    internal static unsafe PhaseAttributeInfo* IdentityPhaseAttrPtr(PhaseAttributeInfo* _Arg)
    {
        return _Arg;
    }

    internal static unsafe PhaseAttributeInfo* IdentityPhaseAttrSrc(PhaseAttributeInfo* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Returns null for every adapter; the argument is not read.
    /// </summary>
    internal static unsafe ByteStreamAdapter* NullByteStreamAdapter(ByteStreamAdapter* adapter)
    {
        return null;
    }
}
