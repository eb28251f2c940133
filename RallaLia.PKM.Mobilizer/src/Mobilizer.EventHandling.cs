/*
 * Takes events raised inside the viewer framework and turns them into the Mobilizer control's own
 * events, keeping the tools controller, side panel, parts bins and cursors in step with them. Most
 * handlers first update the UI, then raise the matching interface event if it has subscribers,
 * passing plain IDs, indexes, seconds or strings. Several fields are shared between handlers:
 * m_KnowledgeObjectContext (events for any other context are ignored), the cached m_LastRenderMode
 * and m_LastCameraZoom, and m_OriginalCameraRotationControlVisibility, which playback start saves
 * and pause or stop restores. Two flags, m_IsCurrentAnimationInterruptingATask and
 * m_IsCurrentAnimationInLinkedAnimationChain, are set when an animation starts and read by the
 * task handlers. The Fire methods at the end go the other way and publish requests on the event
 * hub found under EventHubKey.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Remoting;
using System.Text;
using System.Timers;
using System.Web;
using System.Windows.Forms;



using RallaLia.Extensibility;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.Extensibility.N3D;
using ICamera = RallaLia.Extensibility.KnowledgeObject.Camera.ICamera;
using IViewport = RallaLia.Extensibility.KnowledgeObject.IViewport;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.AssemblyManagement;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.ErrorManagement;
using RallaLia.PKM.Events;
using RallaLia.PKM.Extensibility.InversionOfControl;
using RallaLia.PKM.Framework;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.N3DServices;
using RallaLia.PKM.UserInterface;
using RallaLia.PKM.UserInterface.Controls;

using KeyValuePair = System.Collections.Generic.KeyValuePair<string, object>;
using ListView = System.Windows.Forms.ListView;

using API = RallaLia.PKM.Mobilizer.API;

#pragma warning disable 1591

namespace RallaLia.PKM.Mobilizer
{
    #region IMobilizer Members

    //NOTE: If modifying an interface method, remember to update the corresponding event as well

    //NOTE: Do not use the "new" keyword when redefining the interface's events
    public partial class Mobilizer : UserControl, IMobilizer
    {
        #region Methods - Private

        /// <summary>
        /// Shows the screen tip for the part under the mouse when the screen-tips timer elapses. It
        /// finds the workspace object at m_MousePoint, maps it to a hierarchy part node and
        /// displays the tip under that node's ID at the mouse position. The timer is stopped on
        /// every path, so at most one tip is shown each time the timer is started.
        /// </summary>
        private void OnScreenTipsTimerTick(object sender, ElapsedEventArgs e)
        {
            // The timer callback can arrive on a thread other than the one that owns the control.
            if (this.InvokeRequired)
            {
                // Invoke runs this same method again on the control's thread, passing the same
                // arguments. The return stops the body from also running on the timer thread.
                this.Invoke(new ElapsedEventHandler(this.OnScreenTipsTimerTick), sender, e);
                return;
            }

            // The finally stops the timer even when a guard fails or the pick throws.
            try
            {
                // If any of these objects is missing, or the tips box is disabled, nothing is
                // shown, but the timer is still stopped.
                if (m_ScreenTipsManager != null && m_ScreenTipsManager.ScreenTipsBox != null
                    && m_KnowledgeObjectContext != null
                    && m_KnowledgeObjectContext.Client != null && m_ScreenTipsManager.ScreenTipsBox.Enabled)
                {
                    IViewport vp = m_KnowledgeObjectContext.ActiveViewport;

                        IWorkspaceObject pickedObj;
                        // Overscaled VPCs stay hidden only while the pick runs. The finally shows
                        // them again even if SelectWorkspaceObject throws, so the viewport is not
                        // left with them hidden.
                        vp.HideOverscaledVPCs();
                        try
                        {
                            pickedObj = m_KnowledgeObjectContext.ActiveConfiguration.Workspace.SelectWorkspaceObject(m_MousePoint);
                        }
                        finally
                        {
                            vp.ShowOverscaledVPCs();
                        }

                        // The pick result is null when nothing lies under the mouse. GetPart can
                        // also return null when AvailableParts has no part for the picked object.
                        // In either case no tip is shown.
                        if (pickedObj != null)
                        {
                            // Get the hierarchy part node from the visitor
                            IHierarchyPartNode pickedPartNode = m_KnowledgeObjectContext.KnowledgeObject.AvailableParts.GetPart(pickedObj);

                            if (pickedPartNode != null)
                            {
                                Point pointToDisplayScreenTip = new Point(m_MousePoint.X, m_MousePoint.Y);

                                string id = pickedPartNode.ID;

                                // The tip is looked up by the part node's ID.
                                m_ScreenTipsManager.DisplayScreenTips(id, pointToDisplayScreenTip);
                            }
                        }
                }
            }
            finally
            {
                m_ScreenTipsTimer.Stop();
            }
        }

        /// <summary>
        /// Handles a link's request to load another file and configuration. A request that arrives
        /// while a configuration is already loading is dropped.
        /// </summary>
        private void OnLoadModel(object sender, RallaLia.PKM.Framework.Events.LoadModel.Arguments args)
        {
            Precondition.ArgumentNotNull(args, "args");

            if (!m_KnowledgeObjectContext.ConfigurationLoading)
            {
                // The currently loaded link state should be saved in case loading the new file fails
                SaveApplicationState();
                // The saved state goes into the links manager's tag before anything changes, so it
                // describes the model that was loaded before this request.
                m_LinksManager.UpdateTag(m_ApplicationState);

                // Load the file
                m_LoadFromLink = true;

                try
                {
                    // The backing fields are emptied before the property setters run. The setters
                    // therefore start from an empty file name and configuration name rather than
                    // the ones currently loaded.
                    m_FileName = string.Empty;
                    m_ConfigurationName = string.Empty;
                    Filename = args.ValueObject.FileName;
                    CurrentConfiguration = args.ValueObject.Configuration;
                }
                finally
                {
                    // Resetting the flag in the finally means that an exception in the setters
                    // does not leave later loads marked as coming from a link.
                    m_LoadFromLink = false;
                }
            }
        }

        /// <summary>
        /// Turns a framework region into a GDI rectangle and repaints only that area. For example,
        /// Left 10, Top 20, Width 300, Height 200 invalidates Rectangle(10, 20, 300, 200). A null
        /// or invalid region is ignored.
        /// </summary>
        private void OnInvalidateRegion(object sender, InvalidateRegion.Arguments arguments)
        {
            IRect2D vpSize = arguments.Region;
            if (vpSize != null && vpSize.IsValid)
            {
                this.Invalidate(new Rectangle(vpSize.Left, vpSize.Top, vpSize.Width, vpSize.Height));
            }
        }

        /// <summary>
        /// Raises ChangedRenderMode when this control's context moves to a different render mode,
        /// then refreshes the cursors. The reference check skips state changes of any other context
        /// on the hub. The cursor refresh runs for every context.
        /// </summary>
        private void OnContextStateChanged(object sender, ContextStateChanged.Arguments arguments)
        {
            if(ReferenceEquals(arguments.ValueObject.Context, m_KnowledgeObjectContext))
            {
                // The handler reads the context's view flags, so the context must already hold the
                // new state when the event fires.
                Invariant.Check(arguments.ValueObject.NewState == m_KnowledgeObjectContext.CurrentState,
                                "Context state not updated prior to event firing.");

                if(ChangedRenderMode != null)
                {
                    // -1 stays as the value only when no view flag matches. In that case
                    // Invariant.Check(false, ...) reports the unknown state.
                    int newRenderMode = -1;

                    // Order matters here. Normal and X-ray take precedence over everything else. A
                    // context that is both in line-drawing and context view must be tested before
                    // plain Context or LineDrawing, otherwise it would map to one of those instead
                    // of LineDrawingInContext.
                    if(m_KnowledgeObjectContext.IsInNormalView)
                        newRenderMode = (int)RenderMode.Normal;
                    else if(m_KnowledgeObjectContext.IsInXRayView)
                        newRenderMode = (int)RenderMode.XRay;
                    else if(m_KnowledgeObjectContext.IsInLineDrawingView && m_KnowledgeObjectContext.IsInContextView)
                        newRenderMode = (int)RenderMode.LineDrawingInContext;
                    else if(m_KnowledgeObjectContext.IsInContextView)
                        newRenderMode = (int)RenderMode.Context;
                    else if(m_KnowledgeObjectContext.IsInLineDrawingView)
                        newRenderMode = (int)RenderMode.LineDrawing;
                    else
                        Invariant.Check(false, "Context is in unknown state");

                    // The event fires only when the mode really changes. For example, a state
                    // change from one Normal-view state to another keeps mode Normal and raises
                    // nothing.
                    if(newRenderMode != m_LastRenderMode)
                    {
                        ChangedRenderMode(this, newRenderMode);
                        m_LastRenderMode = newRenderMode;
                    }
                }
            }

            //Stops cursor flickering when link is clicked
            if(!AnimationController.AnimationPlaying)
            {
                // While an animation plays, the cursors are left as they are.
                UpdateCursors();
            }
        }

        /// <summary>
        /// Called when NPR contexts visibility is changing. 
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="arguments">Event arguments.</param>
        private void OnCalloutVisibilityChanging(object sender, RallaLia.PKM.Framework.Events.ChangeCalloutVisibility.Arguments arguments)
        {
            // Compares each callout in the request with this context's callout of the same ID.
            // When their visibility differs, ChangedCalloutVisibility is raised. The handler
            // itself does not set IsVisible.
            Precondition.ArgumentNotNull(arguments, "arguments");

            //  We will ignore the event when the knowledge object context is not valid.
            if (m_KnowledgeObjectContext != null)
            {
                //  Synchronized each NPR contexts visibility with the one found in the
                //  value object...
                foreach (global::RallaLia.Extensibility.KnowledgeObject.ICallout rallaliaCallout in arguments.ValueObject.CalloutAndVisibiility.Keys)
                {
                    // The lookup uses the ID, because the keys in the request can be different
                    // objects from those held by this context's callout manager.
                    global::RallaLia.Extensibility.KnowledgeObject.ICallout mobilizerCallout = m_KnowledgeObjectContext.CalloutManager.GetCallout(rallaliaCallout.ID);

                    if (mobilizerCallout != null)
                    {
                        if (mobilizerCallout.IsVisible != arguments.ValueObject.CalloutAndVisibiility[rallaliaCallout])
                        {
                            if (ChangedCalloutVisibility != null)
                            {
                                // The two booleans differ at this point, so !IsVisible equals the
                                // requested visibility. For example, a callout that is visible
                                // now, with false requested, is reported with false.
                                ChangedCalloutVisibility(this, mobilizerCallout.ID, !mobilizerCallout.IsVisible);
                            }
                        }
                        // This runs for every callout that is found, whether or not its visibility
                        // differed.
                        mobilizerCallout.ContextMenuVisibility = false;
                    }
                }
            }
        }

        /// <summary>
        /// Downloads RemoteLocation to LocalPath without prompting and records the local path in
        /// m_TempFiles. A null result from the downloader means nothing was downloaded, so nothing
        /// is copied or recorded.
        /// </summary>
        private void OnRequestDownload(object sender, RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events.RequestDownload.Arguments arguments)
        {
            Precondition.ArgumentNotNull(arguments, "arguments");

            Precondition.ObjectNotNull(m_FileLoader, "m_FileLoader");
            string file = arguments.ValueObject.LocalPath;
            string pathSpec = arguments.ValueObject.RemoteLocation;
            string downloadedPath = m_FileLoader.FileDownloader.DownloadWebFileSilent(pathSpec, file);

            if(downloadedPath == null)
            {
                return;
            }

            if (downloadedPath != file)
            {
                // The downloader can return a path other than the one requested. The file is then
                // copied over the requested local path, overwriting any existing file, so callers
                // always find it at LocalPath.
                System.IO.File.Copy(downloadedPath, file, true);
            }

            // add to list of temp files
            if (file != string.Empty)
            {
                // An empty local path is never added to m_TempFiles.
                m_TempFiles.Add(file);
            }
        }

        // Methods that are called when events need to be fired


        private void OnConfigurationLoadCompleted()
        {
            // Raises the completion event with the current file and configuration, then enables
            // the tools. Controls stay disabled while a startup callout is still waiting to be
            // acknowledged.
            if (ConfigurationLoadCompleted != null)
            {
                ConfigurationLoadCompleted(this, Filename, CurrentConfiguration);
            }

            Invariant.ObjectNotNull(m_ToolsController, "m_ToolsController");
            m_ToolsController.EnableAllControls(!m_IsWaitingForStartupCalloutAcknowlegement);
        }

        /// <summary>
        /// Reports only the configuration name. The file name is not included.
        /// </summary>
        private void OnConfigurationLoaded()
        {
            if (ConfigurationLoaded != null)
            {
                ConfigurationLoaded(this, CurrentConfiguration);
            }
        }

        /// <summary>
        /// Reports the file and configuration that were passed in, which may differ from the
        /// current Filename and CurrentConfiguration.
        /// </summary>
        private void OnConfiguationLoadCanceled(string file, string configuration)
        {
            if (ConfigurationLoadCanceled != null)
            {
                ConfigurationLoadCanceled(this, file, configuration);
            }
        }

        /// <summary>
        /// Tries to invoke the ConfigurationLoading delegate
        /// </summary>
        /// <param name="file">The file path.</param>
        /// <param name="configuration">The configuration name.</param>
        /// <returns>true by default if no delegate has been assigned, 
        /// or true or false depending on the delegate assigned.
        /// If a remoting exception is thrown, true will be returned.</returns>
        private bool OnBeforeConfigurationLoad(string file, string configuration)
        {
            bool returnval = true;

            if (ConfigurationLoading != null)
            {
                try
                {
                    // With several subscribers on this multicast delegate, only the return value
                    // of the last one invoked is kept.
                    returnval = ConfigurationLoading(this, file, configuration);
                }
                catch(RemotingException)
                {
                    // A remote subscriber that fails with a RemotingException counts as approval,
                    // so it cannot stop the load.
                    returnval = true;
                }
            }

            return returnval;
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// Creates the picked object from the click's screen coordinates on the context's client
        /// and keeps it in m_ClickedObject.
        /// </summary>
        private void ViewportClickedHandler(object sender, ViewportClicked.Arguments viewportClickedArguments)
        {
            // Save the picked object, if any. 
            // Note: This object gets cleared when control resets timeout is elapsed.
            m_ClickedObject = N3DFactory.WorkspaceFactory.CreatePickedObject(KnowledgeObjectContext.Client, viewportClickedArguments.ValueObject.ScreenX, viewportClickedArguments.ValueObject.ScreenY);
        }

        /// <summary>
        /// Applies the cursor carried by the event to the whole control.
        /// </summary>
        private void ChangeMouseCursorHandler(object sender, ChangeMouseCursor.Arguments arguments)
        {
            this.Cursor = arguments.ValueObject.MouseCursor;
        }

        /// <summary>
        /// Keeps the check mark of the "select attached and constrained parts" tool in step with
        /// the context's selection style. The check is on only for
        /// IncludeConstrainedAndAttachedParts.
        /// </summary>
        private void OnSelectionStyleChanged(object sender, EventArgs e)
        {
            Invariant.ObjectNotNull(m_KnowledgeObjectContext, "m_KnowledgeObjectContext");
            bool includeConstrainedAndAttached = (m_KnowledgeObjectContext.SelectionController.SelectionStyle == SelectionStyle.IncludeConstrainedAndAttachedParts);
            m_ToolsController.SetToolChecked(Resources.Strings.BasicTools.SelectAttachedAndConstrainedParts, includeConstrainedAndAttached);

            if(SelectionStyleChanged != null)
            {
                // The event is raised with the style read from m_SelectionController.
                SelectionStyleChanged(this, m_SelectionController.SelectionStyle);
            }
        }

        #endregion

        #region Animation Event Handling

        /// <summary>
        /// Runs the internal pause handling first. The two external pause events are raised only
        /// when m_FireExternalAnimationEvents is set, with the pause time in seconds (a TimeSpan of
        /// 1.5 s gives 1.5). Finally, the camera rotation tool gets back the visibility saved when
        /// playback started.
        /// </summary>
        private void OnAnimationPlaybackPaused(object sender, RallaLia.PKM.Mobilizer.API.Animation.AnimationPlaybackPausedEventArguments arguments)
        {
            OnAnimationPaused(sender, EventArgs.Empty);

            if (m_FireExternalAnimationEvents)
            {
                if(AnimationPaused != null)
                {
                    AnimationPaused(this, arguments.PauseTime.TotalSeconds);
                }
                if (AnimationPlaybackPaused != null)
                {
                    AnimationPlaybackPaused(this, arguments.PauseTime.TotalSeconds);
                }
            }

            m_ToolsController.CameraRotationToolVisible = m_OriginalCameraRotationControlVisibility;
        }

        /// <summary>
        /// Prepares task state before an animation plays. It records whether the animation
        /// interrupts a task, notes linked-animation chains, pauses the task, stops the active task
        /// for animations not started from the UI or a chain, saves constraints and switches visual
        /// quality to interactive.
        /// </summary>
        private void OnAnimationStarting(object Sender, RallaLia.PKM.Mobilizer.API.Animation.AnimationPlaybackStartedEventArguments arguments)
        {
            Precondition.ObjectNotNull(m_TaskController, "m_TaskController");

            //Only a UI animation item can start the current animation
            if (!m_IsCurrentAnimationInterruptingATask && !IsAnimationStartingDueToUISelection())
            {
                // Set once per interruption. For example, a task in state Started makes the flag
                // true, while state None makes it false. OnTaskResumed clears it, and
                // OnTaskStarted reads it to disable the animation tree.
                m_IsCurrentAnimationInterruptingATask = m_TaskManager.State != API.Tasks.TaskControllerState.None;
            }

            if (m_IsStoppingAndPlayingAnimationDueToLinkedAnimation)
            {//We need to disable the task controller tree for linked animations
                // The chain flag stays set across the animations of the chain until OnTaskResumed
                // clears it. The task pause, resume and stop handlers read it to decide on the
                // animation tree.
                m_IsCurrentAnimationInLinkedAnimationChain = true;
            }

            PauseTask(true);

            if ((m_TaskManager.ActiveTask != null) && (!IsAnimationStartingDueToUISelection() && !m_IsCurrentAnimationInLinkedAnimationChain))
            {//Animation is canceled. Auto-play animation calls this method, causing TaskController to get confused
                // Stop(false) is used here, while OnTaskCompleted uses Stop(true).
                m_TaskManager.Stop(false);
            }

            SaveConstraintState();

            // Visual quality stays interactive for the whole playback.
            IsOverridingVisualQualityToInteractive = true;
        }

        /// <summary>
        /// Runs the internal start handling, raises the external start events when enabled, and
        /// then hides the camera rotation tool. The pause and stop handlers restore the visibility
        /// saved here, so this handler must run before them.
        /// </summary>
        private void OnAnimationPlaybackStarted(object sender, RallaLia.PKM.Mobilizer.API.Animation.AnimationPlaybackStartedEventArguments arguments)
        {
            OnAnimationStarted(sender, EventArgs.Empty);

            if (m_FireExternalAnimationEvents)
            {
                if(AnimationStarted != null)
                {
                    AnimationStarted(this, arguments.StartTime.TotalSeconds );
                }
                if (AnimationPlaybackStarted != null)
                {
                    AnimationPlaybackStarted(this, arguments.StartTime.TotalSeconds);
                }
            }

            // The visibility is saved before hiding the tool. Saving it afterwards would always
            // record false.
            m_OriginalCameraRotationControlVisibility = m_ToolsController.CameraRotationToolVisible;
            m_ToolsController.CameraRotationToolVisible = false;
        }

        private void OnAnimationPlaybackStopped(object sender, RallaLia.PKM.Mobilizer.API.Animation.AnimationPlaybackStoppedEventArguments arguments)
        {
            //  Show the first keyframe if we're stopping prematurely.
            if ((m_TaskManager.State == API.Tasks.TaskControllerState.None) && (m_AnimationController.ExplicitStop))
            {
                // Keyframe 0 is shown only when no task is involved and the stop was explicit.
                // Animations that end by themselves, or that run under a task, keep their last
                // frame.
                AnimationManager.Player.ShowKeyFrame(0);
            }
            OnAnimationStopped(sender, EventArgs.Empty);

            if (m_FireExternalAnimationEvents)
            {
                if(AnimationStopped != null)
                {
                    AnimationStopped(this, arguments.StopTime.TotalSeconds);
                }
                if (AnimationPlaybackStopped != null)
                {
                    AnimationPlaybackStopped(this, arguments.StopTime.TotalSeconds);
                }
            }

            // Restores the camera rotation tool visibility saved when playback started.
            m_ToolsController.CameraRotationToolVisible = m_OriginalCameraRotationControlVisibility;
        }

        /// <summary>
        /// Unlike the start, pause and stop events, AnimationTimeChanged is raised whether or not
        /// m_FireExternalAnimationEvents is set. It carries the current time in seconds.
        /// </summary>
        private void OnAnimationTimeChanged(object sender, RallaLia.PKM.Mobilizer.API.Animation.AnimationTimeChangedEventArguments arguments)
        {
            if(AnimationTimeChanged != null)
            {
                AnimationTimeChanged(this, arguments.CurrentTime.TotalSeconds);
            }
            // The toolbar's time display follows the player (an in-place animation has no properties).
            if (m_AnimationController.CurrentAnimation != null)
            {
                // The toolbar shows both the played time and the current animation's total
                // Duration.
                SetAnimationPlayedTime(arguments.CurrentTime, m_AnimationController.CurrentAnimation.Duration);
            }
        }

        #endregion Animation Event Handling

        #region Camera Event Handling

        /// <summary>
        /// Visual quality is adjusted on every camera move. The transform strings are built only
        /// when there is a subscriber.
        /// </summary>
        private void OnCameraTransformChanged(object sender, RallaLia.PKM.Mobilizer.API.Camera.CameraTransformChangedEventArguments arguments)
        {
            AdjustVisualQuality(false);

            if(CameraTransformChanged != null)
            {
                string oldTransformValue = arguments.oldTransform.ToString();
                string newTransformValue = arguments.newTransform.ToString();
                CameraTransformChanged(this, oldTransformValue, newTransformValue);
            }
        }

        /// <summary>
        /// Wraps the framework's old and new transformations in API matrices and passes them
        /// through the same path as API camera events.
        /// </summary>
        private void OnViewportCameraTransformChanged(object sender, RallaLia.PKM.Framework.Events.CameraTransformChanged.Arguments arguments)
        {
            OnCameraTransformChanged(sender, new RallaLia.PKM.Mobilizer.API.Camera.CameraTransformChangedEventArguments(
                                                 new RallaLia.PKM.Mobilizer.API.TransformationMatrix(arguments.ValueObject.OldTransformation),
                                                 new RallaLia.PKM.Mobilizer.API.TransformationMatrix(arguments.ValueObject.NewTransformation)));
        }

        /// <summary>
        /// Raises CameraLevelChanged only when the zoom really changes, passing the cached previous
        /// zoom and the new one. The cache is updated even without subscribers. For example, last 2
        /// and new 4 raises (2, 4); a second event with 4 then raises nothing.
        /// </summary>
        private void OnCameraZoomChanged(object sender, RallaLia.PKM.Framework.Events.ZoomChanged.Arguments arguments)
        {
            if (CameraLevelChanged != null && m_LastCameraZoom != arguments.ValueObject.NewZoom)
            {
                //Fire using old values of level and scale
                CameraLevelChanged(this, m_LastCameraZoom, arguments.ValueObject.NewZoom);
            }

            m_LastCameraZoom = arguments.ValueObject.NewZoom;
        }

        /// <summary>
        /// The event carries no data beyond the sender.
        /// </summary>
        private void OnCameraRotationCompleted(object sender, EventArgs arguments)
        {//Fire a rotation compleded event for external applications
            if (CameraRotationCompleted != null)
            {
                CameraRotationCompleted(this);
            }
        }

        /// <summary>
        /// Scale changes are reported through the same CameraLevelChanged event, without an
        /// equality check. They do not update m_LastCameraZoom.
        /// </summary>
        private void OnCameraScaleChanged(object sender, RallaLia.PKM.Mobilizer.API.Camera.CameraScaleChangedEventArguments arguments)
        {
            if(CameraLevelChanged != null)
            {
                CameraLevelChanged(this, arguments.oldScale, arguments.newScale);
            }
        }

        #endregion Camera Event Handling

        #region Hierarchy Node Event Handling

        /// <summary>
        /// Reports the node ID and the highlight it had before the change.
        /// </summary>
        private void OnNodeHighlightChanged(object sender, NodeHighlightChanged.Arguments arguments)
        {
            if(NodeHighlightChanged != null)
            {
                NodeHighlightChanged(this, arguments.ValueObject.Node.ID, arguments.ValueObject.OldHighlight);
            }
        }

        /// <summary>
        /// Lowers visual quality during the move and refreshes the attach buttons. The external
        /// event then gets the node ID together with a string and a matrix, both built from
        /// OldTransformation.
        /// </summary>
        private void OnNodeTransformChanged(object sender, HierarchyNodeMoved.Arguments arguments)
        {
            AdjustVisualQuality(false);
            m_ToolsController.UpdateAttachButtons(true);
            if(NodeTransformationChanged != null)
            {
                string transform = new RallaLia.PKM.Mobilizer.API.TransformationMatrix(arguments.ValueObject.OldTransformation).ToString();
                NodeTransformationChanged(this, arguments.ValueObject.Node.ID, transform, new RallaLia.PKM.Mobilizer.API.TransformationMatrix(arguments.ValueObject.OldTransformation));
            }
        }

        /// <summary>
        /// Reports the node ID and the visibility it had before the change.
        /// </summary>
        private void OnNodeVisibilityChanged(object sender, NodeVisibilityChanged.Arguments arguments)
        {
            // The parts tree greys a hidden part.
            m_ToolsController.UpdatePartsTreeNode(arguments.ValueObject.Node);
            if(NodeVisibilityChanged != null)
            {
                NodeVisibilityChanged(this, arguments.ValueObject.Node.ID, arguments.ValueObject.OldVisibility);
            }
        }

        #endregion Hierarchy Node Event Handling

        #region Link Event Handling

        private void OnNodeClicked(object sender, HierarchyNodeClicked.Arguments args)
        {
            if (NodeLaunched != null)
            {
                // The node is wrapped in properties only to obtain the ID that NodeLaunched
                // reports.
                API.Hierarchy.HierarchyNodeProperties properties
                    = new API.Hierarchy.HierarchyNodeProperties(args.ValueObject.Node, this);

                NodeLaunched(this, properties.ID);
            }
        }

        /// <summary>
        /// Both link events are raised independently when subscribed: the plain one with name and
        /// address, and the extended one with the full link properties.
        /// </summary>
        private void OnLinkLaunched(object sender, API.Link.LinkLaunchedArguments arguments)
        {
            if (LinkLaunched != null)
            {
                LinkLaunched(this, arguments.Name, arguments.Address);
            }

            // raise rallalia only event
            if (ExtendedLinkLaunched != null)
            {
                ExtendedLinkLaunched(this, arguments.LinkProperties);
            }
        }

        #endregion Link Event Handling

        #region Selection Event Handling

        /// <summary>
        /// Joins the non-empty IDs of the nodes with commas. Null entries and entries with an empty
        /// ID are skipped, and a null array gives an empty string. For example, IDs "A", "" and "C"
        /// plus a null entry give "A,C". The separator is added only once something has been
        /// appended, so skipped leading nodes never leave a leading comma.
        /// </summary>
        private string NodesToString(RallaLia.PKM.Mobilizer.API.Hierarchy.IHierarchyNodeProperties[] nodes)
        {
            StringBuilder nodeIDs = new StringBuilder();
            if (nodes != null)
            {
                foreach (RallaLia.PKM.Mobilizer.API.Hierarchy.IHierarchyNodeProperties node in nodes)
                {
                    if (node != null && node.ID != string.Empty)
                    {
                        if (nodeIDs.Length > 0)
                        {
                            nodeIDs.AppendFormat(",{0}", node.ID);
                        }
                        else
                        {
                            nodeIDs.Append(node.ID);
                        }
                    }
                }
            }

            return nodeIDs.ToString();
        }

        private void OnNodeSelected(object sender, API.Selection.NodesSelectedEventArguments arguments)
        {
            // NodeSelected is not raised for an empty selection. SelectedNodes must not be null
            // here.
            if (NodeSelected != null && arguments.SelectedNodes.Length > 0)
            {
                NodeSelected(this, NodesToString(arguments.SelectedNodes));
            }
        }

        private void OnSelectionChanged(object sender, RallaLia.PKM.Mobilizer.API.Selection.SelectionChangedEventArguments arguments)
        {
            // The parts tree highlights the selection; the properties panel shows the part
            // selected last, or the last one still selected.
            IHierarchyNode lastSelected = m_SidePanel.PartsExplorer.ShowSelection();
            // The properties panel shows the last node in SelectedNodes. For example, [A, B] shows
            // B. If the event selected nothing, it shows the node returned by ShowSelection,
            // wrapped in properties, or nothing if that node is null.
            m_SidePanel.PropertiesExplorer.SelectedObject = arguments.SelectedNodes.Length > 0 ?
                arguments.SelectedNodes[arguments.SelectedNodes.Length - 1] :
                (lastSelected == null ? null : new API.Hierarchy.HierarchyNodeProperties(lastSelected, this));
            if (SelectionChanged != null)
            {
                // Both lists are flattened with NodesToString, so an empty list arrives as "".
                SelectionChanged(this, NodesToString(arguments.SelectedNodes), NodesToString(arguments.DeselectedNodes));
            }
        }

        #endregion Selection Event Handling

        #region Task Event Handling

        /// <summary>
        /// Refreshes the task explorer after each step action so that it shows the step's new
        /// state.
        /// </summary>
        private void OnTaskStepActionCompleted(object Sender, RallaLia.Viewer.Extensibility.Tasks.TaskStepEventArgs args)
        {
            Invariant.ObjectNotNull(m_SidePanel, "m_SidePanel");
            m_SidePanel.TaskExplorer.Refresh();
        }

        /// <summary>
        /// Requires the task, step and failed part. The step's position in StepPlaylist is computed
        /// only when StepFailed has subscribers.
        /// </summary>
        private void OnStepFailed(object sender, RallaLia.PKM.Mobilizer.API.Tasks.TaskStepFailedEventArguments arguments)
        {
            Precondition.ArgumentNotNull(arguments, "arguments");
            Precondition.ArgumentNotNull(arguments.Task, "arguments.Task");
            Precondition.ArgumentNotNull(arguments.Step, "arguments.Step");
            Precondition.ArgumentNotNull(arguments.Part, "arguments.Part");

            if(StepFailed != null)
            {
                API.Tasks.TaskProperties task = arguments.Task;
                API.Tasks.StepProperties step = arguments.Step;

                // The step type is passed as its integer value, along with the failing part's ID
                // and the step's failure message.
                StepFailed(this, task.ID, task.StepPlaylist.IndexOf(step), (int)(step.Type), arguments.Part.ID, step.FailureMessage);
            }
        }

        private void OnTaskStepOperationSucceeded(object sender, RallaLia.Viewer.Extensibility.Tasks.TaskStepEventArgs args)
        {
            Precondition.ArgumentNotNull(args, "args");

            if(TaskStepOperationSucceeded != null)
            {
                // Passes the framework's task, step and message through unchanged.
                TaskStepOperationSucceeded(this, args.Task, args.Step, args.Message);
            }
        }

        private void OnTaskStepOperationUnsucceeded(object sender, RallaLia.Viewer.Extensibility.Tasks.TaskStepEventArgs args)
        {
            Precondition.ArgumentNotNull(args, "args");

            if(TaskStepOperationUnsucceeded != null)
            {
                // Passes the framework's task, step and message through unchanged.
                TaskStepOperationUnsucceeded(this, args.Task, args.Step, args.Message);
            }
        }

        private void OnTaskStepStarted(object sender, RallaLia.PKM.Mobilizer.API.Tasks.TaskStepStartedEventArguments args)
        {
            if (StepStarted != null)
            {
                string task = args.Task.ID;
                // The step is reported by its position in the task's StepPlaylist.
                int step = args.Task.StepPlaylist.IndexOf(args.Step);

                StepStarted(this, task, step);
            }
        }

        private void OnTaskStepBeforeStartActionStarted(object sender, RallaLia.PKM.Mobilizer.API.Tasks.TaskStepStartedEventArguments args)
        {
            Precondition.ArgumentNotNull(args, "args");

            if(StepBeforeStartActionStarted != null)
            {
                string task = args.Task.ID;
                // The step is reported by its position in the task's StepPlaylist, as in
                // OnTaskStepStarted.
                int step = args.Task.StepPlaylist.IndexOf(args.Step);

                StepBeforeStartActionStarted(this, task, step);
            }
        }

        /// <summary>
        /// Raises StepExecutionFailed with the framework's objects, then StepFailed in the API
        /// form. OnStepFailed also raises StepFailed, so subscribers can receive it from either
        /// source.
        /// </summary>
        private void OnTaskStepFailed(object sender, RallaLia.Viewer.Extensibility.Tasks.TaskStepEventArgs args)
        {
            Precondition.ArgumentNotNull(args, "args");

            if (StepExecutionFailed != null)
            {
                StepExecutionFailed(this, args.Task, args.Step, args.Message);
            }

            if(StepFailed != null)
            {
                // Here the index comes from GetIndexOf and the type from wrapping the step in
                // StepProperties. The part ID is passed as an empty string.
                StepFailed(this, args.Task.ID, args.Task.StepPlaylist.GetIndexOf(args.Step),
                       (int)new API.Tasks.StepProperties(args.Step).Type, string.Empty, args.Message);
            }
        }

        private void OnTaskStepProceededOnFailure(object sender, RallaLia.Viewer.Extensibility.Tasks.TaskStepEventArgs args)
        {
            if(StepProceededOnFailure != null)
            {
                // Passes the framework's task and step through unchanged.
                StepProceededOnFailure(this, args.Task, args.Step);
            }
        }

        private void OnStepSucceeded(object sender, RallaLia.PKM.Mobilizer.API.Tasks.TaskStepSucceededEventArguments arguments)
        {
            Precondition.ArgumentNotNull(arguments, "arguments");
            Precondition.ArgumentNotNull(arguments.Task, "arguments.Task");
            Precondition.ArgumentNotNull(arguments.Step, "arguments.Step");

            API.Tasks.TaskProperties task = arguments.Task;
            API.Tasks.StepProperties step = arguments.Step;

            // The index is computed once and shared by both success events.
            int stepIndex = task.StepPlaylist.IndexOf(step);

            if(StepSucceeded != null)
            {
                // Only StepSucceeded carries the step type and the success message.
                // StepAndSuccessMessageSucceeded gets just the task and the index.
                StepSucceeded(this, task.ID, stepIndex, (int)step.Type, step.SuccessMessage);
            }

            if(StepAndSuccessMessageSucceeded != null)
            {
                StepAndSuccessMessageSucceeded(this, task.ID, stepIndex);
            }
        }

        private void OnTaskSelected(object sender, RallaLia.PKM.Mobilizer.API.Tasks.TaskSelectedEventArguments arguments)
        {
            Precondition.ArgumentNotNull(arguments, "arguments");

            if (TaskSelected != null)
            {
                // Passes the new task ID first and the previous task ID second.
                TaskSelected(this, arguments.NewTaskID, arguments.PreviousTaskID);
            }
        }

        /// <summary>
        /// Sets up the UI for a running task: it enables the task groups, prepares the parts bin
        /// for the task and sizes it, updates the tools, disables the animation tree if an
        /// animation interrupted a task, and starts task scaling. It then raises both start events
        /// and finally disables the animation UI.
        /// </summary>
        private void OnTaskStarted(object sender, RallaLia.PKM.Mobilizer.API.Tasks.TaskStartedEventArguments arguments)
        {
            Precondition.ArgumentNotNull(arguments, "arguments");
            Precondition.ObjectNotNull(m_KnowledgeObjectContext, "Context");

            m_SidePanel.TaskExplorer.TaskExplorerBar.EnableGroups(true);

            // The parts bins must exist before SelectedTask is set on them.
            InitializePartsBins();

            m_PartsBins.SelectedTask = m_KnowledgeObjectContext.ActiveConfiguration.TaskDataManager.GetTask(arguments.TaskID);

            //Set the pin board width based on save or default
            int pinboardInitialWidth = m_KnowledgeObjectContext.ActiveConfiguration.TaskDataManager.GetTask(arguments.TaskID).InitialPartsBinWidth;
            //If no initial width is saved, set width to window width/4
            m_PartsBins.Width = pinboardInitialWidth == -1 ? m_WorkspaceContainer.Width / 4 : pinboardInitialWidth;

            Invariant.ObjectNotNull(m_ToolsController, "m_ToolsController");
            // The bin is shown only when the selected task uses it.
            m_ToolsController.PartBinVisible = m_PartsBins.SelectedTask.UsesPartsBin;
            m_ToolsController.UpdateAttachButtons(true);
            m_ToolsController.UpdatePartsExplosionButton(false);

            UpdateThoseInterestedInTaskInProgress(true);

            m_SidePanel.AnimationPlayer.DisableAnimationTree = m_IsCurrentAnimationInterruptingATask;

            // OnTaskStopped ends this scaling with StopTaskPlaybackScaling.
            m_ScaleState.StartTaskPlaybackScaling();

            if (TaskStarted != null)
            {
                TaskStarted(this, arguments.TaskID);
            }

            if(TaskStartedWithStepIndex != null)
            {
                // Same start as TaskStarted, with the starting step added.
                TaskStartedWithStepIndex(this, arguments.TaskID, arguments.StartStep);
            }

            EnableAnimationUserInterface(false);
        }

        /// <summary>
        /// Disables the task groups and re-enables the animation UI while the task is paused. The
        /// task counts as in progress only while the controller is Started or Paused.
        /// </summary>
        private void OnTaskPaused(object sender, RallaLia.PKM.Mobilizer.API.Tasks.TaskStateChangedEventArguments arguments)
        {
            Precondition.ArgumentNotNull(arguments, "arguments");

            m_SidePanel.TaskExplorer.TaskExplorerBar.EnableGroups(false);

            Invariant.ObjectNotNull(m_ToolsController, "m_ToolsController");
            m_ToolsController.UpdateAttachButtons(true);
            m_ToolsController.UpdatePartsExplosionButton(false);

            UpdateThoseInterestedInTaskInProgress((m_TaskController.State==API.Tasks.TaskControllerState.Started) || (m_TaskController.State == API.Tasks.TaskControllerState.Paused));

            // The animation tree stays disabled while a linked-animation chain runs or while the
            // task is paused for a linked animation.
            m_SidePanel.AnimationPlayer.DisableAnimationTree = m_IsCurrentAnimationInLinkedAnimationChain || m_IsPausingTaskDueToLinkedAnimationPlaying;

            if (TaskPaused != null)
            {
                TaskPaused(this, arguments.TaskID);
            }

            EnableAnimationUserInterface(true);
        }

        /// <summary>
        /// Clears both animation flags before anything else. Because of that, the
        /// DisableAnimationTree assignment below always sets false.
        /// </summary>
        private void OnTaskResumed(object sender, RallaLia.PKM.Mobilizer.API.Tasks.TaskStateChangedEventArguments arguments)
        {
            Precondition.ArgumentNotNull(arguments, "arguments");

            m_IsCurrentAnimationInterruptingATask = false;
            m_IsCurrentAnimationInLinkedAnimationChain = false;

            m_SidePanel.TaskExplorer.TaskExplorerBar.EnableGroups(true);

            Invariant.ObjectNotNull(m_ToolsController, "m_ToolsController");
            m_ToolsController.UpdateAttachButtons(true);
            m_ToolsController.UpdatePartsExplosionButton(false);
            UpdateThoseInterestedInTaskInProgress(true);

            m_SidePanel.AnimationPlayer.DisableAnimationTree = m_IsCurrentAnimationInLinkedAnimationChain;

            if (TaskResumed != null)
            {
                TaskResumed(this, arguments.TaskID);
            }

            // Resuming disables the animation UI again, as in OnTaskStarted.
            EnableAnimationUserInterface(false);
        }

        /// <summary>
        /// Restores the UI after a task stops. It requires the parts bins, ends task scaling, hides
        /// the bin, re-enables parts explosion and all controls, and raises TaskStopped with the
        /// stopped task's ID.
        /// </summary>
        private void OnTaskStopped(object sender, RallaLia.PKM.Mobilizer.API.Tasks.TaskStoppedEventArguments arguments)
        {
            Precondition.ArgumentNotNull(arguments, "arguments");
            Precondition.ObjectNotNull(m_PartsBins, "m_PartsBinContainer");

            m_ScaleState.StopTaskPlaybackScaling();

            m_SidePanel.TaskExplorer.TaskExplorerBar.EnableGroups(true);

            Invariant.ObjectNotNull(m_ToolsController, "m_ToolsController");

            m_ToolsController.PartBinVisible = false;

            m_ToolsController.UpdateAttachButtons(true);
            m_ToolsController.UpdatePartsExplosionButton(true);

            // A running linked-animation chain keeps the task counted as in progress even after
            // the stop.
            UpdateThoseInterestedInTaskInProgress(m_TaskController.State == API.Tasks.TaskControllerState.Started || m_TaskController.State == API.Tasks.TaskControllerState.Paused || m_IsCurrentAnimationInLinkedAnimationChain);

            m_SidePanel.AnimationPlayer.DisableAnimationTree = m_IsCurrentAnimationInLinkedAnimationChain;

            if (TaskStopped != null)
            {
                TaskStopped(this, arguments.StoppedTaskID);
            }

            // All controls are re-enabled before the animation UI is turned back on.
            m_ToolsController.EnableAllControls(true);
            EnableAnimationUserInterface(true);
        }

        private void OnTaskCompleted(object sender, RallaLia.PKM.Mobilizer.API.Tasks.TaskStateChangedEventArguments arguments)
        {
            Precondition.ArgumentNotNull(arguments, "arguments");

            // Properties are fetched by ID from the task controller and must exist.
            API.Tasks.TaskProperties properties = m_TaskController.GetTaskProperties(arguments.TaskID);
            Invariant.ObjectNotNull(properties, "properties");
            
            OnTaskSucceeded(properties);

            // The success message is shown only when it is non-empty and the controller's
            // ShowTaskSuccessMessage flag allows it.
            if (properties.SuccessMessage != string.Empty && properties.SuccessMessage.Length > 0 && m_TaskController.ShowTaskSuccessMessage)// if its a canned message, dont override the display that was set in the script
            {
                DisplayViewerMessage(properties.SuccessMessage);
            }

            // The completed task is stopped with Stop(true) after TaskSucceeded has been raised
            // and any message shown.
            m_TaskManager.Stop(true);

            EnableAnimationUserInterface(true);
        }

        private void OnTaskCompletedInternal(object sender, RallaLia.PKM.Mobilizer.API.Tasks.TaskCompletedEventArguments args)
        {
            if (TaskCompleted != null)
            {
                // The API completion arguments are passed on unchanged.
                TaskCompleted(this, args);
            }
        }

        private void OnTaskSucceeded(API.Tasks.TaskProperties task)
        {
            if(TaskSucceeded != null)
            {
                // Reports the task ID together with its success message.
                TaskSucceeded(this, task.ID, task.SuccessMessage);
            }
        }

        private void OnDisplayUpdated(object sender, EventArgs arguments)
        {
            if(DisplayUpdated != null)
            {
                // The event carries no data beyond the sender.
                DisplayUpdated(this);
            }
        }

        private void OnBeforeFirstPartBinAccess(object sender, EventArgs arguments)
        {
            // Creates the parts bins on first access. OnTaskStarted also calls
            // InitializePartsBins.
            InitializePartsBins();
        }

        #endregion Task Event Handling

        #region EventHub Invocation

        /// <summary>
        /// Publishes LockDisplay with null arguments on the hub found under EventHubKey. When there
        /// is no context, nothing is sent. FireUnlockDisplay sends the matching unlock.
        /// </summary>
        private void FireLockDisplay()
        {
            if (m_KnowledgeObjectContext != null)
            {
                // Get the event
                EventHub hub = EventHubController.Instance[EventHubKey];

                Invariant.ObjectNotNull(hub, "hub");

                hub.Events[typeof(LockDisplay)].Invoke(this, null);
            }
        }

        private void FireUnlockDisplay()
        {
            // Sends nothing when there is no context, as in FireLockDisplay.
            if (m_KnowledgeObjectContext != null)
            {
                // Get the event
                EventHub hub = EventHubController.Instance[EventHubKey];

                Invariant.ObjectNotNull(hub, "hub");

                hub.Events[typeof(UnlockDisplay)].Invoke(this, null );
            }
        }

        private void FireInvalidateRegion()
        {
            if (m_KnowledgeObjectContext != null)
            {
                // Get the event
                EventHub hub = EventHubController.Instance[EventHubKey];

                Invariant.ObjectNotNull(hub, "hub");

                // Requests a repaint of the whole active viewport by sending its Size. The event
                // type is the same InvalidateRegion that OnInvalidateRegion turns into a control
                // repaint.
                hub.Events[typeof(InvalidateRegion)].Invoke(this, new InvalidateRegion.Arguments(m_KnowledgeObjectContext.ActiveViewport.Size));
            }
        }

        /// <summary>
        /// Unlike the other Fire methods, this one does not check for a context. It fails its
        /// invariant if no hub is registered under EventHubKey.
        /// </summary>
        private void FireClearGraphicIndicators()
        {
            // Get the event
            EventHub hub = EventHubController.Instance[EventHubKey];

            Invariant.ObjectNotNull(hub, "hub");

            // The clearing request consists of Values built from null.
            ChangeGraphicIndicator.Arguments.Values values = new ChangeGraphicIndicator.Arguments.Values(null);
            ChangeGraphicIndicator.Arguments args = new ChangeGraphicIndicator.Arguments(values);
            hub.Events[typeof(ChangeGraphicIndicator)].Invoke(this, args);
        }

        #endregion EventHub Invocation
    }
    #endregion IMobilizer Members
}
