/*
 * Provides a Windows Forms panel of buttons and a drop-down menu that rotate, zoom and switch to
 * preset views the active camera of a KnowledgeObjectContext. SetContext binds the control to a
 * context and that context's event hub, whose ToggleAllControls event then drives Enabled.
 * Pressing a camera button stores the button's tag in m_PressedButton, records an undo "before"
 * state and runs DoPressedButtonAction. m_HoldTimer repeats that action while the button stays
 * down, and releasing it records the undo "after" state, so a whole hold becomes one undo step.
 * Rotations and preset views lock the display around the camera change through hub events, while
 * zoom goes out as ChangeZoom and InvalidateRegion events.
 */
namespace RallaLia.PKM.Framework.UserInterface
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Drawing;
    using RallaLia.PKM.Diagnostics;
    using RallaLia.PKM.Events;
    using RallaLia.PKM.Framework.Events;
    using RallaLia.PKM.Framework.ObjectManagement;
    using RallaLia.PKM.Framework.Exceptions;
    using RallaLia.PKM.Framework.ObjectManagement.CameraManagement;
	using RallaLia.PKM.Framework.Resources.Strings;
    using RallaLia.Extensibility.N3D;
    using RallaLia.Extensibility.KnowledgeObject;
    using RallaLia.Extensibility.KnowledgeObject.Camera;
    using RallaLia.PKM.Framework.UndoRedo;
    using RallaLia.Extensibility;

    /// <summary>
    /// This class is a custom Windows Forms control that enables the user
    /// to manipulate the camera in several ways: rotate, zoom, activation of camera preset views.
    /// </summary>
    public class CameraRotationControl : System.Windows.Forms.UserControl
    {
        private static readonly int PressDelay = 500;      // Holding a button down won't respond until this amount of milliseconds is exceeded.
        private static readonly int PressRepeatSpeed = 100; // Holding a button down to repeat will respond at this interval.
        /// <summary>
        /// Format for the drop-down button caption; with the default step of 5 it yields "5°".
        /// </summary>
        private static readonly string DegreeFormatString = "{0}°";
        /// <summary>
        /// Unit axis directions, built once through the shared factory; DoPressedButtonAction
        /// passes them to RotateCamera, which maps them into the camera's own orientation before
        /// rotating.
        /// </summary>
        private static readonly IPoint3D XAxisPositive = KnowledgeObjectContext.N3DFactory.PrimitivesFactory.CreatePoint3D(1.0d, 0.0d, 0.0d);
        private static readonly IPoint3D XAxisNegative = KnowledgeObjectContext.N3DFactory.PrimitivesFactory.CreatePoint3D(-1.0d, 0.0d, 0.0d);
        private static readonly IPoint3D YAxisPositive = KnowledgeObjectContext.N3DFactory.PrimitivesFactory.CreatePoint3D(0.0d, 1.0d, 0.0d);
        private static readonly IPoint3D YAxisNegative = KnowledgeObjectContext.N3DFactory.PrimitivesFactory.CreatePoint3D(0.0d, -1.0d, 0.0d);
        private static readonly IPoint3D ZAxisPositive = KnowledgeObjectContext.N3DFactory.PrimitivesFactory.CreatePoint3D(0.0d, 0.0d, 1.0d);
        private static readonly IPoint3D ZAxisNegative = KnowledgeObjectContext.N3DFactory.PrimitivesFactory.CreatePoint3D(0.0d, 0.0d, -1.0d);
        /// <summary>
        /// Zoom-in passes this factor and zoom-out passes its reciprocal (1 / 1.12 ≈ 0.893), so one
        /// step in followed by one step out returns to the same zoom.
        /// </summary>
        private static readonly double DefaultZoomScale = 1.12;

        #region Private Variables
        //
        private KnowledgeObjectContext m_Context; // !!! not implementing IExceptionSafeObject because _cann't_ be recovered.
        /// <summary>
        /// Step in degrees for every rotation button press or timer repeat; the menu items set it,
        /// and the drop-down caption and menu check marks are derived from it.
        /// </summary>
        private int m_IncrementalRotationDegree = 5; // 5 degree is the default.
        /// <summary>
        /// Set from the pressed button's tag on mouse down and reset to None on mouse up; a value
        /// other than None is what tells ButtonMouseUp that an undo "after" state is still owed.
        /// </summary>
        private PressedButtonEnum m_PressedButton = PressedButtonEnum.None;
        /// <summary>
        /// Hub of the current context, set only when the context has a render canvas; it stays null
        /// otherwise, and the zoom and undo helpers send their events through it.
        /// </summary>
        private EventHub m_EventHub;
        #endregion








        /// <summary>
        /// Enumerates possible changes to the camera with user interaction through the control.
        /// </summary>
        private enum PressedButtonEnum
        {
            /// <summary>
            /// Meaning no camera button is held; DoPressedButtonAction does nothing for it and
            /// returns true.
            /// </summary>
            None,
            Left,
            Right,
            Up,
            Down,
            ZoomIn,
            ZoomOut,
            RotateCW,
            RotateCCW,
        };







        #region Setup
        /// <summary>
        /// Initializes a new instance with default values
        /// </summary>
        public CameraRotationControl()
        {
            // The designer-built child controls must exist before the caption and tags are written
            // to them in the next two calls.
            InitializeComponent();
            SetDropDownButtonText();
            SetCameraButtonTags();
        }

        /// <summary>
        /// Sets the associated context and adds necessary event handlers
        /// </summary>
        /// <param name="context">The context whose camera is to be manipulated</param>
        public void SetContext(KnowledgeObjectContext context)
        {
            // Remove handlers from the old context, if still registered.
            if (m_EventHub != null)
            {
                // The handler is removed before the hub reference is dropped, so a control moved
                // from one context to another listens on only one hub.
                m_EventHub.UnRegisterAsListenerForEvent(typeof(ToggleAllControls), new ToggleAllControls.Delegate(OnToggleAllControls));
                m_EventHub = null;
            }

            // The new context must be stored before the hub lookup below, which reads its
            // EventHubKey.
            m_Context = context;
            // Set after m_Context.
            if (m_Context != null && m_Context.RenderCanvas != null)
            {
                // The canvas has to be a Windows Forms Control; the invariant check stops here if
                // the cast gives null.
                Control control = m_Context.RenderCanvas as Control;
                Invariant.ObjectNotNull(control, "canvas");
                // The hub is looked up per context by its key, so each context has its own hub.
                m_EventHub = EventHubController.Instance[m_Context.EventHubKey];
                m_EventHub.RegisterAsListenerForEvent(typeof(ToggleAllControls), new ToggleAllControls.Delegate(OnToggleAllControls));

            }

            // Determine Enabled state again.
            Enabled = (m_Context == null) ? false : true;
        }

        /// <summary>
        /// Sets the text of the drop down button based on the current value of <see cref="m_IncrementalRotationDegree"/>.
        /// </summary>
        private void SetDropDownButtonText()
        {
            m_DropDownButton.Text = String.Format(DegreeFormatString, m_IncrementalRotationDegree);
        }

        /// <summary>
        /// Sets the tags for each camera manipulation button; the tag is an enum value called a <see cref="PressedButtonEnum"/>
        /// </summary>
        private void SetCameraButtonTags()
        {
            m_CameraZoomInButton.Tag = PressedButtonEnum.ZoomIn;
            m_CameraZoomOutButton.Tag = PressedButtonEnum.ZoomOut;
            m_RotateLeftButton.Tag = PressedButtonEnum.Left;
            m_RotateRightButton.Tag = PressedButtonEnum.Right;
            m_RotateUpButton.Tag = PressedButtonEnum.Up;
            m_RotateDownButton.Tag = PressedButtonEnum.Down;
            m_RotateClockwiseButton.Tag = PressedButtonEnum.RotateCW;
            m_RotateCounterClockwiseButton.Tag = PressedButtonEnum.RotateCCW;
        }
        #endregion Setup













        #region Toggle All Controls Event Handler
        /// <summary>
        /// Sets the enabled status of the control based on the enabled status of all the tools
        /// </summary>
        /// <param name="sender">Not used</param>
        /// <param name="arguments">Contains a value object that indicates that tools should be enabled or disabled</param>
        private void OnToggleAllControls(object sender, ToggleAllControls.Arguments arguments)
        {
            // Lets a hub-wide toggle enable or disable the whole panel, along with every child
            // button.
            Enabled = arguments.ValueObject.AllControlsEnabled;
        }
        #endregion Toggle All Controls Event Handler









        #region Camera View Direction change
        /// <summary>
        /// Does a zoom change on the current active camera
        /// </summary>
        /// <param name="zoomScale">The desired amount of zoom</param>
        /// <returns>True if zoom change was successful, false if zoom failed due to zoom limit reached</returns>
        private bool ChangeCameraZoom(double zoomScale)
        {
            // Without a context there is no camera to zoom, so the method reports failure and the
            // hold timer is not started or restarted.
            if (m_Context != null)
            {
                // The viewport's active camera is cast to the concrete Camera type for the limit
                // members used in the catch below.
                Camera camera = m_Context.ActiveViewport.ActiveCamera as Camera;

                // Zooms about the viewport centre, computed with integer division: an 800 by 600
                // viewport gives (400, 300), and a width of 801 still gives 400.
                Point currentZoomCenter = new Point(
                        m_Context.RenderCanvas.ActiveViewport.Size.Width / 2, // x
                        m_Context.RenderCanvas.ActiveViewport.Size.Height / 2);// y

                // The zoom handlers signal a limit by throwing; each catch stops any hold repeat,
                // tells the user, pins the zoom to the limit and returns false.
                try
                {
                    // Change current camera zoom
                    m_EventHub.Events[typeof(Events.ChangeZoom)].Invoke(this, new Events.ChangeZoom.Arguments(new Events.ChangeZoom.Arguments.Values(camera, zoomScale, true, currentZoomCenter, m_Context)));
                    // Notify canvas redraw
                    m_EventHub.Events[typeof(Events.InvalidateRegion)].Invoke(this, new Events.InvalidateRegion.Arguments(m_Context.ActiveViewport.Size));
                }
                catch (ZoomLevelExceededException)
                {
                    // Stops the hold timer before the modal message box, so no timer repeat runs
                    // while the box is shown.
                    StopZoomChange();
                    DisplayMessage(StringsResources.CameraRotationControlMaxZoomReached);
                    // Clamps to the smaller of the camera's maximum and the context's maximum
                    // scaling, e.g. a maximum of 50 with a scaling limit of 40 leaves the zoom at
                    // 40.
                    camera.Zoom = System.Math.Min(camera.MaximumZoom, camera.GetMaxScaling(m_Context));
                    return false;
                }
                catch (ZoomLevelLowerLimitExceededException)
                {
                    StopZoomChange();
                    DisplayMessage(StringsResources.CameraRotationControlMinZoomReached);
                    // At the lower limit the zoom is set exactly to the camera's minimum.
                    m_Context.ActiveViewport.ActiveCamera.Zoom = m_Context.ActiveViewport.ActiveCamera.MinimumZoom;
                    return false;
                }

                // Reaching this point means both events were raised without a limit exception,
                // which lets the hold timer keep repeating.
                return true;
            }
            return false;
        }

        /// <summary>
        /// Rotates the active camera
        /// </summary>
        /// <param name="rotateAxis">direction vector defining one of the X, Y or Z axes</param>
        private void RotateCamera(IPoint3D rotateAxis)
        {
            // The context and its viewport must be set; a call before SetContext stops at these
            // checks.
            Precondition.ArgumentNotNull(rotateAxis, "rotateAxis");
            Precondition.ObjectNotNull(m_Context, "m_Context");
            Precondition.ObjectNotNull(m_Context.ActiveViewport, "ActiveViewport");

            // The hub is looked up again here rather than read from m_EventHub, and a missing hub
            // only skips the display lock and unlock.
            EventHub eventHub = EventHubController.Instance[m_Context.EventHubKey];

            // The finally block unlocks the display even if building or assigning the
            // transformation throws, so a failed rotation does not leave the display locked.
            try
            {
                if (eventHub != null)
                {
                    eventHub.Events[typeof(LockDisplay)].Invoke(this, null);
                }

                // The whole rotation works on this Camera instance and ends by assigning its
                // Transformation.
                Camera camera = m_Context.ActiveViewport.ActiveCamera as Camera;

                /////////////////////
                // transform camera transformation to be relative to the target, apply rotation, and the transform back along with target coordinates
                /////////////////////

                // transform into synthetic target-origin coordinate system
                IMatrix4x4 cameraTransform = KnowledgeObjectContext.N3DFactory.PrimitivesFactory.CreateMatrix4x4();
                // Starts from a new matrix composed with the camera's transformation.
                cameraTransform.AddTransform(camera.Transformation);
                // Subtracting the matrix's own translation leaves only its rotational part, so the
                // next line maps the axis as a direction: with a camera translation of (0, 0, 10),
                // the direction (1, 0, 0) would otherwise come out as (1, 0, 10).
                cameraTransform.AddTranslation(cameraTransform.Translation.Negate());

                // Expresses the chosen screen axis in the camera's current orientation, so "up" or
                // "left" always refers to the view the user is seeing.
                IPoint3D rotateAxisRelativeToSyntheticOrigin = cameraTransform.MultiplyPoint(rotateAxis);

                // apply rotation from this temporary transformation
                IMatrix4x4 postRotationCameraTransform = KnowledgeObjectContext.N3DFactory.PrimitivesFactory.CreateMatrix4x4();
                // A second matrix is built from the unaltered camera transformation for the actual
                // rotation.
                postRotationCameraTransform.AddTransform(camera.Transformation);
                // Moving by the negated target places the target at the origin, so the rotation
                // that follows turns the camera around the target rather than around the world
                // origin.
                postRotationCameraTransform.AddTranslation(KnowledgeObjectContext.N3DFactory.PrimitivesFactory.CreatePoint3D(-camera.Target.X, -camera.Target.Y, -camera.Target.Z));
                // Rotates by the current step in degrees, e.g. 5 unless a menu item chose another
                // value.
                postRotationCameraTransform.AddRotation(rotateAxisRelativeToSyntheticOrigin, (double)m_IncrementalRotationDegree);

                // transform back into proper target-relative translation
                postRotationCameraTransform.AddTranslation(camera.Target);

                // Assigning the new matrix is the only change made to the camera.
                camera.Transformation = postRotationCameraTransform;
            }
            finally
            {
                if (eventHub != null)
                {
                    // Paired with the LockDisplay raised at the start of the try block.
                    eventHub.Events[typeof(UnlockDisplay)].Invoke(this, null);
                }
            }
        }

        /// <summary>
        /// Button hold active is registered here; it works similar to Windows pressing
        /// on scroll bar buttons.
        /// </summary>
        /// <param name="sender">The hold timer instance that's raising this event</param>
        /// <param name="args">Not used</param>
        private void OnHoldTimerTick(object sender, System.EventArgs args)
        {
            // Stopping first means no further tick can run while the action runs, including while
            // a limit message box is open; the timer only resumes if the action succeeds.
            m_HoldTimer.Stop(); // Now start checking for continued hold down behavior
            // If "hold" condition is applicable, keep repeating the button pressed action
            if (DoPressedButtonAction())
            {
                // After the first tick at PressDelay the interval drops to PressRepeatSpeed, so
                // holding a 5° button for about one second gives the press at 0 ms, a repeat at
                // 500 ms and repeats near 600 to 1000 ms, roughly 35° in all.
                if (m_HoldTimer.Interval != PressRepeatSpeed)
                {
                    m_HoldTimer.Interval = PressRepeatSpeed;
                }
                // Not reached when a zoom hits its limit, which ends the repeat for that hold.
                m_HoldTimer.Start();
            }
        }

        /// <summary>
        /// Changes the preset rotation degree to 1
        /// </summary>
        /// <param name="sender">Not used</param>
        /// <param name="e">Not used</param>
        private void OnRotate1MenuItemClick(object sender, System.EventArgs e)
        {
            // Each menu handler sets the step and refreshes the caption; the check marks are
            // recomputed only when the menu next opens.
            m_IncrementalRotationDegree = 1;
            SetDropDownButtonText();
        }

        /// <summary>
        /// Changes the preset rotation degree to 2
        /// </summary>
        /// <param name="sender">Not used</param>
        /// <param name="e">Not used</param>
        private void OnRotate2MenuitemClick(object sender, System.EventArgs e)
        {
            m_IncrementalRotationDegree = 2;
            SetDropDownButtonText();
        }

        /// <summary>
        /// Changes the preset rotation degree to 5
        /// </summary>
        /// <param name="sender">Not used</param>
        /// <param name="e">Not used</param>
        private void OnRotate5MenuitemClick(object sender, System.EventArgs e)
        {
            m_IncrementalRotationDegree = 5;
            SetDropDownButtonText();
        }

        /// <summary>
        /// Changes the preset rotation degree to 10
        /// </summary>
        /// <param name="sender">Not used</param>
        /// <param name="e">Not used</param>
        private void OnRotate10MenuitemClick(object sender, System.EventArgs e)
        {
            m_IncrementalRotationDegree = 10;
            SetDropDownButtonText();
        }

        /// <summary>
        /// Changes the preset rotation degree to 30
        /// </summary>
        /// <param name="sender">Not used</param>
        /// <param name="e">Not used</param>
        private void OnRotate30MenuitemClick(object sender, System.EventArgs e)
        {
            m_IncrementalRotationDegree = 30;
            SetDropDownButtonText();
        }

        /// <summary>
        /// Changes the preset rotation degree to 45
        /// </summary>
        /// <param name="sender">Not used</param>
        /// <param name="e">Not used</param>
        private void OnRotate45MenuitemClick(object sender, System.EventArgs e)
        {
            m_IncrementalRotationDegree = 45;
            SetDropDownButtonText();
        }

        /// <summary>
        /// Changes the preset rotation degree to 90
        /// </summary>
        /// <param name="sender">Not used</param>
        /// <param name="e">Not used</param>
        private void OnRotate90MenuitemClick(object sender, System.EventArgs e)
        {
            m_IncrementalRotationDegree = 90;
            SetDropDownButtonText();
        }

        /// <summary>
        /// Test which item is checked when opening the drop down context menu so that we can show the proper checked item
        /// </summary>
        /// <param name="sender">Not used</param>
        /// <param name="e">Not used</param>
        private void OnDropDownContextMenuOpened(object sender, System.EventArgs e)
        {
            // All rotation items are cleared first, so exactly one item is checked when the step
            // matches a menu value and none otherwise.
            m_Rotate10MenuItem.Checked = m_Rotate1MenuItem.Checked = m_Rotate2MenuItem.Checked
                = m_Rotate30MenuItem.Checked = m_Rotate45MenuItem.Checked = m_Rotate5MenuItem.Checked
                = m_Rotate90MenuItem.Checked = false;

            // Steps that match no case, such as 3 or 4, fall through with nothing checked.
            switch (m_IncrementalRotationDegree)
            {
                case 1:
                    m_Rotate1MenuItem.Checked = true;
                    break;
                case 2:
                    m_Rotate2MenuItem.Checked = true;
                    break;
                case 3:
                case 4: // no check required
                    break;
                case 5:
                    m_Rotate5MenuItem.Checked = true;
                    break;
                case 10:
                    m_Rotate10MenuItem.Checked = true;
                    break;
                case 30:
                    m_Rotate30MenuItem.Checked = true;
                    break;
                case 45:
                    m_Rotate45MenuItem.Checked = true;
                    break;
                case 90:
                    m_Rotate90MenuItem.Checked = true;
                    break;
            }
        }

        /// <summary>
        ///  Activates a camera preset view.
        /// </summary>
        /// <param name="view">The preset view enum type</param>
        private void SetCameraView(PresetViews view)
        {
            // The context is read through IEventAware to obtain the hub key; with no hub found the
            // preset is not applied and no undo is recorded.
            EventHub eventHub = EventHubController.Instance[(((IEventAware)m_Context).EventHubKey)];

            if (eventHub != null)
            {
                // The display stays locked from the undo "before" snapshot through the undo
                // "after" snapshot, and the finally block releases it even on failure.
                eventHub.Events[typeof(LockDisplay)].Invoke(this, null);
                try
                {
                    // The undo pair brackets the preset change so it can be undone as a single
                    // camera manipulation.
                    SaveCameraUndoBefore();
                    // The zoom is read before the preset is activated and written back afterwards,
                    // so a preset changes the view direction but keeps the user's current zoom.
                    double zoom = m_Context.ActiveViewport.ActiveCamera.Zoom;
                    m_Context.ActiveViewport.ActiveCamera.ActivatePresetView(view);
                    m_Context.ActiveViewport.ActiveCamera.Zoom = zoom;
                    SaveCameraUndoAfter();
                }
                finally
                {
                    eventHub.Events[typeof(UnlockDisplay)].Invoke(this, null);
                }
            }
        }

        /// <summary>
        /// Activates the front camera preset view
        /// </summary>
        /// <param name="sender">Not used</param>
        /// <param name="e">Not used</param>
        private void OnCameraViewFrontMenuItemClick(object sender, System.EventArgs e)
        {
            // Each preset handler forwards one PresetViews value to SetCameraView.
            SetCameraView(PresetViews.Front);
        }

        /// <summary>
        /// Activates the back camera preset view
        /// </summary>
        /// <param name="sender">Not used</param>
        /// <param name="e">Not used</param>
        private void OnCameraViewBackMenuItemClick(object sender, System.EventArgs e)
        {
            SetCameraView(PresetViews.Back);
        }

        /// <summary>
        /// Activates the left camera preset view
        /// </summary>
        /// <param name="sender">Not used</param>
        /// <param name="e">Not used</param>
        private void OnCameraViewLeftMenuItemClick(object sender, System.EventArgs e)
        {
            SetCameraView(PresetViews.Left);
        }

        /// <summary>
        /// Activates the right camera preset view
        /// </summary>
        /// <param name="sender">Not used</param>
        /// <param name="e">Not used</param>
        private void OnCameraViewRightMenuItemClick(object sender, System.EventArgs e)
        {
            SetCameraView(PresetViews.Right);
        }

        /// <summary>
        /// Activates the top camera preset view
        /// </summary>
        /// <param name="sender">Not used</param>
        /// <param name="e">Not used</param>
        private void OnCameraViewTopMenuItemClick(object sender, System.EventArgs e)
        {
            SetCameraView(PresetViews.Top);
        }

        /// <summary>
        /// Activates the bottom camera preset view
        /// </summary>
        /// <param name="sender">Not used</param>
        /// <param name="e">Not used</param>
        private void OnCameraViewBottomMenuItemClick(object sender, System.EventArgs e)
        {
            SetCameraView(PresetViews.Bottom);
        }
        #endregion Camera View Direction change

        #region helper methods
        /// <summary>
        /// Stops the zoom change by killing timer, and commits any zoom limit indication changes.
        /// </summary>
        private void StopZoomChange()
        {
            // Need to update the camera thumbnail, it's zoom limit wouldn't get updated earlier.
			// Fire a refresh user interface event to refresh all UI elements
			m_EventHub.Events[typeof(RefreshUserInterface)].Invoke(this,
				new RefreshUserInterface.Arguments(new RefreshUserInterface.Arguments.Values()));

            // Kill rotation-hold process if necessary
            m_HoldTimer.Stop();
        }

        /// <summary>
        /// Shows a modal information box with the control's resource title and an OK button.
        /// </summary>
        private void DisplayMessage(string message)
        {
            MessageBox.Show(message,
				StringsResources.CameraRotationControlTitle,
                MessageBoxButtons.OK,
                MessageBoxIcon.Information);
        }

        /// <summary>
        /// saves camera undo command before camera manipulation
        /// </summary>
        private void SaveCameraUndoBefore()
        {
            // Needs a hub from SetContext and a context; the "before" state carries the camera
            // transformation as it was before the change.
            Invariant.ObjectNotNull(m_EventHub, "m_EventHub");
            Invariant.ObjectNotNull(m_Context, "m_Context");

            // The "before" snapshot is sent through the hub with the camera-manipulation undo
            // type; SetUndoAfterAction later closes the same undo step.
            m_EventHub.Events[typeof(SetUndoBeforeAction)].Invoke
            (
                this,
                new SetUndoBeforeAction.Arguments
                (
                    new SetUndoBeforeAction.Arguments.Values(
                        UndoRedoType.ManipulateCameraAction,
                        new UndoableActionArgs(m_Context, m_Context.ActiveViewport.ActiveCamera.Transformation)
                    )
                )
            );
        }

        /// <summary>
        /// saves camera undo command after camera manipulation
        /// </summary>
        private void SaveCameraUndoAfter()
        {
            // The "after" state also carries UserManipulation as the context state; it pairs with
            // the latest SaveCameraUndoBefore call.
            Invariant.ObjectNotNull(m_EventHub, "m_EventHub");
            Invariant.ObjectNotNull(m_Context, "m_Context");

            m_EventHub.Events[typeof(SetUndoAfterAction)].Invoke
            (
                this,
                new SetUndoAfterAction.Arguments
                (
                    new SetUndoAfterAction.Arguments.Values(
                        UndoRedoType.ManipulateCameraAction,
                        new UndoableActionArgs(m_Context, m_Context.ActiveViewport.ActiveCamera.Transformation, KnowledgeObjectContextState.UserManipulation)
                    )
                )
            );
        }

        #endregion helper methods

        #region Control Button Handling

        /// <summary>
        /// Drop down the secondary rotation degree menu
        /// </summary>
        /// <param name="sender">Not used</param>
        /// <param name="e">Not used</param>
        private void OnDropDownButtonClick(object sender, EventArgs e)
        {
            // The sender is the drop-down button, a child of this control, so its Right and Top
            // are already in this control's coordinates and the menu opens at the button's
            // top-right corner.
            m_DropdownContextMenu.Show(this, new Point(((Control)sender).Right, ((Control)sender).Top));
        }

        /// <summary>
        /// Start the camera manipulation by this user interface element
        /// </summary>
        /// <param name="sender">Not used</param>
        /// <param name="unused">A struct with information about the mouse event</param>
        private void Button_MouseDown(object sender, MouseEventArgs unused)
        {
            // Determine which button caused this event, we stored an enum value
            // in the tag of the control.
            try
            {
                // The tags come from SetCameraButtonTags; an untagged control or a non-Button
                // sender makes this cast throw, and that becomes a NotImplementedException naming
                // the control.
                m_PressedButton = (PressedButtonEnum)((Button)sender).Tag;
            }
            catch (Exception)
            {
                throw new NotImplementedException("CameraRotationControl button handler not implemented: '" + ((Control)sender).Name + "'.");
            }

            // The undo "before" state is recorded once per press, before the first action, so all
            // repeats of one hold undo together.
            SaveCameraUndoBefore();

            // The timer starts only if the first action succeeded; a zoom already at its limit
            // shows the message once and does not repeat.
            if (DoPressedButtonAction())
            {
                    // Start timer, so that dialog can track holding this button down
                    // to repeatedly respond.
                    m_HoldTimer.Interval = PressDelay;
                    // The first repeat waits PressDelay, 500 ms; OnHoldTimerTick then shortens the
                    // interval.
                    m_HoldTimer.Start();
            }
        }

        /// <summary>
        /// Stops the repeated camera manipulation and saves the camera undo state
        /// </summary>
        /// <param name="sender">Not used</param>
        /// <param name="unused">A struct with information about the mouse event</param>
        private void ButtonMouseUp(object sender, MouseEventArgs unused)
        {
            // Stop timer to end the repeat action
            m_HoldTimer.Stop();

            // The check means a mouse up without a matching mouse down records no undo "after"
            // state.
            if (m_PressedButton != PressedButtonEnum.None)
            {
                // Reset the pressed button indicator
                m_PressedButton = PressedButtonEnum.None;
                // Closes the undo step opened by SaveCameraUndoBefore in Button_MouseDown.
                SaveCameraUndoAfter();
            }
        }

        /// <summary>
        /// Runs one step of the held button's action and returns false only when a zoom step fails,
        /// which tells both callers to stop repeating.
        /// </summary>
        private bool DoPressedButtonAction()
        {
            Boolean ret = true;

            switch (m_PressedButton)
            {
                case PressedButtonEnum.Up:
                    // Up and Down turn about the X axis in opposite directions, Left and Right
                    // about Y, and the two roll buttons about Z.
                    RotateCamera(XAxisNegative);
                    break;
                case PressedButtonEnum.Down:
                    RotateCamera(XAxisPositive);
                    break;
                case PressedButtonEnum.Left:
                    RotateCamera(YAxisNegative);
                    break;
                case PressedButtonEnum.Right:
                    RotateCamera(YAxisPositive);
                    break;
                case PressedButtonEnum.ZoomIn:
                    // The zoom result is passed on, while the rotation cases keep the initial
                    // true.
                    ret = ChangeCameraZoom(DefaultZoomScale);
                    break;
                case PressedButtonEnum.ZoomOut:
                    ret = ChangeCameraZoom(1.0 / DefaultZoomScale);
                    break;
				case PressedButtonEnum.RotateCW:
					RotateCamera(ZAxisPositive);
					break;
				case PressedButtonEnum.RotateCCW:
					RotateCamera(ZAxisNegative);
					break;
                case PressedButtonEnum.None:
                    break;
                default:
                    // Only values outside the declared enum members reach this branch.
                    throw new NotImplementedException("Unexpected enum type for camera rotation control '" + m_PressedButton.ToString() + "'.");
            }
            return ret;
        }

        #endregion Control Button Handling

        /// <summary>
        /// Disposes the designer container, which owns the hold timer and the context menu, then
        /// detaches from the hub and drops the context before the base class disposes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            // Remove handlers from the old context
            if (m_EventHub != null)
            {
                // Removes the listener that SetContext registered, as SetContext does when it
                // switches context.
                m_EventHub.UnRegisterAsListenerForEvent(typeof(ToggleAllControls), new ToggleAllControls.Delegate(OnToggleAllControls));
                m_EventHub = null;
            }

            m_Context = null;
            
            base.Dispose(disposing);
        }

        #region Windows Forms Generated Code
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// One timer serves every hold button; its interval switches between PressDelay and
        /// PressRepeatSpeed.
        /// </summary>
        private System.Windows.Forms.Timer m_HoldTimer;
        /// <summary>
        /// Holds both the rotation step items and the preset view items, separated by
        /// m_CameraViewsSeparator.
        /// </summary>
        private System.Windows.Forms.ContextMenuStrip m_DropdownContextMenu;
        private System.Windows.Forms.ToolStripMenuItem m_Rotate1MenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_Rotate2MenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_Rotate5MenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_Rotate10MenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_Rotate30MenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_Rotate45MenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_Rotate90MenuItem;
        private System.Windows.Forms.ToolStripSeparator m_CameraViewsSeparator;
        private System.Windows.Forms.ToolStripMenuItem m_CameraViewFrontMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_CameraViewBackMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_CameraViewLeftMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_CameraViewRightMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_CameraViewTopMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_CameraViewBottomMenuItem;
        private System.Windows.Forms.Button m_RotateUpButton;
        private System.Windows.Forms.Button m_CameraZoomInButton;
        private System.Windows.Forms.Button m_RotateDownButton;
        private System.Windows.Forms.Button m_DropDownButton;
        private System.Windows.Forms.Button m_CameraZoomOutButton;
        private System.Windows.Forms.Button m_RotateLeftButton;
        private System.Windows.Forms.Button m_RotateClockwiseButton;
        private System.Windows.Forms.Button m_RotateRightButton;
        private System.Windows.Forms.Button m_RotateCounterClockwiseButton;
        private System.Windows.Forms.Button m_BoundaryButton;

        /// <summary>
        /// Initializes a new instance with Windows Forms designer generated code
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CameraRotationControl));
            this.m_HoldTimer = new System.Windows.Forms.Timer(this.components);
            this.m_DropdownContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.m_Rotate1MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_Rotate2MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_Rotate5MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_Rotate10MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_Rotate30MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_Rotate45MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_Rotate90MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_CameraViewsSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.m_CameraViewFrontMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_CameraViewBackMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_CameraViewLeftMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_CameraViewRightMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_CameraViewTopMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_CameraViewBottomMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_RotateUpButton = new System.Windows.Forms.Button();
            this.m_CameraZoomInButton = new System.Windows.Forms.Button();
            this.m_RotateDownButton = new System.Windows.Forms.Button();
            this.m_DropDownButton = new System.Windows.Forms.Button();
            this.m_CameraZoomOutButton = new System.Windows.Forms.Button();
            this.m_RotateLeftButton = new System.Windows.Forms.Button();
            this.m_RotateClockwiseButton = new System.Windows.Forms.Button();
            this.m_RotateRightButton = new System.Windows.Forms.Button();
            this.m_RotateCounterClockwiseButton = new System.Windows.Forms.Button();
            this.m_BoundaryButton = new System.Windows.Forms.Button();
            this.m_DropdownContextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_HoldTimer
            // 
            this.m_HoldTimer.Tick += new System.EventHandler(this.OnHoldTimerTick);
            // 
            // m_DropdownContextMenu
            // 
            this.m_DropdownContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_Rotate1MenuItem,
            this.m_Rotate2MenuItem,
            this.m_Rotate5MenuItem,
            this.m_Rotate10MenuItem,
            this.m_Rotate30MenuItem,
            this.m_Rotate45MenuItem,
            this.m_Rotate90MenuItem,
            this.m_CameraViewsSeparator,
            this.m_CameraViewFrontMenuItem,
            this.m_CameraViewBackMenuItem,
            this.m_CameraViewLeftMenuItem,
            this.m_CameraViewRightMenuItem,
            this.m_CameraViewTopMenuItem,
            this.m_CameraViewBottomMenuItem});
            this.m_DropdownContextMenu.Name = "m_DropdownContextMenu";
            resources.ApplyResources(this.m_DropdownContextMenu, "m_DropdownContextMenu");
            this.m_DropdownContextMenu.Opened += new System.EventHandler(this.OnDropDownContextMenuOpened);
            // 
            // m_Rotate1MenuItem
            // 
            this.m_Rotate1MenuItem.Name = "m_Rotate1MenuItem";
            resources.ApplyResources(this.m_Rotate1MenuItem, "m_Rotate1MenuItem");
            this.m_Rotate1MenuItem.Click += new System.EventHandler(this.OnRotate1MenuItemClick);
            // 
            // m_Rotate2MenuItem
            // 
            this.m_Rotate2MenuItem.Name = "m_Rotate2MenuItem";
            resources.ApplyResources(this.m_Rotate2MenuItem, "m_Rotate2MenuItem");
            this.m_Rotate2MenuItem.Click += new System.EventHandler(this.OnRotate2MenuitemClick);
            // 
            // m_Rotate5MenuItem
            // 
            this.m_Rotate5MenuItem.Name = "m_Rotate5MenuItem";
            resources.ApplyResources(this.m_Rotate5MenuItem, "m_Rotate5MenuItem");
            this.m_Rotate5MenuItem.Click += new System.EventHandler(this.OnRotate5MenuitemClick);
            // 
            // m_Rotate10MenuItem
            // 
            this.m_Rotate10MenuItem.Name = "m_Rotate10MenuItem";
            resources.ApplyResources(this.m_Rotate10MenuItem, "m_Rotate10MenuItem");
            this.m_Rotate10MenuItem.Click += new System.EventHandler(this.OnRotate10MenuitemClick);
            // 
            // m_Rotate30MenuItem
            // 
            this.m_Rotate30MenuItem.Name = "m_Rotate30MenuItem";
            resources.ApplyResources(this.m_Rotate30MenuItem, "m_Rotate30MenuItem");
            this.m_Rotate30MenuItem.Click += new System.EventHandler(this.OnRotate30MenuitemClick);
            // 
            // m_Rotate45MenuItem
            // 
            this.m_Rotate45MenuItem.Name = "m_Rotate45MenuItem";
            resources.ApplyResources(this.m_Rotate45MenuItem, "m_Rotate45MenuItem");
            this.m_Rotate45MenuItem.Click += new System.EventHandler(this.OnRotate45MenuitemClick);
            // 
            // m_Rotate90MenuItem
            // 
            this.m_Rotate90MenuItem.Name = "m_Rotate90MenuItem";
            resources.ApplyResources(this.m_Rotate90MenuItem, "m_Rotate90MenuItem");
            this.m_Rotate90MenuItem.Click += new System.EventHandler(this.OnRotate90MenuitemClick);
            // 
            // m_CameraViewsSeparator
            // 
            this.m_CameraViewsSeparator.Name = "m_CameraViewsSeparator";
            resources.ApplyResources(this.m_CameraViewsSeparator, "m_CameraViewsSeparator");
            // 
            // m_CameraViewFrontMenuItem
            // 
            this.m_CameraViewFrontMenuItem.Name = "m_CameraViewFrontMenuItem";
            resources.ApplyResources(this.m_CameraViewFrontMenuItem, "m_CameraViewFrontMenuItem");
            this.m_CameraViewFrontMenuItem.Click += new System.EventHandler(this.OnCameraViewFrontMenuItemClick);
            // 
            // m_CameraViewBackMenuItem
            // 
            this.m_CameraViewBackMenuItem.Name = "m_CameraViewBackMenuItem";
            resources.ApplyResources(this.m_CameraViewBackMenuItem, "m_CameraViewBackMenuItem");
            this.m_CameraViewBackMenuItem.Click += new System.EventHandler(this.OnCameraViewBackMenuItemClick);
            // 
            // m_CameraViewLeftMenuItem
            // 
            this.m_CameraViewLeftMenuItem.Name = "m_CameraViewLeftMenuItem";
            resources.ApplyResources(this.m_CameraViewLeftMenuItem, "m_CameraViewLeftMenuItem");
            this.m_CameraViewLeftMenuItem.Click += new System.EventHandler(this.OnCameraViewLeftMenuItemClick);
            // 
            // m_CameraViewRightMenuItem
            // 
            this.m_CameraViewRightMenuItem.Name = "m_CameraViewRightMenuItem";
            resources.ApplyResources(this.m_CameraViewRightMenuItem, "m_CameraViewRightMenuItem");
            this.m_CameraViewRightMenuItem.Click += new System.EventHandler(this.OnCameraViewRightMenuItemClick);
            // 
            // m_CameraViewTopMenuItem
            // 
            this.m_CameraViewTopMenuItem.Name = "m_CameraViewTopMenuItem";
            resources.ApplyResources(this.m_CameraViewTopMenuItem, "m_CameraViewTopMenuItem");
            this.m_CameraViewTopMenuItem.Click += new System.EventHandler(this.OnCameraViewTopMenuItemClick);
            // 
            // m_CameraViewBottomMenuItem
            // 
            this.m_CameraViewBottomMenuItem.Name = "m_CameraViewBottomMenuItem";
            resources.ApplyResources(this.m_CameraViewBottomMenuItem, "m_CameraViewBottomMenuItem");
            this.m_CameraViewBottomMenuItem.Click += new System.EventHandler(this.OnCameraViewBottomMenuItemClick);
            // 
            // m_RotateUpButton
            // 
            this.m_RotateUpButton.BackColor = System.Drawing.SystemColors.ControlDark;
            resources.ApplyResources(this.m_RotateUpButton, "m_RotateUpButton");
            this.m_RotateUpButton.Name = "m_RotateUpButton";
            this.m_RotateUpButton.TabStop = false;
            this.m_RotateUpButton.UseVisualStyleBackColor = false;
            this.m_RotateUpButton.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Button_MouseDown);
            this.m_RotateUpButton.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ButtonMouseUp);
            // 
            // m_CameraZoomInButton
            // 
            resources.ApplyResources(this.m_CameraZoomInButton, "m_CameraZoomInButton");
            this.m_CameraZoomInButton.Name = "m_CameraZoomInButton";
            this.m_CameraZoomInButton.TabStop = false;
            this.m_CameraZoomInButton.UseVisualStyleBackColor = true;
            this.m_CameraZoomInButton.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Button_MouseDown);
            this.m_CameraZoomInButton.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ButtonMouseUp);
            // 
            // m_RotateDownButton
            // 
            this.m_RotateDownButton.BackColor = System.Drawing.SystemColors.ControlDark;
            resources.ApplyResources(this.m_RotateDownButton, "m_RotateDownButton");
            this.m_RotateDownButton.Name = "m_RotateDownButton";
            this.m_RotateDownButton.TabStop = false;
            this.m_RotateDownButton.UseVisualStyleBackColor = false;
            this.m_RotateDownButton.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Button_MouseDown);
            this.m_RotateDownButton.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ButtonMouseUp);
            // 
            // m_DropDownButton
            // 
            this.m_DropDownButton.BackColor = System.Drawing.SystemColors.ControlDark;
            resources.ApplyResources(this.m_DropDownButton, "m_DropDownButton");
            this.m_DropDownButton.Name = "m_DropDownButton";
            this.m_DropDownButton.TabStop = false;
            this.m_DropDownButton.UseVisualStyleBackColor = false;
            this.m_DropDownButton.Click += new System.EventHandler(this.OnDropDownButtonClick);
            // 
            // m_CameraZoomOutButton
            // 
            resources.ApplyResources(this.m_CameraZoomOutButton, "m_CameraZoomOutButton");
            this.m_CameraZoomOutButton.Name = "m_CameraZoomOutButton";
            this.m_CameraZoomOutButton.TabStop = false;
            this.m_CameraZoomOutButton.UseVisualStyleBackColor = true;
            this.m_CameraZoomOutButton.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Button_MouseDown);
            this.m_CameraZoomOutButton.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ButtonMouseUp);
            // 
            // m_RotateLeftButton
            // 
            this.m_RotateLeftButton.BackColor = System.Drawing.SystemColors.ControlDark;
            resources.ApplyResources(this.m_RotateLeftButton, "m_RotateLeftButton");
            this.m_RotateLeftButton.Name = "m_RotateLeftButton";
            this.m_RotateLeftButton.TabStop = false;
            this.m_RotateLeftButton.UseVisualStyleBackColor = false;
            this.m_RotateLeftButton.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Button_MouseDown);
            this.m_RotateLeftButton.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ButtonMouseUp);
            // 
            // m_RotateClockwiseButton
            // 
            this.m_RotateClockwiseButton.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.m_RotateClockwiseButton, "m_RotateClockwiseButton");
            this.m_RotateClockwiseButton.Name = "m_RotateClockwiseButton";
            this.m_RotateClockwiseButton.TabStop = false;
            this.m_RotateClockwiseButton.UseVisualStyleBackColor = false;
            this.m_RotateClockwiseButton.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Button_MouseDown);
            this.m_RotateClockwiseButton.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ButtonMouseUp);
            // 
            // m_RotateRightButton
            // 
            this.m_RotateRightButton.BackColor = System.Drawing.SystemColors.ControlDark;
            resources.ApplyResources(this.m_RotateRightButton, "m_RotateRightButton");
            this.m_RotateRightButton.Name = "m_RotateRightButton";
            this.m_RotateRightButton.TabStop = false;
            this.m_RotateRightButton.UseVisualStyleBackColor = false;
            this.m_RotateRightButton.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Button_MouseDown);
            this.m_RotateRightButton.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ButtonMouseUp);
            // 
            // m_RotateCounterClockwiseButton
            // 
            this.m_RotateCounterClockwiseButton.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.m_RotateCounterClockwiseButton, "m_RotateCounterClockwiseButton");
            this.m_RotateCounterClockwiseButton.Name = "m_RotateCounterClockwiseButton";
            this.m_RotateCounterClockwiseButton.TabStop = false;
            this.m_RotateCounterClockwiseButton.UseVisualStyleBackColor = false;
            this.m_RotateCounterClockwiseButton.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Button_MouseDown);
            this.m_RotateCounterClockwiseButton.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ButtonMouseUp);
            // 
            // m_BoundaryButton
            // 
            this.m_BoundaryButton.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.m_BoundaryButton, "m_BoundaryButton");
            this.m_BoundaryButton.Name = "m_BoundaryButton";
            this.m_BoundaryButton.TabStop = false;
            this.m_BoundaryButton.UseVisualStyleBackColor = false;
            // 
            // CameraRotationControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.m_CameraZoomOutButton);
            this.Controls.Add(this.m_RotateRightButton);
            this.Controls.Add(this.m_RotateClockwiseButton);
            this.Controls.Add(this.m_RotateCounterClockwiseButton);
            this.Controls.Add(this.m_RotateLeftButton);
            this.Controls.Add(this.m_DropDownButton);
            this.Controls.Add(this.m_CameraZoomInButton);
            this.Controls.Add(this.m_RotateUpButton);
            this.Controls.Add(this.m_RotateDownButton);
            this.Controls.Add(this.m_BoundaryButton);
            this.DoubleBuffered = true;
            this.ForeColor = System.Drawing.Color.White;
            this.Name = "CameraRotationControl";
            this.m_DropdownContextMenu.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion Windows Forms Generated Code
    }
}
