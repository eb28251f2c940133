/*
 * Declares the delegate types of the Mobilizer's events, with no logic of their own. Most pass
 * IDs, names, indices and numbers, but several have a twin that passes objects instead:
 * StepFailedHandler against TaskStepFailedHandler, LinkLaunchedHandler against
 * LinkLaunchedEnhancedHandler, and NodeTransformChangedHandler against
 * NodeTransformationChangedHandler. ConfigurationLoadingHandler is the only one that returns a
 * value; when a multicast instance of it holds several handlers, a plain invocation yields only
 * the last handler's result.
 */
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.PKM.Mobilizer.API;
using RallaLia.PKM.Mobilizer.API.Link;
using RallaLia.PKM.Mobilizer.API.Tasks;

namespace RallaLia.PKM.Mobilizer
{
	/// <summary>
	/// The handlers of the Mobilizer's events. They carry plain values (IDs, names, numbers) so
	/// that COM clients can sink them through IMobilizerEvents.
	/// </summary>
	public delegate void ViewportMouseEventHandler(object sender, int button, int x, int y);

	/// <summary>
	/// Same button and coordinates as ViewportMouseEventHandler, with a node ID added; the ID is a
	/// string, so no hierarchy object crosses the event.
	/// </summary>
	public delegate void EnhancedMouseEventHandler(object sender, int button, int x, int y, string nodeID);

	public delegate void FileChangedHandler(object sender, string file);

	public delegate void ConfigurationChangedHandler(object sender, string configuration);

	/// <summary>
	/// The cancel, completion, before-load and loading handlers all take the file and the
	/// configuration name as two separate strings.
	/// </summary>
	public delegate void ConfigurationLoadCanceledHandler(object sender, string file, string configuration);

	public delegate void ConfigurationLoadCompletedHandler(object sender, string file, string configuration);

	public delegate void BeforeConfigurationLoadHandler(object sender, string file, string configuration);

	/// <summary>
	/// Returning false vetoes the load of the configuration.
	/// </summary>
	public delegate bool ConfigurationLoadingHandler(object sender, string file, string configuration);

	public delegate void FileDownloadCompletedHandler(object sender, string file);

	/// <summary>
	/// Paired with FileDownloadCompletedHandler by the same file string; the progress is an int,
	/// not a fraction.
	/// </summary>
	public delegate void FileDownloadProgressHandler(object sender, string file, int percentComplete);

	public delegate void UserInteractionModeChangedHandler(object sender, int mode);

	public delegate void RenderQualityChangedHandler(object sender, int quality);

	public delegate void RenderModeChangedHandler(object sender, int renderMode);

	/// <summary>
	/// Animation events carry the playback time in seconds.
	/// </summary>
	public delegate void AnimationEventHandler(object sender, double seconds);

	public delegate void CameraScaleChangedHandler(object sender, double oldValue, double newValue);

	public delegate void CameraTransformChangedHandler(object sender, string oldTransform, string newTransform);

	public delegate void CameraRotationCompletedDelegate(object sender);

	/// <summary>
	/// For highlight and visibility the bool is the state before the change, not the state after
	/// it.
	/// </summary>
	public delegate void NodeHighlightChangedHandler(object sender, string nodeID, bool previouslyHighlighted);

	public delegate void NodeTransformChangedHandler(object sender, string nodeID, string oldTransform);

	/// <summary>
	/// Adds the old TransformationMatrix to the old transform string that
	/// NodeTransformChangedHandler carries.
	/// </summary>
	public delegate void NodeTransformationChangedHandler(object sender, string nodeID, string oldTransform, TransformationMatrix oldTransformation);

	public delegate void NodeVisibilityChangedHandler(object sender, string nodeID, bool previouslyVisible);

	/// <summary>
	/// The node IDs are joined by commas.
	/// </summary>
	public delegate void NodeSelectedHandler(object sender, string nodeIDs);

	public delegate void LinkLaunchedHandler(object sender, string name, string address);

	public delegate void LinkLaunchedEnhancedHandler(object sender, ILinkProperties link);

	/// <summary>
	/// One call reports both the nodes that became selected and those that became deselected.
	/// </summary>
	public delegate void SelectionChangedHandler(object sender, string selectedNodeIDs, string deselectedNodeIDs);

	public delegate void SelectionStyleChangedHandler(object sender, SelectionStyle selectionStyle);

	/// <summary>
	/// Unlike StepSucceededHandler, the failure form also carries a part ID; both report the step
	/// by task ID, index and an int step type.
	/// </summary>
	public delegate void StepFailedHandler(object sender, string taskID, int stepIndex, int stepType, string partID, string message);

	public delegate void StepSucceededHandler(object sender, string taskID, int stepIndex, int stepType, string message);

	public delegate void TaskStepStartedHandler(object sender, string taskID, int stepIndex);

	public delegate void TaskStepSucceededHandler(object sender, string taskID, int stepIndex);

	/// <summary>
	/// The four handlers from here pass the task and step objects themselves where the ones above
	/// pass IDs and indices.
	/// </summary>
	public delegate void TaskStepFailedHandler(object sender, ITask task, ITaskStep step, string message);

	public delegate void TaskStepOperationSucceededHandler(object sender, ITask task, ITaskStep step, string message);

	public delegate void TaskStepOperationUnsucceededHandler(object sender, ITask task, ITaskStep step, string message);

	public delegate void TaskStepOperationEventHandler(object sender, ITask task, ITaskStep step);

	/// <summary>
	/// Carries both the newly selected task's ID and the one it replaces.
	/// </summary>
	public delegate void TaskSelectedHandler(object sender, string newTaskID, string previousTaskID);

	public delegate void TaskStartedHandler(object sender, string taskID);

	public delegate void TaskStartedWithStepIndexHandler(object sender, string taskID, int stepIndex);

	public delegate void TaskLaunchedHandler(object sender, string taskID);

	public delegate void TaskPausedHandler(object sender, string taskID);

	public delegate void TaskResumedHandler(object sender, string taskID);

	public delegate void TaskStoppedHandler(object sender, string taskID);

	public delegate void TaskSucceededHandler(object sender, string taskID, string message);

	public delegate void TaskCompletedEventHandler(object sender, TaskCompletedEventArguments arguments);

	/// <summary>
	/// Internal, so only code in this assembly can declare events of this type.
	/// </summary>
	internal delegate void AfterTaskResumedHandler(object sender, string taskID);

	public delegate void CalloutVisibilityChangedHandler(object sender, string calloutID, bool visible);

	public delegate void CalloutAcknowledgedHandler(object sender, string calloutID);

	/// <summary>
	/// Like the acknowledged form it returns void, so a handler of the acknowledging event cannot
	/// veto anything through a return value.
	/// </summary>
	public delegate void CalloutAcknowledgingHandler(object sender, string calloutID);

	public delegate void DisplayUpdatedHandler(object sender);
}
