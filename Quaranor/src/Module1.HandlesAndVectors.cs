/*
 * Helpers for native-style records and buffers used from managed code. A GCHandle is kept as a
 * 64-bit word at the start of an opaque record so native data can reach a DriverBase or Directory
 * object. A slot must hold an allocated handle before its target is read, set or copied, and it is
 * zeroed when freed. Vectors of EdElement, double, XmlScene and XmlVPixelCube are indexed from the
 * base pointer in the vector's first word, stepping 32, 8, 88 or 288 bytes per item; cursor
 * records are one pointer word advanced by the same strides and compared by address. Allocators
 * reject counts whose byte size would overflow a ulong and call xcy on failure, deallocators go
 * through delete, and copy and construct helpers forward to pks, pkq, pku, pkw, pkz, pld, plg and
 * CloneXmlScene.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using NativeInterop;

internal partial class Module1
{
  /// <summary>
  /// Frees the GCHandle whose IntPtr is stored in the record's first 8 bytes, then writes 0 there
  /// so the slot no longer names a live handle. The slot must hold a handle from GCHandle.Alloc. A
  /// second release of the same slot reaches Free with a zero handle, which throws
  /// InvalidOperationException.
  /// </summary>
  [DebuggerStepThrough]
  [SecurityCritical]
  internal unsafe static void ReleaseHandle(OpaqueRecord8D* handle)
  {
    // The stored 64-bit value is turned back into the existing GCHandle through IntPtr; no new
    // handle is created here or in the other readers below.
    GCHandle gcHandle = (GCHandle)new IntPtr(*(long*)handle);
    gcHandle.Free();
    *(long*)handle = 0;
  }

  /// <summary>
  /// Replaces the object the existing handle refers to. The handle and the slot value stay
  /// unchanged, and the same record pointer is returned so calls can be chained. Setting Target
  /// throws InvalidOperationException if the slot holds no allocated handle, for example after
  /// ReleaseHandle has zeroed it.
  /// </summary>
  [DebuggerStepThrough]
  [SecurityCritical]
  internal unsafe static OpaqueRecord8D* SetHandleTarget(OpaqueRecord8D* handle, Quaranor.DriverBase target)
  {
    GCHandle gcHandle = (GCHandle)new IntPtr(*(long*)handle);
    gcHandle.Target = (object)target;
    return handle;
  }

  /// <summary>
  /// Reads the managed object behind the stored handle. A null target comes back as null, and a
  /// target that is not a DriverBase makes the cast throw InvalidCastException.
  /// </summary>
  [SecuritySafeCritical]
  internal unsafe static Quaranor.DriverBase GetHandleTarget(OpaqueRecord8D* handle)
  {
    GCHandle gcHandle = (GCHandle)new IntPtr(*(long*)handle);
    return (Quaranor.DriverBase)gcHandle.Target;
  }

  /// <summary>
  /// Disposes through the IDisposable interface and skips null, so a target read from a handle that
  /// points at nothing can be passed in directly.
  /// </summary>
  internal static void DisposeTarget(Quaranor.DriverBase p)
  {
    if (p != null)
    {
      ((IDisposable)p).Dispose();
    }
  }

  /// <summary>
  /// Points the destination handle at the same DriverBase the source handle refers to. Each slot
  /// keeps its own GCHandle, so the object is shared by reference, not cloned. Freeing one slot
  /// later does not change what the other refers to.
  /// </summary>
  internal unsafe static OpaqueRecord8D* CopyHandleTarget(OpaqueRecord8D* handle, OpaqueRecord8D* sourceHandle)
  {
    Quaranor.DriverBase source = GetHandleTarget(sourceHandle);
    GCHandle gcHandle = (GCHandle)new IntPtr(*(long*)handle);
    gcHandle.Target = (object)source;
    return handle;
  }

  /// <summary>
  /// Compares the two UTF-16 code units as raw 16-bit numbers, so the test is ordinal, with no
  /// culture or case folding.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal unsafe static bool CharEquals(char* _Left, char* _Right)
  {
    return *(ushort*)_Left == *(ushort*)_Right;
  }

  [return: MarshalAs(UnmanagedType.U2)]
  internal unsafe static char ReadChar(ushort* _Meta)
  {
    return (char)(*_Meta);
  }

  /// <summary>
  /// Returns the code unit's numeric value, for example 'A' gives 65.
  /// </summary>
  internal unsafe static ushort ReadUShort(char* _Ch)
  {
    return *(ushort*)_Ch;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal unsafe static bool UShortEquals(ushort* _Left, ushort* _Right)
  {
    return *_Left == *_Right;
  }

  /// <summary>
  /// Maps the sentinel 0xFFFF, the value EofValue returns, to 0 and passes every other value
  /// through. For example 0x0041 stays 0x0041 while 0xFFFF becomes 0, so afterwards a real 0 and
  /// the sentinel look the same.
  /// </summary>
  internal unsafe static ushort ReadOrZeroIfEof(ushort* _Meta)
  {
    ushort value = *_Meta;
    return (ushort)(value != 0XFFFF ? value : 0);
  }

  internal unsafe static ushort EofValue()
  {
    return 0XFFFF;
  }

  /// <summary>
  /// Only null counts as missing; an empty string still returns true here, unlike IsNullOrEmpty
  /// below.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool HasValue(string str)
  {
    return str != null;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool IsNullOrEmpty(string str)
  {
    return (str != null ? str.Length == 0 : true);
  }

  /// <summary>
  /// Builds a new flag word from bits 0x1, 0x2, 0x8 and 0x4 of _Mode. Bit 0x1 clear gives 0x4, bit
  /// 0x2 clear adds 0x2, bit 0x8 set adds 0x8, and bit 0x4 set adds 0x10. Worked: _Mode 0 yields
  /// 0x6, _Mode 0x3 yields 0, and _Mode 0xC yields 0x4|0x8|0x10 = 0x1C. The first two bits are
  /// inverted, while the other two are carried over, one of them shifted.
  /// </summary>
  internal unsafe static int ComputeOpenMode(StreamModeFlags* facet, int _Mode)
  {
    int v = 0;
    // This assignment replaces the initial 0 outright, so it alone decides whether 0x4 is present
    // before the later bits are ORed in.
    v = (_Mode & 0x1) != 0 ? 0 : 0x4;
    if ((_Mode & 0x2) == 0)
    {
      v = (v | 0x2);
    }
    if ((_Mode & 0x8) != 0)
    {
      v = (v | 0x8);
    }
    if ((_Mode & 0x4) != 0)
    {
      v = (v | 0x10);
    }
    return v;
  }

  internal unsafe static EdElement* ElementIdentity(EdElement* _Arg)
  {
    return _Arg;
  }

  internal unsafe static void DisposeIteratorState(IteratorState* state)
  {
  }

  /// <summary>
  /// A null operand is treated as an empty string by C# concatenation, so two nulls give an empty
  /// string, not null.
  /// </summary>
  internal unsafe static string ConcatStrings(string first, string second)
  {
    return first + second;
  }

  /// <summary>
  /// Hands the range to pcb with 0 and ulong.MaxValue as the last two arguments and returns pcb's
  /// result. ElementRange below makes the identical call.
  /// </summary>
  internal unsafe static EdElement* ClearRange(EdElement* first, EdElement* _Right)
  {
    return pcb(first, _Right, 0, ulong.MaxValue);
  }

  internal unsafe static void ReleaseCharRange(NativeBlock25* block)
  {
    pcd(block);
  }

  /// <summary>
  /// Copies the block's first 8-byte word into the target record and returns the target.
  /// GetCharPointer then reads that same word back as a char pointer.
  /// </summary>
  internal unsafe static Record8Bytes50* CopyCharPointerInto(NativeBlock25* source, Record8Bytes50* target)
  {
    *(long*)target = *(long*)source;
    return target;
  }

  internal unsafe static char* GetCharPointer(Record8Bytes50* pointer)
  {
    return *(char**)pointer;
  }

  internal unsafe static void ResetSbyteRange(NativeBlock14* block)
  {
    pci(block);
  }

  /// <summary>
  /// Same word copy as CopyCharPointerInto; GetSbytePointer reads the result back as an sbyte
  /// pointer.
  /// </summary>
  internal unsafe static Record8Bytes41* CopySbyteRangeInto(NativeBlock14* source, Record8Bytes41* target)
  {
    *(long*)target = *(long*)source;
    return target;
  }

  internal unsafe static sbyte* GetSbytePointer(Record8Bytes41* pointer)
  {
    return *(sbyte**)pointer;
  }

  internal unsafe static void ClearElements(NativeBlock17* vector)
  {
    pco(vector);
  }

  /// <summary>
  /// Treats the vector's first 8 bytes as the base address and steps 32 bytes per element, so
  /// position 3 lands at base + 96. _Pos is not compared with any length, so callers must keep it
  /// within the elements already stored.
  /// </summary>
  internal unsafe static EdElement* ElementAt(NativeBlock17* vector, ulong _Pos)
  {
    return (EdElement*)(*(byte**)vector + _Pos * 32);
  }

  internal unsafe static void ClearDoubles(XmlBounds* vector)
  {
    pcx(vector);
  }

  internal unsafe static double* DoubleAt(XmlBounds* vector, ulong _Pos)
  {
    // 8-byte stride: position 5 is base + 40. Like ElementAt, there is no range check.
    return (double*)(*(byte**)vector + _Pos * 8);
  }

  internal unsafe static void ClearScenes(XmlNode* vector)
  {
    pde(vector);
  }

  /// <summary>
  /// Sets the iterator to the vector's base address, so it starts on the scene that SceneAt(vector,
  /// 0) returns.
  /// </summary>
  internal unsafe static Record8Bytes28* CopySceneIteratorTo(XmlNode* vector, Record8Bytes28* iterator)
  {
    *(long*)iterator = *(long*)vector;
    return iterator;
  }

  internal unsafe static RallaliaXml.XmlScene* SceneAt(XmlNode* vector, ulong _Pos)
  {
    // 88-byte stride: position 2 is base + 176.
    return (RallaliaXml.XmlScene*)(*(byte**)vector + _Pos * 88);
  }

  internal unsafe static void ClearCubes(XmlEntry* vector)
  {
    pdl(vector);
  }

  /// <summary>
  /// Starts the cube iterator at the vector's base, the same address CubeAt(vector, 0) gives.
  /// </summary>
  internal unsafe static Record8Bytes29* CopyCubeIteratorTo(XmlEntry* vector, Record8Bytes29* iterator)
  {
    *(long*)iterator = *(long*)vector;
    return iterator;
  }

  internal unsafe static RallaliaXml.XmlVPixelCube* CubeAt(XmlEntry* vector, ulong _Pos)
  {
    // 288-byte stride: position 2 is base + 576.
    return (RallaliaXml.XmlVPixelCube*)(*(byte**)vector + _Pos * 288);
  }

  /// <summary>
  /// Allocates a new GCHandle for the directory and stores its IntPtr in the record's first 8
  /// bytes. GCHandle.Alloc with no type argument gives a Normal handle, which keeps the directory
  /// reachable until FreeDirectoryHandle frees it.
  /// </summary>
  internal unsafe static OpaqueRecord8A* AllocDirectoryHandle(OpaqueRecord8A* handle, Quaranor.DataProvider.Directory t)
  {
    IntPtr target = (IntPtr)GCHandle.Alloc((object)t);
    *(void**)handle = target.ToPointer();
    return handle;
  }

  /// <summary>
  /// Counterpart of AllocDirectoryHandle. It frees the stored handle, so the directory can be
  /// collected if nothing else references it, and zeroes the slot.
  /// </summary>
  [SecurityCritical]
  [DebuggerStepThrough]
  internal unsafe static void FreeDirectoryHandle(OpaqueRecord8A* handle)
  {
    GCHandle gcHandle = (GCHandle)new IntPtr(*(long*)handle);
    gcHandle.Free();
    *(long*)handle = 0;
  }

  /// <summary>
  /// GetCubeFirst and GetCubeCurrent read the same word, so both return wherever the cursor
  /// currently points, not a fixed start.
  /// </summary>
  internal unsafe static RallaliaXml.XmlVPixelCube* GetCubeFirst(Record8Bytes03* cursor)
  {
    return *(RallaliaXml.XmlVPixelCube**)cursor;
  }

  internal unsafe static RallaliaXml.XmlVPixelCube* GetCubeCurrent(Record8Bytes03* cursor)
  {
    return *(RallaliaXml.XmlVPixelCube**)cursor;
  }

  /// <summary>
  /// Moves the cursor one XmlVPixelCube forward by adding the 288-byte stride to the stored
  /// address. Loops stop when CubeIteratorNotEquals sees it equal to the end cursor, so the end
  /// must be a whole number of strides away or that test never turns false.
  /// </summary>
  internal unsafe static Record8Bytes03* AdvanceCube(Record8Bytes03* cursor)
  {
    *(long*)cursor = *(long*)cursor + 288;
    return cursor;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal unsafe static bool CubeIteratorNotEquals(Record8Bytes03* cursor, Record8Bytes03* _Right)
  {
    return *(long*)cursor != *(long*)_Right;
  }

  internal unsafe static RallaliaXml.XmlScene* GetSceneCurrent(Record8Bytes02* cursor)
  {
    return *(RallaliaXml.XmlScene**)cursor;
  }

  /// <summary>
  /// Same stepping rule as AdvanceCube with the 88-byte scene stride; the end cursor must sit a
  /// multiple of 88 bytes ahead.
  /// </summary>
  internal unsafe static Record8Bytes02* AdvanceScene(Record8Bytes02* cursor)
  {
    *(long*)cursor = *(long*)cursor + 88;
    return cursor;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal unsafe static bool SceneIteratorNotEquals(Record8Bytes02* cursor, Record8Bytes02* _Right)
  {
    return *(long*)cursor != *(long*)_Right;
  }

  internal unsafe static FyAlloc* SelectSecond(FyAlloc* first, FyAlloc* second)
  {
    return second;
  }

  internal unsafe static EdElement* ElementRange(EdElement* first, EdElement* _Right)
  {
    return pcb(first, _Right, 0, ulong.MaxValue);
  }

  internal unsafe static Record8Bytes50* InitPointerFromChars(Record8Bytes50* pointer, char* _Parg, _Container_base0* _Pvector)
  {
    *(char**)pointer = _Parg;
    return pointer;
  }

  internal unsafe static char* GetCharCursor(Record8Bytes27* cursor)
  {
    return *(char**)cursor;
  }

  internal unsafe static Record8Bytes41* InitSbyteSpan(Record8Bytes41* pointer, sbyte* _Parg, _Container_base0* _Pvector)
  {
    *(sbyte**)pointer = _Parg;
    return pointer;
  }

  internal unsafe static sbyte* GetSbyteCursor(Record8Bytes17* cursor)
  {
    return *(sbyte**)cursor;
  }

  internal unsafe static void ConstructElements(NativeBlock17* vector, EdElement* first, EdElement* last)
  {
  }

  internal unsafe static ElementAllocator* IdentityAllocator(ElementAllocator* allocator)
  {
    return allocator;
  }

  internal unsafe static RxAllocator* SelectElementStorage(Record24Bytes09* source, RxAllocator* target)
  {
    return target;
  }

  internal unsafe static Record8Bytes18* CopyDoubleIteratorTo(XmlBounds* vector, Record8Bytes18* iterator)
  {
    *(long*)iterator = *(long*)vector;
    return iterator;
  }

  internal unsafe static DoubleAllocator* SelectDoubleAllocator(Record24Bytes06* source, DoubleAllocator* target)
  {
    return target;
  }

  internal unsafe static DoubleAllocator* AssignDoubleAllocator(DoubleAllocator* source, DoubleAllocator* target)
  {
    return target;
  }

  /// <summary>
  /// Starts a scene cursor at the vector's base address; SceneCursorEquals and
  /// SceneIteratorNotEquals compare these words directly.
  /// </summary>
  internal unsafe static Record8Bytes02* CopySceneCursorTo(XmlNode* vector, Record8Bytes02* cursor)
  {
    *(long*)cursor = *(long*)vector;
    return cursor;
  }

  internal unsafe static void ConstructScenes(XmlNode* vector, RallaliaXml.XmlScene* first, RallaliaXml.XmlScene* last)
  {
  }

  internal unsafe static SceneAllocator* GetSceneAllocator(SceneAllocator* allocator)
  {
    return allocator;
  }

  internal unsafe static SceneStorage* SelectSceneStorage(SceneAllocatorSource* source, SceneStorage* target)
  {
    return target;
  }

  internal unsafe static SceneStorage* AssignSceneStorage(SceneStorage* source, SceneStorage* target)
  {
    return target;
  }

  internal unsafe static Record8Bytes03* CopyCubeCursorTo(XmlEntry* vector, Record8Bytes03* cursor)
  {
    *(long*)cursor = *(long*)vector;
    return cursor;
  }

  internal unsafe static CubeAllocator* GetCubeAllocator(CubeAllocator* allocator)
  {
    return allocator;
  }

  internal unsafe static CubeStorage* SelectCubeStorage(CubeAllocatorSource* source, CubeStorage* target)
  {
    return target;
  }

  internal unsafe static CubeStorage* AssignCubeStorage(CubeStorage* source, CubeStorage* target)
  {
    return target;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal unsafe static bool CubeCursorEquals(Record8Bytes03* cursor, Record8Bytes03* _Right)
  {
    return *(long*)cursor == *(long*)_Right;
  }

  internal unsafe static Record8Bytes29* InitCubePointer(Record8Bytes29* pointer, RallaliaXml.XmlVPixelCube* _Parg, _Container_base0* _Pvector)
  {
    *(RallaliaXml.XmlVPixelCube**)pointer = _Parg;
    return pointer;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal unsafe static bool SceneCursorEquals(Record8Bytes02* cursor, Record8Bytes02* _Right)
  {
    return *(long*)cursor == *(long*)_Right;
  }

  internal unsafe static Record8Bytes28* InitScenePointer(Record8Bytes28* pointer, RallaliaXml.XmlScene* _Parg, _Container_base0* _Pvector)
  {
    *(RallaliaXml.XmlScene**)pointer = _Parg;
    return pointer;
  }

  internal unsafe static RallaliaXml.XmlVPixelCube* IdentityCube(RallaliaXml.XmlVPixelCube* _Val)
  {
    return _Val;
  }

  internal unsafe static FyAlloc* ReturnCharAllocator(FyAlloc* allocator, FwAlloc* _Right)
  {
    return allocator;
  }

  internal unsafe static FwAlloc* IdentityCharAllocatorBase(FwAlloc* allocator, FwAlloc* _Al)
  {
    return allocator;
  }

  internal unsafe static void ConstructChars(NativeBlock25* block, char* _First, char* _Last)
  {
  }

  internal unsafe static CharAllocatorType* SelectCharAllocatorType(Record24Bytes17* source, CharAllocatorType* target)
  {
    return target;
  }

  internal unsafe static Record8Bytes27* InitCharCursor(Record8Bytes27* cursor, char* _Parg, _Container_base0* _Pvector)
  {
    *(char**)cursor = _Parg;
    return cursor;
  }

  internal unsafe static void ConstructSbytes(NativeBlock14* block, sbyte* _First, sbyte* _Last)
  {
  }

  internal unsafe static FyAlloc* SelectSbyteAllocator(Record24Bytes05* source, FyAlloc* target)
  {
    return target;
  }

  internal unsafe static Record8Bytes17* InitSbyteCursor(Record8Bytes17* cursor, sbyte* _Parg, _Container_base0* _Pvector)
  {
    *(sbyte**)cursor = _Parg;
    return cursor;
  }

  /// <summary>
  /// Largest count n for which n * 32 still fits in a ulong: 576460752303423487 * 32 =
  /// 18446744073709551584. This is the limit AllocateElements checks before multiplying.
  /// </summary>
  internal unsafe static ulong ElementMaxSize(NativeBlock17* vector)
  {
    return 576460752303423487;
  }

  internal unsafe static RxAllocator* GetElementStorage(RxAllocator* storage)
  {
    return storage;
  }

  internal unsafe static void DeallocateElements(RxAllocator* storage, EdElement* _Ptr, ulong _Count)
  {
    delete((void*)_Ptr);
  }

  /// <summary>
  /// Largest count whose byte size fits in a ulong at 8 bytes per double: 2305843009213693951 * 8 =
  /// 18446744073709551608.
  /// </summary>
  internal unsafe static ulong DoubleMaxSize(XmlBounds* vector)
  {
    return 2305843009213693951;
  }

  internal unsafe static void ConstructDoubles(XmlBounds* vector, double* _First, double* _Last)
  {
  }

  internal unsafe static DoubleAllocator* GetDoubleAllocatorRef(DoubleAllocator* allocator)
  {
    return allocator;
  }

  internal unsafe static DoubleAllocator* AssignDoubleAllocatorFrom(DoubleAllocator* allocator, DoubleAllocatorBase* _Right)
  {
    return allocator;
  }

  internal unsafe static double* AllocateDoubles(DoubleAllocator* allocator, ulong _Count)
  {
    void* buffer = null;
    if (_Count != 0)
    {
      if (_Count <= 2305843009213693951)
      {
        buffer = @new(_Count * 8);
      }
      if (buffer == null)
      {
        xcy();
        return null;
      }
    }
    return (double*)buffer;
  }

  internal unsafe static void DeallocateDoubles(DoubleAllocator* allocator, double* _Ptr, ulong _Count)
  {
    delete((void*)_Ptr);
  }

  internal unsafe static DoubleAllocatorBase* IdentityDoubleAllocator(DoubleAllocatorBase* allocator, DoubleAllocatorBase* _Al)
  {
    return allocator;
  }

  /// <summary>
  /// Largest scene count whose size fits: 209622091746699450 * 88 = 18446744073709551600, only 15
  /// below ulong.MaxValue.
  /// </summary>
  internal unsafe static ulong SceneMaxSize(XmlNode* vector)
  {
    return 209622091746699450;
  }

  internal unsafe static SceneStorage* GetSceneStorageRef(SceneStorage* storage)
  {
    return storage;
  }

  internal unsafe static SceneStorage* AssignSceneAllocatorFrom(SceneStorage* storage, SceneAllocator* _Right)
  {
    return storage;
  }

  /// <summary>
  /// Same zero, limit and failure handling as AllocateDoubles with an 88-byte stride; 2 scenes
  /// request 176 bytes.
  /// </summary>
  internal unsafe static RallaliaXml.XmlScene* AllocateScenes(SceneStorage* storage, ulong _Count)
  {
    void* buffer = null;
    if (_Count != 0)
    {
      if (_Count <= 209622091746699450)
      {
        buffer = @new(_Count * 88);
      }
      if (buffer == null)
      {
        xcy();
        return null;
      }
    }
    return (RallaliaXml.XmlScene*)buffer;
  }

  internal unsafe static void DeallocateScenes(SceneStorage* storage, RallaliaXml.XmlScene* _Ptr, ulong _Count)
  {
    delete((void*)_Ptr);
  }

  internal unsafe static SceneAllocator* IdentitySceneAllocator(SceneAllocator* allocator, SceneAllocator* _Al)
  {
    return allocator;
  }

  /// <summary>
  /// Largest cube count whose size fits: 64051194700380387 * 288 = 18446744073709551456.
  /// </summary>
  internal unsafe static ulong CubeMaxSize(XmlEntry* vector)
  {
    return 64051194700380387;
  }

  internal unsafe static CubeStorage* GetCubeStorageRef(CubeStorage* storage)
  {
    return storage;
  }

  internal unsafe static CubeStorage* AssignCubeAllocatorFrom(CubeStorage* storage, CubeAllocator* _Right)
  {
    return storage;
  }

  /// <summary>
  /// Same checks with a 288-byte stride; 2 cubes request 576 bytes, and any count above
  /// 64051194700380387 goes straight to xcy.
  /// </summary>
  internal unsafe static RallaliaXml.XmlVPixelCube* AllocateCubes(CubeStorage* storage, ulong _Count)
  {
    void* buffer = null;
    if (_Count != 0)
    {
      if (_Count <= 64051194700380387)
      {
        buffer = @new(_Count * 288);
      }
      if (buffer == null)
      {
        xcy();
        return null;
      }
    }
    return (RallaliaXml.XmlVPixelCube*)buffer;
  }

  internal unsafe static void DeallocateCubes(CubeStorage* storage, RallaliaXml.XmlVPixelCube* _Ptr, ulong _Count)
  {
    delete((void*)_Ptr);
  }

  internal unsafe static CubeAllocator* IdentityCubeAllocator(CubeAllocator* allocator, CubeAllocator* _Al)
  {
    return allocator;
  }

  internal unsafe static Record8Bytes03* InitCubeCursorPointer(Record8Bytes03* cursor, RallaliaXml.XmlVPixelCube* _Parg, _Container_base0* _Pvector)
  {
    *(RallaliaXml.XmlVPixelCube**)cursor = _Parg;
    return cursor;
  }

  internal unsafe static void DestroyCubeCursor(Record8Bytes03* cursor, Record8Bytes03* other)
  {
  }

  internal unsafe static Record8Bytes02* InitSceneCursorPointer(Record8Bytes02* cursor, RallaliaXml.XmlScene* _Parg, _Container_base0* _Pvector)
  {
    *(RallaliaXml.XmlScene**)cursor = _Parg;
    return cursor;
  }

  internal unsafe static void DestroySceneCursor(Record8Bytes02* cursor, Record8Bytes02* other)
  {
  }

  internal unsafe static Record8Bytes18* InitDoubleCursor(Record8Bytes18* cursor, double* _Parg, _Container_base0* _Pvector)
  {
    *(double**)cursor = _Parg;
    return cursor;
  }

  internal unsafe static FwAlloc* SelectCharAllocatorBase(FwAlloc* source, FwAlloc* target)
  {
    return target;
  }

  /// <summary>
  /// The limit for chars is long.MaxValue, not the ulong-based bound used for the wider element
  /// types.
  /// </summary>
  internal unsafe static ulong CharMaxSize(NativeBlock25* block)
  {
    return 9223372036854775807;
  }

  /// <summary>
  /// Moves by _Off characters of 2 bytes each: _Off = 3 adds 6 to the address, and _Off = -1 steps
  /// back 2.
  /// </summary>
  internal unsafe static Record8Bytes50* AdvanceCharPointer(Record8Bytes50* pointer, long _Off)
  {
    *(long*)pointer = *(long*)pointer + _Off * 2;
    return pointer;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal unsafe static bool CharCursorEquals(Record8Bytes27* cursor, Record8Bytes27* _Right)
  {
    return *(long*)cursor == *(long*)_Right;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal unsafe static bool CharCursorNotEquals(Record8Bytes27* cursor, Record8Bytes27* _Right)
  {
    return *(long*)cursor != *(long*)_Right;
  }

  /// <summary>
  /// One byte per sbyte, so the full ulong range is reported.
  /// </summary>
  internal unsafe static ulong SbyteMaxSize(NativeBlock14* block)
  {
    return ulong.MaxValue;
  }

  /// <summary>
  /// Moves by _Off bytes, one per sbyte, with negative offsets stepping backward.
  /// </summary>
  internal unsafe static Record8Bytes41* AdvanceSbytePointer(Record8Bytes41* pointer, long _Off)
  {
    *(long*)pointer = *(long*)pointer + _Off;
    return pointer;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal unsafe static bool SbyteCursorEquals(Record8Bytes17* cursor, Record8Bytes17* _Right)
  {
    return *(long*)cursor == *(long*)_Right;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal unsafe static bool SbyteCursorNotEquals(Record8Bytes17* cursor, Record8Bytes17* _Right)
  {
    return *(long*)cursor != *(long*)_Right;
  }

  internal unsafe static void DeallocateElementBlock(ElementAllocator* allocator, EdElement* _Ptr, ulong count)
  {
    delete((void*)_Ptr);
  }

  /// <summary>
  /// Element version of the allocator: 4 elements request 128 bytes, a zero count returns null with
  /// no xcy call, and counts above the 32-byte limit fail through xcy.
  /// </summary>
  internal unsafe static EdElement* AllocateElements(RxAllocator* storage, ulong _Count)
  {
    void* buffer = null;
    if (_Count != 0)
    {
      if (_Count <= 576460752303423487)
      {
        buffer = @new(_Count * 32);
      }
      if (buffer == null)
      {
        xcy();
        return null;
      }
    }
    return (EdElement*)buffer;
  }

  internal unsafe static ulong ElementStorageMaxSize(RxAllocator* storage)
  {
    return 576460752303423487;
  }

  internal unsafe static DoubleAllocatorBase* CopyDoubleAllocator(DoubleAllocatorBase* source, DoubleAllocatorBase* target)
  {
    return target;
  }

  internal unsafe static DoubleAllocatorBase* GetDoubleAllocatorBase(DoubleAllocatorBase* allocator)
  {
    return allocator;
  }

  [SpecialName]
  internal unsafe static DoubleAllocatorBase* SetDoubleAllocator(DoubleAllocatorBase* allocator, DoubleAllocatorBase* other)
  {
    return allocator;
  }

  internal unsafe static void DeallocateDoubleBuffer(DoubleAllocatorBase* allocator, double* _Ptr, ulong count)
  {
    delete((void*)_Ptr);
  }

  internal unsafe static double* AllocateDoubleBuffer(DoubleAllocatorBase* allocator, ulong _Count)
  {
    void* buffer = null;
    if (_Count != 0)
    {
      if (_Count <= 2305843009213693951)
      {
        buffer = @new(_Count * 8);
      }
      if (buffer == null)
      {
        xcy();
        return null;
      }
    }
    return (double*)buffer;
  }

  internal unsafe static ulong DoubleAllocatorMaxSize(DoubleAllocator* allocator)
  {
    return 2305843009213693951;
  }

  internal unsafe static SceneAllocator* CopySceneAllocator(SceneAllocator* source, SceneAllocator* target)
  {
    return target;
  }

  [SpecialName]
  internal unsafe static SceneAllocator* SetSceneAllocator(SceneAllocator* allocator, SceneAllocator* other)
  {
    return allocator;
  }

  internal unsafe static void DeallocateSceneBuffer(SceneAllocator* allocator, RallaliaXml.XmlScene* _Ptr, ulong count)
  {
    delete((void*)_Ptr);
  }

  /// <summary>
  /// Duplicate of AllocateScenes' checks; 10 scenes request 880 bytes.
  /// </summary>
  internal unsafe static RallaliaXml.XmlScene* AllocateSceneBuffer(SceneAllocator* allocator, ulong _Count)
  {
    void* buffer = null;
    if (_Count != 0)
    {
      if (_Count <= 209622091746699450)
      {
        buffer = @new(_Count * 88);
      }
      if (buffer == null)
      {
        xcy();
        return null;
      }
    }
    return (RallaliaXml.XmlScene*)buffer;
  }

  internal unsafe static ulong SceneStorageMaxSize(SceneStorage* storage)
  {
    return 209622091746699450;
  }

  internal unsafe static CubeAllocator* CopyCubeAllocator(CubeAllocator* source, CubeAllocator* target)
  {
    return target;
  }

  [SpecialName]
  internal unsafe static CubeAllocator* SetCubeAllocator(CubeAllocator* allocator, CubeAllocator* other)
  {
    return allocator;
  }

  internal unsafe static void DeallocateCubeBuffer(CubeAllocator* allocator, RallaliaXml.XmlVPixelCube* _Ptr, ulong count)
  {
    delete((void*)_Ptr);
  }

  /// <summary>
  /// Duplicate of AllocateCubes' checks; 10 cubes request 2880 bytes.
  /// </summary>
  internal unsafe static RallaliaXml.XmlVPixelCube* AllocateCubeBuffer(CubeAllocator* allocator, ulong _Count)
  {
    void* buffer = null;
    if (_Count != 0)
    {
      if (_Count <= 64051194700380387)
      {
        buffer = @new(_Count * 288);
      }
      if (buffer == null)
      {
        xcy();
        return null;
      }
    }
    return (RallaliaXml.XmlVPixelCube*)buffer;
  }

  internal unsafe static ulong CubeStorageMaxSize(CubeStorage* storage)
  {
    return 64051194700380387;
  }

  /// <summary>
  /// Same 2-byte-per-char stepping as AdvanceCharPointer, applied to a cursor record.
  /// </summary>
  internal unsafe static Record8Bytes27* AdvanceCharCursor(Record8Bytes27* cursor, long _Off)
  {
    *(long*)cursor = *(long*)cursor + _Off * 2;
    return cursor;
  }

  internal unsafe static void AssignCharCursor(Record8Bytes27* cursor, Record8Bytes27* other)
  {
  }

  /// <summary>
  /// Same 1-byte stepping as AdvanceSbytePointer, applied to a cursor record.
  /// </summary>
  internal unsafe static Record8Bytes17* AdvanceSbyteCursor(Record8Bytes17* cursor, long _Off)
  {
    *(long*)cursor = *(long*)cursor + _Off;
    return cursor;
  }

  internal unsafe static void AssignSbyteCursor(Record8Bytes17* cursor, Record8Bytes17* other)
  {
  }

  /// <summary>
  /// Same checks as AllocateElements; a count of 1 requests 32 bytes.
  /// </summary>
  internal unsafe static EdElement* AllocateElementBlock(ElementAllocator* allocator, ulong _Count)
  {
    void* buffer = null;
    if (_Count != 0)
    {
      if (_Count <= 576460752303423487)
      {
        buffer = @new(_Count * 32);
      }
      if (buffer == null)
      {
        xcy();
        return null;
      }
    }
    return (EdElement*)buffer;
  }

  internal unsafe static ulong ElementBlockMaxSize(ElementAllocator* _Al)
  {
    return 576460752303423487;
  }

  internal unsafe static ulong DoubleBlockMaxSize(DoubleAllocatorBase* _Al)
  {
    return 2305843009213693951;
  }

  internal unsafe static ulong SceneBlockMaxSize(SceneAllocator* _Al)
  {
    return 209622091746699450;
  }

  internal unsafe static ulong CubeBlockMaxSize(CubeAllocator* _Al)
  {
    return 64051194700380387;
  }

  /// <summary>
  /// These MaxCount values repeat the per-type size limits above, so every path reports the same
  /// bound for a given element type.
  /// </summary>
  internal unsafe static ulong ElementMaxCount(ElementAllocator* allocator)
  {
    return 576460752303423487;
  }

  internal unsafe static ulong DoubleMaxCount(DoubleAllocatorBase* allocator)
  {
    return 2305843009213693951;
  }

  internal unsafe static ulong SceneMaxCount(SceneAllocator* allocator)
  {
    return 209622091746699450;
  }

  internal unsafe static ulong CubeMaxCount(CubeAllocator* allocator)
  {
    return 64051194700380387;
  }

  /// <summary>
  /// The cast throws InvalidCastException for an object that is not a VSpace and passes null
  /// through as null.
  /// </summary>
  internal static Quaranor.VSpace AsVSpace(object o)
  {
    return (Quaranor.VSpace)o;
  }

  /// <summary>
  /// Returns true exactly when pal returns 0 for the allocator and the sbyte string.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal unsafe static bool SbyteStringNotEqual(NativeNodeAllocator* _Left, sbyte* _Right)
  {
    return pal(_Left, _Right) == 0;
  }

  internal unsafe static EdElement* IdentityElement(EdElement* _Val)
  {
    return _Val;
  }

  /// <summary>
  /// Reinterprets storage as an ElementAllocator pointer and forwards to pks. ConstructElementBlock
  /// makes the same call with an allocator pointer directly.
  /// </summary>
  internal unsafe static void ConstructElementAt(RxAllocator* storage, EdElement* _Ptr, EdElement* _V0)
  {
    pks((ElementAllocator*)storage, _Ptr, _V0);
  }

  /// <summary>
  /// Same reinterpretation, forwarding to pkq, the counterpart used by ConstructElementBlockCopy.
  /// </summary>
  internal unsafe static void ConstructElementCopy(RxAllocator* storage, EdElement* _Ptr, EdElement* _V0)
  {
    pkq((ElementAllocator*)storage, _Ptr, _V0);
  }

  internal unsafe static RallaliaXml.XmlScene* IdentityScene(RallaliaXml.XmlScene* _Val)
  {
    return _Val;
  }

  /// <summary>
  /// Clones _V0 into the scene slot at _Ptr, or skips the clone when _Ptr is null. If CloneXmlScene
  /// throws, constructed is still false, so the finally block hands the slot to the two-argument
  /// delete before the exception propagates. On success, or with a null _Ptr, nothing is released.
  /// </summary>
  internal unsafe static void ConstructSceneWithRollback(SceneStorage* storage, RallaliaXml.XmlScene* _Ptr, RallaliaXml.XmlScene* _V0)
  {
    RallaliaXml.XmlScene* place = _Ptr;
    bool constructed = false;
    try
    {
      if (_Ptr != null)
      {
        CloneXmlScene(_Ptr, _V0);
      }
      // Set only after the clone returns, so the finally block can tell a completed construction
      // from one interrupted by an exception.
      constructed = true;
    }
    finally
    {
      if (!constructed)
      {
        delete((void*)place, (void*)_Ptr);
      }
    }
  }

  /// <summary>
  /// Same body as ConstructSceneWithRollback, including the rollback through delete when
  /// CloneXmlScene throws.
  /// </summary>
  internal unsafe static void ConstructSceneCopy(SceneStorage* storage, RallaliaXml.XmlScene* _Ptr, RallaliaXml.XmlScene* _V0)
  {
    RallaliaXml.XmlScene* place = _Ptr;
    bool constructed = false;
    try
    {
      if (_Ptr != null)
      {
        CloneXmlScene(_Ptr, _V0);
      }
      constructed = true;
    }
    finally
    {
      if (!constructed)
      {
        delete((void*)place, (void*)_Ptr);
      }
    }
  }

  internal unsafe static RallaliaXml.XmlVPixelCube* IdentityCubeValue(RallaliaXml.XmlVPixelCube* _Val)
  {
    return _Val;
  }

  internal unsafe static void DestroyChars(char* _First, char* _Last, CharAllocatorType* _Al)
  {
  }

  internal unsafe static void DestroySbytes(sbyte* _First, sbyte* _Last, FyAlloc* _Al)
  {
  }

  internal unsafe static void DestroyDoubles(double* _First, double* _Last, DoubleAllocator* _Al)
  {
  }

  /// <summary>
  /// Same allocation rules as AllocateDoubles; the buffer is sized from _Count alone.
  /// </summary>
  internal unsafe static double* AllocateDoublesHint(ulong _Count, double* hint)
  {
    void* buffer = null;
    if (_Count != 0)
    {
      if (_Count <= 2305843009213693951)
      {
        buffer = @new(_Count * 8);
      }
      if (buffer == null)
      {
        xcy();
        return null;
      }
    }
    return (double*)buffer;
  }

  /// <summary>
  /// Same rules as AllocateScenes, sizing the buffer at 88 bytes per scene.
  /// </summary>
  internal unsafe static RallaliaXml.XmlScene* AllocateScenesHint(ulong _Count, RallaliaXml.XmlScene* hint)
  {
    void* buffer = null;
    if (_Count != 0)
    {
      if (_Count <= 209622091746699450)
      {
        buffer = @new(_Count * 88);
      }
      if (buffer == null)
      {
        xcy();
        return null;
      }
    }
    return (RallaliaXml.XmlScene*)buffer;
  }

  /// <summary>
  /// Same rules as AllocateCubes, sizing the buffer at 288 bytes per cube.
  /// </summary>
  internal unsafe static RallaliaXml.XmlVPixelCube* AllocateCubesHint(ulong _Count, RallaliaXml.XmlVPixelCube* hint)
  {
    void* buffer = null;
    if (_Count != 0)
    {
      if (_Count <= 64051194700380387)
      {
        buffer = @new(_Count * 288);
      }
      if (buffer == null)
      {
        xcy();
        return null;
      }
    }
    return (RallaliaXml.XmlVPixelCube*)buffer;
  }

  /// <summary>
  /// Same rules as AllocateElements, sizing the buffer at 32 bytes per element.
  /// </summary>
  internal unsafe static EdElement* AllocateElementsHint(ulong _Count, EdElement* hint)
  {
    void* buffer = null;
    if (_Count != 0)
    {
      if (_Count <= 576460752303423487)
      {
        buffer = @new(_Count * 32);
      }
      if (buffer == null)
      {
        xcy();
        return null;
      }
    }
    return (EdElement*)buffer;
  }

  internal unsafe static EdElement* IdentityElementValue(EdElement* _Arg)
  {
    return _Arg;
  }

  internal unsafe static void ConstructElementBlock(ElementAllocator* _Al, EdElement* _Ptr, EdElement* _V0)
  {
    pks(_Al, _Ptr, _V0);
  }

  internal unsafe static EdElement* IdentityElementRef(EdElement* _Arg)
  {
    return _Arg;
  }

  internal unsafe static void ConstructElementBlockCopy(ElementAllocator* _Al, EdElement* _Ptr, EdElement* _V0)
  {
    pkq(_Al, _Ptr, _V0);
  }

  /// <summary>
  /// Passes a default _Nonscalar_ptr_iterator_tag along with the cursor range, destination and
  /// allocator to pku, and returns pku's result.
  /// </summary>
  internal unsafe static double* CopyDoublesTo(Record8Bytes18 _First, Record8Bytes18 _Last, double* _Dest, DoubleAllocator* _Al)
  {
    _Nonscalar_ptr_iterator_tag tag = default(_Nonscalar_ptr_iterator_tag);
    return pku(_First, _Last, _Dest, _Al, tag);
  }

  /// <summary>
  /// Scene counterpart of CopyDoublesTo, forwarding to pkw with the same default tag.
  /// </summary>
  internal unsafe static RallaliaXml.XmlScene* CopyScenesTo(Record8Bytes02 _First, Record8Bytes02 _Last, RallaliaXml.XmlScene* _Dest, SceneStorage* _Al)
  {
    _Nonscalar_ptr_iterator_tag tag = default(_Nonscalar_ptr_iterator_tag);
    return pkw(_First, _Last, _Dest, _Al, tag);
  }

  internal unsafe static RallaliaXml.XmlScene* IdentityScenePtr2(RallaliaXml.XmlScene* _Arg)
  {
    return _Arg;
  }

  /// <summary>
  /// Allocator-typed twin of ConstructSceneWithRollback, with the same clone-then-rollback order.
  /// </summary>
  internal unsafe static void ConstructScenesBlock(SceneAllocator* _Al, RallaliaXml.XmlScene* _Ptr, RallaliaXml.XmlScene* _V0)
  {
    RallaliaXml.XmlScene* place = _Ptr;
    bool constructed = false;
    try
    {
      if (_Ptr != null)
      {
        CloneXmlScene(_Ptr, _V0);
      }
      constructed = true;
    }
    finally
    {
      if (!constructed)
      {
        delete((void*)place, (void*)_Ptr);
      }
    }
  }

  internal unsafe static RallaliaXml.XmlScene* IdentityScenePtrValue(RallaliaXml.XmlScene* _Arg)
  {
    return _Arg;
  }

  /// <summary>
  /// Identical to ConstructScenesBlock; a throw from CloneXmlScene releases the slot through
  /// delete.
  /// </summary>
  internal unsafe static void ConstructScenesBlockCopy(SceneAllocator* _Al, RallaliaXml.XmlScene* _Ptr, RallaliaXml.XmlScene* _V0)
  {
    RallaliaXml.XmlScene* place = _Ptr;
    bool constructed = false;
    try
    {
      if (_Ptr != null)
      {
        CloneXmlScene(_Ptr, _V0);
      }
      constructed = true;
    }
    finally
    {
      if (!constructed)
      {
        delete((void*)place, (void*)_Ptr);
      }
    }
  }

  /// <summary>
  /// Cube counterpart of CopyDoublesTo, forwarding to pkz.
  /// </summary>
  internal unsafe static RallaliaXml.XmlVPixelCube* CopyCubesTo(Record8Bytes03 _First, Record8Bytes03 _Last, RallaliaXml.XmlVPixelCube* _Dest, CubeStorage* _Al)
  {
    _Nonscalar_ptr_iterator_tag tag = default(_Nonscalar_ptr_iterator_tag);
    return pkz(_First, _Last, _Dest, _Al, tag);
  }

  /// <summary>
  /// Returns null whatever pointer is passed.
  /// </summary>
  internal unsafe static char* NullCharPointer(char* pointer)
  {
    return null;
  }

  /// <summary>
  /// Char, sbyte and double ranges get _Scalar_ptr_iterator_tag, while element, scene and cube
  /// ranges get _Nonscalar_ptr_iterator_tag, the tag the copy helpers here pass on.
  /// </summary>
  internal unsafe static _Scalar_ptr_iterator_tag CharIteratorTag(char* first, char* last)
  {
    return default(_Scalar_ptr_iterator_tag);
  }

  internal unsafe static sbyte* NullSbytePointer(sbyte* pointer)
  {
    return null;
  }

  internal unsafe static _Scalar_ptr_iterator_tag SbyteIteratorTag(sbyte* first, sbyte* last)
  {
    return default(_Scalar_ptr_iterator_tag);
  }

  internal unsafe static void DestroyCharsTagged(char* _First, char* _Last, CharAllocatorType* _Al, _Scalar_ptr_iterator_tag tag)
  {
  }

  internal unsafe static void DestroySbytesTagged(sbyte* _First, sbyte* _Last, FyAlloc* _Al, _Scalar_ptr_iterator_tag tag)
  {
  }

  internal unsafe static _Nonscalar_ptr_iterator_tag ElementIteratorTag(EdElement* first, EdElement* last)
  {
    return default(_Nonscalar_ptr_iterator_tag);
  }

  /// <summary>
  /// Forwards the pointer range to pld with null as the fifth argument and a default nonscalar tag.
  /// </summary>
  internal unsafe static EdElement* CopyElementsTo(EdElement* _First, EdElement* _Last, EdElement* _Dest, RxAllocator* _Al)
  {
    _Nonscalar_ptr_iterator_tag tag = default(_Nonscalar_ptr_iterator_tag);
    return pld(_First, _Last, _Dest, _Al, null, tag);
  }

  internal unsafe static _Scalar_ptr_iterator_tag DoubleIteratorTag(double* first, double* last)
  {
    return default(_Scalar_ptr_iterator_tag);
  }

  internal unsafe static void DestroyDoublesTagged(double* _First, double* _Last, DoubleAllocator* _Al, _Scalar_ptr_iterator_tag tag)
  {
  }

  internal unsafe static _Nonscalar_ptr_iterator_tag SceneIteratorTag(RallaliaXml.XmlScene* first, RallaliaXml.XmlScene* last)
  {
    return default(_Nonscalar_ptr_iterator_tag);
  }

  /// <summary>
  /// Same forwarding shape as CopyElementsTo, for scenes through plg.
  /// </summary>
  internal unsafe static RallaliaXml.XmlScene* CopyScenesToPtr(RallaliaXml.XmlScene* _First, RallaliaXml.XmlScene* _Last, RallaliaXml.XmlScene* _Dest, SceneStorage* _Al)
  {
    _Nonscalar_ptr_iterator_tag tag = default(_Nonscalar_ptr_iterator_tag);
    return plg(_First, _Last, _Dest, _Al, null, tag);
  }

  internal unsafe static _Nonscalar_ptr_iterator_tag CubeIteratorTag(RallaliaXml.XmlVPixelCube* first, RallaliaXml.XmlVPixelCube* last)
  {
    return default(_Nonscalar_ptr_iterator_tag);
  }
}
