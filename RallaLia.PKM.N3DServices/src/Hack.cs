/*
 * Exposes the voxel pixel cube behind a workspace object. GetVpc requires a non-null argument that
 * implements IVoxelPixelCubeAccess, and wraps its Vpc in a new VPixelCubeProxy.
 */
using RallaLia.PKM.Diagnostics;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.N3DServices.N3DProxies;
using RallaLia.Extensibility.N3DServices;

namespace RallaLia.PKM.N3DServices
{
	/// <summary>
	/// Provides tools for using of internal hacks inside  
	/// N3DServices.
	/// </summary>
	public class Hack
	{

		public static IVPixelCube GetVpc( IWorkspaceObject workspaceObject )
		{
			Precondition.ArgumentNotNull( workspaceObject, "workspaceObject" );
			Precondition.Argument( workspaceObject is IVoxelPixelCubeAccess, "Argument workspaceObject is missing a IVoxelPixelCubeAccess interface." );
			IVoxelPixelCubeAccess vpcInteface = workspaceObject as IVoxelPixelCubeAccess;
			// The type check above runs before the as cast, so vpcInteface is non-null here, and
			// every call returns a new proxy.
			return new VPixelCubeProxy( vpcInteface.Vpc );
		}
	}	
}
