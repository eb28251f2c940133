using System.Drawing;
using System.Windows.Forms;
using RallaLia.Extensibility.N3D;

namespace RallaLia.Extensibility.KnowledgeObject
{
	/// <summary> Represents a renderable canvas interface </summary>
	public interface IRenderCanvas: IIsDisposed
	{
		/// <summary> A tool tip object to be used for hover over events</summary>
		ToolTip CanvasToolTip	{get;}

		/// <summary>The graphics engine client tied to this instance.</summary>
		IClient Client {get;}

		/// <summary>Display context.</summary>
		IDisplayContext Display {get;}

		///<summary>
		/// Gets the active viewport for this canvas.
		/// </summary>
		IViewport ActiveViewport {get;}

		///<summary>
		/// Gets whether interaction is enabled or not on this render canvas.
		///</summary>
		bool InteractionEnabled{get;}

		/// <summary> Gets the Current interaction controller object mananged by the canvas.</summary>
		IInteractionController CurrentInteractionController{get;}

		/// <summary> Indicates whether dragging of parts attaching to other part(s) should be applied. By default is true.</summary>
		bool DragAttachEnabled {get;set;}

		/// <summary> Indicates whether dragging of parts moving with other part(s) should be applied. By default is true.</summary>
		bool DragMoveEnabled {get;set;}

		///<summary>
		/// Gets or sets whether locked group parts can be selected or not.
		/// </summary>
    bool AllowLockedAssemblySelection {get;set;}

		///<summary>
		/// Gets or sets whether parts can be selected or not.
		/// </summary>
    bool AllowPartSelection {get;set;}

		///<summary>
		/// Gets or sets whether multiple parts can be selected or not.
		/// </summary>
    bool AllowMultiplePartSelection {get;set;}

		/// <summary>Gets or sets whether shortcuts are enabled or not.</summary>
		bool ModeShortcutsEnabled {get;set;}

		///<summary>
		/// Gets the saved context state.
		/// </summary>
		/// <remarks>This is used when the context changes automatically and a state "recovery" is required.</remarks>
		KnowledgeObjectContextState SavedContextState {get;}

		/// <summary>
		/// Gets or sets whether the explicit grouped parts selection is enabled or not.
		/// </summary>
		bool ExplicitGroupedPartsSelectionEnabled {get;set;}

		/// <summary>
		/// Gets or sets the scene scale.
		/// </summary>
		double SceneScale {get;set;}

		/// <summary>
		/// Gets or sets the target workspace for this viewport.
		/// </summary>
		IFrameworkWorkspace TargetWorkspace {get;set;}

		/// <summary>
		/// Gets or sets whether the children viewport will be redrawn each Invalidate or not.
		/// </summary>
		bool RedrawChildrenOnInvalidate {get;set;}

		///<overloads>
		/// <summary>
		/// Initializes the control's viewport.
		/// </summary>
		///</overloads>
		///<summary>
		/// Initializes the viewport for this context.
		///</summary>
		///<param name="knowledgeObjectContext">Knowledge object context.</param>
		///<param name="selectionController">Selection controller.</param>
		///<param name="interactionController">Interaction controller.</param>
		///<param name="eventHubKey">Key of the event hub.</param>
		void InitializeViewport(IKnowledgeObjectContext knowledgeObjectContext, 
					ISelectionController selectionController, 
					IInteractionController interactionController,
					object eventHubKey);
		/// <summary>
		/// Reinitializes the control's viewport.
		/// </summary>
		///<param name="maxSize">Maximum size of the viewport.</param>
		void ReinitializeViewport(Size maxSize);

		///<summary>Initializes the viewport.</summary>
		void ReinitializeViewport();

		///<summary>
		/// Gets a snapshot of the current canvas.
		///</summary>
		///<param name="width">Width in pixels of the snapshot.</param>
		///<param name="height">Height in pixels of the snapshot.</param>
		///<returns>The snapshot of the canvas.</returns>
		Bitmap GetSnapshot(int width, int height);

		/// <summary>
		/// Saves a snapshot as a specific image format in various sizes and formats.
		/// </summary>
		/// <remarks>
		/// This method assumes that the graphics object is initialized in a client environment.
		/// </remarks>
		void SaveSnapshotInto(IImage image, Bitmap bitmap, Graphics graphics);

		/// <summary>
		/// Gets a snapshot of the control.
		/// </summary>
		/// <returns>A Windows bitmap (with the Microsoft Windows specific memory layout) containing the
		/// snapshot.</returns>
		Bitmap GetSnapshot();

		/// <summary>
		/// Gets the given size size of the passed control.
		/// </summary>
		/// <param name="width">Width in pixels of the snapshot.</param>
		/// <param name="height">Height in pixels of the snapshot.</param>
		/// <param name="scale">Scale factor applied to the camera for the snapshot. Note: this is a restriction of the current implementation of the system.</param>
		/// <returns>Scaled snapshot.</returns>
		Bitmap GetScaledSnapshot(int width, int height, float scale);

		///<summary>
		/// Gets the given size size of the passed control.
		/// </summary>
		/// <param name="width">Width in pixels of the snapshot.</param>
		/// <param name="height">Height in pixels of the snapshot.</param>
		/// <param name="scale">Scale factor applied to the camera for the snapshot. Note: this is a restriction of the current implementation of the system.</param>
		/// <param name="isEnvironmentPrepared">If environment is already prepared, we avoid redundant environment preparation.</param>
		/// <returns>Scaled snapshot.</returns>
		Bitmap GetScaledSnapshot(int width, int height, float scale, bool isEnvironmentPrepared);

		///<summary>Removes the child controls contained in the Controls collection.</summary>
		void RemoveChildControls();

		///<summary>Restores the child controls into the Controls collection.</summary>
		void RestoreChildControls();

		///<summary>
		/// Calls Invalidate on the control.
		///</summary>
		void UpdateScreen();

		/// <summary>
		/// Suspends the redrawing of this canvas.
		/// </summary>
		/// <remarks>Every call to this method must have a matching call to
		/// the ResumeDrawing method without overlapping changes.</remarks>
		void SuspendDrawing();

		/// <summary>
		/// Resumes the redrawing of this canvas.
		/// </summary>
		void ResumeDrawing();
	}//IRenderCanvas
}//namespace RallaLia.Extensibility.KnowledgeObject
