internal partial class Module1 {
    internal static unsafe NativeInterop._Nonscalar_ptr_iterator_tag GetByteStreamIteratorTag(Quaranor.Internal.ByteStreamAdapter* first, Quaranor.Internal.ByteStreamAdapter* last) {
        return default(NativeInterop._Nonscalar_ptr_iterator_tag);
    }

    /// <summary>
    /// Copies the adapter pointer held in *value into the slot at pointer, but only when that slot
    /// is not null. If the copy throws, the finally block passes the original slot and pointer to
    /// delete. On a normal exit, or when pointer is null, nothing is deleted. value must point to a
    /// readable slot whenever pointer is non-null.
    /// </summary>
    internal static unsafe void ConstructBytePointer(NativeInterop.BdeAlloc* allocator, Quaranor.Internal.ByteStreamAdapter** pointer, Quaranor.Internal.ByteStreamAdapter** value) {
        Quaranor.Internal.ByteStreamAdapter** slot = pointer;
        bool constructed = false;
        try {
            // A null destination skips the copy, yet constructed is still set below, so a null
            // slot is never handed to delete.
            if (pointer != null) {
                *pointer = *value;
            }
            // This is set only after the copy completes, so the finally block can tell a normal
            // exit from an exception.
            constructed = true;
        } finally {
            // constructed is false here only when the copy above threw.
            if (!constructed) {
                delete((void*)slot, (void*)pointer);
            }
        }
    }

    /// <summary>
    /// Gives a default-valued non-scalar tag and reads neither pointer, so first and last may be
    /// null or unrelated.
    /// </summary>
    internal static unsafe NativeInterop._Nonscalar_ptr_iterator_tag GetPhaseAttributeIteratorTag(Quaranor.Internal.VSpaceSaver.ModelSaveInfo.PhaseAttributeInfo* first, Quaranor.Internal.VSpaceSaver.ModelSaveInfo.PhaseAttributeInfo* last) {
        return default(NativeInterop._Nonscalar_ptr_iterator_tag);
    }

    /// <summary>
    /// The body is empty, so no element in first..last is destroyed and the allocator is not used,
    /// whatever the range.
    /// </summary>
    internal static unsafe void DestroyPhaseAttributeRange(Quaranor.Internal.VSpaceSaver.ModelSaveInfo.PhaseAttributeInfo* first, Quaranor.Internal.VSpaceSaver.ModelSaveInfo.PhaseAttributeInfo* last, NativeInterop.BclAlloc* allocator, NativeInterop._Nonscalar_ptr_iterator_tag tag) {
    }

    /// <summary>
    /// Forwards the range, destination and allocator to uqz, with a zero long and a freshly made
    /// tag, and returns whatever uqz returns as the result pointer.
    /// </summary>
    internal static unsafe Quaranor.Internal.VSpaceSaver.ModelSaveInfo.PhaseAttributeInfo* CopyPhaseAttributes(Quaranor.Internal.VSpaceSaver.ModelSaveInfo.PhaseAttributeInfo* first, Quaranor.Internal.VSpaceSaver.ModelSaveInfo.PhaseAttributeInfo* last, Quaranor.Internal.VSpaceSaver.ModelSaveInfo.PhaseAttributeInfo* dest, NativeInterop.BclAlloc* allocator) {
        NativeInterop._Nonscalar_ptr_iterator_tag tag = default(NativeInterop._Nonscalar_ptr_iterator_tag);
        // The tag is built locally with the same default value that GetPhaseAttributeIteratorTag
        // returns, so that helper need not be called first.
        return uqz(first, last, dest, allocator, 0L, tag);
    }

    internal static unsafe NativeInterop._Nonscalar_ptr_iterator_tag GetAttributeIteratorTag(Quaranor.Internal.VSpaceSaver.ModelSaveInfo.AttributeInfo* first, Quaranor.Internal.VSpaceSaver.ModelSaveInfo.AttributeInfo* last) {
        return default(NativeInterop._Nonscalar_ptr_iterator_tag);
    }

    /// <summary>
    /// The body is empty; the AttributeInfo range and its allocator are left as they are.
    /// </summary>
    internal static unsafe void DestroyAttributeRange(Quaranor.Internal.VSpaceSaver.ModelSaveInfo.AttributeInfo* first, Quaranor.Internal.VSpaceSaver.ModelSaveInfo.AttributeInfo* last, NativeInterop.AttributeAllocator* allocator, NativeInterop._Nonscalar_ptr_iterator_tag tag) {
    }

    /// <summary>
    /// Same shape as CopyPhaseAttributes, but for AttributeInfo: the range, destination, allocator,
    /// a zero long and a new tag go to urc, and its result is returned.
    /// </summary>
    internal static unsafe Quaranor.Internal.VSpaceSaver.ModelSaveInfo.AttributeInfo* CopyAttributes(Quaranor.Internal.VSpaceSaver.ModelSaveInfo.AttributeInfo* first, Quaranor.Internal.VSpaceSaver.ModelSaveInfo.AttributeInfo* last, Quaranor.Internal.VSpaceSaver.ModelSaveInfo.AttributeInfo* dest, NativeInterop.AttributeAllocator* allocator) {
        NativeInterop._Nonscalar_ptr_iterator_tag tag = default(NativeInterop._Nonscalar_ptr_iterator_tag);
        return urc(first, last, dest, allocator, 0L, tag);
    }

    internal static unsafe NativeInterop._Nonscalar_ptr_iterator_tag GetPhaseIteratorTag(Quaranor.Internal.VSpaceSaver.ModelSaveInfo.PhaseInfo* first, Quaranor.Internal.VSpaceSaver.ModelSaveInfo.PhaseInfo* last) {
        return default(NativeInterop._Nonscalar_ptr_iterator_tag);
    }

    /// <summary>
    /// Forwards the PhaseInfo range to urf with a zero long and a new tag, returning urf's result
    /// unchanged.
    /// </summary>
    internal static unsafe Quaranor.Internal.VSpaceSaver.ModelSaveInfo.PhaseInfo* CopyPhases(Quaranor.Internal.VSpaceSaver.ModelSaveInfo.PhaseInfo* first, Quaranor.Internal.VSpaceSaver.ModelSaveInfo.PhaseInfo* last, Quaranor.Internal.VSpaceSaver.ModelSaveInfo.PhaseInfo* dest, NativeInterop.BcvAlloc* allocator) {
        NativeInterop._Nonscalar_ptr_iterator_tag tag = default(NativeInterop._Nonscalar_ptr_iterator_tag);
        return urf(first, last, dest, allocator, 0L, tag);
    }

    /// <summary>
    /// Forwards the ByteStreamAdapter range to urg with a zero long and a new tag; the returned
    /// pointer comes from urg.
    /// </summary>
    internal static unsafe Quaranor.Internal.ByteStreamAdapter* CopyByteStreams(Quaranor.Internal.ByteStreamAdapter* first, Quaranor.Internal.ByteStreamAdapter* last, Quaranor.Internal.ByteStreamAdapter* dest, NativeInterop.BdbAlloc* allocator) {
        NativeInterop._Nonscalar_ptr_iterator_tag tag = default(NativeInterop._Nonscalar_ptr_iterator_tag);
        return urg(first, last, dest, allocator, 0L, tag);
    }

    /// <summary>
    /// This returns the scalar tag type, not the non-scalar one. Any overload that takes a tag is
    /// chosen by that type, not by a value.
    /// </summary>
    internal static unsafe NativeInterop._Scalar_ptr_iterator_tag GetBytePointerIteratorTag(Quaranor.Internal.ByteStreamAdapter** first, Quaranor.Internal.ByteStreamAdapter** last) {
        return default(NativeInterop._Scalar_ptr_iterator_tag);
    }

    /// <summary>
    /// The body is empty, so no pointer slot in first..last is changed.
    /// </summary>
    internal static unsafe void DestroyBytePointerRange(Quaranor.Internal.ByteStreamAdapter** first, Quaranor.Internal.ByteStreamAdapter** last, NativeInterop.BdgAlloc* allocator, NativeInterop._Scalar_ptr_iterator_tag tag) {
    }

    /// <summary>
    /// Returns stream in every case; other is never read.
    /// </summary>
    internal static unsafe ISequentialOutStream* SelectOutStream(ISequentialOutStream* stream, ISequentialOutStream* other) {
        return stream;
    }

    /// <summary>
    /// Reinterprets both streams as NativeBlock14 and hands them to txu. It then returns target so
    /// calls can be chained like an assignment.
    /// </summary>
    internal static unsafe Quaranor.Internal.ByteStream* AssignByteStream(Quaranor.Internal.ByteStream* target, Quaranor.Internal.ByteStream* source) {
        txu((NativeInterop.NativeBlock14*)target, (NativeInterop.NativeBlock14*)source);
        return target;
    }

    /// <summary>
    /// Returns unknown in every case; other is never read.
    /// </summary>
    internal static unsafe IUnknown* SelectUnknown(IUnknown* unknown, IUnknown* other) {
        return unknown;
    }

    /// <summary>
    /// Treats holder as a single 8-byte char-pointer slot and overwrites it with value.
    /// GetStringPointer reads the same slot back.
    /// </summary>
    internal static unsafe NativeInterop.Record8Bytes41* SetStringPointer(NativeInterop.Record8Bytes41* holder, sbyte* value) {
        *(sbyte**)holder = value;
        return holder;
    }

    internal static unsafe sbyte* GetStringPointer(NativeInterop.Record8Bytes41* holder) {
        return *(sbyte**)holder;
    }

    internal static unsafe NativeInterop._Scalar_ptr_iterator_tag GetScalarPointerIteratorTag(sbyte* first, sbyte* last) {
        return default(NativeInterop._Scalar_ptr_iterator_tag);
    }

    /// <summary>
    /// Follows the same steps as ConstructBytePointer: it copies *value into a non-null slot and
    /// passes slot and pointer to delete only if that copy throws.
    /// </summary>
    internal static unsafe void ConstructByteStreamPointer(NativeInterop.BdeAlloc* allocator, Quaranor.Internal.ByteStreamAdapter** pointer, Quaranor.Internal.ByteStreamAdapter** value) {
        Quaranor.Internal.ByteStreamAdapter** slot = pointer;
        bool constructed = false;
        try {
            if (pointer != null) {
                *pointer = *value;
            }
            // This is reached only when the copy did not throw; the finally block checks this
            // flag.
            constructed = true;
        } finally {
            if (!constructed) {
                delete((void*)slot, (void*)pointer);
            }
        }
    }

    /// <summary>
    /// Identity: returns the adapter it was given.
    /// </summary>
    internal static unsafe Quaranor.Internal.ByteStreamAdapter* ReturnByteStreamAdapter(Quaranor.Internal.ByteStreamAdapter* adapter) {
        return adapter;
    }

    /// <summary>
    /// The body is empty; the allocator and pointer are not used.
    /// </summary>
    internal static unsafe void ReleasePhaseAttributeSlot(NativeInterop.BclAlloc* allocator, Quaranor.Internal.VSpaceSaver.ModelSaveInfo.PhaseAttributeInfo* pointer) {
    }

    /// <summary>
    /// Returns null whatever pointer it is given; NullAttribute, NullPhase and NullBytePointer
    /// below behave the same way for their types.
    /// </summary>
    internal static unsafe Quaranor.Internal.VSpaceSaver.ModelSaveInfo.PhaseAttributeInfo* NullPhaseAttribute(Quaranor.Internal.VSpaceSaver.ModelSaveInfo.PhaseAttributeInfo* pointer) {
        return null;
    }

    internal static unsafe void ReleaseAttributeSlot(NativeInterop.AttributeAllocator* allocator, Quaranor.Internal.VSpaceSaver.ModelSaveInfo.AttributeInfo* pointer) {
    }

    internal static unsafe Quaranor.Internal.VSpaceSaver.ModelSaveInfo.AttributeInfo* NullAttribute(Quaranor.Internal.VSpaceSaver.ModelSaveInfo.AttributeInfo* pointer) {
        return null;
    }

    internal static unsafe Quaranor.Internal.VSpaceSaver.ModelSaveInfo.PhaseInfo* NullPhase(Quaranor.Internal.VSpaceSaver.ModelSaveInfo.PhaseInfo* pointer) {
        return null;
    }

    internal static unsafe Quaranor.Internal.ByteStreamAdapter** NullBytePointer(Quaranor.Internal.ByteStreamAdapter** pointer) {
        return null;
    }

    /// <summary>
    /// Identity: returns the interface pointer unchanged.
    /// </summary>
    internal static unsafe IUnknown* IdentityUnknown(IUnknown* unknown) {
        return unknown;
    }

    /// <summary>
    /// Copies only the first 8 bytes of source into target as one raw 64-bit value, then returns
    /// target.
    /// </summary>
    internal static unsafe NativeInterop.Record8Bytes11* CopyPointerValue(NativeInterop.NativeBlock03* source, NativeInterop.Record8Bytes11* target) {
        *(long*)target = *(long*)source;
        return target;
    }

    /// <summary>
    /// Returns the second allocator; the first is not read.
    /// </summary>
    internal static unsafe NativeInterop.BclAlloc* PassThroughSecondAllocator(NativeInterop.BclAlloc* allocator, NativeInterop.BclAlloc* other) {
        return other;
    }

    /// <summary>
    /// Returns the first allocator; the BcjAlloc argument is not read.
    /// </summary>
    internal static unsafe NativeInterop.BclAlloc* PassThroughFirstAllocator(NativeInterop.BclAlloc* allocator, NativeInterop.BcjAlloc* other) {
        return allocator;
    }

    /// <summary>
    /// Returns container; allocator is not read.
    /// </summary>
    internal static unsafe NativeInterop.BcjAlloc* PassThroughContainer(NativeInterop.BcjAlloc* container, NativeInterop.BcjAlloc* allocator) {
        return container;
    }

    /// <summary>
    /// Writes value into the first 8 bytes of iterator and ignores container.
    /// GetPhaseAttributeValue reads this slot back.
    /// </summary>
    internal static unsafe NativeInterop.Record8Bytes11* SetPhaseAttributePointer(NativeInterop.Record8Bytes11* iterator, Quaranor.Internal.VSpaceSaver.ModelSaveInfo.PhaseAttributeInfo* value, NativeInterop._Container_base0* container) {
        *(Quaranor.Internal.VSpaceSaver.ModelSaveInfo.PhaseAttributeInfo**)iterator = value;
        return iterator;
    }

    /// <summary>
    /// Returns other; container is not read.
    /// </summary>
    internal static unsafe NativeInterop.BcjAlloc* PassThroughSecondContainer(NativeInterop.BcjAlloc* container, NativeInterop.BcjAlloc* other) {
        return other;
    }

    /// <summary>
    /// This assignment-named helper copies nothing: it returns container and leaves both objects as
    /// they were.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe NativeInterop.BcjAlloc* AssignContainer(NativeInterop.BcjAlloc* container, NativeInterop.BcjAlloc* other) {
        return container;
    }

    /// <summary>
    /// The body is empty; the pointer is neither destroyed nor freed.
    /// </summary>
    internal static unsafe void DeallocatePhaseAttributes(NativeInterop.BcjAlloc* allocator, Quaranor.Internal.VSpaceSaver.ModelSaveInfo.PhaseAttributeInfo* pointer) {
    }

    internal static unsafe void DeallocateAttributes(NativeInterop.AttributeSlotAllocator* allocator, Quaranor.Internal.VSpaceSaver.ModelSaveInfo.AttributeInfo* pointer) {
    }

    internal static unsafe void DestroyPhaseAttribute(NativeInterop.BcjAlloc* allocator, Quaranor.Internal.VSpaceSaver.ModelSaveInfo.PhaseAttributeInfo* pointer) {
    }

    internal static unsafe Quaranor.Internal.VSpaceSaver.ModelSaveInfo.PhaseAttributeInfo* ReturnPhaseAttribute(Quaranor.Internal.VSpaceSaver.ModelSaveInfo.PhaseAttributeInfo* attribute) {
        return attribute;
    }

    internal static unsafe void DestroyAttribute(NativeInterop.AttributeSlotAllocator* allocator, Quaranor.Internal.VSpaceSaver.ModelSaveInfo.AttributeInfo* pointer) {
    }

    internal static unsafe Quaranor.Internal.ByteStreamAdapter* ReturnByteStream(Quaranor.Internal.ByteStreamAdapter* stream) {
        return stream;
    }

    /// <summary>
    /// Unlike CopyPhaseAttributes, this takes the iterators by value as 8-byte records. It passes
    /// no zero long, only a new tag, to usr, and returns usr's result.
    /// </summary>
    internal static unsafe Quaranor.Internal.VSpaceSaver.ModelSaveInfo.PhaseAttributeInfo* CopyPhaseAttributeRange(NativeInterop.Record8Bytes11 first, NativeInterop.Record8Bytes11 last, Quaranor.Internal.VSpaceSaver.ModelSaveInfo.PhaseAttributeInfo* dest, NativeInterop.BclAlloc* allocator) {
        NativeInterop._Nonscalar_ptr_iterator_tag tag = default(NativeInterop._Nonscalar_ptr_iterator_tag);
        return usr(first, last, dest, allocator, tag);
    }

    /// <summary>
    /// Gives a default non-scalar tag; neither argument is read.
    /// </summary>
    internal static unsafe NativeInterop._Nonscalar_ptr_iterator_tag GetAttributePointerIteratorTag(NativeInterop.Record8Bytes11* iterator, Quaranor.Internal.VSpaceSaver.ModelSaveInfo.PhaseAttributeInfo** pointer) {
        return default(NativeInterop._Nonscalar_ptr_iterator_tag);
    }

    /// <summary>
    /// Same shape as AssignByteStream but calls pas instead of txu; the two helpers are separate
    /// calls and are not interchangeable here.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe Quaranor.Internal.ByteStream* AssignByteStreamValue(Quaranor.Internal.ByteStream* target, Quaranor.Internal.ByteStream* source) {
        pas((NativeInterop.NativeBlock14*)target, (NativeInterop.NativeBlock14*)source);
        return target;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe IUnknown* AssignUnknown(IUnknown* unknown, IUnknown* other) {
        return unknown;
    }

    /// <summary>
    /// Reads back the pointer stored by SetPhaseAttributePointer.
    /// </summary>
    internal static unsafe Quaranor.Internal.VSpaceSaver.ModelSaveInfo.PhaseAttributeInfo* GetPhaseAttributeValue(NativeInterop.Record8Bytes11* iterator) {
        return *(Quaranor.Internal.VSpaceSaver.ModelSaveInfo.PhaseAttributeInfo**)iterator;
    }

    /// <summary>
    /// Adds 6 to the raw 64-bit value held in iterator, in place, and returns that same iterator.
    /// For example, a stored value of 1000 becomes 1006.
    /// </summary>
    internal static unsafe NativeInterop.Record8Bytes11* AdvanceAttributeIterator(NativeInterop.Record8Bytes11* iterator) {
        *(long*)iterator = *(long*)iterator + 6L;
        return iterator;
    }

    /// <summary>
    /// Compares only the first 8 bytes of each record; IsSameAs below gives the exact opposite
    /// result.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsDifferentFrom(NativeInterop.Record8Bytes11* iterator, NativeInterop.Record8Bytes11* other) {
        return *(long*)iterator != *(long*)other;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsSameAs(NativeInterop.Record8Bytes11* iterator, NativeInterop.Record8Bytes11* other) {
        return *(long*)iterator == *(long*)other;
    }

    /// <summary>
    /// The body is empty; neither iterator is changed.
    /// </summary>
    internal static unsafe void ClearAttributeSlot(NativeInterop.Record8Bytes11* iterator, NativeInterop.Record8Bytes11* other) {
    }

    /// <summary>
    /// Writes adapter into *result and returns 0 (success) for any interfaceId, which is never
    /// read. The caller gets the same adapter whatever interface it asks for, so result must be a
    /// writable slot.
    /// </summary>
    internal static unsafe int QueryInterface(Quaranor.Internal.Zip7.LzmaInStreamAdapter* adapter, _GUID* interfaceId, void** result) {
        *result = adapter;
        return 0;
    }

    /// <summary>
    /// Returns the constant 1 and changes no counter; Release does the same, so neither call ends
    /// the adapter's life.
    /// </summary>
    internal static unsafe uint AddRef(Quaranor.Internal.Zip7.LzmaInStreamAdapter* adapter) {
        return 1u;
    }

    internal static unsafe uint Release(Quaranor.Internal.Zip7.LzmaInStreamAdapter* adapter) {
        return 1u;
    }

    /// <summary>
    /// Stores the input stream pointer in holder's first 8 bytes. Both getters below read that same
    /// slot and return the same pointer.
    /// </summary>
    internal static unsafe NativeInterop.Record8Bytes55* SetSequentialInStream(NativeInterop.Record8Bytes55* holder, Quaranor.Internal.Zip7.ISequentialInStreamPlain* stream) {
        *(Quaranor.Internal.Zip7.ISequentialInStreamPlain**)holder = stream;
        return holder;
    }

    internal static unsafe Quaranor.Internal.Zip7.ISequentialInStreamPlain* GetSequentialInStream(NativeInterop.Record8Bytes55* holder) {
        return *(Quaranor.Internal.Zip7.ISequentialInStreamPlain**)holder;
    }

    internal static unsafe Quaranor.Internal.Zip7.ISequentialInStreamPlain* GetSequentialInStreamPointer(NativeInterop.Record8Bytes55* holder) {
        return *(Quaranor.Internal.Zip7.ISequentialInStreamPlain**)holder;
    }

    internal static unsafe sbyte* PassThroughString(sbyte* source) {
        return source;
    }

    /// <summary>
    /// Writes source into *dest, then returns dest for chaining.
    /// </summary>
    internal static unsafe sbyte** AssignStringPointer(sbyte** dest, sbyte* source) {
        *dest = source;
        return dest;
    }

    /// <summary>
    /// Reports true for any stream, which is not read.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool CanReadStream(Quaranor.Internal.Zip7.LzmaIStream* stream) {
        return true;
    }

    /// <summary>
    /// Reports position 0 for any stream, which is not read.
    /// </summary>
    internal static unsafe ulong GetStreamPosition(Quaranor.Internal.Zip7.LzmaIStream* stream) {
        return 0ul;
    }

    /// <summary>
    /// Reads the processor pointer from the first 8 bytes of holder.
    /// </summary>
    internal static unsafe Quaranor.Internal.Util.DataProcessor* GetDataProcessor(boost.DataProcessorHolder* holder) {
        return *(Quaranor.Internal.Util.DataProcessor**)holder;
    }

    internal static unsafe Quaranor.Internal.Util.InterleavedDataProcessor* GetInterleavedDataProcessor(boost.InterleavedProcessorHolder* holder) {
        return *(Quaranor.Internal.Util.InterleavedDataProcessor**)holder;
    }

    /// <summary>
    /// Reads the first 8 bytes of holder as a byte pointer.
    /// </summary>
    internal static unsafe byte* GetBytePointerValue(NativeInterop.Record8Bytes46* holder) {
        return *(byte**)holder;
    }

    /// <summary>
    /// Deletes processor directly; slot is not read.
    /// </summary>
    internal static unsafe void DestroyInterleavedDataProcessor(boost.ProcessorHolderSlot* slot, Quaranor.Internal.Util.InterleavedDataProcessor* processor) {
        delete((void*)processor);
    }

    /// <summary>
    /// Passes processor to uws; slot is not read.
    /// </summary>
    internal static unsafe void ReleaseDataProcessor(boost.ProcessorReleaseSlot* slot, Quaranor.Internal.Util.DataProcessor* processor) {
        uws(processor);
    }

    internal static unsafe void FreeInterleavedDataProcessor(Quaranor.Internal.Util.InterleavedDataProcessor* processor) {
        delete((void*)processor);
    }

    /// <summary>
    /// Calls sgy on part, feeds its result to aacq and then to sxt. It passes that last value, with
    /// stream, part and attributes, to uww. The three inner calls all finish before uww starts.
    /// </summary>
    internal static unsafe void WriteVSpacePartAttributes(Quaranor.Internal.Zip7.LzmaOStream* stream, Quaranor.VSpacePart* part, Utilities.AttributeStorage* attributes) {
        uww(stream, part, attributes, sxt(aacq(sgy(part))));
    }

    /// <summary>
    /// Zeroes the coder slot, so GetCompressCoder returns null until another pointer is written
    /// there.
    /// </summary>
    internal static unsafe CompressCoderHolder* ClearCompressCoder(CompressCoderHolder* holder) {
        *(long*)holder = 0L;
        return holder;
    }

    internal static unsafe ICompressCoder* GetCompressCoder(CompressCoderHolder* holder) {
        return *(ICompressCoder**)holder;
    }

    /// <summary>
    /// Passes the buffer pointer stored in holder to FreeExceptionBuffer; the holder itself still
    /// holds that pointer afterwards.
    /// </summary>
    internal static unsafe void FreeCharBuffer(CharBufferHolder* holder) {
        FreeExceptionBuffer(*(void**)holder);
    }

    internal static unsafe char* GetCharBuffer(CharBufferHolder* holder) {
        return *(char**)holder;
    }

    /// <summary>
    /// Mirrors QueryInterface for the output adapter: it sets *result to adapter and returns 0 for
    /// any interfaceId.
    /// </summary>
    internal static unsafe int QueryInterfaceOut(Quaranor.Internal.Zip7.LzmaOutStreamAdapter* adapter, _GUID* interfaceId, void** result) {
        *result = adapter;
        return 0;
    }

    /// <summary>
    /// Returns the constant 1 with no counting, as ReleaseOut does.
    /// </summary>
    internal static unsafe uint AddRefOut(Quaranor.Internal.Zip7.LzmaOutStreamAdapter* adapter) {
        return 1u;
    }

    internal static unsafe uint ReleaseOut(Quaranor.Internal.Zip7.LzmaOutStreamAdapter* adapter) {
        return 1u;
    }

    /// <summary>
    /// Stores the output stream pointer; GetSequentialOutStream and GetSequentialOutStreamPointer
    /// both read this slot.
    /// </summary>
    internal static unsafe NativeInterop.Record8Bytes56* SetSequentialOutStream(NativeInterop.Record8Bytes56* holder, Quaranor.Internal.Zip7.ISequentialOutStreamPlain* stream) {
        *(Quaranor.Internal.Zip7.ISequentialOutStreamPlain**)holder = stream;
        return holder;
    }

    internal static unsafe Quaranor.Internal.Zip7.ISequentialOutStreamPlain* GetSequentialOutStream(NativeInterop.Record8Bytes56* holder) {
        return *(Quaranor.Internal.Zip7.ISequentialOutStreamPlain**)holder;
    }

    internal static unsafe Quaranor.Internal.Zip7.ISequentialOutStreamPlain* GetSequentialOutStreamPointer(NativeInterop.Record8Bytes56* holder) {
        return *(Quaranor.Internal.Zip7.ISequentialOutStreamPlain**)holder;
    }

    /// <summary>
    /// Records the zlib stream in cleaner's first slot. EndZInflate later passes that same pointer
    /// to z_inflateEnd, so this must run first with a stream that was set up for inflation.
    /// </summary>
    internal static unsafe Quaranor.Internal.Zlib.ZIstream.Cleaner* SetZStream(Quaranor.Internal.Zlib.ZIstream.Cleaner* cleaner, z_stream_s* stream) {
        *(z_stream_s**)cleaner = stream;
        return cleaner;
    }

    internal static unsafe void EndZInflate(Quaranor.Internal.Zlib.ZIstream.Cleaner* cleaner) {
        // z_inflateEnd frees zlib's internal inflate state; the z_stream_s record is not freed
        // here, and the return code is dropped.
        z_inflateEnd(*(z_stream_s**)cleaner);
    }

    /// <summary>
    /// string.Compare is culture-sensitive and case-sensitive. It returns a negative, zero or
    /// positive int, and null sorts before any string. For example, ("a", "b") gives a negative
    /// value and (null, null) gives 0.
    /// </summary>
    internal static int CompareStrings(string first, string second) {
        return string.Compare(first, second);
    }

    /// <summary>
    /// path is passed by reference, so uzt can replace the caller's string as well as return a
    /// result.
    /// </summary>
    internal static string NormalizePath(ref string path) {
        return uzt(ref path);
    }

    /// <summary>
    /// Each call builds a new WindowsFolder; no instance is shared or cached.
    /// </summary>
    internal static Quaranor.DataProvider.Directory CreateWindowsFolder() {
        return new Quaranor.DataProvider.WindowsFolder();
    }

    /// <summary>
    /// path is only read here, even though it is passed by reference.
    /// </summary>
    internal static Quaranor.DataProvider.Directory CreateWindowsFolder(ref string path) {
        return new Quaranor.DataProvider.WindowsFolder(path);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool ReadByte(sbyte* value, _iobuf* file) {
        // fgetc returns the byte as 0 to 255, or -1 at end of file or on error, so the -1 check
        // cannot clash with a real byte.
        int read = fgetc(file);
        // On failure *value is left untouched. A byte 0xFF arrives as 255 and is stored below as
        // sbyte -1, with true returned.
        if (read == -1) {
            return false;
        }
        *value = (sbyte)read;
        return true;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool WriteByte(sbyte value, _iobuf* file) {
        return fputc(value, file) != -1;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool UnreadByte(sbyte* value, _iobuf* file) {
        return ungetc((byte)(*value), file) != -1;
    }

    /// <summary>
    /// Each call creates a new WinfileIStream from path.
    /// </summary>
    internal static Quaranor.DataProvider.IStream FactoryCreateWinfileIStream(ref string path) {
        return new Quaranor.DataProvider.WinfileIStream(ref path);
    }

    /// <summary>
    /// Stores pointer in holder's first 8 bytes; GetPointer and GetStoredPointer read it back
    /// unchanged.
    /// </summary>
    internal static unsafe NativeInterop.Record8Bytes60* AssignPointer(NativeInterop.Record8Bytes60* holder, NativeInterop.Record280Bytes* pointer) {
        *(NativeInterop.Record280Bytes**)holder = pointer;
        return holder;
    }

    internal static unsafe NativeInterop.Record280Bytes* GetPointer(NativeInterop.Record8Bytes60* holder) {
        return *(NativeInterop.Record280Bytes**)holder;
    }

    /// <summary>
    /// Reads the stored pointer, then zeroes the slot. The caller takes the pointer over, and later
    /// reads of the holder give null.
    /// </summary>
    internal static unsafe NativeInterop.Record280Bytes* DetachPointer(NativeInterop.Record8Bytes60* holder) {
        NativeInterop.Record280Bytes* pointer = *(NativeInterop.Record280Bytes**)holder;
        *(long*)holder = 0L;
        return pointer;
    }

    /// <summary>
    /// Passes the stored pointer to vcq but leaves the handle slot as it was.
    /// </summary>
    internal static unsafe void ReleaseHandle(OpaqueRecord8P* handle) {
        vcq(*(NativeInterop.Record280Bytes**)handle);
    }

    internal static unsafe NativeInterop.Record280Bytes* GetStoredPointer(NativeInterop.Record8Bytes60* holder) {
        return *(NativeInterop.Record280Bytes**)holder;
    }

    internal static unsafe sbyte* GetStringData(NativeInterop.StringDataHolder* holder) {
        return *(sbyte**)holder;
    }

    /// <summary>
    /// Unlike ReleaseHandle, this takes the pointer itself rather than a slot holding it.
    /// </summary>
    internal static unsafe void DestroyHandle(NativeInterop.Record280Bytes* handle) {
        vcq(handle);
    }

    internal static unsafe sbyte* GetStringChars(NativeInterop.StringCharsHolder* holder) {
        return *(sbyte**)holder;
    }

    /// <summary>
    /// Writes data into the holder's first slot; owner is not read. SetStringChars below does the
    /// same for its own holder type.
    /// </summary>
    internal static unsafe NativeInterop.StringDataHolder* SetStringData(NativeInterop.StringDataHolder* holder, sbyte* data, NativeInterop._Container_base0* owner) {
        *(sbyte**)holder = data;
        return holder;
    }

    internal static unsafe NativeInterop.StringCharsHolder* SetStringChars(NativeInterop.StringCharsHolder* holder, sbyte* chars, NativeInterop._Container_base0* owner) {
        *(sbyte**)holder = chars;
        return holder;
    }

    /// <summary>
    /// Each call creates a new WinfileOStream from path.
    /// </summary>
    internal static Quaranor.DataProvider.OStream FactoryCreateWinfileOStream(ref string path) {
        return new Quaranor.DataProvider.WinfileOStream(ref path);
    }

    internal static unsafe long GetUnixTime64(long* time) {
        // _time64 returns the current time as 64-bit seconds since the Unix epoch, and also writes
        // it into *time when time is non-null.
        return _time64(time);
    }

    internal static unsafe void ReleaseVv(OpaqueRecord24C* record) {
        // Reinterprets the record as NativeBlock23 and passes it to qwh.
        qwh((NativeInterop.NativeBlock23*)record);
    }

    internal static unsafe CZipArchive* GetZipArchive(Utilities.ZipArchiveHolder* holder) {
        return *(CZipArchive**)holder;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe OpaqueRecord24C* CopyVvHandle(OpaqueRecord24C* target, OpaqueRecord24C* source) {
        // Hands both records to rea and returns target for chaining.
        rea((NativeInterop.NativeBlock23*)target, (NativeInterop.NativeBlock23*)source);
        return target;
    }

    internal static unsafe System.Collections.IList ListZipEntries(boost.ZipArchive* zipArchive, ref string nodePath, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool store) {
        // Hands the archive and the by-reference path to vfa; ListZipEntriesFlat below uses vfb
        // instead.
        return vfa(zipArchive, ref nodePath);
    }

    internal static unsafe System.Collections.IList ListZipEntriesFlat(boost.ZipArchive* zipArchive, ref string nodePath, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool store) {
        return vfb(zipArchive, ref nodePath);
    }

    /// <summary>
    /// Stores archive in holder's first slot; both getters below read this same slot.
    /// </summary>
    internal static unsafe NativeInterop.Record8Bytes51* SetZipArchive(NativeInterop.Record8Bytes51* holder, CZipArchive* archive) {
        *(CZipArchive**)holder = archive;
        return holder;
    }

    internal static unsafe CZipArchive* GetZipArchivePointer(NativeInterop.Record8Bytes51* holder) {
        return *(CZipArchive**)holder;
    }

    internal static unsafe CZipArchive* GetZipArchiveHandle(NativeInterop.Record8Bytes51* holder) {
        return *(CZipArchive**)holder;
    }

    internal static unsafe Utilities.ZipArchiveHolder* GetZipArchiveHolder(boost.ZipArchive* archive) {
        // Reads the holder pointer from the first 8 bytes of the archive object.
        return *(Utilities.ZipArchiveHolder**)archive;
    }

    internal static unsafe NativeInterop.Record8Bytes57* SetZipArchiveHolder(NativeInterop.Record8Bytes57* slot, Utilities.ZipArchiveHolder* holder) {
        *(Utilities.ZipArchiveHolder**)slot = holder;
        return slot;
    }

    /// <summary>
    /// A null holder means nothing happens. Otherwise vdt runs first and delete second, and the
    /// slot keeps the old pointer afterwards.
    /// </summary>
    internal static unsafe void DestroyZipArchiveHolder(NativeInterop.Record8Bytes57* slot) {
        Utilities.ZipArchiveHolder* holder = *(Utilities.ZipArchiveHolder**)slot;
        if (holder != null) {
            vdt(holder);
            delete((void*)holder);
        }
    }

    internal static unsafe Utilities.ZipArchiveHolder* GetHeldZipArchive(NativeInterop.Record8Bytes57* slot) {
        return *(Utilities.ZipArchiveHolder**)slot;
    }

    internal static unsafe Utilities.ZipArchiveHolder* ReleaseZipArchiveHolder(NativeInterop.Record8Bytes57* slot) {
        // Detaches ownership: the holder is returned to the caller and the slot is zeroed, so a
        // later DestroyZipArchiveHolder on this slot does nothing.
        Utilities.ZipArchiveHolder* holder = *(Utilities.ZipArchiveHolder**)slot;
        *(long*)slot = 0L;
        return holder;
    }

    internal static unsafe void* DisposeZipArchiveHolder(Utilities.ZipArchiveHolder* holder, uint flags) {
        // vdt always runs. delete runs only when bit 0 of flags is set, and the holder pointer is
        // returned either way. For example, flags 1 cleans up and frees, flags 0 cleans up only,
        // and flags 2 also skips the delete.
        vdt(holder);
        if ((flags & 1u) != 0u) {
            delete((void*)holder);
        }
        return (void*)holder;
    }

    internal static unsafe void ReleaseZipHolder(boost.ZipHolderHandle* handle, Utilities.ZipArchiveHolder* holder) {
        // Ignores handle and forwards holder to DestroyZipHolder.
        DestroyZipHolder(holder);
    }

    internal static unsafe void DestroyZipHolder(Utilities.ZipArchiveHolder* holder) {
        // Null is skipped; otherwise it runs vdt and then delete, in the same order as
        // DestroyZipArchiveHolder.
        if (holder != null) {
            vdt(holder);
            delete((void*)holder);
        }
    }

    internal static unsafe Quaranor.DataProvider.IStream FactoryCreateZipfileIStream(boost.ZipArchive* archive, int size) {
        // Each call creates a new ZipfileIStream over archive with the given size.
        return new Quaranor.DataProvider.ZipfileIStream(archive, size);
    }

    /// <summary>
    /// Stores the archive pointer; both getters below read this slot.
    /// </summary>
    internal static unsafe NativeInterop.Record8Bytes58* SetZipArchiveFile(NativeInterop.Record8Bytes58* holder, boost.ZipArchive* archive) {
        *(boost.ZipArchive**)holder = archive;
        return holder;
    }

    internal static unsafe boost.ZipArchive* GetZipArchiveFile(NativeInterop.Record8Bytes58* holder) {
        return *(boost.ZipArchive**)holder;
    }

    internal static unsafe boost.ZipArchive* GetZipArchiveFileValue(NativeInterop.Record8Bytes58* holder) {
        return *(boost.ZipArchive**)holder;
    }

    internal static unsafe Quaranor.DataProvider.OStream FactoryCreateZipfileOStream(boost.ZipArchive* archive) {
        // Each call creates a new ZipfileOStream over archive.
        return new Quaranor.DataProvider.ZipfileOStream(archive);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsPointerSet(Quaranor.VPointer* pointer) {
        // Tests only whether the first 8 bytes of the pointer object are non-zero.
        return *(long*)pointer != 0L;
    }

    internal static unsafe void DestroySphere(Quaranor.SpherePrimitive* primitive) {
        // Each of the six primitive destroyers casts to VSurfaceBase and calls vhw, so they all
        // share one cleanup path.
        vhw((Quaranor.VSurfaceBase*)primitive);
    }

    internal static unsafe void DestroyCone(Quaranor.ConePrimitive* primitive) {
        vhw((Quaranor.VSurfaceBase*)primitive);
    }

    internal static unsafe void DestroyCylinder(Quaranor.CylinderPrimitive* primitive) {
        vhw((Quaranor.VSurfaceBase*)primitive);
    }

    internal static unsafe void DestroyPlane(Quaranor.PlanePrimitive* primitive) {
        vhw((Quaranor.VSurfaceBase*)primitive);
    }

    internal static unsafe void DestroyHyperbolic(Quaranor.HyperbolicPrimitive* primitive) {
        vhw((Quaranor.VSurfaceBase*)primitive);
    }

    internal static unsafe void DestroyFunnel(Quaranor.FunnelPrimitive* primitive) {
        vhw((Quaranor.VSurfaceBase*)primitive);
    }

    internal static unsafe void* DisposeSegmentList(NativeInterop.SegmentList* list, uint flags) {
        // Uses the same dispose pattern as DisposeZipArchiveHolder: vwf always runs, delete runs
        // only when flags bit 0 is set, and list is returned in both cases.
        vwf(list);
        if ((flags & 1u) != 0u) {
            delete((void*)list);
        }
        return (void*)list;
    }

    internal static unsafe void* DisposePointSet(Quaranor.PointSet* set, uint flags) {
        // vkp cleans up and bit 0 of flags decides whether set is also deleted; DisposeCurveSet
        // and DisposeMeshSet follow with vks and vkv.
        vkp(set);
        if ((flags & 1u) != 0u) {
            delete((void*)set);
        }
        return (void*)set;
    }

    internal static unsafe void* DisposeCurveSet(Quaranor.CurveSet* set, uint flags) {
        vks(set);
        if ((flags & 1u) != 0u) {
            delete((void*)set);
        }
        return (void*)set;
    }

    internal static unsafe void* DisposeMeshSet(Quaranor.MeshSet* set, uint flags) {
        vkv(set);
        if ((flags & 1u) != 0u) {
            delete((void*)set);
        }
        return (void*)set;
    }

    internal static unsafe ushort ReadXYDataShort(Quaranor.Selection.XYData* data) {
        // Reads just the first two bytes of data as an unsigned 16-bit value.
        return *(ushort*)data;
    }

    internal static unsafe void* DisposeNodeBuffer(NativeInterop.NativeBlock06* buffer, uint flags) {
        // vzh always runs; the buffer is deleted only for odd flags. ClearVertexStorage uses the
        // same vzh without any delete.
        vzh(buffer);
        if ((flags & 1u) != 0u) {
            delete((void*)buffer);
        }
        return (void*)buffer;
    }

    internal static unsafe void* DisposeEdgeBuffer(NativeInterop.NativeBlock20* buffer, uint flags) {
        // vzb always runs; the buffer is deleted only for odd flags. ClearPointBuffer calls vzb
        // alone.
        vzb(buffer);
        if ((flags & 1u) != 0u) {
            delete((void*)buffer);
        }
        return (void*)buffer;
    }

    internal static unsafe Quaranor.GeometricBase* GetGeometricBase(boost.GeometricBaseHolder* holder) {
        return *(Quaranor.GeometricBase**)holder;
    }

    internal static unsafe NativeInterop.NodeIterator* CopyRangeHandle(NativeInterop.RangeSource* source, NativeInterop.NodeIterator* target) {
        *(long*)target = *(long*)source;
        return target;
    }

    internal static unsafe void ClearStorage(NativeInterop.NativeBlock24* storage) {
        // Passes storage to vuw without freeing storage itself.
        vuw(storage);
    }

    internal static unsafe NativeInterop.Record8Bytes49* CopyStorageHandle(NativeInterop.NativeBlock24* storage, NativeInterop.Record8Bytes49* target) {
        *(long*)target = *(long*)storage;
        return target;
    }

    internal static unsafe VertexPointer* GetStorageElement(NativeInterop.NativeBlock24* storage, ulong position) {
        // Takes the base pointer from storage's first 8 bytes and steps 12 bytes per position. For
        // example, position 3 gives base plus 36. position is not checked against any size.
        return (VertexPointer*)(*(byte**)storage + position * 12ul);
    }

    internal static unsafe void ClearIndexBuffer(NativeInterop.NativeBlock16* buffer) {
        // Passes the buffer to vvb.
        vvb(buffer);
    }

    internal static unsafe int* GetIntElementAt(NativeInterop.NativeBlock16* buffer, ulong position) {
        // Uses a 4-byte stride from the stored base, so position 5 gives base plus 20; the range
        // is not checked.
        return (int*)(*(byte**)buffer + position * 4ul);
    }

    internal static unsafe NativeInterop.NodeSentinel* GetNodeSentinel(NativeInterop.NodeIterator* iterator) {
        // Returns the address 32 bytes past the pointer stored in iterator, not the value stored
        // there.
        return (NativeInterop.NodeSentinel*)(*(byte**)iterator + 32);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsSameHandle(NativeInterop.HandleIterator* handle, NativeInterop.HandleIterator* other) {
        // Compares only the first 8 bytes of each handle; IsDifferentHandle returns the opposite.
        return *(long*)handle == *(long*)other;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsDifferentHandle(NativeInterop.HandleIterator* handle, NativeInterop.HandleIterator* other) {
        return *(long*)handle != *(long*)other;
    }

    /// <summary>
    /// The body is empty; neither target nor filename is read.
    /// </summary>
    internal static unsafe void PrepareFile(Quaranor.FileTarget* target, sbyte* filename) {
    }

    internal static unsafe void ClearFloatStorage(NativeInterop.NativeBlock15* storage) {
        // Passes storage to vvq.
        vvq(storage);
    }

    internal static unsafe float* GetFloatElementAt(NativeInterop.NativeBlock15* storage, ulong position) {
        // Uses a 4-byte stride from the stored base: position 2 gives base plus 8.
        return (float*)(*(byte**)storage + position * 4ul);
    }

    internal static unsafe VertexPointer* GetVertexPointer(NativeInterop.Record8Bytes49* holder) {
        return *(VertexPointer**)holder;
    }

    internal static unsafe void ClearSegmentList(NativeInterop.SegmentList* list) {
        // Calls the same vwf as DisposeSegmentList but never deletes the list.
        vwf(list);
    }

    internal static unsafe NativeInterop.Record8Bytes35* CopySegmentHandle(NativeInterop.SegmentList* list, NativeInterop.Record8Bytes35* target) {
        *(long*)target = *(long*)list;
        return target;
    }

    internal static unsafe Quaranor.Internal.GeometricNode* GetSegmentAt(NativeInterop.SegmentList* list, ulong position) {
        // Steps 6 bytes per position from the stored base, so position 2 gives base plus 12.
        return (Quaranor.Internal.GeometricNode*)(*(byte**)list + position * 6ul);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsNotEqualNode(Quaranor.Internal.GeometricNode* lhs, Quaranor.Internal.GeometricNode* rhs) {
        // Returns the negation of qyd for the same two nodes.
        return !qyd(lhs, rhs);
    }

    internal static unsafe NativeInterop.PartHandle* CopyPartHandle(NativeInterop.PartSource* source, NativeInterop.PartHandle* target) {
        *(long*)target = *(long*)source;
        return target;
    }

    internal static unsafe NativeInterop.PartHandle* ResetPartHandle(NativeInterop.PartHandle* handle) {
        *(long*)handle = 0L;
        return handle;
    }

    internal static unsafe Quaranor.Internal.GeometricNode* GetPartSentinel(NativeInterop.PartHandle* handle) {
        // Returns the address 26 bytes past the pointer stored in handle.
        return (Quaranor.Internal.GeometricNode*)(*(byte**)handle + 26);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsSamePart(NativeInterop.PartHandle* handle, NativeInterop.PartHandle* other) {
        return *(long*)handle == *(long*)other;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsDifferentPart(NativeInterop.PartHandle* handle, NativeInterop.PartHandle* other) {
        return *(long*)handle != *(long*)other;
    }

    internal static unsafe void ClearPointBuffer(NativeInterop.NativeBlock20* buffer) {
        vzb(buffer);
    }

    internal static unsafe NativeInterop.NativeBlock06** GetPointerSlotAt(NativeInterop.NativeBlock20* buffer, ulong position) {
        // Each slot is 8 bytes wide: position 4 gives base plus 32, and the slot itself holds a
        // NativeBlock06 pointer.
        return (NativeInterop.NativeBlock06**)(*(byte**)buffer + position * 8ul);
    }

    internal static unsafe void ClearVertexStorage(NativeInterop.NativeBlock06* storage) {
        vzh(storage);
    }

    internal static unsafe Quaranor.Selection.XYData* GetXYDataAt(NativeInterop.NativeBlock06* storage, ulong position) {
        // Uses a 4-byte stride from the stored base.
        return (Quaranor.Selection.XYData*)(*(byte**)storage + position * 4ul);
    }

    internal static unsafe NativeInterop.Record8Bytes35* ResetSegmentHandle(NativeInterop.Record8Bytes35* handle) {
        *(long*)handle = 0L;
        return handle;
    }

    internal static unsafe Quaranor.Internal.GeometricNode* GetSegmentNode(NativeInterop.Record8Bytes35* handle) {
        return *(Quaranor.Internal.GeometricNode**)handle;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsDifferentItem(NativeInterop.Record8Bytes09* item, NativeInterop.Record8Bytes09* other) {
        // Compares only the first 8 bytes of the two records.
        return *(long*)item != *(long*)other;
    }

    internal static unsafe void ReleaseRowHandle(NativeInterop.RowHandle* handle) {
        // Deletes the object whose pointer is stored in handle, but leaves the stored pointer in
        // place. The column, cell, edge, face, loop and shell helpers work the same way.
        delete(*(void**)handle);
    }

    internal static unsafe void ReleaseColumnHandle(NativeInterop.ColumnHandle* handle) {
        delete(*(void**)handle);
    }

    internal static unsafe void ReleaseCellHandle(NativeInterop.CellHandle* handle) {
        delete(*(void**)handle);
    }

    internal static unsafe void ReleaseEdgeHandle(NativeInterop.EdgeHandle* handle) {
        delete(*(void**)handle);
    }

    internal static unsafe void ReleaseFaceHandle(NativeInterop.FaceHandle* handle) {
        delete(*(void**)handle);
    }

    internal static unsafe void ReleaseLoopHandle(NativeInterop.LoopHandle* handle) {
        delete(*(void**)handle);
    }

    internal static unsafe NativeInterop.QueueHandle* CopyQueueHandle(NativeInterop.QueueSource* source, NativeInterop.QueueHandle* target) {
        *(long*)target = *(long*)source;
        return target;
    }

    internal static unsafe NativeInterop.IteratorHandle* ReturnIteratorHandle(NativeInterop.IteratorHandle* handle) {
        // Identity: returns handle unchanged.
        return handle;
    }

    internal static unsafe void ReleaseShellHandle(NativeInterop.ShellHandle* handle) {
        delete(*(void**)handle);
    }

    internal static unsafe NativeInterop.NodeIterator* LookupGeometricNode(NativeInterop.RangeSource* source, NativeInterop.NodeIterator* target, Quaranor.GeometricBase** key) {
        *(void**)target = vzy(source, key);
        return target;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsLessThanGeometricKey(NativeInterop.GeometricKeyComparer* comparer, Quaranor.GeometricBase** left, Quaranor.GeometricBase** right) {
        // Orders keys by the addresses they hold, not by the objects' contents. With keys at
        // addresses 100 and 200, (100, 200) gives true, while equal addresses give false both
        // ways.
        return *left < *right;
    }
}
