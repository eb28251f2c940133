using System;

namespace RallaLia.Extensibility.KnowledgeObject
{
	/// <summary>
	/// An image stored inside the knowledge object, with its name and identifier.
	/// </summary>
	public interface IEmbeddedImage : IHasImage, IDisposable
	{
		/// <summary>Copies the image, keeping its name and identifier.</summary>
		IEmbeddedImage Clone();
	}
}
