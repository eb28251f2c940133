using System;
using RallaLia.Extensibility.KnowledgeObject.Configuration;
using RallaLia.Extensibility.KnowledgeObject.Flows;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Snapshot;

namespace RallaLia.Extensibility.KnowledgeObject
{
    using Configuration;
    using Flows;
    using Hierarchy;
    using Snapshot;

    /// <summary>
    /// Holds one named configuration of a knowledge object, identified within its workspace by ID,
    /// and gives access to one manager for each kind of data: callouts, cameras, clipping,
    /// drawings, guides, hierarchy, start-up state, tasks, animations, snapshots, excluded nodes,
    /// labels and flows. GuideIndicator is the only settable member besides Name. NotifyClosing
    /// announces that the context is closing, and IsDisposed lets a holder check the configuration
    /// before touching its managers.
    /// </summary>
    public interface IKnowledgeObjectConfiguration: IDisposable
	{
		/// <summary>
		/// Gets the callout data manager.
		/// </summary>
		ICalloutDataManager CalloutDataManager {get;}

		/// <summary>
		/// Gets the camera data manager.
		/// </summary>
		ICameraDataManager CameraDataManager {get;}

		/// <summary>
		/// Gets the clipping data manager.
		/// </summary>
		IClippingDataManager ClippingDataManager {get;}

		/// <summary>
		/// Gets the drawing manager.
		/// </summary>
		IOutlineDrawingCollection DrawingManager {get;}

		/// <summary>
		/// Gets or sets the current configuration guide indicator.
		/// </summary>
		IGuideIndicator GuideIndicator {get;set;}

		/// <summary>
		/// Gets the guide data manager.
		/// </summary>
		IGuideManager GuideManager {get;}

		/// <summary>
		/// Hierarchy data manager.
		/// </summary>
		IHierarchyDataManager HierarchyDataManager {get;}

		/// <summary>
		/// Gets the unique identifier of this configuration within the workspace.
		/// </summary>
		string ID {get;}

		/// <summary>
		/// Gets or sets the name of the configuration.
		/// </summary>
		string Name {get;set;}

		/// <summary>Gets parent knowledge object context.</summary>
		IKnowledgeObjectContext ParentContext {get;}

		/// <summary>Gets the workspace in which this configuration is held.</summary>
		IFrameworkWorkspace Workspace { get; }

		/// <summary>
		/// Gets the current configuration StartUp data manager.
		/// </summary>
		IStartUpDataManager StartUpDataManager {get;}

			/// <summary>
		/// Gets the current configuration TaskData manager.
		/// </summary>
		ITaskDataManager TaskDataManager {get;}

		/// <summary>
		/// Gets the animation manager of this configuration.
		/// </summary>
		IAnimationManager AnimationManager {get;}

		/// <summary>
		/// Snapshot manager.
		/// </summary>
		ISnapshotManager SnapshotManager {get;}

		/// <summary>
		/// Excluded nodes manager.
		/// </summary>
		IExcludedNodesManager ExcludedNodesManager {get;}

		/// <summary>
		/// Gets the label data manager.
		/// </summary>
		ILabelDataManager LabelDataManager {get;}

		/// <summary>
		/// Gets the flow manager.
		/// </summary>
		IFlowManager FlowManager {get;}

		/// <summary> Gets if this object is in a disposed state. </summary>
		bool IsDisposed { get; }

		///<summary>Notifies that the context is closing.</summary>
		void NotifyClosing();
	}//IKnowledgeObjectConfiguration
}//namespace RallaLia.Extensibility.KnowledgeObject
