using System;

namespace RallaLia.Extensibility.N3DServices
{
	/// <summary>
	/// Data of a loaded model.
	/// </summary>
	public interface IModelData : IDisposable
	{
		/// <summary>
		/// Get the id of the model.
		/// </summary>
		string ID { get; }
	}
}
