/*
 * Collects small helpers used by the Quaranor code. Factory wrappers construct managed scene
 * objects. Two folds combine the sizes and screen extents of a part's polylines, and a recursive
 * walk feeds a visitor through a tree of transformables. Most of the remaining code works on
 * native memory through raw pointers. Each native block or iterator keeps a data pointer in its
 * first 8 bytes, which the helpers read, index by a fixed element size (2, 4, 8, 16, 44 or 48
 * bytes), advance and compare. The allocate helpers check a requested count against a per-size
 * limit before calling @new, and the deallocate helpers return blocks through delete.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows.Forms;
using Quaranor.DataProvider;

internal partial class Module1
{
	/// <summary>
	/// Folds the Size of every polyline in the part into one Dimensions3D through MaxDimensions3D,
	/// starting from the seed (0, 0, 0). A null part, or one that reports zero polylines, returns
	/// that seed unchanged.
	/// </summary>
	internal static Quaranor.Dimensions3D GetMaxPolylineSize(Quaranor.PolylinePart collection)
	{
		Quaranor.Dimensions3D result;
		result = new Quaranor.Dimensions3D(0, 0, 0);
		if (collection != null)
		{
			// The count is read once before the loop, so the loop visits exactly that many indices
			// even if the part changes while it runs.
			var loopStopValue = collection.PolylineCount_get();
			for (var index = 0; index < loopStopValue; index++)
			{
				var dims = collection.GetPolyline(index).Size_get();
				// The running result is passed back in and reassigned on each step, so each
				// polyline's size is combined with the accumulated value of all earlier ones
				// rather than only with the seed.
				result = MaxDimensions3D(ref result, ref dims);
			}
		}
		return result;
	}
	/// <summary>
	/// Unions the SSExtents of every polyline into one rectangle, seeded with the degenerate
	/// rectangle (0,0)-(0,0). A null part or an empty one returns that seed.
	/// </summary>
	internal static Quaranor.Rect2D GetPolylineScreenExtents(Quaranor.PolylinePart collection)
	{
		Quaranor.Rect2D result;
		result = new Quaranor.Rect2D(new Quaranor.ScreenPoint(0, 0), new Quaranor.ScreenPoint(0, 0));
		if (collection != null)
		{
			var loopStopValue = collection.PolylineCount_get();
			// As in GetMaxPolylineSize, the bound is taken once before iterating.
			for (var index = 0; index < loopStopValue; index++)
			{
				var dim = collection.GetPolyline(index).SSExtents_get();
				// Union returns a new value that replaces result, so the extents grow one polyline
				// at a time in index order.
				result = result.Union(dim);
			}
		}
		return result;
	}
	/// <summary>
	/// Turns a native record back into a managed Directory. The record's first 8 bytes hold the
	/// IntPtr value of a GCHandle, which is rebuilt and then dereferenced through Target.
	/// </summary>
	[SecuritySafeCritical()]
	internal static unsafe Quaranor.DataProvider.Directory GetDirectoryFromHandle(OpaqueRecord8A* record)
	{
		// Reads the value as a 64-bit long, so the record must store it in its first 8 bytes.
		var handlePointer = new IntPtr(*(long*)(record));
		// Converting an IntPtr.Zero value to a GCHandle throws InvalidOperationException.
		var handle = (GCHandle)handlePointer;
		// A null Target comes back as null. A target of any other type makes the cast throw
		// InvalidCastException.
		return (Quaranor.DataProvider.Directory)handle.Target;
	}
	internal static Quaranor.ViewVolumeVisitor CreateViewVolumeVisitor()
	{
		return new Quaranor.ViewVolumeVisitor();
	}
	internal static Quaranor.Scene CreateScene()
	{
		return new Quaranor.Scene();
	}
	/// <summary>
	/// Hands both pointers to pal unchanged and returns its int result as is.
	/// </summary>
	internal static unsafe int StrCompare(NativeInterop.NativeNodeAllocator* s1, sbyte* s2)
	{
		return pal(s1, s2);
	}
	internal static Dictionary<string, Quaranor.TransformableTrait> CreateTransformCollection()
	{
		return new Dictionary<string, Quaranor.TransformableTrait>();
	}
	/// <summary>
	/// Walks the tree depth-first in pre-order: a node is offered to the visitor through Accept,
	/// then its children are walked in index order. KeepTraversing is shared by every recursive
	/// call. Once any Accept returns false, each later call stops at the entry check, so no further
	/// node reaches the visitor. The loops already running still step through their remaining child
	/// indices.
	/// </summary>
	internal static unsafe void TraverseTransformables(Quaranor.Transformable t, Quaranor.TransformableVisitor v, bool* KeepTraversing)
	{
		if (*KeepTraversing)
		{
			*KeepTraversing = t.Accept(v);
			var index = 0;
			// The child count is fetched again on every pass, so the loop follows a visitor that
			// adds or removes children while the walk is in progress.
			while (index < t.GetTransformablesCount())
			{
				TraverseTransformables(t.GetTransformable(index), v, KeepTraversing);
				index = unchecked(index + 1);
			}
		}
		return;
	}
	internal static unsafe NativeInterop.NativeNodeAllocator* PassNodeAllocator(NativeInterop.NativeNodeAllocator* _Arg)
	{
		return _Arg;
	}
	/// <summary>
	/// Picks __b only when __b &lt; __a holds. Ties return __a, and so does any comparison with
	/// NaN. MinOf(2, NaN) gives 2, while MinOf(NaN, 2) gives NaN.
	/// </summary>
	internal static double MinOf(double __a, double __b)
	{
		return !(__b < __a) ? __a : __b;
	}
	/// <summary>
	/// Picks __b only when __a &lt; __b holds. MaxOf(1, NaN) gives 1, and MaxOf(NaN, 1) gives NaN.
	/// </summary>
	internal static double MaxOf(double __a, double __b)
	{
		return !(__a < __b) ? __a : __b;
	}
	internal static double abs(double _X)
	{
		return Math.Abs(_X);
	}
	internal static Quaranor.CheckScalingVisitor CreateCheckScalingVisitor(IList vpcs, double CamScaleX, double CamScaleY, double CamScaleZ)
	{
		return new Quaranor.CheckScalingVisitor(vpcs, CamScaleX, CamScaleY, CamScaleZ);
	}
	internal static Quaranor.CheckOverscaledVpcsVisitor CreateCheckOverscaledVpcsVisitor(double scaleFactor)
	{
		return new Quaranor.CheckOverscaledVpcsVisitor(scaleFactor);
	}
	internal static Quaranor.Viewport CreateViewport(Quaranor.Client owner, ref Quaranor.Rect2D viewportDims, Quaranor.Viewport parent)
	{
		return new Quaranor.Viewport(owner, viewportDims, parent);
	}
	internal static Quaranor.Image PassImage(Quaranor.Image p)
	{
		return p;
	}
	internal static Quaranor.ViewportBackgroundBase PassViewportBackground(Quaranor.ViewportBackgroundBase p)
	{
		return p;
	}
	internal static Quaranor.AlphaMask PassAlphaMask(Quaranor.AlphaMask p)
	{
		return p;
	}
	internal static Quaranor.VPixelCube PassVPixelCube(Quaranor.VPixelCube p)
	{
		return p;
	}
	internal static Quaranor.TransparentBackground CreateTransparentBackground()
	{
		return new Quaranor.TransparentBackground();
	}
	/// <summary>
	/// This overload always builds its background from the fixed Color(255, 0, 0, 0). The overload
	/// below takes the caller's color instead.
	/// </summary>
	internal static Quaranor.ColorBackground CreateColorBackground()
	{
		Quaranor.Color color;
		color = new Quaranor.Color(255, 0, 0, 0);
		return new Quaranor.ColorBackground(color);
	}
	internal static Quaranor.ColorBackground CreateColorBackground(ref Quaranor.Color color)
	{
		return new Quaranor.ColorBackground(color);
	}
	internal static unsafe void VoxelColumnNoOp(Quaranor.ModelData.VoxelColumn* column, int* value)
	{
		return;
	}
	/// <summary>
	/// Stores parts in the first 8 bytes of self and returns self, so the result can be used
	/// straight after initialization.
	/// </summary>
	internal static unsafe Quaranor.ModelData.VoxelGeometry* InitVoxelGeometry(Quaranor.ModelData.VoxelGeometry* self, Quaranor.ModelData.MemoryManager* memoryManager, NativeInterop.NativeBlock13* parts)
	{
		*(NativeInterop.NativeBlock13**)self = parts;
		return self;
	}
	/// <summary>
	/// Creates a begin iterator by copying the container's leading 8-byte data pointer into result.
	/// The returned result then feeds GetPartIteratorPointer and AdvancePartIterator.
	/// </summary>
	internal static unsafe NativeInterop.Record8Bytes40* GetPartIteratorBegin(NativeInterop.NativeBlock13* self, NativeInterop.Record8Bytes40* result)
	{
		*(long*)result = *(long*)self;
		return result;
	}
	/// <summary>
	/// Reads the pointer currently held by the iterator.
	/// </summary>
	internal static unsafe boost.NativeRefTarget* GetPartIteratorPointer(NativeInterop.Record8Bytes40* self)
	{
		return *(boost.NativeRefTarget**)self;
	}
	/// <summary>
	/// Moves the iterator forward by 16 bytes, one element slot. This matches the 16-byte element
	/// size used by AllocateRefTargets and GetKrElementAt.
	/// </summary>
	internal static unsafe NativeInterop.Record8Bytes40* AdvancePartIterator(NativeInterop.Record8Bytes40* self)
	{
		*(long*)self = unchecked(*(long*)self + 16L);
		return self;
	}
	/// <summary>
	/// Reads the VSpacePart pointer stored at the start of the referenced slot.
	/// </summary>
	internal static unsafe Quaranor.VSpacePart* GetVSpacePartFromRef(boost.NativeRefTarget* self)
	{
		return *(Quaranor.VSpacePart**)self;
	}
	/// <summary>
	/// Stores _Parg as the iterator's position; only that pointer is kept in the iterator.
	/// </summary>
	internal static unsafe NativeInterop.Record8Bytes40* InitPartIterator(NativeInterop.Record8Bytes40* self, boost.NativeRefTarget* _Parg, NativeInterop._Container_base0* _Pvector)
	{
		*(boost.NativeRefTarget**)self = _Parg;
		return self;
	}
	/// <summary>
	/// A cursor counts as valid when the int at its start is zero or more. The nested comparisons
	/// reduce to `&gt;= 0`, so -1 gives false and 0 gives true.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsAttributeCursorValid(Utilities.AttributeCursor* self)
	{
		return (*(int*)self < 0 ? 0 : 1) == 0 == false;
	}
	internal static unsafe void DestroyNativeBlock22(NativeInterop.NativeBlock22* self)
	{
		qwg(self);
		return;
	}
	internal static unsafe void DestroyNativeBlock23(NativeInterop.NativeBlock23* self)
	{
		qwh(self);
		return;
	}

	/// <summary>
	/// Returns without touching any element between _First and _Last.
	/// </summary>
	internal static unsafe void DestroyUInt32Range(NativeInterop.NativeBlock22* self, uint* _First, uint* _Last)
	{
		return;
	}
	/// <summary>
	/// Hands back the caller's result pointer unchanged.
	/// </summary>
	internal static unsafe NativeInterop.UInt32ElementAllocator* GetUInt32ElementAllocator(NativeInterop.Record24Bytes14* self, NativeInterop.UInt32ElementAllocator* result)
	{
		return result;
	}

	/// <summary>
	/// Frees the whole block with a single delete, whatever _Count says.
	/// </summary>
	internal static unsafe void DeallocateUInt32(NativeInterop.UInt32ElementAllocator* self, uint* _Ptr, ulong _Count)
	{
		delete((void*)_Ptr);
		return;
	}
	internal static unsafe void DestroyUInt16Range(NativeInterop.NativeBlock23* self, ushort* _First, ushort* _Last)
	{
		return;
	}
	internal static unsafe NativeInterop.UInt16Allocator* GetUInt16Allocator(NativeInterop.Record24Bytes15* self, NativeInterop.UInt16Allocator* result)
	{
		return result;
	}
	internal static unsafe void DeallocateUInt16(NativeInterop.UInt16Allocator* self, ushort* _Ptr, ulong _Count)
	{
		delete((void*)_Ptr);
		return;
	}
	internal static unsafe void DeallocateUInt32Slot(NativeInterop.UInt32SlotAllocator* self, uint* _Ptr, ulong count)
	{
		delete((void*)_Ptr);
		return;
	}
	internal static unsafe NativeInterop.UInt32ElementAllocator* InitUInt32ElementAllocator(NativeInterop.UInt32ElementAllocator* self)
	{
		return self;
	}
	internal static unsafe void DeallocateUInt16Slot(NativeInterop.UInt16SlotAllocator* self, ushort* _Ptr, ulong count)
	{
		delete((void*)_Ptr);
		return;
	}
	internal static unsafe NativeInterop.UInt16Allocator* InitUInt16Allocator(NativeInterop.UInt16Allocator* self)
	{
		return self;
	}
	internal static unsafe NativeInterop.UInt32SlotAllocator* InitUInt32SlotAllocator(NativeInterop.UInt32SlotAllocator* self)
	{
		return self;
	}
	internal static unsafe NativeInterop.UInt16SlotAllocator* InitUInt16SlotAllocator(NativeInterop.UInt16SlotAllocator* self)
	{
		return self;
	}
	internal static unsafe void DestroyUInt32Elements(uint* _First, uint* _Last, NativeInterop.UInt32ElementAllocator* _Al)
	{
		return;
	}
	internal static unsafe void DestroyUInt16Elements(ushort* _First, ushort* _Last, NativeInterop.UInt16Allocator* _Al)
	{
		return;
	}
	/// <summary>
	/// Reports the scalar tag for uint ranges. The plane-equation and ref-target versions further
	/// down report the nonscalar tag.
	/// </summary>
	internal static unsafe NativeInterop._Scalar_ptr_iterator_tag GetUInt32IteratorCategory(uint* first, uint* last)
	{
		return default(NativeInterop._Scalar_ptr_iterator_tag);
	}

	internal static unsafe void DestroyUInt32Elements(uint* _First, uint* _Last, NativeInterop.UInt32ElementAllocator* _Al, NativeInterop._Scalar_ptr_iterator_tag category)
	{
		return;
	}
	internal static unsafe NativeInterop._Scalar_ptr_iterator_tag GetUInt16IteratorCategory(ushort* first, ushort* last)
	{
		return default(NativeInterop._Scalar_ptr_iterator_tag);
	}
	internal static unsafe void DestroyUInt16Elements(ushort* _First, ushort* _Last, NativeInterop.UInt16Allocator* _Al, NativeInterop._Scalar_ptr_iterator_tag category)
	{
		return;
	}
	internal static float fabsf(float _X)
	{
		return (float)Math.Abs(_X);
	}
	internal static float GetFloatEpsilon()
	{
		return 0.000000119209290f;
	}
	/// <summary>
	/// Sorts a coefficient into Zero, Negative or Positive and, when it is not Zero, also stores
	/// its reciprocal through rcp.
	/// </summary>
	internal static unsafe void ComputeReciprocalSign(float value, Rallalia.Core.Renderer.Utilities.PlaneEquation.PlaneEquationSign* sign, float* rcp)
	{
		Rallalia.Core.Renderer.Utilities.PlaneEquation.PlaneEquationSign result;
		// A magnitude at or below the threshold GetFloatEpsilon returns counts as Zero. In that
		// case rcp is left unwritten, so callers must check sign before they read rcp.
		if ((float)Math.Abs(value) <= 0.000000119209290f)
		{
			*sign = Rallalia.Core.Renderer.Utilities.PlaneEquation.PlaneEquationSign.Zero;
			return;
		}
		*rcp = (float)(1.0 / value);
		result = value < 0f ? Rallalia.Core.Renderer.Utilities.PlaneEquation.PlaneEquationSign.Negative : Rallalia.Core.Renderer.Utilities.PlaneEquation.PlaneEquationSign.Positive;
		*sign = result;
		return;
	}
	/// <summary>
	/// Runs qzc on the handle, then frees the handle's own memory only when bit 0 of flags is set.
	/// Flags 1 or 3 free it, while 0 or 2 leave it allocated. The pointer is returned either way,
	/// and after a free it must not be dereferenced.
	/// </summary>
	internal static unsafe void* DeleteClipPlaneHandle(NativeInterop.ClipPlaneHandle* self, uint flags)
	{
		qzc(self);
		if ((unchecked((uint)(flags & 1)) == 0) == false)
		{
			delete((void*)self);
		}
		return (void*)self;
	}
	internal static Quaranor.VPixelCube CreateVPixelCube()
	{
		return new Quaranor.VPixelCube();
	}

	internal static Quaranor.VPixelCube CreateVPixelCube(Quaranor.VSpace vspace)
	{
		return new Quaranor.VPixelCube(vspace);
	}
	internal static Quaranor.VPixelCube CreateVPixelCube(string id, Quaranor.VSpace vspace, ref Quaranor.CubeInt3D clipCube, Quaranor.LightProcedureId lightProc, ref Quaranor.Matrix4x4 transform)
	{
		return new Quaranor.VPixelCube(id, vspace, clipCube, lightProc, transform);
	}
	/// <summary>
	/// Passes result ahead of self to qyp, then returns result so the call can be chained.
	/// </summary>
	internal static unsafe Quaranor.Internal.bs* ConstructBsCopy(Quaranor.Internal.bs* self, Quaranor.Internal.bs* result, Quaranor.Internal.bs* other)
	{
		qyp(result, self, other);
		return result;
	}
	/// <summary>
	/// Reads the MemoryManager pointer kept in the first 8 bytes of self.
	/// </summary>
	internal static unsafe Quaranor.ModelData.MemoryManager* GetMemoryManager(boost.fq* self)
	{
		return *(Quaranor.ModelData.MemoryManager**)self;
	}
	internal static unsafe void DestroyClipPlaneHandle(NativeInterop.ClipPlaneHandle* self)
	{
		qzc(self);
		return;
	}
	/// <summary>
	/// The address is the base pointer plus _Pos * 44 bytes, so _Pos 3 gives base + 132. The index
	/// is not checked against any length.
	/// </summary>
	internal static unsafe Rallalia.Core.Renderer.Utilities.PlaneEquation* GetPlaneEquationAt(NativeInterop.ClipPlaneHandle* self, ulong _Pos)
	{
		return (Rallalia.Core.Renderer.Utilities.PlaneEquation*)((long)(_Pos * 44UL) + *(long*)self);
	}
	internal static unsafe Quaranor.KrElement* InitKrElement(Quaranor.KrElement* self, Quaranor.VSpaceImpl* t)
	{
		rbd((boost.rg*)self, t);
		return self;
	}
	internal static unsafe Quaranor.VSpaceImpl* GetVSpaceImpl(boost.rg* self)
	{
		return *(Quaranor.VSpaceImpl**)self;
	}
	internal static unsafe void DestroyRefTargetRange(NativeInterop.NativeBlock13* self, boost.NativeRefTarget* first, boost.NativeRefTarget* last)
	{
		return;
	}
	internal static unsafe NativeInterop.ss* GetRefTargetAllocator(NativeInterop.Record24Bytes04* self, NativeInterop.ss* result)
	{
		return result;
	}
	/// <summary>
	/// Copies the container's data pointer into result to form a begin iterator over 44-byte plane
	/// equations.
	/// </summary>
	internal static unsafe NativeInterop.Record8Bytes01* GetPlaneEquationIteratorBegin(NativeInterop.ClipPlaneHandle* self, NativeInterop.Record8Bytes01* result)
	{
		*(long*)result = *(long*)self;
		return result;
	}
	internal static unsafe void DestroyPlaneEquationRange(NativeInterop.ClipPlaneHandle* self, Rallalia.Core.Renderer.Utilities.PlaneEquation* _First, Rallalia.Core.Renderer.Utilities.PlaneEquation* _Last)
	{
		return;
	}
	internal static unsafe void DestroyPlaneEquationElements(NativeInterop.ClipPlaneHandle* self, Rallalia.Core.Renderer.Utilities.PlaneEquation* first, Rallalia.Core.Renderer.Utilities.PlaneEquation* last)
	{
		return;
	}
	internal static unsafe NativeInterop.akm* InitPlaneEquationAllocator(NativeInterop.akm* self)
	{
		return self;
	}
	internal static unsafe NativeInterop.ako* GetPlaneEquationAllocator(NativeInterop.akn* self, NativeInterop.ako* result)
	{
		return result;
	}
	internal static unsafe NativeInterop.ako* CopyPlaneEquationAllocator(NativeInterop.ako* self, NativeInterop.ako* result)
	{
		return result;
	}
	/// <summary>
	/// Moves the iterator by _Off slots of 16 bytes each. A negative _Off moves it backward, for
	/// example -1 steps back one slot. No bounds check is made.
	/// </summary>
	internal static unsafe NativeInterop.Record8Bytes40* AdvancePartIteratorBy(NativeInterop.Record8Bytes40* self, long _Off)
	{
		*(long*)self = unchecked(*(long*)self + _Off * 16L);
		return self;
	}

	/// <summary>
	/// Times 16 bytes, this count gives 18446744073709551600, which still fits in 64 bits. So a
	/// count that passes this limit cannot wrap when it is multiplied by the element size.
	/// </summary>
	internal static unsafe ulong GetMaxPartCount(NativeInterop.NativeBlock13* self)
	{
		return 1152921504606846975UL;
	}
	internal static unsafe NativeInterop.ss* InitRefTargetAllocator(NativeInterop.ss* self)
	{
		return self;
	}
	/// <summary>
	/// Uses the same 16-byte scaled step as AdvancePartIteratorBy, here on a Record8Bytes16.
	/// </summary>
	internal static unsafe NativeInterop.Record8Bytes16* AdvanceRecord16By(NativeInterop.Record8Bytes16* self, long _Off)
	{
		*(long*)self = unchecked(*(long*)self + _Off * 16L);
		return self;
	}
	/// <summary>
	/// 419244183493398900 * 44 = 18446744073709551600, the largest multiple of 44 that fits in 64
	/// bits. It bounds the 44-byte element requests.
	/// </summary>
	internal static unsafe ulong GetMaxPlaneEquationCount(NativeInterop.ClipPlaneHandle* self)
	{
		return 419244183493398900UL;
	}
	internal static unsafe NativeInterop.ako* InitPlaneEquationSlotAllocator(NativeInterop.ako* self)
	{
		return self;
	}
	internal static unsafe NativeInterop.ako* InitPlaneEquationSlotAllocator(NativeInterop.ako* self, NativeInterop.akm* _Right)
	{
		return self;
	}
	internal static unsafe Rallalia.Core.Renderer.Utilities.PlaneEquation* AllocatePlaneEquations(NativeInterop.ako* self, ulong _Count)
	{
		void* _Ptr = null;
		if (_Count != 0UL)
		{
			// The limit is tested before multiplying, so _Count * 44 cannot overflow inside @new's
			// argument.
			if (419244183493398900UL < _Count)
			{
				xcy();
				return null;
			}
			_Ptr = @new(_Count * 44UL);
			if (_Ptr == null)
			{
				xcy();
				return null;
			}
		}
		return (Rallalia.Core.Renderer.Utilities.PlaneEquation*)_Ptr;
	}
	/// <summary>
	/// Returns the block through delete. The element count plays no part in the release.
	/// </summary>
	internal static unsafe void DeallocatePlaneEquations(NativeInterop.ako* self, Rallalia.Core.Renderer.Utilities.PlaneEquation* _Ptr, ulong _Count)
	{
		delete((void*)_Ptr);
		return;
	}
	internal static unsafe NativeInterop.akm* InitPlaneEquationAllocatorFrom(NativeInterop.akm* self, NativeInterop.akm* _Al)
	{
		return self;
	}
	/// <summary>
	/// Records _Parg as the iterator's position for later reads through
	/// GetPlaneEquationFromIterator.
	/// </summary>
	internal static unsafe NativeInterop.Record8Bytes01* InitPlaneEquationIterator(NativeInterop.Record8Bytes01* self, Rallalia.Core.Renderer.Utilities.PlaneEquation* _Parg, NativeInterop._Container_base0* _Pvector)
	{
		*(Rallalia.Core.Renderer.Utilities.PlaneEquation**)self = _Parg;
		return self;
	}
	internal static unsafe NativeInterop.rt* InitRefTargetSlotAllocator(NativeInterop.rt* self)
	{
		return self;
	}
	internal static unsafe boost.NativeRefTarget* AllocateRefTargets(NativeInterop.ss* self, ulong _Count)
	{
		void* _Ptr = null;
		if (_Count != 0UL)
		{
			if (1152921504606846975UL < _Count)
			{
				xcy();
				return null;
			}
			_Ptr = @new(_Count * 16UL);
			if (_Ptr == null)
			{
				xcy();
				return null;
			}
		}
		return (boost.NativeRefTarget*)_Ptr;
	}
	internal static unsafe void DeallocateRefTargets(NativeInterop.ss* self, boost.NativeRefTarget* _Ptr, ulong _Count)
	{
		delete((void*)_Ptr);
		return;
	}
	internal static unsafe ulong GetMaxRefTargetCount(NativeInterop.ss* self)
	{
		return 1152921504606846975UL;
	}
	internal static unsafe NativeInterop.akm* GetPlaneEquationAllocatorCopy(NativeInterop.akm* self, NativeInterop.akm* result)
	{
		return result;
	}
	[SpecialName]
	internal static unsafe NativeInterop.akm* InitPlaneEquationAllocator(NativeInterop.akm* self, NativeInterop.akm* other)
	{
		return self;
	}
	internal static unsafe void DeallocatePlaneEquationSlots(NativeInterop.akm* self, Rallalia.Core.Renderer.Utilities.PlaneEquation* _Ptr, ulong count)
	{
		delete((void*)_Ptr);
		return;
	}
	/// <summary>
	/// Uses the same checks and 44-byte sizing as AllocatePlaneEquations, reached through the akm
	/// allocator type.
	/// </summary>
	internal static unsafe Rallalia.Core.Renderer.Utilities.PlaneEquation* AllocatePlaneEquationSlots(NativeInterop.akm* self, ulong _Count)
	{
		void* _Ptr = null;
		if (_Count != 0UL)
		{
			if (419244183493398900UL < _Count)
			{
				xcy();
				return null;
			}
			_Ptr = @new(_Count * 44UL);
			if (_Ptr == null)
			{
				xcy();
				return null;
			}
		}
		return (Rallalia.Core.Renderer.Utilities.PlaneEquation*)_Ptr;
	}
	internal static unsafe ulong GetMaxPlaneEquationSlotCount(NativeInterop.ako* self)
	{
		return 419244183493398900UL;
	}
	internal static unsafe void DeallocateRefTargetSlots(NativeInterop.rt* self, boost.NativeRefTarget* _Ptr, ulong count)
	{
		delete((void*)_Ptr);
		return;
	}
	/// <summary>
	/// Uses the same checks and 16-byte sizing as AllocateRefTargets, reached through the rt
	/// allocator type.
	/// </summary>
	internal static unsafe boost.NativeRefTarget* AllocateRefTargetSlots(NativeInterop.rt* self, ulong _Count)
	{
		void* _Ptr = null;
		if (_Count != 0UL)
		{
			if (1152921504606846975UL < _Count)
			{
				xcy();
				return null;
			}
			_Ptr = @new(_Count * 16UL);
			if (_Ptr == null)
			{
				xcy();
				return null;
			}
		}
		return (boost.NativeRefTarget*)_Ptr;
	}
	internal static unsafe ulong GetMaxRefTargetSlotCount(NativeInterop.rt* _Al)
	{
		return 1152921504606846975UL;
	}
	internal static unsafe ulong GetMaxPlaneEquationAllocatorCount(NativeInterop.akm* _Al)
	{
		return 419244183493398900UL;
	}
	internal static unsafe ulong GetRefTargetSlotLimit(NativeInterop.rt* self)
	{
		return 1152921504606846975UL;
	}
	internal static unsafe ulong GetPlaneEquationAllocatorLimit(NativeInterop.akm* self)
	{
		return 419244183493398900UL;
	}
	/// <summary>
	/// Two references are equal when their first 8 bytes match, which means they hold the same
	/// stored pointer value.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool AreMemoryManagerRefsEqual(boost.fq* self, boost.fq* other)
	{
		return (*(long*)self == *(long*)other ? 1 : 0) == 0 == false;
	}
	internal static unsafe boost.NativeRefTarget* PassRefTarget(boost.NativeRefTarget* _Val)
	{
		return _Val;
	}
	internal static unsafe Rallalia.Core.Renderer.Utilities.PlaneEquation* PassPlaneEquation(Rallalia.Core.Renderer.Utilities.PlaneEquation* _Val)
	{
		return _Val;
	}
	internal static unsafe Rallalia.Core.Renderer.Utilities.PlaneEquation* ForwardPlaneEquation(Rallalia.Core.Renderer.Utilities.PlaneEquation* _Arg)
	{
		return _Arg;
	}

	internal static unsafe void DestroyPlaneEquations(Rallalia.Core.Renderer.Utilities.PlaneEquation* _First, Rallalia.Core.Renderer.Utilities.PlaneEquation* _Last, NativeInterop.ako* _Al)
	{
		return;
	}
	/// <summary>
	/// Takes the same path as AllocatePlaneEquations; the allocation is not affected by hint.
	/// </summary>
	internal static unsafe Rallalia.Core.Renderer.Utilities.PlaneEquation* AllocatePlaneEquationBuffer(ulong _Count, Rallalia.Core.Renderer.Utilities.PlaneEquation* hint)
	{
		void* _Ptr = null;
		if (_Count != 0UL)
		{
			if (419244183493398900UL < _Count)
			{
				xcy();
				return null;
			}
			_Ptr = @new(_Count * 44UL);
			if (_Ptr == null)
			{
				xcy();
				return null;
			}
		}
		return (Rallalia.Core.Renderer.Utilities.PlaneEquation*)_Ptr;
	}
	/// <summary>
	/// Takes the same path as AllocateRefTargets; the allocation is not affected by hint.
	/// </summary>
	internal static unsafe boost.NativeRefTarget* AllocateRefTargetBuffer(ulong _Count, boost.NativeRefTarget* hint)
	{
		void* _Ptr = null;
		if (_Count != 0UL)
		{
			if (1152921504606846975UL < _Count)
			{
				xcy();
				return null;
			}
			_Ptr = @new(_Count * 16UL);
			if (_Ptr == null)
			{
				xcy();
				return null;
			}
		}
		return (boost.NativeRefTarget*)_Ptr;
	}
	internal static unsafe boost.NativeRefTarget* ForwardRefTarget(boost.NativeRefTarget* _Arg)
	{
		return _Arg;
	}
	internal static unsafe boost.NativeRefTarget* UnwrapRefTarget(boost.NativeRefTarget* _Arg)
	{
		return _Arg;
	}

	internal static unsafe NativeInterop._Nonscalar_ptr_iterator_tag GetRefTargetIteratorCategory(boost.NativeRefTarget* first, boost.NativeRefTarget* last)
	{
		return default(NativeInterop._Nonscalar_ptr_iterator_tag);
	}
	/// <summary>
	/// Builds a default nonscalar tag and passes the two iterators, by value, on to rck together
	/// with the destination and allocator. It returns rck's result.
	/// </summary>
	internal static unsafe Rallalia.Core.Renderer.Utilities.PlaneEquation* CopyPlaneEquations(NativeInterop.Record8Bytes01 _First, NativeInterop.Record8Bytes01 _Last, Rallalia.Core.Renderer.Utilities.PlaneEquation* _Dest, NativeInterop.ako* _Al)
	{
		var category = default(NativeInterop._Nonscalar_ptr_iterator_tag);
		return rck(_First, _Last, _Dest, _Al, category);
	}

	internal static unsafe NativeInterop._Nonscalar_ptr_iterator_tag GetPlaneEquationIteratorCategory(Rallalia.Core.Renderer.Utilities.PlaneEquation* first, Rallalia.Core.Renderer.Utilities.PlaneEquation* last)
	{
		return default(NativeInterop._Nonscalar_ptr_iterator_tag);
	}
	internal static unsafe void DestroyPlaneEquations(Rallalia.Core.Renderer.Utilities.PlaneEquation* _First, Rallalia.Core.Renderer.Utilities.PlaneEquation* _Last, NativeInterop.ako* _Al, NativeInterop._Nonscalar_ptr_iterator_tag category)
	{
		return;
	}
	/// <summary>
	/// Forwards to rcq with a null typed pointer and a default nonscalar tag, and returns whatever
	/// rcq returns.
	/// </summary>
	internal static unsafe boost.NativeRefTarget* MoveRefTargets(boost.NativeRefTarget* _First, boost.NativeRefTarget* _Last, boost.NativeRefTarget* _Dest, NativeInterop.ss* _Al)
	{
		var category = default(NativeInterop._Nonscalar_ptr_iterator_tag);
		return rcq(_First, _Last, _Dest, _Al, (boost.NativeRefTarget**)null, category);
	}
	/// <summary>
	/// Follows the same forwarding shape as MoveRefTargets, here for 44-byte plane equations
	/// through rcs.
	/// </summary>
	internal static unsafe Rallalia.Core.Renderer.Utilities.PlaneEquation* MovePlaneEquations(Rallalia.Core.Renderer.Utilities.PlaneEquation* _First, Rallalia.Core.Renderer.Utilities.PlaneEquation* _Last, Rallalia.Core.Renderer.Utilities.PlaneEquation* _Dest, NativeInterop.ako* _Al)
	{
		var category = default(NativeInterop._Nonscalar_ptr_iterator_tag);
		return rcs(_First, _Last, _Dest, _Al, (Rallalia.Core.Renderer.Utilities.PlaneEquation**)null, category);
	}
	/// <summary>
	/// Goes through DeleteVSpaceImpl, so a null x does nothing here.
	/// </summary>
	internal static unsafe void DeleteVSpaceImplFor(boost.rf* self, Quaranor.VSpaceImpl* x)
	{
		DeleteVSpaceImpl(x);
		return;
	}
	internal static unsafe boost.NativeRefTarget* ForwardRefTargetArgument(boost.NativeRefTarget* _Arg)
	{
		return _Arg;
	}
	internal static unsafe NativeInterop._Nonscalar_ptr_iterator_tag GetPlaneEquationCopyCategory(NativeInterop.Record8Bytes01* iterator, Rallalia.Core.Renderer.Utilities.PlaneEquation** destination)
	{
		return default(NativeInterop._Nonscalar_ptr_iterator_tag);
	}
	internal static unsafe void DestroyPlaneEquation(NativeInterop.ako* self, Rallalia.Core.Renderer.Utilities.PlaneEquation* _Ptr)
	{
		return;
	}
	/// <summary>
	/// Returns null whatever value is passed in.
	/// </summary>
	internal static unsafe boost.NativeRefTarget* GetNullRefTarget(boost.NativeRefTarget* value)
	{
		return (boost.NativeRefTarget*)(void*)null;
	}
	internal static unsafe Rallalia.Core.Renderer.Utilities.PlaneEquation* GetNullPlaneEquation(Rallalia.Core.Renderer.Utilities.PlaneEquation* value)
	{
		return (Rallalia.Core.Renderer.Utilities.PlaneEquation*)(void*)null;
	}
	/// <summary>
	/// A null x is a no-op. Otherwise rcv runs before delete, so the object's memory is still valid
	/// while rcv works on it.
	/// </summary>
	internal static unsafe void DeleteVSpaceImpl(Quaranor.VSpaceImpl* x)
	{
		if (x != null)
		{
			rcv(x);
			delete((void*)x);
		}
		return;
	}
	/// <summary>
	/// Unlike DeleteVSpaceImpl, this has no null check, and bit 0 of flags decides whether the
	/// memory is freed after rcv. Self is returned in both cases.
	/// </summary>
	internal static unsafe void* DeleteVSpaceImplScalar(Quaranor.VSpaceImpl* self, uint flags)
	{
		rcv(self);
		if ((unchecked((uint)(flags & 1)) == 0) == false)
		{
			delete((void*)self);
		}
		return (void*)self;
	}
	internal static unsafe void DestroyNativeBlock13(NativeInterop.NativeBlock13* self)
	{
		rda(self);
		return;
	}
	/// <summary>
	/// Reads the PlaneEquation pointer the iterator currently holds.
	/// </summary>
	internal static unsafe Rallalia.Core.Renderer.Utilities.PlaneEquation* GetPlaneEquationFromIterator(NativeInterop.Record8Bytes01* self)
	{
		return *(Rallalia.Core.Renderer.Utilities.PlaneEquation**)self;
	}
	/// <summary>
	/// Steps forward by 44 bytes, one PlaneEquation, matching the stride used by
	/// GetPlaneEquationAt.
	/// </summary>
	internal static unsafe NativeInterop.Record8Bytes01* AdvancePlaneEquationIterator(NativeInterop.Record8Bytes01* self)
	{
		*(long*)self = unchecked(*(long*)self + 44L);
		return self;
	}
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool PlaneEquationIteratorsDiffer(NativeInterop.Record8Bytes01* self, NativeInterop.Record8Bytes01* _Right)
	{
		// The nested ternaries reduce to comparing the two stored pointers with `!=`.
		return ((*(long*)self == *(long*)_Right ? 1 : 0) == 0 ? 1 : 0) == 0 == false;
	}
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool PlaneEquationIteratorsEqual(NativeInterop.Record8Bytes01* self, NativeInterop.Record8Bytes01* _Right)
	{
		// Returns true when both iterators hold the same pointer.
		return (*(long*)self == *(long*)_Right ? 1 : 0) == 0 == false;
	}
	internal static unsafe void CheckPlaneEquationIterators(NativeInterop.Record8Bytes01* self, NativeInterop.Record8Bytes01* other)
	{
		return;
	}
	internal static unsafe void DestroyPlaneEquationSlot(NativeInterop.akm* _Al, Rallalia.Core.Renderer.Utilities.PlaneEquation* _Ptr)
	{
		return;
	}
	internal static unsafe Rallalia.Core.Renderer.Utilities.PlaneEquation* PassPlaneEquationArgument(Rallalia.Core.Renderer.Utilities.PlaneEquation* _Arg)
	{
		return _Arg;
	}
	internal static unsafe void DestroyPlaneEquationInAllocator(NativeInterop.akm* self, Rallalia.Core.Renderer.Utilities.PlaneEquation* _Ptr)
	{
		return;
	}
	internal static unsafe boost.NativeRefTarget* PassRefTargetArgument(boost.NativeRefTarget* _Arg)
	{
		return _Arg;
	}
	internal static Quaranor.VSpace CreateVSpace()
	{
		return new Quaranor.VSpace();
	}
	internal static unsafe Quaranor.VSpace CreateVSpace(Quaranor.KrElement* other)
	{
		return new Quaranor.VSpace(other);
	}
	internal static Quaranor.VSpace CreateVSpace(ref Quaranor.PointInt3D dimensions, Quaranor.AttributesList attributes, int reservationFactor)
	{
		return new Quaranor.VSpace(dimensions, attributes, reservationFactor);
	}
	internal static Quaranor.VSpace CreateVSpace(ref Quaranor.PointInt3D dimensions, int reservationFactor)
	{
		return new Quaranor.VSpace(dimensions, reservationFactor);
	}
	/// <summary>
	/// Constructs the space first, then adds the default part with the same reservationFactor. The
	/// part can only be added once the object exists.
	/// </summary>
	internal static Quaranor.VSpace CreateVSpaceWithDefaultPart(ref Quaranor.PointInt3D dimensions, int reservationFactor)
	{
		Quaranor.VSpace result;
		result = new Quaranor.VSpace(dimensions, reservationFactor);
		result.AddDefaultPart(reservationFactor);
		return result;
	}
	internal static Quaranor.AttributeHandle FindAttributeHandle(Quaranor.VSpace vspace, string name)
	{
		return null;
	}
	/// <summary>
	/// The slot counts as empty when its first 8 bytes are zero.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsSharedSlotEmpty(boost.SharedSlot* self)
	{
		return (*(long*)self == 0L ? 1 : 0) == 0 == false;
	}
	/// <summary>
	/// Widens the int to long before handing it to rbd, and returns self.
	/// </summary>
	internal static unsafe Quaranor.KrElement* InitKrElement(Quaranor.KrElement* self, int t)
	{
		rbd((boost.rg*)self, (long)t);
		return self;
	}
	internal static unsafe void DestroyUInt16Block(NativeInterop.NativeBlock23* self, ushort* first, ushort* last)
	{
		return;
	}
	internal static unsafe ulong GetMaxUInt16BlockCount(NativeInterop.NativeBlock23* self)
	{
		return 9223372036854775807UL;
	}
	internal static unsafe ushort* AllocateUInt16(NativeInterop.UInt16Allocator* self, ulong _Count)
	{
		void* _Ptr = null;
		if (_Count != 0UL)
		{
			if (9223372036854775807UL < _Count)
			{
				xcy();
				return null;
			}
			_Ptr = @new(_Count * 2UL);
			if (_Ptr == null)
			{
				xcy();
				return null;
			}
		}
		return (ushort*)_Ptr;
	}
	internal static unsafe ulong GetMaxUInt16Count(NativeInterop.UInt16Allocator* self)
	{
		return 9223372036854775807UL;
	}
	/// <summary>
	/// Applies the same checks and 2-byte sizing as AllocateUInt16, for the slot allocator type.
	/// </summary>
	internal static unsafe ushort* AllocateUInt16Slots(NativeInterop.UInt16SlotAllocator* self, ulong _Count)
	{
		void* _Ptr = null;
		if (_Count != 0UL)
		{
			if (9223372036854775807UL < _Count)
			{
				xcy();
				return null;
			}
			_Ptr = @new(_Count * 2UL);
			if (_Ptr == null)
			{
				xcy();
				return null;
			}
		}
		return (ushort*)_Ptr;
	}
	internal static unsafe ulong GetMaxUInt16SlotCount(NativeInterop.UInt16SlotAllocator* _Al)
	{
		return 9223372036854775807UL;
	}

	internal static unsafe ulong GetUInt16SlotLimit(NativeInterop.UInt16SlotAllocator* self)
	{
		return 9223372036854775807UL;
	}

	internal static unsafe ushort* PassUInt16(ushort* _Val)
	{
		return _Val;
	}
	internal static unsafe ushort* ForwardUInt16(ushort* _Arg)
	{
		return _Arg;
	}
	/// <summary>
	/// Copies *_V0 into *_Ptr only when _Ptr is non-null; a null target is skipped without error.
	/// The finally block calls delete only if the copy threw before constructed was set. A
	/// completed copy leaves the memory alone.
	/// </summary>
	internal static unsafe void ConstructUInt16(NativeInterop.UInt16Allocator* self, ushort* _Ptr, ushort* _V0)
	{
		var pointer = _Ptr;
		var constructed = false;
		try
		{
			if (_Ptr != null)
			{
				*_Ptr = *_V0;
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)pointer, (void*)_Ptr);
			}
		}
		return;
	}
	internal static unsafe boost.NativeRefTarget* PassRefTargetValue(boost.NativeRefTarget* _Val)
	{
		return _Val;
	}
	internal static unsafe void DefaultConstructRefTargets(boost.NativeRefTarget* _First, ulong _Count, NativeInterop.ss* _Al)
	{
		var category = default(NativeInterop._Nonscalar_ptr_iterator_tag);
		rgb(_First, _Count, _Al, (boost.NativeRefTarget**)null, category);
		return;
	}

	/// <summary>
	/// Takes the same path as AllocateUInt16; the allocation is not affected by hint.
	/// </summary>
	internal static unsafe ushort* AllocateUInt16Buffer(ulong _Count, ushort* hint)
	{
		void* _Ptr = null;
		if (_Count != 0UL)
		{
			if (9223372036854775807UL < _Count)
			{
				xcy();
				return null;
			}
			_Ptr = @new(_Count * 2UL);
			if (_Ptr == null)
			{
				xcy();
				return null;
			}
		}
		return (ushort*)_Ptr;
	}
	/// <summary>
	/// Adds position as a raw byte offset to the base pointer stored in the first 8 bytes, with no
	/// scaling. A position of 6 gives base + 6.
	/// </summary>
	internal static unsafe sbyte* GetAttributeStorageAddress(Utilities.AttributeStorageBase* self, ulong position)
	{
		return (sbyte*)position + *(long*)self;
	}

	/// <summary>
	/// Uses the same guarded copy as ConstructUInt16, through the slot allocator.
	/// </summary>
	internal static unsafe void ConstructUInt16Slot(NativeInterop.UInt16SlotAllocator* _Al, ushort* _Ptr, ushort* _V0)
	{
		var pointer = _Ptr;
		var constructed = false;
		try
		{
			if (_Ptr != null)
			{
				*_Ptr = *_V0;
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)pointer, (void*)_Ptr);
			}
		}
		return;
	}
	/// <summary>
	/// Adds a signed byte offset to the stored base pointer, so a negative i addresses memory
	/// before the base.
	/// </summary>
	internal static unsafe sbyte* GetSwappableAddress(boost.NativeSwappable* self, long i)
	{
		return (sbyte*)(*(long*)self + i);
	}
	internal static unsafe void DeleteVSpacePartFor(boost.alf* self, Quaranor.VSpacePart* x)
	{
		rgo(x);
		return;
	}
	/// <summary>
	/// Uses the same guarded copy and cleanup as ConstructUInt16Slot.
	/// </summary>
	internal static unsafe void ConstructUInt16InSlotAllocator(NativeInterop.UInt16SlotAllocator* self, ushort* _Ptr, ushort* _V0)
	{
		var pointer = _Ptr;
		var constructed = false;
		try
		{
			if (_Ptr != null)
			{
				*_Ptr = *_V0;
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)pointer, (void*)_Ptr);
			}
		}
		return;
	}
	internal static unsafe ushort* GetNullUInt16(ushort* value)
	{
		return (ushort*)(void*)null;
	}
	/// <summary>
	/// Forms a begin iterator over 4-byte elements by copying the container's data pointer into
	/// result.
	/// </summary>
	internal static unsafe NativeInterop.Record8Bytes47* GetUInt32Begin(NativeInterop.NativeBlock22* self, NativeInterop.Record8Bytes47* result)
	{
		*(long*)result = *(long*)self;
		return result;
	}
	/// <summary>
	/// Forms a begin iterator over 2-byte elements in the same way.
	/// </summary>
	internal static unsafe NativeInterop.Record8Bytes48* GetUInt16Begin(NativeInterop.NativeBlock23* self, NativeInterop.Record8Bytes48* result)
	{
		*(long*)result = *(long*)self;
		return result;
	}
	/// <summary>
	/// Each slot holds one 8-byte pointer, so _Pos 2 gives the address base + 16.
	/// </summary>
	internal static unsafe Quaranor.VSpaceImpl** GetVSpaceImplSlot(NativeInterop.NativeBlock08* self, ulong _Pos)
	{
		return (Quaranor.VSpaceImpl**)((long)(_Pos * 8UL) + *(long*)self);
	}
	internal static unsafe ushort* GetUInt16FromIterator(NativeInterop.Record8Bytes48* self)
	{
		return *(ushort**)self;
	}
	internal static unsafe uint* GetUInt32FromIterator(NativeInterop.Record8Bytes47* self)
	{
		return *(uint**)self;
	}
	/// <summary>
	/// Descriptors are 48 bytes apart, so _Pos 2 gives the address base + 96.
	/// </summary>
	internal static unsafe Quaranor.Implementation.PartDescriptor* GetPartDescriptorAt(NativeInterop.PartDescriptorAllocatorTraits* self, ulong _Pos)
	{
		return (Quaranor.Implementation.PartDescriptor*)((long)(_Pos * 48UL) + *(long*)self);
	}
	internal static unsafe NativeInterop.Record8Bytes48* InitUInt16Iterator(NativeInterop.Record8Bytes48* self, ushort* _Parg, NativeInterop._Container_base0* _Pvector)
	{
		*(ushort**)self = _Parg;
		return self;
	}
	internal static unsafe ushort* GetUInt16FromConstIterator(NativeInterop.Record8Bytes25* self)
	{
		return *(ushort**)self;
	}
	internal static unsafe NativeInterop.Record8Bytes47* InitUInt32Iterator(NativeInterop.Record8Bytes47* self, uint* _Parg, NativeInterop._Container_base0* _Pvector)
	{
		*(uint**)self = _Parg;
		return self;
	}
	internal static unsafe uint* GetUInt32FromConstIterator(NativeInterop.Record8Bytes24* self)
	{
		return *(uint**)self;
	}
	internal static unsafe NativeInterop.Record8Bytes25* InitUInt16ConstIterator(NativeInterop.Record8Bytes25* self, ushort* _Parg, NativeInterop._Container_base0* _Pvector)
	{
		*(ushort**)self = _Parg;
		return self;
	}
	internal static unsafe NativeInterop.Record8Bytes24* InitUInt32ConstIterator(NativeInterop.Record8Bytes24* self, uint* _Parg, NativeInterop._Container_base0* _Pvector)
	{
		*(uint**)self = _Parg;
		return self;
	}
	/// <summary>
	/// The nested ternaries reduce to `ooc(_Left, _Right) != 0`, so any non-zero result from ooc
	/// counts as a difference.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool EdElementDiffers(NativeInterop.EdElement* _Left, char* _Right)
	{
		return ((ooc(_Left, _Right) == 0 ? 1 : 0) == 0 ? 1 : 0) == 0 == false;
	}
	internal static ushort GetMaxUInt16()
	{
		return 65535;
	}
	internal static int GetMaxInt32()
	{
		return 2147483647;
	}
	internal static unsafe void DestroyNativeBlock09(NativeInterop.NativeBlock09* self)
	{
		riw(self);
		return;
	}
	/// <summary>
	/// Uses 8-byte pointer slots, with the same arithmetic as GetVSpaceImplSlot.
	/// </summary>
	internal static unsafe Quaranor.VSpacePart** GetVSpacePartSlot(NativeInterop.NativeBlock09* self, ulong _Pos)
	{
		return (Quaranor.VSpacePart**)((long)(_Pos * 8UL) + *(long*)self);
	}
	internal static unsafe void DestroyPartDescriptors(NativeInterop.PartDescriptorAllocatorTraits* self)
	{
		rjc(self);
		return;
	}
	internal static unsafe void DestroyNativeBlock08(NativeInterop.NativeBlock08* self)
	{
		rjg(self);
		return;
	}
	/// <summary>
	/// Computes the same address as GetVSpaceImplSlot, base + _Pos * 8.
	/// </summary>
	internal static unsafe Quaranor.VSpaceImpl** GetVSpaceImplAt(NativeInterop.NativeBlock08* self, ulong _Pos)
	{
		return (Quaranor.VSpaceImpl**)((long)(_Pos * 8UL) + *(long*)self);
	}
	/// <summary>
	/// Advances by 4 bytes, one uint element.
	/// </summary>
	internal static unsafe NativeInterop.Record8Bytes24* AdvanceUInt32ConstIterator(NativeInterop.Record8Bytes24* self)
	{
		*(long*)self = unchecked(*(long*)self + 4L);
		return self;
	}
	/// <summary>
	/// Advances by 2 bytes, one ushort element.
	/// </summary>
	internal static unsafe NativeInterop.Record8Bytes25* AdvanceUInt16ConstIterator(NativeInterop.Record8Bytes25* self)
	{
		*(long*)self = unchecked(*(long*)self + 2L);
		return self;
	}
	/// <summary>
	/// Elements are 16 bytes apart, so _Pos 1 gives the address base + 16. The index is not
	/// checked.
	/// </summary>
	internal static unsafe Quaranor.KrElement* GetKrElementAt(NativeInterop.NativeBlock07* self, ulong _Pos)
	{
		return (Quaranor.KrElement*)((long)(_Pos * 16UL) + *(long*)self);
	}

	internal static unsafe void DestroyVSpacePartRange(NativeInterop.NativeBlock09* self, Quaranor.VSpacePart** first, Quaranor.VSpacePart** last)
	{
		return;
	}

	internal static unsafe NativeInterop.VSpacePartArrayAllocator* InitVSpacePartArrayAllocator(NativeInterop.VSpacePartArrayAllocator* self)
	{
		return self;
	}
	internal static unsafe NativeInterop.VSpacePartAllocator* GetVSpacePartAllocator(NativeInterop.amn* self, NativeInterop.VSpacePartAllocator* result)
	{
		return result;
	}
}
