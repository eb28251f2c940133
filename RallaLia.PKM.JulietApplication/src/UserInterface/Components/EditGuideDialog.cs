using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Resources;
using System.Windows.Forms;

using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Help;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.Utility;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.ObjectManagement.GuideManagement;
using RallaLia.PKM.JulietApplication.UserInterface.Utility;
using RallaLia.PKM.ErrorManagement;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.N3D;
using ICamera = RallaLia.Extensibility.KnowledgeObject.Camera.ICamera;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components
{
    /// <summary>
    /// The form to enter the details of a guide.
    /// </summary>
    public class EditGuideDialog : Form, IEventAware
    {
        /// <summary>
        /// Rhodium base object which can generate N3D objects through factories.
        /// </summary>
        private static I3DFactory m_N3DFactory =
            Framework.ObjectManagement.KnowledgeObjectContext.N3DFactory;

        /// <summary>
        /// The maximum distance between the target and the directional points that a
        /// user can enter in inches.
        /// </summary>
        private const double MAX_INPUT_DISTANCE = 10000;

        /// <summary>
        /// Set the numerical <see cref="string"/> format.
        /// </summary>
        private const string STRING_FORMAT = "N";

        // signal the start of the help anchor for guides.
        private static readonly string HELP_ANCHOR = "creating-a-guide";

        #region User Interface Members
        private System.Windows.Forms.Label TargetLabel;
        private System.Windows.Forms.GroupBox Separator;
        private System.Windows.Forms.TextBox TargetXTextBox;
        private System.Windows.Forms.TextBox TargetYTextBox;
        private System.Windows.Forms.TextBox TargetZTextBox;
        private System.Windows.Forms.Button CloseButton;
        private System.Windows.Forms.Button SubmitButton;
        private System.Windows.Forms.Label ultraLabel1;
        private System.Windows.Forms.TextBox NameTextBox;
        private Button TargetButton;
        private Label DirectionTextLabel;
        private TextBox DirectionXTextBox;
        private TextBox DirectionYTextBox;
        private TextBox DirectionZTextBox;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        #endregion

        /// <summary>
        /// The guide to be edited by this dialog.
        /// </summary>
        private Guide m_Guide;

        /// <summary>
        /// The palette that is editing the guide.
        /// </summary>
        private GuidePalette m_Palette;

        /// <summary>
        /// The event hub.
        /// </summary>
        private object m_EventHubKey;

        /// <summary>
        /// The X direction of the old guide.
        /// </summary>
        private double m_OldDirectionX;

        /// <summary>
        /// The Y direction of the old guide.
        /// </summary>
        private double m_OldDirectionY;

        /// <summary>
        /// The Z direction of the old guide.
        /// </summary>
        private double m_OldDirectionZ;

        /// <summary>
        /// The X position of the old guide.
        /// </summary>
        private double m_OldTargetX;

        /// <summary>
        /// The Y position of the old guide.
        /// </summary>
        private double m_OldTargetY;

        /// <summary>
        /// The Z position of the old guide.
        /// </summary>
        private double m_OldTargetZ;

        /// <summary>
        /// The name of the old guide.
        /// </summary>
        private string m_OldId;

        /// <summary>
        /// The KnowledgeObjectContext to which this instance is associated.
        /// </summary>
        private IKnowledgeObjectContext m_Context;

        /// <summary>
        /// The last previous previous state.
        /// </summary>
        private KnowledgeObjectContextState m_LastState;

        /// <summary>
        /// The <see cref="Utility.EventFiringManager"/> for this instance.
        /// </summary>
        private EventFiringManager m_EventFiringManager;

        /// <summary>
        /// Returns the key for receiving event notifications. The key will be a valid
        /// non-null object.
        /// </summary>
        public object EventHubKey
        {
            get
            {
                return m_EventHubKey;
            }
        }

        /// <summary>
        /// The guide being edited in this dialog.
        /// </summary>
        public Guide GuideInEdit
        {
            get
            {
                return m_Guide;
            }
        }

        /// <summary>
        /// Constructs an instance.
        /// </summary>
        /// <param name="guide">The guide to be edited.</param>
        /// <param name="palette">The palette editing the guide.</param>
        public EditGuideDialog(IKnowledgeObjectContext context, Guide guide, GuidePalette palette)
        {
            Precondition.Check(
                (palette != null),
                "Invalid guide palette given");
            Precondition.Check(
                (guide != null),
                "Invalid guide given");
            Precondition.Check(
                (context != null),
                "Invalid context given");

            InitializeComponent();

            m_Guide = guide;
            m_Palette = palette;
            m_EventHubKey = m_Palette.EventHubKey;
            m_EventFiringManager = new EventFiringManager(this, m_Palette.EventHubKey);
            m_Context = context;

            // Captures the context state before the dialog changes anything, so it can be put back
            // when target picking stops.
            StoreLastState();

            // Gives the dialog the same owner window as the palette, so it stays above that window
            // instead of the palette.
            Owner = ((Form) palette).Owner;
            NameTextBox.Text = guide.ID;
            DirectionXTextBox.Text = guide.GuideVector.X.ToString(STRING_FORMAT);
            DirectionYTextBox.Text = guide.GuideVector.Y.ToString(STRING_FORMAT);
            DirectionZTextBox.Text = guide.GuideVector.Z.ToString(STRING_FORMAT);
            CultureInfo culture = new CultureInfo(string.Empty);
            NumberFormatInfo numberFormat = culture.NumberFormat;
            numberFormat.NumberDecimalDigits = 0;
            TargetXTextBox.Text = guide.TargetX.ToString();
            TargetYTextBox.Text = guide.TargetY.ToString();
            TargetZTextBox.Text = guide.TargetZ.ToString();
            // Refreshes the palette with the guide once, so the view shows the guide being edited
            // as soon as the dialog opens.
            m_Palette.UpdateGuide(m_Guide);

            // Store old guide settings
            m_OldId = guide.ID;
            // These saved values are what CancelGuideEditing writes back, so they must be read
            // before any handler can change the guide.
            m_OldDirectionX = guide.GuideVector.X;
            m_OldDirectionY = guide.GuideVector.Y;
            m_OldDirectionZ = guide.GuideVector.Z;
            m_OldTargetX = guide.TargetX;
            m_OldTargetY = guide.TargetY;
            m_OldTargetZ = guide.TargetZ;

            // Create tooltip for select target button
            ToolTip selectTargetButtonTooltip = new ToolTip();
            // ShowAlways lets the tooltip appear even when the dialog is not the active window.
            selectTargetButtonTooltip.Active = true;
            selectTargetButtonTooltip.ShowAlways = true;
            selectTargetButtonTooltip.SetToolTip(
                TargetButton, "Select Point");
        }

        /// <summary>
        /// Cleanup any resources being used.
        /// </summary>
        protected override void
        Dispose(bool disposing)
        {
            if (disposing)
            {
                if(components != null)
                {
                    components.Dispose();
                }
                // On the first Dispose call IsDisposed is still false here, because base.Dispose
                // runs after this block; this keeps a second call from reaching the cleared
                // fields.
                if (!IsDisposed)
                {                    
                    // Has to run before the fields are nulled, because it uses m_Context and
                    // m_EventFiringManager.
                    StopListenForViewportClick(m_EventHubKey);
                    UnregisterForEventNotification(m_EventHubKey);
                    m_EventHubKey = null;
                    m_Guide = null;
                    m_Palette = null;
                    m_EventFiringManager = null;
                    m_Context = null;                    
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditGuideDialog));
            this.TargetLabel = new System.Windows.Forms.Label();
            this.TargetXTextBox = new System.Windows.Forms.TextBox();
            this.TargetYTextBox = new System.Windows.Forms.TextBox();
            this.TargetZTextBox = new System.Windows.Forms.TextBox();
            this.TargetButton = new System.Windows.Forms.Button();
            this.Separator = new System.Windows.Forms.GroupBox();
            this.CloseButton = new System.Windows.Forms.Button();
            this.SubmitButton = new System.Windows.Forms.Button();
            this.ultraLabel1 = new System.Windows.Forms.Label();
            this.NameTextBox = new System.Windows.Forms.TextBox();
            this.DirectionTextLabel = new Label();
            this.DirectionXTextBox = new TextBox();
            this.DirectionYTextBox = new TextBox();
            this.DirectionZTextBox = new TextBox();
            this.SuspendLayout();
            // 
            // TargetLabel
            // 
            resources.ApplyResources(this.TargetLabel, "TargetLabel");
            this.TargetLabel.Name = "TargetLabel";
            // 
            // TargetXTextBox
            // 
            resources.ApplyResources(this.TargetXTextBox, "TargetXTextBox");
            this.TargetXTextBox.Name = "TargetXTextBox";
            this.TargetXTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TargetXTextBox_KeyPress);
            this.TargetXTextBox.Leave += new System.EventHandler(this.TargetXTextBox_Leave);
            // 
            // TargetYTextBox
            // 
            resources.ApplyResources(this.TargetYTextBox, "TargetYTextBox");
            this.TargetYTextBox.Name = "TargetYTextBox";
            this.TargetYTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TargetYTextBox_KeyPress);
            this.TargetYTextBox.Leave += new System.EventHandler(this.TargetYTextBox_Leave);
            // 
            // TargetZTextBox
            // 
            resources.ApplyResources(this.TargetZTextBox, "TargetZTextBox");
            this.TargetZTextBox.Name = "TargetZTextBox";
            this.TargetZTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TargetZTextBox_KeyPress);
            this.TargetZTextBox.Leave += new System.EventHandler(this.TargetZTextBox_Leave);
            // 
            // TargetButton
            // 
            resources.ApplyResources(this.TargetButton, "TargetButton");
            this.TargetButton.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.PointPicker;
            this.TargetButton.Name = "TargetButton";
            this.TargetButton.Click += new System.EventHandler(this.TargetButton_Click);
            // 
            // Separator
            // 
            resources.ApplyResources(this.Separator, "Separator");
            this.Separator.Name = "Separator";
            this.Separator.TabStop = false;
            // 
            // CloseButton
            // 
            resources.ApplyResources(this.CloseButton, "CloseButton");
            this.CloseButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // SubmitButton
            // 
            resources.ApplyResources(this.SubmitButton, "SubmitButton");
            this.SubmitButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.SubmitButton.Name = "SubmitButton";
            this.SubmitButton.Click += new System.EventHandler(this.SubmitButton_Click);
            // 
            // ultraLabel1
            // 
            resources.ApplyResources(this.ultraLabel1, "ultraLabel1");
            this.ultraLabel1.Name = "ultraLabel1";
            // 
            // NameTextBox
            // 
            resources.ApplyResources(this.NameTextBox, "NameTextBox");
            this.NameTextBox.Name = "NameTextBox";
            // 
            // DirectionTextLabel
            // 
            resources.ApplyResources(this.DirectionTextLabel, "DirectionTextLabel");
            this.DirectionTextLabel.Name = "DirectionTextLabel";
            // 
            // DirectionXTextBox
            // 
            resources.ApplyResources(this.DirectionXTextBox, "DirectionXTextBox");
            this.DirectionXTextBox.Name = "DirectionXTextBox";
            this.DirectionXTextBox.Tag = "X direction";
            this.DirectionXTextBox.KeyPress += new KeyPressEventHandler(
                OnDirectionXTextBoxKeyPress);
            this.DirectionXTextBox.Leave += new EventHandler(
                OnDirectionTextBoxLeave);
            //
            // DirectionYtextBox
            //
            resources.ApplyResources(this.DirectionYTextBox, "DirectionYTextBox");
            this.DirectionYTextBox.Name = "DirectionYTextBox";
            this.DirectionYTextBox.Tag = "Y direction";
            this.DirectionYTextBox.KeyPress += new KeyPressEventHandler(
                OnDirectionYTextBoxKeyPress);
            this.DirectionYTextBox.Leave += new EventHandler(
                OnDirectionTextBoxLeave);
            // 
            // DirectionZTextBox
            // 
            resources.ApplyResources(this.DirectionZTextBox, "DirectionZTextBox");
            this.DirectionZTextBox.Name = "DirectionZTextBox";
            this.DirectionZTextBox.Tag = "Z direction";
            this.DirectionZTextBox.KeyPress += new KeyPressEventHandler(
                OnDirectionZTextBoxKeyPress);
            this.DirectionZTextBox.Leave += new EventHandler(
                OnDirectionTextBoxLeave);
            // 
            // EditGuideDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.CloseButton;
            this.Controls.Add(this.DirectionZTextBox);
            this.Controls.Add(this.DirectionYTextBox);
            this.Controls.Add(this.DirectionXTextBox);
            this.Controls.Add(this.DirectionTextLabel);
            this.Controls.Add(this.NameTextBox);
            this.Controls.Add(this.TargetZTextBox);
            this.Controls.Add(this.TargetYTextBox);
            this.Controls.Add(this.TargetXTextBox);
            this.Controls.Add(this.ultraLabel1);
            this.Controls.Add(this.SubmitButton);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.Separator);
            this.Controls.Add(this.TargetButton);
            this.Controls.Add(this.TargetLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "EditGuideDialog";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Closing += new System.ComponentModel.CancelEventHandler(this.EditGuideDialog_Closing);
            this.HelpRequested += new HelpEventHandler(OnHelpRequsted);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #region Event Handling

        /// <summary>
        /// Registers this instance of the <see cref="EditGuideDialog"/> as a listener 
        /// for receiving event notifications.
        /// </summary>
        /// <param name="hubKey">
        /// The event hub key with which to register this instance of the <see cref="EditGuideDialog"/> 
        /// as a listener.
        /// </param>
        public void RegisterForEventNotification(
            object eventHubKey)
        {
            // A key that is already held is released before the new one is taken, so at most one
            // key is held at a time.
            if (null != EventHubKey)
            {
                UnregisterForEventNotification(EventHubKey);
            }
            m_EventHubKey = eventHubKey;
        }

        /// <summary>
        /// Unregisters this instance of the <see cref="EditGuideDialog"/> from being the 
        /// listener for receiving event notifications.
        /// </summary>
        /// <param name="hubKey">
        /// The event hub key with which to unregister this instance of the <see cref="EditGuideDialog"/> 
        /// from being the listener.
        /// </param>
        public void UnregisterForEventNotification(
            object eventHubKey)
        {
            // Only forgets the key; the viewport click listener is removed separately by
            // StopListenForViewportClick.
            m_EventHubKey = null;
        }

        /// <summary>
        /// Stops the <see cref="GuideTool"/> from listening for <see cref="ViewportClicked"/> event.
        /// </summary>
        /// <param name="eventHubKey"></param>
        public void StopListenForViewportClick(object eventHubKey)
        {            
            // Records the state again only when it has bits outside the guide-edit and selection
            // mask, so a pick in progress does not overwrite the state saved earlier.
            StoreLastState();
            // The saved state is written back only while a configuration is active.
            if (m_Context.ActiveConfiguration != null)
            {                
                m_Context.CurrentState = m_LastState;
            }            
            // The cursor is reset only while the context is still alive.
            if (!m_Context.IsDisposed)
            {
                m_EventFiringManager.ChangeMouseCursor(Cursors.Default);
            }

            // The hub lookup may return null, in which case there is nothing to unregister.
            EventHub eventHub = EventHubController.Instance[eventHubKey];

            if (eventHub != null)
            {
                // A new delegate is built here; it matches the registered one because delegates
                // compare equal by target and method.
                eventHub.UnRegisterAsListenerForEvent(
                    typeof(ViewportClicked), new ViewportClicked.Delegate(this.PickTarget));
            }
        }

        /// <summary>
        /// Starts the <see cref="GuideTool"/> to listen for <see cref="ViewportClicked"/> event.
        /// </summary>
        /// <param name="eventHubKey"></param>
        private void ListenForViewportClick(object eventHubKey)
        {
            EventHub eventHub = EventHubController.Instance[eventHubKey];

            if (eventHub != null)
            {
                eventHub.RegisterAsListenerForEvent(
                    typeof(ViewportClicked), new ViewportClicked.Delegate(this.PickTarget));
            }
        }

        #endregion Event Handling

        #region Target Selection

        /// <summary>
        /// Retrieve the target location of this guide.
        /// </summary>
        /// <param name="sender">The sender of this event.</param>
        /// <param name="arguments">The arguments for the event.</param>
        private void TargetButton_Click(
            object sender,
            EventArgs arguments)
        {
            // Removes any earlier listener first, so repeated clicks on the button never register
            // PickTarget twice.
            StopListenForViewportClick(m_EventHubKey);

            Precondition.Check(
                (m_Palette != null),
                "Guide palette not set.");

            // Switch to select state
            m_Context.CurrentState = m_Context.CurrentState & (KnowledgeObjectContextState) 0x1040;

            // Listen to the tool for the viewport clicked event     
            m_EventFiringManager.ChangeMouseCursor(ProducerCursors.Crosshair);
            // Uses the palette's key rather than m_EventHubKey, which
            // UnregisterForEventNotification may already have set to null.
            ListenForViewportClick(m_Palette.EventHubKey);
        }

        /// <summary>
        /// Retrieve the picked object and use it as the new target for this guide.
        /// </summary>
        /// <param name="sender">The sender of this event.</param>
        /// <param name="viewportClickedArguments">The arguments for the event.</param>
        private void PickTarget(
            object sender,
            ViewportClicked.Arguments viewportClickedArguments)
        {
            Precondition.Check(
                (m_Palette != null),
                "Guide palette not set.");

            Precondition.Check(
                (m_Guide != null),
                "Guide not set.");

            // Picking is one shot: the listener is removed and the previous state restored before
            // the click is processed.
            StopListenForViewportClick(m_EventHubKey);

            IPoint3D newTarget;
            IPickedObject pickedObject = m_N3DFactory.WorkspaceFactory.CreatePickedObject(
                viewportClickedArguments.ValueObject.Context.Client,
                viewportClickedArguments.ValueObject.ScreenX,
                viewportClickedArguments.ValueObject.ScreenY);
            
            // Make sure this picked object points to a valid entity in the workspace
            if (pickedObject.PointsToAVoxel())
            {
                newTarget = CoordinateConverter.ModelToWorld(
                    pickedObject.Position,
                    pickedObject.VPC.TransformationMatrixLocal,
                    pickedObject.VPC.Size,
                    pickedObject.VPC.LocalScale);
            }
            else
            {
                // Moves screen pixels to an origin at the viewport centre with Y pointing up; for
                // an 800 x 600 viewport, a click at (500, 200) gives (100, 100, 0).
                IPoint3D screenPosition = m_N3DFactory.PrimitivesFactory.CreatePoint3D(
                    viewportClickedArguments.ValueObject.ScreenX -
                    viewportClickedArguments.ValueObject.Context.ActiveViewport.Size.Width / 2d,
                    viewportClickedArguments.ValueObject.Context.ActiveViewport.Size.Height / 2d -
                    viewportClickedArguments.ValueObject.ScreenY,
                    0);

                ICamera camera = m_Palette.Camera;
                // The centred screen point is taken through the camera transform, made relative to
                // the camera location, then anchored on the camera target, so an empty-space click
                // lands near the plane the camera looks at.
                IPoint3D frameOfReferencePosition = camera.Transformation.MultiplyPoint(screenPosition);
                frameOfReferencePosition.Subtract(m_Palette.Camera.Location);
                newTarget = frameOfReferencePosition.Add(camera.Target);
            }
 
            CultureInfo culture = new CultureInfo(string.Empty);
            NumberFormatInfo numberFormat = culture.NumberFormat;
            numberFormat.NumberDecimalDigits = 0;
            TargetXTextBox.Text = newTarget.X.ToString();
            TargetYTextBox.Text = newTarget.Y.ToString();
            TargetZTextBox.Text = newTarget.Z.ToString();
            
            // The guide is changed right away; CancelGuideEditing puts back the saved target if
            // the dialog is closed without saving.
            m_Guide.TargetX = newTarget.X;
            m_Guide.TargetY = newTarget.Y;
            m_Guide.TargetZ = newTarget.Z;
            m_Palette.UpdateGuide(m_Guide);
        }
        #endregion Target Selection

        #region Other Event Handling

        /// <summary>
        /// Submits the input data to be a guide to the palette.
        /// </summary>
        /// <param name="sender">The sender of this event.</param>
        /// <param name="unused">The unused arguments for the event.</param>
        private void SubmitButton_Click(
            object sender,
            EventArgs unused)
        {
            Precondition.Check(
                (m_Palette != null),
                "Guide palette not set.");

            Precondition.Check(
                (m_Guide != null),
                "Guide not set.");

            StopListenForViewportClick(m_EventHubKey);

            // Kept so both failure paths can roll the name back in the guide and the text box.
            string oldId = m_Guide.ID;

            try
            {
                string newId = NameTextBox.Text.Trim();
                // Trim makes a name made only of spaces count as empty.
                if (newId.Equals(string.Empty))
                {
                    throw new ArgumentException(
                        "Enter a name for the guide.");
                }
                // The name is set before SubmitGuide because the palette checks the guide's own ID
                // for duplicates.
                m_Guide.ID = newId;

                // A false result means the palette already holds a guide with this name.
                if (!m_Palette.SubmitGuide(m_Guide))
                {                 
                    throw new ArgumentException("A guide with that name already exists. Enter a different name.");
                }
            }
            catch (ArgumentException e)
            {
                // The guide and the text box both go back to the previous name, and the text is
                // selected so the user can type over it.
                DisplayErrorMessage(e.Message);
                NameTextBox.Text = oldId;
                m_Guide.ID = oldId;                
                NameTextBox.Focus();
                NameTextBox.SelectAll();
            }
            catch (ApplicationException err)
            {
                // Errors that are not about the name go to the central handler, but the name is
                // still rolled back the same way.
                ErrorManager.HandleError(string.Empty, err);
                NameTextBox.Text = oldId;
                m_Guide.ID = oldId;
                NameTextBox.Focus();
                NameTextBox.SelectAll();
            }
        }

        /// <summary>
        /// Closes the dialog.
        /// </summary>
        /// <param name="sender">The sender of this event.</param>
        /// <param name="unused">The unused arguments for the event.</param>
        private void CloseButton_Click(
            object sender,
            EventArgs unused)
        {
            // CleanUp also restores the original settings; Close then raises Closing, which
            // restores them again with the same values.
            CleanUp();
            Close();
        }

        /// <summary>
        /// Cancels the guide editing information when this dialog is closed.
        /// </summary>
        /// <param name="sender">The sender of this event.</param>
        /// <param name="argument">The arguments for the event.</param>
        private void EditGuideDialog_Closing(
            object sender,
            CancelEventArgs argument)
        {
            // Closing is raised on every close of the form, by Close or by the title bar.
            CancelGuideEditing();
        }

        #endregion Other Event Handling

        #region Directional Vector Updation Methods
        /// <summary>
        /// Handle <see cref="Control.Leave"/> event for all the 
        /// <see cref="TextBox"/> constituting the direction of 
        /// the guide.
        /// </summary>
        /// <param name="sender">
        /// The <see cref="TextBox"/> generating this event.
        /// </param>
        /// <param name="unused">The un-used event arguments.</param>
        private void OnDirectionTextBoxLeave(
            object sender,
            EventArgs unused)
        {
            // Precondition.Argument rejects a sender that is not a TextBox.
            Precondition.Argument(
                sender is TextBox,
                "sender is not a textbox");

            // Skips validation when focus moves to Close, so cancelling with a bad value shows no
            // error first.
            if (null != sender && ActiveControl != CloseButton)
            {
                try
                {
                    UpdateDirection();
                }
                catch (FormatException)
                {
                    // All three boxes are reset from the guide, which UpdateDirection leaves
                    // unchanged when any component fails, so the boxes always match the stored
                    // vector.
                    DirectionXTextBox.Text = m_Guide.GuideVector.X.ToString();
                    DirectionYTextBox.Text = m_Guide.GuideVector.Y.ToString();
                    DirectionZTextBox.Text = m_Guide.GuideVector.Z.ToString();
                    DisplayErrorMessage(String.Format(
                        RallaLia.PKM.JulietApplication.Resources.Strings.ErrorMessages.GuideInvalidDirectionComponent,
                        (sender as TextBox).Tag.ToString(),
                        MAX_INPUT_DISTANCE.ToString()));
                }
                catch(ArgumentOutOfRangeException)
                {
                    DirectionXTextBox.Text = m_Guide.GuideVector.X.ToString();
                    DirectionYTextBox.Text = m_Guide.GuideVector.Y.ToString();
                    DirectionZTextBox.Text = m_Guide.GuideVector.Z.ToString();
                    DisplayErrorMessage(String.Format(
                        RallaLia.PKM.JulietApplication.Resources.Strings.ErrorMessages.GuideInvalidDirectionComponent,
                        (sender as TextBox).Tag.ToString(),
                        MAX_INPUT_DISTANCE.ToString()));
                }

                (sender as TextBox).SelectAll();     
            }          
        }

        /// <summary>
        /// Handle the user input from the Direction X TextBox.
        /// </summary>
        /// <param name="unused">The un-used object this event is attached to.</param>
        /// <param name="eventArgument">The <see cref="KeyPressEventArgs"/> of this event.</param>
        private void OnDirectionXTextBoxKeyPress(
            object unused,
            KeyPressEventArgs eventArgument)
        {
            // The box is passed in explicitly so the error message can use its Tag as the
            // component name.
            HandleDirectionTextBoxKeyPress(DirectionXTextBox, ref eventArgument);            
        }

        /// <summary>
        /// Handle the user input from the Direction Y TextBox.
        /// </summary>
        /// <param name="unused">The un-used object this event is attached to.</param>
        /// <param name="eventArgument">The <see cref="KeyPressEventArgs"/> of this event.</param>
        private void OnDirectionYTextBoxKeyPress(
            object unused,
            KeyPressEventArgs eventArgument)
        {
            HandleDirectionTextBoxKeyPress(DirectionYTextBox, ref eventArgument);            
        }

        /// <summary>
        /// Handle the user input from the Direction Z TextBox.
        /// </summary>
        /// <param name="unused">The un-used object this event is attached to.</param>
        /// <param name="eventArgument">The <see cref="KeyPressEventArgs"/> of this event.</param>
        private void OnDirectionZTextBoxKeyPress(
            object unused,
            KeyPressEventArgs eventArgument)
        {
            HandleDirectionTextBoxKeyPress(DirectionZTextBox, ref eventArgument);            
        }

        /// <summary>
        /// Handles the key pressed event for a direction <see cref="TextBox"/>.
        /// </summary>
        /// <param name="targetTextBox">The <see cref="TextBox"/> being pressed.</param>
        /// <param name="eventArgument">The event arguments for the key press.</param>
        private void HandleDirectionTextBoxKeyPress(
            TextBox targetTextBox,
            ref KeyPressEventArgs eventArgument)
        {
            Precondition.ArgumentNotNull(targetTextBox, "targetTextBox");
            
            // check if return key is pressed
            uint unicodeValue = Convert.ToUInt32(eventArgument.KeyChar);
            // GetName returns null for characters whose code is not a Keys value; Return has code
            // 13, the same as the carriage return char.
            string keyName = Enum.GetName(typeof(Keys), unicodeValue);

            if(null != keyName)
            {   // key exists. check which key is pressed.
                Keys pressedKey = (Keys) Enum.Parse(
                    typeof(Keys), Enum.GetName(typeof(Keys), unicodeValue), false);
                if (Keys.Return == pressedKey)
                {   // return is pressed
                    try
                    {   // a valid entry is given, update the direction.
                        UpdateDirection();
                        // The key is marked handled only after a valid update, so a rejected entry
                        // still goes through default processing.
                        eventArgument.Handled = true;
                    }
                    catch (FormatException)
                    {   // invalid entry given. reset the initial value
                        DirectionXTextBox.Text = m_Guide.GuideVector.X.ToString();
                        DirectionYTextBox.Text = m_Guide.GuideVector.Y.ToString();
                        DirectionZTextBox.Text = m_Guide.GuideVector.Z.ToString();
                        DisplayErrorMessage(String.Format(
                            RallaLia.PKM.JulietApplication.Resources.Strings.ErrorMessages.GuideInvalidDirectionComponent,
                            targetTextBox.Tag.ToString(),
                            MAX_INPUT_DISTANCE.ToString()));
                    }
                    catch(ArgumentOutOfRangeException)
                    {
                        DirectionXTextBox.Text = m_Guide.GuideVector.X.ToString();
                        DirectionYTextBox.Text = m_Guide.GuideVector.Y.ToString();
                        DirectionZTextBox.Text = m_Guide.GuideVector.Z.ToString();
                        DisplayErrorMessage(String.Format(
                            RallaLia.PKM.JulietApplication.Resources.Strings.ErrorMessages.GuideInvalidDirectionComponent,
                            targetTextBox.Tag.ToString(),
                            MAX_INPUT_DISTANCE.ToString()));
                    }
                    // Selecting the text lets the user retype after either outcome.
                    targetTextBox.SelectAll();
                }
            }
        }

        /// <summary>
        /// Update the value of the directional point from the text box values.
        /// </summary>
        private void UpdateDirection()
        {
            Precondition.Check(
                (m_Palette != null),
                "Guide palette not set.");

            Precondition.Check(
                (m_Guide != null),
                "Guide not set.");

            try
            {
                double xComponent = Convert.ToDouble(DirectionXTextBox.Text);
                // Each component must lie within plus or minus MAX_INPUT_DISTANCE inclusive;
                // -10000 is accepted and 10000.5 is rejected.
                Precondition.ArgumentRange(
                    Math.Abs(xComponent) <= MAX_INPUT_DISTANCE,
                    "X component of the direction of the guide");
                double yComponent = Convert.ToDouble(DirectionYTextBox.Text);
                Precondition.ArgumentRange(
                    Math.Abs(yComponent) <= MAX_INPUT_DISTANCE,
                    "Y component of the direction of the guide");
                double zComponent = Convert.ToDouble(DirectionZTextBox.Text);
                Precondition.ArgumentRange(
                    Math.Abs(zComponent) <= MAX_INPUT_DISTANCE,
                    "Z component of the direction of the guide");

                // check if all components are 0 (no direction)
                if (xComponent == 0 && yComponent == 0 && zComponent == 0)
                {   // direction is no direction. (not allowed)
                    // reset the value
                    DirectionXTextBox.Text = m_Guide.GuideVector.X.ToString();
                    DirectionYTextBox.Text = m_Guide.GuideVector.Y.ToString();
                    DirectionZTextBox.Text = m_Guide.GuideVector.Z.ToString();
                    // display an error
                    DisplayErrorMessage(
                        RallaLia.PKM.JulietApplication.Resources.Strings.ErrorMessages.GuideErrorNoneDirection);
                    return;
                }

                // a valid input is given
                m_Guide.GuideVector = KnowledgeObjectContext.N3DFactory.PrimitivesFactory.CreatePoint3D(
                    xComponent, yComponent, zComponent);
                m_Palette.UpdateGuide(m_Guide);
            }
            catch(ApplicationException error)
            {
                ErrorManager.HandleError(string.Empty, error);
            }
        }
        #endregion Directional Vector Updation Methods

        #region Targeting Vector Updation Methods
        /// <summary>
        /// Update the X location of the target.
        /// </summary>
        /// <param name="sender">The sender of this event.</param>
        /// <param name="unused">The un-used arguments.</param>
        private void TargetXTextBox_Leave(
            object sender,
            EventArgs unused)
        {
            // Skips validation when focus moves to Close, so closing with a bad value shows no
            // error.
            if (ActiveControl != CloseButton)
            {
                UpdateTargetX();
            }
        }

        /// <summary>
        /// Update the X location of the target when the user presses the return key.
        /// </summary>
        /// <param name="unused">The un-used object associated with this event.</param>
        /// <param name="eventArgument">The arguments for this event.</param>
        private void TargetXTextBox_KeyPress(
            object unused,
            KeyPressEventArgs eventArgument)
        {
            // check if return key is pressed
            uint unicodeValue = Convert.ToUInt32(eventArgument.KeyChar);
            // GetName returns null for characters whose code is not a Keys value; Return has code
            // 13, the carriage return.
            string keyName = Enum.GetName(typeof(Keys), unicodeValue);

            if(null != keyName)
            {   // key exists. check which key is pressed.
                Keys pressedKey = (Keys) Enum.Parse(
                    typeof(Keys), Enum.GetName(typeof(Keys), unicodeValue), false);
                if (Keys.Return == pressedKey)
                {   // return is pressed
                    UpdateTargetX();
                    TargetXTextBox.SelectAll();
                }
            }
        }

        /// <summary>
        /// Update the attribute of the guide.
        /// </summary>
        private void UpdateTargetX()
        {
            Precondition.Check(
                (m_Palette != null),
                "Guide palette not set.");

            Precondition.Check(
                (m_Guide != null),
                "Guide not set.");

            try
            {
                // Trim allows surrounding spaces; parsing is culture dependent, and a value beyond
                // the double range throws OverflowException.
                m_Guide.TargetX = Convert.ToDouble(TargetXTextBox.Text.Trim());
                m_Palette.UpdateGuide(m_Guide);
            }
            catch (OverflowException)
            {
                CultureInfo culture = new CultureInfo(string.Empty);
                NumberFormatInfo numberFormat = culture.NumberFormat;
                numberFormat.NumberDecimalDigits = 0;
                // Shows the last accepted value with format "N" and no decimals, for example
                // 1234.6 becomes "1,235".
                TargetXTextBox.Text = m_Guide.TargetX.ToString(STRING_FORMAT, numberFormat);

                DisplayErrorMessage(
                    RallaLia.PKM.JulietApplication.Resources.Strings.ErrorMessages.GuideTargetOutOfRange);
            }
            catch (FormatException)
            {
                CultureInfo culture = new CultureInfo(string.Empty);
                NumberFormatInfo numberFormat = culture.NumberFormat;
                numberFormat.NumberDecimalDigits = 0;
                TargetXTextBox.Text = m_Guide.TargetX.ToString(STRING_FORMAT, numberFormat);

                DisplayErrorMessage(
                    RallaLia.PKM.JulietApplication.Resources.Strings.ErrorMessages.GuideInvalidXTarget);
            }
            catch (ApplicationException err)
            {
                // Other errors from the guide or palette go to the central handler, and the box
                // keeps the entered text.
                ErrorManager.HandleError(string.Empty, err);
            }
        }

        /// <summary>
        /// Update the Y location of the target.
        /// </summary>
        /// <param name="sender">The sender of this event.</param>
        /// <param name="unused">The un-used arguments.</param>
        private void TargetYTextBox_Leave(
            object sender,
            EventArgs unused)
        {
            // Skips validation when focus moves to Close.
            if (ActiveControl != CloseButton)
            {
                UpdateTargetY();
            }
        }

        /// <summary>
        /// Update the Y location of the target when the user presses the return key.
        /// </summary>
        /// <param name="unused">The un-used object associated with this event.</param>
        /// <param name="eventArgument">The arguments for this event.</param>
        private void TargetYTextBox_KeyPress(
            object unused,
            KeyPressEventArgs eventArgument)
        {
            // check if return key is pressed
            uint unicodeValue = Convert.ToUInt32(eventArgument.KeyChar);
            string keyName = Enum.GetName(typeof(Keys), unicodeValue);

            if (null != keyName)
            {   // key exists. check which key is pressed.
                Keys pressedKey = (Keys) Enum.Parse(
                    typeof(Keys), Enum.GetName(typeof(Keys), unicodeValue), false);
                if (Keys.Return == pressedKey)
                {   // return is pressed
                    UpdateTargetY();
                    TargetYTextBox.SelectAll();
                }
            }
        }

        /// <summary>
        /// Update the attribute of the guide.
        /// </summary>
        private void UpdateTargetY()
        {
            Precondition.Check(
                (m_Palette != null),
                "Guide palette not set.");

            Precondition.Check(
                (m_Guide != null),
                "Guide not set.");

            try
            {
                // Trim allows surrounding spaces; a value beyond the double range throws
                // OverflowException.
                m_Guide.TargetY = Convert.ToDouble(TargetYTextBox.Text.Trim());
                m_Palette.UpdateGuide(m_Guide);
            }
            catch (OverflowException)
            {
                CultureInfo culture = new CultureInfo(string.Empty);
                NumberFormatInfo numberFormat = culture.NumberFormat;
                numberFormat.NumberDecimalDigits = 0;
                // Shows the last accepted value with format "N" and no decimals.
                TargetYTextBox.Text = m_Guide.TargetY.ToString(STRING_FORMAT, numberFormat);

                DisplayErrorMessage(
                    RallaLia.PKM.JulietApplication.Resources.Strings.ErrorMessages.GuideTargetOutOfRange);
            }
            catch (FormatException)
            {
                CultureInfo culture = new CultureInfo(string.Empty);
                NumberFormatInfo numberFormat = culture.NumberFormat;
                numberFormat.NumberDecimalDigits = 0;
                TargetYTextBox.Text = m_Guide.TargetY.ToString(STRING_FORMAT, numberFormat);

                DisplayErrorMessage(
                    RallaLia.PKM.JulietApplication.Resources.Strings.ErrorMessages.GuideInvalidYTarget);
            }
            catch (ApplicationException err)
            {
                ErrorManager.HandleError(string.Empty, err);
            }
        }

        /// <summary>
        /// Update the Z location of the target.
        /// </summary>
        /// <param name="sender">The sender of this event.</param>
        /// <param name="unused">The un-used arguments.</param>
        private void TargetZTextBox_Leave(
            object sender,
            EventArgs unused)
        {
            // Skips validation when focus moves to Close.
            if (ActiveControl != CloseButton)
            {
                UpdateTargetZ();
            }
        }

        /// <summary>
        /// Update the Z location of the target when the user presses the return key.
        /// </summary>
        /// <param name="unused">The un-used object associated with this event.</param>
        /// <param name="eventArgument">The arguments for this event.</param>
        private void TargetZTextBox_KeyPress(
            object unused,
            KeyPressEventArgs eventArgument)
        {
            // check if return key is pressed
            uint unicodeValue = Convert.ToUInt32(eventArgument.KeyChar);
            string keyName = Enum.GetName(typeof(Keys), unicodeValue);

            if (null != keyName)
            {   // key exists. check which key is pressed.
                Keys pressedKey = (Keys) Enum.Parse(
                    typeof(Keys), Enum.GetName(typeof(Keys), unicodeValue), false);
                if (Keys.Return == pressedKey)
                {   // return is pressed
                    UpdateTargetZ();
                    TargetZTextBox.SelectAll();
                }
            }
        }

        /// <summary>
        /// Update the attribute of the guide.
        /// </summary>
        private void UpdateTargetZ()
        {
            Precondition.Check(
                (m_Palette != null),
                "Guide palette not set.");

            Precondition.Check(
                (m_Guide != null),
                "Guide not set.");

            try
            {
                // Trim allows surrounding spaces; a value beyond the double range throws
                // OverflowException.
                m_Guide.TargetZ = Convert.ToDouble(TargetZTextBox.Text.Trim());
                m_Palette.UpdateGuide(m_Guide);
            }
            catch (OverflowException)
            {
                CultureInfo culture = new CultureInfo(string.Empty);
                NumberFormatInfo numberFormat = culture.NumberFormat;
                numberFormat.NumberDecimalDigits = 0;
                // Shows the last accepted value with format "N" and no decimals.
                TargetZTextBox.Text = m_Guide.TargetZ.ToString(STRING_FORMAT, numberFormat);

                DisplayErrorMessage(
                    RallaLia.PKM.JulietApplication.Resources.Strings.ErrorMessages.GuideTargetOutOfRange);
            }
            catch (FormatException)
            {
                CultureInfo culture = new CultureInfo(string.Empty);
                NumberFormatInfo numberFormat = culture.NumberFormat;
                numberFormat.NumberDecimalDigits = 0;
                TargetZTextBox.Text = m_Guide.TargetZ.ToString(STRING_FORMAT, numberFormat);

                DisplayErrorMessage(
                    RallaLia.PKM.JulietApplication.Resources.Strings.ErrorMessages.GuideInvalidZTarget);
            }
            catch (ApplicationException err)
            {
                ErrorManager.HandleError(string.Empty, err);
            }
        }
        #endregion Targeting Vector Updation Methods

        /// <summary>
        /// Returns the equivalent angle of a given angle.
        /// The equivalent angle will be in between [-180, 180] degrees.
        /// </summary>
        /// <param name="angle">The angle in degrees.</param>
        /// <returns></returns>
        private double EquivalentAngle(double angle)
        {
            // no work
            if (Math.Abs(angle) <= 180)
            {
                // Angles already in [-180, 180] are returned unchanged, including exactly 180 and
                // -180.
                return angle;
            }

            // other angles
            double equivalentAngle = angle % 360;
            if (equivalentAngle < -180)
            {
                equivalentAngle += 360;
            }
            else if (equivalentAngle > 180)
            {
                equivalentAngle -= 360;
            }
            Postcondition.Check(
                Math.Abs(equivalentAngle) <= 180,
                "Cannot compute equivalent angle.");
            return equivalentAngle;
        }

        /// <summary>
        /// Clean up and exit the form.
        /// </summary>
        private void CleanUp()
        {
            Precondition.Check(
                (m_Palette != null),
                "Guide palette not set.");

            Precondition.Check(
                (m_Guide != null),
                "Guide not set.");

            // The listener is removed and the state restored while the event hub key is still
            // known, which is why this comes before the key is cleared.
            StopListenForViewportClick(m_EventHubKey);
            UnregisterForEventNotification(m_EventHubKey);

            // Runs last, after listening has stopped, so no late pick can change the guide once it
            // has been restored.
            CancelGuideEditing();
        }

        /// <summary>
        /// Reeset the guide to the original attributes when this dialog is cancelled.
        /// </summary>
        private void CancelGuideEditing()
        {
            m_Guide.ID = m_OldId;
            // A new vector is built from the saved components, so the restored vector holds the
            // values the guide had when the dialog opened.
            m_Guide.GuideVector =
                KnowledgeObjectContext.N3DFactory.PrimitivesFactory.CreatePoint3D(
                m_OldDirectionX, m_OldDirectionY, m_OldDirectionZ);
            m_Guide.TargetX = m_OldTargetX;
            m_Guide.TargetY = m_OldTargetY;
            m_Guide.TargetZ = m_OldTargetZ;
        }

        /// <summary>
        /// Display an error message.
        /// </summary>
        /// <param name="message">The message to be displayed.</param>
        private void DisplayErrorMessage(string message)
        {
            // Activates the dialog first, so the message box comes up in front of it.
            Focus();
            MessageBox.Show(
                message, Application.ProductName,
                MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// Stores the last state prior to this guide dialog being initialized.
        /// </summary>
        private void StoreLastState()
        {
            // ignore GuideEditMode and Selection state states
            if (!(m_Context.CurrentState & ~((KnowledgeObjectContextState) 0x1040)).Equals((KnowledgeObjectContextState) 0))
            {
                m_LastState = m_Context.CurrentState;
            }
        }

        private void OnHelpRequsted(object sender, HelpEventArgs hlpevent)
        {
            HelpManager.Instance.ProcessHelpRequest(HELP_ANCHOR);
            // Marking the request handled stops default help processing after the guide help
            // anchor has been opened.
            hlpevent.Handled = true;
        }

        /// <summary>
        /// Lets IEventAware see the form's own IsDisposed.
        /// </summary>
        bool IEventAware.IsDisposed
        {
            get { return IsDisposed; }
        }
    }
}
