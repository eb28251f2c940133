using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using RallaLia.Extensibility.Events;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Parts;
using RallaLia.Extensibility.N3D;

namespace RallaLia.Extensibility.KnowledgeObject
{
	/// <summary>
	/// Represents a callout: a text box attached to a part (through a connector line) or floating.
	/// </summary>
	public interface ICallout : IHasImage, IIsDisposed
	{
		/// <summary>Occurs when the visibility of the callout changes.</summary>
		event EventHandler<EventArgs<bool>> IsVisibleChanged;

		/// <summary>Identifier of the callout.</summary>
		string ID {get;}

		/// <summary>Name of the callout.</summary>
		string Name {get; set;}

		/// <summary>Plain text shown in the callout box.</summary>
		string Text {get; set;}

		/// <summary>Text shown in lists (the name, or the text when there is no name).</summary>
		string DisplayText {get;}

		/// <summary>Rich text shown in the callout box.</summary>
		string RtfText {get; set;}

		/// <summary>The offset of the callout box centre from the target end point.</summary>
		Point CalloutBoxCentreOffset {get; set;}

		/// <summary>The callout box.</summary>
		ICalloutBox CalloutBox {get;}

		/// <summary>The connector line from the box to the part.</summary>
		IGraphicDrawing Connector {get;}

		/// <summary>The size of the visible part of the callout box.</summary>
		Size CalloutBoxSize {get; set;}

		/// <summary>The margin around the text.</summary>
		Padding TextMargin {get; set;}

		/// <summary>The bounds of the entire callout area.</summary>
		Rectangle Bounds {get;}

		/// <summary>Whether the context menu can be displayed.</summary>
		bool ContextMenuVisibility {get; set;}

		/// <summary>Whether the callout waits for an acknowledgement from the user.</summary>
		bool IsAcknowledgeable {get; set;}

		/// <summary>Text of the acknowledge button.</summary>
		string AcknowledgeText {get; set;}

		/// <summary>Identifier of the style applied to the callout.</summary>
		string CalloutStyleID {get; set;}

		/// <summary>Whether the callout is shown and not yet acknowledged.</summary>
		bool AwaitingAcknowledgement {get;}

		/// <summary>Whether the callout box stays at a fixed screen place.</summary>
		bool IsFixed {get;}

		/// <summary>Screen position of the centre of the callout box.</summary>
		Point CenterPosition {get; set;}

		/// <summary>Hotspots of the callout.</summary>
		IList<IHotspot> Hotspots {get; set;}

		/// <summary>Whether the visibility may not be changed.</summary>
		bool IsVisibilityLocked {get; set;}

		/// <summary>Whether the callout is attached to no part.</summary>
		bool IsFloatingCallout {get;}

		/// <summary>The context the callout belongs to.</summary>
		IKnowledgeObjectContext CurrentContext {get;}

		Color BackgroundColor {get; set;}

		/// <summary>Whether the text can be edited in place.</summary>
		bool IsEditable {get; set;}

		Color BorderColor {get; set;}

		int BorderWidth {get; set;}

		int LineWidth {get; set;}

		Color LineColor {get; set;}

		OutlineDashStyle LineDashStyle {get; set;}

		/// <summary>The control showing the callout box.</summary>
		Control Control {get;}

		/// <summary>The node of the part the callout is attached to.</summary>
		IHierarchyNode Node {get;}

		new string ImageName {get; set;}

		new Guid ImageGuid {get; set;}

		ContentAlignment ImageAlignment {get; set;}

		bool IsVisible {get; set;}

		/// <summary>Highlights the callout.</summary>
		bool Highlight {set;}

		/// <summary>The point on the part the connector ends at.</summary>
		IPoint3D TargetVoxel {get;}

		/// <summary>The part the callout is attached to.</summary>
		IPart Part {get;}

		ICallout Clone();

		void Delete();

		void Disable();

		void Enable();

		/// <summary>Computes the screen area covered by the box and the connector.</summary>
		IRect2D CalculateEntireCalloutArea();

		/// <summary>Detaches the callout from its part.</summary>
		void MakeAFloater();

		void SetCalloutBoxAbsoluteCustomLocation(Point location);

		/// <summary>The screen location of the callout box.</summary>
		Point GetCalloutLocation();

		void SetIsFixed(bool isFixed, bool recalculateCentreOffset);

		void SendToBack();

		void BringToFront();

		void SetImage(Image image, string imageName);

		void UpdateCalloutPosition();

		void UpdateCalloutPosition(bool forceUpdate);

		void UpdateCalloutConnectorPosition();
	}
}
