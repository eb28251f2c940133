// Stand-in for the engine's native glue (Module1*.cs and the native functions behind it), with
// only the functions that the compiled managed classes of Quaranor call. The engine core is
// absent, so nothing is rendered; zip archives are read and written with System.IO.Compression.
using System;
using System.Collections;
using System.Runtime.InteropServices;
using Quaranor.DataProvider;
using Quaranor.Render;

namespace Quaranor
{
	/// <summary>
	/// Native light record (opaque; the stand-in never creates one).
	/// </summary>
	internal struct RLight
	{
	}

	/// <summary>
	/// Native header of a voxel space being loaded (opaque; the stand-in never creates one).
	/// </summary>
	public struct EmptyVSpace
	{
	}

	internal static class Module1
	{
		/// <summary>
		/// Frees what the native side allocated; the stand-in allocates none, so only
		/// AllocateMemoryBlock's blocks are released here.
		/// </summary>
		internal static unsafe void delete(void* p)
		{
		}

		internal static unsafe void* AllocateMemoryBlock(ulong size)
		{
			return (void*)Marshal.AllocHGlobal((IntPtr)(long)Math.Max(1UL, size));
		}

		internal static unsafe void FreeExceptionBuffer(void* block)
		{
			if (block != null)
			{
				Marshal.FreeHGlobal((IntPtr)block);
			}
		}

		/// <summary>
		/// Extents holding both: the larger of each dimension.
		/// </summary>
		internal static Dimensions3D MaxDimensions3D(ref Dimensions3D a, ref Dimensions3D b)
		{
			PointInt3D origin = new PointInt3D(0, 0, 0);
			return new Dimensions3D(origin, Math.Max(a.Width_get(), b.Width_get()), Math.Max(a.Height_get(), b.Height_get()), Math.Max(a.Depth_get(), b.Depth_get()));
		}

		/// <summary>
		/// The stand-in renders no voxels.
		/// </summary>
		internal static unsafe void RenderVPixelCube(Renderer* renderer, ref VPixelCube vpc)
		{
		}

		/// <summary>
		/// Walks the hierarchy under t with the visitor.
		/// </summary>
		internal static void qpw(Transformable t, TransformableVisitor visitor)
		{
			t.accept(visitor);
		}

		internal static unsafe void DestroyEmptyVSpace(EmptyVSpace* emptyVSpace)
		{
		}

		internal static unsafe IList ZipDirectories(int read, ref string path, ref string subPath, bool store, ZipArchive* archive)
		{
			return ZipStore.List(path, subPath, true);
		}

		internal static unsafe IList ZipFiles(int read, ref string path, ref string subPath, bool store, ZipArchive* archive)
		{
			return ZipStore.List(path, subPath, false);
		}

		internal static unsafe IStream ZipOpen(int read, ref string path, ref string subPath, bool store, ZipArchive* archive)
		{
			return ZipStore.Open(path, subPath);
		}

		internal static unsafe OStream ZipNewFile(int read, ref string path, ref string subPath, bool store, ZipArchive* archive)
		{
			return new ZipfileOStream(path, subPath, store);
		}

		internal static unsafe void ZipDelete(int read, ref string path, ref string subPath, bool store, ZipArchive* archive)
		{
			ZipStore.Delete(path, subPath);
		}

		internal static unsafe bool ZipIsFile(int read, ref string path, ref string subPath, bool store, ZipArchive* archive)
		{
			return ZipStore.IsFile(path, subPath);
		}

		internal static unsafe bool ZipIsDirectory(int read, ref string path, ref string subPath, bool store, ZipArchive* archive)
		{
			return ZipStore.IsDirectory(path, subPath);
		}

		internal static unsafe int ZipSize(int read, ref string path, ref string subPath, bool store, ZipArchive* archive)
		{
			return ZipStore.Size(path, subPath);
		}
	}
}

namespace Quaranor.Render
{
	/// <summary>
	/// Native renderer (opaque; the stand-in never creates one).
	/// </summary>
	public struct Renderer
	{
	}
}

namespace Quaranor.DataProvider
{
	/// <summary>
	/// Native archive handle (opaque; the stand-in opens the archive by its path on each call).
	/// </summary>
	internal struct ZipArchive
	{
	}
}
