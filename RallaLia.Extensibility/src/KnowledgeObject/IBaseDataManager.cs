namespace RallaLia.Extensibility.KnowledgeObject
{
	/// <summary>
	/// Base of the managers that load and keep one kind of configuration data.
	/// </summary>
	public interface IBaseDataManager
	{
		/// <summary>The location the data was last loaded from.</summary>
		string CurrentDataLocation {get;}
	}
}
