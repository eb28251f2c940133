/*
 * Static helpers for native record layouts that keep a pointer or value in their first 8 bytes.
 * Getters, setters and comparisons read or write that field directly. Allocation helpers scale a
 * count by the element size, guard against overflow, and call xcy when `new` fails. Several
 * holders keep a GCHandle's pointer value in their first field. For those, SetSurfaceHandle,
 * SetDriverHandle and AllocSurfaceHandle create the handle, the getters read its Target, and
 * FreeSurfaceHandle or FreeGcHandle release it. Scope guards keep a single flag byte at offset 0.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using boost;
using boost.detail;
using NativeInterop;
using NG.System.Profile;
using Quaranor;
using Quaranor.Implementation;
using Quaranor.Internal;
using Quaranor.ModelData;
using Quaranor.Render;
using Utilities;

internal partial class Module1
{
  /// <summary>
  /// Delegates the copy to __ExceptionPtrCopy and returns self so calls can be chained like an
  /// assignment.
  /// </summary>
  [SpecialName]
  internal static unsafe exception_ptr* CopyExceptionPtr(exception_ptr* self, exception_ptr* _Rhs)
  {
    Module1.__ExceptionPtrCopy((void*) self, (void*) _Rhs);
    return self;
  }

  /// <summary>
  /// Converts the char count to a byte count because each char is two bytes, so _N = 4 moves 8
  /// bytes.
  /// </summary>
  internal static unsafe char* wmemmove(char* _S1, char* _S2, ulong _N)
  {
    return (char*) Module1.memmove((void*) _S1, (void*) _S2, _N * 2UL);
  }

  /// <summary>
  /// Allocates nothing. It returns _Where unchanged so the caller constructs into storage it
  /// already holds, and size is ignored.
  /// </summary>
  internal static unsafe void* AllocateAt(ulong size, void* _Where)
  {
    return _Where;
  }

  /// <summary>
  /// Does nothing. The Construct* helpers below call this two-argument overload from their finally
  /// blocks, so those cleanup paths release no memory.
  /// </summary>
  internal static unsafe void delete(void* pointer, void* place)
  {
  }

  /// <summary>
  /// A zero count returns the destination without calling memmove, so null pointers cause no access
  /// when _Count is 0. Otherwise the count is scaled to bytes, for example 3 chars become 6 bytes.
  /// </summary>
  internal static unsafe char* CopyWideChars(char* _First1, char* _First2, ulong _Count)
  {
    return _Count == 0UL ? _First1 : (char*) Module1.memmove((void*) _First1, (void*) _First2, _Count * 2UL);
  }

  /// <summary>
  /// Copies one 16-bit unit as a raw value through ushort pointers.
  /// </summary>
  internal static unsafe void AssignWideChar(char* _Left, char* _Right) => *(ushort*) _Left = *(ushort*) _Right;

  /// <summary>
  /// Uses the same zero-count shortcut as CopyWideChars, but the count is already in bytes, so it
  /// is not scaled.
  /// </summary>
  internal static unsafe sbyte* CopyBytes(sbyte* _First1, sbyte* _First2, ulong _Count)
  {
    return _Count == 0UL ? _First1 : (sbyte*) Module1.memmove((void*) _First1, (void*) _First2, _Count);
  }

  internal static unsafe void AssignByte(sbyte* _Left, sbyte* _Right) => *_Left = *_Right;

  /// <summary>
  /// Empty. Neither ReleaseIteratorBase nor ResetIteratorBase records or unlinks anything.
  /// </summary>
  internal static unsafe void ReleaseIteratorBase(_Iterator_base0* self, void* other)
  {
  }

  internal static unsafe void ResetIteratorBase(_Iterator_base12* self)
  {
  }

  /// <summary>
  /// Returns self without reading other, so nothing is copied.
  /// </summary>
  [SpecialName]
  internal static unsafe DefaultAllocator* AssignDn(DefaultAllocator* self, DefaultAllocator* other) => self;

  /// <summary>
  /// Casts to the exception base pointer and hands it to DestroyException. DisposeSystemError,
  /// DisposeIosFailure and DisposeUseCountZero do the same for their types.
  /// </summary>
  internal static unsafe void DisposeRuntimeError(runtime_error* self) => Module1.DestroyException((exception*) self);

  /// <summary>
  /// Compares addresses, not contents, so two categories match only when they are the same object.
  /// </summary>
  internal static unsafe bool AreSameCategory(error_category* self, error_category* _Right) => self == _Right;

  /// <summary>
  /// Reads the int in the first four bytes of the record. GetErrorConditionValue reads the same
  /// offset.
  /// </summary>
  internal static unsafe int GetErrorCodeValue(error_code* self) => *(int*) self;

  internal static unsafe int GetErrorConditionValue(error_condition* self) => *(int*) self;

  internal static unsafe void DisposeSystemError(system_error* self) => Module1.DestroyException((exception*) self);

  internal static unsafe void DisposeIosFailure(ios_base.failure* self) => Module1.DestroyException((exception*) self);

  internal static unsafe _Ignore* IgnoreReference(_Ignore* self) => self;

  [SpecialName]
  internal static unsafe EmptyAllocator* AssignEe(EmptyAllocator* self, EmptyAllocator* other) => self;

  internal static unsafe void DisposeUseCountZero(use_count_is_zero* self) => Module1.DestroyException((exception*) self);

  /// <summary>
  /// Passes the 64-bit value at offset 0 to oie. The record's field is not cleared afterwards.
  /// </summary>
  internal static unsafe void ReleaseSharedCount(shared_count* self) => Module1.oie(*(long*) self);

  /// <summary>
  /// Copies r's first 64-bit field into self, then passes that same value to oid. The value is read
  /// once into num, so the store and the oid call see the same number even when self and r are the
  /// same record.
  /// </summary>
  [SpecialName]
  internal static unsafe shared_count* CopySharedCount(shared_count* self, shared_count* r)
  {
    long num = *(long*) r;
    *(long*) self = num;
    Module1.oid(num);
    return self;
  }

  /// <summary>
  /// On a tie MinInt returns right and MaxInt returns left. The values are equal, so the result is
  /// the same.
  /// </summary>
  internal static int MinInt(int left, int right) => left >= right ? right : left;

  internal static int MaxInt(int left, int right) => right >= left ? right : left;

  /// <summary>
  /// Builds a managed string from the sbyte buffer, reading up to its first zero byte.
  /// </summary>
  internal static unsafe string SbyteToString(sbyte* str) => new string(str);

  internal static unsafe void ReleaseDp(NativeNodeAllocator* self) => Module1.ojm(self, true, 0UL);

  internal static unsafe void ReleaseEd(EdElement* self) => Module1.ojt(self, true, 0UL);

  /// <summary>
  /// Treats the first 8 bytes of the slot as the storage pointer. GetAttributeStorageCopy reads the
  /// same field.
  /// </summary>
  internal static unsafe AttributeStorage* GetAttributeStorage(SharedSlot* self) => (AttributeStorage*) *(long*) self;

  /// <summary>
  /// Indexes 16-byte entries from the base address stored at offset 0, so _Pos = 3 gives base + 48.
  /// _Pos must lie within the block because nothing checks it.
  /// </summary>
  internal static unsafe NativeRefTarget* OffsetCc16(NativeBlock13* self, ulong _Pos) => (NativeRefTarget*) ((long) (_Pos * 16UL) + *(long*) self);

  internal static unsafe VSpacePart* GetVSpacePart(NativeRefTarget* self) => (VSpacePart*) *(long*) self;

  /// <summary>
  /// Copies only the first 64-bit field into result. CopyFtToGu does the same into a NodeIterator.
  /// </summary>
  internal static unsafe NativeListHead* CopyFtToCp(NodePointerVector* self, NativeListHead* result)
  {
    *(long*) result = *(long*) self;
    return result;
  }

  /// <summary>
  /// Compares the stored 64-bit values alone, so two heads differ only when they hold different
  /// node addresses. CpEqual is its inverse.
  /// </summary>
  internal static unsafe bool CpNotEqual(NativeListHead* self, NativeListHead* _Right) => *(long*) self != *(long*) _Right;

  /// <summary>
  /// Frees the address stored at offset 0. The field keeps that value afterwards, so the same
  /// record must not be released twice.
  /// </summary>
  internal static unsafe void DeleteFu(NodeBuffer* self) => Module1.delete((void*) *(long*) self);

  internal static unsafe void DeleteFv(NodeArray* self) => Module1.delete((void*) *(long*) self);

  internal static unsafe FwAlloc* ReturnFw(FwAlloc* self) => self;

  /// <summary>
  /// Ignores self and returns the caller's result without writing to it. ConvertGfToGg,
  /// ConvertFuToGm and ConvertGpToGw behave the same way.
  /// </summary>
  internal static unsafe FyAlloc* ConvertFxToFy(ByteAllocatorBase* self, FyAlloc* result) => result;

  internal static unsafe WideCharAllocator* ReturnGe(WideCharAllocator* self) => self;

  internal static unsafe CharAllocatorType* ConvertGfToGg(GfRef* self, CharAllocatorType* result) => result;

  /// <summary>
  /// Stores the pointer that oku returns for _Keyval into result's first field.
  /// </summary>
  internal static unsafe NativeListHead* CreateCpFromKey(NodePointerVector* self, NativeListHead* result, EdElement* _Keyval)
  {
    *(long*) result = (long) Module1.oku(self, _Keyval);
    return result;
  }

  internal static unsafe bool CompareEdKeys(KeyComparer* self, EdElement* _Left, EdElement* _Right) => Module1.ono(_Left, _Right);

  internal static unsafe KeyComparer* ConvertFuToGm(NodeBuffer* self, KeyComparer* result) => result;

  internal static unsafe KeyComparerHolder* ReturnGn(KeyComparerHolder* self) => self;

  internal static unsafe void DeleteGp(NodeStorage* self) => Module1.delete((void*) *(long*) self);

  /// <summary>
  /// Only _Pnode is stored, and _Plist is accepted but not recorded. SetGrNode and SetGuNode work
  /// the same way.
  /// </summary>
  internal static unsafe NativeListHead* SetCpNode(NativeListHead* self, NativeNode* _Pnode, NativeNodeOwner* _Plist)
  {
    *(long*) self = (long) _Pnode;
    return self;
  }

  internal static unsafe bool CpEqual(NativeListHead* self, NativeListHead* _Right) => *(long*) self == *(long*) _Right;

  internal static unsafe NativeNode* GetGrNode(NodeIteratorBase* self) => (NativeNode*) *(long*) self;

  internal static unsafe FyAlloc* ReturnFy(FyAlloc* self) => self;

  /// <summary>
  /// _Count is unused, so the whole block at _Ptr goes to delete regardless of the requested size.
  /// The other Deallocate* helpers do the same.
  /// </summary>
  internal static unsafe void DeallocateBytes(FyAlloc* self, sbyte* _Ptr, ulong _Count) => Module1.delete((void*) _Ptr);

  internal static unsafe CharAllocatorType* ReturnGg(CharAllocatorType* self) => self;

  internal static unsafe void DeallocateChars(CharAllocatorType* self, char* _Ptr, ulong _Count) => Module1.delete((void*) _Ptr);

  internal static unsafe NodeIterator* CopyFtToGu(NodePointerVector* self, NodeIterator* result)
  {
    *(long*) result = *(long*) self;
    return result;
  }

  /// <summary>
  /// A pure pointer cast with no offset applied between the value reference and the element.
  /// </summary>
  internal static unsafe EdElement* CastGvToEd(NodePointerVector* self, NativeValueRef* _Val) => (EdElement*) _Val;

  internal static unsafe void DeleteGpNode(NodeStorage* self, NativeNode* _Pnode) => Module1.delete((void*) _Pnode);

  internal static unsafe NodeIteratorBase* SetGrNode(NodeIteratorBase* self, NativeNode* _Pnode, NativeNodeOwner* _Plist)
  {
    *(long*) self = (long) _Pnode;
    return self;
  }

  [SpecialName]
  internal static unsafe FwAlloc* AssignFw(FwAlloc* self, FwAlloc* other) => self;

  internal static unsafe void DeallocateFwBytes(FwAlloc* self, sbyte* _Ptr, ulong count) => Module1.delete((void*) _Ptr);

  [SpecialName]
  internal static unsafe WideCharAllocator* AssignGe(WideCharAllocator* self, WideCharAllocator* other) => self;

  internal static unsafe void DeallocateGeChars(WideCharAllocator* self, char* _Ptr, ulong count) => Module1.delete((void*) _Ptr);

  /// <summary>
  /// Returns the address stored in the first field. GetFtTail adds one pointer-sized step and
  /// GetFtEnd adds two, giving base + 8 and base + 16 with 8-byte pointers.
  /// </summary>
  internal static unsafe NativeNode** GetFtHead(NodePointerVector* self) => (NativeNode**) *(long*) self;

  internal static unsafe NativeNode** GetFtTail(NodePointerVector* self) => (NativeNode**) *(long*) self + 1L;

  internal static unsafe ListNodeAllocator* ConvertGpToGw(NodeStorage* self, ListNodeAllocator* result) => result;

  internal static unsafe void DeallocateGwNodes(ListNodeAllocator* self, NativeNode* _Ptr, ulong _Count) => Module1.delete((void*) _Ptr);

  /// <summary>
  /// Reinterprets the node as a pointer to its first pointer-sized field.
  /// </summary>
  internal static unsafe NativeNode** CastGoToGoPtr(NativeNode* _Pnode) => (NativeNode**) _Pnode;

  internal static unsafe NodeIterator* SetGuNode(NodeIterator* self, NativeNode* _Pnode, NativeNodeOwner* _Plist)
  {
    *(long*) self = (long) _Pnode;
    return self;
  }

  /// <summary>
  /// A fixed limit that ignores self: one less than the largest ulong.
  /// </summary>
  internal static unsafe ulong GetDpMaxSize(NativeNodeAllocator* self) => ulong.MaxValue - 1UL;

  /// <summary>
  /// A zero count returns null without calling new. Otherwise one byte per element is requested. If
  /// new yields null, xcy runs and null is returned, so callers must check the result.
  /// </summary>
  internal static unsafe sbyte* AllocateFyBytes(FyAlloc* self, ulong _Count)
  {
    void* _Ptr = (void*) null;
    if (_Count != 0UL)
    {
      if (ulong.MaxValue < _Count || (_Ptr = Module1.@new(_Count)) == null)
      {
        Module1.xcy();
        return (sbyte*) null;
      }
    }
    return (sbyte*) _Ptr;
  }

  internal static unsafe ulong GetFyMaxSize(FyAlloc* self) => ulong.MaxValue;

  /// <summary>
  /// A fixed value that ignores self: one less than long.MaxValue.
  /// </summary>
  internal static unsafe ulong GetEdMaxSize(EdElement* self) => 9223372036854775807UL - 1UL;

  /// <summary>
  /// Each char takes two bytes, so the count is capped at long.MaxValue first to keep _Count * 2
  /// within a ulong. For example, _Count = 10 asks new for 20 bytes.
  /// </summary>
  internal static unsafe char* AllocateGgChars(CharAllocatorType* self, ulong _Count)
  {
    void* _Ptr = (void*) null;
    if (_Count != 0UL)
    {
      if (9223372036854775807UL < _Count || (_Ptr = Module1.@new(_Count * 2UL)) == null)
      {
        Module1.xcy();
        return (char*) null;
      }
    }
    return (char*) _Ptr;
  }

  internal static unsafe ulong GetGgMaxSize(CharAllocatorType* self) => 9223372036854775807UL;

  internal static unsafe NativeNode** GetFtEnd(NodePointerVector* self) => (NativeNode**) *(long*) self + 2L;

  internal static unsafe ListNodeAllocator* ReturnGw(ListNodeAllocator* self) => self;

  internal static unsafe void DeallocateGzNodes(BucketNodeAllocator* self, NativeNode* _Ptr, ulong count) => Module1.delete((void*) _Ptr);

  /// <summary>
  /// Reinterprets the head as a NodeIteratorBase before passing it to omw, then returns it for
  /// chaining.
  /// </summary>
  internal static unsafe NativeListHead* ResetCp(NativeListHead* self)
  {
    Module1.omw((NodeIteratorBase*) self);
    return self;
  }

  /// <summary>
  /// Same steps as AllocateFyBytes: zero gives null without allocating, and a failed new calls xcy
  /// and returns null.
  /// </summary>
  internal static unsafe sbyte* AllocateFwBytes(FwAlloc* self, ulong _Count)
  {
    void* _Ptr = (void*) null;
    if (_Count != 0UL)
    {
      if (ulong.MaxValue < _Count || (_Ptr = Module1.@new(_Count)) == null)
      {
        Module1.xcy();
        return (sbyte*) null;
      }
    }
    return (sbyte*) _Ptr;
  }

  internal static unsafe ulong GetFwMaxSize(FwAlloc* _Al) => ulong.MaxValue;

  /// <summary>
  /// Same two-byte scaling and cap as AllocateGgChars.
  /// </summary>
  internal static unsafe char* AllocateGeChars(WideCharAllocator* self, ulong _Count)
  {
    void* _Ptr = (void*) null;
    if (_Count != 0UL)
    {
      if (9223372036854775807UL < _Count || (_Ptr = Module1.@new(_Count * 2UL)) == null)
      {
        Module1.xcy();
        return (char*) null;
      }
    }
    return (char*) _Ptr;
  }

  internal static unsafe ulong GetGeMaxSize(WideCharAllocator* _Al) => 9223372036854775807UL;

  internal static unsafe BucketNodeAllocator* ReturnGz(BucketNodeAllocator* self) => self;

  internal static unsafe ulong GetFwMaxCount(FwAlloc* self) => ulong.MaxValue;

  internal static unsafe ulong GetGeMaxCount(WideCharAllocator* self) => 9223372036854775807UL;

  /// <summary>
  /// Nodes are 128 bytes each. The cap 144115188075855871 is the largest count whose product with
  /// 128 fits in a ulong. _Count = 3 requests 384 bytes, and larger counts than the cap take the
  /// xcy path.
  /// </summary>
  internal static unsafe NativeNode* AllocateGwNodes(ListNodeAllocator* self, ulong _Count)
  {
    void* _Ptr = (void*) null;
    if (_Count != 0UL)
    {
      if (144115188075855871UL < _Count || (_Ptr = Module1.@new(_Count * 128UL)) == null)
      {
        Module1.xcy();
        return (NativeNode*) null;
      }
    }
    return (NativeNode*) _Ptr;
  }

  /// <summary>
  /// Identical to AllocateGwNodes, for the bucket allocator.
  /// </summary>
  internal static unsafe NativeNode* AllocateGzNodes(BucketNodeAllocator* self, ulong _Count)
  {
    void* _Ptr = (void*) null;
    if (_Count != 0UL)
    {
      if (144115188075855871UL < _Count || (_Ptr = Module1.@new(_Count * 128UL)) == null)
      {
        Module1.xcy();
        return (NativeNode*) null;
      }
    }
    return (NativeNode*) _Ptr;
  }

  /// <summary>
  /// Returns a pointer, not a value. The test is a strict less-than, so it is false on a tie or
  /// when either value is NaN, and _Left is selected in those cases.
  /// </summary>
  internal static unsafe double* MaxDoublePtr(double* _Left, double* _Right) => *_Left < *_Right ? _Right : _Left;

  /// <summary>
  /// With the operands reversed in the strict test, ties and NaN comparisons also select _Left.
  /// </summary>
  internal static unsafe double* MinDoublePtr(double* _Left, double* _Right) => *_Right < *_Left ? _Right : _Left;

  /// <summary>
  /// Writes *_V0 into the slot at _Ptr when _Ptr is non-null, and a null _Ptr writes nothing. flag
  /// records success, so the finally block calls delete only if the store threw. That call resolves
  /// to the empty two-argument overload, so no memory is freed. The later Construct* helpers repeat
  /// this pattern.
  /// </summary>
  internal static unsafe void ConstructBytePtr(FyAlloc* self, sbyte** _Ptr, sbyte** _V0)
  {
    sbyte** numPtr = _Ptr;
    bool flag = false;
    try
    {
      if (_Ptr != null)
        *(long*) _Ptr = (long) *_V0;
      flag = true;
    }
    finally
    {
      if (!flag)
        Module1.delete((void*) numPtr, (void*) _Ptr);
    }
  }

  /// <summary>
  /// Empty, so destroying the slot leaves the stored pointer in place. The other Destroy*Ptr
  /// helpers are empty too.
  /// </summary>
  internal static unsafe void DestroyBytePtr(FyAlloc* self, sbyte** _Ptr)
  {
  }

  internal static unsafe sbyte* ReturnSbytePtr(sbyte* _Val) => _Val;

  internal static unsafe void ConstructCharPtr(CharAllocatorType* self, char** _Ptr, char** _V0)
  {
    char** chPtr = _Ptr;
    bool flag = false;
    try
    {
      if (_Ptr != null)
        *(long*) _Ptr = (long) *_V0;
      flag = true;
    }
    finally
    {
      if (!flag)
        Module1.delete((void*) chPtr, (void*) _Ptr);
    }
  }

  internal static unsafe void DestroyCharPtr(CharAllocatorType* self, char** _Ptr)
  {
  }

  internal static unsafe char* ReturnCharPtr(char* _Val) => _Val;

  internal static unsafe EdElement* CastGvToEdPtr(NativeValueRef* _Val) => (EdElement*) _Val;

  internal static unsafe NativeNode** ReturnGoPtrPtr(NativeNode** _Val) => _Val;

  internal static unsafe void DestroyGoPtrPtr(ListNodeAllocator* self, NativeNode** _Ptr)
  {
  }

  /// <summary>
  /// Swaps through a temporary. Passing the same address twice leaves the byte unchanged.
  /// </summary>
  internal static unsafe void SwapBytes(sbyte* _Left, sbyte* _Right)
  {
    sbyte num = *_Left;
    *_Left = *_Right;
    *_Right = num;
  }

  internal static unsafe NativeValueRef* ReturnGv(NativeValueRef* _Val) => _Val;

  /// <summary>
  /// Runs opc on the value in place without freeing its storage. ReleaseGv can also delete it.
  /// </summary>
  internal static unsafe void DestroyGwValue(ListNodeAllocator* self, NativeValueRef* _Ptr) => Module1.opc(_Ptr);

  /// <summary>
  /// The hint is ignored, and allocation matches AllocateFyBytes. AllocateChars likewise matches
  /// AllocateGgChars.
  /// </summary>
  internal static unsafe sbyte* AllocateBytes(ulong _Count, sbyte* hint)
  {
    void* _Ptr = (void*) null;
    if (_Count != 0UL)
    {
      if (ulong.MaxValue < _Count || (_Ptr = Module1.@new(_Count)) == null)
      {
        Module1.xcy();
        return (sbyte*) null;
      }
    }
    return (sbyte*) _Ptr;
  }

  internal static unsafe char* AllocateChars(ulong _Count, char* hint)
  {
    void* _Ptr = (void*) null;
    if (_Count != 0UL)
    {
      if (9223372036854775807UL < _Count || (_Ptr = Module1.@new(_Count * 2UL)) == null)
      {
        Module1.xcy();
        return (char*) null;
      }
    }
    return (char*) _Ptr;
  }

  internal static unsafe void ConstructGoPtr(ListNodeAllocator* self, NativeNode** _Ptr, NativeNode** _V0)
  {
    NativeNode** goPtr = _Ptr;
    bool flag = false;
    try
    {
      if (_Ptr != null)
        *(long*) _Ptr = (long) *_V0;
      flag = true;
    }
    finally
    {
      if (!flag)
        Module1.delete((void*) goPtr, (void*) _Ptr);
    }
  }

  /// <summary>
  /// Uses the same 128-byte node sizing and overflow cap as AllocateGwNodes, and the hint is
  /// unused.
  /// </summary>
  internal static unsafe NativeNode* AllocateGoNodes(ulong _Count, NativeNode* hint)
  {
    void* _Ptr = (void*) null;
    if (_Count != 0UL)
    {
      if (144115188075855871UL < _Count || (_Ptr = Module1.@new(_Count * 128UL)) == null)
      {
        Module1.xcy();
        return (NativeNode*) null;
      }
    }
    return (NativeNode*) _Ptr;
  }

  internal static unsafe sbyte** ReturnBytePtrArg(sbyte** _Arg) => _Arg;

  internal static unsafe void ConstructFwBytePtr(FwAlloc* _Al, sbyte** _Ptr, sbyte** _V0)
  {
    sbyte** numPtr = _Ptr;
    bool flag = false;
    try
    {
      if (_Ptr != null)
        *(long*) _Ptr = (long) *_V0;
      flag = true;
    }
    finally
    {
      if (!flag)
        Module1.delete((void*) numPtr, (void*) _Ptr);
    }
  }

  internal static unsafe void DestroyFwBytePtr(FwAlloc* _Al, sbyte** _Ptr)
  {
  }

  internal static unsafe char** ReturnCharPtrArg(char** _Arg) => _Arg;

  internal static unsafe void ConstructGeCharPtr(WideCharAllocator* _Al, char** _Ptr, char** _V0)
  {
    char** chPtr = _Ptr;
    bool flag = false;
    try
    {
      if (_Ptr != null)
        *(long*) _Ptr = (long) *_V0;
      flag = true;
    }
    finally
    {
      if (!flag)
        Module1.delete((void*) chPtr, (void*) _Ptr);
    }
  }

  internal static unsafe void DestroyGeCharPtr(WideCharAllocator* _Al, char** _Ptr)
  {
  }

  internal static unsafe void DestroyGzGoPtr(BucketNodeAllocator* _Al, NativeNode** _Ptr)
  {
  }

  internal static unsafe sbyte* ReturnSbyteArg(sbyte* _Arg) => _Arg;

  internal static unsafe void DestroyGzValue(BucketNodeAllocator* _Al, NativeValueRef* _Ptr) => Module1.opc(_Ptr);

  internal static unsafe NativeNode** ReturnGoPtrArg(NativeNode** _Arg) => _Arg;

  internal static unsafe void ConstructGzGoPtr(BucketNodeAllocator* _Al, NativeNode** _Ptr, NativeNode** _V0)
  {
    NativeNode** goPtr = _Ptr;
    bool flag = false;
    try
    {
      if (_Ptr != null)
        *(long*) _Ptr = (long) *_V0;
      flag = true;
    }
    finally
    {
      if (!flag)
        Module1.delete((void*) goPtr, (void*) _Ptr);
    }
  }

  /// <summary>
  /// ReturnSecondGg returns result and ReturnFirstGg returns self. Neither copies state between the
  /// two allocators, and the Ge pair below mirrors them.
  /// </summary>
  internal static unsafe CharAllocatorType* ReturnSecondGg(CharAllocatorType* self, CharAllocatorType* result) => result;

  internal static unsafe CharAllocatorType* ReturnFirstGg(CharAllocatorType* self, WideCharAllocator* _Right) => self;

  internal static unsafe WideCharAllocator* ReturnFirstGe(WideCharAllocator* self, WideCharAllocator* _Al) => self;

  internal static unsafe WideCharAllocator* ReturnSecondGe(WideCharAllocator* self, WideCharAllocator* result) => result;

  internal static unsafe void ConstructFwPtr(FwAlloc* self, sbyte** _Ptr, sbyte** _V0)
  {
    sbyte** numPtr = _Ptr;
    bool flag = false;
    try
    {
      if (_Ptr != null)
        *(long*) _Ptr = (long) *_V0;
      flag = true;
    }
    finally
    {
      if (!flag)
        Module1.delete((void*) numPtr, (void*) _Ptr);
    }
  }

  internal static unsafe void DestroyFwPtr(FwAlloc* self, sbyte** _Ptr)
  {
  }

  internal static unsafe void ConstructGePtr(WideCharAllocator* self, char** _Ptr, char** _V0)
  {
    char** chPtr = _Ptr;
    bool flag = false;
    try
    {
      if (_Ptr != null)
        *(long*) _Ptr = (long) *_V0;
      flag = true;
    }
    finally
    {
      if (!flag)
        Module1.delete((void*) chPtr, (void*) _Ptr);
    }
  }

  internal static unsafe void DestroyGePtr(WideCharAllocator* self, char** _Ptr)
  {
  }

  internal static unsafe void DestroyGzPtr(BucketNodeAllocator* self, NativeNode** _Ptr)
  {
  }

  internal static unsafe void DestroyGzValueRef(BucketNodeAllocator* self, NativeValueRef* _Ptr) => Module1.opc(_Ptr);

  internal static unsafe void ConstructGzPtr(BucketNodeAllocator* self, NativeNode** _Ptr, NativeNode** _V0)
  {
    NativeNode** goPtr = _Ptr;
    bool flag = false;
    try
    {
      if (_Ptr != null)
        *(long*) _Ptr = (long) *_V0;
      flag = true;
    }
    finally
    {
      if (!flag)
        Module1.delete((void*) goPtr, (void*) _Ptr);
    }
  }

  /// <summary>
  /// Runs opc first, then frees the storage only when bit 0 of flags is set, so flags = 1 frees and
  /// flags = 0 does not. The address is returned either way.
  /// </summary>
  internal static unsafe void* ReleaseGv(NativeValueRef* self, uint flags)
  {
    Module1.opc(self);
    if (((int) flags & 1) != 0)
      Module1.delete((void*) self);
    return (void*) self;
  }

  /// <summary>
  /// The count is the int at offset 0.
  /// </summary>
  internal static unsafe int GetDimensionsCount(Dimensions3D* self) => *(int*) self;

  internal static unsafe MemoryManager* GetMemoryManager(MemoryManagerRef* self) => (MemoryManager*) *(long*) self;

  /// <summary>
  /// Indexes 4-byte entries from the stored base, so _Pos = 5 gives base + 20. OffsetCfUshort uses
  /// 2-byte steps, giving base + 10.
  /// </summary>
  internal static unsafe uint* OffsetLbUint(NativeBlock22* self, ulong _Pos) => (uint*) ((long) (_Pos * 4UL) + *(long*) self);

  internal static unsafe ushort* OffsetCfUshort(NativeBlock23* self, ulong _Pos) => (ushort*) ((long) (_Pos * 2UL) + *(long*) self);

  internal static unsafe Record8Bytes16* CopyCcToFr(NativeBlock13* self, Record8Bytes16* result)
  {
    *(long*) result = *(long*) self;
    return result;
  }

  /// <summary>
  /// Stores _Parg, and _Pvector is not recorded.
  /// </summary>
  internal static unsafe Record8Bytes16* SetFrVector(Record8Bytes16* self, NativeRefTarget* _Parg, _Container_base0* _Pvector)
  {
    *(long*) self = (long) _Parg;
    return self;
  }

  /// <summary>
  /// Returns null unless IsLcValid passes. Otherwise it applies qcs to the first field and qif to
  /// that result. GetLcCharsChecked has the same body.
  /// </summary>
  internal static unsafe ushort* GetLcChars(CharSpan* self) => Module1.IsLcValid(self) ? (ushort*) Module1.qif(Module1.qcs(*(long*) self)) : (ushort*) null;

  internal static unsafe ushort* GetLcCharsChecked(CharSpan* self) => Module1.IsLcValid(self) ? (ushort*) Module1.qif(Module1.qcs(*(long*) self)) : (ushort*) null;

  internal static unsafe AttributeStorage* GetAttributeStorageCopy(SharedSlot* self) => (AttributeStorage*) *(long*) self;

  /// <summary>
  /// Both checks must pass. oqg(self) runs first and short-circuits, so qcs and qie are skipped
  /// when it fails.
  /// </summary>
  internal static unsafe bool IsLcValid(CharSpan* self) => Module1.oqg(self) && Module1.qie(Module1.qcs(*(long*) self)) != 0UL;

  internal static unsafe NativeRefTarget* GetFrValue(Record8Bytes16* self) => (NativeRefTarget*) *(long*) self;

  /// <summary>
  /// Compares the first 64-bit fields of the two targets, not their own addresses.
  /// </summary>
  internal static unsafe bool AreSameFs(NativeRefTarget* self, NativeRefTarget* other) => *(long*) self == *(long*) other;

  internal static unsafe VSpacePart* GetFsVSpacePart(NativeRefTarget* self) => (VSpacePart*) *(long*) self;

  internal static unsafe char** ReturnCharPtrPtr(char** _Arg) => _Arg;

  internal static unsafe AttributeDescriptor* ReturnAttributeDescriptor(AttributeDescriptor* _Arg) => _Arg;

  internal static unsafe NativeEntry* ReturnEh(NativeEntry* _Arg) => _Arg;

  internal static unsafe void DeleteFvNode(NodeArray* self, NativeNode* _Pnode) => Module1.delete((void*) _Pnode);

  /// <summary>
  /// Passes the iterator to ork as a NodeIteratorBase and returns it. ResetCpNode does the same for
  /// a list head.
  /// </summary>
  internal static unsafe NodeIterator* ResetGu(NodeIterator* self)
  {
    Module1.ork((NodeIteratorBase*) self);
    return self;
  }

  internal static unsafe NativeListHead* ResetCpNode(NativeListHead* self)
  {
    Module1.ork((NodeIteratorBase*) self);
    return self;
  }

  internal static unsafe char** ReturnCharPtrRef(char** _Arg) => _Arg;

  internal static unsafe NativeValueRef* ReturnGvArg(NativeValueRef* _Arg) => _Arg;

  internal static unsafe NodeIterator* ReturnGuArg(NodeIterator* _Arg) => _Arg;

  internal static unsafe bool* ReturnBoolPtr(bool* _Arg) => _Arg;

  /// <summary>
  /// A fixed count equal to the cap used by the 128-byte node allocators. The Gw and Gz limits
  /// below return the same value.
  /// </summary>
  internal static unsafe ulong GetFtMaxSize(NodePointerVector* self) => 144115188075855871UL;

  internal static unsafe ulong GetGwMaxSize(ListNodeAllocator* self) => 144115188075855871UL;

  internal static unsafe ulong GetGzMaxSize(BucketNodeAllocator* _Al) => 144115188075855871UL;

  internal static unsafe ulong GetGzMaxCount(BucketNodeAllocator* self) => 144115188075855871UL;

  /// <summary>
  /// Returns _Node as given, and value is not read.
  /// </summary>
  internal static unsafe NativeNode* ReturnGoNode(NodePointerVector* self, NativeNode* _Node, NativeValueRef* value) => _Node;

  internal static unsafe NodeIterator* ReturnGuPtr(NodeIterator* _Arg) => _Arg;

  /// <summary>
  /// Returns the first 64-bit field reinterpreted as unsigned. No GCHandle lookup is made.
  /// </summary>
  internal static unsafe ulong GetProgressMonitorHandle(BasicProgressMonitorImpl* self) => (ulong) *(long*) self;

  /// <summary>
  /// Allocates a new GCHandle for r's target instead of sharing r's handle, so self and r each own
  /// a handle and each must be freed. Any handle value self held before is overwritten, so free it
  /// first with FreeGcHandle.
  /// </summary>
  [SpecialName]
  internal static unsafe MonitorHandle* CopyGcHandle(MonitorHandle* self, MonitorHandle* r)
  {
    IntPtr val = new IntPtr(*(long*) r);
    *(long*) self = (long) ((IntPtr) GCHandle.Alloc(((GCHandle) val).Target)).ToPointer();
    return self;
  }

  /// <summary>
  /// Frees the handle, then zeroes the field so the slot no longer carries the released handle
  /// value. Each handle must be freed exactly once.
  /// </summary>
  [DebuggerStepThrough]
  [SecurityCritical]
  internal static unsafe void FreeGcHandle(MonitorHandle* self)
  {
    IntPtr val = new IntPtr(*(long*) self);
    ((GCHandle) val).Free();
    *(long*) self = 0L;
  }

  /// <summary>
  /// Casts the handle's Target to BasicProgressMonitor. A null target yields null, and a target of
  /// another type throws InvalidCastException. The Checked variant has the same body.
  /// </summary>
  [SecuritySafeCritical]
  internal static unsafe BasicProgressMonitor GetProgressMonitorTarget(MonitorHandle* self)
  {
    IntPtr val = new IntPtr(*(long*) self);
    return (BasicProgressMonitor) ((GCHandle) val).Target;
  }

  [SecuritySafeCritical]
  internal static unsafe BasicProgressMonitor GetProgressMonitorTargetChecked(MonitorHandle* self)
  {
    IntPtr val = new IntPtr(*(long*) self);
    return (BasicProgressMonitor) ((GCHandle) val).Target;
  }

  /// <summary>
  /// Float overloads that forward to atanf, sqrtf and tanf under the plain names.
  /// </summary>
  internal static float atan(float _X) => Module1.atanf(_X);

  internal static float sqrt(float _X) => Module1.sqrtf(_X);

  internal static float tan(float _X) => Module1.tanf(_X);

  /// <summary>
  /// The double-precision machine epsilon, 2^-52: the gap between 1.0 and the next larger double.
  /// </summary>
  internal static double MachineEpsilon() => 2.220446049250313E-16;

  /// <summary>
  /// Takes Math.Sqrt of the value otd computes for the vector.
  /// </summary>
  internal static unsafe double GetVec4Length(Vector42* self) => Math.Sqrt(Module1.otd(self));

  /// <summary>
  /// Argument order differs from the call: the scalar d is second here but last in otf. result is
  /// returned for chaining.
  /// </summary>
  internal static unsafe Vector42* ScaleVec4(Vector42* result, double d, Vector42* self)
  {
    Module1.otf(result, self, d);
    return result;
  }

  /// <summary>
  /// A pointer reinterpretation with no offset applied, so the light base must sit at offset 0 of
  /// RLight.
  /// </summary>
  internal static unsafe LightBase* CastRLightToBq(RLight* self) => (LightBase*) self;

  internal static Camera CreateCamera() => new Camera();

  /// <summary>
  /// Does nothing, and the guard's flag byte is neither read nor cleared.
  /// </summary>
  internal static unsafe void DisposeScopeGuard(ScopeGuardImplBase* self)
  {
  }

  /// <summary>
  /// Takes over other's flag byte, then sets other's byte to 1. For example, other = 0 ends with
  /// self = 0 and other = 1.
  /// </summary>
  [SpecialName]
  internal static unsafe ScopeGuardImplBase* MoveScopeGuard(
    ScopeGuardImplBase* self,
    ScopeGuardImplBase* other)
  {
    *(byte*) self = *(byte*) other;
    *(sbyte*) other = (sbyte) 1;
    return self;
  }

  /// <summary>
  /// Writes 0 to the flag byte. ArmScopeGuard writes 1, the same value MoveScopeGuard leaves in a
  /// moved-from guard.
  /// </summary>
  internal static unsafe ScopeGuardImplBase* DisarmScopeGuard(ScopeGuardImplBase* self)
  {
    *(sbyte*) self = (sbyte) 0;
    return self;
  }

  internal static unsafe void ArmScopeGuard(ScopeGuardImplBase* self) => *(sbyte*) self = (sbyte) 1;

  /// <summary>
  /// Forwards name and root to SetTextMode with false as the third argument and returns self
  /// without writing to it. EndScopedTime calls SetFlushOnExit(false).
  /// </summary>
  internal static unsafe ScopedTime* BeginScopedTime(ScopedTime* self, sbyte* name, bool root)
  {
    Module1.SetTextMode(name, root, false);
    return self;
  }

  internal static unsafe void EndScopedTime(ScopedTime* self) => Module1.SetFlushOnExit(false);

  /// <summary>
  /// Runs sqv on the renderer, then deletes its storage only when bit 0 of flags is set, returning
  /// the address either way, as ReleaseGv does.
  /// </summary>
  internal static unsafe void* ReleaseRenderer(Renderer* self, uint flags)
  {
    Module1.sqv(self);
    if (((int) flags & 1) != 0)
      Module1.delete((void*) self);
    return (void*) self;
  }

  /// <summary>
  /// Allocates a normal GCHandle for p and stores its pointer value in the first field. The handle
  /// keeps p reachable until FreeSurfaceHandle frees it.
  /// </summary>
  internal static unsafe SurfaceHolder* SetSurfaceHandle(SurfaceHolder* self, Surface p)
  {
    IntPtr val = (IntPtr) GCHandle.Alloc((object) p);
    *(long*) self = (long) val.ToPointer();
    return self;
  }

  /// <summary>
  /// Returns early when p is already the target. Otherwise the value from ovg is captured before
  /// SetSurfaceTarget overwrites the handle's target, and if it is non-null its Finalizer(false) is
  /// called. Doing these steps in the other order would lose the previous surface.
  /// </summary>
  internal static unsafe void ReplaceSurface(SurfaceHolder* self, Surface p)
  {
    if ((object) Module1.GetSurfaceTarget((OpaqueRecord8K*) self) == (object) p)
      return;
    Surface surface = Module1.ovg(self);
    Module1.SetSurfaceTarget((OpaqueRecord8K*) self, p);
    if (surface == null)
      return;
    surface.Finalizer(false);
  }

  /// <summary>
  /// Same as SetSurfaceHandle, but typed on OpaqueRecord8K. It allocates a new handle without
  /// freeing one already in the field.
  /// </summary>
  internal static unsafe OpaqueRecord8K* AllocSurfaceHandle(OpaqueRecord8K* self, Surface t)
  {
    IntPtr val = (IntPtr) GCHandle.Alloc((object) t);
    *(long*) self = (long) val.ToPointer();
    return self;
  }

  [DebuggerStepThrough]
  [SecurityCritical]
  internal static unsafe void FreeSurfaceHandle(OpaqueRecord8K* self)
  {
    IntPtr val = new IntPtr(*(long*) self);
    ((GCHandle) val).Free();
    *(long*) self = 0L;
  }

  internal static unsafe Surface GetSurface(SurfaceHolder* self) => Module1.GetSurfaceTarget((OpaqueRecord8K*) self);

  /// <summary>
  /// Keeps the handle already in the field and only changes its Target. The field must hold an
  /// allocated handle, and no new handle is created.
  /// </summary>
  [DebuggerStepThrough]
  [SecurityCritical]
  internal static unsafe OpaqueRecord8K* SetSurfaceTarget(OpaqueRecord8K* self, Surface t)
  {
    IntPtr val = new IntPtr(*(long*) self);
    GCHandle handle = (GCHandle) val;
    handle.Target = (object) t;
    return self;
  }

  /// <summary>
  /// Calls Finalizer with false, the same call ReplaceSurface makes on a replaced surface.
  /// </summary>
  internal static void FinalizeSurface(Surface p) => p.Finalizer(false);

  /// <summary>
  /// Copies r's target into the handle self already holds, unlike CopyGcHandle, which allocates a
  /// fresh one. self must have been set up by AllocSurfaceHandle or SetSurfaceHandle first.
  /// </summary>
  internal static unsafe OpaqueRecord8K* CopySurfaceHandle(OpaqueRecord8K* self, OpaqueRecord8K* r)
  {
    Surface surface = Module1.GetSurfaceTarget(r);
    IntPtr val = new IntPtr(*(long*) self);
    GCHandle handle = (GCHandle) val;
    handle.Target = (object) surface;
    return self;
  }

  /// <summary>
  /// A null target returns null, and a target of another type throws InvalidCastException on the
  /// cast.
  /// </summary>
  [SecuritySafeCritical]
  internal static unsafe Surface GetSurfaceTarget(OpaqueRecord8K* self)
  {
    IntPtr val = new IntPtr(*(long*) self);
    return (Surface) ((GCHandle) val).Target;
  }

  /// <summary>
  /// Each comparison uses &gt;=, so ties select _Left in both MaxIntPtr and MinIntPtr.
  /// </summary>
  internal static unsafe int* MaxIntPtr(int* _Left, int* _Right) => *_Left >= *_Right ? _Left : _Right;

  internal static unsafe int* MinIntPtr(int* _Left, int* _Right) => *_Right >= *_Left ? _Left : _Right;

  internal static Viewport ReturnViewport(Viewport p) => p;

  /// <summary>
  /// An explicit cast, so null passes through as null and a non-Viewport object throws
  /// InvalidCastException.
  /// </summary>
  internal static Viewport CastToViewport(object o) => (Viewport) o;

  internal static Surface ReturnSurface(Surface p) => p;

  /// <summary>
  /// Stores a new normal GCHandle for p in the first field, mirroring SetSurfaceHandle for drivers.
  /// </summary>
  internal static unsafe DriverHolder* SetDriverHandle(DriverHolder* self, DriverBase p)
  {
    IntPtr val = (IntPtr) GCHandle.Alloc((object) p);
    *(long*) self = (long) val.ToPointer();
    return self;
  }

  /// <summary>
  /// Reads the handle target through GetHandleTarget. GetDriverCopy has the same body.
  /// </summary>
  internal static unsafe DriverBase GetDriver(DriverHolder* self) => Module1.GetHandleTarget((OpaqueRecord8D*) self);

  internal static unsafe DriverBase GetDriverCopy(DriverHolder* self) => Module1.GetHandleTarget((OpaqueRecord8D*) self);

  /// <summary>
  /// Follows the same order as ReplaceSurface: return early when p is already the target, capture
  /// the result of owi before SetHandleTarget, then dispose the captured driver through IDisposable
  /// when it is non-null.
  /// </summary>
  internal static unsafe void ReplaceDriver(DriverHolder* self, DriverBase p)
  {
    if ((object) Module1.GetHandleTarget((OpaqueRecord8D*) self) == (object) p)
      return;
    DriverBase driverBase = Module1.owi(self);
    Module1.SetHandleTarget((OpaqueRecord8D*) self, p);
    if (driverBase == null)
      return;
    ((IDisposable) driverBase).Dispose();
  }

  /// <summary>
  /// Allocates a new handle for t and overwrites the field without freeing a handle already held
  /// there.
  /// </summary>
  internal static unsafe OpaqueRecord8D* AllocDriverHandle(OpaqueRecord8D* self, DriverBase t)
  {
    IntPtr val = (IntPtr) GCHandle.Alloc((object) t);
    *(long*) self = (long) val.ToPointer();
    return self;
  }
}
