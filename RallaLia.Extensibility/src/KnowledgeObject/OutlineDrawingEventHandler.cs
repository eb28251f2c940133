namespace RallaLia.Extensibility.KnowledgeObject
{
	///<summary>Represents a delegate intended for handling an outline drawing event.</summary>
	///<param name="sender">Event sender.</param>
	///<param name="args">Event arguments.</param>
	public delegate void OutlineDrawingEventHandler(object sender, IOutlineDrawingEventArgs args);
}//RallaLia.Extensibility.KnowledgeObject
