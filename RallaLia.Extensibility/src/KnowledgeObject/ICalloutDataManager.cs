using System;

namespace RallaLia.Extensibility.KnowledgeObject
{
	/// <summary>
	/// Loads the callout data of a configuration.
	/// </summary>
	public interface ICalloutDataManager : IBaseDataManager, IDisposable
	{
	}
}
