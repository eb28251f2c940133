/*
 * Allocates, frees, walks and fills raw native arrays of four element kinds: 8-byte VSpacePart and
 * VSpaceImpl pointer slots, 48-byte PartDescriptor records, and 16-byte and 72-byte voxel records,
 * plus 2-byte char helpers for copying, swapping and ordering. Each Allocate helper goes through
 * AllocateElements with a per-size count limit that matches the Max helpers for that element size,
 * and each Free helper passes the whole block to delete without using its count. Cursors and
 * iterators are 8-byte records whose first word holds a raw address: Set writes it, Advance adds
 * offset times the element size, and Equals compares the addresses. The Construct and Initialize
 * helpers fill one slot, and the guarded ones pass that slot to delete if the step throws. These
 * helpers share no state; the two voxel At helpers read their array base from the first 8 bytes of
 * the allocator record.
 */
using System;
using System.Runtime.InteropServices;
using NativeInterop;
using Quaranor;
using Quaranor.Implementation;

internal partial class Module1
{
    private static unsafe void* AllocateElements(ulong count, ulong maxCount, ulong elementSize)
    {
        // A zero count yields null directly, without calling @new or xcy, so callers must accept a
        // null array for an empty request.
        if (count == 0ul)
        {
            return null;
        }
        // A count above maxCount skips @new entirely and lands in the same null branch as a failed
        // allocation, so an oversize request and an allocation failure are handled alike.
        void* memory = count <= maxCount ? @new(count * elementSize) : null;
        if (memory == null)
        {
            // Reached for an over-limit count or when @new returns null; if xcy returns, the
            // method goes on to return null.
            xcy();
        }
        return memory;
    }

    /// <summary>
    /// Returns allocator unchanged; like the other As and Forward helpers here, it only passes a
    /// pointer through with its type intact.
    /// </summary>
    internal static unsafe PartDescriptorAllocator* AsPartDescriptorAllocator(PartDescriptorAllocator* allocator)
    {
        return allocator;
    }

    internal static unsafe VSpaceImplAllocator* AsVSpaceImplAllocator(VSpaceImplAllocator* allocator)
    {
        return allocator;
    }

    /// <summary>
    /// Copies the first 8 bytes of source into target and returns target, so the cursor starts out
    /// holding whatever address the block stores in its leading word.
    /// </summary>
    internal static unsafe Record8Bytes38* CopyVSpacePartCursor(NativeBlock09* source, Record8Bytes38* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    /// <summary>
    /// Reports the same limit that the VSpacePart pointer allocators pass to AllocateElements for
    /// 8-byte slots; block is not read.
    /// </summary>
    internal static unsafe ulong MaxVSpacePartCount(NativeBlock09* block)
    {
        return 2305843009213693951ul;
    }

    /// <summary>
    /// Has no body: the pointer range and the block are left untouched, so calling it neither
    /// changes nor frees the VSpacePart objects the slots point to.
    /// </summary>
    internal static unsafe void ClearVSpacePartRange(NativeBlock09* block, VSpacePart** first, VSpacePart** last)
    {
    }

    internal static unsafe VSpacePartAllocator* AsVSpacePartAllocator(VSpacePartAllocator* allocator)
    {
        return allocator;
    }

    /// <summary>
    /// Releases the whole array with a single delete call; count is ignored, so pointer must be the
    /// start of a block from one of the VSpacePart pointer allocate helpers.
    /// </summary>
    internal static unsafe void FreeVSpacePartArray(VSpacePartAllocator* allocator, VSpacePart** pointer, ulong count)
    {
        delete((void*)pointer);
    }

    /// <summary>
    /// Copies the leading 8-byte word of the traits record into the cursor, the same pattern as
    /// CopyVSpacePartCursor but for 48-byte PartDescriptor elements.
    /// </summary>
    internal static unsafe Record8Bytes33* CopyPartDescriptorCursor(PartDescriptorAllocatorTraits* source, Record8Bytes33* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    /// <summary>
    /// Empty body; the descriptors in the range are left as they are.
    /// </summary>
    internal static unsafe void ClearPartDescriptorRange(PartDescriptorAllocatorTraits* traits, PartDescriptor* first, PartDescriptor* last)
    {
    }

    internal static unsafe PartDescriptorArrayAllocator* AsPartDescriptorArrayAllocator(PartDescriptorArrayTraits* traits, PartDescriptorArrayAllocator* allocator)
    {
        return allocator;
    }

    /// <summary>
    /// count is ignored and the block goes to delete whole, so pointer must be the start address
    /// returned by a PartDescriptor allocate helper, not an interior element.
    /// </summary>
    internal static unsafe void FreePartDescriptorArray(PartDescriptorArrayAllocator* allocator, PartDescriptor* pointer, ulong count)
    {
        delete((void*)pointer);
    }

    internal static unsafe Record8Bytes37* CopyVSpaceImplCursor(NativeBlock08* source, Record8Bytes37* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    /// <summary>
    /// Empty body, so no VSpaceImpl object referenced from the range is affected.
    /// </summary>
    internal static unsafe void ClearVSpaceImplRange(NativeBlock08* block, VSpaceImpl** first, VSpaceImpl** last)
    {
    }

    internal static unsafe VSpaceImplArrayAllocator* AsVSpaceImplArrayAllocator(VSpaceImplArrayTraits* traits, VSpaceImplArrayAllocator* allocator)
    {
        return allocator;
    }

    internal static unsafe void FreeVSpaceImplArray(VSpaceImplArrayAllocator* allocator, VSpaceImpl** pointer, ulong count)
    {
        delete((void*)pointer);
    }

    /// <summary>
    /// Frees through the VSpacePartArrayAllocator overload; as with FreeVSpacePartArray, count
    /// plays no part.
    /// </summary>
    internal static unsafe void FreeVSpacePartPointers(VSpacePartArrayAllocator* allocator, VSpacePart** pointer, ulong count)
    {
        delete((void*)pointer);
    }

    /// <summary>
    /// Allocates count 8-byte slots for VSpacePart pointers; allocator is not read. Example: a
    /// count of 4 requests 32 bytes, and a count of 0 returns null.
    /// </summary>
    internal static unsafe VSpacePart** AllocateVSpacePartArray(VSpacePartAllocator* allocator, ulong count)
    {
        return (VSpacePart**)AllocateElements(count, 2305843009213693951ul, 8ul);
    }

    internal static unsafe ulong MaxVSpacePartAllocationCount(VSpacePartAllocator* allocator)
    {
        return 2305843009213693951ul;
    }

    /// <summary>
    /// Limit for 48-byte PartDescriptor elements; it equals the maxCount that
    /// AllocatePartDescriptorArray and its siblings give AllocateElements, and 384307168202282325 ×
    /// 48 = 18446744073709551600 still fits in a ulong.
    /// </summary>
    internal static unsafe ulong MaxPartDescriptorAllocationCount(PartDescriptorAllocatorTraits* traits)
    {
        return 384307168202282325ul;
    }

    internal static unsafe void FreePartDescriptorPointers(PartDescriptorAllocator* allocator, PartDescriptor* pointer, ulong count)
    {
        delete((void*)pointer);
    }

    internal static unsafe PartDescriptorArrayAllocator* ForwardPartDescriptorArrayAllocator(PartDescriptorArrayAllocator* allocator)
    {
        return allocator;
    }

    /// <summary>
    /// Same limit as MaxVSpacePartCount, since VSpaceImpl arrays also hold 8-byte pointers; block
    /// is not read.
    /// </summary>
    internal static unsafe ulong MaxVSpaceImplCount(NativeBlock08* block)
    {
        return 2305843009213693951ul;
    }

    internal static unsafe void FreeVSpaceImplPointers(VSpaceImplAllocator* allocator, VSpaceImpl** pointer, ulong count)
    {
        delete((void*)pointer);
    }

    internal static unsafe VSpaceImplArrayAllocator* ForwardVSpaceImplArrayAllocator(VSpaceImplArrayAllocator* allocator)
    {
        return allocator;
    }

    /// <summary>
    /// Stores pointer in the cursor's first 8 bytes; the container argument is ignored, so no link
    /// to an owning container is recorded and later comparisons see only the address.
    /// </summary>
    internal static unsafe Record8Bytes38* SetVSpacePartCursor(Record8Bytes38* cursor, VSpacePart** pointer, _Container_base0* container)
    {
        *(VSpacePart***)cursor = pointer;
        return cursor;
    }

    /// <summary>
    /// Moves the stored address by offset whole 8-byte elements, and a negative offset moves
    /// backward. Example: address 0x1000 with offset 3 becomes 0x1018. No bounds are checked.
    /// </summary>
    internal static unsafe Record8Bytes38* AdvanceVSpacePartCursor(Record8Bytes38* cursor, long offset)
    {
        *(long*)cursor += offset * 8L;
        return cursor;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool VSpacePartIteratorEquals(Record8Bytes13* left, Record8Bytes13* right)
    {
        return *(long*)left == *(long*)right;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool VSpacePartIteratorNotEquals(Record8Bytes13* left, Record8Bytes13* right)
    {
        return *(long*)left != *(long*)right;
    }

    internal static unsafe Record8Bytes33* SetPartDescriptorCursor(Record8Bytes33* cursor, PartDescriptor* pointer, _Container_base0* container)
    {
        *(PartDescriptor**)cursor = pointer;
        return cursor;
    }

    /// <summary>
    /// Each step is 48 bytes, the PartDescriptor element size used by AllocatePartDescriptorArray.
    /// Example: offset 2 adds 96 bytes, and offset -1 subtracts 48.
    /// </summary>
    internal static unsafe Record8Bytes33* AdvancePartDescriptorCursor(Record8Bytes33* cursor, long offset)
    {
        *(long*)cursor += offset * 48L;
        return cursor;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool PartDescriptorIteratorEquals(Record8Bytes07* left, Record8Bytes07* right)
    {
        return *(long*)left == *(long*)right;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool PartDescriptorIteratorNotEquals(Record8Bytes07* left, Record8Bytes07* right)
    {
        return *(long*)left != *(long*)right;
    }

    internal static unsafe Record8Bytes37* SetVSpaceImplCursor(Record8Bytes37* cursor, VSpaceImpl** pointer, _Container_base0* container)
    {
        *(VSpaceImpl***)cursor = pointer;
        return cursor;
    }

    /// <summary>
    /// Same 8-byte stride as the VSpacePart cursor, because both arrays hold pointers.
    /// </summary>
    internal static unsafe Record8Bytes37* AdvanceVSpaceImplCursor(Record8Bytes37* cursor, long offset)
    {
        *(long*)cursor += offset * 8L;
        return cursor;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool VSpaceImplIteratorEquals(Record8Bytes12* left, Record8Bytes12* right)
    {
        return *(long*)left == *(long*)right;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool VSpaceImplIteratorNotEquals(Record8Bytes12* left, Record8Bytes12* right)
    {
        return *(long*)left != *(long*)right;
    }

    /// <summary>
    /// Twin of AllocateVSpacePartArray for the VSpacePartArrayAllocator type, with the same limit
    /// and the same 8-byte element size.
    /// </summary>
    internal static unsafe VSpacePart** AllocateVSpacePartPointers(VSpacePartArrayAllocator* allocator, ulong count)
    {
        return (VSpacePart**)AllocateElements(count, 2305843009213693951ul, 8ul);
    }

    internal static unsafe ulong MaxVSpacePartPointerCount(VSpacePartArrayAllocator* allocator)
    {
        return 2305843009213693951ul;
    }

    /// <summary>
    /// Allocates count PartDescriptor records of 48 bytes each; the returned memory is not written
    /// here, and allocator is not read.
    /// </summary>
    internal static unsafe PartDescriptor* AllocatePartDescriptorArray(PartDescriptorArrayAllocator* allocator, ulong count)
    {
        return (PartDescriptor*)AllocateElements(count, 384307168202282325ul, 48ul);
    }

    internal static unsafe ulong MaxPartDescriptorArrayCount(PartDescriptorArrayAllocator* allocator)
    {
        return 384307168202282325ul;
    }

    /// <summary>
    /// VSpaceImpl pointer arrays use the same 8-byte element size and limit as the VSpacePart ones,
    /// so a given count yields a block of the same size.
    /// </summary>
    internal static unsafe VSpaceImpl** AllocateVSpaceImplArray(VSpaceImplArrayAllocator* allocator, ulong count)
    {
        return (VSpaceImpl**)AllocateElements(count, 2305843009213693951ul, 8ul);
    }

    internal static unsafe ulong MaxVSpaceImplArrayCount(VSpaceImplArrayAllocator* allocator)
    {
        return 2305843009213693951ul;
    }

    /// <summary>
    /// Iterator counterpart of SetVSpacePartCursor; container is ignored.
    /// </summary>
    internal static unsafe Record8Bytes13* SetVSpacePartIterator(Record8Bytes13* iterator, VSpacePart** pointer, _Container_base0* container)
    {
        *(VSpacePart***)iterator = pointer;
        return iterator;
    }

    /// <summary>
    /// Advances by offset × 8 bytes; an offset of 0 leaves the iterator unchanged.
    /// </summary>
    internal static unsafe Record8Bytes13* AdvanceVSpacePartIterator(Record8Bytes13* iterator, long offset)
    {
        *(long*)iterator += offset * 8L;
        return iterator;
    }

    /// <summary>
    /// Empty body: neither iterator is modified, so this does not copy other into iterator.
    /// </summary>
    internal static unsafe void AssignVSpacePartIterator(Record8Bytes13* iterator, Record8Bytes13* other)
    {
    }

    internal static unsafe Record8Bytes07* SetPartDescriptorIterator(Record8Bytes07* iterator, PartDescriptor* pointer, _Container_base0* container)
    {
        *(PartDescriptor**)iterator = pointer;
        return iterator;
    }

    /// <summary>
    /// The 48-byte stride matches AdvancePartDescriptorCursor, so a cursor and an iterator over the
    /// same array move by the same amount per step.
    /// </summary>
    internal static unsafe Record8Bytes07* AdvancePartDescriptorIterator(Record8Bytes07* iterator, long offset)
    {
        *(long*)iterator += offset * 48L;
        return iterator;
    }

    internal static unsafe void AssignPartDescriptorIterator(Record8Bytes07* iterator, Record8Bytes07* other)
    {
    }

    internal static unsafe Record8Bytes12* SetVSpaceImplIterator(Record8Bytes12* iterator, VSpaceImpl** pointer, _Container_base0* container)
    {
        *(VSpaceImpl***)iterator = pointer;
        return iterator;
    }

    internal static unsafe Record8Bytes12* AdvanceVSpaceImplIterator(Record8Bytes12* iterator, long offset)
    {
        *(long*)iterator += offset * 8L;
        return iterator;
    }

    internal static unsafe void AssignVSpaceImplIterator(Record8Bytes12* iterator, Record8Bytes12* other)
    {
    }

    /// <summary>
    /// Same limit that AllocateVSpacePartPointers passes to AllocateElements.
    /// </summary>
    internal static unsafe ulong MaxVSpacePartCountLimit(VSpacePartArrayAllocator* allocator)
    {
        return 2305843009213693951ul;
    }

    /// <summary>
    /// Allocates count 48-byte PartDescriptor records, not 8-byte pointer slots, with the same
    /// limit as AllocatePartDescriptorArray.
    /// </summary>
    internal static unsafe PartDescriptor* AllocatePartDescriptorPointers(PartDescriptorAllocator* allocator, ulong count)
    {
        return (PartDescriptor*)AllocateElements(count, 384307168202282325ul, 48ul);
    }

    internal static unsafe ulong MaxPartDescriptorPointerCount(PartDescriptorAllocator* allocator)
    {
        return 384307168202282325ul;
    }

    /// <summary>
    /// Allocates 8-byte VSpaceImpl pointer slots; the result for a given count matches
    /// AllocateVSpaceImplArray.
    /// </summary>
    internal static unsafe VSpaceImpl** AllocateVSpaceImplPointers(VSpaceImplAllocator* allocator, ulong count)
    {
        return (VSpaceImpl**)AllocateElements(count, 2305843009213693951ul, 8ul);
    }

    internal static unsafe ulong MaxVSpaceImplPointerCount(VSpaceImplAllocator* allocator)
    {
        return 2305843009213693951ul;
    }

    internal static unsafe ulong MaxPartDescriptorCountLimit(PartDescriptorAllocator* allocator)
    {
        return 384307168202282325ul;
    }

    internal static unsafe ulong MaxVSpaceImplCountLimit(VSpaceImplAllocator* allocator)
    {
        return 2305843009213693951ul;
    }

    internal static unsafe ushort* AsWideCharPointer(ushort* value)
    {
        return value;
    }

    /// <summary>
    /// Copies one 2-byte value from value into pointer, and a null pointer skips the copy but still
    /// counts as success. If the copy throws, for example because value cannot be read, constructed
    /// stays false and the finally block passes pointer to delete, as both arguments, before the
    /// exception continues upward.
    /// </summary>
    internal static unsafe void ConstructWideCharGuarded(UInt16Allocator* allocator, ushort* pointer, ushort* value)
    {
        bool constructed = false;
        try
        {
            if (pointer != null)
            {
                *pointer = *value;
            }
            // Set only after the copy finishes, so the finally block cleans up only when the copy
            // did not complete.
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)pointer, (void*)pointer);
            }
        }
    }

    /// <summary>
    /// Same copy as ConstructWideCharGuarded but without try/finally, so an exception during the
    /// copy leaves pointer entirely to the caller.
    /// </summary>
    internal static unsafe void ConstructWideCharNoCleanup(UInt16Allocator* allocator, ushort* pointer, ushort* value)
    {
        if (pointer != null)
        {
            *pointer = *value;
        }
    }

    internal static unsafe VSpacePart** AsVSpacePartPointer(VSpacePart** value)
    {
        return value;
    }

    /// <summary>
    /// Copies one VSpacePart pointer into the slot at pointer; only the 8-byte address is copied,
    /// so the VSpacePart it points to ends up referenced from both places. On an exception the slot
    /// goes to delete, as in ConstructWideCharGuarded.
    /// </summary>
    internal static unsafe void ConstructVSpacePartGuarded(VSpacePartAllocator* allocator, VSpacePart** pointer, VSpacePart** value)
    {
        bool constructed = false;
        try
        {
            if (pointer != null)
            {
                *pointer = *value;
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)pointer, (void*)pointer);
            }
        }
    }

    internal static unsafe void ConstructVSpacePartUnchecked(VSpacePartAllocator* allocator, VSpacePart** pointer, VSpacePart** value)
    {
        if (pointer != null)
        {
            *pointer = *value;
        }
    }

    /// <summary>
    /// Hands the span to roz along with a default value and the nonscalar tag, which is also the
    /// tag PartDescriptorIteratorTag reports for this element type.
    /// </summary>
    internal static unsafe void DestroyPartDescriptorSpan(PartDescriptor* first, ulong count, PartDescriptorArrayAllocator* allocator)
    {
        roz(first, count, allocator, default, default(_Nonscalar_ptr_iterator_tag));
    }

    /// <summary>
    /// Empty body; neither the range nor allocator is used.
    /// </summary>
    internal static unsafe void DestroyVSpacePartRange(VSpacePart** first, VSpacePart** last, VSpacePartAllocator* allocator)
    {
    }

    internal static unsafe void DestroyPartDescriptorRange(PartDescriptor* first, PartDescriptor* last, PartDescriptorArrayAllocator* allocator)
    {
    }

    internal static unsafe void DestroyVSpaceImplRange(VSpaceImpl** first, VSpaceImpl** last, VSpaceImplArrayAllocator* allocator)
    {
    }

    /// <summary>
    /// hint is ignored, so the result is the same as AllocateVSpacePartArray for the same count.
    /// </summary>
    internal static unsafe VSpacePart** AllocateVSpacePartArrayWithHint(ulong count, VSpacePart** hint)
    {
        return (VSpacePart**)AllocateElements(count, 2305843009213693951ul, 8ul);
    }

    internal static unsafe PartDescriptor* AllocatePartDescriptorArrayWithHint(ulong count, PartDescriptor* hint)
    {
        return (PartDescriptor*)AllocateElements(count, 384307168202282325ul, 48ul);
    }

    internal static unsafe VSpaceImpl** AllocateVSpaceImplArrayWithHint(ulong count, VSpaceImpl** hint)
    {
        return (VSpaceImpl**)AllocateElements(count, 2305843009213693951ul, 8ul);
    }

    /// <summary>
    /// Distance in 2-byte elements between two raw addresses: the byte difference is halved with an
    /// arithmetic shift. Example: 0x2010 minus 0x2000 is 16 bytes, giving 8; the other way round,
    /// -16 &gt;&gt; 1 gives -8, so the sign is kept. The two records have different types, but both
    /// must hold an address in their first 8 bytes.
    /// </summary>
    internal static unsafe long WideCharCursorDifference(Record8Bytes48* left, Record8Bytes25* right)
    {
        return (*(long*)left - *(long*)right) >> 1;
    }

    internal static unsafe long WideCharIteratorDifference(Record8Bytes25* left, Record8Bytes25* right)
    {
        return (*(long*)left - *(long*)right) >> 1;
    }

    internal static unsafe void AssignWideCharIterator(Record8Bytes25* iterator, Record8Bytes25* other)
    {
    }

    /// <summary>
    /// Exchanges two bytes through a temporary; if left and right are the same address, the value
    /// is left unchanged.
    /// </summary>
    internal static unsafe void SwapBytes(byte* left, byte* right)
    {
        byte temporary = *left;
        *left = *right;
        *right = temporary;
    }

    internal static unsafe void SwapWideChars(ushort* left, ushort* right)
    {
        ushort temporary = *left;
        *left = *right;
        *right = temporary;
    }

    internal static unsafe void SwapUInts(uint* left, uint* right)
    {
        uint temporary = *left;
        *left = *right;
        *right = temporary;
    }

    internal static unsafe ushort* ForwardWideCharPointer(ushort* argument)
    {
        return argument;
    }

    /// <summary>
    /// The same guarded one-element copy as ConstructWideCharGuarded, taking a UInt16SlotAllocator
    /// that is not read.
    /// </summary>
    internal static unsafe void ConstructWideCharArrayGuarded(UInt16SlotAllocator* allocator, ushort* pointer, ushort* value)
    {
        bool constructed = false;
        try
        {
            if (pointer != null)
            {
                *pointer = *value;
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)pointer, (void*)pointer);
            }
        }
    }

    internal static unsafe ushort* ForwardWideCharArrayPointer(ushort* argument)
    {
        return argument;
    }

    internal static unsafe void ConstructWideCharArrayUnchecked(UInt16SlotAllocator* allocator, ushort* pointer, ushort* value)
    {
        if (pointer != null)
        {
            *pointer = *value;
        }
    }

    internal static unsafe VSpacePart** ForwardVSpacePartPointer(VSpacePart** argument)
    {
        return argument;
    }

    internal static unsafe void ConstructVSpacePartPointerGuarded(VSpacePartArrayAllocator* allocator, VSpacePart** pointer, VSpacePart** value)
    {
        bool constructed = false;
        try
        {
            if (pointer != null)
            {
                *pointer = *value;
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)pointer, (void*)pointer);
            }
        }
    }

    internal static unsafe VSpacePart** ForwardVSpacePartArrayPointer(VSpacePart** argument)
    {
        return argument;
    }

    internal static unsafe void ConstructVSpacePartPointerUnchecked(VSpacePartArrayAllocator* allocator, VSpacePart** pointer, VSpacePart** value)
    {
        if (pointer != null)
        {
            *pointer = *value;
        }
    }

    /// <summary>
    /// Always returns null; the argument is not read.
    /// </summary>
    internal static unsafe VSpacePart** NullVSpacePartPointer(VSpacePart** pointer)
    {
        return null;
    }

    /// <summary>
    /// Marks pointer-to-pointer ranges with the scalar tag, while PartDescriptorIteratorTag returns
    /// the nonscalar tag; the tagged Destroy overloads below accept either tag without using it.
    /// </summary>
    internal static unsafe _Scalar_ptr_iterator_tag VSpacePartIteratorTag(VSpacePart** first, VSpacePart** last)
    {
        return default(_Scalar_ptr_iterator_tag);
    }

    internal static unsafe PartDescriptor* NullPartDescriptorPointer(PartDescriptor* pointer)
    {
        return null;
    }

    internal static unsafe _Nonscalar_ptr_iterator_tag PartDescriptorIteratorTag(PartDescriptor* first, PartDescriptor* last)
    {
        return default(_Nonscalar_ptr_iterator_tag);
    }

    internal static unsafe VSpaceImpl** NullVSpaceImplPointer(VSpaceImpl** pointer)
    {
        return null;
    }

    internal static unsafe _Scalar_ptr_iterator_tag VSpaceImplIteratorTag(VSpaceImpl** first, VSpaceImpl** last)
    {
        return default(_Scalar_ptr_iterator_tag);
    }

    internal static unsafe void DestroyVSpacePartRange(VSpacePart** first, VSpacePart** last, VSpacePartAllocator* allocator, _Scalar_ptr_iterator_tag tag)
    {
    }

    internal static unsafe void DestroyPartDescriptorRange(PartDescriptor* first, PartDescriptor* last, PartDescriptorArrayAllocator* allocator, _Nonscalar_ptr_iterator_tag tag)
    {
    }

    internal static unsafe void DestroyVSpaceImplRange(VSpaceImpl** first, VSpaceImpl** last, VSpaceImplArrayAllocator* allocator, _Scalar_ptr_iterator_tag tag)
    {
    }

    /// <summary>
    /// Forwards to rpz with the nonscalar tag and returns its result unchanged.
    /// </summary>
    internal static unsafe PartDescriptor* CopyPartDescriptorRange(PartDescriptor* first, PartDescriptor* last, PartDescriptor* destination, PartDescriptorArrayAllocator* allocator)
    {
        return rpz(first, last, destination, allocator, default, default(_Nonscalar_ptr_iterator_tag));
    }

    internal static unsafe void AssignWideCharArrayValue(UInt16SlotAllocator* allocator, ushort* pointer, ushort* value)
    {
        if (pointer != null)
        {
            *pointer = *value;
        }
    }

    internal static unsafe void AssignVSpacePartPointerValue(VSpacePartArrayAllocator* allocator, VSpacePart** pointer, VSpacePart** value)
    {
        if (pointer != null)
        {
            *pointer = *value;
        }
    }

    /// <summary>
    /// Runs rhx on the slot at pointer with no source value, and a null pointer skips the call. If
    /// rhx throws, the slot is passed to delete before the exception propagates.
    /// </summary>
    internal static unsafe void InitializePartDescriptor(PartDescriptorArrayAllocator* allocator, PartDescriptor* pointer)
    {
        bool constructed = false;
        try
        {
            if (pointer != null)
            {
                rhx(pointer);
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)pointer, (void*)pointer);
            }
        }
    }

    /// <summary>
    /// Reads the address stored in the cursor's first 8 bytes as a char pointer.
    /// </summary>
    internal static unsafe ushort* WideCharCursorToPointer(Record8Bytes48* cursor)
    {
        return *(ushort**)cursor;
    }

    internal static unsafe byte* ForwardBytePointer(byte* argument)
    {
        return argument;
    }

    internal static unsafe ushort* ForwardWideCharValuePointer(ushort* argument)
    {
        return argument;
    }

    internal static unsafe uint* ForwardUIntPointer(uint* argument)
    {
        return argument;
    }

    /// <summary>
    /// Hands the half-open range to rql with a default third argument; no other work is done here.
    /// </summary>
    internal static unsafe void SortWideChars(ushort* first, ushort* last)
    {
        rql(first, last, default);
    }

    internal static unsafe void ConstructWideCharArrayWithCleanup(UInt16SlotAllocator* allocator, ushort* pointer, ushort* value)
    {
        bool constructed = false;
        try
        {
            if (pointer != null)
            {
                *pointer = *value;
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)pointer, (void*)pointer);
            }
        }
    }

    internal static unsafe void ConstructVSpacePartPointerGuarded2(VSpacePartArrayAllocator* allocator, VSpacePart** pointer, VSpacePart** value)
    {
        bool constructed = false;
        try
        {
            if (pointer != null)
            {
                *pointer = *value;
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)pointer, (void*)pointer);
            }
        }
    }

    /// <summary>
    /// Empty body; the slot is neither cleared nor freed.
    /// </summary>
    internal static unsafe void ReleasePartDescriptorArraySlot(PartDescriptorArrayAllocator* allocator, PartDescriptor* pointer)
    {
    }

    internal static unsafe PartDescriptor* ForwardPartDescriptorPointer(PartDescriptor* argument)
    {
        return argument;
    }

    internal static unsafe void InitializePartDescriptorGuarded(PartDescriptorAllocator* allocator, PartDescriptor* pointer)
    {
        bool constructed = false;
        try
        {
            if (pointer != null)
            {
                rhx(pointer);
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)pointer, (void*)pointer);
            }
        }
    }

    internal static unsafe void InitializePartDescriptorWithCleanup(PartDescriptorAllocator* allocator, PartDescriptor* pointer)
    {
        bool constructed = false;
        try
        {
            if (pointer != null)
            {
                rhx(pointer);
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)pointer, (void*)pointer);
            }
        }
    }

    internal static unsafe void SwapWideCharValues(ushort* left, ushort* right)
    {
        ushort temporary = *left;
        *left = *right;
        *right = temporary;
    }

    internal static unsafe ushort** ForwardWideCharPointerPointer(ushort** argument)
    {
        return argument;
    }

    internal static unsafe ushort* ForwardWideCharSource(ushort* source)
    {
        return source;
    }

    /// <summary>
    /// Always returns null; the char pointer argument is not read.
    /// </summary>
    internal static unsafe long* NullLongPointer(ushort* pointer)
    {
        return null;
    }

    internal static unsafe void ReleasePartDescriptorSlot(PartDescriptorAllocator* allocator, PartDescriptor* pointer)
    {
    }

    /// <summary>
    /// Calls rhx with both pointer and value, unlike InitializePartDescriptor, which passes only
    /// pointer; value itself is not checked for null here.
    /// </summary>
    internal static unsafe void AssignPartDescriptorGuarded(PartDescriptorArrayAllocator* allocator, PartDescriptor* pointer, PartDescriptor* value)
    {
        bool constructed = false;
        try
        {
            if (pointer != null)
            {
                rhx(pointer, value);
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)pointer, (void*)pointer);
            }
        }
    }

    /// <summary>
    /// Puts the three values in ascending order in place, so that afterwards *first &lt;= *middle
    /// &lt;= *last. Example: 5, 3, 1 becomes 3, 5, 1 after the first swap, then 3, 1, 5 after the
    /// second, then 1, 3, 5 after the third.
    /// </summary>
    internal static unsafe void MedianOfThreeWideChars(ushort* first, ushort* middle, ushort* last)
    {
        if (*middle < *first)
        {
            SwapWideChars(first, middle);
        }
        // Once first and middle are in order, a smaller last is swapped down, but the new middle
        // may then be below first, which the inner check handles. If last is not below middle, all
        // three are already in order.
        if (*last < *middle)
        {
            SwapWideChars(middle, last);
            if (*middle < *first)
            {
                SwapWideChars(first, middle);
            }
        }
    }

    internal static unsafe ushort** ForwardWideCharPointerRef(ushort** argument)
    {
        return argument;
    }

    internal static unsafe void ReleasePartDescriptorEntry(PartDescriptorAllocator* allocator, PartDescriptor* pointer)
    {
    }

    internal static unsafe PartDescriptor* ForwardPartDescriptorValue(PartDescriptor* argument)
    {
        return argument;
    }

    /// <summary>
    /// Same as AssignPartDescriptorGuarded, with a PartDescriptorAllocator that is not read.
    /// </summary>
    internal static unsafe void ConstructPartDescriptorGuarded(PartDescriptorAllocator* allocator, PartDescriptor* pointer, PartDescriptor* value)
    {
        bool constructed = false;
        try
        {
            if (pointer != null)
            {
                rhx(pointer, value);
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)pointer, (void*)pointer);
            }
        }
    }

    internal static unsafe void ConstructPartDescriptorWithCleanup(PartDescriptorAllocator* allocator, PartDescriptor* pointer, PartDescriptor* value)
    {
        bool constructed = false;
        try
        {
            if (pointer != null)
            {
                rhx(pointer, value);
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)pointer, (void*)pointer);
            }
        }
    }

    /// <summary>
    /// Empty body; the processor is neither read nor changed.
    /// </summary>
    internal static unsafe void ReleaseVoxelProcessorState(DrawVoxelsProcessor* processor)
    {
    }

    internal static unsafe void ResetVoxelProcessorState(DrawVoxelsProcessor* processor)
    {
    }

    internal static unsafe void FinalizeVoxelProcessorState(DrawVoxelsProcessor* processor)
    {
    }

    /// <summary>
    /// Scales a size and rounds up. Example: 10 × 0.25 = 2.5 gives 3, while FloorScaledSize gives
    /// 2, and 10 × 1.5 = 15 gives 15 in both. sourceSize is converted to double first, so values
    /// above 2^53 are rounded before the multiply.
    /// </summary>
    internal static ulong CeilingScaledSize(ulong sourceSize, double scale)
    {
        return (ulong)Math.Ceiling(sourceSize * scale);
    }

    internal static ulong FloorScaledSize(ulong sourceSize, double scale)
    {
        return (ulong)Math.Floor(sourceSize * scale);
    }

    /// <summary>
    /// Passes the allocator to rsz and does nothing else.
    /// </summary>
    internal static unsafe void DisposeVoxelCountAllocator(VoxelCountAllocator* allocator)
    {
        rsz(allocator);
    }

    /// <summary>
    /// Copies the allocator's first 8 bytes, which hold the same base address VoxelCountAt reads,
    /// so the iterator starts at element 0.
    /// </summary>
    internal static unsafe Record8Bytes31* CopyVoxelCountAllocatorCursor(VoxelCountAllocator* source, Record8Bytes31* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    /// <summary>
    /// The element address is the base pointer stored in the allocator's first 8 bytes plus
    /// position × 16. Example: position 3 gives base + 48. position is not checked against any
    /// length.
    /// </summary>
    internal static unsafe VoxelCountHeader.DestVoxelCount* VoxelCountAt(VoxelCountAllocator* allocator, ulong position)
    {
        return (VoxelCountHeader.DestVoxelCount*)(*(byte**)allocator + position * 16ul);
    }

    /// <summary>
    /// ORs the flag into bit 0 of the record's first byte: true sets the bit, and false leaves the
    /// byte as it was, so this helper can set the flag but never clear it.
    /// </summary>
    internal static unsafe void SetVoxelCountFlag(VoxelCountHeader.DestVoxelCount* count, [MarshalAs(UnmanagedType.U1)] bool value)
    {
        *(byte*)count |= value ? (byte)1 : (byte)0;
    }

    internal static unsafe VoxelCountHeader.DestVoxelCount* VoxelCountIteratorValue(Record8Bytes31* iterator)
    {
        return *(VoxelCountHeader.DestVoxelCount**)iterator;
    }

    /// <summary>
    /// Moves forward one 16-byte record, the size VoxelCountAt uses.
    /// </summary>
    internal static unsafe Record8Bytes31* AdvanceVoxelCountIterator(Record8Bytes31* iterator)
    {
        *(long*)iterator += 16L;
        return iterator;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool VoxelCountCursorNotEquals(Record8Bytes05* left, Record8Bytes05* right)
    {
        return *(long*)left != *(long*)right;
    }

    internal static unsafe void DisposeDestVoxelInfoAllocator(DestVoxelInfoAllocator* allocator)
    {
        rtl(allocator);
    }

    internal static unsafe Record8Bytes32* CopyDestVoxelInfoAllocatorCursor(DestVoxelInfoAllocator* source, Record8Bytes32* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    /// <summary>
    /// Works like VoxelCountAt but with 72-byte DestVoxelInfo records, so position 2 gives base +
    /// 144.
    /// </summary>
    internal static unsafe DrawVoxelsProcessor.DestVoxelInfo* DestVoxelInfoAt(DestVoxelInfoAllocator* allocator, ulong position)
    {
        return (DrawVoxelsProcessor.DestVoxelInfo*)(*(byte**)allocator + position * 72ul);
    }

    /// <summary>
    /// Same OR-only behaviour as SetVoxelCountFlag: false never clears bit 0.
    /// </summary>
    internal static unsafe void SetVoxelCountGroupFlag(VoxelCountGroup.DestVoxelCount* count, [MarshalAs(UnmanagedType.U1)] bool value)
    {
        *(byte*)count |= value ? (byte)1 : (byte)0;
    }

    internal static unsafe DrawVoxelsProcessor.DestVoxelInfo* DestVoxelInfoIteratorValue(Record8Bytes32* iterator)
    {
        return *(DrawVoxelsProcessor.DestVoxelInfo**)iterator;
    }

    /// <summary>
    /// One step forward is 72 bytes, matching DestVoxelInfoAt.
    /// </summary>
    internal static unsafe Record8Bytes32* AdvanceDestVoxelInfoIterator(Record8Bytes32* iterator)
    {
        *(long*)iterator += 72L;
        return iterator;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool DestVoxelInfoCursorNotEquals(Record8Bytes06* left, Record8Bytes06* right)
    {
        return *(long*)left != *(long*)right;
    }

    internal static unsafe VoxelCountAllocatorTraits* AsVoxelCountAllocatorTraits(VoxelCountAllocatorTraits* traits)
    {
        return traits;
    }

    internal static unsafe VoxelCountArrayAllocator* ForwardVoxelCountArray(VoxelCountPointerTraits* traits, VoxelCountArrayAllocator* allocator)
    {
        return allocator;
    }

    /// <summary>
    /// container is ignored; only the address is stored.
    /// </summary>
    internal static unsafe Record8Bytes31* SetVoxelCountIterator(Record8Bytes31* iterator, VoxelCountHeader.DestVoxelCount* pointer, _Container_base0* container)
    {
        *(VoxelCountHeader.DestVoxelCount**)iterator = pointer;
        return iterator;
    }

    internal static unsafe VoxelCountHeader.DestVoxelCount* VoxelCountIteratorPointer(Record8Bytes31* iterator)
    {
        return *(VoxelCountHeader.DestVoxelCount**)iterator;
    }

    /// <summary>
    /// Takes the same 16-byte step as AdvanceVoxelCountIterator, on the cursor record type that
    /// VoxelCountCursorEquals compares.
    /// </summary>
    internal static unsafe Record8Bytes05* AdvanceVoxelCountCursor(Record8Bytes05* cursor)
    {
        *(long*)cursor += 16L;
        return cursor;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool VoxelCountCursorEquals(Record8Bytes05* left, Record8Bytes05* right)
    {
        return *(long*)left == *(long*)right;
    }

    internal static unsafe DestVoxelInfoAllocatorTraits* AsDestVoxelInfoAllocatorTraits(DestVoxelInfoAllocatorTraits* traits)
    {
        return traits;
    }

    internal static unsafe DestVoxelInfoArrayAllocator* ForwardDestVoxelInfoArray(DestVoxelInfoPointerTraits* traits, DestVoxelInfoArrayAllocator* allocator)
    {
        return allocator;
    }

    internal static unsafe Record8Bytes32* SetDestVoxelInfoIterator(Record8Bytes32* iterator, DrawVoxelsProcessor.DestVoxelInfo* pointer, _Container_base0* container)
    {
        *(DrawVoxelsProcessor.DestVoxelInfo**)iterator = pointer;
        return iterator;
    }

    internal static unsafe DrawVoxelsProcessor.DestVoxelInfo* DestVoxelInfoIteratorPointer(Record8Bytes32* iterator)
    {
        return *(DrawVoxelsProcessor.DestVoxelInfo**)iterator;
    }

    internal static unsafe Record8Bytes06* AdvanceDestVoxelInfoCursor(Record8Bytes06* cursor)
    {
        *(long*)cursor += 72L;
        return cursor;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool DestVoxelInfoCursorEquals(Record8Bytes06* left, Record8Bytes06* right)
    {
        return *(long*)left == *(long*)right;
    }

    internal static unsafe VoxelCountHeader.DestVoxelCount* ForwardVoxelCountPointer(VoxelCountHeader.DestVoxelCount* value)
    {
        return value;
    }

    internal static unsafe DrawVoxelsProcessor.DestVoxelInfo* ForwardDestVoxelInfoPointer(DrawVoxelsProcessor.DestVoxelInfo* value)
    {
        return value;
    }

    /// <summary>
    /// Limit for 16-byte voxel count records; 1152921504606846975 × 16 = 18446744073709551600 fits
    /// in a ulong.
    /// </summary>
    internal static unsafe ulong MaxVoxelCountAllocationCount(VoxelCountAllocator* allocator)
    {
        return 1152921504606846975ul;
    }

    internal static unsafe void ClearVoxelCountRange(VoxelCountAllocator* allocator, VoxelCountHeader.DestVoxelCount* first, VoxelCountHeader.DestVoxelCount* last)
    {
    }

    internal static unsafe VoxelCountArrayAllocator* AsVoxelCountArrayAllocator(VoxelCountArrayAllocator* allocator)
    {
        return allocator;
    }

    /// <summary>
    /// count is ignored, and the block is freed as a whole.
    /// </summary>
    internal static unsafe void FreeVoxelCountArray(VoxelCountArrayAllocator* allocator, VoxelCountHeader.DestVoxelCount* pointer, ulong count)
    {
        delete((void*)pointer);
    }

    /// <summary>
    /// Moves by offset 16-byte records; a negative offset moves back, and no bounds are checked.
    /// </summary>
    internal static unsafe Record8Bytes31* AdvanceVoxelCountIteratorBy(Record8Bytes31* iterator, long offset)
    {
        *(long*)iterator += offset * 16L;
        return iterator;
    }

    /// <summary>
    /// Cursor form of SetVoxelCountIterator; container is ignored.
    /// </summary>
    internal static unsafe Record8Bytes05* SetVoxelCountCursor(Record8Bytes05* cursor, VoxelCountHeader.DestVoxelCount* pointer, _Container_base0* container)
    {
        *(VoxelCountHeader.DestVoxelCount**)cursor = pointer;
        return cursor;
    }
}
