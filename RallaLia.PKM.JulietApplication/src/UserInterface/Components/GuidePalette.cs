/*
 * Shows a tool window where the user picks a guide axis and drives moves or rotations of the
 * selected parts along it. The axis can be No Selection, one of the three predefined axes, or a
 * guide stored in the active configuration's guide manager. The window listens on an event hub for
 * configuration, context, selection and guide events; from these it rebuilds its combo box from
 * the guide manager and caches the camera, context and selected parts. Each spin-control edit
 * becomes a DisplacementChanged or RotationChanged event carrying the difference from a cached
 * value, bracketed by undo snapshots. Guides are created and edited in a modeless EditGuideDialog,
 * which calls back into SubmitGuide and StopGuideTargeting; the palette locks its own inputs until
 * the dialog submits or closes. RegisterForEventNotification must run before the inputs are used,
 * since it sets the hub key and creates the firing manager.
 */
using System;
using System.Text;
using System.Windows.Forms;

using GuideManager = RallaLia.PKM.Framework.ObjectManagement.GuideManagement.GuideManager;
using Guide = RallaLia.PKM.Framework.ObjectManagement.GuideManagement.Guide;
using JulietApplicationStrings = RallaLia.PKM.JulietApplication.Resources.Strings.JulietApplicationStrings;
using DisplacementChanged = RallaLia.PKM.Framework.Events.DisplacementChanged;
using RotationChanged = RallaLia.PKM.Framework.Events.RotationChanged;
using ContextActivated = RallaLia.PKM.Framework.Events.ContextActivated;
using ToggleAllControls = RallaLia.PKM.Framework.Events.ToggleAllControls;
using NodeSelectionUpdated = RallaLia.PKM.Framework.Events.NodeSelectionUpdated;
using IKnowledgeObjectConfiguration = RallaLia.Extensibility.KnowledgeObject.IKnowledgeObjectConfiguration;
using ConfigurationChanged = RallaLia.PKM.Framework.Events.ConfigurationChanged;
using ConfigurationActivated = RallaLia.PKM.Framework.Events.ConfigurationActivated;
using GuideChanged = RallaLia.PKM.Framework.Events.GuideChanged;
using UpdateGuideDisplacement = RallaLia.PKM.Framework.Events.UpdateGuideDisplacement;
using UpdateGuideRotation = RallaLia.PKM.Framework.Events.UpdateGuideRotation;
using ContextClosed = RallaLia.PKM.Framework.Events.ContextClosed;
using PartLocationCalculator = RallaLia.PKM.Framework.Utility.PartLocationCalculator;
using IHierarchyNodeCollect = RallaLia.Extensibility.KnowledgeObject.Hierarchy.IHierarchyNodeCollect;
using IHierarchyNodeSelector = RallaLia.Extensibility.KnowledgeObject.Hierarchy.IHierarchyNodeSelector;
using IHierarchyNodeCollection = RallaLia.Extensibility.KnowledgeObject.IHierarchyNodeCollection;
using HierarchyPartNode = RallaLia.Extensibility.KnowledgeObject.Hierarchy.IHierarchyPartNode;
using IWorkspaceObject = RallaLia.Extensibility.N3DServices.IWorkspaceObject;
using IMatrix4x4 = RallaLia.Extensibility.N3D.IMatrix4x4;
using ICamera = RallaLia.Extensibility.KnowledgeObject.Camera.ICamera;
using CoordinateConverter = RallaLia.PKM.Framework.Utility.CoordinateConverter;
using IPoint3D = RallaLia.Extensibility.N3D.IPoint3D;
using IGuideManager = RallaLia.Extensibility.KnowledgeObject.Configuration.IGuideManager;
using DoNotShowAgainDialog = RallaLia.PKM.DialogManagement.DoNotShowAgainDialog;
using IGuide = RallaLia.Extensibility.KnowledgeObject.IGuide;
using EventHub = RallaLia.PKM.Events.EventHub;
using EventHubController = RallaLia.PKM.Events.EventHubController;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;
using IKnowledgeObjectContext = RallaLia.Extensibility.KnowledgeObject.IKnowledgeObjectContext;
using UndoRedoType = RallaLia.PKM.Framework.UndoRedo.UndoRedoType;
using HelpManager = RallaLia.PKM.Framework.Help.HelpManager;
using UndoableActionArgs = RallaLia.PKM.Framework.UndoRedo.UndoableActionArgs;
using Invariant = RallaLia.PKM.Diagnostics.Invariant;
using Precondition = RallaLia.PKM.Diagnostics.Precondition;
using Postcondition = RallaLia.PKM.Diagnostics.Postcondition;
using RallaLia.PKM.Events;
using RallaLia.PKM.UserInterface.Controls;
using RallaLia.PKM.JulietApplication.UserInterface.Utility;
using RallaLia.PKM.JulietApplication.Resources.Strings;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components
{
	/// <summary>
	/// Also implements IEventAware so the event system can check whether the form is disposed.
	/// </summary>
	public class GuidePalette : ActivateOwnerOnClosingForm, IEventAware
	{
		/// <summary>
		/// Key under which the delete confirmation remembers the user's do-not-show-again choice.
		/// </summary>
		private static readonly String GuideWarningId = "DeleteGuideWarning";
		/// <summary>
		/// Resource key looked up through Juliet.GetString for the delete confirmation text.
		/// </summary>
		private static readonly String DeleteGuideWarning = "DELETE_GUIDE_WARNING";
		/// <summary>
		/// Largest absolute displacement accepted from the spin control; larger values are rejected
		/// or clamped.
		/// </summary>
		private static readonly double DisplacementMax = 10000;
		/// <summary>
		/// Largest absolute rotation in degrees accepted from the spin control before it is mapped
		/// into [-180, 180].
		/// </summary>
		private static readonly double RotationMax = 360;
		/// <summary>
		/// Index 0 is the No Selection entry, and UpdatePaletteGuide relies on that position when
		/// it adds the remaining entries from index 1. IsPredefined checks IDs against every entry,
		/// including No Selection.
		/// </summary>
		private static String[] s_PredefinedGuides = new String[]
		{
			JulietApplicationStrings.NoSelection,
			JulietApplicationStrings.XAxis,
			JulietApplicationStrings.YAxis,
			JulietApplicationStrings.ZAxis
		};
		private static readonly String HelpAnchor = "creating-a-guide";
		private System.Windows.Forms.GroupBox Separator;
        private System.Windows.Forms.Label RotationLabel;
        private System.Windows.Forms.NumericUpDown RotationNumericUpDown;
        private System.Windows.Forms.Label GuidesLabel;
        private System.Windows.Forms.Label DisplacementLabel;
        private System.Windows.Forms.NumericUpDown DisplacementNumericUpDown;
        private System.Windows.Forms.Button m_DeleteButton;
        private System.Windows.Forms.Button m_EditButton;
        private System.Windows.Forms.Button m_NewButton;
        private ComboBox GuidesComboBox;
        private System.Windows.Forms.Panel LayoutPanel;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private IGuideManager m_GuideManager;
		private Object m_EventHubKey;
		/// <summary>
		/// Last displacement already sent as an event; the next event carries only the difference
		/// from it.
		/// </summary>
		private double m_DisplacementCache;
		/// <summary>
		/// Last rotation already sent, always kept within [-180, 180] by EquivalentAngle.
		/// </summary>
		private double m_RotationCache;
		/// <summary>
		/// Non-null while a guide is being created or edited; SelectionChanged uses this to keep
		/// the inputs disabled during the edit.
		/// </summary>
		private EditGuideDialog m_EditGuideDialog;
		private ICamera m_Camera;
		private IKnowledgeObjectContext m_Context;
		/// <summary>
		/// Set during selection and configuration changes; UpdatePaletteGuide looks it up in the
		/// rebuilt combo box.
		/// </summary>
		private String m_PreviousSelection;
		/// <summary>
		/// The three axis guides are created once here and are never added to the guide manager.
		/// They are only sent as the payload of GuideChanged when an axis is selected.
		/// </summary>
		private Guide m_XAxisGuide;
		private Guide m_YAxisGuide;
		private Guide m_ZAxisGuide;
		/// <summary>
		/// While true, the spin-control and combo-box handlers skip their work so that programmatic
		/// value changes raise no events. The spin handlers reset it to false when they finish.
		/// </summary>
		private bool m_IgnoreChange;
		private bool m_PartsSelected = false;
		/// <summary>
		/// Parts gathered on the last selection update; UpdateGuideDisplacement moves these back
		/// when a displacement overshoots the limit.
		/// </summary>
		private IHierarchyNodeCollection m_CurrentSelectedParts;
		/// <summary>
		/// Set by EnableFields. Together with m_PartsSelected it decides whether the spin controls
		/// are enabled.
		/// </summary>
		private bool m_GuideSelected = false;
		/// <summary>
		/// True from the New button click until the new guide is submitted or cancelled. It
		/// switches UpdateGuide, SubmitGuide and CancelGuideEdit onto their new-guide paths.
		/// </summary>
		private bool m_NewGuideCreated = false;
		/// <summary>
		/// Brackets each spin-control change with undo snapshots and refreshes the interface;
		/// created in RegisterForEventNotification.
		/// </summary>
		private EventFiringManager m_EventFiringManager;
		/// <summary>
		/// While true, New, Edit and Delete are disabled the next time EnableFields, SubmitGuide or
		/// CancelGuideEdit runs.
		/// </summary>
		private bool m_IsInModelEdit = false;

		// for accessing at design time
		public Object EventHubKey
		{
			get { return m_EventHubKey; }
		}

		/// <summary>
		/// The camera of the active viewport from the last ContextActivated event; null before that
		/// event and after OnContextClosed.
		/// </summary>
		public ICamera Camera
		{
			get
			{
				return m_Camera;
			}
		}

		public bool IsInModelEdit
		{
			// Only stores the flag; the button states are refreshed the next time EnableFields,
			// SubmitGuide or CancelGuideEdit runs.
			set
			{
				m_IsInModelEdit = value;
			}
			get
			{
				return m_IsInModelEdit;
			}
		}

		public GuidePalette()
		{
			InitializeComponent();

			// The range is one unit wider than DisplacementMax. A value such as 10001 therefore
			// still reaches DisplacementNumericUpDown_ValueChanged, which rejects it with a
			// message instead of the control silently clamping it.
			DisplacementNumericUpDown.Maximum = (Decimal)(DisplacementMax + 1);
			DisplacementNumericUpDown.Minimum = (Decimal)(-DisplacementMax - 1);

			// Widened by one degree for the same reason: 361 reaches the rotation handler and is
			// rejected there.
			RotationNumericUpDown.Maximum = (Decimal)(RotationMax + 1);
			RotationNumericUpDown.Minimum = (Decimal)(-RotationMax - 1);

			// Each axis guide's ID equals its combo-box text, so OnGuideChanged can find the
			// matching item by ID.
			m_XAxisGuide = new Guide(JulietApplicationStrings.XAxis);
			m_YAxisGuide = new Guide(JulietApplicationStrings.YAxis);
			m_ZAxisGuide = new Guide(JulietApplicationStrings.ZAxis);

			//
			// Set the tooltips
			//
			ToolTip toolTip = new ToolTip();
			toolTip.Active = true;
			toolTip.ShowAlways = true;

			toolTip.SetToolTip(m_EditButton, JulietApplicationStrings.EditGuide);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GuidePalette));
			this.DisplacementNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this.RotationNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this.Separator = new System.Windows.Forms.GroupBox();
			this.GuidesLabel = new System.Windows.Forms.Label();
			this.DisplacementLabel = new System.Windows.Forms.Label();
			this.RotationLabel = new System.Windows.Forms.Label();
			this.GuidesComboBox = new System.Windows.Forms.ComboBox();
			this.m_NewButton = new System.Windows.Forms.Button();
			this.m_DeleteButton = new System.Windows.Forms.Button();
			this.m_EditButton = new System.Windows.Forms.Button();
			this.LayoutPanel = new System.Windows.Forms.Panel();
			((System.ComponentModel.ISupportInitialize)(this.DisplacementNumericUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.RotationNumericUpDown)).BeginInit();
			this.LayoutPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// DisplacementNumericUpDown
			// 
			resources.ApplyResources(this.DisplacementNumericUpDown, "DisplacementNumericUpDown");
			this.DisplacementNumericUpDown.Maximum = new decimal(new int[] {
            10001,
            0,
            0,
            0});
			this.DisplacementNumericUpDown.Minimum = new decimal(new int[] {
            10001,
            0,
            0,
            -2147483648});
			this.DisplacementNumericUpDown.Name = "DisplacementNumericUpDown";
			this.DisplacementNumericUpDown.ValueChanged += new System.EventHandler(this.DisplacementNumericUpDown_ValueChanged);
			this.DisplacementNumericUpDown.LostFocus += new System.EventHandler(this.DisplacementNumericUpDown_LostFocus);
			// 
			// RotationNumericUpDown
			// 
			resources.ApplyResources(this.RotationNumericUpDown, "RotationNumericUpDown");
			this.RotationNumericUpDown.Maximum = new decimal(new int[] {
            361,
            0,
            0,
            0});
			this.RotationNumericUpDown.Minimum = new decimal(new int[] {
            361,
            0,
            0,
            -2147483648});
			this.RotationNumericUpDown.Name = "RotationNumericUpDown";
			this.RotationNumericUpDown.ValueChanged += new System.EventHandler(this.RotationNumericUpDown_ValueChanged);
			this.RotationNumericUpDown.LostFocus += new System.EventHandler(this.RotationNumericUpDown_LostFocus);
			// 
			// Separator
			// 
			resources.ApplyResources(this.Separator, "Separator");
			this.Separator.Name = "Separator";
			this.Separator.TabStop = false;
			// 
			// GuidesLabel
			// 
			resources.ApplyResources(this.GuidesLabel, "GuidesLabel");
			this.GuidesLabel.Name = "GuidesLabel";
			// 
			// DisplacementLabel
			// 
			resources.ApplyResources(this.DisplacementLabel, "DisplacementLabel");
			this.DisplacementLabel.Name = "DisplacementLabel";
			// 
			// RotationLabel
			// 
			resources.ApplyResources(this.RotationLabel, "RotationLabel");
			this.RotationLabel.Name = "RotationLabel";
			// 
			// GuidesComboBox
			// 
			resources.ApplyResources(this.GuidesComboBox, "GuidesComboBox");
			this.GuidesComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.GuidesComboBox.Name = "GuidesComboBox";
			this.GuidesComboBox.SelectedValueChanged += new System.EventHandler(this.GuidesComboBox_SelectionChanged);
			// 
			// m_NewButton
			// 
			resources.ApplyResources(this.m_NewButton, "m_NewButton");
			this.m_NewButton.Name = "m_NewButton";
			this.m_NewButton.Click += new System.EventHandler(this.m_NewButton_Click);
			// 
			// m_DeleteButton
			// 
			resources.ApplyResources(this.m_DeleteButton, "m_DeleteButton");
			this.m_DeleteButton.Name = "m_DeleteButton";
			this.m_DeleteButton.Click += new System.EventHandler(this.m_DeleteButton_Click);
			// 
			// m_EditButton
			// 
			resources.ApplyResources(this.m_EditButton, "m_EditButton");
			this.m_EditButton.Name = "m_EditButton";
			this.m_EditButton.Click += new System.EventHandler(this.m_EditGuideButton_Click);
			// 
			// LayoutPanel
			// 
			this.LayoutPanel.Controls.Add(this.m_DeleteButton);
			this.LayoutPanel.Controls.Add(this.m_EditButton);
			this.LayoutPanel.Controls.Add(this.m_NewButton);
			this.LayoutPanel.Controls.Add(this.GuidesComboBox);
			this.LayoutPanel.Controls.Add(this.RotationLabel);
			this.LayoutPanel.Controls.Add(this.DisplacementLabel);
			this.LayoutPanel.Controls.Add(this.GuidesLabel);
			this.LayoutPanel.Controls.Add(this.Separator);
			this.LayoutPanel.Controls.Add(this.RotationNumericUpDown);
			this.LayoutPanel.Controls.Add(this.DisplacementNumericUpDown);
			resources.ApplyResources(this.LayoutPanel, "LayoutPanel");
			this.LayoutPanel.Name = "LayoutPanel";
			// 
			// GuidePalette
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.LayoutPanel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "GuidePalette";
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.GuidePalette_Load);
			this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.OnHelpRequsted);
			((System.ComponentModel.ISupportInitialize)(this.DisplacementNumericUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.RotationNumericUpDown)).EndInit();
			this.LayoutPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		public void SetPaletteEnabledState(bool enabled)
		{
			// Disables only the inner panel, while the form itself stays enabled;
			// ToggleAllControlsHandler is what toggles the whole form.
			LayoutPanel.Enabled = enabled;
		}

		public void RegisterForEventNotification(Object eventHubKey)
		{
			// Drops the handlers on any previous hub first, so that switching keys leaves the
			// palette listening on one hub only.
			if (m_EventHubKey != null)
			{
				UnregisterForEventNotification(m_EventHubKey);
			}

			m_EventHubKey = eventHubKey;
			// The firing manager is bound to the same key and is used only by the spin-control
			// handlers for undo and refresh.
			m_EventFiringManager = new EventFiringManager(this, eventHubKey);

			// The hub is looked up by key on every use. If no hub exists for the key, the key and
			// firing manager are still set but no handlers are attached.
			EventHub eventHub = EventHubController.Instance[m_EventHubKey];
			if (eventHub != null)
			{
				eventHub.RegisterAsListenerForEvent(
					typeof(ConfigurationActivated), 
					new ConfigurationActivated.Delegate(ConfigurationActivated));

				eventHub.RegisterAsListenerForEvent(
					typeof(ConfigurationChanged),
					new ConfigurationChanged.Delegate(ConfigurationChanged));

				// ContextActivated only refreshes the cached camera; the guide manager and context
				// come from the configuration events.
				eventHub.RegisterAsListenerForEvent(
					typeof(ContextActivated),
					new ContextActivated.Delegate(UpdatePaletteCamera));

				eventHub.RegisterAsListenerForEvent(
					typeof(ToggleAllControls), 
					new ToggleAllControls.Delegate(ToggleAllControlsHandler));

				eventHub.RegisterAsListenerForEvent(
					typeof(NodeSelectionUpdated),
					new NodeSelectionUpdated.Delegate(NodeSelectionUpdated));

				eventHub.RegisterAsListenerForEvent(
					typeof(GuideChanged), 
					new GuideChanged.Delegate(OnGuideChanged));

				eventHub.RegisterAsListenerForEvent(
					typeof(UpdateGuideDisplacement), 
					new UpdateGuideDisplacement.Delegate(UpdateGuideDisplacement));

				eventHub.RegisterAsListenerForEvent(
					typeof(UpdateGuideRotation), 
					new UpdateGuideRotation.Delegate(UpdateGuideRotation));

				eventHub.RegisterAsListenerForEvent(
					typeof(ContextClosed),
					new ContextClosed.Delegate(OnContextClosed));
			}
		}
		
		public void UnregisterForEventNotification(Object eventHubKey)
		{
			// Each handler is removed with a new delegate built from the same method and target as
			// at registration.
			EventHub eventHub = EventHubController.Instance[eventHubKey];
			if (eventHub != null)
			{
				eventHub.UnRegisterAsListenerForEvent(
					typeof(ConfigurationActivated), 
					new ConfigurationActivated.Delegate(ConfigurationActivated));

				eventHub.UnRegisterAsListenerForEvent(
					typeof(ConfigurationChanged), 
					new ConfigurationChanged.Delegate(ConfigurationChanged));

				eventHub.UnRegisterAsListenerForEvent(
					typeof(ContextActivated), 
					new ContextActivated.Delegate(UpdatePaletteCamera));

				eventHub.UnRegisterAsListenerForEvent(
					typeof(ToggleAllControls), 
					new ToggleAllControls.Delegate(ToggleAllControlsHandler));

				eventHub.UnRegisterAsListenerForEvent(
					typeof(NodeSelectionUpdated), 
					new NodeSelectionUpdated.Delegate(NodeSelectionUpdated));

				eventHub.UnRegisterAsListenerForEvent(
					typeof(GuideChanged), 
					new GuideChanged.Delegate(OnGuideChanged));

				eventHub.UnRegisterAsListenerForEvent(
					typeof(UpdateGuideDisplacement), 
					new UpdateGuideDisplacement.Delegate(UpdateGuideDisplacement));

				eventHub.UnRegisterAsListenerForEvent(
					typeof(UpdateGuideRotation), 
					new UpdateGuideRotation.Delegate(UpdateGuideRotation));

				eventHub.UnRegisterAsListenerForEvent(
					typeof(ContextClosed), 
					new ContextClosed.Delegate(OnContextClosed));
			}

			// The key and firing manager are cleared even when no hub was found for the key.
			m_EventHubKey = null;
			m_EventFiringManager = null;
		}

		/// <summary>
		/// This is called when the user hits done or closes the window. If a new guide 
		/// is being created (its ID does not currently exist), a guide-submit event is 
		/// fired. If an old guide is being modified, submit is called and this value 
		/// changed differently for in the edit guide dialog. However, submit will be 
		/// called after cancel button has been hit. For that reason, we don't need to 
		/// rebuild the whole list. Instead, replace the one time in the list box that is 
		/// currently being edited.
		/// </summary>
		/// <param name="guide">The guide just edited.</param>
		public void UpdateGuide(Guide guide)
		{
			// Read before any change, because in the rename path this text is the guide's old key
			// in the manager and the combo box.
			String formerIndex = GuidesComboBox.SelectedItem.ToString();

			// A new guide is not yet in the combo box or the manager; SubmitGuide adds it after
			// this call, so only the broadcast happens here.
			if (m_NewGuideCreated)
			{
				EventHub eventHub = EventHubController.Instance[m_EventHubKey];
				if (eventHub != null)
				{
					eventHub.Events[typeof(GuideChanged)].Invoke(this, new GuideChanged.Arguments(
						new GuideChanged.Arguments.Values(guide)));
				}
			}
			else
			{
				// The ID was changed...
				if (guide.ID != formerIndex)
				{
					// ...so also change it's key.
					if (m_GuideManager.Contains(formerIndex))
					{
						m_GuideManager.RemoveGuide(formerIndex);
					}

					m_GuideManager.AddGuide(guide);

					//
					// Update it in the GuidesComboBox
					//
					int formerGuideIndex = GuidesComboBox.SelectedIndex;

					GuidesComboBox.Items.RemoveAt(formerGuideIndex);
					GuidesComboBox.Items.Insert(formerGuideIndex, guide.ID);
					GuidesComboBox.SelectedIndex = formerGuideIndex;
				}

				// Called directly with null arguments to zero the spin controls and rebroadcast
				// GuideChanged for the current selection.
				GuidesComboBox_SelectionChanged(null, null);
			}
		}

		/// <summary>
		/// This is called when the edit dialog's done button is hit. This checks that 
		/// a guide is not predefined, and then submits it. 
		/// </summary>
		/// <param name="guide"></param>
		public bool SubmitGuide(Guide guide)
		{
			Precondition.Check(guide != null, "Invalid guide given.");
			Precondition.Check(m_GuideManager != null, "Guide manager not initialized");

			// Boolean semantics
			bool containsOldGuide = m_GuideManager.Contains(guide.ID);

			String formerIndex = GuidesComboBox.SelectedItem.ToString();
			// The comparison ignores case, so changing only the case of an existing guide's ID
			// counts as unchanged.
			bool hasntBeenChanged = (String.Compare(formerIndex, guide.ID, true) == 0);
			bool predefined = IsPredefined(guide.ID);
			bool didSubmit = false;

			// If the guide is created new here, there is therefore
			// nothing to cancel.
			if (!predefined)
			{
				// The guide is accepted when its ID is new to the manager, or when an existing
				// guide is saved under its unchanged ID. A new guide whose ID is already taken is
				// rejected.
				if (!containsOldGuide || (!m_NewGuideCreated && hasntBeenChanged))
				{
					UpdateGuide(guide);

					if (m_NewGuideCreated)
					{
						// The PKResources.SetReferenceObject will destroy modified
						// guides. This means that the IsPredefined function won't
						// work correctly. For that reason, this is placed this far
						// down.
						//
						// A pre-existing bug is that the guides are removed when 
						// the assembly is saved and reset.
						m_GuideManager.AddGuide(guide);

						// The new guide was created when the submit button was hit,
						// so put it in the combo box.
						String newID = guide.ID;
						// Appended at the end and then selected. The selection handler leaves the
						// fields alone because the dialog is still open, which is why EnableFields
						// follows.
						GuidesComboBox.Items.Insert(GuidesComboBox.Items.Count, newID);
						GuidesComboBox.SelectedItem = newID;

						// New guide created is now false to prepare for the next edit
						m_NewGuideCreated = false;
					}
					else
					{
						// In this path the guide object was edited directly and is already in the
						// manager, so the manager is only notified of the change.
						m_GuideManager.GuideModified();
					}

					EnableFields(true);
					m_NewButton.Enabled = !m_IsInModelEdit;
					GuidesComboBox.Enabled = true;
					didSubmit = true;

					// Clearing the field here makes OnEditGuideDialogFormClosed skip its cancel
					// path when the dialog later reports being closed.
					if (m_EditGuideDialog != null)
					{
						m_EditGuideDialog.Dispose();
						m_EditGuideDialog = null;
					}
				}
			}

			// Post conditions
			Postcondition.Check(m_GuideManager.Contains(guide.ID) || predefined, 
				"Error occured when submitting guide.");

			return didSubmit;
		}

		/// <summary>
		/// This is called when the Edit Guide dialog wants to disable listening 
		/// for viewport click.
		/// </summary>
		public void StopGuideTargeting()
		{
			// Either the dialog or the key may be missing, for example after the dialog was
			// submitted or the palette was unregistered.
			if (m_EditGuideDialog != null
				&& m_EventHubKey != null)
			{
				m_EditGuideDialog.StopListenForViewportClick(m_EventHubKey);
			}
		}

		protected override void Dispose(bool disposing)
		{
			// Runs whether or not disposing is true, so hub handlers are removed even on the
			// finaliser path.
			UnregisterForEventNotification(EventHubKey);

			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}

				if (m_EditGuideDialog != null)
				{
					m_EditGuideDialog.Dispose();
					m_EditGuideDialog = null;
				}
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// This method works just as SubmitGuide works, but NEVER stores
		/// the guide. It also removes it from the combo box as well as 
		/// choosing a new guide to edit.
		/// </summary>
		/// <param name="guide">The guide object the user cancelled.</param>
		private void CancelGuideEdit(Guide guide)
		{
			// Restores the inputs that the Edit and New handlers disabled when the dialog opened.
			EnableFields(true);
			m_NewButton.Enabled = !m_IsInModelEdit;
			GuidesComboBox.Enabled = true;

			if (GuidesComboBox.SelectedItem != null && m_GuideManager.Guides != null)
			{
				// There actually IS a guide change...
				if (!m_NewGuideCreated)
				{
					// Return it to the way it was.
					UpdateGuide(guide);
				}
				else
				{
					// Get rid of the unmarked guides.
					if (m_GuideManager.Contains(guide.ID))
					{
						// A cancelled new guide was never added to the combo box, so the manager
						// is the only place it could be.
						m_GuideManager.RemoveGuide(guide);
					}

					// New guide created is now false to prepare for the next edit.
					m_NewGuideCreated = false;
					// Reruns the selection logic so the previously selected guide is broadcast
					// again, replacing the new guide shown by the New handler.
					GuidesComboBox_SelectionChanged(null, null);
				}
			}
		}

		#region Event handlers

		//===========
		// FORM INPUT
		//===========
		private void m_EditGuideButton_Click(Object sender, EventArgs unused)
		{
			Guide guideToEdit = null;
			// Edit is enabled only for guides that are not predefined, so the selected ID is
			// expected to be a key in the manager.
			String guideID = GuidesComboBox.SelectedItem.ToString();

			guideToEdit = (Guide) m_GuideManager.Guides[guideID];
			// Any earlier dialog is disposed before a new one replaces it, so only one edit dialog
			// is open at a time.
			if (m_EditGuideDialog != null)
			{
				m_EditGuideDialog.Dispose();
				m_EditGuideDialog = null;
			}

			// Its world transform doesn't matter, since it can't be modified, and this
			// palette will observe its values.
			m_EditGuideDialog = new EditGuideDialog(m_Context, guideToEdit, this);
			m_EditGuideDialog.RegisterForEventNotification(m_EventHubKey);
			m_EditGuideDialog.FormClosed += new FormClosedEventHandler(OnEditGuideDialogFormClosed);
			// Shown modeless; the combo box and inputs stay disabled until SubmitGuide or
			// CancelGuideEdit re-enables them.
			m_EditGuideDialog.Show();

			EnableFields(false);
			m_NewButton.Enabled = false;
			GuidesComboBox.Enabled = false;
		}

		private void m_NewButton_Click(Object sender, EventArgs unused)
		{
			Invariant.ObjectNotNull(m_Camera, "m_Camera");
			// The cast below needs the concrete manager type, because GetDefaultID is not on
			// IGuideManager.
			Invariant.Check(m_GuideManager is GuideManager, "Unsupported type");

			Guide guideToEdit = new Guide((m_GuideManager as GuideManager).GetDefaultID());
			// The starting direction follows the camera's longitude and latitude and is normalised
			// to unit length, so a new guide starts along the current view direction.
			IPoint3D longLatRadiusToWorld = CoordinateConverter.SphericalToCartesian(
				m_Camera.Longitude, m_Camera.Latitude);
			longLatRadiusToWorld.Normalize();
			guideToEdit.GuideVector = longLatRadiusToWorld;

			// Set before the dialog exists, so any submit or cancel from that dialog takes the
			// new-guide path.
			m_NewGuideCreated = true;

			m_EditGuideDialog = new EditGuideDialog(m_Context, guideToEdit, this);

			m_EditGuideDialog.RegisterForEventNotification(m_EventHubKey);
			m_EditGuideDialog.Text = JulietApplicationStrings.NewGuideTitle;
			m_EditGuideDialog.FormClosed += new FormClosedEventHandler(OnEditGuideDialogFormClosed);
			m_EditGuideDialog.Show();

			EnableFields(false);
			m_NewButton.Enabled = false;
			GuidesComboBox.Enabled = false;

			// "Clear" the former guide data by firing an event
			EventHub eventHub = EventHubController.Instance[m_EventHubKey];
			if (eventHub != null)
			{
				// The palette also receives this event. Its OnGuideChanged finds no combo item for
				// the new ID and leaves the selection as it is.
				eventHub.Events[typeof(GuideChanged)].Invoke(this, new GuideChanged.Arguments(
					new GuideChanged.Arguments.Values(guideToEdit)));
			}
		}

		/// <summary>
		/// Runs whenever the edit dialog closes. If SubmitGuide already disposed and cleared the
		/// dialog, this handler does nothing.
		/// </summary>
		private void OnEditGuideDialogFormClosed(object sender, FormClosedEventArgs args)
		{
			if (m_EditGuideDialog != null)
			{
				m_EditGuideDialog.FormClosed -= new FormClosedEventHandler(OnEditGuideDialogFormClosed);

				// If the user cancels the edit guide dialog, its Guide 
				// was changed through UpdateGuide directly. However, if it 
				// was closed by the Done button, we need to call the 
				// SubmitGuide to put it in the Guide Manager.
				if (args.CloseReason == CloseReason.UserClosing
					&& m_EditGuideDialog.DialogResult != DialogResult.OK)
				{
					CancelGuideEdit(m_EditGuideDialog.GuideInEdit);
				}
				m_EditGuideDialog.Dispose();
				m_EditGuideDialog = null;
			}
		}

		private void m_DeleteButton_Click(Object sender, EventArgs unused)
		{
			// The initial Yes is overwritten by the dialog result; with do-not-show-again set
			// under GuideWarningId the dialog returns the default Yes.
			DialogResult result = DialogResult.Yes;

			result = DoNotShowAgainDialog.Show(
				Juliet.GetString(DeleteGuideWarning),
				Application.ProductName,
				MessageBoxButtons.YesNo,
				MessageBoxIcon.Warning,
				DialogResult.Yes, 
				GuideWarningId);

			if (result == DialogResult.Yes)
			{
				String guideID = GuidesComboBox.SelectedItem.ToString();
				bool isPredefined = IsPredefined(guideID);

				Precondition.Check(!isPredefined, "Cannot delete a predefined guide.");

				Guide guideToRemove = (Guide) m_GuideManager.Guides[guideID];
				Precondition.Check(guideToRemove != null, 
					"Guide does not exist in guide manager.");

				m_GuideManager.RemoveGuide(guideToRemove);
				GuidesComboBox.Items.Remove(GuidesComboBox.SelectedItem);
				// Index 0 is No Selection. Selecting it runs the selection handler, which disables
				// the inputs and broadcasts a null guide.
				GuidesComboBox.SelectedItem = GuidesComboBox.Items[0];
			}
		}

		private void GuidesComboBox_SelectionChanged(Object sender, EventArgs unused)
		{
			if (!m_IgnoreChange)
			{
				// Stays null for No Selection, so GuideChanged then carries no guide.
				Guide guide = null; //Use default guide

				if (GuidesComboBox.SelectedItem != null)
				{
					// The displacement handler resets m_IgnoreChange to false when it finishes.
					// The flag is therefore raised again before the rotation control is zeroed.
					m_IgnoreChange = true;
					DisplacementNumericUpDown.Value = 0;
					m_DisplacementCache = 0;

					m_IgnoreChange = true;
					RotationNumericUpDown.Value = 0;
					m_RotationCache = 0;
					m_IgnoreChange = false;

					String selectedGuideID = GuidesComboBox.SelectedItem.ToString();

					if (selectedGuideID == JulietApplicationStrings.NoSelection)
					{
						EnableFields(false);
					}
					else if (selectedGuideID == JulietApplicationStrings.XAxis)
					{
						guide = m_XAxisGuide;
						EnableFields(true);
					}
					else if (selectedGuideID == JulietApplicationStrings.YAxis)
					{
						guide = m_YAxisGuide;
						EnableFields(true);
					}
					else if (selectedGuideID == JulietApplicationStrings.ZAxis)
					{
						guide = m_ZAxisGuide;
						EnableFields(true);
					}
					else
					{
						// Any text other than the four predefined entries is treated as a key in
						// the guide manager.
						guide = (Guide) m_GuideManager.Guides[selectedGuideID];

						// Only the first time this is called will it not be registered.
						if (m_EditGuideDialog == null)
						{
							EnableFields(true);
						}
					}

					m_PreviousSelection = GuidesComboBox.SelectedText;

					EventHub eventHub = EventHubController.Instance[m_EventHubKey];
					if (eventHub != null)
					{
						// Sends the selected guide, which may be null for No Selection.
						// OnGuideChanged on this palette receives it and selects the same item,
						// which does not change the selection.
						eventHub.Events[typeof(GuideChanged)].Invoke(this, new GuideChanged.Arguments(
							new GuideChanged.Arguments.Values(guide)));
					}
				}
			}
		}

		private void GuidePalette_Load(Object sender, EventArgs unused)
		{
			// Initially there are no valid combo box items to refer to a guide.
			EnableFields(false);
		}

		private void DisplacementNumericUpDown_ValueChanged(Object sender, EventArgs unused)
		{
			try
			{
				// LostFocus calls this too; when the value already equals the cache, the work is
				// skipped and only the flag is reset.
				Double value = Convert.ToDouble(DisplacementNumericUpDown.Value);
				// Example: with a cache of 5 and a new value of 12, the event carries a
				// displacement of 7 and the cache becomes 12.
				if (!m_IgnoreChange && value != m_DisplacementCache)
				{
					// Only values within one unit past the limit can reach this check, because of
					// the widened control range set in the constructor.
					if (value < -DisplacementMax || value > DisplacementMax)
					{
						throw new ArgumentException("Displacement input is out of range.");
					}

					// The undo snapshot is taken before the event and another after it, so the
					// move this event causes becomes one undoable manipulation.
					m_EventFiringManager.SetUndoBeforeAction(UndoRedoType.ManipulateAction, 
						new UndoableActionArgs(m_Context, null));

					EventHub eventHub = EventHubController.Instance[m_EventHubKey];
					if (eventHub != null)
					{
						eventHub.Events[typeof(DisplacementChanged)].Invoke(this,
							new DisplacementChanged.Arguments(new DisplacementChanged.Arguments.Values(
							value - m_DisplacementCache)));
					}

					m_DisplacementCache = value;

					m_EventFiringManager.SetUndoAfterAction(UndoRedoType.ManipulateAction, 
						new UndoableActionArgs(m_Context, null));
					m_EventFiringManager.RefreshUserInterface();
				}

				m_IgnoreChange = false;
			}
			catch (Exception)
			{
				// Restoring the cached value raises ValueChanged again. With the flag set, that
				// call does nothing except clear the flag.
				m_IgnoreChange = true;
				DisplacementNumericUpDown.Value = (Decimal) m_DisplacementCache;
				MessageBox.Show(
					String.Format(Resources.Strings.ErrorMessages.GuideInvalidDisplacement,
					DisplacementMax, DisplacementMax),
					Application.ProductName,
					MessageBoxButtons.OK,
					MessageBoxIcon.Information);
			}
		}

		private void DisplacementNumericUpDown_LostFocus(object sender, System.EventArgs eventArgument)
		{
			DisplacementNumericUpDown_ValueChanged(sender, eventArgument);
		}

		private void RotationNumericUpDown_ValueChanged(Object sender, EventArgs unused)
		{
			try
			{
				// The decimal control value is compared directly with the cached rotation, so
				// LostFocus with an unchanged value does nothing.
				if (!m_IgnoreChange
					&& RotationNumericUpDown.Value != (Decimal) m_RotationCache)
				{
					Double value = Convert.ToDouble(RotationNumericUpDown.Value);
					if (value < -RotationMax || value > RotationMax)
					{
						throw new ArgumentException("Rotation input is out of range.");
					}

					// Get angle equivalent to [-180, 180]
					value = EquivalentAngle(value);

					if (value != (Double) RotationNumericUpDown.Value)
					{
						// The nested ValueChanged raised by this assignment is skipped and clears
						// the flag, so the rest of this call still runs.
						m_IgnoreChange = true;
						RotationNumericUpDown.Value = (Decimal) value;
					}

					m_EventFiringManager.SetUndoBeforeAction(UndoRedoType.RotateAction, 
						new UndoableActionArgs(m_Context, null));

					EventHub eventHub = EventHubController.Instance[m_EventHubKey];
					if (eventHub != null)
					{
						eventHub.Events[typeof(RotationChanged)].Invoke(this, new RotationChanged.Arguments(
							new RotationChanged.Arguments.Values(value - m_RotationCache)));
					}

					m_RotationCache = value;

					m_EventFiringManager.SetUndoAfterAction(UndoRedoType.RotateAction, 
						new UndoableActionArgs(m_Context, null));
					m_EventFiringManager.RefreshUserInterface();
				}

				m_IgnoreChange = false;
			}
			catch (Exception)
			{
				m_IgnoreChange = true;
				RotationNumericUpDown.Value = (Decimal) m_RotationCache;
				MessageBox.Show(
					String.Format(Resources.Strings.ErrorMessages.GuideInvalidRotation,
					RotationMax, RotationMax),
					Application.ProductName,
					MessageBoxButtons.OK,
					MessageBoxIcon.Information);
			}
		}

		private void RotationNumericUpDown_LostFocus(object sender, System.EventArgs eventArgument)
		{
			RotationNumericUpDown_ValueChanged(sender, eventArgument);
		}

		//======
		// Event
		//======

		private void ToggleAllControlsHandler(Object sender, ToggleAllControls.Arguments arguments)
		{
			// Enables or disables the whole form, unlike SetPaletteEnabledState, which affects
			// only the panel.
			Enabled = arguments.ValueObject.AllControlsEnabled;
		}

		private void ConfigurationChanged(Object sender, ConfigurationChanged.Arguments configurationChangedArguments)
		{
			// Both configuration events lead to the same full rebuild of the guide list.
			Precondition.Check(configurationChangedArguments.ValueObject.Configuration != null, "Null configuration.");
			
			UpdatePaletteGuide(configurationChangedArguments.ValueObject.Configuration);
		}

		private void ConfigurationActivated(Object sender, ConfigurationActivated.Arguments configurationActivatedArguments)
		{
			Precondition.Check(configurationActivatedArguments.ValueObject.Configuration != null,
									"Null configuration.");
			
			UpdatePaletteGuide(configurationActivatedArguments.ValueObject.Configuration);
		}

		/// <summary>
		/// Switches the palette to a configuration's guide manager and context, then refills the
		/// combo box. The order is No Selection, then the three axes, then the stored guides whose
		/// IDs are not predefined.
		/// </summary>
		public void UpdatePaletteGuide(IKnowledgeObjectConfiguration configuration)
		{
			Precondition.Check(configuration != null, "Null configuration.");

			if (configuration != null)
			{
				m_GuideManager = configuration.GuideManager;
				Postcondition.Check(m_GuideManager != null, "Invalid guide manager");
				m_Context = configuration.ParentContext;
			}

			// Clearing the items also clears the selection, so the selection set at the end is
			// always a change and runs GuidesComboBox_SelectionChanged.
			GuidesComboBox.Items.Clear();
			GuidesComboBox.Items.Add(JulietApplicationStrings.NoSelection);
			m_PreviousSelection = JulietApplicationStrings.NoSelection;
			EnableFields(false);

			//
			// By default, the "No Selection" guide is set to display
			//
			for (int guideIndex = 1; guideIndex < s_PredefinedGuides.Length; ++guideIndex)
			{
				GuidesComboBox.Items.Add(s_PredefinedGuides[guideIndex]);
			}

			// Put all the unpredefined guides into the combo box.
			foreach (Guide guide in m_GuideManager.Guides.Values)
			{
				// A stored guide whose ID matches a predefined name, ignoring case, is left out so
				// the list has no duplicate axis entries.
				bool isPredefined = IsPredefined(guide.ID);
				if (!isPredefined)
				{
					GuidesComboBox.Items.Add(guide.ID);
				}
			}

			// If this configuration has a recently used guide (from the last context)
			// make sure it starts off selected.
			int newIndex = GuidesComboBox.FindStringExact(m_PreviousSelection);
			GuidesComboBox.SelectedIndex = newIndex;
		}

		private void UpdatePaletteCamera(Object sender,
				ContextActivated.Arguments contextActivatedArguments)
		{
			// The camera is read through the new context's active viewport; the New button
			// requires it to be set.
			m_Camera = contextActivatedArguments.ValueObject.NewContext.ActiveViewport.ActiveCamera;
		}

		private void NodeSelectionUpdated(Object sender, NodeSelectionUpdated.Arguments nodeSelectionArguments)
		{
			// The previous collection is cleared before it is replaced by the new one.
			if (m_CurrentSelectedParts != null)
			{
				m_CurrentSelectedParts.Clear();
			}

			// Collects from the hierarchy root using the combined PartNodes and SelectedNodes
			// selector; the count decides whether parts are selected.
			m_CurrentSelectedParts = nodeSelectionArguments.ValueObject.HierarchyRootNode.Collect(
				NodeCollector.Selector.PartNodes & NodeCollector.Selector.SelectedNodes);

			m_PartsSelected = m_CurrentSelectedParts.Count > 0;
			// The spin controls need both a selected guide and at least one selected part.
			RotationNumericUpDown.Enabled = m_GuideSelected && m_PartsSelected;
			DisplacementNumericUpDown.Enabled = m_GuideSelected && m_PartsSelected;

			// Clear the values when the selection changes
			m_IgnoreChange = true;
			DisplacementNumericUpDown.Value = 0;
			m_DisplacementCache = 0;
			m_IgnoreChange = true;
			RotationNumericUpDown.Value = 0;
			m_RotationCache = 0;
			m_IgnoreChange = false;
		}

		#region Observer callbacks
		/// <summary>
		/// Keeps the combo box in step with GuideChanged events from any sender, including this
		/// palette.
		/// </summary>
		void OnGuideChanged(Object sender, GuideChanged.Arguments GuideChangedArguments)
		{
			if (GuideChangedArguments.ValueObject.Guide != null)
			{
				// For XYZ guides
				if (GuideChangedArguments.ValueObject.Guide.ID == JulietApplicationStrings.NoSelection)
				{
					GuidesComboBox.SelectedIndex = 0;
				}
				// .NET keeps the selection for an item not in the list; Mono clears it.
				else if (GuidesComboBox.Items.Contains(GuideChangedArguments.ValueObject.Guide.ID))
				{
					GuidesComboBox.SelectedItem = GuideChangedArguments.ValueObject.Guide.ID;
				}
			}
			else
			{
				// A null guide selects No Selection, as long as the list has been filled.
				if (GuidesComboBox.Items.Count > 0)
				{
					GuidesComboBox.SelectedIndex = 0;
				}
			}
		}

		/// <summary>
		/// Adds an externally applied displacement to the spin control without firing
		/// DisplacementChanged. If the sum passes DisplacementMax, the control is clamped there.
		/// </summary>
		void UpdateGuideDisplacement(Object sender, UpdateGuideDisplacement.Arguments guideDisplacementArguments)
		{
			if (guideDisplacementArguments.ValueObject.Guide != null)
			{
				m_IgnoreChange = true;

				Double displacementValue = m_DisplacementCache + guideDisplacementArguments.ValueObject.Displacement;

				// Example: cache 9990 plus 30 gives 10020. 10020 % 10000 is 20, so the selected
				// parts are moved by -20 along the guide and the control shows 10000. For -10020
				// the sign flips and the parts move by +20.
				if (Math.Abs(displacementValue) > DisplacementMax)
				{
					Double displacementMaxFunc = Math.Sign(displacementValue) * DisplacementMax; 
					Double displacementAmount = -1 * (displacementValue % displacementMaxFunc);

					displacementValue = displacementMaxFunc;

					// Parts are moved back only while the palette is visible; the control is
					// clamped either way.
					if (Visible)
					{
						IMatrix4x4 translationMatrix = PartLocationCalculator.TranslateAlongAxis(
							 guideDisplacementArguments.ValueObject.Guide.GuideVector, displacementAmount);

						Invariant.ObjectNotNull(m_CurrentSelectedParts, "m_CurrentSelectedParts");
						// Each selected part is moved by the same translation along the guide
						// vector.
						foreach (HierarchyPartNode part in m_CurrentSelectedParts.Values)
						{
							((IWorkspaceObject) part.Part).AddWorldTransform(translationMatrix, true);
						}
					}
				}

				DisplacementNumericUpDown.Value = (Decimal) displacementValue;
				// The cache is read back from the control, so it matches exactly what the control
				// holds.
				m_DisplacementCache = (Double) DisplacementNumericUpDown.Value;
				m_IgnoreChange = false;
			}
		}

		/// <summary>
		/// Applies an externally reported rotation without firing RotationChanged. Example: a
		/// control value of 170 plus 20 gives 190, which EquivalentAngle maps to -170 for both the
		/// cache and the control.
		/// </summary>
		void UpdateGuideRotation(Object sender, UpdateGuideRotation.Arguments guideRotationArguments)
		{
			if (guideRotationArguments.ValueObject.Guide != null)
			{
				m_IgnoreChange = true;

				Double rotationValue = (Double) RotationNumericUpDown.Value + guideRotationArguments.ValueObject.Rotation;
				m_RotationCache = EquivalentAngle(rotationValue);

				RotationNumericUpDown.Value = (Decimal) m_RotationCache;
				m_IgnoreChange = false;
			}
		}
		#endregion
		
		/// <summary>
		/// Recomputes which inputs are enabled from the selected item. No Selection counts as no
		/// guide. Predefined axes can move parts but cannot be edited or deleted, and model edit
		/// disables New, Edit and Delete.
		/// </summary>
		private void EnableFields(bool enable)
		{
			bool isPredefined = false;
			bool propertiesCleared = false;  
			// Before the combo box has a selection, the item counts as neither predefined nor
			// cleared.
			if (GuidesComboBox != null && GuidesComboBox.SelectedItem != null)
			{
				String selectedItem = GuidesComboBox.SelectedItem.ToString();
				isPredefined = IsPredefined(selectedItem);
				propertiesCleared = (String.Compare(selectedItem, JulietApplicationStrings.NoSelection, true) == 0);
			}
			m_GuideSelected = enable && !propertiesCleared;
			m_EditButton.Enabled = m_GuideSelected && !isPredefined && !m_IsInModelEdit;
			m_DeleteButton.Enabled = m_GuideSelected && !isPredefined && !m_IsInModelEdit;
			m_NewButton.Enabled = !m_IsInModelEdit;
			RotationNumericUpDown.Enabled = m_GuideSelected  && m_PartsSelected;
			DisplacementNumericUpDown.Enabled = m_GuideSelected && m_PartsSelected;
		}

		/// <summary>
		/// Maps an angle to the equivalent value in [-180, 180]. Angles already in that range are
		/// returned unchanged.
		/// </summary>
		private Double EquivalentAngle(Double angle)
		{
			const Double limit = 180;

			if (Math.Abs(angle) <= limit)
			{
				return angle;
			}

			// C# % keeps the sign of the dividend. Example: 270 % 360 = 270, then 270 - 360 = -90.
			// Likewise -270 becomes 90, and 360 becomes 0.
			Double mod = angle % 360;
			if (mod < -limit)
			{
				mod += 360;
			}
			else if (mod > limit)
			{
				mod -= 360;
			}

			return mod;
		}

		/// <summary>
		/// Returns true when the ID matches any entry of s_PredefinedGuides, including No
		/// Selection.
		/// </summary>
		private bool IsPredefined(String guideId)
		{
			bool predefined = false;

			for (int predefinedIndex = 0; 
				predefinedIndex < s_PredefinedGuides.Length; ++predefinedIndex)
			{
				// The comparison ignores case, so "x-axis" counts as the predefined X axis.
				if (String.Compare(guideId, s_PredefinedGuides[predefinedIndex], true) == 0)
				{
					predefined = true;
					break;
				}
			}
			
			return predefined;
		}

		private void OnContextClosed(Object sender, ContextClosed.Arguments args)
		{
			// Close the edit guide dialog
			if (m_EditGuideDialog != null )
			{
				// Closing the dialog raises its FormClosed event, which runs
				// OnEditGuideDialogFormClosed.
				m_EditGuideDialog.Close();
			}

			// Unset the camera and guide manager references
			m_GuideManager = null;
			m_Camera = null;			
			m_Context = null;
		}

		private void OnHelpRequsted(object sender, HelpEventArgs hlpevent)
		{
			HelpManager.Instance.ProcessHelpRequest(HelpAnchor);
			// Marking the request handled stops it from passing to parent controls.
			hlpevent.Handled = true;
		}

		#endregion

		/// <summary>
		/// Explicit implementation that reports the form's own IsDisposed state to the event
		/// system.
		/// </summary>
		bool IEventAware.IsDisposed
		{
			get { return this.IsDisposed; }
		}
	}
}
