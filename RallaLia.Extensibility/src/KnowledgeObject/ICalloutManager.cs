using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Parts;
using RallaLia.Extensibility.N3D;

namespace RallaLia.Extensibility.KnowledgeObject
{
	/// <summary>
	/// Called once the user has acknowledged the callouts given to
	/// <see cref="ICalloutManager.NotifyCalloutAcknowledgement"/>; receives the argument given there.
	/// </summary>
	public delegate void CalloutAcknowledgedCallback(object arg);

	/// <summary>
	/// Creates, keeps and shows the callouts of a knowledge object context.
	/// </summary>
	public interface ICalloutManager : IDisposable
	{
		/// <summary>The callouts of the context.</summary>
		ICalloutCollection Callouts {get;}

		/// <summary>Whether deleting callouts is refused.</summary>
		bool BlockDeletion {get;}

		/// <summary>The message shown when a deletion is refused.</summary>
		string BlockDeletionMessage {get;}

		int DEFAULT_CALLOUTBOX_HEIGHT {get;}

		int DEFAULT_CALLOUTBOX_WIDTH {get;}

		/// <summary>Links to attach to the hotspots of the callouts being loaded, by hotspot identifier.</summary>
		IDictionary<Guid, ILink> HotspotLinkInitializationData {get; set;}

		void Clear();

		void Clear(bool fireEvents);

		void EnableCallouts();

		void DisableCallouts();

		/// <summary>Draws the visible callouts, scaled to the target size.</summary>
		void DrawCalloutSnapshot(Graphics graphics, Size targetSize);

		void DrawCalloutSnapshot(Graphics graphics);

		/// <summary>Commits the edits in progress in the callout boxes.</summary>
		void ApplyAllCalloutChanges();

		/// <summary>Creates a copy of a callout on another part; returns the new callout's identifier.</summary>
		string CreateNewCallout(ICallout oldCallout, IHierarchyPartNode targetNode, IPoint3D targetPoint);

		string CreateNewCallout(Control control, IHierarchyNode targetNode, IPoint3D targetPoint, Point screenLocation, Size calloutBoxSize, string calloutId, string calloutName, IPart targetPart);

		string CreateNewCallout(Control control, IHierarchyNode targetNode, IPoint3D targetPoint, Size calloutBoxSize, Point calloutBoxOffset, string calloutId, string calloutName, IPart targetPart);

		ICallout GetCallout(string calloutId);

		void SetAllCalloutsVisibility(bool isVisible);

		/// <summary>Shows the callouts one after the other for acknowledgement, then calls back.</summary>
		void NotifyCalloutAcknowledgement(IEnumerable<ICallout> callouts, CalloutAcknowledgedCallback callback, object arg);

		void CancelCalloutAcknowledgement();

		/// <summary>Shows the next callout waiting for acknowledgement; false when none is left.</summary>
		bool ShowNextAcknowledgeableCallout();

		void AcknowledgeCallout(ICallout callout);

		void NotifyCalloutHotspotsCreatedOrDeleted(IEnumerable<ICallout> callouts);

		void UpdateCalloutNames(IEnumerable<ICallout> callouts, string newName);

		void UpdateCalloutIsAcknowlegeableStates(IEnumerable<ICallout> callouts, bool isAcknowledgeable);

		void BlockCalloutDeletion(bool block, string message);

		void RemoveAnimationFromCallouts(string animationID);

		void RemoveSnapshotFromCallouts(string snapshotID);

		/// <summary>The display texts of the callouts whose hotspots link to the snapshot.</summary>
		List<string> RetrieveCalloutDisplayTextWithSnapshotInUse(string snapshotID);
	}
}
