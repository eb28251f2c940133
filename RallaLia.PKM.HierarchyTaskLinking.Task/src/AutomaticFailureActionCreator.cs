using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.Globalization;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.Extensibility.Plugins.Tasks;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework;
using RallaLia.PKM.Framework.Extensibility.Plugins.Tasks;

namespace RallaLia.PKM.HierarchyTaskLinking.Task
{
	/// <summary>
	/// A helper classes to assist in creating task specific <see cref="IAutoTaskAction"/>s.
	/// </summary>
	public class AutomaticFailureActionCreator
	{
		#region constants

		/// <summary>
		/// Name format: task name, step name, and the action number within the step.
		/// </summary>
		private static readonly string CalloutNameFormatting =
			@"~{0} - {1}: Callout #{2}";

		#endregion


		#region private delegates

		private delegate void GetUserSelectedCalloutHandler();
		private delegate void AddActionHandler(ITaskStep step, IAutoTaskAction autoTaskAction);

		#endregion


		#region private fields

		private readonly IKnowledgeObjectContext m_Context = null;
		private readonly AutoResetEvent m_ResetEvent = new AutoResetEvent(false);
		private readonly BackgroundWorker m_BackgroundThread = null;
		private string m_AutoFailureCalloutId = string.Empty;
		private string m_TaskName = string.Empty;
		private IAutoTaskAction m_CurrentAutoTaskAction = null;
		private ITaskStep m_CurrentStep = null;
		private int m_CalloutCounter = 0;
		private bool m_Canceling = false;
		private bool m_SwitchToFloatingCallout = false;
		#endregion

		#region constructor

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="context"></param>
		public AutomaticFailureActionCreator(IKnowledgeObjectContext context)
		{
			Precondition.ArgumentNotNull(context, @"context");

			m_Context = context;
			m_BackgroundThread = new BackgroundWorker();
			m_BackgroundThread.DoWork += new DoWorkEventHandler(OnCreateActionsBackground);
		}

		#endregion


		#region events and event delegates

		/// <summary>
		/// Callout action handler.
		/// </summary>
		/// <param name="step">The selected step.</param>
		public delegate void CalloutActionHandler(ITaskStep step);

		/// <summary>
		/// Fires before we create a fixed <see cref="IAutoTaskAction"/>.
		/// </summary>
		public event CalloutActionHandler BeforeCreateFixedCalloutAction;

		/// <summary>
		/// Fires when we are converting a fixed <see cref="IAutoTaskAction"/> to a
		/// floating <see cref="IAutoTaskAction"/>.
		/// </summary>
		public event CalloutActionHandler SwitchFixedCalloutToFloating;

		/// <summary>
		/// Fires when a fixed <see cref="IAutoTaskAction"/> is created.
		/// </summary>
		public event CalloutActionHandler FixedCalloutActionCreated;

		/// <summary>
		/// Fires before we create a floating <see cref="IAutoTaskAction"/>.
		/// </summary>
		public event CalloutActionHandler BeforeCreateFloatingCalloutAction;

		/// <summary>
		/// Fires after a callout has been setup.
		/// </summary>
		public event EventHandler CalloutSetupCompleted;

		/// <summary>
		/// Fires when the callout actions have been completed.
		/// </summary>
		public event EventHandler CalloutCreationCompleted;

		#endregion

	
		#region public methods

		/// <summary>
		/// Allows the user to pick a part to attach a callout to, then adds the <see cref="ITaskAction"/>s to 
		/// the <see cref="ITaskStep.FailureActions"/> and recursively does it for all <see cref="ITaskStep.SubSteps"/>.
		/// </summary>
		/// <param name="step"></param>
		/// <param name="autoTaskAction"></param>
		public void BeginAddFixedCalloutAction(ITaskStep step, IAutoTaskAction autoTaskAction)
		{
			Precondition.ArgumentNotNull(step, @"step");
			Precondition.ArgumentNotNull(autoTaskAction, @"autoTaskAction");
			Precondition.ObjectNotNull(m_Context, @"m_Context");

			GetUserSelectedCallout();
		}

		/// <summary>
		/// Cleans up once the user has attached a callout. 
		/// Used for both BeginAddFixedCalloutAction and BeginAddFloatingCalloutAction
		/// </summary>
		/// <param name="cancelCurrent">Disables the current callout but keeps all previous.</param>
		/// <param name="cancelAll">Clears all entered data, resets UI settings. Usually followed by Stop Action.</param>
		public void EndAddCalloutAction(bool cancelCurrent, bool cancelAll)
		{
			if (m_Context != null && m_Context.PrimaryCanvas != null)
			{
				((Control)m_Context.PrimaryCanvas).MouseDown -= new MouseEventHandler(OnPrimaryCanvasMouseDown);
			}
	
			// Either cancel flag deletes the callout in progress; earlier callouts already
			// recorded as step failure actions stay.
			if (cancelAll || cancelCurrent)
			{
				RemoveAutoFailCallout();			
			}

			if (cancelAll)
			{
				m_Canceling = true;
				// CancelAsync only raises a flag that this class never reads; m_Canceling is what
				// stops the worker loop, and m_ResetEvent.Set below wakes it.
				m_BackgroundThread.CancelAsync();
			}
			else if (!cancelCurrent && !string.IsNullOrEmpty(m_AutoFailureCalloutId) && m_CurrentStep != null)
			{
				ICallout callout = m_Context.CalloutManager.GetCallout(m_AutoFailureCalloutId);
				if (!callout.IsFloatingCallout)
				{
					// When switching to a floater, no fixed show action is recorded here, because
					// BeginFloatingCalloutAction records its own; otherwise the step would get
					// two.
					if (!m_SwitchToFloatingCallout)				
					{	
						CreateCalloutAction(m_CurrentStep, m_AutoFailureCalloutId);				
					}

					if (FixedCalloutActionCreated != null)
					{
						FixedCalloutActionCreated(m_CurrentStep);					
					}
				}

				// In a switch, the callout id and the step are kept so BeginFloatingCalloutAction
				// can turn this same callout into a floater; the second End, on that floater,
				// finishes it like any other.
				if (!m_SwitchToFloatingCallout || callout.IsFloatingCallout)				
				{			
					callout.IsVisible = false;
					callout.CalloutBox.ApplyChanges();
					callout.CalloutBox.CurrentMode = CalloutMode.Open;
					m_AutoFailureCalloutId = string.Empty;	
					m_CurrentStep = null;
				}
			}

			// Always released, even when nothing was recorded, so the worker never stays blocked
			// after an End call.
			m_ResetEvent.Set();

		}

		/// <summary>
		/// Adds a "proceed on fail" action to the step.
		/// </summary>
		/// <param name="automaticProceedOnFailMessage"></param>
		/// <param name="step"></param>
		public void AddProceedOnFail(string automaticProceedOnFailMessage, ITaskStep step)
		{
			// The message action is added before the proceed action, so the trainee sees the
			// message first.
			ActionCollection failureAction = new ActionCollection(step);
			
			MessageBoxAction msgboxAction = new MessageBoxAction( step );
			msgboxAction.Message = automaticProceedOnFailMessage;
			failureAction.Add(msgboxAction);
			
			ProceedOnFailAction proceedAction = new ProceedOnFailAction(step);
			failureAction.Add(proceedAction);
			step.FailureActions.Add(failureAction);
		}

		/// <summary>
		/// Creates the callout failure conditions for any _TaskStep passed in.
		/// </summary>
		/// <param name="steps">The task steps to iterate through.</param>
		/// <param name="showUI">Show the UI for attaching callouts to parts?</param>
		/// <param name="automaticAddProceedOnFail">Should we be adding proceed on fails to all steps?</param>
		/// <param name="automaticProceedOnFailMessage">The text shown to the user on the proceedOnFails</param>
		/// <param name="automaticFailureActions">action colelction from user plugin.</param>
		/// <param name="taskName">Task method name</param>
		/// <remarks>Work is done on a background thread. <see cref="EndAddCalloutAction"/></remarks>
		public void CreateAutomaticFailureActions(IList<ITaskStep> steps, bool showUI, 
			bool automaticAddProceedOnFail, string automaticProceedOnFailMessage, 
			List<IAutoTaskAction> automaticFailureActions, string taskName)
		{
			Precondition.ArgumentNotNull(steps, @"steps");
			Precondition.ArgumentNotNull(automaticProceedOnFailMessage, @"automaticProceedOnFailMessage");
			Precondition.ArgumentNotNull(automaticFailureActions, @"automaticFailureActions");
			Precondition.ObjectNotNull(m_BackgroundThread, @"m_BackgroundThread");
			Precondition.ArgumentNotNull(taskName, @"taskName");

			// set name of task will be used for callout callout headers
			// and callout names
			m_TaskName = taskName;

			m_BackgroundThread.WorkerSupportsCancellation = true;
			m_BackgroundThread.RunWorkerAsync(new ThreadParameter(steps, showUI, 
				automaticAddProceedOnFail, automaticProceedOnFailMessage, 
				automaticFailureActions));
		}

		#endregion

		#region private methods

		private void BeginFloatingCalloutAction(ITaskStep step, IAutoTaskAction autoTaskAction)
		{
			Precondition.ArgumentNotNull(step, @"step");
			Precondition.ArgumentNotNull(autoTaskAction, @"autoTaskAction");
			Precondition.ObjectNotNull(m_Context, @"m_Context");

			// Called from the worker thread; the call is marshalled onto the canvas UI thread and
			// blocks until the callout work there is done.
			if (((Control)m_Context.PrimaryCanvas).InvokeRequired)
			{
				((Control)m_Context.PrimaryCanvas).Invoke(
					new AddActionHandler(BeginFloatingCalloutAction), step, autoTaskAction);
				return;
			}

			string calloutId = string.Empty;

			// A non-empty id here means a fixed callout is being switched, since the worker clears
			// the id before every action.
			if (!string.IsNullOrEmpty(m_AutoFailureCalloutId))
			{
				// create a callout made to be a floater and use it
				ICallout prevCallout = m_Context.CalloutManager.GetCallout(m_AutoFailureCalloutId);
				
				if (prevCallout != null)
				{
					prevCallout.IsVisible = false;
					prevCallout.MakeAFloater();
					prevCallout.IsVisible = true;
					calloutId = prevCallout.ID;
				}
				else
				{
					// The id points to a callout that no longer exists; it is cleared and no
					// action is recorded for this step.
					RemoveAutoFailCallout();
				}
			}
			else
			{
				int x, y;
				FindCalloutLocation(out x, out y);

				// create a floating callout in the center
				calloutId = m_Context.CalloutManager.CreateNewCallout(m_Context.PrimaryCanvas as Control,
					m_Context.HierarchyRoot, null, new System.Drawing.Point(x, y),
					new System.Drawing.Size(m_Context.CalloutManager.DEFAULT_CALLOUTBOX_WIDTH, 
					m_Context.CalloutManager.DEFAULT_CALLOUTBOX_HEIGHT), null,
					string.Format(CultureInfo.CurrentCulture, CalloutNameFormatting, 
						m_TaskName, m_CurrentStep.Name, m_CalloutCounter), null);

				// tell the callouts to populate themselves.
				if (!string.IsNullOrEmpty(calloutId))
				{
					PopulateCallout(calloutId, autoTaskAction, step);
				}
			}

			// add it to the TaskStep
			if (!string.IsNullOrEmpty(calloutId))
			{
				ICallout callout = m_Context.CalloutManager.GetCallout(calloutId);
				if (callout != null)
				{
					callout.Enable();
				}
				CreateCalloutAction(step, calloutId);					
				m_AutoFailureCalloutId = calloutId;
			}

			if (BeforeCreateFloatingCalloutAction != null)
			{
				BeforeCreateFloatingCalloutAction(step);					
			}
		}

		/// <summary>
		/// Finds a reasonable place to put the new callout in the center
		/// of the viewports.
		/// </summary>
		/// <param name="x">x location to place the Callout.</param>
		/// <param name="y">y location to place the Callout.</param>
		private void FindCalloutLocation(out int x, out int y)
		{
			Size region = m_Context.ActiveConfiguration.CameraDataManager.BaseRegionSize;
			IRect2D rect2D = m_Context.PrimaryCanvas.ActiveViewport.Size;

			x = rect2D.Width / 2;
			int centerY = rect2D.Height / 2;
			// Places the callout a sixth of the base region's height above the viewport center,
			// never above the top edge. For example, with a viewport height of 600 and a region
			// height of 300, centerY is 300 and the distance is 100, so y = 300 - 50 = 250.
			int distanceFromCenter = region.Height / 3;

			y = Math.Max(centerY - (distanceFromCenter / 2), 0);
		}

		private void OnCreateActionsBackground(object sender, DoWorkEventArgs e)
		{
			// The whole walk runs under this lock, so a second CreateAutomaticFailureActions call
			// blocks here until the first run finishes or is canceled.
			lock (this)
			{
				m_Canceling = false;
				ThreadParameter param = (ThreadParameter)e.Argument;
				Invariant.ObjectNotNull(param, "param");

				foreach (ITaskStep step in param.Steps)
				{
					if (param.AutomaticFailureActions != null &&
						param.AutomaticFailureActions.Count > 0)
					{
						m_CalloutCounter = 0;
						foreach (IAutoTaskAction autoTaskAction in param.AutomaticFailureActions)
						{
							// Canceling is checked once per action, so a cancel takes effect at
							// the next action and the steps still ahead get no proceed-on-fail
							// action.
							if (m_Canceling)
							{
								return;
							}

                            m_CalloutCounter++;
							m_AutoFailureCalloutId = string.Empty;
							m_CurrentStep = step;

							// creating a floating callout.
							if (autoTaskAction.IsCalloutFloating)
							{
                                BeginFloatingCalloutAction(step, autoTaskAction);

                                if (CalloutSetupCompleted != null)
                                {
                                    CalloutSetupCompleted(this, EventArgs.Empty);
                                }

                                // Blocks the worker until the UI side calls EndAddCalloutAction,
                                // which sets m_ResetEvent; without that call the worker waits
                                // forever.
                                m_ResetEvent.WaitOne();
							}
							else
							{
								m_CurrentAutoTaskAction = autoTaskAction;

								if (BeforeCreateFixedCalloutAction != null)
								{
									BeforeCreateFixedCalloutAction(step);
								}

								BeginAddFixedCalloutAction( step, autoTaskAction );

                                if (CalloutSetupCompleted != null)
                                {
                                    CalloutSetupCompleted(this, EventArgs.Empty);
                                }

                                // Waits for the user to click a part and for EndAddCalloutAction;
                                // m_SwitchToFloatingCallout is read only after this wait returns.
                                m_ResetEvent.WaitOne();

                                // if user wants to switch to floater...
                                if (m_SwitchToFloatingCallout)
                                {
                                    // tell external users we are switching over
                                    if (SwitchFixedCalloutToFloating != null)
                                    {
                                        SwitchFixedCalloutToFloating(step);
                                    }

                                    // begin floating callout action
                                    BeginFloatingCalloutAction(step, autoTaskAction);

                                    if (CalloutSetupCompleted != null)
                                    {
                                        CalloutSetupCompleted(this, EventArgs.Empty);
                                    }

                                    // A fixed callout turned floater needs a second
                                    // EndAddCalloutAction, because the first one skipped the reset
                                    // of the callout id and the step.
                                    m_ResetEvent.WaitOne();

                                    // revert to false...
                                    m_SwitchToFloatingCallout = false;
                                }
							}
						}
					}

					if (param.AutomaticAddProceedOnFail)
					{
						AddProceedOnFail(param.AutomaticProceedOnFailMessage, step);
					}
					m_CurrentStep = null;
				}
			}

			// A canceled run returns from inside the lock and never reaches this line; the
			// m_Canceling test covers a cancel that arrives after the last step is done.
			if (CalloutCreationCompleted != null && !m_Canceling)
			{
				CalloutCreationCompleted( this, EventArgs.Empty );
			}
		}

		/// <summary>
		/// Calls code in the framework to make the callout in the correct format
		/// </summary>
		/// <param name="calloutId">Id of the callout to change items on.</param>
		/// <param name="taskAction">task action that the text is being grabbed from.</param>
		/// <param name="step">Owning step of the task action.</param>
		private void PopulateCallout(string calloutId, IAutoTaskAction taskAction, 
			ITaskStep step)
		{
			Precondition.ArgumentNotNull(calloutId, @"calloutId");
			Precondition.ArgumentNotEmpty(calloutId, @"calloutId");
			Precondition.ArgumentNotNull(taskAction, @"taskAction");
			Precondition.ArgumentNotNull(step, @"step");

			ICallout callout = m_Context.CalloutManager.GetCallout(calloutId);
			ICalloutBox calloutBox = callout.CalloutBox;
			Invariant.ObjectNotNull(calloutBox, @"calloutBox");

			// set the defaults
			calloutBox.Text = 
				TaskTextSearchAndReplace.SearchAndReplaceText(taskAction.MessageFormat, step);

			callout.IsAcknowledgeable = true;
			callout.AcknowledgeText = 
				TaskTextSearchAndReplace.SearchAndReplaceText(taskAction.PromptFormat, step);

			// The counter restarts at 1 for each step, so the name is unique per task, step and
			// action position, for example "~Task - Step: Callout #2".
			callout.Name = string.Format(CultureInfo.CurrentCulture,CalloutNameFormatting, 
				m_TaskName, m_CurrentStep.Name, m_CalloutCounter);

			EventHub hub = EventHubController.Instance[m_Context.EventHubKey];	
			Invariant.ObjectNotNull(hub, @"hub");

			List<ICallout> callouts = new List<ICallout>();
			callouts.Add(callout);

			// we can pass this argument into anonymous event handlers...
			Framework.Events.CalloutSelected.Arguments.Values values =
				new Framework.Events.CalloutSelected.Arguments.Values(callouts);
			Framework.Events.CalloutSelected.Arguments arg =
				new Framework.Events.CalloutSelected.Arguments(values);
			// Raises CalloutSelected for the new callout so listeners on the event hub treat it as
			// the current selection.
			hub.Events[typeof(Framework.Events.CalloutSelected)].Invoke(this, arg);
		}

		/// <summary>
		/// Adds a <see cref="ShowCalloutAction"/> action to the <see cref="ITaskStep.FailureActions"/>
		/// </summary>
		/// <param name="step">Step to add <see cref="ShowCalloutAction"/> to.</param>
		/// <param name="calloutId">Id of the callout to show.</param>
		private void CreateCalloutAction(ITaskStep step, string calloutId)
		{
			Precondition.ArgumentNotNull(step, @"step");
			Precondition.ArgumentNotNull(calloutId, @"calloutId");
			Precondition.ArgumentNotEmpty(calloutId, @"calloutId");

			ActionCollection failureAction = new ActionCollection(step);	
			ShowCalloutAction showAction = new ShowCalloutAction(step);
			showAction.CalloutIDs.Add(calloutId);
			failureAction.Add(showAction);
			step.FailureActions.Add(failureAction);
		}

		/// <summary>
		/// Opens a prompt for the user to create a callout.
		/// </summary>
		/// <remarks>Separate function since functions with delegates don't run on the background thread.</remarks>
		private void GetUserSelectedCallout()
		{
			m_SwitchToFloatingCallout = false;
			// The handler has to be attached on the UI thread; the switch flag is reset on the
			// calling thread before marshalling.
			if (((Control)m_Context.PrimaryCanvas).InvokeRequired)
			{
				((Control)m_Context.PrimaryCanvas).Invoke(
					new GetUserSelectedCalloutHandler(GetUserSelectedCallout));
				return;
			}

			// Clears the id so the first click makes a new callout instead of moving an old one.
			m_AutoFailureCalloutId = string.Empty;
			((Control)m_Context.PrimaryCanvas).MouseDown += 
				new MouseEventHandler(OnPrimaryCanvasMouseDown);
		}

		/// <summary>
		/// Runs on every click until EndAddCalloutAction detaches it, so each new pick replaces the
		/// callout from the last pick.
		/// </summary>
		void OnPrimaryCanvasMouseDown(object sender, MouseEventArgs e)
		{
			Precondition.ObjectNotNull(m_Context, @"m_Context");
			Precondition.ObjectNotNull(m_CurrentAutoTaskAction, @"m_CurrentAutoTaskAction");
			Precondition.ObjectNotNull(m_CurrentStep, @"m_CurrentStep");

			IPoint3D intersectionPoint = null;
			IWorkspaceObject workspaceObj;
			RallaLia.Extensibility.KnowledgeObject.IViewport vp = m_Context.PrimaryViewport;
			// The overscaled items are hidden during hit testing and restored in finally even if
			// selection throws.
			vp.HideOverscaledVPCs();
			try
			{
				workspaceObj = m_Context.ActiveConfiguration.Workspace.SelectWorkspaceObject(
					e.Location, out intersectionPoint);
			}
			finally
			{
				vp.ShowOverscaledVPCs();
			}

			if (workspaceObj != null)
			{
				IHierarchyPartNode part = 
					m_Context.KnowledgeObject.AvailableParts.GetPart(workspaceObj);

				if (part != null)
				{
					ICallout callout = null;
					string currentText = string.Empty;

					// if we already have an autoFailCallout, move it to this part
					if (!string.IsNullOrEmpty(m_AutoFailureCalloutId))
					{
						ICallout autoFailCallout = 
							m_Context.CalloutManager.GetCallout(m_AutoFailureCalloutId);
						
						if (autoFailCallout != null)
						{
							currentText = autoFailCallout.RtfText;

							// create the new auto fail callout on the part
							string newCalloutId = m_Context.CalloutManager.CreateNewCallout(autoFailCallout,
								part, intersectionPoint);
							callout = m_Context.CalloutManager.GetCallout(newCalloutId);
						}
					}

					// remove the old auto fail callout first
					RemoveAutoFailCallout();

					// create a new callout
					if (callout == null)
					{
						int x, y;
						FindCalloutLocation(out x, out y);

						m_AutoFailureCalloutId = m_Context.CalloutManager.CreateNewCallout(
							m_Context.PrimaryCanvas as Control,
							part, intersectionPoint, new System.Drawing.Point(x, y),
							new System.Drawing.Size(m_Context.CalloutManager.DEFAULT_CALLOUTBOX_WIDTH, 
							m_Context.CalloutManager.DEFAULT_CALLOUTBOX_HEIGHT), null,
							string.Format(CultureInfo.CurrentCulture, CalloutNameFormatting,
								m_TaskName, m_CurrentStep.Name, m_CalloutCounter), part.Part);
					}
					else
					{
						m_AutoFailureCalloutId = callout.ID;
					}

					// tell the callouts to populate themselves.
					if (!string.IsNullOrEmpty(m_AutoFailureCalloutId))
					{
						PopulateCallout(m_AutoFailureCalloutId, 
							m_CurrentAutoTaskAction,
							m_CurrentStep);

						ICallout newCallout = 
							m_Context.CalloutManager.GetCallout(m_AutoFailureCalloutId);
						Invariant.ObjectNotNull(newCallout, @"callout");

						// Move the manual text to the new Callout.
						if (!string.IsNullOrEmpty(currentText))
						{
							newCallout.RtfText = currentText;
						}
						
						newCallout.CalloutBox.CurrentMode = CalloutMode.Closed;
						newCallout.Enable();
					}
				}
			}
		}

		void RemoveAutoFailCallout()
		{
			Precondition.ObjectNotNull(m_Context, @"m_Context");

			if (!string.IsNullOrEmpty(m_AutoFailureCalloutId))
			{
				EventHub hub = EventHubController.Instance[m_Context.EventHubKey];
				if (hub != null)
				{
					// Deletion blocking is lifted just for this delete, then the previous flag and
					// message are put back.
					bool oldValue = m_Context.CalloutManager.BlockDeletion;
					string reason = m_Context.CalloutManager.BlockDeletionMessage;
					m_Context.CalloutManager.BlockCalloutDeletion(false, null);
					hub.Events[typeof(Framework.Events.DeleteCallout)].Invoke(this, new Framework.Events.DeleteCallout.Arguments(
						new Framework.Events.DeleteCallout.Arguments.Values(m_AutoFailureCalloutId)));
					m_Context.CalloutManager.BlockCalloutDeletion(oldValue, reason);
				}
				m_AutoFailureCalloutId = string.Empty;
			}
		}
		#endregion

		#region private structures

		/// <summary>
		/// This is the argument handed to the worker. showUI is taken but never stored.
		/// </summary>
		private struct ThreadParameter
		{
			#region constructor

			public ThreadParameter(IList<ITaskStep> steps, bool showUI, bool proceedOnFailure,
				string proceedOnFailureMessage, List<IAutoTaskAction> failureActions)
			{
				Precondition.ArgumentNotNull(steps, @"steps");
				Precondition.ArgumentNotNull(proceedOnFailureMessage, @"proceedOnFailureMessage");
				Precondition.ArgumentNotNull(failureActions, @"failureActions");

				Steps = steps;
				AutomaticFailureActions= failureActions;
				AutomaticProceedOnFailMessage = proceedOnFailureMessage;
				AutomaticAddProceedOnFail = proceedOnFailure;
			}
			#endregion

			#region public properties	

			public bool AutomaticAddProceedOnFail;
			public string AutomaticProceedOnFailMessage;
			// a collection of user entered auto fail actions to run.
			public List<IAutoTaskAction> AutomaticFailureActions;	
			public IList<ITaskStep> Steps;

			#endregion
		}

		#endregion
	}
}
