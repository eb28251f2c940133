using Quaranor;
using Quaranor.DataProvider;

using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.N3DServices.N3DProxies;

namespace RallaLia.PKM.N3DServices.Factories
{
	/// <summary>
	/// This class produces N3DServices wrappers (proxies) for engine helpers: attribute lists and
	/// iterators, depth buffers, part descriptors and zip folders.
	/// </summary>
	class N3DMiscFactory : I3DMiscFactory
	{
		private static readonly string UnsupportedTypeMessage = "Unsupported type";

		public IAttributeIterator CreateAttributeIterator()
		{
			return new AttributeIteratorProxy(new AttributeIterator());
		}

		public IAttributesList CreateAttributesList()
		{
			return new AttributesListProxy(new AttributesList());
		}

		public IDepthBuffer CreateDepthBuffer()
		{
			return new DepthBufferProxy(new DepthBuffer());
		}

		public IPartDescriptor CreatePartDescriptor(short partId, int nVoxels, ICubeInt3D cube)
		{
			Precondition.Check(cube is CubeInt3DProxy, UnsupportedTypeMessage);
			PartDescriptor descriptor = new PartDescriptor();
			descriptor.PartId = partId;
			descriptor.VoxelCount = nVoxels;
			descriptor.BoundingBox = (cube as CubeInt3DProxy).WrappedObject;
			return new PartDescriptorProxy(descriptor);
		}

		/// <summary>
		/// Opens the zip file at the path; the engine folder creates it when it is missing.
		/// </summary>
		public IZipfileFolder CreateZipfileFolder(string filepath)
		{
			Precondition.ArgumentNotEmpty(filepath, "filepath");
			return new ZipfileFolderProxy(new ZipfileFolder(filepath));
		}
	}
}
