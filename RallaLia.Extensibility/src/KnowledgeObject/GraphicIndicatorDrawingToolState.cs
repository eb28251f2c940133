namespace RallaLia.Extensibility.KnowledgeObject
{
	/// <summary>
	/// The tool used to draw graphic indicators.
	/// </summary>
	public enum GraphicIndicatorDrawingToolState
	{
		Pen,
		Eraser
	}
}
