using System;

namespace RallaLia.Extensibility.Quaranor.Selections
{
	/// <summary>
	/// A region of voxels an action works on; disposing it resets the selection.
	/// </summary>
	public interface ISelectionBase : IDisposable
	{
	}

	/// <summary>A cone-shaped selection (radius, base point, tip).</summary>
	public interface ICone : ISelectionBase
	{
	}

	/// <summary>A cylinder-shaped selection, its shell only.</summary>
	public interface ICylinder : ISelectionBase
	{
	}

	/// <summary>A filled cylinder-shaped selection.</summary>
	public interface ISolidCylinder : ISelectionBase
	{
	}

	/// <summary>A filled sphere-shaped selection.</summary>
	public interface ISolidSphere : ISelectionBase
	{
	}
}
