/*
 * Shows one camera's longitude, latitude, rotation, zoom and target in a tool window, lets the
 * user edit them, and lets the user pick one of six preset views or a saved custom view. The
 * palette registers with an event hub under a key. A ConfigurationActivated event supplies the
 * camera and context, and until it arrives the edit handlers return early. User edits either go
 * straight to the camera or travel as ChangeZoom and ChangeCameraProperties events, and each is
 * followed by a redraw request. Incoming ZoomChanged and CameraTransformChanged events flow back
 * through UpdateCameraFieldValues, which rewrites the controls and reselects whichever preset
 * matches. IgnoreChange is set before code writes a control value, so the ValueChanged handler it
 * triggers does not push that value back into the camera.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.Exceptions;
using RallaLia.PKM.Framework.Help;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.UserInterface.Controls;
using RallaLia.PKM.JulietApplication.UserInterface.Utility;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Camera;

using SR = RallaLia.PKM.JulietApplication.Resources.Strings.JulietApplicationStrings;
using ER = RallaLia.PKM.JulietApplication.Resources.Strings.ErrorMessages;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components
{
    /// <summary>
    /// Summary description for CameraPalette.
    /// </summary>
    public class CameraPalette :
        ActivateOwnerOnClosingForm ,
        IEventAware
    {
        #region Methods and attributes that can be categorized as "initialization and disposal"

        /// <summary>
        /// Returns a boolean value indicating whether the form has been disposed.
        /// </summary>
        bool IEventAware.IsDisposed
        {
            // Forwards to the form's own disposed flag so the event hub can ask the palette
            // through the interface.
            get { return base.IsDisposed; }
        }

        /// <summary>
        /// Creates a new instance of the palette.
        /// </summary>
        public CameraPalette()
        {
            // The order matters: controls must exist before their limits are set, and the limits
            // are set before Startup attaches the ValueChanged handlers, so changing the limits
            // fires no camera update.
            InitializeComponent();
            InitializeUIBoundaries();
            SetToolTips();
            Startup();
        }

        /// <summary>
        /// Enables/disables the entire palette
        /// </summary>
        /// <param name="enabled">Enable/disable for the palette</param>
        public void SetPaletteEnabledState(bool enabled)
        {
            // The panel holds every input control, so this one switch enables or disables all of
            // them; OnVisibleChanged reads the same flag.
            LayoutPanel.Enabled = enabled;
        }

        /// <summary>
        /// Registers the Camera Palette for event notification.
        /// </summary>
        /// <param name="eventHubKey"> Name of the event hub to which the palette subscribes. </param>
        public void RegisterForEventNotification(object eventHubKey)
        {
            // Re-registering first drops the old hub's subscriptions, so the palette never listens
            // to two hubs at once; that call also nulls the key and manager, which are assigned
            // again just below.
            if ( m_EventHubKey != null )
            {
                UnregisterForEventNotification(m_EventHubKey);
            }
            m_EventHubKey = eventHubKey;
            // Every redraw request in the handlers goes through this manager, so a handler that
            // calls InvalidateRegion needs a registration first.
            m_EventFiringManager = new EventFiringManager(this, eventHubKey);

            // If no hub exists under the key, the key and manager are still stored but no events
            // are subscribed.
            EventHub hub = EventHubController.Instance[m_EventHubKey];
            if ( hub != null )
            {
                hub.RegisterAsListenerForEvent( typeof( RallaLia.PKM.Framework.Events.ConfigurationActivated ),
                    new RallaLia.PKM.Framework.Events.ConfigurationActivated.Delegate(UpdatePaletteCamera));
                hub.RegisterAsListenerForEvent( typeof( RallaLia.PKM.Framework.Events.ZoomChanged ),
                    new RallaLia.PKM.Framework.Events.ZoomChanged.Delegate(UpdateZoom));
                hub.RegisterAsListenerForEvent( typeof( RallaLia.PKM.Framework.Events.ToggleAllControls ),
                    new RallaLia.PKM.Framework.Events.ToggleAllControls.Delegate(ToggleAllControlsHandler));
                hub.RegisterAsListenerForEvent( typeof( RallaLia.PKM.Framework.Events.CameraTransformChanged ),
                    new RallaLia.PKM.Framework.Events.CameraTransformChanged.Delegate(CameraTransformChanged));
                hub.RegisterAsListenerForEvent( typeof( RallaLia.PKM.Framework.Events.ContextClosed ),
                    new RallaLia.PKM.Framework.Events.ContextClosed.Delegate(OnContextClosed));
            }
        }

        /// <summary>
        /// Unregisters the Camera Palette for event notification.
        /// </summary>
        /// <param name="eventHubKey"> Name of the event hub to which the palette subscribes. </param>
        public void UnregisterForEventNotification(object eventHubKey)
        {
            EventHub hub = EventHubController.Instance[eventHubKey];
            if ( hub != null )
            {
                hub.UnRegisterAsListenerForEvent( typeof( RallaLia.PKM.Framework.Events.ConfigurationActivated ),
                    new RallaLia.PKM.Framework.Events.ConfigurationActivated.Delegate(UpdatePaletteCamera));
                hub.UnRegisterAsListenerForEvent( typeof( RallaLia.PKM.Framework.Events.ZoomChanged ),
                    new RallaLia.PKM.Framework.Events.ZoomChanged.Delegate(UpdateZoom));
                hub.UnRegisterAsListenerForEvent( typeof( RallaLia.PKM.Framework.Events.ToggleAllControls ),
                    new RallaLia.PKM.Framework.Events.ToggleAllControls.Delegate(ToggleAllControlsHandler));
                hub.UnRegisterAsListenerForEvent( typeof( RallaLia.PKM.Framework.Events.CameraTransformChanged ),
                    new RallaLia.PKM.Framework.Events.CameraTransformChanged.Delegate(CameraTransformChanged));
                hub.UnRegisterAsListenerForEvent( typeof( RallaLia.PKM.Framework.Events.ContextClosed ),
                    new RallaLia.PKM.Framework.Events.ContextClosed.Delegate(OnContextClosed));
            }
            // After this, RegisterForEventNotification must run again before any handler that uses
            // m_EventFiringManager.
            m_EventHubKey = null;
            eventHubKey = null;
            m_EventFiringManager = null;
        }

        /// <summary>
        /// Dispose of unmanaged resources
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if ( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Display the camera values if the palette is enabled.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // The refresh runs on both show and hide, but only when a camera is held, because
            // UpdateCameraFieldValues reads m_Camera without a null check.
            if ( LayoutPanel.Enabled && m_Camera != null )
            {
                UpdateCameraFieldValues();
            }
        }

        #region Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof ( CameraPalette ));
            this.LongitudeNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.ZoomNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.LatitudeNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.RotationNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.TopSeparator = new System.Windows.Forms.GroupBox();
            this.PresetLabel = new System.Windows.Forms.Label();
            this.PresetsComboBox = new System.Windows.Forms.ComboBox();
            this.TargetXTextBox = new System.Windows.Forms.TextBox();
            this.TargetYTextBox = new System.Windows.Forms.TextBox();
            this.TargetZTextBox = new System.Windows.Forms.TextBox();
            this.m_DeleteButton = new System.Windows.Forms.Button();
            this.m_CaptureButton = new System.Windows.Forms.Button();
            this.TargetLabel = new System.Windows.Forms.Label();
            this.BottomSeparator = new System.Windows.Forms.GroupBox();
            this.LayoutPanel = new System.Windows.Forms.Panel();
            this.LatitudeLabel = new System.Windows.Forms.Label();
            this.LongitudeLabel = new System.Windows.Forms.Label();
            this.RotationLabel = new System.Windows.Forms.Label();
            this.ZoomLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize) (this.LongitudeNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize) (this.ZoomNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize) (this.LatitudeNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize) (this.RotationNumericUpDown)).BeginInit();
            this.LayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // LongitudeNumericUpDown
            // 
            this.LongitudeNumericUpDown.DecimalPlaces = 1;
            this.LongitudeNumericUpDown.Increment = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            resources.ApplyResources(this.LongitudeNumericUpDown, "LongitudeNumericUpDown");
            this.LongitudeNumericUpDown.Name = "LongitudeNumericUpDown";
            // 
            // ZoomNumericUpDown
            // 
            resources.ApplyResources(this.ZoomNumericUpDown, "ZoomNumericUpDown");
            this.ZoomNumericUpDown.Maximum = new decimal(new int[] {
            Int32.MaxValue,
            0,
            0,
            0});
            this.ZoomNumericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.ZoomNumericUpDown.Name = "ZoomNumericUpDown";
            this.ZoomNumericUpDown.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            // 
            // LatitudeNumericUpDown
            // 
            this.LatitudeNumericUpDown.DecimalPlaces = 1;
            this.LatitudeNumericUpDown.Increment = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            resources.ApplyResources(this.LatitudeNumericUpDown, "LatitudeNumericUpDown");
            this.LatitudeNumericUpDown.Name = "LatitudeNumericUpDown";
            // 
            // RotationNumericUpDown
            // 
            resources.ApplyResources(this.RotationNumericUpDown, "RotationNumericUpDown");
            this.RotationNumericUpDown.Name = "RotationNumericUpDown";
            // 
            // TopSeparator
            // 
            resources.ApplyResources(this.TopSeparator, "TopSeparator");
            this.TopSeparator.Name = "TopSeparator";
            this.TopSeparator.TabStop = false;
            // 
            // PresetLabel
            // 
            resources.ApplyResources(this.PresetLabel, "PresetLabel");
            this.PresetLabel.Name = "PresetLabel";
            // 
            // PresetsComboBox
            // 
            this.PresetsComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.PresetsComboBox, "PresetsComboBox");
            this.PresetsComboBox.Name = "PresetsComboBox";
            this.PresetsComboBox.DropDown += new System.EventHandler(this.PresetsComboBox_DropDown);
            this.PresetsComboBox.DropDownClosed += new System.EventHandler(this.PresetsComboBox_DropDownClosed);
            // 
            // TargetXTextBox
            // 
            resources.ApplyResources(this.TargetXTextBox, "TargetXTextBox");
            this.TargetXTextBox.Name = "TargetXTextBox";
            this.TargetXTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TargetXTextBox_KeyDown);
            this.TargetXTextBox.Validated += new System.EventHandler(this.TargetXTextBox_AfterExitEditMode);
            // 
            // TargetYTextBox
            // 
            resources.ApplyResources(this.TargetYTextBox, "TargetYTextBox");
            this.TargetYTextBox.Name = "TargetYTextBox";
            this.TargetYTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TargetYTextBox_KeyDown);
            this.TargetYTextBox.Validated += new System.EventHandler(this.TargetYTextBox_AfterExitEditMode);
            // 
            // TargetZTextBox
            // 
            resources.ApplyResources(this.TargetZTextBox, "TargetZTextBox");
            this.TargetZTextBox.Name = "TargetZTextBox";
            this.TargetZTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TargetZTextBox_KeyDown);
            this.TargetZTextBox.Validated += new System.EventHandler(this.TargetZTextBox_AfterExitEditMode);
            // 
            // m_DeleteButton
            // 
            resources.ApplyResources(this.m_DeleteButton, "m_DeleteButton");
            this.m_DeleteButton.Name = "m_DeleteButton";
            this.m_DeleteButton.Click += new System.EventHandler(this.m_DeleteButton_Click);
            // 
            // m_CaptureButton
            // 
            resources.ApplyResources(this.m_CaptureButton, "m_CaptureButton");
            this.m_CaptureButton.Name = "m_CaptureButton";
            this.m_CaptureButton.Click += new System.EventHandler(this.m_CaptureButton_Click);
            // 
            // TargetLabel
            // 
            resources.ApplyResources(this.TargetLabel, "TargetLabel");
            this.TargetLabel.Name = "TargetLabel";
            // 
            // BottomSeparator
            // 
            resources.ApplyResources(this.BottomSeparator, "BottomSeparator");
            this.BottomSeparator.Name = "BottomSeparator";
            this.BottomSeparator.TabStop = false;
            // 
            // LayoutPanel
            // 
            this.LayoutPanel.Controls.Add(this.BottomSeparator);
            this.LayoutPanel.Controls.Add(this.TargetLabel);
            this.LayoutPanel.Controls.Add(this.m_DeleteButton);
            this.LayoutPanel.Controls.Add(this.m_CaptureButton);
            this.LayoutPanel.Controls.Add(this.TargetZTextBox);
            this.LayoutPanel.Controls.Add(this.TargetYTextBox);
            this.LayoutPanel.Controls.Add(this.TargetXTextBox);
            this.LayoutPanel.Controls.Add(this.PresetsComboBox);
            this.LayoutPanel.Controls.Add(this.LatitudeLabel);
            this.LayoutPanel.Controls.Add(this.LongitudeLabel);
            this.LayoutPanel.Controls.Add(this.RotationLabel);
            this.LayoutPanel.Controls.Add(this.ZoomLabel);
            this.LayoutPanel.Controls.Add(this.PresetLabel);
            this.LayoutPanel.Controls.Add(this.TopSeparator);
            this.LayoutPanel.Controls.Add(this.RotationNumericUpDown);
            this.LayoutPanel.Controls.Add(this.LatitudeNumericUpDown);
            this.LayoutPanel.Controls.Add(this.ZoomNumericUpDown);
            this.LayoutPanel.Controls.Add(this.LongitudeNumericUpDown);
            resources.ApplyResources(this.LayoutPanel, "LayoutPanel");
            this.LayoutPanel.Name = "LayoutPanel";
            // 
            // LatitudeLabel
            // 
            this.LatitudeLabel.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.Camera_Latitude;
            resources.ApplyResources(this.LatitudeLabel, "LatitudeLabel");
            this.LatitudeLabel.Name = "LatitudeLabel";
            // 
            // LongitudeLabel
            // 
            this.LongitudeLabel.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.Camera_Longitude;
            resources.ApplyResources(this.LongitudeLabel, "LongitudeLabel");
            this.LongitudeLabel.Name = "LongitudeLabel";
            // 
            // RotationLabel
            // 
            this.RotationLabel.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.Camera_Rotation;
            resources.ApplyResources(this.RotationLabel, "RotationLabel");
            this.RotationLabel.Name = "RotationLabel";
            // 
            // ZoomLabel
            // 
            this.ZoomLabel.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.Camera_Zoom;
            resources.ApplyResources(this.ZoomLabel, "ZoomLabel");
            this.ZoomLabel.Name = "ZoomLabel";
            // 
            // CameraPalette
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.LayoutPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CameraPalette";
            this.ShowInTaskbar = false;
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.OnHelpRequested);
            ((System.ComponentModel.ISupportInitialize) (this.LongitudeNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize) (this.ZoomNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize) (this.LatitudeNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize) (this.RotationNumericUpDown)).EndInit();
            this.LayoutPanel.ResumeLayout(false);
            this.LayoutPanel.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        ///<summary>
        /// UI instance references
        ///</summary>
        #region UI instance references
        private NumericUpDown ZoomNumericUpDown;
        private Label PresetLabel;
        private Label ZoomLabel;
        private Label RotationLabel;
        private NumericUpDown LongitudeNumericUpDown;
        private NumericUpDown LatitudeNumericUpDown;
        private NumericUpDown RotationNumericUpDown;
        private ComboBox PresetsComboBox;
        private Label LongitudeLabel;
        private Label LatitudeLabel;
        /// <summary>
        /// Container of every input control; SetPaletteEnabledState and ToggleAllControlsHandler
        /// toggle it as a whole.
        /// </summary>
        private Panel LayoutPanel;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components;
        private Button m_DeleteButton;
        private Button m_CaptureButton;
        private Label TargetLabel;
        private GroupBox TopSeparator;
        private GroupBox BottomSeparator;
        private TextBox TargetXTextBox; 
        private TextBox TargetYTextBox;
        private TextBox TargetZTextBox;
        #endregion

        /// <summary>
        /// Used to update the UI / Invoke events CANNOT BE AFFECTED BY NUP CHANGES!
        /// </summary>
        private EventFiringManager m_EventFiringManager;

        ///<summary>
        ///<para>Property used to inform the palette that modification of a model
        ///definition is in progress. The palette must stop supporting 3D camera's
        ///it cannot save a custom view in this state</para>
        ///</summary>
        public bool IsInModelEdit
        {
            // Setting this does not update the buttons by itself; the next preset change, capture
            // or field refresh applies it, and while it is true those paths leave Capture and
            // Delete disabled.
            get { return m_IsInModelEdit; }
            set { m_IsInModelEdit = value; }
        }

        /// <summary>
        /// Useful for getting event registration key
        /// </summary>
        public object EventHubKey
        {
            // Null before registration and after unregistration; ChangeCameraPreset looks up the
            // hub through it.
            get { return m_EventHubKey; }
        }


        /// <summary>
        /// Set the target for the camera.
        /// It is necessary for the mobiliser which cannot stay synched to the 
        /// distant target that cannot be seen properly as the part moves.
        /// </summary>
        public RallaLia.Extensibility.N3D.IPoint3D Target
        {
            set
            {
                // Ignored when no camera is held, that is before ConfigurationActivated or after
                // ContextClosed; the target text boxes are not refreshed here.
                if ( m_Camera != null )
                {
                    m_Camera.Target = value;
                }
            }
        }
        #endregion Methods and attributes that can be categorized as "initialization and disposal"
        #region Fields and properties that can be categorized as "user input handling"


        ///<summary>
        /// IgnoreChange tells if any events caused by code should be ignored.
        ///</summary>
        private bool IgnoreChange
        {
            // Code that writes a numeric control sets this to true first; the ValueChanged handler
            // then skips the camera update and clears it, so one write suppresses one handler
            // pass.
            get { return m_IgnoreChange; }
            set { m_IgnoreChange = value; }
        }

        /// <summary>
        /// Maps the id of each custom view to its entry in the presets list.
        /// </summary>
        private Hashtable m_ViewToListItemMap = new Hashtable();

        /// <summary>
        /// Index of the "no selection" entry in the presets list, if present.
        /// </summary>
        private int m_NoSelectionIndex = DefaultNoSelectionIndex;

        #endregion Fields and properties that can be categorized as "user input handling"

        #region Methods and event handlers that can be categorized as "initialization"

        /// <summary>
        /// Sets the min,max bounds for the UI components (Numericupdown)
        /// </summary>
        private void InitializeUIBoundaries()
        {
            // Longitude and rotation controls accept one degree beyond the validated range, here
            // ±361 against ±360. A typed 360.5 therefore reaches the handler and is rejected with
            // an error message instead of being silently clamped by the control.
            LongitudeNumericUpDown.Maximum = (decimal)( MaxLongitudeInput + 1d );
            LongitudeNumericUpDown.Minimum = (decimal)( -MaxLongitudeInput - 1d );
            RotationNumericUpDown.Maximum = (decimal)( MaxRotationInput + 1d );
            RotationNumericUpDown.Minimum = (decimal)( -MaxRotationInput - 1d );
            // Latitude has no such margin: the control itself clamps to ±90, the same range the
            // handler checks.
            LatitudeNumericUpDown.Maximum = (decimal)MaxLatitudeInput;
            LatitudeNumericUpDown.Minimum = (decimal)( -MaxLatitudeInput );
        }
        /// <summary>
        /// PresetsComboBox_DropDown Event Handler
        /// </summary>
        private void PresetsComboBox_DropDown( object sender, EventArgs e )
        {
            // The "no selection" placeholder is taken out while the list is open so the user
            // cannot pick it; the index goes back to -1 to record that it is absent.
            if ( m_NoSelectionIndex != DefaultNoSelectionIndex )
            {
                PresetsComboBox.Items.RemoveAt( m_NoSelectionIndex );		
                m_NoSelectionIndex = DefaultNoSelectionIndex;
            }
        }

        /// <summary>
        /// PresetsComboBox_DropDownClosed Event Handler
        /// </summary>
        private void PresetsComboBox_DropDownClosed( object sender, EventArgs e )
        {
            // If the list closes with nothing chosen, the placeholder is appended again; Items.Add
            // returns its new index, which is stored and selected.
            if ( 
                PresetsComboBox.SelectedIndex == DefaultNoSelectionIndex )
            {
                m_NoSelectionIndex = PresetsComboBox.Items.Add( SR.NoSelection );
                PresetsComboBox.SelectedIndex = m_NoSelectionIndex;
            }
        }

        /// <summary>
        /// Raised when 'Capture' button is pressed.
        /// It adds the view to the gat list and then unsets
        /// the Selected Item in Combo
        /// </summary>
        private void m_CaptureButton_Click(
            object sender,
            EventArgs unused )
        {
            // The dialog receives the current context and is disposed when the block ends, whether
            // or not the user confirms.
            using ( CaptureCameraViewDialog dialog = new CaptureCameraViewDialog( m_CurrentContext ) )
            {
                if ( dialog.ShowDialog( this ) == DialogResult.OK )
                {
                    String newViewName = dialog.NewViewName;
                    // The view is built from the values shown in the controls, including the
                    // target text rounded to two decimals, not from the camera's raw values.
                    CameraViewProperties newView = CreateNewView( newViewName );

                    // The view is stored both on the camera and in the configuration's camera data
                    // manager; the Delete button removes it from both.
                    m_Camera.AddCustomView( newView );
                    m_CurrentContext.ActiveConfiguration.CameraDataManager.AddNewCameraSetting( newView );
                    String viewName = newView.viewId;
                    // The combo entry is the view id itself, and the map records id to entry;
                    // Hashtable.Add throws if that id is already mapped.
                    PresetsComboBox.Items.Add( viewName );
                    m_ViewToListItemMap.Add( newView.viewId, viewName );
                    // The new entry now matches the camera, so Capture is turned off and Delete is
                    // allowed unless a model edit is in progress.
                    PresetsComboBox.SelectedItem = viewName;
                    m_CaptureButton.Enabled = false;
                    m_DeleteButton.Enabled = !m_IsInModelEdit;
                }
            }
        }

        /// <summary>
        /// Deletes the user defined camera view
        /// </summary>
        private void m_DeleteButton_Click(
            object sender,
            EventArgs unused )
        {
            // Reads the selection as a string; the entries are preset names, view ids or the
            // placeholder text.
            String cameraViewToDelete = PresetsComboBox.SelectedItem as String;

            m_Camera.DeleteCustomView( cameraViewToDelete );
            m_CurrentContext.ActiveConfiguration.CameraDataManager.DeleteCameraSetting( cameraViewToDelete );


            m_ViewToListItemMap.Remove( cameraViewToDelete );
            // The index is read before removal so the placeholder index can follow the shift. For
            // example, with the placeholder at 8 and the deleted view at 7, the placeholder moves
            // to 7.
            int removedIndex = PresetsComboBox.SelectedIndex;
            PresetsComboBox.Items.Remove( PresetsComboBox.SelectedItem );
            if ( removedIndex != DefaultNoSelectionIndex && m_NoSelectionIndex > removedIndex )
            {
                m_NoSelectionIndex--;
            }
            // After deletion the palette falls back to the Front preset, and ChangeCameraPreset
            // then applies it to the camera and refreshes the fields.
            PresetsComboBox.SelectedItem = SR.Front;

            ChangeCameraPreset();
            PresetsComboBox.Focus();
        }

        /// <summary>
        /// This function is invoked when the event "ToggleAllControls" arrives.
        /// This event asks the control to either enable or disable all the
        /// controls in it and let the MobiliserView form launch its own PMBusyDialog.
        /// </summary>
        private void ToggleAllControlsHandler(
            object sender,
            RallaLia.PKM.Framework.Events.ToggleAllControls.Arguments arguments )
        {
            // Enabling or disabling the panel toggles every input at once, matching
            // SetPaletteEnabledState.
            LayoutPanel.Enabled = arguments.ValueObject.AllControlsEnabled;
        }

        /// <summary>
        /// To properly handle the TabOrder
        /// </summary>
        private void Startup()
        {
            // Do not set the tabstop for groupboxes
            TopSeparator.TabStop = false;
            // Group boxes are only visual separators, so they are kept out of the tab order.
            BottomSeparator.TabStop = false;

            // Reset the tab order field for label controls, they cannot be given focus
            foreach ( Control c in Controls )
            {
                if ( c.GetType() == typeof ( Label ) )
                {
                    c.TabStop = false;
                }
            }
                
            // No camera is held yet at construction, so selecting Front here only sets the list
            // and changes no camera.
            AddPredefinedViewsToViewsDropdown();
            PresetsComboBox.SelectedItem = SR.Front;

            // SelectionChangeCommitted fires only for user selections, so the SelectedItem
            // assignments made by code in UpdateCameraFieldValues do not reapply a preset.
            PresetsComboBox.SelectionChangeCommitted += new EventHandler( PresetsComboBox_AfterCloseUp );
            // Up and Down keys are handled by PresetsComboBox_KeyDown so each step applies a
            // preset right away.
            PresetsComboBox.KeyDown += new KeyEventHandler( PresetsComboBox_KeyDown );

            // ValueChanged drives camera updates; these handlers are attached only after
            // InitializeUIBoundaries, so setting the limits did not run them.
            LongitudeNumericUpDown.ValueChanged += new EventHandler(
                LongitudeNumericUpDown_ValueChanged );
            LatitudeNumericUpDown.ValueChanged += new EventHandler(
                LatitudeNumericUpDown_ValueChanged );
            RotationNumericUpDown.ValueChanged += new EventHandler(
                RotationNumericUpDown_ValueChanged );
            ZoomNumericUpDown.ValueChanged += new EventHandler(
                ZoomNumericUpDown_ValueChanged );

            // The same handlers also run on focus loss. Each one first compares the camera value
            // with the control value, so a repeat call with nothing changed leaves the camera
            // alone.
            LongitudeNumericUpDown.LostFocus += new EventHandler(
                LongitudeNumericUpDown_ValueChanged );
            LatitudeNumericUpDown.LostFocus += new EventHandler(
                LatitudeNumericUpDown_ValueChanged );
            RotationNumericUpDown.LostFocus += new EventHandler(
                RotationNumericUpDown_ValueChanged );
            ZoomNumericUpDown.LostFocus += new EventHandler(
                ZoomNumericUpDown_ValueChanged );
        }

        /// <summary>
        /// Sets the tool tip for the UI components (Icons)
        /// </summary>
        private void SetToolTips()
        {
            // Set the Zoom tooltip
            ToolTip zoomToolTip = new ToolTip();
            // Each icon label gets its own ToolTip; ShowAlways lets the tip show even when the
            // palette window is not active.
            zoomToolTip.Active = true;
            zoomToolTip.ShowAlways = true;
            zoomToolTip.SetToolTip( ZoomLabel, SR.Zoom );

            // Set the Rotation tooltip
            ToolTip rotationToolTip = new ToolTip();
            rotationToolTip.Active = true;
            rotationToolTip.ShowAlways = true;
            rotationToolTip.SetToolTip( RotationLabel, SR.Rotation );

            // Set the Longitude tooltip
            ToolTip longitudeToolTip = new ToolTip();
            longitudeToolTip.Active = true;
            longitudeToolTip.ShowAlways = true;
            longitudeToolTip.SetToolTip( LongitudeLabel, SR.Longitude );

            // Set the Latitude tooltip
            ToolTip latitudeToolTip = new ToolTip();
            latitudeToolTip.Active = true;
            latitudeToolTip.ShowAlways = true;
            latitudeToolTip.SetToolTip( LatitudeLabel, SR.Latitude );
        }
        
        #endregion Methods and event handlers that can be categorized as "initialization"

        #region Methods and event handlers that can be categorized as "UpdateCamera"
        /// <summary>
        /// Event handler for rotation numericUpDown.
        /// </summary>
        private void RotationNumericUpDown_ValueChanged(
            object sender,
            EventArgs unused )
        {
            // Without an active configuration there is no camera to edit, so the change is
            // ignored.
            if ( m_CurrentContext == null || m_CurrentContext.ActiveConfiguration == null )
            {
                return;
            }
            try
            {
                // A pass with IgnoreChange set came from code, not the user, and is skipped; the
                // flag is then cleared below.
                if ( !IgnoreChange && m_Camera != null &&
                     m_Camera.Rotation != (double)RotationNumericUpDown.Value )
                {
                    double updatedRotation = Convert.ToDouble(
                        RotationNumericUpDown.Value );

                    // Because the control allows ±361, values between 360 and 361 in magnitude get
                    // this far and are rejected here.
                    if ( updatedRotation < -MaxRotationInput ||
                         updatedRotation > MaxRotationInput )
                    {
                        throw new ArgumentException();
                    }

                    // Out-of-range angles are folded into -180..180 before storing; for example
                    // 270 is stored as -90.
                    updatedRotation = EquivalentAngle( updatedRotation );

                    m_Camera.Rotation = updatedRotation;
                    m_EventFiringManager.InvalidateRegion( InvalidateRegion.InvalidateAll );
                }
                // The flag is cleared whether or not the update was skipped, so a code write
                // suppresses only the handler pass it triggers.
                IgnoreChange = false;
            }
            catch ( ArgumentException )
            {
                // The flag is set before restoring the control to the camera's rotation, so the
                // handler pass caused by that restore does not write to the camera again.
                IgnoreChange = true;
                RotationNumericUpDown.Value=
                    (decimal)m_Camera.Rotation;
                // The same maximum fills both placeholders of the message, for the lower and the
                // upper bound.
                DisplayError(
                    String.Format(
                        ER.CameraPaletteInvalidRotation,
                        MaxRotationInput.ToString(),
                        MaxRotationInput.ToString() ) );

            }
        }

        /// <summary>
        /// Event handler for latitude numericUpDown.
        /// </summary>
        private void LatitudeNumericUpDown_ValueChanged(
            object sender,
            EventArgs unused )
        {
            // No active configuration means no camera to edit, so the change is ignored.
            if ( m_CurrentContext == null || m_CurrentContext.ActiveConfiguration == null )
            {
                return;
            }
            try
            {
                // Skips passes caused by code writes; the exact comparison means an unchanged
                // value is not written again.
                if ( !IgnoreChange && m_Camera != null &&
                     m_Camera.Latitude != (double)LatitudeNumericUpDown.Value )
                {
                    double updatedLatitude = Convert.ToDouble(
                        LatitudeNumericUpDown.Value);

                    // The control already clamps to ±90, so this check mirrors the control's own
                    // limits.
                    if ( updatedLatitude < -MaxLatitudeInput || updatedLatitude >
                                                                MaxLatitudeInput )
                    {
                        throw new ArgumentException();
                    }

                    m_Camera.Latitude = updatedLatitude;
                    m_EventFiringManager.InvalidateRegion( InvalidateRegion.InvalidateAll );
                }
                IgnoreChange = false;
            }
            catch ( ArgumentException )
            {
                IgnoreChange = true;
                // The restored value is snapped by AngleToDisplay, so a camera latitude within
                // 0.15 of a multiple of 90 shows as that multiple.
                LatitudeNumericUpDown.Value =
                    (decimal)AngleToDisplay( m_Camera.Latitude );
                DisplayError(
                    String.Format(
                        ER.CameraPaletteInvalidLatitude,
                        MaxLatitudeInput.ToString(),
                        MaxLatitudeInput.ToString() ) );
            }
        }

        /// <summary>
        /// Event handler for longitude numericUpDown.
        /// </summary>
        private void LongitudeNumericUpDown_ValueChanged(
            object sender,
            EventArgs unused )
        {
            // No active configuration means no camera to edit, so the change is ignored.
            if ( m_CurrentContext == null || m_CurrentContext.ActiveConfiguration == null )
            {
                return;
            }
            try
            {
                // Skips passes caused by code writes and values equal to the camera's longitude.
                if ( !IgnoreChange && m_Camera != null &&
                     m_Camera.Longitude != (double)LongitudeNumericUpDown.Value )
                {
                    double updatedLongitude = Convert.ToDouble(
                        LongitudeNumericUpDown.Value);

                    // Values between 360 and 361 in magnitude pass the control's ±361 limits and
                    // are rejected here.
                    if ( updatedLongitude < -MaxLongitudeInput || updatedLongitude > MaxLongitudeInput )
                    {
                        throw new ArgumentException();
                    }

                    m_Camera.Longitude = updatedLongitude;
                    m_EventFiringManager.InvalidateRegion( InvalidateRegion.InvalidateAll );
                }
                IgnoreChange = false;
            }
            catch ( ArgumentException )
            {
                IgnoreChange = true;
                // The control is reset to the camera's longitude, snapped by AngleToDisplay, with
                // IgnoreChange set so the reset does not loop back into the camera.
                LongitudeNumericUpDown.Value =
                    (decimal)AngleToDisplay(m_Camera.Longitude);
                DisplayError(
                    String.Format(
                        ER.CameraPaletteInvalidLongitude,
                        MaxLongitudeInput.ToString(),
                        MaxLongitudeInput.ToString() ) );
            }
        }

        /// <summary>
        /// Event handler for Zoom numericUpDown.
        /// </summary>
        private void ZoomNumericUpDown_ValueChanged(
            object sender,
            EventArgs unused )
        {
            // No active configuration means no camera to zoom, so the change is ignored.
            if ( m_CurrentContext == null || m_CurrentContext.ActiveConfiguration == null )
            {
                return;
            }

            try
            {
                // Zoom uses a tolerance of 0.05 instead of exact equality, so tiny differences
                // left over from rounding do not fire a new zoom request.
                if ( !IgnoreChange && m_Camera != null
                     && Math.Abs( m_Camera.Zoom - (double)ZoomNumericUpDown.Value ) > (double)Epsilon
                     && m_CurrentContext != null )
                {
                    double updatedZoom = Convert.ToDouble( ZoomNumericUpDown.Value );

                    // Zoom is not assigned to the camera here but sent as a ChangeZoom event
                    // through the hub; the catch blocks below handle the zoom-limit exceptions
                    // raised along this path.
                    EventHubController.Instance[m_EventHubKey].Events[
                        typeof( RallaLia.PKM.Framework.Events.ChangeZoom )].Invoke(
                            this,
                            new RallaLia.PKM.Framework.Events.ChangeZoom.Arguments(
                                new RallaLia.PKM.Framework.Events.ChangeZoom.Arguments.Values(
                                    m_Camera,
                                    updatedZoom,
                                    false,
                                    new Point( -1, -1 ),
                                    m_CurrentContext ) ) );
                    // Refreshes all fields from the camera after the request, so the control shows
                    // the zoom the camera actually ended up with.
                    UpdateCameraFieldValues();
                }
                IgnoreChange = false;
            }
            catch ( ZoomLevelExceededException )
            {
                DisplayError( ER.CameraCannotZoomInFurther );
            }
            catch ( ZoomLevelLowerLimitExceededException )
            {
                DisplayError( ER.CameraCannotZoomOutFurther );
            }
            catch ( ArgumentException )
            {
                // On an argument error the control is put back to the camera's zoom under
                // IgnoreChange, so the reset triggers no second request.
                IgnoreChange = true;
                ZoomNumericUpDown.Value = (decimal)m_Camera.Zoom;
                DisplayError( ER.PositiveNumberNeededForZoom );
            }
        }

        /// <summary>
        /// Event handler for "ConfigurationActivated" event.
        /// This function is invoked when the user activates a different
        /// document normally by selecting a different document tab.
        /// </summary>
        private void UpdatePaletteCamera(
            object sender,
            RallaLia.PKM.Framework.Events.ConfigurationActivated.Arguments configurationActivatedArgument )
        {
            // The event carries the newly active document's context; a null context keeps the
            // previous camera and context, and only the redraw in finally runs.
            IKnowledgeObjectContext context = configurationActivatedArgument.ValueObject.Context;
            try
            {
                if ( context != null )
                {
                    IViewport viewport = context.ActiveViewport;
                    Postcondition.Check( viewport != null, "Invalid viewport given" );
                    // keep a reference to active camera and use it to initialize the UI
                    m_Camera = viewport.ActiveCamera;
                    Postcondition.Check( m_Camera != null, "Invalid camera given" );
                    m_CurrentContext = context;
                    // AddPredefinedViewsToViewsDropdown clears every list entry, so the id map and
                    // the placeholder index must be reset with it or they would point at removed
                    // entries.
                    m_ViewToListItemMap.Clear();
                    m_NoSelectionIndex = DefaultNoSelectionIndex;
                    
                    // The six presets come first and the custom views are appended after them, in
                    // the data manager's enumeration order.
                    AddPredefinedViewsToViewsDropdown();
                    AddCustomViewsToViewsDropdown();

                    // The camera's current view is captured here; its zoom is sent again below
                    // after the fields are refreshed.
                    CameraViewProperties cvp =
                        m_Camera.CurrentView;

                    // Updates the controls and the selected preset to match the newly active
                    // camera.
                    UpdateCameraFieldValues();

                    if ( m_CurrentContext != null )
                    {
                        EventHub hub = EventHubController.Instance[m_EventHubKey];
                        if ( hub != null)
                        {
                            // Resends the view's stored zoom through ChangeZoom so the zoom
                            // listeners match the newly active camera.
                            hub.Events[typeof( RallaLia.PKM.Framework.Events.ChangeZoom )].Invoke( 
                                this, 
                                new RallaLia.PKM.Framework.Events.ChangeZoom.Arguments(
                                    new RallaLia.PKM.Framework.Events.ChangeZoom.Arguments.Values(
                                        m_Camera, 
                                        cvp.zoom,
                                        false,
                                        new Point( -1, -1 ), 
                                        m_CurrentContext ) ) );
                        }
                    }
                }
            }
            catch ( ZoomLevelExceededException )
            {
                DisplayError( ER.CameraCannotZoomInFurther );
            }
            catch ( ZoomLevelLowerLimitExceededException )
            {
                DisplayError( ER.CameraCannotZoomOutFurther );
            }
            finally
            {
                // The redraw runs even when the context was null or a zoom limit was hit; it needs
                // a prior registration, since that is what creates m_EventFiringManager.
                m_EventFiringManager.InvalidateRegion( InvalidateRegion.InvalidateAll );
            }

        }

        /// <summary>
        /// Handle zoom event and set the new value.
        /// </summary>
        private void UpdateZoom(
            object sender,
            RallaLia.PKM.Framework.Events.ZoomChanged.Arguments zoomChangedArguments )
        {
            try
            {
                // Zoom changes for any camera other than the palette's own are ignored.
                if ( zoomChangedArguments.ValueObject.Camera == m_Camera )
                {
                    double newZoom = zoomChangedArguments.ValueObject.NewZoom;

                    // If this is a relative zoom, multiply the current zoom value
                    // by the relative parameter, generating the new zoom.
                    if ( zoomChangedArguments.ValueObject.IsRelative )
                    {
                        // For example, a relative factor of 2 with the control at 100 gives 200.
                        newZoom *= (double)ZoomNumericUpDown.Value;
                    }

                    // If the modified new zoom value is lower than the
                    // minimum value of the Zoom control, we consider this action
                    // passed the lower limit of zooming and set it to be the minimal value of
                    // the zooming the system can support
                    if ( newZoom <= (double)ZoomNumericUpDown.Minimum )
                    {
                        // Any result at or below the control minimum of 1 is turned into an
                        // absolute ChangeZoom request for exactly 1. For example, a factor of 0.5
                        // at zoom 1 gives 0.5, so 1 is requested instead.
                        RallaLia.PKM.Framework.Events.ChangeZoom.Arguments.Values newValues =
                            new RallaLia.PKM.Framework.Events.ChangeZoom.Arguments.Values(
                                m_Camera,
                                (double)ZoomNumericUpDown.Minimum,
                                false,
                                new Point( -1, -1 ),
                                m_CurrentContext );

                        EventHubController.Instance[m_EventHubKey].Events[
                            typeof( RallaLia.PKM.Framework.Events.ChangeZoom )].Invoke( 
                                this,
                                new RallaLia.PKM.Framework.Events.ChangeZoom.Arguments( newValues ) );
                    }
                    else if ( newZoom != (double)ZoomNumericUpDown.Value )
                    {
                        // Setting the flag first keeps ZoomNumericUpDown_ValueChanged from sending
                        // this zoom back as another ChangeZoom request.
                        IgnoreChange = true;
                        ZoomNumericUpDown.Value = (decimal)newZoom;
                    }
                    
                }
            }
            catch ( ZoomLevelExceededException )
            {
                DisplayError( ER.CameraCannotZoomInFurther );
            }
            catch ( ZoomLevelLowerLimitExceededException )
            {
                DisplayError( ER.CameraCannotZoomOutFurther );
            }
        }

        /// <summary>
        /// Handler to retrieve the state of the camera and update palette with this info.
        /// </summary>
        private void CameraTransformChanged(
            object sender,
            RallaLia.PKM.Framework.Events.CameraTransformChanged.Arguments cameraTransformChangedArguments )
        {
            // Transform changes for other cameras are ignored; the palette only mirrors its own
            // camera.
            if ( cameraTransformChangedArguments.ValueObject.Camera == m_Camera )
            {
                UpdateCameraFieldValues();
            }
        }

        /// <summary>
        /// This method updates the display values to reflect the
        /// corresponding values of the current camera.
        /// </summary>
        private void UpdateCameraFieldValues()
        {
            // Compares the raw camera value but writes the snapped one. For example, a longitude
            // of 89.93 has a remainder of 89.93 modulo 90; 90 - 89.93 = 0.07 is within 0.15, so
            // the control shows 90.
            if ( m_Camera.Longitude != (double)LongitudeNumericUpDown.Value )
            {
                IgnoreChange = true;
                LongitudeNumericUpDown.Value = (decimal)AngleToDisplay( m_Camera.Longitude );
            }
            if ( m_Camera.Latitude != (double)LatitudeNumericUpDown.Value )
            {
                IgnoreChange = true;
                LatitudeNumericUpDown.Value = (decimal)AngleToDisplay( m_Camera.Latitude );
            }
            if ( m_Camera.Rotation != (double)RotationNumericUpDown.Value )
            {
                IgnoreChange = true;
                // Rotation is folded into -180..180 rather than snapped to multiples of 90.
                RotationNumericUpDown.Value = (decimal)EquivalentAngle( m_Camera.Rotation );
            }
            if ( m_Camera.Zoom != (double)ZoomNumericUpDown.Value )
            {
                IgnoreChange = true;
                ZoomNumericUpDown.Value = (decimal)m_Camera.Zoom;
            }
            // The target boxes hold values rounded to two decimals; MapValuesToUserDefinedView and
            // CreateNewView read these texts back, so they work at that precision.
            TargetXTextBox.Text = RoundToTwoDecimalPoint(m_Camera.Target.X).ToString();
            TargetYTextBox.Text = RoundToTwoDecimalPoint(m_Camera.Target.Y).ToString();
            TargetZTextBox.Text = RoundToTwoDecimalPoint(m_Camera.Target.Z).ToString();

            bool targetIsOrigin = false;
            // The target counts as the origin when each coordinate is within 0.001 of zero, which
            // every standard preset below requires.
            if ( Math.Abs( m_Camera.Target.X ) < OriginTolerance &&
                 Math.Abs( m_Camera.Target.Y ) < OriginTolerance &&
                 Math.Abs( m_Camera.Target.Z ) < OriginTolerance )
            {
                targetIsOrigin = true;
            }

            bool foundView = true;
            // Preset matching reads the control values, which may be snapped, with a tolerance of
            // 0.05. Front, Left, Right and Back need latitude 0, rotation 0, zoom 100 and a target
            // at the origin, and are told apart by longitude: 0, -90, 90 and ±180.
            if ( targetIsOrigin && Math.Abs( LatitudeNumericUpDown.Value ) < Epsilon
                && IsStandardView() )
            {
                if ( Math.Abs( LongitudeNumericUpDown.Value ) < Epsilon )
                {
                    PresetsComboBox.SelectedItem = SR.Front;
                    m_DeleteButton.Enabled = false;
                    m_CaptureButton.Enabled = false;
                }
                else if ( Math.Abs( LongitudeNumericUpDown.Value + 90 ) < Epsilon)
                {
                    PresetsComboBox.SelectedItem = SR.Left;
                    m_DeleteButton.Enabled = false;
                    m_CaptureButton.Enabled = false;
                }
                else if ( Math.Abs( LongitudeNumericUpDown.Value - 90 ) < Epsilon )
                {
                    PresetsComboBox.SelectedItem = SR.Right;
                    m_DeleteButton.Enabled = false;
                    m_CaptureButton.Enabled = false;
                }
                else if ( Math.Abs( LongitudeNumericUpDown.Value - 180 ) < Epsilon ||
                          Math.Abs( LongitudeNumericUpDown.Value + 180 ) < Epsilon )
                {
                    PresetsComboBox.SelectedItem = SR.Back;
                    m_DeleteButton.Enabled = false;
                    m_CaptureButton.Enabled = false;
                }
                else if ( MapValuesToUserDefinedView() )
                {
                    m_DeleteButton.Enabled = !m_IsInModelEdit;
                    m_CaptureButton.Enabled = false;
                }
                else
                {
                    foundView = false;
                }
            }
            else if ( targetIsOrigin && Math.Abs( LatitudeNumericUpDown.Value + 90 ) < Epsilon &&
                      Math.Abs( LongitudeNumericUpDown.Value ) < Epsilon && IsStandardView())
            {
                PresetsComboBox.SelectedItem = SR.Bottom;
                m_DeleteButton.Enabled = false;
                m_CaptureButton.Enabled = false;
            }
            else if ( targetIsOrigin && Math.Abs( LatitudeNumericUpDown.Value - 90 ) < Epsilon &&
                      Math.Abs( LongitudeNumericUpDown.Value ) < Epsilon && IsStandardView())
            {
                PresetsComboBox.SelectedItem = SR.Top;
                m_DeleteButton.Enabled = false;
                m_CaptureButton.Enabled = false;
            }
            else if ( MapValuesToUserDefinedView() )
            {
                m_DeleteButton.Enabled = !m_IsInModelEdit;
                m_CaptureButton.Enabled = false;
            }
            else
            {
                foundView = false;
            }

            // With no match, the placeholder is appended only if absent and then selected; Capture
            // is offered because the current view is not saved.
            if ( !foundView )
            {
                if ( m_NoSelectionIndex == DefaultNoSelectionIndex )
                {
                    m_NoSelectionIndex = PresetsComboBox.Items.Add( SR.NoSelection );
                }
                PresetsComboBox.SelectedIndex = m_NoSelectionIndex;
                m_DeleteButton.Enabled = false;
                m_CaptureButton.Enabled = !m_IsInModelEdit;

            }
            
            // Each write above sets the flag and the triggered handler clears it; this final reset
            // also covers writes that triggered no handler, for example when the written value
            // equalled the current one.
            IgnoreChange = false;
        }

        /// <summary>
        /// This method checks to see if the current camera settigns
        /// are the standard settings
        /// </summary>
        /// <returns>True if there are standard settings. False if not.</returns>
        private bool IsStandardView()
        {
            // Both checks round to two decimals; for example zoom 100.004 rounds to 100 and counts
            // as standard, while 100.006 rounds to 100.01 and does not.
            return ( RoundToTwoDecimalPoint(
                 Convert.ToDouble( RotationNumericUpDown.Value ) ) == 0  &&
                 RoundToTwoDecimalPoint(
                 Convert.ToDouble(ZoomNumericUpDown.Value) ) == 100 );
        }

        /// <summary>
        /// This method maps the given angle to its equivalent
        /// in the range from -180 to 180 degrees.
        /// </summary>
        /// <param name="angle"></param>
        /// <returns>double</returns>
        private double EquivalentAngle( double angle )
        {
            // Angles within ±180 are returned unchanged, including 180 and -180 themselves.
            if ( Math.Abs( angle ) <= 180.0 )
            {
                return angle;
            }
            else
            {
                // C# % keeps the sign of the dividend. Examples: 270 gives 270 and then -90; -450
                // gives -90 and is returned as is; 540 gives 180, which is not above 180, so it
                // stays 180.
                double updatedAngle = angle % 360.0;

                if ( updatedAngle < -180.0 )
                {
                    updatedAngle += 360.0;
                }

                else if ( updatedAngle > 180.0 )
                {
                    updatedAngle -= 360.0;
                }
                return updatedAngle;
            }
        }
        #endregion Methods and event handlers that can be categorized as "UpdateCamera"
        #region Methods and event handlers that can be categorized as "changing camera preset"

        /// <summary>
        /// Raised after combobox closes so that the camera view can be updated.
        /// </summary>
        private void PresetsComboBox_AfterCloseUp(
            object sender,
            EventArgs arguments )
        {
            // Runs only for user-committed selections, applying the chosen preset to the camera.
            ChangeCameraPreset();
        }

        /// <summary>
        /// ComboBox KeyDown event handler.  Overrides closing the control when up or
        /// down key is pressed.
        /// </summary>
        private void PresetsComboBox_KeyDown(
            object sender,
            KeyEventArgs arguments )
        {
            // Up and Down move one entry, clamped to the list ends, and apply the preset
            // immediately. From no selection (-1), either key lands on entry 0.
            int selectedIndex = 0;
            if ( arguments.KeyCode == Keys.Down || arguments.KeyCode == Keys.Up )
            {
                if ( arguments.KeyCode == Keys.Down )
                {
                    selectedIndex = PresetsComboBox.SelectedIndex + 1;
                    if ( selectedIndex >= PresetsComboBox.Items.Count )
                    {
                        selectedIndex = PresetsComboBox.Items.Count - 1;
                    }
                }
                else if ( arguments.KeyCode == Keys.Up )
                {
                    selectedIndex = PresetsComboBox.SelectedIndex - 1;
                    if ( selectedIndex < 0 )
                    {
                        selectedIndex = 0;
                    }
                }
                // Selecting by code does not raise SelectionChangeCommitted, so the preset is
                // applied explicitly below.
                PresetsComboBox.SelectedItem = PresetsComboBox.Items[selectedIndex];

                ChangeCameraPreset();
                // Marking the key handled stops the combo box's own key navigation from moving the
                // selection a second time.
                arguments.Handled = true;
            }
        }

        /// <summary>
        /// This method accomplishes two tasks.  First, it updates
        /// the internal camera with the selected preset value. Second,
        /// it updates the UI camera palette with the new values.
        /// </summary>
        private void ChangeCameraPreset()
        {
            String selectedPreset = PresetsComboBox.SelectedItem as String;
            // Does nothing before a camera is held or when the selection is empty.
            if ( ( m_Camera != null ) && ( selectedPreset != null ) &&
                 selectedPreset != String.Empty )
            {
                double zoom = m_Camera.Zoom;

                // The placeholder leaves the camera unchanged and only updates the buttons.
                if ( selectedPreset == SR.NoSelection )
                {
                    m_DeleteButton.Enabled = false;
                    m_CaptureButton.Enabled = !m_IsInModelEdit;
                }
                else if ( selectedPreset == SR.Left )
                {
                    m_Camera.ActivatePresetView( RallaLia.Extensibility.KnowledgeObject.Camera.PresetViews.Left );
                    m_DeleteButton.Enabled = false;
                    m_CaptureButton.Enabled = false;
                }
                else if ( selectedPreset == SR.Right )
                {
                    m_Camera.ActivatePresetView( RallaLia.Extensibility.KnowledgeObject.Camera.PresetViews.Right );
                    m_DeleteButton.Enabled = false;
                    m_CaptureButton.Enabled = false;
                }
                else if ( selectedPreset == SR.Top )
                {
                    m_Camera.ActivatePresetView( RallaLia.Extensibility.KnowledgeObject.Camera.PresetViews.Top );
                    m_DeleteButton.Enabled = false;
                    m_CaptureButton.Enabled = false;
                }
                else if ( selectedPreset == SR.Bottom )
                {
                    m_Camera.ActivatePresetView( RallaLia.Extensibility.KnowledgeObject.Camera.PresetViews.Bottom );
                    m_DeleteButton.Enabled = false;
                    m_CaptureButton.Enabled = false;
                }
                else if ( selectedPreset == SR.Front )
                {
                    m_Camera.ActivatePresetView( RallaLia.Extensibility.KnowledgeObject.Camera.PresetViews.Front );
                    m_DeleteButton.Enabled = false;
                    m_CaptureButton.Enabled = false;
                }
                else if ( selectedPreset == SR.Back )
                {
                    m_Camera.ActivatePresetView( RallaLia.Extensibility.KnowledgeObject.Camera.PresetViews.Back );
                    m_DeleteButton.Enabled = false;
                    m_CaptureButton.Enabled = false;
                }
                else
                {
                    // Any other entry is treated as a custom view id and looked up in the
                    // configuration's saved views.
                    CameraViewProperties cvp =
                        (CameraViewProperties)m_CurrentContext.ActiveConfiguration.CameraDataManager.AllCustomViews[selectedPreset];

                    // Call the ChangeCameraProperties event to change the camera's transform.
                    EventHub hub = EventHubController.Instance[ EventHubKey ];
                    if ( hub != null )
                    {
                        // Custom views are applied through a ChangeCameraProperties event on the
                        // hub rather than by writing to the camera directly.
                        hub.Events[typeof( RallaLia.PKM.Framework.Events.ChangeCameraProperties )].Invoke(
                            this, 
                            new RallaLia.PKM.Framework.Events.ChangeCameraProperties.Arguments(
                                new RallaLia.PKM.Framework.Events.ChangeCameraProperties.Arguments.Values(
                                    m_Camera,
                                    cvp ) ) );
                    }
                    // Capture is allowed only while the placeholder is selected, and Delete only
                    // on a real custom entry; both stay off during a model edit.
                    m_CaptureButton.Enabled = ( PresetsComboBox.SelectedIndex == m_NoSelectionIndex ) &&
                        !m_IsInModelEdit;
                    m_DeleteButton.Enabled = ( PresetsComboBox.SelectedIndex != m_NoSelectionIndex ) &&
                        !m_IsInModelEdit;

                }
                // Update the Longitude, Latitude and Rotation Field values to
                // reflect the camera's new transform.
                IgnoreChange = true;
                // Longitude and latitude are snapped by AngleToDisplay while rotation is written
                // raw; zoom is left to the zoom handlers.
                LongitudeNumericUpDown.Value = (decimal)AngleToDisplay(m_Camera.CurrentView.longitude);

                IgnoreChange = true;
                LatitudeNumericUpDown.Value = (decimal)AngleToDisplay(m_Camera.CurrentView.latitude);

                IgnoreChange = true;
                RotationNumericUpDown.Value = (decimal)m_Camera.CurrentView.rotation;

                IgnoreChange = false;
                // Requests a redraw so the new camera transform is shown.
                m_EventFiringManager.InvalidateRegion( InvalidateRegion.InvalidateAll );
            }
        }

        /// <summary>
        /// Fill the New Views dropbox with the custom views.
        /// </summary>
        private void AddCustomViewsToViewsDropdown()
        {
            Precondition.ArgumentNotNull( m_CurrentContext.ActiveConfiguration, "m_CurrentContext.ActiveConfiguration" );
            Precondition.ArgumentNotNull( m_CurrentContext.ActiveConfiguration.CameraDataManager, "m_CurrentContext.ActiveConfiguration.CameraDataManager" );

            // Each custom view is listed under its id and mapped to that entry, so
            // MapValuesToUserDefinedView can select it later.
            foreach ( CameraViewProperties cvp in
                        m_CurrentContext.ActiveConfiguration.CameraDataManager.AllCustomViews.Values )
            {
                String viewName = cvp.viewId;
                PresetsComboBox.Items.Add( viewName );
                // Hashtable.Add throws if an id is mapped twice, so the map must be cleared before
                // the list is rebuilt, as UpdatePaletteCamera does.
                m_ViewToListItemMap.Add( cvp.viewId, viewName );
            }
        }

        /// <summary>
        /// This method compares the values of the 
        /// custom view with the current values of
        /// the camera and if it finds a match invokes
        /// the user defined view in the dropdown box
        /// </summary>
        private bool MapValuesToUserDefinedView()
        {
            Precondition.ArgumentNotNull( m_CurrentContext.ActiveConfiguration, "m_CurrentContext.ActiveConfiguration" );
            Precondition.ArgumentNotNull( m_CurrentContext.ActiveConfiguration.CameraDataManager, "m_CurrentContext.ActiveConfiguration.CameraDataManager" );
            
            // The first saved view whose values all agree at two decimals with the controls and
            // target texts is selected; the rest are not checked.
            foreach ( CameraViewProperties cvp in
                m_CurrentContext.ActiveConfiguration.CameraDataManager.AllCustomViews.Values )
            {
                if ( RoundToTwoDecimalPoint( cvp.longitude ) ==
                     RoundToTwoDecimalPoint( Convert.ToDouble( LongitudeNumericUpDown.Value ) )
                    &&
                     RoundToTwoDecimalPoint( cvp.latitude ) ==
                     RoundToTwoDecimalPoint( Convert.ToDouble( LatitudeNumericUpDown.Value ) )
                    &&
                     RoundToTwoDecimalPoint( cvp.rotation ) ==
                     RoundToTwoDecimalPoint( Convert.ToDouble( RotationNumericUpDown.Value ) )
                    &&
                     RoundToTwoDecimalPoint( cvp.target.X ) ==
                     RoundToTwoDecimalPoint( Convert.ToDouble( TargetXTextBox.Text ) )
                    &&
                     RoundToTwoDecimalPoint( cvp.target.Y ) ==
                     RoundToTwoDecimalPoint( Convert.ToDouble( TargetYTextBox.Text ) )
                    &&
                     RoundToTwoDecimalPoint( cvp.target.Z ) ==
                     RoundToTwoDecimalPoint( Convert.ToDouble( TargetZTextBox.Text ) ) 
                    &&
                     RoundToTwoDecimalPoint( cvp.zoom ) ==
                     RoundToTwoDecimalPoint( Convert.ToDouble( ZoomNumericUpDown.Value ) ) 
                    &&
                     RoundToTwoDecimalPoint( cvp.rotation ) ==
                     RoundToTwoDecimalPoint( Convert.ToDouble( RotationNumericUpDown.Value ) ) 
                    )
                {
                    // Selecting by code does not apply the view; the camera already matches it.
                    PresetsComboBox.SelectedItem = m_ViewToListItemMap[cvp.viewId] as String;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Fill the New Views dropbox with the predefined views.
        /// </summary>
        private void AddPredefinedViewsToViewsDropdown()
        {
            // Clears every entry, custom views and the placeholder included, so callers must reset
            // the id map and the placeholder index with it.
            PresetsComboBox.Items.Clear();
            PresetsComboBox.Items.Add( SR.Left );
            PresetsComboBox.Items.Add( SR.Right );
            PresetsComboBox.Items.Add( SR.Top );
            PresetsComboBox.Items.Add( SR.Bottom );
            PresetsComboBox.Items.Add( SR.Front );
            PresetsComboBox.Items.Add( SR.Back );
        }
        #endregion Methods and event handlers that can be categorized as "changing camera preset"
        #region Methods and event handlers that can be categorized as "change the target"

        /// <summary>
        /// Event Handler to validate the value of the target
        /// textbox on textbox Validation
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="unused"></param>
        private void TargetXTextBox_AfterExitEditMode( object sender, EventArgs unused )
        {
            // Without an active configuration there is no camera to move, so leaving the box does
            // nothing.
            if ( m_CurrentContext == null || m_CurrentContext.ActiveConfiguration == null )
            {
                return;
            }
            // Passes the camera's current X so the helper can compute how far to pan, or restore
            // the text when the input is rejected.
            ValidateTargetTextboxValueAndChangeTarget( TargetXTextBox, ER.CameraPaletteWrongTargetX,
                                                m_Camera.Target.X );
        }

        /// <summary>
        /// Same as the X handler, for the Y coordinate of the target.
        /// </summary>
        private void TargetYTextBox_AfterExitEditMode( object sender, EventArgs unused )
        {
            if ( m_CurrentContext == null || m_CurrentContext.ActiveConfiguration == null )
            {
                return;
            }
            // Passes the camera's current Y for the pan delta and for restoring the text.
            ValidateTargetTextboxValueAndChangeTarget( TargetYTextBox, ER.CameraPaletteWrongTargetY,
                                                m_Camera.Target.Y );
        }

        /// <summary>
        /// Same as the X handler, for the Z coordinate of the target.
        /// </summary>
        private void TargetZTextBox_AfterExitEditMode( object sender, EventArgs unused )
        {
            if ( m_CurrentContext == null || m_CurrentContext.ActiveConfiguration == null )
            {
                return;
            }
            // Passes the camera's current Z for the pan delta and for restoring the text.
            ValidateTargetTextboxValueAndChangeTarget( TargetZTextBox, ER.CameraPaletteWrongTargetZ,
                                                m_Camera.Target.Z );
        }

        /// <summary>
        /// Enter applies the X value without leaving the box; the Validated handler applies it
        /// again on exit, which pans nothing the second time because the delta is then zero.
        /// </summary>
        private void TargetXTextBox_KeyDown( object sender, KeyEventArgs keyEventArgument )
        {
            if ( m_CurrentContext == null || m_CurrentContext.ActiveConfiguration == null )
            {
                return;
            }
            // KeyData includes modifier keys, so only a plain Enter matches, not Shift+Enter.
            if ( keyEventArgument.KeyData == Keys.Enter )
            {
                ValidateTargetTextboxValueAndChangeTarget( TargetXTextBox, ER.CameraPaletteWrongTargetX,
                                                    m_Camera.Target.X );

            }
        }

        /// <summary>
        /// Enter applies the Y value at once, the same way as for X.
        /// </summary>
        private void TargetYTextBox_KeyDown( object sender, KeyEventArgs keyEventArgument )
        {
            if ( m_CurrentContext == null || m_CurrentContext.ActiveConfiguration == null )
            {
                return;
            }
            if ( keyEventArgument.KeyData == Keys.Enter )
            {
                ValidateTargetTextboxValueAndChangeTarget( TargetYTextBox, ER.CameraPaletteWrongTargetY,
                                                    m_Camera.Target.Y );
            }
        }

        /// <summary>
        /// Enter applies the Z value at once, the same way as for X.
        /// </summary>
        private void TargetZTextBox_KeyDown( object sender, KeyEventArgs keyEventArgument )
        {
            if ( m_CurrentContext == null || m_CurrentContext.ActiveConfiguration == null )
            {
                return;
            }
            if ( keyEventArgument.KeyData == Keys.Enter )
            {
                 ValidateTargetTextboxValueAndChangeTarget( TargetZTextBox, ER.CameraPaletteWrongTargetZ,
                                                     m_Camera.Target.Z );
            }
        }

        /// <summary>
        /// This method checks the validity of the target values entered in the
        /// textboxes and sets the target to the new values if they are valid.
        /// </summary>
        /// <param name="targetEditor"> the textbox to be considered for changing </param>
        /// <param name="errorMessage"> the message that should be flashed if checks fail </param>
        /// <param name="currentValue"> the current value of target to display </param>
        private void ValidateTargetTextboxValueAndChangeTarget( TextBox targetEditor, string errorMessage,
                                                                double currentValue )
        {
            Precondition.Check(
                targetEditor.Equals( TargetXTextBox ) || targetEditor.Equals( TargetYTextBox )
                || targetEditor.Equals( TargetZTextBox ),
                "This function does not apply to textboxes other than the target textbox." );

            double value;
            // A null provider means the current culture. Signs, decimal points, group separators
            // and surrounding spaces are allowed, so " -1,234.5 " parses under an English culture,
            // while exponents such as "1e3" are rejected.
            if ( !Double.TryParse( targetEditor.Text,
                    System.Globalization.NumberStyles.AllowLeadingWhite |
                    System.Globalization.NumberStyles.AllowTrailingWhite |
                    System.Globalization.NumberStyles.AllowLeadingSign |
                    System.Globalization.NumberStyles.AllowDecimalPoint |
                    System.Globalization.NumberStyles.AllowThousands,
                    null, out value) )
            {
                DisplayError( errorMessage );
                // Unparsable text is replaced by the camera's current coordinate rounded to two
                // decimals, and focus is returned to the box.
                targetEditor.Text = ( RoundToTwoDecimalPoint( currentValue ) ).ToString();
                targetEditor.Focus();
                return;
            }
            // The target is limited to ±100000 on each axis; anything outside is rejected and
            // restored the same way.
            if ( value > MaxTargetValue || value < MinTargetValue )
            {
                DisplayError( errorMessage );
                targetEditor.Text = ( RoundToTwoDecimalPoint( currentValue ) ).ToString();
                targetEditor.Focus();
                return;
            }

            if ( !IgnoreChange && m_Camera != null )
            {
                // Assign small numbers to 0
                if ( Math.Abs( value ) < MinInputNumber && value != 0 )
                {
                    value = 0;
                    targetEditor.Text = "0";
                }

                // Calculate the delta
                double deltaValue = value - currentValue;

                // Set the target only if the value has been changed
                if ( deltaValue != 0 )
                {
                    // The target is moved by panning along the single edited axis rather than by
                    // assigning Target.
                    if ( targetEditor.Equals( TargetXTextBox ) )
                    {
                        m_Camera.Pan( m_N3DFactory.PrimitivesFactory.CreatePoint3D( deltaValue, 0, 0 ) );
                    }
                    else if ( targetEditor.Equals( TargetYTextBox ) )
                    {
                        m_Camera.Pan( m_N3DFactory.PrimitivesFactory.CreatePoint3D( 0, deltaValue, 0 ) );
                    }
                    else if ( targetEditor.Equals( TargetZTextBox ) )
                    {
                        m_Camera.Pan( m_N3DFactory.PrimitivesFactory.CreatePoint3D( 0, 0, deltaValue ) );
                    }

                    // The redraw is requested only when the camera actually panned.
                    m_EventFiringManager.InvalidateRegion( InvalidateRegion.InvalidateAll );
                }
            }
            // Cleared on every successful path; the early error returns above leave the flag as it
            // was.
            IgnoreChange = false;
        }

        #endregion Methods and event handlers that can be categorized as "change target"

        #region Methods, fields and properties that can be categorized as "common utility functions"

        /// <summary>
        /// Creates a custom view from the values currently shown in the palette.
        /// </summary>
        /// <param name="newName"> the name of the new view </param>
        private CameraViewProperties CreateNewView( string newName )
        {
            // A null or empty name is refused before any value is read.
            Precondition.ArgumentNotNull( newName, "newName" );
            Precondition.ArgumentNotEmpty( newName, "newName" );

            CameraViewProperties newView = new CameraViewProperties();
            // Angles, rotation and zoom come from the controls, which may show snapped values, not
            // from the camera itself.
            newView.latitude = Convert.ToDouble( LatitudeNumericUpDown.Value );
            newView.longitude = Convert.ToDouble( LongitudeNumericUpDown.Value );
            newView.rotation = Convert.ToDouble( RotationNumericUpDown.Value );
            newView.zoom = Convert.ToDouble( ZoomNumericUpDown.Value );
            // The target is parsed from the text boxes, so a saved view keeps the two-decimal
            // target shown on screen.
            newView.target = m_N3DFactory.PrimitivesFactory.CreatePoint3D(
                Convert.ToDouble( TargetXTextBox.Text ),
                Convert.ToDouble( TargetYTextBox.Text ),
                Convert.ToDouble( TargetZTextBox.Text ) );
            // The name becomes the view id, which also serves as the list entry and the map key.
            newView.viewId = newName;
            return newView;
        }

        /// <summary>
        /// Rounds the value to two decimal places.
        /// </summary>
        private double RoundToTwoDecimalPoint( double originalValue )
        {
            // Math.Round with no rounding mode rounds a midpoint to the nearest even digit.
            return Math.Round( originalValue, NumberOfDecimalPoint );
        }

        /// <summary>
        /// Shows the given message to the user.
        /// </summary>
        private void DisplayError( string message )
        {
            // The box is modal and owned by the palette, titled with the application's product
            // name.
            MessageBox.Show( this, message, Application.ProductName, MessageBoxButtons.OK,
                             MessageBoxIcon.Asterisk );
        }

        /// <summary>
        /// This method calculates how close we can get to the equivalent angle
        /// relative to the current display value and troughs to maintain
        /// precision/tolerance with low numbers. It allows you to deviate
        /// by 10% of a 5 degree increment (10% of one press of the up/down buttons).
        /// This setup gives us a tolerance of 0.5 degrees.
        /// </summary>
        /// <param name="currentValue">the display value to calculate a corrected value relative to</param>
        private double AngleToDisplay( double currentValue )
        {
            // Values within 0.1 + 0.05 = 0.15 of a multiple of 90 are snapped to it. For example,
            // 0.12 gives 0 and 179.92 gives 180.
            double truncatedVal = currentValue % 90.0;
            if ( truncatedVal != 0.0 )
            {
                if ( Math.Abs( truncatedVal ) <= AngleModifier + (double)Epsilon )
                {
                    // Truncating toward zero picks the multiple nearer zero; -90.1 has a remainder
                    // of -0.1, so it gives 90 times -1, which is -90.
                    return (double)(90 * ( (int)( currentValue / 90 ) ));
                }
                else if ( ( 90.0 - Math.Abs( truncatedVal ) ) <= AngleModifier + (double)Epsilon )
                {
                    if ( currentValue > 0.0 )
                    {
                        return (double)(90 * ( (int)( currentValue / 90 ) + 1 ));
                    }
                    else
                    {
                        // For negatives the multiple one step further from zero is taken; -89.9
                        // has a remainder of -89.9, 90 - 89.9 = 0.1, so it gives 90 times (0 - 1),
                        // which is -90.
                        return (double)(90 * ( (int)( currentValue / 90 ) - 1 ));
                    }
                }
            }
            // Values farther than 0.15 from any multiple of 90, such as 45, are shown unchanged.
            return currentValue;
        }

        /// <summary>
        /// Handle help requests for this window by showing help for documented features
        /// </summary>
		/// <param name="sender"></param>
		/// <param name="hlpevent"></param>
        private void OnHelpRequested( object sender, HelpEventArgs hlpevent )
        {
            // Opens help at this palette's anchor; marking the event handled stops it from going
            // on to parent controls.
            HelpManager.Instance.ProcessHelpRequest( HelpAnchor );
            hlpevent.Handled = true;
        }

        /// <summary>
        /// One factory is shared by every palette instance and read once when the type is
        /// initialized; it builds the points used for panning and for saved targets.
        /// </summary>
        private static RallaLia.Extensibility.N3D.I3DFactory m_N3DFactory = KnowledgeObjectContext.N3DFactory;

        /// <summary>
        /// Set by ConfigurationActivated and cleared by ContextClosed; each edit handler checks it
        /// before touching the camera.
        /// </summary>
        private RallaLia.Extensibility.KnowledgeObject.IKnowledgeObjectContext m_CurrentContext;
        /// <summary>
        /// The active viewport's camera; null before activation and after the context closes.
        /// </summary>
        private RallaLia.Extensibility.KnowledgeObject.Camera.ICamera m_Camera;

        /// <summary>
        /// Handler to set the current context to null to avoid any issues
        /// </summary>
        private void OnContextClosed( object sender, RallaLia.PKM.Framework.Events.ContextClosed.Arguments args )
        {
            // Set the camera and context to null to avoid any further changes
            m_Camera = null;
            // With both cleared, the edit handlers return early and Target assignments are ignored
            // until the next ConfigurationActivated.
            m_CurrentContext = null;
        }


        /// <summary>
        /// Each coordinate must be within this distance of zero for the target to count as the
        /// origin in preset matching.
        /// </summary>
        private static readonly double OriginTolerance = 0.001;
        /// <summary>
        /// Typed target coordinates smaller than this in magnitude are stored as 0.
        /// </summary>
        private static readonly double MinInputNumber = 0.001;
        private const int NumberOfDecimalPoint = 2;
        /// <summary>
        /// Decimal tolerance used for preset matching against control values and, cast to double,
        /// for zoom comparison and angle snapping.
        /// </summary>
        private static readonly decimal Epsilon = new decimal( 0.05 );
        private static readonly double MaxLongitudeInput = 360.0;
        private static readonly double MaxLatitudeInput = 90.0;
        /// <summary>
        /// Upper and lower limits for a typed target coordinate on any axis.
        /// </summary>
        private static readonly int MaxTargetValue = 100000;
        private static readonly int MinTargetValue = -100000;
        private static readonly double MaxRotationInput = 360.0; // In degrees
        /// <summary>
        /// Together with Epsilon, gives the 0.15 snapping band used by AngleToDisplay.
        /// </summary>
        private static readonly double AngleModifier = 0.1;
        /// <summary>
        /// Matches the SelectedIndex a combo box reports when nothing is selected, and marks the
        /// placeholder as absent.
        /// </summary>
        private static readonly int DefaultNoSelectionIndex = -1;

        private object m_EventHubKey;
        /// <summary>
        /// The help topic opened by OnHelpRequested.
        /// </summary>
        private static readonly String HelpAnchor = "defining-custom-views";

        private bool m_IgnoreChange;
        private bool m_IsInModelEdit;
        #endregion
    }
}
