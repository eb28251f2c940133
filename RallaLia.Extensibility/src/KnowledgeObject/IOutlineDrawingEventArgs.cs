namespace RallaLia.Extensibility.KnowledgeObject
{
	/// <summary>Represents outline drawing event argument definition.</summary>
	public interface IOutlineDrawingEventArgs
	{
		/// <summary>Outline drawing instance owner of this event.</summary>
		IOutlineDrawing OutlineDrawing {get;}

	}//IOutlineDrawingEventArgs
}//namespace RallaLia.Extensibility.KnowledgeObject
