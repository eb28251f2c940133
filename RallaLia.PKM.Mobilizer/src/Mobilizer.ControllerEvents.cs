using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.N3DServices;
using RallaLia.PKM.UserInterface.Controls;
using System;
using System.Windows.Forms;

namespace RallaLia.PKM.Mobilizer
{
	/// <summary>
	/// Provides centralized presentation state for all task steps and all client assemblies embedded in the documentation
	/// of the connected Mobilizer instance. Supports all high-end API calls to client assemblies, users and the Mobilizer itself.
	/// </summary>
	public partial class Mobilizer : UserControl, IMobilizer
	{
		/// <summary>
		/// Occurs when the camera scale changes. (for example if the user zooms)
		/// </summary>
		public event CameraScaleChangedHandler CameraScaleChanged;

		/// <summary>
		/// Occurs when the camera move or rotates
		/// </summary>
		public event CameraTransformChangedHandler CameraTransformChanged;
		/// <summary>
		/// Occurs when camera rotation is totally completed
		/// </summary>
		public event CameraRotationCompletedDelegate CameraRotationCompleted;
		/// <summary>
		/// Occurs when the highlight attribute is modified
		/// </summary>
		public event NodeHighlightChangedHandler NodeHighlightChanged;

		/// <summary>
		/// Occurs when the transform of a node is modified
		/// </summary>
		public event NodeTransformChangedHandler NodeTransformChanged;
		/// <summary>
		/// Occurs when the visible attribute is modified
		/// </summary>
		public event NodeVisibilityChangedHandler NodeVisibilityChanged;

		/// <summary>
		/// Occurs when a node is clicked
		/// </summary>
		public event NodeSelectedHandler NodeClicked;

		/// <summary>
		/// Occurs when the Mobilizer is about to load (but hasn't finished yet) a task or an assembly contained inside the current task or an assembly
		/// contained inside the last loaded task
		/// </summary>
		public event LinkLaunchedHandler LinkLaunched;
		/// <summary>
		/// Occurs when the Mobilizer is about to load (but hasn't finished yet) a task or an assembly contained inside the current task or an assembly
		/// contained inside the last loaded task
		/// </summary>
		public event LinkLaunchedEnhancedHandler LinkLaunchedEnhanced;

		/// <summary>
		/// Occurs when the current selection of nodes is changed
		/// </summary>
		public event NodeSelectedHandler NodeSelected;

		/// <summary>
		/// Occurs when the current selection of nodes is changed
		/// </summary>
		public event SelectionChangedHandler SelectionChanged;
		/// <summary>
		/// Occurs when the selection style is changed
		/// </summary>
		public event SelectionStyleChangedHandler SelectionStyleChanged;
		/// <summary>
		/// Occurs when a step fails
		/// </summary>
		public event StepFailedHandler StepFailed;
		/// <summary>
		/// Occurs when a task step is started
		/// </summary>
		public event TaskStepStartedHandler TaskStepStarted;
		/// <summary>
		/// Occurs when a task step fails
		/// </summary>
		public event TaskStepFailedHandler TaskStepFailed;
		/// <summary>
		/// Occurs when a task step was successfully ended
		/// </summary>
		public event StepSucceededHandler StepSucceeded;
		/// <summary>
		/// Occurs when the current task step is about to be unloaded. The user can choose to deny the operation and not to proceed to the next step.
		/// </summary>
		public event TaskStepSucceededHandler TaskStepSucceeded;
		/// <summary>
		/// Occurs when current task step is ending with succeeded result
		/// </summary>
		public event TaskStepOperationSucceededHandler TaskStepOperationSucceeded;
		/// <summary>
		/// Occurs when current task step is ending with fail result
		/// </summary>
		public event TaskStepOperationUnsucceededHandler TaskStepOperationUnsucceeded;
		/// <summary>
		/// Occurs when a new task has been selected
		/// </summary>
		public event TaskSelectedHandler TaskSelected;
		/// <summary>
		/// Deprecated. Use TaskLaunched event instead
		/// </summary>
		[Obsolete("Deprecated. Use TaskLaunched event instead")]
		public event TaskStartedHandler TaskStarted;
		/// <summary>
		/// Occurs when the Mobilizer is about to load (but before HierarchyTasksLinking reader has finished its work) a task
		/// or about to load an assembly contained in the current task
		/// </summary>
		public event TaskLaunchedHandler TaskLaunched;
		/// <summary>
		/// Occurs when the user pauses the current task
		/// </summary>
		public event TaskPausedHandler TaskPaused;
		/// <summary>
		/// Occurs when the user resumes the current task
		/// </summary>
		public event TaskResumedHandler TaskResumed;
		/// <summary>
		/// Occurs when HierarchyTasksLinking reader detects the end of the last task.
		/// </summary>
		public event TaskStoppedHandler TaskStopped;
		/// <summary>
		/// Occurs when the current task reports successful execution
		/// </summary>
		public event TaskSucceededHandler TaskSucceeded;
		/// <summary>
		/// Occurs when current task comes to a step with its "if failed" switch set to "proceed"
		/// </summary>
		public event TaskStepOperationEventHandler TaskStepProceededOnFailure;
		/// <summary>
		/// Occurs when a step is started but before its client assemblies are initialized
		/// </summary>
		public event TaskStepStartedHandler TaskStepBeforeStartActionStarted;

		/// <summary>
		/// Occurs when the current task is finished.
		/// </summary>
		public event TaskCompletedEventHandler TaskCompleted;
		/// <summary>
		/// Occurs when a task has been resumed. Used by the task resumer utility (internal).
		/// </summary>
		internal event AfterTaskResumedHandler AfterTaskResumed;
		/// <summary>
		/// Occurs when a callout visibility changes
		/// </summary>
		public event CalloutVisibilityChangedHandler CalloutVisibilityChanged;

		/// <summary>
		/// Occurs when a callout is acknowledged
		/// </summary>
		public event CalloutAcknowledgedHandler CalloutAcknowledged;
		/// <summary>
		/// Occurs when a callout is waiting acknowledgement.
		/// </summary>
		public event CalloutAcknowledgingHandler CalloutWaitingForAcknowledgement;
	}
}
