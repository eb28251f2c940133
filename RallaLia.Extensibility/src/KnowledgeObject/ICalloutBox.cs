using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using RallaLia.Extensibility.Events;

namespace RallaLia.Extensibility.KnowledgeObject
{
	/// <summary>
	/// The box of a callout: its text, image, colours and hotspots, shown through a view
	/// (<see cref="ICalloutBoxUserInterface"/>).
	/// </summary>
	public interface ICalloutBox : IGraphicDrawing
	{
		/// <summary>Occurs when the user changes the box (text, size, place).</summary>
		event EventHandler ChangedByUser;

		/// <summary>Occurs when the user acknowledges the callout.</summary>
		event EventHandler Acknowledged;

		/// <summary>Occurs when the user clicks in the text.</summary>
		event EventHandler TextboxClick;

		event EventHandler<EventArgs<IHotspot>> HotspotCreated;

		event EventHandler<EventArgs<IHotspot>> HotspotDeleted;

		/// <summary>Occurs when a hotspot of the box is selected (null when none is).</summary>
		event EventHandler<EventArgs<IHotspot>> HotspotSelected;

		/// <summary>The callout the box belongs to.</summary>
		ICallout ParentCallout {get;}

		/// <summary>The box's control (a child of the canvas it is shown on).</summary>
		Control Control {get;}

		/// <summary>The view showing the box.</summary>
		ICalloutBoxUserInterface View {get;}

		CalloutMode CurrentMode {get; set;}

		Size Size {get;}

		/// <summary>Plain text of the box.</summary>
		string Text {get; set;}

		/// <summary>Rich text of the box.</summary>
		string RawText {get; set;}

		Padding TextMargin {get; set;}

		Image BackgroundImage {get; set;}

		Image Image {get;}

		string ImageName {get; set;}

		Guid ImageGuid {get; set;}

		ContentAlignment ImageAlignment {get; set;}

		IList<IHotspot> Hotspots {get; set;}

		bool ContextMenuVisibility {get; set;}

		ContextMenuStrip ContextMenuStrip {get; set;}

		bool IsEditable {get; set;}

		/// <summary>Whether the box follows the z-order of its parent callout.</summary>
		bool IsZOrdered {get; set;}

		bool AwaitingAcknowledgement {get;}

		HorizontalAlignment SelectionAlignment {get; set;}

		Color SelectionColor {get; set;}

		Font SelectionFont {get; set;}

		void SetImage(Image image, string imageName);

		/// <summary>Sets the image with the identifier it is stored under.</summary>
		void SetImage(Image image, string imageName, Guid imageGuid);

		void SetAcknowledgeable(bool isAcknowledgeable);

		void UpdateAcknowledgeText();

		void BeginAcknowledgment();

		void EndAcknowledgment();

		void CancelAcknowledgment();

		/// <summary>Brings the box forward and gives it the focus to be acknowledged.</summary>
		void FocusForAcknowledgement();

		/// <summary>Commits the text being edited.</summary>
		void ApplyChanges();

		void ApplyChanges(bool fireEvents);

		/// <summary>Commits the state of the view to the box.</summary>
		void CommitViewState();

		/// <summary>Moves the box so it is inside the canvas.</summary>
		void EnsureVisible();

		void AdjustCalloutBoxPosition(Point location);

		int GetNumberOfLines();

		void InsertText(string text);

		/// <summary>Removes the text from the start of the box's text when it starts with it.</summary>
		void TrimTextStart(string text);

		void SelectAll();

		void DeselectAll();
	}
}
