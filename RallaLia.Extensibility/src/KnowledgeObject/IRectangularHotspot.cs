using System;
using System.Drawing;

using RallaLia.Extensibility.Events;
using RallaLia.Extensibility.KnowledgeObject.Flows;

namespace RallaLia.Extensibility.KnowledgeObject
{
	/// <summary>
	/// Represents a Rectangular hot spot instance.
	/// </summary>
	public interface IRectangularHotspot : IHotspot
	{
		/// <summary>Occurs when the rectangle has been changed.</summary>
		event EventHandler<EventArgs<Rectangle, Rectangle>> RectangleChanged;

		/// <summary>Gets or sets the rectangle of the hot spot.</summary>
		Rectangle Rectangle {get;set;}
	}
}
