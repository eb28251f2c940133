using System;

namespace RallaLia.Extensibility.KnowledgeObject
{
	/// <summary>
	/// The view (control) showing a callout box.
	/// </summary>
	public interface ICalloutBoxUserInterface : IGraphicDrawing, IDisposable
	{
		/// <summary>The box shown.</summary>
		ICalloutBox Model {get;}

		ICallout ParentCallout {get;}

		CalloutMode CurrentMode {get; set;}

		/// <summary>The editor of the box's text.</summary>
		IRichTextEditor RichTextEditor {get;}
	}
}
