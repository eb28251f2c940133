/*
 * Declares the viewer control's COM surface: IMobilizer, a dual interface with the document and
 * view settings, read-only accessors for the API controllers, and three commands; and
 * IMobilizerEvents, an IDispatch event interface. The event methods carry only the sender, strings
 * and numbers, not the argument classes of the task API. The control's own handlers act on the
 * Filename and CurrentConfiguration setters, so the order is: set the file, then choose one of its
 * configurations.
 */
using System.Collections;
using System.Runtime.InteropServices;
using RallaLia.PKM.Mobilizer.API;
using RallaLia.PKM.Mobilizer.API.Animation;
using RallaLia.PKM.Mobilizer.API.Callout;
using RallaLia.PKM.Mobilizer.API.Camera;
using RallaLia.PKM.Mobilizer.API.Constraints;
using RallaLia.PKM.Mobilizer.API.CrossSection;
using RallaLia.PKM.Mobilizer.API.Flows;
using RallaLia.PKM.Mobilizer.API.Hierarchy;
using RallaLia.PKM.Mobilizer.API.Labels;
using RallaLia.PKM.Mobilizer.API.Link;
using RallaLia.PKM.Mobilizer.API.Snapshots;
using RallaLia.PKM.Mobilizer.API.Tasks;
using RallaLia.PKM.Mobilizer.API.UserInterface;

namespace RallaLia.PKM.Mobilizer
{
	/// <summary>
	/// The automation interface of the viewer control: the file and configuration shown, the
	/// view settings and the API controllers. Plug-ins reach the viewer through it.
	/// </summary>
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IMobilizer
	{
		/// <summary>
		/// On the control, setting it closes the open file and opens the new one, or, while only
		/// file data is being downloaded, just keeps the name.
		/// </summary>
		string Filename { get; set; }

		/// <summary>
		/// The name is looked up among the open file's configurations, so a file must be open
		/// first; a context that already holds a configuration is replaced by a fresh one before
		/// loading.
		/// </summary>
		string CurrentConfiguration { get; set; }

		ArrayList Configurations { get; }

		VisualQuality VisualQuality { get; set; }

		RenderMode CurrentRenderMode { get; set; }

		InteractiveMode CurrentInteractiveMode { get; set; }

		ICameraProperties CurrentCamera { get; }

		bool ScreenTipsVisibility { get; set; }

		bool UserInterfaceVisibility { get; set; }

		string Version { get; }

		int ThreadCount { get; set; }

		/// <summary>
		/// The controllers are created once at start-up and outlive the files and configurations
		/// loaded.
		/// </summary>
		IHierarchyController HierarchyController { get; }

		/// <summary>
		/// Bound to each configuration's context as it loads and released when that context closes.
		/// </summary>
		ITaskController TaskController { get; }

		ILabelController LabelController { get; }

		ICalloutController CalloutController { get; }

		IAnimationController AnimationController { get; }

		/// <summary>
		/// The viewer's own selection controller, with the attach notifications the step players
		/// listen to.
		/// </summary>
		RallaLia.PKM.Mobilizer.API.Selection.SelectionController SelectionController { get; }

		ICrossSectionController CrossSectionController { get; }

		IUserInterfaceController UserInterfaceController { get; }

		ILinkController LinkController { get; }

		IConstraintController ConstraintController { get; }

		ISnapshotController SnapshotController { get; }

		IFlowController FlowController { get; }

		void ReloadConfiguration();

		/// <summary>
		/// The Help and About toolbar tools call these even while no configuration is loaded.
		/// </summary>
		void ShowHelpFile();

		void ShowAboutFile();
	}

	/// <summary>
	/// The events COM clients sink; each method is matched by name to an event of the control.
	/// </summary>
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IMobilizerEvents
	{
		void FileChanged(object sender, string file);

		void ConfigurationChanged(object sender, string configuration);

		void ConfigurationLoaded(object sender, string configuration);

		void ConfigurationLoadCompleted(object sender, string file, string configuration);

		void ConfigurationLoadCanceled(object sender, string file, string configuration);

		void NodeSelected(object sender, string nodeIDs);

		void SelectionChanged(object sender, string selectedNodeIDs, string deselectedNodeIDs);

		void LinkLaunched(object sender, string name, string address);

		void AnimationStarted(object sender, double seconds);

		void AnimationPaused(object sender, double seconds);

		void AnimationStopped(object sender, double seconds);

		void TaskStarted(object sender, string taskID);

		void TaskStopped(object sender, string taskID);

		void TaskSucceeded(object sender, string taskID, string message);

		void StepFailed(object sender, string taskID, int stepIndex, int stepType, string partID, string message);

		void StepSucceeded(object sender, string taskID, int stepIndex, int stepType, string message);
	}
}
