using System;
using System.Drawing;

using RallaLia.Extensibility.Events;
using RallaLia.Extensibility.KnowledgeObject.Flows;

namespace RallaLia.Extensibility.KnowledgeObject
{
	/// <summary>
	/// Represents an hotspot instance.
	/// </summary>
	///<remarks>This interface is implemented by all hotspots.</remarks>
	public interface IHotspot: IModifiable
	{
		/// <summary>Identifier of the hot spot.</summary>
		Guid ID {get;}

		/// <summary>Gets the type of the hot spot, not the implementation type.</summary>
		HotspotType Type {get;}

		/// <summary>
		/// Occurs when the border color of the hotspot changes.
		/// </summary>
		event EventHandler<EventArgs<Color?, Color?>> BorderColorChanged;

		/// <summary>
		/// Occurs when the tooltip of the hotspot changes.
		/// </summary>
		event EventHandler<EventArgs<string, string>> TooltipChanged;

		/// <summary>
		/// Occurs when the border line width changes.
		/// </summary>
		event EventHandler<EventArgs<int, int>> BorderLineWidthChanged;

		/// <summary>
		/// Occurs when the border line style changes.
		/// </summary>
		event EventHandler<EventArgs<OutlineDashStyle, OutlineDashStyle>> BorderLineStyleChanged;

		/// <summary>
		/// Occurs when the rotation of the hotspot changes.
		/// </summary>
		event EventHandler<EventArgs<double, double>> RotationChanged;

		/// <summary>Occurs when the hot spot has been deleted from a model</summary>
		event EventHandler<EventArgs<IHotspot>> Deleted;

		/// <summary>Gets or sets the color of the borders.</summary>
		Color? BorderColor {get;set;}

		/// <summary>Gets or sets the tooltip text.</summary>
		string Tooltip {get;set;}

		/// <summary>Gets or sets the width of the border lines.</summary>
		int BorderLineWidth{get;set;}

		/// <summary>Gets or sets the line-style of the borders.</summary>
		OutlineDashStyle BorderLineStyle{get;set;}

		/// <summary>
		/// Gets or sets the rotation of the hot spot.
		/// </summary>
		double Rotation {get;set;}

		/// <summary>
		/// Gets or sets the link associated to this hotspot.
		/// </summary>
		ILink Link {get;set;}

		/// <summary>
		/// Deletes this hotspot from the parent model.
		/// </summary>
		void Delete();

		/// <summary>
		/// Clones this hotspot.
		/// </summary>
		/// <returns>A clone of this hotspot.</returns>
		IHotspot Clone();

	}//IHotspot
}//namespace RallaLia.Extensibility.KnowledgeObject
