/*
 * Typed raw-memory support routines for buffers of fixed-size native records of 8, 16, 24, 32 and
 * 56 bytes per element. The allocation helpers check a requested count against a per-type maximum
 * before multiplying it by the element size, and the max-count queries return those same bounds.
 * The iterator helpers keep one raw address in the first 8 bytes of a record, step it by the
 * element size, compare it, and turn the difference of two addresses back into an element count.
 * Two read helpers pull a whole attribute block from a stream into caller-owned storage and call
 * tjj with the monitor only when the full byte count arrived. The rest are pointer swaps,
 * construct-in-place routines with cleanup when a step throws, and pass-through or
 * constant-returning members.
 */
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

using boost;
using Quaranor;
using Quaranor.Internal;
using Quaranor.Internal.Zip7;
using Quaranor.Internal.Zlib;
using NativeInterop;
using Utilities;
using InputAttributeDescriptor = Quaranor.Internal.VSpaceLoader.InputAttributeDescriptor;

internal partial class Module1
{
    internal static unsafe AttrPerPhaseDescriptor* tsr(AttrPerPhaseAllocator* a, ulong _Count)
    {
        void* v1 = null;
        if (_Count != 0)
        {
            if (0x07FFFFFFFFFFFFFFu < _Count || (v1 = @new(_Count * 32u)) == null)
            {
                Module1.xcy();
                return null;
            }
        }
        return (AttrPerPhaseDescriptor*)v1;
    }

    /// <summary>
    /// Reports the largest count that tsr and tvo accept for 32-byte records, a constant regardless
    /// of the allocator passed.
    /// </summary>
    internal static unsafe ulong tss(AttrPerPhaseAllocator* _Al)
    {
        return 0x07FFFFFFFFFFFFFFu;
    }

    /// <summary>
    /// Constant maximum count for 16-byte elements (2^60 − 1), equal to the bound tvk and tvm check
    /// before multiplying by 16.
    /// </summary>
    internal static unsafe ulong tst(AzsAllocator* a)
    {
        return 0x0FFFFFFFFFFFFFFFu;
    }

    /// <summary>
    /// Constant maximum count for 8-byte elements (2^61 − 1), the same bound tvl checks before
    /// multiplying by 8.
    /// </summary>
    internal static unsafe ulong tsu(LzmaStreamBlockAllocator* a)
    {
        return 0x1FFFFFFFFFFFFFFFu;
    }

    /// <summary>
    /// Same 16-byte-element bound as tst, equal to the limit tvm applies to KrElement allocations.
    /// </summary>
    internal static unsafe ulong tsv(KrBlockAllocator* a)
    {
        return 0x0FFFFFFFFFFFFFFFu;
    }

    /// <summary>
    /// Maximum count for 24-byte elements: 0x0AAAAAAAAAAAAAAA is 2^64 divided by 24 rounded down,
    /// the bound tvn checks for Element24 allocations.
    /// </summary>
    internal static unsafe ulong tsw(TbAllocatorBase* a)
    {
        return 0x0AAAAAAAAAAAAAAAu;
    }

    /// <summary>
    /// Same 32-byte bound as tss, for the same allocator type.
    /// </summary>
    internal static unsafe ulong tsx(AttrPerPhaseAllocator* a)
    {
        return 0x07FFFFFFFFFFFFFFu;
    }

    /// <summary>
    /// Reads dataCount × datumSize bytes from a ZIstream straight into the buffer whose address
    /// sits in the first 8 bytes of the AttributeStorage. The uze value is sampled before the read;
    /// success needs uzf to report false and uzd to equal the requested byte count, and only then
    /// is tjj given the fresh uze value and the earlier one and true returned. For example 1000
    /// items of 12 bytes request 12000 bytes; if uzd gives 11988 instead, false is returned and tjj
    /// is never called.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ttk(ZIstream* input, ProgressMonitorImpl* monitor, AttributeStorage* ah, ulong dataCount, ulong datumSize)
    {
        ulong v2;
        ulong v3;
        v2 = Module1.uze(input);
        v3 = dataCount * datumSize;
        Module1.uzc(input, *(long*)ah, v3);
        if (!Module1.uzf(input) && Module1.uzd(input) == v3)
        {
            Module1.tjj(monitor, Module1.uze(input), v2);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same read-and-report sequence as ttk for an IStreamAdapter: pwc is sampled before and after,
    /// pwf receives the destination address and byte count, and StreamHasFailed plus pwe decide
    /// success; a false result leaves the monitor untouched.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ttl(IStreamAdapter* input, ProgressMonitorImpl* monitor, AttributeStorage* ah, ulong dataCount, ulong datumSize)
    {
        ulong v2;
        ulong v3;
        v2 = Module1.pwc(input);
        v3 = dataCount * datumSize;
        Module1.pwf(input, *(long*)ah, v3);
        if (!Module1.StreamHasFailed(input) && Module1.pwe(input) == v3)
        {
            Module1.tjj(monitor, Module1.pwc(input), v2);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Reports any two Rx allocators as equal whatever their contents; tuj is the matching opposite
    /// that always answers false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ttn(RxAllocator* _Left, RxAllocator* _Right)
    {
        return true;
    }

    /// <summary>
    /// Exchanges the two EdElement pointers through a temporary, copying the raw 8-byte value; twi
    /// does the same.
    /// </summary>
    internal static unsafe void tto(EdElement** _Left, EdElement** _Right)
    {
        EdElement* v1;
        v1 = *_Left;
        *(long*)_Left = *(long*)_Right;
        *_Right = v1;
    }

    /// <summary>
    /// Returns its argument unchanged; tui is identical.
    /// </summary>
    internal static unsafe NativeBlock17* ttp(NativeBlock17* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Any two Tb allocators compare equal; tun is the matching opposite.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ttq(TbAllocator* _Left, TbAllocator* _Right)
    {
        return true;
    }

    /// <summary>
    /// Swaps two Element24 pointers; identical to twk.
    /// </summary>
    internal static unsafe void ttr(Element24** _Left, Element24** _Right)
    {
        Element24* v1;
        v1 = *_Left;
        *(long*)_Left = *(long*)_Right;
        *_Right = v1;
    }

    internal static unsafe NativeBlock19* tts(NativeBlock19* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Forwards the range start, count and allocator to twn together with null and a freshly
    /// defaulted tag value, which carries no data of its own. tub, tuq and tuw follow the same
    /// pattern for their element types through twu, txd and txg.
    /// </summary>
    internal static unsafe void ttt(InputAttributeDescriptor* _First, ulong _Count, InputDescriptorBlockAllocator* _Al)
    {
        _Nonscalar_ptr_iterator_tag v2;
        _Nonscalar_ptr_iterator_tag v3 = default(_Nonscalar_ptr_iterator_tag);
        v2 = v3;
        Module1.twn(_First, _Count, _Al, null, v2);
    }

    /// <summary>
    /// Any two PerPhase allocators compare equal; tut always answers false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ttv(PerPhaseAllocator* _Left, PerPhaseAllocator* _Right)
    {
        return true;
    }

    /// <summary>
    /// Swaps two AttrPerPhaseDescriptor pointers; twq is identical.
    /// </summary>
    internal static unsafe void ttw(AttrPerPhaseDescriptor** _Left, AttrPerPhaseDescriptor** _Right)
    {
        AttrPerPhaseDescriptor* v1;
        v1 = *_Left;
        *(long*)_Left = *(long*)_Right;
        *_Right = v1;
    }

    internal static unsafe Element24* ttx(Element24* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Returns the pointer it receives with no side effect, like tty, ttz and tuf.
    /// </summary>
    internal static unsafe AzsElement* tty(AzsElement* _Val)
    {
        return _Val;
    }

    internal static unsafe AzsElement* ttz(AzsElement* _Arg)
    {
        return _Arg;
    }

    internal static unsafe void tub(AzsElement* _First, ulong _Count, AzsBlockAllocator* _Al)
    {
        _Nonscalar_ptr_iterator_tag v2;
        _Nonscalar_ptr_iterator_tag v3 = default(_Nonscalar_ptr_iterator_tag);
        v2 = v3;
        Module1.twu(_First, _Count, _Al, null, v2);
    }

    internal static unsafe LzmaIStream** tuc(LzmaIStream** _Val)
    {
        return _Val;
    }

    internal static unsafe LzmaIStream** tud(LzmaIStream** _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Stores the pointer held in *_V0 into the slot at _Ptr. The success flag is set only after
    /// the store, so the finally block calls delete on the slot only if the store threw; a null
    /// _Ptr skips the store, sets the flag and deletes nothing. twv and tyu repeat this sequence.
    /// </summary>
    internal static unsafe void tue(LzmaStreamIterator* a, LzmaIStream** _Ptr, LzmaIStream** _V0)
    {
        LzmaIStream** v2 = _Ptr;
        bool v3 = false;
        try
        {
            if (_Ptr != null)
                *(long*)_Ptr = *(long*)_V0;
            v3 = true;
        }
        finally
        {
            if (v3 == false)
                Module1.delete(v2, _Ptr);
        }
    }

    internal static unsafe KrElement* tuf(KrElement* _Val)
    {
        return _Val;
    }

    internal static unsafe NativeBlock17* tui(NativeBlock17* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Opposite of ttn: two Rx allocators are never reported as different.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool tuj(RxAllocator* _Left, RxAllocator* _Right)
    {
        return false;
    }

    internal static unsafe NativeBlock19* tum(NativeBlock19* _Arg)
    {
        return _Arg;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool tun(TbAllocator* _Left, TbAllocator* _Right)
    {
        return false;
    }

    internal static unsafe void tuq(Element24* _First, ulong _Count, TbAllocator* _Al)
    {
        _Nonscalar_ptr_iterator_tag v2;
        _Nonscalar_ptr_iterator_tag v3 = default(_Nonscalar_ptr_iterator_tag);
        v2 = v3;
        Module1.txd(_First, _Count, _Al, null, v2);
    }

    internal static unsafe Element24* tus(Element24* _Arg)
    {
        return _Arg;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool tut(PerPhaseAllocator* _Left, PerPhaseAllocator* _Right)
    {
        return false;
    }

    internal static unsafe void tuw(AttrPerPhaseDescriptor* _First, ulong _Count, PerPhaseAllocator* _Al)
    {
        _Nonscalar_ptr_iterator_tag v2;
        _Nonscalar_ptr_iterator_tag v3 = default(_Nonscalar_ptr_iterator_tag);
        v2 = v3;
        Module1.txg(_First, _Count, _Al, null, v2);
    }

    /// <summary>
    /// Does nothing with the pointer range it is given; the overload that also takes a tag does
    /// nothing either.
    /// </summary>
    internal static unsafe void tvd(LzmaIStream** _First, LzmaIStream** _Last, LzmaStreamIterator* _Al)
    {
    }

    internal static unsafe InputAttributeDescriptor* tvj(ulong _Count, InputAttributeDescriptor* __unnamed001)
    {
        void* v1 = null;
        if (_Count != 0)
        {
            if (0x0492492492492492u < _Count || (v1 = @new(_Count * 56u)) == null)
            {
                Module1.xcy();
                return null;
            }
        }
        return (InputAttributeDescriptor*)v1;
    }

    /// <summary>
    /// Same guarded allocation for 16-byte AzsElement records: the bound is 2^60 − 1, so 4 elements
    /// request 64 bytes.
    /// </summary>
    internal static unsafe AzsElement* tvk(ulong _Count, AzsElement* __unnamed001)
    {
        void* v1 = null;
        if (_Count != 0)
        {
            if (0x0FFFFFFFFFFFFFFFu < _Count || (v1 = @new(_Count * 16u)) == null)
            {
                Module1.xcy();
                return null;
            }
        }
        return (AzsElement*)v1;
    }

    /// <summary>
    /// Allocates an array of _Count LzmaIStream pointers, 8 bytes each, bounded by 2^61 − 1; 5
    /// slots request 40 bytes.
    /// </summary>
    internal static unsafe LzmaIStream** tvl(ulong _Count, LzmaIStream** __unnamed001)
    {
        void* v1 = null;
        if (_Count != 0)
        {
            if (0x1FFFFFFFFFFFFFFFu < _Count || (v1 = @new(_Count * 8u)) == null)
            {
                Module1.xcy();
                return null;
            }
        }
        return (LzmaIStream**)v1;
    }

    /// <summary>
    /// KrElement version of the 16-byte allocator, with the same bound and the same zero and
    /// failure handling as tvk.
    /// </summary>
    internal static unsafe KrElement* tvm(ulong _Count, KrElement* __unnamed001)
    {
        void* v1 = null;
        if (_Count != 0)
        {
            if (0x0FFFFFFFFFFFFFFFu < _Count || (v1 = @new(_Count * 16u)) == null)
            {
                Module1.xcy();
                return null;
            }
        }
        return (KrElement*)v1;
    }

    /// <summary>
    /// Element24 records are 24 bytes; the bound is the largest count whose 24-fold product fits in
    /// 64 bits, so 10 elements request 240 bytes.
    /// </summary>
    internal static unsafe Element24* tvn(ulong _Count, Element24* __unnamed001)
    {
        void* v1 = null;
        if (_Count != 0)
        {
            if (0x0AAAAAAAAAAAAAAAu < _Count || (v1 = @new(_Count * 24u)) == null)
            {
                Module1.xcy();
                return null;
            }
        }
        return (Element24*)v1;
    }

    /// <summary>
    /// Matches tsr: 32-byte AttrPerPhaseDescriptor records with the same bound and the same zero
    /// and failure handling.
    /// </summary>
    internal static unsafe AttrPerPhaseDescriptor* tvo(ulong _Count, AttrPerPhaseDescriptor* __unnamed001)
    {
        void* v1 = null;
        if (_Count != 0)
        {
            if (0x07FFFFFFFFFFFFFFu < _Count || (v1 = @new(_Count * 32u)) == null)
            {
                Module1.xcy();
                return null;
            }
        }
        return (AttrPerPhaseDescriptor*)v1;
    }

    /// <summary>
    /// Returns the first pointer unchanged; sfc and sgf behave the same.
    /// </summary>
    [SpecialName]
    internal static unsafe NativeRecord* pcq(NativeRecord* a, NativeRecord* A_0)
    {
        return a;
    }

    [SpecialName]
    internal static unsafe TbAllocatorBase* sfc(TbAllocatorBase* a, TbAllocatorBase* A_0)
    {
        return a;
    }

    [SpecialName]
    internal static unsafe AttrPerPhaseAllocator* sgf(AttrPerPhaseAllocator* a, AttrPerPhaseAllocator* A_0)
    {
        return a;
    }

    /// <summary>
    /// Two iterator records are equal when the 64-bit values in their first 8 bytes, the stored
    /// element addresses, match; twa is the negation.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool tvz(Record8Bytes20* a, Record8Bytes20* _Right)
    {
        return *(long*)a == *(long*)_Right;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool twa(Record8Bytes20* a, Record8Bytes20* _Right)
    {
        return *(long*)a != *(long*)_Right;
    }

    internal static unsafe void twb(Record8Bytes20* a, Record8Bytes20* A_0)
    {
    }

    /// <summary>
    /// Returns the tag pointer it was handed; tyw, tyy, tza, ube, ubl and ubs do the same for their
    /// iterator types.
    /// </summary>
    internal static unsafe random_access_iterator_tag* twe(random_access_iterator_tag* a, char** A_0)
    {
        return a;
    }

    /// <summary>
    /// Reports the two records as equal regardless of content; twj and twp answer true the same
    /// way.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool twh(NativeRecord* A_0, NativeRecord* A_1)
    {
        return true;
    }

    internal static unsafe void twi(EdElement** _Left, EdElement** _Right)
    {
        EdElement* v1;
        v1 = *_Left;
        *(long*)_Left = *(long*)_Right;
        *_Right = v1;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool twj(TbAllocatorBase* A_0, TbAllocatorBase* A_1)
    {
        return true;
    }

    internal static unsafe void twk(Element24** _Left, Element24** _Right)
    {
        Element24* v1;
        v1 = *_Left;
        *(long*)_Left = *(long*)_Right;
        *_Right = v1;
    }

    /// <summary>
    /// Constant null result; tws, txc, txf, tzh and tzk also return null whatever they receive.
    /// </summary>
    internal static unsafe InputAttributeDescriptor* twl(InputAttributeDescriptor* A_0)
    {
        return null;
    }

    /// <summary>
    /// Returns a default tag value; twt, txl, uci, ucp and ucw do the same.
    /// </summary>
    internal static unsafe _Nonscalar_ptr_iterator_tag twm(InputAttributeDescriptor* A_0, InputAttributeDescriptor* A_1)
    {
        _Nonscalar_ptr_iterator_tag v1 = default(_Nonscalar_ptr_iterator_tag);
        return v1;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool twp(AttrPerPhaseAllocator* A_0, AttrPerPhaseAllocator* A_1)
    {
        return true;
    }

    internal static unsafe void twq(AttrPerPhaseDescriptor** _Left, AttrPerPhaseDescriptor** _Right)
    {
        AttrPerPhaseDescriptor* v1;
        v1 = *_Left;
        *(long*)_Left = *(long*)_Right;
        *_Right = v1;
    }

    internal static unsafe AzsElement* tws(AzsElement* A_0)
    {
        return null;
    }

    internal static unsafe _Nonscalar_ptr_iterator_tag twt(AzsElement* A_0, AzsElement* A_1)
    {
        _Nonscalar_ptr_iterator_tag v1 = default(_Nonscalar_ptr_iterator_tag);
        return v1;
    }

    /// <summary>
    /// Same guarded pointer store as tue, taking a LzmaStreamBlockAllocator in place of an
    /// iterator.
    /// </summary>
    internal static unsafe void twv(LzmaStreamBlockAllocator* _Al, LzmaIStream** _Ptr, LzmaIStream** _V0)
    {
        LzmaIStream** v2 = _Ptr;
        bool v3 = false;
        try
        {
            if (_Ptr != null)
                *(long*)_Ptr = *(long*)_V0;
            v3 = true;
        }
        finally
        {
            if (v3 == false)
                Module1.delete(v2, _Ptr);
        }
    }

    internal static unsafe KrElement* tww(KrElement* _Arg)
    {
        return _Arg;
    }

    internal static unsafe KrElement* twy(KrElement* _Arg)
    {
        return _Arg;
    }

    internal static unsafe Element24* txc(Element24* A_0)
    {
        return null;
    }

    internal static unsafe AttrPerPhaseDescriptor* txf(AttrPerPhaseDescriptor* A_0)
    {
        return null;
    }

    /// <summary>
    /// Forwards the source range, destination and allocator to tze, adding null and a default tag,
    /// and returns tze's result unchanged; txi, txm, txn and txo forward to tzg, tzl, tzm and tzn
    /// in the same way.
    /// </summary>
    internal static unsafe InputAttributeDescriptor* txh(InputAttributeDescriptor* _First, InputAttributeDescriptor* _Last, InputAttributeDescriptor* _Dest, InputDescriptorBlockAllocator* _Al)
    {
        _Nonscalar_ptr_iterator_tag v2;
        _Nonscalar_ptr_iterator_tag v3 = default(_Nonscalar_ptr_iterator_tag);
        v2 = v3;
        return Module1.tze(_First, _Last, _Dest, _Al, null, v2);
    }

    internal static unsafe AzsElement* txi(AzsElement* _First, AzsElement* _Last, AzsElement* _Dest, AzsBlockAllocator* _Al)
    {
        _Nonscalar_ptr_iterator_tag v2;
        _Nonscalar_ptr_iterator_tag v3 = default(_Nonscalar_ptr_iterator_tag);
        v2 = v3;
        return Module1.tzg(_First, _Last, _Dest, _Al, null, v2);
    }

    /// <summary>
    /// Yields a default scalar-pointer tag, unlike the nonscalar tags returned for the record
    /// types.
    /// </summary>
    internal static unsafe _Scalar_ptr_iterator_tag txj(LzmaIStream** A_0, LzmaIStream** A_1)
    {
        _Scalar_ptr_iterator_tag v1 = default(_Scalar_ptr_iterator_tag);
        return v1;
    }

    /// <summary>
    /// Tag-taking overload of tvd; it also leaves the pointer range untouched.
    /// </summary>
    internal static unsafe void tvd(LzmaIStream** _First, LzmaIStream** _Last, LzmaStreamIterator* _Al, _Scalar_ptr_iterator_tag __unnamed003)
    {
    }

    internal static unsafe _Nonscalar_ptr_iterator_tag txl(KrElement* A_0, KrElement* A_1)
    {
        _Nonscalar_ptr_iterator_tag v1 = default(_Nonscalar_ptr_iterator_tag);
        return v1;
    }

    internal static unsafe KrElement* txm(KrElement* _First, KrElement* _Last, KrElement* _Dest, KrIterator* _Al)
    {
        _Nonscalar_ptr_iterator_tag v2;
        _Nonscalar_ptr_iterator_tag v3 = default(_Nonscalar_ptr_iterator_tag);
        v2 = v3;
        return Module1.tzl(_First, _Last, _Dest, _Al, null, v2);
    }

    internal static unsafe Element24* txn(Element24* _First, Element24* _Last, Element24* _Dest, TbAllocator* _Al)
    {
        _Nonscalar_ptr_iterator_tag v2;
        _Nonscalar_ptr_iterator_tag v3 = default(_Nonscalar_ptr_iterator_tag);
        v2 = v3;
        return Module1.tzm(_First, _Last, _Dest, _Al, null, v2);
    }

    internal static unsafe AttrPerPhaseDescriptor* txo(AttrPerPhaseDescriptor* _First, AttrPerPhaseDescriptor* _Last, AttrPerPhaseDescriptor* _Dest, PerPhaseAllocator* _Al)
    {
        _Nonscalar_ptr_iterator_tag v2;
        _Nonscalar_ptr_iterator_tag v3 = default(_Nonscalar_ptr_iterator_tag);
        v2 = v3;
        return Module1.tzn(_First, _Last, _Dest, _Al, null, v2);
    }

    /// <summary>
    /// Swaps two VSpaceImpl pointers through a temporary.
    /// </summary>
    internal static unsafe void txp(VSpaceImpl** _Left, VSpaceImpl** _Right)
    {
        VSpaceImpl* v1;
        v1 = *_Left;
        *(long*)_Left = *(long*)_Right;
        *_Right = v1;
    }

    /// <summary>
    /// Reinterprets the block allocator pointer as an InputDescriptorAllocator and passes it with
    /// _Ptr to uaa, ending in the same call tzs makes directly.
    /// </summary>
    internal static unsafe void txw(InputDescriptorBlockAllocator* a, InputAttributeDescriptor* _Ptr)
    {
        Module1.uaa((InputDescriptorAllocator*)a, _Ptr);
    }

    /// <summary>
    /// Hands the stream pointer to tzv, which does nothing for null and otherwise calls tju before
    /// delete.
    /// </summary>
    internal static unsafe void tyb(LzmaStreamDeleter* a, LzmaIStream* x)
    {
        Module1.tzv(x);
    }

    internal static unsafe void tyi(Record24Bytes05* a, FyAlloc* A_0)
    {
    }

    /// <summary>
    /// Moves the address stored in the record's first 8 bytes by _Off elements of 32 bytes and
    /// returns the same record; _Off = -2 moves it back 64 bytes.
    /// </summary>
    internal static unsafe Record8Bytes43* tyj(Record8Bytes43* a, long _Off)
    {
        *(long*)a = *(long*)a + _Off * 32L;
        return a;
    }

    /// <summary>
    /// Same 32-byte step for a Record8Bytes20, the iterator type that tvz, twa and ueb read.
    /// </summary>
    internal static unsafe Record8Bytes20* tyk(Record8Bytes20* a, long _Off)
    {
        *(long*)a = *(long*)a + _Off * 32L;
        return a;
    }

    /// <summary>
    /// Swaps two chars in place; uaf is identical.
    /// </summary>
    internal static unsafe void tyl(char* _Left, char* _Right)
    {
        char v1;
        v1 = *_Left;
        *_Left = *_Right;
        *_Right = v1;
    }

    internal static unsafe EdElement** tyn(EdElement** _Arg)
    {
        return _Arg;
    }

    internal static unsafe Element24** tyo(Element24** _Arg)
    {
        return _Arg;
    }

    internal static unsafe InputAttributeDescriptor* tyq(InputAttributeDescriptor* _Arg)
    {
        return _Arg;
    }

    internal static unsafe AttrPerPhaseDescriptor** tyr(AttrPerPhaseDescriptor** _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Another copy of the guarded pointer store, identical to tue and twv.
    /// </summary>
    internal static unsafe void tyu(LzmaStreamBlockAllocator* a, LzmaIStream** _Ptr, LzmaIStream** _V0)
    {
        LzmaIStream** v2 = _Ptr;
        bool v3 = false;
        try
        {
            if (_Ptr != null)
                *(long*)_Ptr = *(long*)_V0;
            v3 = true;
        }
        finally
        {
            if (v3 == false)
                Module1.delete(v2, _Ptr);
        }
    }

    internal static unsafe random_access_iterator_tag* tyw(random_access_iterator_tag* a, EdIterator* A_0)
    {
        return a;
    }

    internal static unsafe random_access_iterator_tag* tyy(random_access_iterator_tag* a, Element24Iterator* A_0)
    {
        return a;
    }

    internal static unsafe random_access_iterator_tag* tza(random_access_iterator_tag* a, PerPhaseIterator* A_0)
    {
        return a;
    }

    internal static unsafe AzsElement* tzc(AzsElement* _Arg)
    {
        return _Arg;
    }

    internal static unsafe Element24* tzd(Element24* _Arg)
    {
        return _Arg;
    }

    internal static unsafe AttrPerPhaseDescriptor* tzf(AttrPerPhaseDescriptor* _Arg)
    {
        return _Arg;
    }

    internal static unsafe LzmaIStream** tzh(LzmaIStream** A_0)
    {
        return null;
    }

    internal static unsafe KrElement* tzk(KrElement* A_0)
    {
        return null;
    }

    internal static unsafe VSpaceImpl** tzo(VSpaceImpl** _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Passes allocator and pointer straight to uaa; txw reaches the same call after a pointer
    /// cast.
    /// </summary>
    internal static unsafe void tzs(InputDescriptorAllocator* _Al, InputAttributeDescriptor* _Ptr)
    {
        Module1.uaa(_Al, _Ptr);
    }

    /// <summary>
    /// Null-tolerant release: a non-null stream first goes through tju and is then freed with
    /// delete, so tju runs before the memory is released.
    /// </summary>
    internal static unsafe void tzv(LzmaIStream* x)
    {
        if (x != null)
        {
            Module1.tju(x);
            Module1.delete(x);
        }
    }

    /// <summary>
    /// Calls tju unconditionally, then frees the object only when bit 0 of A_0 is set: A_0 = 1 or 3
    /// deletes, A_0 = 0 or 2 does not. The address passed in is returned either way.
    /// </summary>
    internal static unsafe void* tzx(LzmaIStream* a, uint A_0)
    {
        Module1.tju(a);
        if ((A_0 & 0x00000001u) != 0)
            Module1.delete(a);
        return a;
    }

    internal static unsafe void tzy(NativeBlock19* a, Element24* A_0, Element24* A_1)
    {
    }

    internal static unsafe void uab(Element24* a, AttrPerPhaseDescriptor* A_0, AttrPerPhaseDescriptor* A_1)
    {
    }

    internal static unsafe void uaf(char* _Left, char* _Right)
    {
        char v1;
        v1 = *_Left;
        *_Left = *_Right;
        *_Right = v1;
    }

    /// <summary>
    /// Initializes the descriptor at _Ptr from _V0 through tkd when _Ptr is non-null. The flag is
    /// set only after tkd returns, so if tkd throws, the finally block calls delete on the slot; a
    /// null _Ptr skips tkd and deletes nothing. ubx and udc repeat this sequence with an
    /// InputDescriptorAllocator.
    /// </summary>
    internal static unsafe void uas(InputDescriptorBlockAllocator* a, InputAttributeDescriptor* _Ptr, InputAttributeDescriptor* _V0)
    {
        InputAttributeDescriptor* v2 = _Ptr;
        bool v3 = false;
        try
        {
            if (_Ptr != null)
                Module1.tkd(_Ptr, _V0);
            v3 = true;
        }
        finally
        {
            if (v3 == false)
                Module1.delete(v2, _Ptr);
        }
    }

    internal static unsafe char* uay(char* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Forwards the EdIterator range, destination and allocator to ucj with a default tag and
    /// returns its result; ubj and ubq do likewise through ucq and ucx.
    /// </summary>
    internal static unsafe EdElement* ubc(EdIterator _First, EdIterator _Last, EdElement* _Dest, RxAllocator* _Al)
    {
        _Nonscalar_ptr_iterator_tag v1;
        _Nonscalar_ptr_iterator_tag v3 = default(_Nonscalar_ptr_iterator_tag);
        v1 = v3;
        return Module1.ucj(_First, _Last, _Dest, _Al, v1);
    }

    internal static unsafe EdElement* ubd(EdElement* _Src)
    {
        return _Src;
    }

    internal static unsafe random_access_iterator_tag* ube(random_access_iterator_tag* a, EdElement** A_0)
    {
        return a;
    }

    /// <summary>
    /// Hands the three positions to ucl with two null trailing arguments; ubm and ubt do the same
    /// through ucs and ucz.
    /// </summary>
    internal static unsafe void ubf(EdElement* _First, EdElement* _Mid, EdElement* _Last, random_access_iterator_tag __unnamed003)
    {
        Module1.ucl(_First, _Mid, _Last, null, null);
    }

    /// <summary>
    /// Advances the stored EdElement address by _Off elements of 32 bytes; ucn is the same step
    /// with an extra tag argument.
    /// </summary>
    internal static unsafe void ubh(EdElement** _Where, long _Off)
    {
        *(long*)_Where = *(long*)_Where + _Off * 32L;
    }

    internal static unsafe Element24* ubj(Element24Iterator _First, Element24Iterator _Last, Element24* _Dest, TbAllocator* _Al)
    {
        _Nonscalar_ptr_iterator_tag v1;
        _Nonscalar_ptr_iterator_tag v3 = default(_Nonscalar_ptr_iterator_tag);
        v1 = v3;
        return Module1.ucq(_First, _Last, _Dest, _Al, v1);
    }

    internal static unsafe Element24* ubk(Element24* _Src)
    {
        return _Src;
    }

    internal static unsafe random_access_iterator_tag* ubl(random_access_iterator_tag* a, Element24** A_0)
    {
        return a;
    }

    internal static unsafe void ubm(Element24* _First, Element24* _Mid, Element24* _Last, random_access_iterator_tag __unnamed003)
    {
        Module1.ucs(_First, _Mid, _Last, null, null);
    }

    /// <summary>
    /// Element24 variant: each step is 24 bytes, so _Off = 4 adds 96 to the address; ucu matches.
    /// </summary>
    internal static unsafe void ubo(Element24** _Where, long _Off)
    {
        *(long*)_Where = *(long*)_Where + _Off * 24L;
    }

    internal static unsafe AttrPerPhaseDescriptor* ubq(PerPhaseIterator _First, PerPhaseIterator _Last, AttrPerPhaseDescriptor* _Dest, PerPhaseAllocator* _Al)
    {
        _Nonscalar_ptr_iterator_tag v1;
        _Nonscalar_ptr_iterator_tag v3 = default(_Nonscalar_ptr_iterator_tag);
        v1 = v3;
        return Module1.ucx(_First, _Last, _Dest, _Al, v1);
    }

    internal static unsafe AttrPerPhaseDescriptor* ubr(AttrPerPhaseDescriptor* _Src)
    {
        return _Src;
    }

    internal static unsafe random_access_iterator_tag* ubs(random_access_iterator_tag* a, AttrPerPhaseDescriptor** A_0)
    {
        return a;
    }

    internal static unsafe void ubt(AttrPerPhaseDescriptor* _First, AttrPerPhaseDescriptor* _Mid, AttrPerPhaseDescriptor* _Last, random_access_iterator_tag __unnamed003)
    {
        Module1.ucz(_First, _Mid, _Last, null, null);
    }

    /// <summary>
    /// 32-byte step for AttrPerPhaseDescriptor addresses; udb matches.
    /// </summary>
    internal static unsafe void ubv(AttrPerPhaseDescriptor** _Where, long _Off)
    {
        *(long*)_Where = *(long*)_Where + _Off * 32L;
    }

    internal static unsafe InputAttributeDescriptor* ubw(InputAttributeDescriptor* _Arg)
    {
        return _Arg;
    }

    internal static unsafe void ubx(InputDescriptorAllocator* _Al, InputAttributeDescriptor* _Ptr, InputAttributeDescriptor* _V0)
    {
        InputAttributeDescriptor* v2 = _Ptr;
        bool v3 = false;
        try
        {
            if (_Ptr != null)
                Module1.tkd(_Ptr, _V0);
            v3 = true;
        }
        finally
        {
            if (v3 == false)
                Module1.delete(v2, _Ptr);
        }
    }

    internal static unsafe KrElement* ubz(KrElement* _Arg)
    {
        return _Arg;
    }

    internal static unsafe AttrPerPhaseDescriptor* ucc(AttrPerPhaseDescriptor* _Arg)
    {
        return _Arg;
    }

    internal static unsafe _Nonscalar_ptr_iterator_tag uci(EdIterator* A_0, EdElement** A_1)
    {
        _Nonscalar_ptr_iterator_tag v1 = default(_Nonscalar_ptr_iterator_tag);
        return v1;
    }

    /// <summary>
    /// Null long pointer regardless of input; ucr and ucy do the same.
    /// </summary>
    internal static unsafe long* uck(EdElement* A_0)
    {
        return null;
    }

    internal static unsafe void ucn(EdElement** _Where, long _Off, random_access_iterator_tag __unnamed002)
    {
        *(long*)_Where = *(long*)_Where + _Off * 32L;
    }

    internal static unsafe _Nonscalar_ptr_iterator_tag ucp(Element24Iterator* A_0, Element24** A_1)
    {
        _Nonscalar_ptr_iterator_tag v1 = default(_Nonscalar_ptr_iterator_tag);
        return v1;
    }

    internal static unsafe long* ucr(Element24* A_0)
    {
        return null;
    }

    internal static unsafe void ucu(Element24** _Where, long _Off, random_access_iterator_tag __unnamed002)
    {
        *(long*)_Where = *(long*)_Where + _Off * 24L;
    }

    internal static unsafe _Nonscalar_ptr_iterator_tag ucw(PerPhaseIterator* A_0, AttrPerPhaseDescriptor** A_1)
    {
        _Nonscalar_ptr_iterator_tag v1 = default(_Nonscalar_ptr_iterator_tag);
        return v1;
    }

    internal static unsafe long* ucy(AttrPerPhaseDescriptor* A_0)
    {
        return null;
    }

    internal static unsafe void udb(AttrPerPhaseDescriptor** _Where, long _Off, random_access_iterator_tag __unnamed002)
    {
        *(long*)_Where = *(long*)_Where + _Off * 32L;
    }

    internal static unsafe void udc(InputDescriptorAllocator* a, InputAttributeDescriptor* _Ptr, InputAttributeDescriptor* _V0)
    {
        InputAttributeDescriptor* v2 = _Ptr;
        bool v3 = false;
        try
        {
            if (_Ptr != null)
                Module1.tkd(_Ptr, _V0);
            v3 = true;
        }
        finally
        {
            if (v3 == false)
                Module1.delete(v2, _Ptr);
        }
    }

    /// <summary>
    /// Element distance between two iterators: the byte difference of their stored addresses
    /// shifted right by 5, which divides by 32. Subtraction binds tighter than the shift, so an
    /// address of 0x1060 minus 0x1000 gives 96 bytes and a result of 3; a left iterator behind the
    /// right one gives -96 and so -3.
    /// </summary>
    internal static unsafe long udg(Record8Bytes43* a, Record8Bytes20* _Right)
    {
        return *(long*)a - *(long*)_Right >> 5;
    }

    /// <summary>
    /// Dereferences the iterator to the EdElement address it holds.
    /// </summary>
    internal static unsafe EdElement* udi(EdIterator* a)
    {
        return *(EdElement**)a;
    }

    /// <summary>
    /// Moves the iterator one 32-byte element forward and returns it.
    /// </summary>
    internal static unsafe EdIterator* udj(EdIterator* a)
    {
        *(long*)a = *(long*)a + 32L;
        return a;
    }

    /// <summary>
    /// Distance for 24-byte elements uses division because 24 is not a power of two; a 72-byte gap
    /// gives 3.
    /// </summary>
    internal static unsafe long udk(Record8Bytes44* a, Record8Bytes21* _Right)
    {
        return (*(long*)a - *(long*)_Right) / 24L;
    }

    /// <summary>
    /// Current Element24 address held by the iterator.
    /// </summary>
    internal static unsafe Element24* udm(Element24Iterator* a)
    {
        return *(Element24**)a;
    }

    /// <summary>
    /// Steps one 24-byte Element24 forward and returns the iterator.
    /// </summary>
    internal static unsafe Element24Iterator* udn(Element24Iterator* a)
    {
        *(long*)a = *(long*)a + 24L;
        return a;
    }

    /// <summary>
    /// Distance in 32-byte AttrPerPhaseDescriptor elements, with the same shift-by-5 arithmetic as
    /// udg.
    /// </summary>
    internal static unsafe long udo(Record8Bytes30* a, Record8Bytes04* _Right)
    {
        return *(long*)a - *(long*)_Right >> 5;
    }

    /// <summary>
    /// Current AttrPerPhaseDescriptor address; udr steps it forward by 32 bytes.
    /// </summary>
    internal static unsafe AttrPerPhaseDescriptor* udq(PerPhaseIterator* a)
    {
        return *(AttrPerPhaseDescriptor**)a;
    }

    internal static unsafe PerPhaseIterator* udr(PerPhaseIterator* a)
    {
        *(long*)a = *(long*)a + 32L;
        return a;
    }

    /// <summary>
    /// Copies the 64-bit value at the start of a into the start of b and returns b; nothing else in
    /// b changes.
    /// </summary>
    internal static unsafe Record8Bytes17* pau(NativeBlock14* a, Record8Bytes17* b)
    {
        *(long*)b = *(long*)a;
        return b;
    }

    /// <summary>
    /// Reads the EdElement address from a Record8Bytes43, the record type that tyj and udt advance
    /// in 32-byte steps.
    /// </summary>
    internal static unsafe EdElement* uds(Record8Bytes43* a)
    {
        return *(EdElement**)a;
    }

    internal static unsafe Record8Bytes43* udt(Record8Bytes43* a)
    {
        *(long*)a = *(long*)a + 32L;
        return a;
    }

    /// <summary>
    /// Same shift-by-5 distance as udg between two Record8Bytes20 iterators; uea does it for
    /// Record8Bytes04.
    /// </summary>
    internal static unsafe long udu(Record8Bytes20* a, Record8Bytes20* _Right)
    {
        return *(long*)a - *(long*)_Right >> 5;
    }

    internal static unsafe Element24* udv(Record8Bytes44* a)
    {
        return *(Element24**)a;
    }

    internal static unsafe Record8Bytes44* udw(Record8Bytes44* a)
    {
        *(long*)a = *(long*)a + 24L;
        return a;
    }

    /// <summary>
    /// 24-byte distance between Record8Bytes21 iterators, matching udk.
    /// </summary>
    internal static unsafe long udx(Record8Bytes21* a, Record8Bytes21* _Right)
    {
        return (*(long*)a - *(long*)_Right) / 24L;
    }

    internal static unsafe AttrPerPhaseDescriptor* udy(Record8Bytes30* a)
    {
        return *(AttrPerPhaseDescriptor**)a;
    }

    internal static unsafe Record8Bytes30* udz(Record8Bytes30* a)
    {
        *(long*)a = *(long*)a + 32L;
        return a;
    }

    internal static unsafe long uea(Record8Bytes04* a, Record8Bytes04* _Right)
    {
        return *(long*)a - *(long*)_Right >> 5;
    }

    /// <summary>
    /// Dereference and 32-byte increment pair for Record8Bytes20; ued/uee and uef/ueg give the same
    /// pair for 24-byte Element24 and 32-byte AttrPerPhaseDescriptor addresses.
    /// </summary>
    internal static unsafe EdElement* ueb(Record8Bytes20* a)
    {
        return *(EdElement**)a;
    }

    internal static unsafe Record8Bytes20* uec(Record8Bytes20* a)
    {
        *(long*)a = *(long*)a + 32L;
        return a;
    }

    internal static unsafe Element24* ued(Record8Bytes21* a)
    {
        return *(Element24**)a;
    }

    internal static unsafe Record8Bytes21* uee(Record8Bytes21* a)
    {
        *(long*)a = *(long*)a + 24L;
        return a;
    }

    internal static unsafe AttrPerPhaseDescriptor* uef(Record8Bytes04* a)
    {
        return *(AttrPerPhaseDescriptor**)a;
    }

    internal static unsafe Record8Bytes04* ueg(Record8Bytes04* a)
    {
        *(long*)a = *(long*)a + 32L;
        return a;
    }

    /// <summary>
    /// Passes both element pointers unchanged to uev.
    /// </summary>
    internal static unsafe void uei(EdElement* _Left, EdElement* _Right)
    {
        Module1.uev(_Left, _Right);
    }
}
