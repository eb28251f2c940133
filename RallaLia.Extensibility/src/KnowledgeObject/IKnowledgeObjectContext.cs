using System;
using System.Collections;
using System.Collections.Specialized;
using System.Drawing;
using RallaLia.Extensibility.Events;
using RallaLia.Extensibility.KnowledgeObject.Attachments;
using RallaLia.Extensibility.KnowledgeObject.Camera;

namespace RallaLia.Extensibility.KnowledgeObject
{
	using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
	using RallaLia.Extensibility.KnowledgeObject.Parts;
	using RallaLia.Extensibility.KnowledgeObject.PartClassification;
	using RallaLia.Extensibility.N3D;
	using RallaLia.Extensibility.Plugins;

	/// <summary>Represents a context of a knowledge object.</summary>
	/// <remarks>This object is used as the "placeholder" for information shared
	/// between plugins in the application, such as the current knowledge object,
	/// the position of the camera etcetera.
	/// Plug-ins use this instance to manage
	/// the state of the system.</remarks>
	public interface IKnowledgeObjectContext: IDisposable
	{
		/// <summary>
		/// Occurs when the state of the configuration context has been initialized.
		/// </summary>
		event EventHandler ConfigurationInitialized;

		/// <summary>
		/// Occurs when the current state of the context changes.
		/// </summary>
		event EventHandler<EventArgs<KnowledgeObjectContextState, KnowledgeObjectContextState>>
			CurrentStateChanged;

		/// <summary>
		/// Occurs when the render canvas of this context changed.
		/// </summary>
		event EventHandler RenderCanvasChanged;

	    /// <summary>Key used to access event hub instance.</summary>
	    object EventHubKey { get; }

		/// <summary>
		/// Gets the active configuration of this context.
		/// </summary>
		IKnowledgeObjectConfiguration ActiveConfiguration {get;}

		/// <summary>Root of the hierarchy on this knowledge object.
		/// The returned value cannot be null.</summary>
		IHierarchyBranchNode HierarchyRoot {get;}

		/// <summary>
		/// Gets the active guide.
		/// </summary>
		IGuide ActiveGuide {get;}

		/// <summary>
		/// Gets the currently active viewport. The active viewport is determined
		/// automatically based on user interaction, this means that this viewport
		/// is not meant to be set by code. All rendering and capture operations
		/// done by the code should be based on this viewport.
		/// </summary>
		IViewport ActiveViewport {get;}

		/// <summary>
		/// Provides access to the primary viewport configured for this
		/// context. The primary viewport is the viewport in which the portion of
		/// the KO that is being viewed is normally contained.
		/// </summary>
		IViewport PrimaryViewport {get;}

		/// <summary> A StringCollection containing all NodesID within HierarchyRoot</summary>
		/// <returns> StringCollection containing all NodesID</returns>
		StringCollection AllNodesIDList();

		/// <summary>
		/// Gets the part manager.
		/// </summary>
		IPartManager PartManager {get;}

		/// <summary>
		/// Gets the part classification.
		/// </summary>
		IPartClassifications PartClassifications {get;}

		/// <summary>
		/// Gets the set of defined attachment relationships.
		/// </summary>
		IAttachRelationships AttachRelationships { get; }

		/// <summary>
		/// Gets the primary set of defined attachment relationships.
		/// </summary>
		IPrimaryAttachRelationships PrimaryAttachRelationships { get; }

		/// <summary>
		/// Gets the manager managing currently active attachments.
		/// </summary>
		IActiveAttachments ActiveAttachments { get; }

		/// <summary>
		/// Gets the callout manager.
		/// </summary>
		ICalloutManager CalloutManager {get;}

		/// <summary>
		/// Gets the constraint manager.
		/// </summary>
		IConstraintManager ConstraintManager {get;}

		/// <summary>Internal collection of cameras. Gets the camera.</summary>
		SortedList Cameras {get;}

		/// <summary>
		/// Gets the client used by the context.
		/// </summary>
		IClient Client {get;}

		/// <summary>
		/// Gets whether the context has been modified or not.
		/// </summary>
		bool ContextModified {get;}

		/// <summary>
		/// Gets the current state of the context.
		/// </summary>
		KnowledgeObjectContextState CurrentState {get;set;}

		 ///<summary>
		 /// Gets the active context display.
		 /// </summary>
		IDisplayContext Display {get;}

		///<summary>
		/// Gets the primary context display.
		/// </summary>
		IDisplayContext PrimaryDisplay {get;}

		/// <summary>
		/// Gets or Sets the filter used by the viewport to draw parts.
		/// </summary>
		CameraFilterType Filter {get;set;}

		/// <summary>
		/// Gets a Hashtable containing the availbale Actions related to a Node and a probability based on
		/// the distance from the ScreenPoint.
		/// </summary>
		/// <param name="point">Screen point</param>
		/// <returns>The availbe actions related to a node</returns>
		Hashtable GetAvailableAction(Point point);

		/// <summary>
		/// Gets the graphic indicators manager.
		/// </summary>
		IGraphicIndicatorManager GraphicIndicatorManager {get;}

		/// <summary>Gets or set if configuration is loading or not.</summary>
		bool ConfigurationLoading {get;set;}

		/// <summary>
		/// Gets the unique identifier of this context.
		/// </summary>
		string ID {get;}

		/// <summary>
		/// Gets the 3D N-Space factory.
		/// </summary>
		I3DFactory N3DFactory {get;}

		///<summary>
		/// Gets a reference to the plug-in host in charge.
		/// </summary>
		IHost Host {get;}

		///<summary>
		/// Imports a 3D model.
		/// </summary>
		///<param name="filename">File path of a 3D Model</param>
		void Import(string filename);

		///<summary>
		/// Indicates whether the context is in animation mode.
		/// </summary>
		bool IsAnimationMode {get;}

		/// <summary>
		/// Indicates whether the context in callout manipulation mode.
		/// </summary>
		bool IsCalloutManipulationMode {get;}

		/// <summary>
		/// Indicates whether the context is in line drawing mode.
		/// </summary>
		bool Is2DLineDrawingMode {get;}

		/// <summary>
		/// Indicates whether the context is in cross section mode.
		/// </summary>
		bool IsCrossSectionMode {get;}

		/// <summary>
		/// Gets if this object is in a disposed state.
		/// </summary>
		bool IsDisposed {get;}

		/// <summary>
		/// Indicates whether the context is in drawing mode.
		/// </summary>
		/// <remarks>Drawing mode occurs when the user is adding annotations
		/// to objects.</remarks>
		bool IsDrawingMode {get;}

		///<summary>
		/// Indicates whether the context is in context-view mode.
		///</summary>
		bool IsInContextView {get;}

		/// <summary>
		/// Indicates whether the context is in "normal" view mode.
		/// </summary>
		bool IsInNormalView {get;}

		/// <summary>
		/// Indicates whether the context is in x ray view mode.
		/// </summary>
		bool IsInXRayView {get;}

		/// <summary>
		/// Indicates whether the context is in line drawing view mode.
		/// </summary>
		bool IsInLineDrawingView {get;}


		/// <summary>
		/// Indicates whether the context is in manipulation mode.
		/// </summary>
		/// <remarks>Manipulation mode occurs when the user is performing
		/// changes to the parts of the model, e.g. transforming them
		/// (moving, rotating, scaling)</remarks>
		bool IsManipulationMode {get;}

		/// <summary>
		/// Indicates whether the context is in move camera mode.
		/// </summary>
		bool IsMoveCameraMode {get;}

		/// <summary>
		/// Indicates whether the primary viewport is active.
		/// </summary>
		bool IsPrimaryViewportActive {get;}

		/// <summary>
		/// Indicates whether the context is in rotate camera mode.
		/// </summary>
		bool IsRotateCameraMode {get;}

		/// <summary>
		///	Rotation mode on this instance is active.
		/// </summary>
		bool IsRotationMode {get;}

		/// <summary>
		/// Indicates whether the context is in scaling mode or not.
		/// </summary>
		bool IsScalingMode {get;}

		/// <summary>
		/// Indicates whether the context is in flow manipulation mode.
		/// </summary>
		bool IsFlowManipulationMode {get;}

		/// <summary>
		/// Gets or sets the current knowledge object for the context.
		/// </summary>
		IKnowledgeObject KnowledgeObject {get;set;}

		///<overloads>
		/// <summary>Sets the specified node/s invisible.</summary>
		///</overloads>
		/// <summary>Make the node and all its children invisible</summary>
		///<param name="node">Node to make invisible</param>
		void MakeInvisible(IHierarchyPartNode node);

		/// <summary>Make all nodes invisible</summary>
		void MakeInvisible();

		/// <summary>Make the node at the specified point invisible and all its children.</summary>
		///<param name="point">Point where the node is located</param>
		void MakeInvisible(Point point);

		///<overloads>
		/// <summary>Makes the specified node/s visible.</summary>
		///</overloads>
		/// <summary>Makes all the parts in the knowledge object visible.</summary>
		void MakeVisible();

		/// <summary>Makes al the parts at the specified point visible and the children if required</summary>
		/// <param name="point">Point where the node is located</param>
		void MakeVisible(Point point);

		/// <summary>Make the node and all its children visible</summary>
		/// <param name="node">Node to make visible</param>
		void MakeVisible(IHierarchyPartNode node);

		/// <summary>
		/// Toggles the visibility of the currently selected nodes.
		/// </summary>
		/// <remarks>This method basically hides the parts that are visible in the
		/// currently active viewport and makes visible the hidden parts.</remarks>
		void ToggleVisible();

		/// <summary>
		/// Gets or sets whether the node name had been change during a modification
		/// activity (such as rename command) to refresh properly when unselecting elements.
		/// </summary>
		bool NodeNameChanged {get; set;}

		/// <summary>
		/// Gets the node selection controller.
		/// </summary>
		ISelectionController SelectionController {get;}

		/// <summary>
		/// This method will unload the 3D model specified by the file name
		/// and then reimport it into the viewport.
		/// </summary>
		/// <param name="filename">File path of a 3D Model</param>
		void RedoImport(string filename);

		/// <summary>
		/// This function sets the selection state on a set of nodes as
		/// indicated by their NodeIDs
		/// </summary>
		/// <param name="IDList">IDList a StringCollection containing a list of NodeIDs to be selected</param>
		void RefreshSelectedNodes(StringCollection IDList);

		/// <overloads> Gets or sets the current render canvas.</overloads>
		/// <summary>
		/// Gets or sets the active render canvas for the knowledge object context.
		/// </summary>
		IRenderCanvas RenderCanvas {get;set;}

		/// <summary>
		/// Returns the primary canvas for the current context.
		/// </summary>
		IRenderCanvas PrimaryCanvas {get;}

		/// <summary>
		/// This function returns a list of selected nodes in the Model Tree in the Framework
		/// </summary>
		/// <returns>StringCollection containing all the selected nodesIDs</returns>
		StringCollection SelectedNodesIDList();

		/// <summary>
		/// Calling this function will set the context to animation mode.
		/// When in animation mode, parts can not be selected in any viewport.
		/// If the node selection controller is in a locked state, it will unlock it.
		/// To return back to "normal" viewing select another mode.
		/// </summary>
		void SetAnimationMode();

		/// <summary>
		/// Calling this function will set the context to calloutManipulation mode.
		/// When in animation mode, parts can still be selected in any viewport, to
		/// select a callout, select an empty part and press the callout and it will be
		/// a selected callout.
		/// </summary>
		void SetCalloutManipulationMode();

		/// <summary>
		/// Calling this function will set the current context to context-view mode.
		/// </summary>
		void SetContextViewMode();

		/// <summary>
		/// Calling this function will set the current context to line-drawing mode.
		/// </summary>
		void SetLineDrawingMode();

		/// <summary>
		/// Calling this function will set the current context to cross-section mode,
		/// which is the mode determining that the user is looking upon the part
		/// from the cross-section either in the X, Y, or Z axis.
		/// </summary>
		void SetCrossSectionMode();

		/// <summary>
		/// Calling this function will set the current context to drawing mode.
		/// The only time where this function should be used is when the viewport has
		/// an image as background, or if the viewport cannot handle parts, only drawings.
		/// </summary>
		void SetDrawingMode();

		/// <summary>
		/// Calling this function will set the current context to
		/// manipulation mode, this mode mean that the context is in a mode
		/// where parts can be
		/// manipulated: moved, scaled, rotated instead of viewed.
		/// </summary>
		void SetManipulationMode();

		/// <summary>
		/// Calling this function will set the current context to move camera mode.
		/// In this mode the user can drag the mouse in the viewport to determine
		/// the movement of the viewport's camera.
		/// </summary>
		void SetMoveCameraMode();

		/// <summary>
		/// Calling this function will set the context to view object in a normal mode.
		/// </summary>
		void SetNormalViewMode();

		/// <summary>
		/// Calling this function will set the current context to rotate camera mode.
		/// </summary>
		void SetRotateCameraMode();

		/// <summary>
		/// Calling this function will set the current context to rotation mode.
		/// </summary>
		void SetRotationMode();

		/// <summary>
		/// Calling this function will set the context to
		/// scaling mode -- where the parts can be scaled by dragging the guide.
		/// </summary>
		void SetScalingMode();

		/// <summary>
		/// Calling this function will set the current context to x-ray view mode.
		/// </summary>
		void SetXRayViewMode();

		/// <summary>
		/// This method will unload the 3D model specified by the file name.
		/// </summary>
		/// <param name="filename">File path of a 3D Model</param>
		void UnloadFile(string filename);

		/// <summary>
		/// Indicates whether the context is currently active, i.e. whether the
		/// context has been activated or not.
		/// </summary>
		bool IsActive {get;}

		/// <summary>Returns the WorkspaceObject representing the base part of the model</summary>
		/// <returns>IWorkspaceObject as the base part of the KO</returns>
		RallaLia.Extensibility.N3DServices.IWorkspaceObject GetBasePart();

		/// <summary>Sets the base part of the model to newBasePart.</summary>
		/// <param name="newBasePart">New base part of the model</param>
		void SetBasePart(RallaLia.Extensibility.N3DServices.IWorkspaceObject newBasePart);

		/// <summary>
		/// Indicates whether animation data loaded is read-only or not.
		/// </summary>
		bool IsAnimationDataReadOnly { get; }

	}//IKnowledgeObjectContext
}//namespace RallaLia.Extensibility.KnowledgeObject
