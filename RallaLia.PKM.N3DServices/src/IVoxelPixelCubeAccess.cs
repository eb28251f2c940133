namespace RallaLia.PKM.N3DServices
{
	/// <summary>
	/// Implemented by workspace objects so the workspace can find their Quaranor cube; it is the key
	/// of the workspace lookup table.
	/// </summary>
	internal interface IVoxelPixelCubeAccess
	{
		Quaranor.VPixelCube Vpc { get; }
	}
}
