using System;

namespace RallaLia.Extensibility.N3D
{
	/// <summary>
	/// What a viewport draws behind the scene (a colour, an image, nothing).
	/// </summary>
	public interface IViewportBackground : IDisposable
	{
	}

	/// <summary>
	/// A background that lets what is behind the viewport show through.
	/// </summary>
	public interface ITransparentBackground : IViewportBackground, IDisposable
	{
	}

	/// <summary>
	/// The mask telling which pixels of a viewport are drawn (opaque) and which are not.
	/// </summary>
	public interface IAlphaMask : IDisposable
	{
	}
}
