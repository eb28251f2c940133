namespace RallaLia.Extensibility.KnowledgeObject
{
	/// <summary>
	/// The kind of a hotspot (written by name in the callout files).
	/// </summary>
	public enum HotspotType
	{
		Rectangle = 0,
		Rectangular = Rectangle
	}
}
