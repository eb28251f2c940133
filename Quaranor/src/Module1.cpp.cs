internal partial class Module1 {
    /// <summary>
    /// Forwards the three pointers to tdc along with two null arguments. The tag parameter is not
    /// used, and nothing is returned.
    /// </summary>
    internal static unsafe void CopyUInt32Range(uint* _First, uint* _Mid, uint* _Last, NativeInterop.random_access_iterator_tag tag) {
        tdc(_First, _Mid, _Last, null, null);
    }
    /// <summary>
    /// Rewrites the 64-bit address held at _Where so it moves by _Off uint elements of 4 bytes
    /// each. For example, _Off = 3 adds 12 bytes, and a negative _Off moves the pointer backward.
    /// The result is not checked against any range.
    /// </summary>
    internal static unsafe void AdvanceUInt32Pointer(uint** _Where, long _Off) {
        *(long*)_Where = *(long*)_Where + _Off * 4L;
    }
    /// <summary>
    /// Builds a fresh nonscalar tag and hands it, with all four arguments, to tdh. The destination
    /// pointer tdh returns is passed back unchanged.
    /// </summary>
    internal static unsafe ushort* CopyUInt16Range(NativeInterop.UInt16Iterator _First, NativeInterop.UInt16Iterator _Last, ushort* _Dest, NativeInterop.UInt16Allocator* _Al) {
        NativeInterop._Nonscalar_ptr_iterator_tag tag = new NativeInterop._Nonscalar_ptr_iterator_tag();
        return tdh(_First, _Last, _Dest, _Al, tag);
    }
    /// <summary>
    /// Returns self as given and never reads the iterator argument.
    /// </summary>
    internal static unsafe NativeInterop.random_access_iterator_tag* GetIteratorTag(NativeInterop.random_access_iterator_tag* self, ushort** iterator) {
        return self;
    }
    /// <summary>
    /// Does the same forwarding as CopyUInt32Range, for ushort pointers, here to tdi with two
    /// nulls. The tag is ignored.
    /// </summary>
    internal static unsafe void CopyUInt16Span(ushort* _First, ushort* _Mid, ushort* _Last, NativeInterop.random_access_iterator_tag tag) {
        tdi(_First, _Mid, _Last, null, null);
    }
    /// <summary>
    /// Moves the stored address by _Off ushort elements of 2 bytes each. For example, _Off = 5 adds
    /// 10 bytes and _Off = -1 steps back 2.
    /// </summary>
    internal static unsafe void AdvanceUInt16Pointer(ushort** _Where, long _Off) {
        *(long*)_Where = *(long*)_Where + _Off * 2L;
    }
    /// <summary>
    /// Ignores both arguments and returns a default-constructed tag value.
    /// </summary>
    internal static unsafe NativeInterop._Nonscalar_ptr_iterator_tag CreateDefaultUInt32Tag(NativeInterop.UInt32Iterator* iterator, uint** destination) {
        return new NativeInterop._Nonscalar_ptr_iterator_tag();
    }
    /// <summary>
    /// Returns null for every input; the pointer argument is never read.
    /// </summary>
    internal static unsafe long* NullUInt32Pointer(uint* pointer) {
        return null;
    }
    /// <summary>
    /// Uses the same 4-byte-per-element arithmetic as AdvanceUInt32Pointer. The tag argument plays
    /// no part in the result.
    /// </summary>
    internal static unsafe void AdvanceUInt32PointerByTag(uint** _Where, long _Off, NativeInterop.random_access_iterator_tag tag) {
        *(long*)_Where = *(long*)_Where + _Off * 4L;
    }
    /// <summary>
    /// Like CreateDefaultUInt32Tag, ignores its arguments and returns a new default tag.
    /// </summary>
    internal static unsafe NativeInterop._Nonscalar_ptr_iterator_tag CreateDefaultUInt16Tag(NativeInterop.UInt16Iterator* iterator, ushort** destination) {
        return new NativeInterop._Nonscalar_ptr_iterator_tag();
    }
    /// <summary>
    /// Works like AdvanceUInt16Pointer, stepping 2 bytes per element; the tag is unused.
    /// </summary>
    internal static unsafe void AdvanceUInt16PointerByTag(ushort** _Where, long _Off, NativeInterop.random_access_iterator_tag tag) {
        *(long*)_Where = *(long*)_Where + _Off * 2L;
    }
    /// <summary>
    /// Subtracts the two stored addresses as signed 64-bit values and shifts the difference right
    /// by 2, giving a distance in 4-byte elements. A 40-byte difference yields 10. Shift binds
    /// looser than subtraction, so the whole difference is shifted, and the arithmetic shift keeps
    /// a negative distance negative: -40 yields -10.
    /// </summary>
    internal static unsafe long ComputeUInt32Distance(NativeInterop.Record8Bytes47* self, NativeInterop.Record8Bytes24* _Right) {
        return *(long*)self - *(long*)_Right >> 2;
    }
    /// <summary>
    /// Reads the uint pointer kept in the iterator's first 8 bytes; no data is copied.
    /// </summary>
    internal static unsafe uint* GetUInt32PointerValue(NativeInterop.UInt32Iterator* self) {
        return *(uint**)self;
    }
    /// <summary>
    /// Advances the stored address by one uint (4 bytes) in place. It returns the same iterator, so
    /// calls can be chained.
    /// </summary>
    internal static unsafe NativeInterop.UInt32Iterator* IncrementUInt32Pointer(NativeInterop.UInt32Iterator* self) {
        *(long*)self = *(long*)self + 4L;
        return self;
    }
    /// <summary>
    /// Reads the ushort pointer kept in the iterator's first 8 bytes.
    /// </summary>
    internal static unsafe ushort* GetUInt16PointerValue(NativeInterop.UInt16Iterator* self) {
        return *(ushort**)self;
    }
    /// <summary>
    /// Advances the stored address by one ushort (2 bytes) in place and returns the same iterator.
    /// </summary>
    internal static unsafe NativeInterop.UInt16Iterator* IncrementUInt16Pointer(NativeInterop.UInt16Iterator* self) {
        *(long*)self = *(long*)self + 2L;
        return self;
    }
    /// <summary>
    /// Applies the same in-place 4-byte step to a Record8Bytes47 and returns it.
    /// </summary>
    internal static unsafe NativeInterop.Record8Bytes47* IncrementUInt32Iterator(NativeInterop.Record8Bytes47* self) {
        *(long*)self = *(long*)self + 4L;
        return self;
    }
    /// <summary>
    /// Uses the same byte-difference-shifted-by-2 calculation as ComputeUInt32Distance, here for
    /// two Record8Bytes24 values.
    /// </summary>
    internal static unsafe long ComputeUInt32IteratorDistance(NativeInterop.Record8Bytes24* self, NativeInterop.Record8Bytes24* _Right) {
        return *(long*)self - *(long*)_Right >> 2;
    }
    /// <summary>
    /// Writes a copy of *_V0 into the slot at _Ptr. When _Ptr is null, nothing is written and _V0
    /// is never dereferenced. The allocator argument is not read.
    /// </summary>
    internal static unsafe void ConstructUInt32Element(NativeInterop.UInt32ElementAllocator* self, uint* _Ptr, uint* _V0) {
        if (_Ptr != null) {
            *_Ptr = *_V0;
        }
    }
    /// <summary>
    /// The empty body makes destroying a uint slot a no-op; the slot's value is left in memory as
    /// it was.
    /// </summary>
    internal static unsafe void DestroyUInt32Element(NativeInterop.UInt32ElementAllocator* self, uint* _Ptr) {
    }
    /// <summary>
    /// Exchanges the two values through a temporary. If both pointers name the same slot, the value
    /// ends up unchanged.
    /// </summary>
    internal static unsafe void SwapUInt32Values(uint* _Left, uint* _Right) {
        uint saved = *_Left;
        *_Left = *_Right;
        *_Right = saved;
    }
    /// <summary>
    /// Empty body: destroying a ushort slot does nothing.
    /// </summary>
    internal static unsafe void DestroyUInt16Element(NativeInterop.UInt16Allocator* self, ushort* _Ptr) {
    }
    /// <summary>
    /// Identity helper that returns _Arg as given, as do the pointer helpers at 78, 81, 105 and
    /// 224.
    /// </summary>
    internal static unsafe uint* ForwardUInt32Pointer(uint* _Arg) {
        return _Arg;
    }
    internal static unsafe ushort* ForwardUInt16Pointer(ushort* _Arg) {
        return _Arg;
    }
    internal static unsafe uint* UnwrapUInt32Pointer(uint* _Arg) {
        return _Arg;
    }
    /// <summary>
    /// Performs the same null-guarded copy as ConstructUInt32Element. The UInt32SlotAllocator
    /// argument is ignored.
    /// </summary>
    internal static unsafe void ConstructUInt32InAllocator(NativeInterop.UInt32SlotAllocator* _Al, uint* _Ptr, uint* _V0) {
        if (_Ptr != null) {
            *_Ptr = *_V0;
        }
    }
    /// <summary>
    /// Empty: no action is taken for the uint slot.
    /// </summary>
    internal static unsafe void DestroyUInt32InAllocator(NativeInterop.UInt32SlotAllocator* _Al, uint* _Ptr) {
    }
    /// <summary>
    /// Performs the same three-step swap through a saved copy as SwapUInt32Values.
    /// </summary>
    internal static unsafe void SwapUInt32Contents(uint* _Left, uint* _Right) {
        uint saved = *_Left;
        *_Left = *_Right;
        *_Right = saved;
    }
    /// <summary>
    /// Empty: no action is taken for the ushort slot.
    /// </summary>
    internal static unsafe void DestroyUInt16InAllocator(NativeInterop.UInt16SlotAllocator* _Al, ushort* _Ptr) {
    }
    /// <summary>
    /// A further copy of the null-guarded construct; self is not read.
    /// </summary>
    internal static unsafe void ConstructUInt32Slot(NativeInterop.UInt32SlotAllocator* self, uint* _Ptr, uint* _V0) {
        if (_Ptr != null) {
            *_Ptr = *_V0;
        }
    }
    /// <summary>
    /// Empty: nothing is done to the slot.
    /// </summary>
    internal static unsafe void DestroyUInt32Slot(NativeInterop.UInt32SlotAllocator* self, uint* _Ptr) {
    }
    internal static unsafe uint* UnwrapUInt32Iterator(uint* _Arg) {
        return _Arg;
    }
    /// <summary>
    /// Empty: nothing is done to the ushort slot.
    /// </summary>
    internal static unsafe void DestroyUInt16Slot(NativeInterop.UInt16SlotAllocator* self, ushort* _Ptr) {
    }
    /// <summary>
    /// Stores bstream in the buffer's first 8 bytes, overwriting whatever adapter pointer was
    /// there. Returns self so the call can be chained.
    /// </summary>
    internal static unsafe Quaranor.Internal.DirectStreamBuffer* SetStreamAdapter(Quaranor.Internal.DirectStreamBuffer* self, IStreamAdapter* bstream) {
        *(IStreamAdapter**)self = bstream;
        return self;
    }
    /// <summary>
    /// Takes the larger of each component separately, so the result can match neither input. For
    /// example, l = (width 2, height 5, depth 1) and r = (3, 4, 1) give (3, 5, 1). Both arguments
    /// are passed by ref but only read.
    /// </summary>
    internal static Quaranor.Dimensions3D MaxDimensions3D(ref Quaranor.Dimensions3D l, ref Quaranor.Dimensions3D r) {
        int depth = System.Math.Max(r.Depth_get(), l.Depth_get());
        int height = System.Math.Max(r.Height_get(), l.Height_get());
        int width = System.Math.Max(r.Width_get(), l.Width_get());
        // The constructor takes width, height and depth in that order, the reverse of the order in
        // which the maxima are computed above.
        return new Quaranor.Dimensions3D(width, height, depth);
    }
    /// <summary>
    /// Returns the current value of the static field ofs.
    /// </summary>
    internal static ushort GetOffsetValue() {
        return ofs;
    }
    /// <summary>
    /// Reads the float pointer stored at the start of the buffer; the floats themselves are not
    /// copied.
    /// </summary>
    internal static unsafe float* GetFloatPointer(Rallalia.Core.Renderer.Utilities.FloatBuffer* self) {
        return *(float**)self;
    }
    /// <summary>
    /// Returns p unchanged.
    /// </summary>
    internal static Quaranor.Internal.SizeWatcher IdentitySizeWatcher(Quaranor.Internal.SizeWatcher p) {
        return p;
    }
    /// <summary>
    /// Feeds both inputs to tgz and turns its result n into a power of two. A nonzero n gives 1
    /// shifted left n - 1 times, so n = 4 yields 8 and n = 1 yields 1. The value is built as an int
    /// and then widened to ulong.
    /// </summary>
    internal static ulong ComputeRoundedPowerOfTwo(ulong width, ulong depth) {
        ulong exponent = tgz(width, depth);
        int power;
        // A zero n would make n - 1 wrap to ulong.MaxValue, so that case is routed to the fixed
        // answer 1 instead.
        if (exponent != 0ul) {
            power = 1 << (int)(exponent - 1ul);
        } else {
            power = 1;
        }
        return (ulong)power;
    }
    /// <summary>
    /// Returns a pointer to the smaller of the two values, not a copy of it. _Left is chosen
    /// whenever *_Right &gt;= *_Left, so ties go to _Left; _Right comes back only when its value is
    /// strictly smaller. For example, *_Left = 7 and *_Right = 3 returns _Right.
    /// </summary>
    internal static unsafe ulong* MaxUInt64Pointer(ulong* _Left, ulong* _Right) {
        ulong* result;
        if (*_Right >= *_Left) {
            result = _Left;
        } else {
            result = _Right;
        }
        return result;
    }
    /// <summary>
    /// Reinterprets the pointer as an _CLzmaDecoderState pointer; no data is converted or checked.
    /// </summary>
    internal static unsafe _CLzmaDecoderState* CastToLzmaDecoderState(Quaranor.Internal.Util.DecoderState* state) {
        return (_CLzmaDecoderState*)state;
    }
    /// <summary>
    /// Performs the same reinterpreting cast as CastToLzmaDecoderState.
    /// </summary>
    internal static unsafe _CLzmaDecoderState* CastDecoderStateToLzma(Quaranor.Internal.Util.DecoderState* state) {
        return (_CLzmaDecoderState*)state;
    }
    /// <summary>
    /// Returns the second pointer and ignores the first. SelectSecondSxPointer,
    /// SelectSecondWvPointer and SelectSecondTuPointer behave the same way.
    /// </summary>
    internal static unsafe NativeInterop.UInt16Allocator* SelectSecondXfPointer(NativeInterop.UInt16Allocator* first, NativeInterop.UInt16Allocator* second) {
        return second;
    }
    /// <summary>
    /// Copies the leading 8-byte field of the block into result and returns result, so the caller's
    /// storage holds the copy.
    /// </summary>
    internal static unsafe NativeInterop.Record8Bytes23* CopyRlToAam(NativeInterop.NativeBlock21* self, NativeInterop.Record8Bytes23* result) {
        *(long*)result = *(long*)self;
        return result;
    }
    /// <summary>
    /// Empty: releases nothing.
    /// </summary>
    internal static unsafe void ReleaseSwBuffer(NativeInterop.Record24Bytes13* self, NativeInterop.ByteAllocator* allocator) {
    }
    internal static unsafe NativeInterop.ByteAllocator* SelectSecondSxPointer(NativeInterop.ByteAllocator* first, NativeInterop.ByteAllocator* second) {
        return second;
    }
    /// <summary>
    /// Returns self and ignores _Right. The ReturnFirst helpers at 169, 172 and 175 follow the same
    /// pattern.
    /// </summary>
    internal static unsafe NativeInterop.UInt16Allocator* ReturnFirstXfPointer(NativeInterop.UInt16Allocator* self, NativeInterop.UInt16SlotAllocator* _Right) {
        return self;
    }
    internal static unsafe NativeInterop.UInt16SlotAllocator* ReturnFirstWvPointer(NativeInterop.UInt16SlotAllocator* self, NativeInterop.UInt16SlotAllocator* _Al) {
        return self;
    }
    internal static unsafe NativeInterop.ByteAllocator* ReturnFirstSxPointer(NativeInterop.ByteAllocator* self, NativeInterop.ByteSlotAllocator* _Right) {
        return self;
    }
    internal static unsafe NativeInterop.ByteSlotAllocator* ReturnFirstTuPointer(NativeInterop.ByteSlotAllocator* self, NativeInterop.ByteSlotAllocator* _Al) {
        return self;
    }
    internal static unsafe NativeInterop.UInt16SlotAllocator* SelectSecondWvPointer(NativeInterop.UInt16SlotAllocator* first, NativeInterop.UInt16SlotAllocator* second) {
        return second;
    }
    internal static unsafe NativeInterop.ByteSlotAllocator* SelectSecondTuPointer(NativeInterop.ByteSlotAllocator* first, NativeInterop.ByteSlotAllocator* second) {
        return second;
    }
    /// <summary>
    /// Returns self without reading other, so no field of self changes.
    /// </summary>
    internal static unsafe NativeInterop.ByteSlotAllocator* AssignTuPointer(NativeInterop.ByteSlotAllocator* self, NativeInterop.ByteSlotAllocator* other) {
        return self;
    }
    /// <summary>
    /// Reports the two pointers as unequal no matter what they hold.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool NeverEqualSxPointers(NativeInterop.ByteAllocator* _Left, NativeInterop.ByteAllocator* _Right) {
        return false;
    }
    /// <summary>
    /// Builds a nonscalar tag and forwards the range, destination and allocator to til. Returns
    /// til's result.
    /// </summary>
    internal static unsafe ushort* CopyUInt16RangeFromAlz(NativeInterop.Record8Bytes25 _First, NativeInterop.Record8Bytes25 _Last, ushort* _Dest, NativeInterop.UInt16Allocator* _Al) {
        NativeInterop._Nonscalar_ptr_iterator_tag tag = new NativeInterop._Nonscalar_ptr_iterator_tag();
        return til(_First, _Last, _Dest, _Al, tag);
    }
    /// <summary>
    /// The byte counterpart: creates a tag and forwards everything to tin, returning its result.
    /// </summary>
    internal static unsafe byte* CopyByteRange(NativeInterop.Record8Bytes23 _First, NativeInterop.Record8Bytes23 _Last, byte* _Dest, NativeInterop.ByteAllocator* _Al) {
        NativeInterop._Nonscalar_ptr_iterator_tag tag = new NativeInterop._Nonscalar_ptr_iterator_tag();
        return tin(_First, _Last, _Dest, _Al, tag);
    }
    /// <summary>
    /// Reports equality for every pair of arguments.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool AlwaysEqualSxPointers(NativeInterop.ByteAllocator* _Left, NativeInterop.ByteAllocator* _Right) {
        return true;
    }
    /// <summary>
    /// Returns a new default tag; both arguments are ignored.
    /// </summary>
    internal static unsafe NativeInterop._Nonscalar_ptr_iterator_tag CreateDefaultAlzTag(NativeInterop.Record8Bytes25* iterator, ushort** destination) {
        return new NativeInterop._Nonscalar_ptr_iterator_tag();
    }
    /// <summary>
    /// Returns a new default tag; both arguments are ignored.
    /// </summary>
    internal static unsafe NativeInterop._Nonscalar_ptr_iterator_tag CreateDefaultAamTag(NativeInterop.Record8Bytes23* iterator, byte** destination) {
        return new NativeInterop._Nonscalar_ptr_iterator_tag();
    }
    /// <summary>
    /// Reports equality for every pair of arguments.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool AlwaysEqualTuPointers(NativeInterop.ByteSlotAllocator* left, NativeInterop.ByteSlotAllocator* right) {
        return true;
    }
    /// <summary>
    /// Advances the stored byte address by exactly 1 in place and returns self.
    /// </summary>
    internal static unsafe NativeInterop.Record8Bytes23* IncrementAamPointer(NativeInterop.Record8Bytes23* self) {
        *(long*)self = *(long*)self + 1L;
        return self;
    }
    /// <summary>
    /// Writes the single byte *_V0 to _Ptr only when _Ptr is non-null.
    /// </summary>
    internal static unsafe void AssignByteIfNotNull(NativeInterop.ByteAllocator* self, byte* _Ptr, byte* _V0) {
        if (_Ptr != null) {
            *_Ptr = *_V0;
        }
    }
    /// <summary>
    /// Empty: destroying a byte slot does nothing.
    /// </summary>
    internal static unsafe void DestroyByteSx(NativeInterop.ByteAllocator* self, byte* _Ptr) {
    }
    internal static unsafe byte* UnwrapBytePointer(byte* _Arg) {
        return _Arg;
    }
    /// <summary>
    /// Performs the same null-guarded byte copy; the ByteSlotAllocator argument is not read.
    /// </summary>
    internal static unsafe void AssignByteInTuAllocator(NativeInterop.ByteSlotAllocator* _Al, byte* _Ptr, byte* _V0) {
        if (_Ptr != null) {
            *_Ptr = *_V0;
        }
    }
    /// <summary>
    /// Empty: no action for the byte slot.
    /// </summary>
    internal static unsafe void DestroyByteInTuAllocator(NativeInterop.ByteSlotAllocator* _Al, byte* _Ptr) {
    }
    /// <summary>
    /// Performs the same null-guarded byte copy again, with the source named _Val.
    /// </summary>
    internal static unsafe void AssignByteInTuSlot(NativeInterop.ByteSlotAllocator* self, byte* _Ptr, byte* _Val) {
        if (_Ptr != null) {
            *_Ptr = *_Val;
        }
    }
    /// <summary>
    /// Empty: no action for the byte slot.
    /// </summary>
    internal static unsafe void DestroyByteInTuSlot(NativeInterop.ByteSlotAllocator* self, byte* _Ptr) {
    }
    /// <summary>
    /// Returns ulong.MaxValue, 18446744073709551615.
    /// </summary>
    internal static ulong GetMaxUInt64() {
        return ulong.MaxValue;
    }
    /// <summary>
    /// Fixed lookup for codes 1 to 10. Both 2 and 7 map to 5, so an output cannot be mapped back to
    /// a single code. Every other input, including 0, returns 65535, a value none of the listed
    /// codes produces.
    /// </summary>
    internal static ushort MapTypeCodeToValue(ushort type) {
        switch (type) {
        case 1:
            return 0;
        case 2:
            return 5;
        case 3:
            return 3;
        case 4:
            return 2;
        case 5:
            return 1;
        case 6:
            return 4;
        case 7:
            return 5;
        case 8:
            return 6;
        case 9:
            return 7;
        case 10:
            return 8;
        default:
            return 65535;
        }
    }
    /// <summary>
    /// Reads the base byte pointer from self's first 8 bytes and adds _Pos * 2, treating the
    /// storage as 2-byte chars. For example, _Pos = 3 lands 6 bytes in. _Pos is not compared with
    /// any length.
    /// </summary>
    internal static unsafe char* GetCharAtPosition(NativeInterop.NativeBlock25* self, ulong _Pos) {
        return (char*)(*(byte**)self + _Pos * 2ul);
    }
    /// <summary>
    /// Treats the 8-byte value at self as the IntPtr form of a GCHandle and returns the handle's
    /// target cast to ProgressMonitor. A zero value makes the GCHandle conversion throw
    /// InvalidOperationException. A target of another type throws InvalidCastException, and a null
    /// target returns null. The handle is not freed here.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe Quaranor.ProgressMonitor GetProgressMonitorFromHandle(OpaqueRecord8J* self) {
        System.IntPtr pointer = new System.IntPtr(*(long*)self);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)pointer;
        return (Quaranor.ProgressMonitor)handle.Target;
    }
    /// <summary>
    /// Follows the same three steps as GetProgressMonitorFromHandle, with the same exceptions.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe Quaranor.ProgressMonitor ResolveProgressMonitorHandle(OpaqueRecord8J* self) {
        System.IntPtr pointer = new System.IntPtr(*(long*)self);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)pointer;
        return (Quaranor.ProgressMonitor)handle.Target;
    }
    /// <summary>
    /// Indexes 24-byte elements: the base pointer from self plus _Pos * 24, so _Pos = 2 is 48 bytes
    /// in. The index is not checked.
    /// </summary>
    internal static unsafe NativeInterop.Element24* GetRmElementAtIndex(NativeInterop.NativeBlock19* self, ulong _Pos) {
        return (NativeInterop.Element24*)(*(byte**)self + _Pos * 24ul);
    }
    /// <summary>
    /// Delegates the clear to tme and does nothing else.
    /// </summary>
    internal static unsafe void ClearAzt(NativeInterop.NativeBlock01* self) {
        tme(self);
    }
    /// <summary>
    /// Copies the leading 8-byte field of self, the same base address GetInputAttributeDescriptorAt
    /// reads, into result.
    /// </summary>
    internal static unsafe NativeInterop.Record8Bytes36* CopyAztToAzv(NativeInterop.NativeBlock01* self, NativeInterop.Record8Bytes36* result) {
        *(long*)result = *(long*)self;
        return result;
    }
    /// <summary>
    /// Indexes 56-byte descriptors: _Pos = 2 gives the base address plus 112 bytes. The index is
    /// not checked.
    /// </summary>
    internal static unsafe Quaranor.Internal.VSpaceLoader.InputAttributeDescriptor* GetInputAttributeDescriptorAt(NativeInterop.NativeBlock01* self, ulong _Pos) {
        return (Quaranor.Internal.VSpaceLoader.InputAttributeDescriptor*)(*(byte**)self + _Pos * 56ul);
    }
    /// <summary>
    /// Performs the same 56-byte index calculation as GetInputAttributeDescriptorAt.
    /// </summary>
    internal static unsafe Quaranor.Internal.VSpaceLoader.InputAttributeDescriptor* GetInputAttributeDescriptorIndex(NativeInterop.NativeBlock01* self, ulong _Pos) {
        return (Quaranor.Internal.VSpaceLoader.InputAttributeDescriptor*)(*(byte**)self + _Pos * 56ul);
    }
    /// <summary>
    /// Indexes 32-byte per-phase descriptors: _Pos = 3 is 96 bytes past the base pointer read from
    /// self.
    /// </summary>
    internal static unsafe Quaranor.AttrPerPhaseDescriptor* GetAttrPerPhaseDescriptorAt(NativeInterop.Element24* self, ulong _Pos) {
        return (Quaranor.AttrPerPhaseDescriptor*)(*(byte**)self + _Pos * 32ul);
    }
    /// <summary>
    /// Performs the same 32-byte calculation as GetAttrPerPhaseDescriptorAt.
    /// </summary>
    internal static unsafe Quaranor.AttrPerPhaseDescriptor* GetAttrPerPhaseDescriptorIndex(NativeInterop.Element24* self, ulong _Pos) {
        return (Quaranor.AttrPerPhaseDescriptor*)(*(byte**)self + _Pos * 32ul);
    }
    /// <summary>
    /// Delegates the clear to tmr.
    /// </summary>
    internal static unsafe void ClearAzw(NativeInterop.NativeBlock12* self) {
        tmr(self);
    }
    /// <summary>
    /// Indexes 16-byte elements: _Pos = 4 is 64 bytes past the base address.
    /// </summary>
    internal static unsafe boost.AzsElement* GetAzsAtIndex(NativeInterop.NativeBlock12* self, ulong _Pos) {
        return (boost.AzsElement*)(*(byte**)self + _Pos * 16ul);
    }
    /// <summary>
    /// Returns the LzmaIStream pointer held in the element's first 8 bytes. The element's other 8
    /// bytes, which GetAzsAtIndex steps over, are not read.
    /// </summary>
    internal static unsafe Quaranor.Internal.Zip7.LzmaIStream* GetLzmaStreamPointer(boost.AzsElement* self) {
        return *(Quaranor.Internal.Zip7.LzmaIStream**)self;
    }
    /// <summary>
    /// Performs the same read as GetLzmaStreamPointer.
    /// </summary>
    internal static unsafe Quaranor.Internal.Zip7.LzmaIStream* ReadLzmaStreamPointer(boost.AzsElement* self) {
        return *(Quaranor.Internal.Zip7.LzmaIStream**)self;
    }
    /// <summary>
    /// Delegates the clear to tmy.
    /// </summary>
    internal static unsafe void ClearAzx(NativeInterop.NativeBlock05* self) {
        tmy(self);
    }
    /// <summary>
    /// Returns the address of slot _Pos in an array of 8-byte stream pointers, such as 40 bytes in
    /// for _Pos = 5, so the caller can read or replace that pointer.
    /// </summary>
    internal static unsafe Quaranor.Internal.Zip7.LzmaIStream** GetLzmaStreamSlotAt(NativeInterop.NativeBlock05* self, ulong _Pos) {
        return (Quaranor.Internal.Zip7.LzmaIStream**)(*(byte**)self + _Pos * 8ul);
    }
    /// <summary>
    /// Delegates the clear to tnf.
    /// </summary>
    internal static unsafe void ClearAml(NativeInterop.NativeBlock07* self) {
        tnf(self);
    }
    /// <summary>
    /// Does nothing when self and _Right are the same object. Otherwise it runs pco on self and
    /// then tnn from _Right into self, in that order, and returns self for chaining. The check
    /// keeps pco from acting on the object that tnn is about to read from.
    /// </summary>
    internal static unsafe NativeInterop.NativeBlock17* AssignRiIfDifferent(NativeInterop.NativeBlock17* self, NativeInterop.NativeBlock17* _Right) {
        if (self != _Right) {
            pco(self);
            tnn(self, _Right);
        }
        return self;
    }
    /// <summary>
    /// Empty: nothing is released for either argument.
    /// </summary>
    internal static unsafe void ReleaseRwPair(NativeInterop.Record24Bytes09* self, NativeInterop.Record24Bytes09* other) {
    }
    /// <summary>
    /// Uses the same guarded two-step as AssignRiIfDifferent, here sfb on self followed by tnr from
    /// _Right.
    /// </summary>
    internal static unsafe NativeInterop.NativeBlock19* AssignRmIfDifferent(NativeInterop.NativeBlock19* self, NativeInterop.NativeBlock19* _Right) {
        if (self != _Right) {
            sfb(self);
            tnr(self, _Right);
        }
        return self;
    }
    /// <summary>
    /// Empty: nothing is released.
    /// </summary>
    internal static unsafe void ReleaseSbPair(NativeInterop.Record24Bytes11* self, NativeInterop.Record24Bytes11* other) {
    }
    /// <summary>
    /// Returns self unchanged.
    /// </summary>
    internal static unsafe NativeInterop.InputDescriptorAllocator* ReturnAzyPointer(NativeInterop.InputDescriptorAllocator* self) {
        return self;
    }
    /// <summary>
    /// Returns result unchanged; self is not read.
    /// </summary>
    internal static unsafe NativeInterop.InputDescriptorBlockAllocator* ReturnBaaPointer(NativeInterop.BaaIteratorBase* self, NativeInterop.InputDescriptorBlockAllocator* result) {
        return result;
    }
    /// <summary>
    /// Uses the same self-assignment guard, running sfz on self and then tof from _Right only when
    /// the two differ.
    /// </summary>
    internal static unsafe NativeInterop.Element24* AssignTbIfDifferent(NativeInterop.Element24* self, NativeInterop.Element24* _Right) {
        if (self != _Right) {
            sfz(self);
            tof(self, _Right);
        }
        return self;
    }
    /// <summary>
    /// Empty: nothing is released.
    /// </summary>
    internal static unsafe void ReleaseUfPair(NativeInterop.UfAllocator* self, NativeInterop.UfAllocator* other) {
    }
    /// <summary>
    /// Copies the leading 8-byte field, the base address GetAzsAtIndex reads, into result.
    /// </summary>
    internal static unsafe NativeInterop.Record8Bytes39* CopyAzwToBad(NativeInterop.NativeBlock12* self, NativeInterop.Record8Bytes39* result) {
        *(long*)result = *(long*)self;
        return result;
    }
    /// <summary>
    /// Empty: no element between first and last is destroyed.
    /// </summary>
    internal static unsafe void ReleaseAzwRange(NativeInterop.NativeBlock12* self, boost.AzsElement* first, boost.AzsElement* last) {
    }
    internal static unsafe NativeInterop.AzsAllocator* ReturnBaePointer(NativeInterop.AzsAllocator* self) {
        return self;
    }
    /// <summary>
    /// Returns result unchanged; self is unused.
    /// </summary>
    internal static unsafe NativeInterop.AzsBlockAllocator* ReturnBagPointer(NativeInterop.Record24Bytes03* self, NativeInterop.AzsBlockAllocator* result) {
        return result;
    }
    /// <summary>
    /// Empty: the stream pointers in the range are left untouched.
    /// </summary>
    internal static unsafe void ReleaseAzxRange(NativeInterop.NativeBlock05* self, Quaranor.Internal.Zip7.LzmaIStream** first, Quaranor.Internal.Zip7.LzmaIStream** last) {
    }
    internal static unsafe NativeInterop.LzmaStreamBlockAllocator* ReturnBajPointer(NativeInterop.LzmaStreamBlockAllocator* self) {
        return self;
    }
    /// <summary>
    /// Returns result unchanged.
    /// </summary>
    internal static unsafe NativeInterop.LzmaStreamIterator* ReturnBalPointer(NativeInterop.LzmaStreamAllocatorBase* self, NativeInterop.LzmaStreamIterator* result) {
        return result;
    }
    /// <summary>
    /// Empty: no element in the range is destroyed.
    /// </summary>
    internal static unsafe void ReleaseAmlKrRange(NativeInterop.NativeBlock07* self, Quaranor.KrElement* first, Quaranor.KrElement* last) {
    }
    internal static unsafe NativeInterop.KrBlockAllocator* ReturnBaoPointer(NativeInterop.KrBlockAllocator* self) {
        return self;
    }
    /// <summary>
    /// Returns result unchanged.
    /// </summary>
    internal static unsafe NativeInterop.KrIterator* ReturnBaqPointer(NativeInterop.KrAllocatorBase* self, NativeInterop.KrIterator* result) {
        return result;
    }
    /// <summary>
    /// Stores _Parg as the iterator's pointer and returns self. _Pvector is not recorded.
    /// </summary>
    internal static unsafe NativeInterop.Record8Bytes36* SetAzvFromDescriptor(NativeInterop.Record8Bytes36* self, Quaranor.Internal.VSpaceLoader.InputAttributeDescriptor* _Parg, NativeInterop._Container_base0* _Pvector) {
        *(Quaranor.Internal.VSpaceLoader.InputAttributeDescriptor**)self = _Parg;
        return self;
    }
    /// <summary>
    /// Copies self's leading 8-byte field into result.
    /// </summary>
    internal static unsafe NativeInterop.Record8Bytes43* CopyRiToAzi(NativeInterop.NativeBlock17* self, NativeInterop.Record8Bytes43* result) {
        *(long*)result = *(long*)self;
        return result;
    }
    /// <summary>
    /// Empty: nothing is released.
    /// </summary>
    internal static unsafe void ReleaseRwRx(NativeInterop.Record24Bytes09* self, NativeInterop.RxAllocator* allocator) {
    }
    /// <summary>
    /// Copies the base address that GetRmElementAtIndex reads into result.
    /// </summary>
    internal static unsafe NativeInterop.Record8Bytes44* CopyRmToAzk(NativeInterop.NativeBlock19* self, NativeInterop.Record8Bytes44* result) {
        *(long*)result = *(long*)self;
        return result;
    }
    internal static unsafe void ReleaseSbTc(NativeInterop.Record24Bytes11* self, NativeInterop.TbAllocator* allocator) {
    }
    /// <summary>
    /// Equals ulong.MaxValue / 56, rounded down: the largest count of 56-byte descriptors whose
    /// total byte size still fits in a ulong. AllocateBaaDescriptors and AllocateInputDescriptors
    /// check against the same bound.
    /// </summary>
    internal static unsafe ulong GetMaxAztCount(NativeInterop.NativeBlock01* self) {
        return 329406144173384850ul;
    }
    internal static unsafe NativeInterop.InputDescriptorBlockAllocator* ReturnBaaIdentity(NativeInterop.InputDescriptorBlockAllocator* self) {
        return self;
    }
    /// <summary>
    /// Frees the block with delete; _Count is not used.
    /// </summary>
    internal static unsafe void DeallocateBaaDescriptors(NativeInterop.InputDescriptorBlockAllocator* self, Quaranor.Internal.VSpaceLoader.InputAttributeDescriptor* _Ptr, ulong _Count) {
        delete(_Ptr);
    }
    /// <summary>
    /// Copies self's leading 8-byte field, the base pointer read by GetAttrPerPhaseDescriptorAt,
    /// into result.
    /// </summary>
    internal static unsafe NativeInterop.Record8Bytes30* CopyTbToAzn(NativeInterop.Element24* self, NativeInterop.Record8Bytes30* result) {
        *(long*)result = *(long*)self;
        return result;
    }
    internal static unsafe void ReleaseUfUg(NativeInterop.UfAllocator* self, NativeInterop.PerPhaseAllocator* allocator) {
    }
    /// <summary>
    /// Equals ulong.MaxValue / 16, that is 2^60 - 1, the bound AllocateAzsArray uses for 16-byte
    /// elements.
    /// </summary>
    internal static unsafe ulong GetMaxAzwCount(NativeInterop.NativeBlock12* self) {
        return 1152921504606846975ul;
    }
    internal static unsafe NativeInterop.AzsBlockAllocator* ReturnBagIdentity(NativeInterop.AzsBlockAllocator* self) {
        return self;
    }
    /// <summary>
    /// Frees with delete and ignores _Count.
    /// </summary>
    internal static unsafe void DeallocateAzsArray(NativeInterop.AzsBlockAllocator* self, boost.AzsElement* _Ptr, ulong _Count) {
        delete(_Ptr);
    }
    /// <summary>
    /// Equals ulong.MaxValue / 8, that is 2^61 - 1, the bound for arrays of 8-byte stream pointers.
    /// </summary>
    internal static unsafe ulong GetMaxAzxCount(NativeInterop.NativeBlock05* self) {
        return 2305843009213693951ul;
    }
    /// <summary>
    /// Empty: the stream pointers from _First to _Last are not touched.
    /// </summary>
    internal static unsafe void ReleaseAzxLzmaRange(NativeInterop.NativeBlock05* self, Quaranor.Internal.Zip7.LzmaIStream** _First, Quaranor.Internal.Zip7.LzmaIStream** _Last) {
    }
    internal static unsafe NativeInterop.LzmaStreamIterator* ReturnBalIdentity(NativeInterop.LzmaStreamIterator* self) {
        return self;
    }
    /// <summary>
    /// Frees with delete and ignores _Count.
    /// </summary>
    internal static unsafe void DeallocateLzmaStreamArray(NativeInterop.LzmaStreamIterator* self, Quaranor.Internal.Zip7.LzmaIStream** _Ptr, ulong _Count) {
        delete(_Ptr);
    }
    /// <summary>
    /// Uses the same 16-byte bound, 2^60 - 1, as GetMaxAzwCount.
    /// </summary>
    internal static unsafe ulong GetMaxAmlCount(NativeInterop.NativeBlock07* self) {
        return 1152921504606846975ul;
    }
    internal static unsafe NativeInterop.KrIterator* ReturnBaqIdentity(NativeInterop.KrIterator* self) {
        return self;
    }
    /// <summary>
    /// Frees with delete; _Count is unused.
    /// </summary>
    internal static unsafe void DeallocateKrArray(NativeInterop.KrIterator* self, Quaranor.KrElement* _Ptr, ulong _Count) {
        delete(_Ptr);
    }
    /// <summary>
    /// Moves the stored address by _Off descriptors of 56 bytes each: _Off = 2 adds 112 bytes, and
    /// _Off = -1 moves back one descriptor.
    /// </summary>
    internal static unsafe NativeInterop.Record8Bytes36* AdvanceAzvPointer(NativeInterop.Record8Bytes36* self, long _Off) {
        *(long*)self = *(long*)self + _Off * 56L;
        return self;
    }
    /// <summary>
    /// Stores _Parg in the first 8 bytes and ignores _Pvector, as SetAzvFromDescriptor does.
    /// </summary>
    internal static unsafe NativeInterop.Record8Bytes10* SetAzfFromDescriptor(NativeInterop.Record8Bytes10* self, Quaranor.Internal.VSpaceLoader.InputAttributeDescriptor* _Parg, NativeInterop._Container_base0* _Pvector) {
        *(Quaranor.Internal.VSpaceLoader.InputAttributeDescriptor**)self = _Parg;
        return self;
    }
    /// <summary>
    /// Compares only the stored addresses, so two iterators are equal exactly when they point at
    /// the same element.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool AzfEquals(NativeInterop.Record8Bytes10* self, NativeInterop.Record8Bytes10* _Right) {
        return *(long*)self == *(long*)_Right;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool AzfNotEquals(NativeInterop.Record8Bytes10* self, NativeInterop.Record8Bytes10* _Right) {
        return *(long*)self != *(long*)_Right;
    }
    /// <summary>
    /// Stores _Parg as the iterator's position; _Pvector is ignored.
    /// </summary>
    internal static unsafe NativeInterop.Record8Bytes39* SetBadFromAzs(NativeInterop.Record8Bytes39* self, boost.AzsElement* _Parg, NativeInterop._Container_base0* _Pvector) {
        *(boost.AzsElement**)self = _Parg;
        return self;
    }
    /// <summary>
    /// Moves the stored address by _Off 16-byte elements: _Off = 3 adds 48 bytes.
    /// </summary>
    internal static unsafe NativeInterop.Record8Bytes39* AdvanceBadPointer(NativeInterop.Record8Bytes39* self, long _Off) {
        *(long*)self = *(long*)self + _Off * 16L;
        return self;
    }
    /// <summary>
    /// Compares the stored addresses for equality.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool AzgEquals(NativeInterop.Record8Bytes15* self, NativeInterop.Record8Bytes15* _Right) {
        return *(long*)self == *(long*)_Right;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool AzgNotEquals(NativeInterop.Record8Bytes15* self, NativeInterop.Record8Bytes15* _Right) {
        return *(long*)self != *(long*)_Right;
    }
    /// <summary>
    /// Equals ulong.MaxValue / 24, rounded down, matching the 24-byte elements indexed by
    /// GetRmElementAtIndex and allocated by AllocateTbArray.
    /// </summary>
    internal static unsafe ulong GetMaxRmCount(NativeInterop.NativeBlock19* self) {
        return 768614336404564650ul;
    }
    /// <summary>
    /// Frees with delete; count is ignored.
    /// </summary>
    internal static unsafe void DeallocateAzyDescriptors(NativeInterop.InputDescriptorAllocator* self, Quaranor.Internal.VSpaceLoader.InputAttributeDescriptor* _Ptr, ulong count) {
        delete(_Ptr);
    }
    internal static unsafe Quaranor.Internal.VSpaceLoader.InputAttributeDescriptor* AllocateBaaDescriptors(NativeInterop.InputDescriptorBlockAllocator* self, ulong _Count) {
        void* block = null;
        if (_Count != 0ul) {
            if (_Count <= 329406144173384850ul) {
                block = @new(_Count * 56ul);
            }
            // Reached both when the count exceeds the bound and when @new yields null. In either
            // case xcy runs before null is returned.
            if (block == null) {
                xcy();
                return null;
            }
        }
        return (Quaranor.Internal.VSpaceLoader.InputAttributeDescriptor*)block;
    }
    internal static unsafe ulong GetMaxBaaCount(NativeInterop.InputDescriptorBlockAllocator* self) {
        return 329406144173384850ul;
    }
    /// <summary>
    /// Equals ulong.MaxValue / 32, that is 2^59 - 1, the bound for 32-byte per-phase descriptors.
    /// </summary>
    internal static unsafe ulong GetMaxTbCount(NativeInterop.Element24* self) {
        return 576460752303423487ul;
    }
    internal static unsafe void DeallocateBaeAzs(NativeInterop.AzsAllocator* self, boost.AzsElement* _Ptr, ulong count) {
        delete(_Ptr);
    }
    /// <summary>
    /// Follows the same zero, bound and failure handling as AllocateBaaDescriptors, with 16-byte
    /// elements: a count of 4 requests 64 bytes.
    /// </summary>
    internal static unsafe boost.AzsElement* AllocateAzsArray(NativeInterop.AzsBlockAllocator* self, ulong _Count) {
        void* block = null;
        if (_Count != 0ul) {
            if (_Count <= 1152921504606846975ul) {
                block = @new(_Count * 16ul);
            }
            if (block == null) {
                xcy();
                return null;
            }
        }
        return (boost.AzsElement*)block;
    }
    internal static unsafe ulong GetMaxBagCount(NativeInterop.AzsBlockAllocator* self) {
        return 1152921504606846975ul;
    }
    internal static unsafe void DeallocateBajStreams(NativeInterop.LzmaStreamBlockAllocator* self, Quaranor.Internal.Zip7.LzmaIStream** _Ptr, ulong count) {
        delete(_Ptr);
    }
    /// <summary>
    /// Uses the same pattern for 8-byte pointer slots: a count of 10 requests 80 bytes, and
    /// anything over 2^61 - 1 goes to xcy.
    /// </summary>
    internal static unsafe Quaranor.Internal.Zip7.LzmaIStream** AllocateLzmaStreamArray(NativeInterop.LzmaStreamIterator* self, ulong _Count) {
        void* block = null;
        if (_Count != 0ul) {
            if (_Count <= 2305843009213693951ul) {
                block = @new(_Count * 8ul);
            }
            if (block == null) {
                xcy();
                return null;
            }
        }
        return (Quaranor.Internal.Zip7.LzmaIStream**)block;
    }
    internal static unsafe ulong GetMaxBalCount(NativeInterop.LzmaStreamIterator* self) {
        return 2305843009213693951ul;
    }
    internal static unsafe void DeallocateBaoKr(NativeInterop.KrBlockAllocator* self, Quaranor.KrElement* _Ptr, ulong count) {
        delete(_Ptr);
    }
    /// <summary>
    /// Uses the same pattern with 16-byte elements and the 2^60 - 1 bound.
    /// </summary>
    internal static unsafe Quaranor.KrElement* AllocateKrArray(NativeInterop.KrIterator* self, ulong _Count) {
        void* block = null;
        if (_Count != 0ul) {
            if (_Count <= 1152921504606846975ul) {
                block = @new(_Count * 16ul);
            }
            if (block == null) {
                xcy();
                return null;
            }
        }
        return (Quaranor.KrElement*)block;
    }
    internal static unsafe ulong GetMaxBaqCount(NativeInterop.KrIterator* self) {
        return 1152921504606846975ul;
    }
    /// <summary>
    /// Moves by _Off 56-byte descriptors, using the same arithmetic as AdvanceAzvPointer.
    /// </summary>
    internal static unsafe NativeInterop.Record8Bytes10* AdvanceAzfPointer(NativeInterop.Record8Bytes10* self, long _Off) {
        *(long*)self = *(long*)self + _Off * 56L;
        return self;
    }
    /// <summary>
    /// Empty: nothing is released.
    /// </summary>
    internal static unsafe void ReleaseAzfPair(NativeInterop.Record8Bytes10* self, NativeInterop.Record8Bytes10* other) {
    }
    /// <summary>
    /// Stores _Parg as the position; _Pvector is ignored.
    /// </summary>
    internal static unsafe NativeInterop.Record8Bytes15* SetAzgFromAzs(NativeInterop.Record8Bytes15* self, boost.AzsElement* _Parg, NativeInterop._Container_base0* _Pvector) {
        *(boost.AzsElement**)self = _Parg;
        return self;
    }
    /// <summary>
    /// Moves by _Off 16-byte elements.
    /// </summary>
    internal static unsafe NativeInterop.Record8Bytes15* AdvanceAzgPointer(NativeInterop.Record8Bytes15* self, long _Off) {
        *(long*)self = *(long*)self + _Off * 16L;
        return self;
    }
    /// <summary>
    /// Empty: nothing is released.
    /// </summary>
    internal static unsafe void ReleaseAzgPair(NativeInterop.Record8Bytes15* self, NativeInterop.Record8Bytes15* other) {
    }
    /// <summary>
    /// Stores the element pointer in the first 8 bytes; _Pvector is not kept.
    /// </summary>
    internal static unsafe NativeInterop.Record8Bytes43* SetAziFromEd(NativeInterop.Record8Bytes43* self, NativeInterop.EdElement* _Parg, NativeInterop._Container_base0* _Pvector) {
        *(NativeInterop.EdElement**)self = _Parg;
        return self;
    }
    /// <summary>
    /// Stores _Parg as the position and returns self.
    /// </summary>
    internal static unsafe NativeInterop.Record8Bytes44* SetAzkFromTb(NativeInterop.Record8Bytes44* self, NativeInterop.Element24* _Parg, NativeInterop._Container_base0* _Pvector) {
        *(NativeInterop.Element24**)self = _Parg;
        return self;
    }
    /// <summary>
    /// Moves by _Off 24-byte elements: _Off = 2 adds 48 bytes.
    /// </summary>
    internal static unsafe NativeInterop.Record8Bytes44* AdvanceAzkPointer(NativeInterop.Record8Bytes44* self, long _Off) {
        *(long*)self = *(long*)self + _Off * 24L;
        return self;
    }
    /// <summary>
    /// Compares the stored addresses for equality.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool AzlEquals(NativeInterop.Record8Bytes21* self, NativeInterop.Record8Bytes21* _Right) {
        return *(long*)self == *(long*)_Right;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool AzlNotEquals(NativeInterop.Record8Bytes21* self, NativeInterop.Record8Bytes21* _Right) {
        return *(long*)self != *(long*)_Right;
    }
    /// <summary>
    /// Stores the per-phase descriptor pointer; _Pvector is ignored.
    /// </summary>
    internal static unsafe NativeInterop.Record8Bytes30* SetAznFromDescriptor(NativeInterop.Record8Bytes30* self, Quaranor.AttrPerPhaseDescriptor* _Parg, NativeInterop._Container_base0* _Pvector) {
        *(Quaranor.AttrPerPhaseDescriptor**)self = _Parg;
        return self;
    }
    /// <summary>
    /// Moves by _Off 32-byte descriptors: _Off = 2 adds 64 bytes.
    /// </summary>
    internal static unsafe NativeInterop.Record8Bytes30* AdvanceAznPointer(NativeInterop.Record8Bytes30* self, long _Off) {
        *(long*)self = *(long*)self + _Off * 32L;
        return self;
    }
    /// <summary>
    /// Compares the stored addresses for equality.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool AzoEquals(NativeInterop.Record8Bytes04* self, NativeInterop.Record8Bytes04* _Right) {
        return *(long*)self == *(long*)_Right;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool AzoNotEquals(NativeInterop.Record8Bytes04* self, NativeInterop.Record8Bytes04* _Right) {
        return *(long*)self != *(long*)_Right;
    }
    /// <summary>
    /// Uses the same allocation pattern with 24-byte elements: a count of 5 requests 120 bytes, and
    /// counts over ulong.MaxValue / 24 go to xcy.
    /// </summary>
    internal static unsafe NativeInterop.Element24* AllocateTbArray(NativeInterop.TbAllocator* self, ulong _Count) {
        void* block = null;
        if (_Count != 0ul) {
            if (_Count <= 768614336404564650ul) {
                block = @new(_Count * 24ul);
            }
            if (block == null) {
                xcy();
                return null;
            }
        }
        return (NativeInterop.Element24*)block;
    }
    /// <summary>
    /// Returns the same 24-byte bound AllocateTbArray checks.
    /// </summary>
    internal static unsafe ulong GetMaxTcCount(NativeInterop.TbAllocator* self) {
        return 768614336404564650ul;
    }
    /// <summary>
    /// Identical to AllocateBaaDescriptors: 56-byte descriptors, the same bound, and the same xcy
    /// path on failure.
    /// </summary>
    internal static unsafe Quaranor.Internal.VSpaceLoader.InputAttributeDescriptor* AllocateInputDescriptors(NativeInterop.InputDescriptorAllocator* self, ulong _Count) {
        void* block = null;
        if (_Count != 0ul) {
            if (_Count <= 329406144173384850ul) {
                block = @new(_Count * 56ul);
            }
            if (block == null) {
                xcy();
                return null;
            }
        }
        return (Quaranor.Internal.VSpaceLoader.InputAttributeDescriptor*)block;
    }
    internal static unsafe ulong GetMaxInputDescriptorCount(NativeInterop.InputDescriptorAllocator* _Al) {
        return 329406144173384850ul;
    }
    /// <summary>
    /// Uses 32-byte descriptors: a count of 2 requests 64 bytes, and the bound is 2^59 - 1.
    /// </summary>
    internal static unsafe Quaranor.AttrPerPhaseDescriptor* AllocatePerPhaseDescriptors(NativeInterop.PerPhaseAllocator* self, ulong _Count) {
        void* block = null;
        if (_Count != 0ul) {
            if (_Count <= 576460752303423487ul) {
                block = @new(_Count * 32ul);
            }
            if (block == null) {
                xcy();
                return null;
            }
        }
        return (Quaranor.AttrPerPhaseDescriptor*)block;
    }
    internal static unsafe ulong GetMaxUgCount(NativeInterop.PerPhaseAllocator* self) {
        return 576460752303423487ul;
    }
    /// <summary>
    /// Uses 16-byte elements with the 2^60 - 1 bound, as AllocateAzsArray does.
    /// </summary>
    internal static unsafe boost.AzsElement* AllocateBaeAzsArray(NativeInterop.AzsAllocator* self, ulong _Count) {
        void* block = null;
        if (_Count != 0ul) {
            if (_Count <= 1152921504606846975ul) {
                block = @new(_Count * 16ul);
            }
            if (block == null) {
                xcy();
                return null;
            }
        }
        return (boost.AzsElement*)block;
    }
    internal static unsafe ulong GetMaxBaeCount(NativeInterop.AzsAllocator* _Al) {
        return 1152921504606846975ul;
    }
    /// <summary>
    /// Uses 8-byte pointer slots with the 2^61 - 1 bound, as AllocateLzmaStreamArray does.
    /// </summary>
    internal static unsafe Quaranor.Internal.Zip7.LzmaIStream** AllocateBajStreamArray(NativeInterop.LzmaStreamBlockAllocator* self, ulong _Count) {
        void* block = null;
        if (_Count != 0ul) {
            if (_Count <= 2305843009213693951ul) {
                block = @new(_Count * 8ul);
            }
            if (block == null) {
                xcy();
                return null;
            }
        }
        return (Quaranor.Internal.Zip7.LzmaIStream**)block;
    }
    internal static unsafe ulong GetMaxBajCount(NativeInterop.LzmaStreamBlockAllocator* _Al) {
        return 2305843009213693951ul;
    }
    /// <summary>
    /// Uses 16-byte elements with the 2^60 - 1 bound.
    /// </summary>
    internal static unsafe Quaranor.KrElement* AllocateBaoKrArray(NativeInterop.KrBlockAllocator* self, ulong _Count) {
        void* block = null;
        if (_Count != 0ul) {
            if (_Count <= 1152921504606846975ul) {
                block = @new(_Count * 16ul);
            }
            if (block == null) {
                xcy();
                return null;
            }
        }
        return (Quaranor.KrElement*)block;
    }
    internal static unsafe ulong GetMaxBaoCount(NativeInterop.KrBlockAllocator* _Al) {
        return 1152921504606846975ul;
    }
    /// <summary>
    /// Stores the element pointer and returns self; _Pvector is ignored.
    /// </summary>
    internal static unsafe NativeInterop.Record8Bytes20* SetAzqFromEd(NativeInterop.Record8Bytes20* self, NativeInterop.EdElement* _Parg, NativeInterop._Container_base0* _Pvector) {
        *(NativeInterop.EdElement**)self = _Parg;
        return self;
    }
    /// <summary>
    /// Stores _Parg as the position; _Pvector is ignored.
    /// </summary>
    internal static unsafe NativeInterop.Record8Bytes21* SetAzlFromTb(NativeInterop.Record8Bytes21* self, NativeInterop.Element24* _Parg, NativeInterop._Container_base0* _Pvector) {
        *(NativeInterop.Element24**)self = _Parg;
        return self;
    }
    /// <summary>
    /// Moves by _Off 24-byte elements, as AdvanceAzkPointer does.
    /// </summary>
    internal static unsafe NativeInterop.Record8Bytes21* AdvanceAzlPointer(NativeInterop.Record8Bytes21* self, long _Off) {
        *(long*)self = *(long*)self + _Off * 24L;
        return self;
    }
    /// <summary>
    /// Empty: nothing is released.
    /// </summary>
    internal static unsafe void ReleaseAzlPair(NativeInterop.Record8Bytes21* self, NativeInterop.Record8Bytes21* other) {
    }
    /// <summary>
    /// Stores the per-phase descriptor pointer and returns self.
    /// </summary>
    internal static unsafe NativeInterop.Record8Bytes04* SetAzoFromPerPhase(NativeInterop.Record8Bytes04* self, Quaranor.AttrPerPhaseDescriptor* _Parg, NativeInterop._Container_base0* _Pvector) {
        *(Quaranor.AttrPerPhaseDescriptor**)self = _Parg;
        return self;
    }
    /// <summary>
    /// Moves by _Off 32-byte descriptors.
    /// </summary>
    internal static unsafe NativeInterop.Record8Bytes04* AdvanceAzoPointer(NativeInterop.Record8Bytes04* self, long _Off) {
        *(long*)self = *(long*)self + _Off * 32L;
        return self;
    }
    /// <summary>
    /// Empty: nothing is released.
    /// </summary>
    internal static unsafe void ReleaseAzoPair(NativeInterop.Record8Bytes04* self, NativeInterop.Record8Bytes04* other) {
    }
    /// <summary>
    /// Uses the same 24-byte allocation as AllocateTbArray, including the zero-count null return
    /// and the xcy path.
    /// </summary>
    internal static unsafe NativeInterop.Element24* AllocateSaTbArray(NativeInterop.TbAllocatorBase* self, ulong _Count) {
        void* block = null;
        if (_Count != 0ul) {
            if (_Count <= 768614336404564650ul) {
                block = @new(_Count * 24ul);
            }
            if (block == null) {
                xcy();
                return null;
            }
        }
        return (NativeInterop.Element24*)block;
    }
    /// <summary>
    /// Returns the 24-byte bound, ulong.MaxValue / 24.
    /// </summary>
    internal static unsafe ulong GetMaxSaCount(NativeInterop.TbAllocatorBase* _Al) {
        return 768614336404564650ul;
    }
    /// <summary>
    /// Returns the same 56-byte bound as GetMaxInputDescriptorCount.
    /// </summary>
    internal static unsafe ulong GetMaxInputDescriptorCountForAllocator(NativeInterop.InputDescriptorAllocator* self) {
        return 329406144173384850ul;
    }
}
