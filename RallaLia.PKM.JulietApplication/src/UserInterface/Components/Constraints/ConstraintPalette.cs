/*
 * Runs a modal-style Windows Forms dialog that edits one physical constraint between a constrained
 * part and a static part, writing each control change straight into the constraint or into the
 * transforms managed through ConstraintUtility. The constructor wires events, starts a workspace
 * constraint edit and fills the controls from the constraint. OnShown opens an undo-marked mode,
 * and OnFormClosed ends it, so every change made while the palette is open becomes one undo entry.
 * Boundary captures, rotation ranges and bolt settings go through ConstraintUtility, and most
 * handlers then invalidate the whole display. m_IsPopulating stops bolt-matrix rebuilds while the
 * controls are being filled from existing data.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.Help;
using RallaLia.PKM.Framework.ObjectManagement.ConstraintManagement;
using RallaLia.PKM.Framework.ObjectManagement.ConstraintManagement.Transforms;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.Resources.Strings;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.UserInterface;
using RallaLia.PKM.JulietApplication.Resources.Strings;
using RallaLia.PKM.JulietApplication.UserInterface.Utility;
using RallaLia.PKM.JulietApplication.UserInterface.Utility.Constraints;
using RallaLia.Extensibility.Producer;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components.Constraints
{
    internal class ConstraintPalette : Form
    {
        //Getter for current IConstraint
        public IConstraint CurrentConstraint
        {
            get
            {
                return m_EditingConstraint;
            }
        }

        /// <summary>
        /// Context the palette was opened for; the constructor reads its event hub key from it, and
        /// it is cleared in Dispose.
        /// </summary>
        private IKnowledgeObjectContext m_Context = null;
        /// <summary>
        /// The constraint every handler reads and writes; its position, orientation and (when it
        /// starts without one) static-part events are subscribed in the constructor and removed in
        /// Dispose.
        /// </summary>
        private IPhysicalConstraint m_EditingConstraint = null;
        /// <summary>
        /// Holds the NodeSelectionUpdated subscription; ClearAllEvents in Dispose drops it.
        /// </summary>
        private EventRegistrationManager m_EventRegistrationManager = null;
        /// <summary>
        /// Used to lock and unlock the display around batched changes and to request full redraws
        /// after edits.
        /// </summary>
        private EventFiringManager m_EventFiringManager = null;
        /// <summary>
        /// Axis last chosen by one of the X, Y or Z radio buttons, passed with m_PartAlignment to
        /// CreateNodeAxisAlignedLine.
        /// </summary>
        private AxisAlignment m_AxisAlignment;
        /// <summary>
        /// Which part the constraint line is aligned to; PopulateConstraintLineDetails overwrites
        /// it with what ConstraintUtility finds, and the axis handlers reset None back to Part.
        /// </summary>
        private PartAlignment m_PartAlignment = PartAlignment.Part;
        private int m_NoSelectionIndex = DefaultNoSelectionIndex;

        /// <summary>
        /// Shared helper built over the same constraint; it performs the transform lookups,
        /// additions and angle captures, and is also handed to FineTunePalette.
        /// </summary>
        private ConstraintUtility m_Utility;
        /// <summary>
        /// Workspace that owns the constraint gizmos; BeginConstraintEdit and EndConstraintEdit
        /// bracket the palette's lifetime.
        /// </summary>
        private Workspace m_Workspace;
        private static readonly int DefaultNoSelectionIndex = -1;
        /// <summary>
        /// Help topic key passed to HelpManager when the help button is clicked.
        /// </summary>
        private static readonly string HelpAnchor = "creating-and-editing-constraints";
        /// <summary>
        /// Session whose undo/redo stack is put into marked mode between OnShown and OnFormClosed.
        /// </summary>
        private ISession m_Session;
        /// <summary>
        /// True when an existing constraint is being edited; it keeps the static part button
        /// disabled and is passed to UpdateDefaultName.
        /// </summary>
        private bool m_IsEditing;
        /// <summary>
        /// Constraint name captured at construction, used by UpdateDefaultName when the static part
        /// changes.
        /// </summary>
        private string m_OriginalName;
        /// <summary>
        /// Set only inside PopulateConstraintDetails, so bolt handlers update their transform
        /// values without rebuilding the outer boundary matrix while controls are being filled.
        /// </summary>
        private bool m_IsPopulating;

        /// <summary>
        /// Designer container for components such as the tooltip; disposed in Dispose.
        /// </summary>
        private IContainer components;
        private Label ConstraintNameLabel;
        private TextBox StaticPartNameTextbox;
        private Label ConstrainedPartsListLabel;
        private TabControl ConstraintDetailsTabs;
        private TabPage OptionalParametersTab;
        private TabPage ConstraintPositionTab;
        private GroupBox PresetPositionGroup;
        private RadioButton ZAxisAlignmentRadioButton;
        private RadioButton YAxisAlignmentRadioButton;
        private RadioButton XAxisAlignmentRadioButton;
        private Label PartAxisAlignmentLabel;
        private Label PartAlignmentLabel;
        private GroupBox FineTuenGroup;
        private Button FineTuneButton;
        private Label PickPositionLabel;
        private TabPage BoundaryTab;
        private HidePartsCheckBox HideUnconstrainedPartsCheckbox;
        private Button OkButton;
        private Button CloseButton;
        private GroupBox InnerBoundaryGroup;
        private ComboBox BeyondEndPointOneOptionList;
        private Label BehaviorAfterEndPositionOneLabel;
        private NumericUpDown MaxAngleAtEndPositionOneUpDown;
        private Label MaxAngleAtEndPositionOneLabel;
        private NumericUpDown MinAngleAtEndPositionOneUpDown;
        private Label MinAngleAtEndPositionOneLabel;
        private CheckBox RotationRangeAtEndPositionOneCheckbox;
        private Button CaptureEndPositionOneButton;
        private Label InnerBoundaryDescriptionLabel;
        private GroupBox EndPositionTwoGroup;
        private Panel EndPositionTwoPanel;
        private NumericUpDown MinAngleAtEndPositionTwoUpDown;
        private NumericUpDown MaxAngleAtEndPositionTwoUpDown;
        private ComboBox BeyondEndPointTwoOptionList;
        private Button CaptureEndPositionTwoButton;
        private CheckBox RotationRangeAtEndPositionTwoCheckbox;
        private Label BehaviorAfterEndPositionTwoLabel;
        private Label MinAngleAtEndPositionTwoLabel;
        private ComboBox RotationDirectionList;
        private Label MaxAngleAtEndPositionTwoLabel;
        private Label RotationDirectionLabel;
        private CheckBox RotationBetweenEndPointsCheckbox;
        private Label NumberOfRotations;
        private NumericUpDown NumberOfRotationUpDown;
        private Label OuterBoundaryLabel;
        private Button CaptureInnerBoundaryMaxAngleButton;
        private Button CaptureInnerBoundaryMinAngleButton;
        private Button CaptureOuterBoundaryMinAngleButton;
        private Button CaptureOuterBoundaryMaxAngleButton;
        private ToolTip PaletteToolTip;
        private Button m_HelpButton;
        private Button StaticPartButton;
        private TextBox ConstraintNameBox;
        private Button ClearEndPositionButton;

        /// <summary>
        /// The context must be a KnowledgeObjectContext deriving from SimpleEventAwareBase;
        /// otherwise the chained as-casts yield null and reading EventHubKey throws. Setup runs
        /// inside LockDisplay/UnlockDisplay so starting the edit and the full invalidate show up as
        /// one redraw. PopulateConstraintDetails runs before m_IsEditing and m_Session are
        /// assigned, and ResetDialog runs after, so its NodeSelectionUpdate call sees the real
        /// editing flag. The dialog body is enabled only when the constraint already has a static
        /// part.
        /// </summary>
        public ConstraintPalette(IKnowledgeObjectContext context, IPhysicalConstraint editingConstraint, Workspace parent, ISession session, bool isEditing)
        {
            InitializeComponent();
            // The option lists are filled in code from localized strings because the handlers
            // compare SelectedItem text against these same strings to pick a behavior or thread
            // type.
            BeyondEndPointOneOptionList.Items.AddRange(new string[] { ConstraintsStrings.MoveFreely, ConstraintsStrings.CannotMove });
            BeyondEndPointTwoOptionList.Items.AddRange(new string[] { ConstraintsStrings.MoveFreely, ConstraintsStrings.CannotMove });
            RotationDirectionList.Items.AddRange(new string[] { ConstraintsStrings.RightHandedThread, ConstraintsStrings.LeftHandedThread });
               
            m_Context = context;
            m_EventFiringManager = new EventFiringManager(this, ((m_Context as KnowledgeObjectContext) as SimpleEventAwareBase).EventHubKey);
            m_EventRegistrationManager = new EventRegistrationManager(((m_Context as KnowledgeObjectContext) as SimpleEventAwareBase).EventHubKey);
            
            m_EventRegistrationManager.NodeSelectionUpdated += new NodeSelectionUpdated.Delegate(NodeSelectionUpdate);
            m_Workspace = parent;

            m_EventFiringManager.LockDisplay();

            m_EditingConstraint = editingConstraint;

            // Both position and orientation changes re-run PopulateConstraintLineDetails so the
            // axis radio buttons follow moves made in the 3D view or the fine-tune palette.
            m_EditingConstraint.PositionChanged += new EventHandler(OnConstraintLineDetailsChanged);
            m_EditingConstraint.OrientationChanged += new EventHandler(OnConstraintLineDetailsChanged);
            // Only a constraint that starts without a static part listens for its static part
            // being set, which then refreshes the name box, static part box and hide-parts
            // checkbox.
            if (null == m_EditingConstraint.StaticPart)
            {
                m_EditingConstraint.StaticPartChanged += new EventHandler(OnStaticPartChanged);
            }
            // The utility is created before BeginConstraintEdit so both refer to the same
            // constraint from the start.
            m_Utility = new ConstraintUtility(this, context, editingConstraint);  
            m_Workspace.BeginConstraintEdit(m_EditingConstraint);
            
            m_EventFiringManager.InvalidateRegion(InvalidateRegion.InvalidateAll);    
            
            m_EventFiringManager.UnlockDisplay();

            PopulateConstraintDetails();
            m_Session = session;
            m_IsEditing = isEditing;
            m_OriginalName = m_EditingConstraint.Name;
            ResetDialog(null != m_EditingConstraint.StaticPart);
            
        }        

        #region UI Event Handlers

        /// <summary>
        /// Releases designer components, drops all registered hub events and detaches the three
        /// constraint handlers. Removing StaticPartChanged is harmless when it was never added, and
        /// the new delegate instances still match the ones added because delegate equality compares
        /// target and method.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (null != components))
            {
                components.Dispose();
            }
            if (null != m_EventFiringManager)
            {
                m_EventFiringManager = null;
            }
            if (null != m_EventRegistrationManager)
            {
                m_EventRegistrationManager.ClearAllEvents();
                m_EventRegistrationManager = null;
            }
            m_Context = null;
            if (null != m_EditingConstraint)
            {
                m_EditingConstraint.PositionChanged -= new EventHandler(OnConstraintLineDetailsChanged);
                m_EditingConstraint.OrientationChanged -= new EventHandler(OnConstraintLineDetailsChanged);
                m_EditingConstraint.StaticPartChanged -= new EventHandler(OnStaticPartChanged);
            }
            m_EditingConstraint = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Cleanup runs only for a UserClosing close reason: it hides the axis gizmo, ends the
        /// workspace edit, unchecks the hide-parts box and ends the undo-marked mode begun in
        /// OnShown, all inside a display lock followed by one full redraw. Other close reasons skip
        /// all of this and go straight to the base handler.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                // The gizmo is looked up through m_Utility.Constraint while OnShown uses
                // m_EditingConstraint; both come from the same constructor argument.
                ConstraintGizmoSet constraintSet = m_Workspace.GetConstraintVisuals(m_Utility.Constraint);
                Invariant.ObjectNotNull(constraintSet, "gizmo for editing constraint");

                constraintSet.SetAxisVisibility(false);
                m_Workspace.EndConstraintEdit();               
                m_EventFiringManager.LockDisplay();

                // Unchecking goes through the control's own checked-change handling while the
                // display is still locked, so its effect joins the single invalidate below.
                if (HideUnconstrainedPartsCheckbox.Checked)
                {
                    HideUnconstrainedPartsCheckbox.Checked = false;
                }

                m_Session.UndoRedoStack.EndMarkedMode();               
               
                m_EventFiringManager.InvalidateRegion(InvalidateRegion.InvalidateAll);
                
                m_EventFiringManager.UnlockDisplay();
                
            }
            
            base.OnFormClosed(e);
        }

        /// <summary>
        /// Makes the constraint axis gizmo visible, then starts the undo-marked mode that
        /// OnFormClosed ends; the gizmo must exist, which the workspace edit started in the
        /// constructor is expected to provide.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {       
        
            ConstraintGizmoSet constraintSet = m_Workspace.GetConstraintVisuals(m_EditingConstraint);
            Invariant.ObjectNotNull(constraintSet, "gizmo for editing constraint");

            constraintSet.SetAxisVisibility(true);

            // Once the constraint palette is shown, enter undo-marked mode.
            // All undo/redo operations until the palette is closed
            // are considered as one marked entry.

            m_Session.UndoRedoStack.BeginMarkedMode();

            base.OnShown(e);
        }

        /// <summary>
        /// Raised by the event hub when the node selection changes, and called directly by
        /// ResetDialog with null arguments, which this handler never reads. The static part button
        /// is enabled only when exactly one part node is selected and a new constraint is being
        /// created; selecting two parts, or editing, disables it.
        /// </summary>
        private void NodeSelectionUpdate(object sender, NodeSelectionUpdated.Arguments arguments)
        {
            IHierarchyNodeCollection nodes = m_Utility.Context.HierarchyRoot.Collect(NodeCollector.Selector.SelectedNodes & NodeCollector.Selector.PartNodes);
            StaticPartButton.Enabled = nodes.Count == 1 && !m_IsEditing;
        }

        /// <summary>
        /// Records the constraint's current state as its start state and redraws.
        /// </summary>
        private void OnCaptureStartPositionButtonClick(object sender, EventArgs unused)
        {
            Invariant.ObjectNotNull(m_EditingConstraint, "m_EditingConstraint");

            m_EditingConstraint.CaptureStartState();
            m_EventFiringManager.InvalidateRegion(InvalidateRegion.InvalidateAll);
           
        }

        /// <summary>
        /// Captures the inner boundary. The flag records whether the inner boundary existed before
        /// this capture; a pure translational transform is added only when this capture creates the
        /// inner boundary while the outer one already exists. Example: outer captured first, inner
        /// absent, so the flag is false and the transform is added; capturing the inner boundary
        /// again later finds the flag true and adds nothing, so the transform is never duplicated.
        /// </summary>
        private void OnCaptureEndPositionOneButtonClick(object sender, EventArgs unused)
        {
            Invariant.ObjectNotNull(m_EditingConstraint, "m_EditingConstraint");
            
            bool hasEndPointTwo = (null != m_EditingConstraint.GetEndPoint(ConstraintUtility.InnerBoundaryName));
            m_EditingConstraint.CaptureEndPoint(ConstraintUtility.InnerBoundaryName);
            if (!hasEndPointTwo && (null != m_EditingConstraint.GetEndPoint(ConstraintUtility.OuterBoundaryName)))
            {
                m_Utility.AddPureTranslationalTransform();
            }
            // Enabling the behavior list before PopulateBehaviorAtEndPoints lets the list show the
            // new end point's current behavior.
            BehaviorAfterEndPositionOneLabel.Enabled = BeyondEndPointOneOptionList.Enabled = RotationRangeAtEndPositionOneCheckbox.Enabled = true;
            PopulateBehaviorAtEndPoints();
            
            m_EventFiringManager.InvalidateRegion(InvalidateRegion.InvalidateAll);
            
        }
        /// <summary>
        /// Mirror of the inner capture for the outer boundary: the translational transform is added
        /// only when this capture creates the outer boundary while the inner one exists. It also
        /// enables the clear button and the bolt checkbox, which act only when both boundaries are
        /// present.
        /// </summary>
        private void OnCaptureEndPositionTwoButtonClick(object sender, EventArgs unused)
        {
            Invariant.ObjectNotNull(m_EditingConstraint, "m_EditingConstraint");

            bool hasEndPointOne = (null != m_EditingConstraint.GetEndPoint(ConstraintUtility.OuterBoundaryName));
            m_EditingConstraint.CaptureEndPoint(ConstraintUtility.OuterBoundaryName);
            if (!hasEndPointOne && (null != m_EditingConstraint.GetEndPoint(ConstraintUtility.InnerBoundaryName)))
            {
                m_Utility.AddPureTranslationalTransform();
            }
            BehaviorAfterEndPositionTwoLabel.Enabled = BeyondEndPointTwoOptionList.Enabled = ClearEndPositionButton.Enabled 
                = RotationRangeAtEndPositionTwoCheckbox.Enabled = RotationBetweenEndPointsCheckbox.Enabled = true;
            PopulateBehaviorAtEndPoints();
            
            m_EventFiringManager.InvalidateRegion(InvalidateRegion.InvalidateAll);
            
        }

        /// <summary>
        /// Removes the outer end point and disables every outer-boundary and bolt control; the
        /// capture button for the outer boundary stays enabled so it can be captured again.
        /// </summary>
        private void OnClearSecondBoundaryButtonClicked(object sender, EventArgs e)
        {
            m_EditingConstraint.RemoveEndPoint(ConstraintUtility.OuterBoundaryName);
            BehaviorAfterEndPositionTwoLabel.Enabled = BeyondEndPointTwoOptionList.Enabled = ClearEndPositionButton.Enabled
                = RotationRangeAtEndPositionTwoCheckbox.Enabled = RotationBetweenEndPointsCheckbox.Enabled
                = CaptureOuterBoundaryMaxAngleButton.Enabled = CaptureOuterBoundaryMinAngleButton.Enabled
                = MinAngleAtEndPositionTwoUpDown.Enabled = MaxAngleAtEndPositionTwoUpDown.Enabled
                = MinAngleAtEndPositionTwoLabel.Enabled = MaxAngleAtEndPositionTwoLabel.Enabled
                = RotationDirectionLabel.Enabled = RotationDirectionList.Enabled = NumberOfRotations.Enabled = NumberOfRotationUpDown.Enabled = false;
            
            m_EventFiringManager.InvalidateRegion(InvalidateRegion.InvalidateAll);

        }

        /// <summary>
        /// Checking adds a rotation range at the inner boundary unless one already exists, so the
        /// repeated Checked=true assignments during population do not add a second one. Unchecking
        /// zeroes both angle boxes first, which pushes 0 through the angle handlers, then removes
        /// the rotation transform. The angle controls and their capture buttons are enabled to
        /// match the checkbox either way.
        /// </summary>
        private void OnRotationRangeAtEndPositionOneCheckboxCheckedChanged(object sender, EventArgs unused)
        {
            if (null != m_EditingConstraint)
            {
                if (RotationRangeAtEndPositionOneCheckbox.Checked)
                {
                    if (null == m_Utility.FindRotationAtEndPoint(ConstraintUtility.InnerBoundaryName))
                    {
                        m_Utility.AddRotationAtEndPoint(ConstraintUtility.InnerBoundaryName);
                    }
                }
                else
                {
                    MinAngleAtEndPositionOneUpDown.Value = MaxAngleAtEndPositionOneUpDown.Value = 0;
                    if (null != m_Utility.FindRotationAtEndPoint(ConstraintUtility.InnerBoundaryName))
                    {
                        RemoveRotationAtEndPoint(ConstraintUtility.InnerBoundaryName);
                    }
                }
                MinAngleAtEndPositionOneLabel.Enabled = MinAngleAtEndPositionOneUpDown.Enabled = MaxAngleAtEndPositionOneLabel.Enabled = MaxAngleAtEndPositionOneUpDown.Enabled = CaptureInnerBoundaryMinAngleButton.Enabled = CaptureInnerBoundaryMaxAngleButton.Enabled = RotationRangeAtEndPositionOneCheckbox.Checked;
               
                m_EventFiringManager.InvalidateRegion(InvalidateRegion.InvalidateAll);
                
            }
        }

        /// <summary>
        /// Same flow as the inner-boundary checkbox, applied to the outer boundary's rotation
        /// transform and its controls.
        /// </summary>
        private void OnRotationRangeAtEndPositionTwoCheckboxCheckedChanged(object sender, EventArgs unused)
        {
            if (null != m_EditingConstraint)
            {
                if (RotationRangeAtEndPositionTwoCheckbox.Checked)
                {
                    if (null == m_Utility.FindRotationAtEndPoint(ConstraintUtility.OuterBoundaryName))
                    {
                        m_Utility.AddRotationAtEndPoint(ConstraintUtility.OuterBoundaryName);
                    }
                }
                else
                {
                    MinAngleAtEndPositionTwoUpDown.Value = MaxAngleAtEndPositionTwoUpDown.Value = 0;
                    if (null != m_Utility.FindRotationAtEndPoint(ConstraintUtility.OuterBoundaryName))
                    {
                        RemoveRotationAtEndPoint(ConstraintUtility.OuterBoundaryName);
                    }
                }
                MinAngleAtEndPositionTwoLabel.Enabled = MinAngleAtEndPositionTwoUpDown.Enabled = MaxAngleAtEndPositionTwoLabel.Enabled = MaxAngleAtEndPositionTwoUpDown.Enabled = CaptureOuterBoundaryMinAngleButton.Enabled = CaptureOuterBoundaryMaxAngleButton.Enabled = RotationRangeAtEndPositionTwoCheckbox.Checked;
                
                m_EventFiringManager.InvalidateRegion(InvalidateRegion.InvalidateAll);
                
            }
        }

        /// <summary>
        /// Each angle box writes its value into the matching rotation transform through
        /// ConstraintUtility as a double, then redraws; the box's designer Minimum and Maximum
        /// bound what can be written.
        /// </summary>
        private void OnMinAngleAtEndPositionOneValueChanged(object sender, EventArgs unused)
        {
            m_Utility.SetStartAngleAtEndPoint(ConstraintUtility.InnerBoundaryName, Convert.ToDouble(MinAngleAtEndPositionOneUpDown.Value));
            
            m_EventFiringManager.InvalidateRegion(InvalidateRegion.InvalidateAll);
            
        }

        private void OnMaxAngleAtEndPositionOneValueChanged(object sender, EventArgs unused)
        {
            m_Utility.SetStopAngleAtEndPoint(ConstraintUtility.InnerBoundaryName, Convert.ToDouble(MaxAngleAtEndPositionOneUpDown.Value));
            
            m_EventFiringManager.InvalidateRegion(InvalidateRegion.InvalidateAll);

        }

        private void OnMinAngleAtEndPositionTwoValueChanged(object sender, EventArgs unused)
        {
            m_Utility.SetStartAngleAtEndPoint(ConstraintUtility.OuterBoundaryName, Convert.ToDouble(MinAngleAtEndPositionTwoUpDown.Value));
            
            m_EventFiringManager.InvalidateRegion(InvalidateRegion.InvalidateAll);
            
        }

        private void OnMaxAngleAtEndPositionTwoValueChanged(object sender, EventArgs unused)
        {
            m_Utility.SetStopAngleAtEndPoint(ConstraintUtility.OuterBoundaryName, Convert.ToDouble(MaxAngleAtEndPositionTwoUpDown.Value));
            
            m_EventFiringManager.InvalidateRegion(InvalidateRegion.InvalidateAll);
        }

        /// <summary>
        /// Maps the selected text to a behavior: the CannotMove string selects DisableMotion and
        /// any other entry keeps MoveFreely. The end point must exist. The property is written only
        /// when it differs, so PopulateBehaviorAtEndPoints setting SelectedItem to the current
        /// behavior changes nothing on the end point.
        /// </summary>
        private void OnBeyondEndPointOneOptionListSelectedIndexChanged(object sender, EventArgs unused)
        {
            if (null != m_EditingConstraint)
            {
                IConstraintPoint endPoint = m_EditingConstraint.GetEndPoint(ConstraintUtility.InnerBoundaryName);
                Invariant.ObjectNotNull(endPoint, "endPoint");          
                
                ConstraintPointBehavior behavior = ConstraintPointBehavior.MoveFreely;
                if (BeyondEndPointOneOptionList.SelectedItem.ToString() == ConstraintsStrings.CannotMove)
                {
                    behavior = ConstraintPointBehavior.DisableMotion;
                }
                
                if (endPoint.Behavior != behavior)
                {
                    endPoint.Behavior = behavior;
                    
                }
            }
        }

        /// <summary>
        /// Same mapping as the inner list, applied to the outer end point's behavior.
        /// </summary>
        private void OnBeyondEndPointTwoOptionListSelectedIndexChanged(object sender, EventArgs unused)
        {
            if (null != m_EditingConstraint)
            {
                IConstraintPoint endPoint = m_EditingConstraint.GetEndPoint(ConstraintUtility.OuterBoundaryName);
                Invariant.ObjectNotNull(endPoint, "endPoint");

                ConstraintPointBehavior behavior = ConstraintPointBehavior.MoveFreely;
                if (BeyondEndPointTwoOptionList.SelectedItem.ToString() == ConstraintsStrings.CannotMove)
                {
                    behavior = ConstraintPointBehavior.DisableMotion;
                }
                
                if (endPoint.Behavior != behavior)
                {
                    endPoint.Behavior = behavior;
                }
            }
        }

        /// <summary>
        /// Does nothing unless both boundaries exist and their DistanceBetweenParts differ; in
        /// those early returns the bolt controls keep their previous enabled state. When checked
        /// with no bolt transform at either boundary, one is added and the rotation count and
        /// direction controls are filled from it; when unchecked, the bolt transform is removed.
        /// The controls then follow the checkbox.
        /// </summary>
        private void OnRotationBetweenEndPointsCheckboxCheckedChanged(object sender, EventArgs unused)
        {

            IConstraintPoint firstEndpoint = m_EditingConstraint.GetEndPoint(ConstraintUtility.InnerBoundaryName);          
            IConstraintPoint lastEndpoint = m_EditingConstraint.GetEndPoint(ConstraintUtility.OuterBoundaryName);
                       
            if (null == firstEndpoint || null == lastEndpoint)
            {
                return;
            }

            if (lastEndpoint.DistanceBetweenParts == firstEndpoint.DistanceBetweenParts)
            {
                return;// since there is no translation, we want to prevent the behavior change when the position look the same
            }

            if (RotationBetweenEndPointsCheckbox.Checked)
            {
                if (null == m_Utility.FindBoltEffectAtEndPoint(ConstraintUtility.InnerBoundaryName) && null == m_Utility.FindBoltEffectAtEndPoint(ConstraintUtility.OuterBoundaryName))
                {
                    // Filling the controls here runs outside population, so when the count box
                    // changes its handler rebuilds the outer boundary matrix; when it shows the
                    // transform's own value unchanged, the handler's equality test skips the
                    // write.
                    m_Utility.AddBoltTranslationTransform();
                    PopulateRotationBetweenEndPointsDetails();
                }
            }
            else
            {
                RemoveBoltTranslationTransform();
            }

            NumberOfRotationUpDown.Enabled = RotationDirectionLabel.Enabled = NumberOfRotations.Enabled = RotationDirectionList.Enabled = RotationBetweenEndPointsCheckbox.Checked ;
            
            
        }

        /// <summary>
        /// Looks for the bolt transform at the inner boundary, then the outer, and requires one to
        /// exist. The count is written only when it differs; outside population the outer boundary
        /// matrix is also rebuilt from the constraint. Example: the box goes from 2.0 to 2.5, so
        /// NumberOfRotation becomes 2.5 and, if m_IsPopulating is false, UpdateOuterBoundaryMatrix
        /// runs.
        /// </summary>
        private void OnNumberOfRotationUpDownValueChanged(object sender, EventArgs unused)
        {
                        
            BoltEffectTransform transform = m_Utility.FindBoltEffectAtEndPoint(ConstraintUtility.InnerBoundaryName);
            if (null == transform)
            {
                transform = m_Utility.FindBoltEffectAtEndPoint(ConstraintUtility.OuterBoundaryName);
            }

            Invariant.ObjectNotNull(transform, "transform");

            double numberOfRotation = Convert.ToDouble(NumberOfRotationUpDown.Value);
            if (transform.NumberOfRotation != numberOfRotation)
            {
                transform.NumberOfRotation = numberOfRotation;
                if (!m_IsPopulating)
                {
                    transform.UpdateOuterBoundaryMatrix(m_EditingConstraint);
                }
            }
        }

        /// <summary>
        /// Maps the selected text to a thread type, LeftHandedThread giving LeftHanded and anything
        /// else RightHanded, then writes and rebuilds the matrix under the same rules as the
        /// rotation count handler.
        /// </summary>
        private void OnRotationDirectionListSelectedIndexChanged(object sender, EventArgs unused)
        {
            
            BoltEffectTransform transform = m_Utility.FindBoltEffectAtEndPoint(ConstraintUtility.InnerBoundaryName);
            if (null == transform)
            {
                transform = m_Utility.FindBoltEffectAtEndPoint(ConstraintUtility.OuterBoundaryName);
            }

            Invariant.ObjectNotNull(transform, "transform");

            BoltThreadType threadType = BoltThreadType.RightHanded;
            if (RotationDirectionList.SelectedItem.ToString() == ConstraintsStrings.LeftHandedThread)
            {
                threadType = BoltThreadType.LeftHanded;
            }
            if (transform.ThreadType != threadType)
            {
                transform.ThreadType = threadType;
                if (!m_IsPopulating)
                {
                    transform.UpdateOuterBoundaryMatrix(m_EditingConstraint);
                }
            }
  
        }

        /// <summary>
        /// Fills the bolt controls from the bolt transform found at either boundary. The value is
        /// checked against the count box's range and then clamped to it before assignment, because
        /// assigning a NumericUpDown a value outside its range throws; a count above Maximum is
        /// shown as Maximum. The checkbox is enabled only when the outer boundary exists, and it is
        /// checked, along with enabling the count and direction controls, only when a bolt
        /// transform exists.
        /// </summary>
        private void PopulateRotationBetweenEndPointsDetails()
        {
            BoltEffectTransform transform = m_Utility.FindBoltEffectAtEndPoint(ConstraintUtility.InnerBoundaryName);
            if (null == transform)
            {
                transform = m_Utility.FindBoltEffectAtEndPoint(ConstraintUtility.OuterBoundaryName);
            }
            if (null != transform)
            {
                RallaLia.PKM.Diagnostics.Invariant.Check(transform.NumberOfRotation >= (double)NumberOfRotationUpDown.Minimum 
                    && transform.NumberOfRotation <= (double)NumberOfRotationUpDown.Maximum, "invalid rotation range");
                
                decimal revolution = Convert.ToDecimal(transform.NumberOfRotation);
                revolution = (revolution > NumberOfRotationUpDown.Maximum) ? NumberOfRotationUpDown.Maximum : revolution;
                revolution = (revolution < NumberOfRotationUpDown.Minimum) ? NumberOfRotationUpDown.Minimum : revolution;
                
                NumberOfRotationUpDown.Value = revolution;
                // Setting SelectedItem raises the direction handler, which finds the same thread
                // type and writes nothing.
                RotationDirectionList.SelectedItem = (transform.ThreadType == BoltThreadType.RightHanded) ? ConstraintsStrings.RightHandedThread : ConstraintsStrings.LeftHandedThread;
            }
            RotationBetweenEndPointsCheckbox.Enabled = (null != m_EditingConstraint.GetEndPoint(ConstraintUtility.OuterBoundaryName));
            // Setting Checked raises the checkbox handler; with a transform present it neither
            // adds nor removes one.
            RotationBetweenEndPointsCheckbox.Checked = NumberOfRotations.Enabled = NumberOfRotationUpDown.Enabled = RotationDirectionList.Enabled = RotationDirectionLabel.Enabled = (null != transform);
        }

        /// <summary>
        /// Acts only for the button becoming checked, so the CheckedChanged raised on the buttons
        /// being unchecked does nothing. It records the axis, falls back from None to the
        /// constrained part, and asks ConstraintUtility to build the constraint line along that
        /// axis of the chosen part.
        /// </summary>
        private void OnXAxisAlignmentRadioButtonCheckedChanged(object sender, EventArgs unused)
        {
            if (XAxisAlignmentRadioButton.Checked)
            {
                YAxisAlignmentRadioButton.Checked = ZAxisAlignmentRadioButton.Checked = false;
                m_AxisAlignment = AxisAlignment.X;

                // Default to Constrained part.
                if (m_PartAlignment == PartAlignment.None)
                {
                    m_PartAlignment = PartAlignment.Part;
                }

                m_Utility.CreateNodeAxisAlignedLine(m_PartAlignment, m_AxisAlignment);
            }
        }

        /// <summary>
        /// Y-axis counterpart of the X handler, with the same unchecked no-op and Part fallback.
        /// </summary>
        private void OnYAxisAlignmentRadioButtonCheckedChanged(object sender, EventArgs unused)
        {
            if (YAxisAlignmentRadioButton.Checked)
            {
                XAxisAlignmentRadioButton.Checked = ZAxisAlignmentRadioButton.Checked = false;
                m_AxisAlignment = AxisAlignment.Y;

                // Default to Constrained part.
                if (m_PartAlignment == PartAlignment.None)
                {
                    m_PartAlignment = PartAlignment.Part;
                }

                m_Utility.CreateNodeAxisAlignedLine(m_PartAlignment, m_AxisAlignment);
            }
        }

        /// <summary>
        /// Z-axis counterpart of the X handler, with the same unchecked no-op and Part fallback.
        /// </summary>
        private void OnZAxisAlignmentRadioButtonCheckedChanged(object sender, EventArgs unused)
        {
            if (ZAxisAlignmentRadioButton.Checked)
            {
                XAxisAlignmentRadioButton.Checked = YAxisAlignmentRadioButton.Checked = false;
                m_AxisAlignment = AxisAlignment.Z;

                // Default to Constrained part.
                if (m_PartAlignment == PartAlignment.None)
                {
                    m_PartAlignment = PartAlignment.Part;
                }

                m_Utility.CreateNodeAxisAlignedLine(m_PartAlignment, m_AxisAlignment);
            }
        }

        /// <summary>
        /// Closing with Cancel leaves edits already written to the constraint in place;
        /// OnFormClosed then ends the marked undo mode.
        /// </summary>
        private void OnCloseButtonClick(object sender, EventArgs unused)
        {
            DialogResult = DialogResult.Cancel;           
            Close();
        }

        /// <summary>
        /// Copies the name box text into the constraint only when it differs, so an unchanged name
        /// raises no rename, then closes with OK.
        /// </summary>
        private void OnOkButtonClick(object sender, EventArgs unused)
        {
            if(m_EditingConstraint.Name != ConstraintNameBox.Text)
            {
                m_EditingConstraint.Name = ConstraintNameBox.Text;
            }

            DialogResult = DialogResult.OK;
            Close();
        }       

        private void OnHelpButtonClick(object sender, EventArgs e)
        {
            HelpManager.Instance.ProcessHelpRequest(HelpAnchor);
        }

        /// <summary>
        /// Each angle capture button asks ConstraintUtility for the angle at the current pose and
        /// puts it into the matching box; the box's ValueChanged handler then writes it into the
        /// rotation transform, and the handler redraws.
        /// </summary>
        private void OnCaptureOuterBoundaryMaxAngleButtonClick(object sender, EventArgs unused)
        {
            MaxAngleAtEndPositionTwoUpDown.Value = Convert.ToDecimal(m_Utility.CaptureStopAngleAtEndPoint(ConstraintUtility.OuterBoundaryName));
           
            m_EventFiringManager.InvalidateRegion(InvalidateRegion.InvalidateAll);

        }

        private void OnCaptureOuterBoundaryMinAngleButtonClick(object sender, EventArgs unused)
        {
            MinAngleAtEndPositionTwoUpDown.Value = Convert.ToDecimal(m_Utility.CaptureStartAngleAtEndPoint(ConstraintUtility.OuterBoundaryName));
            
            m_EventFiringManager.InvalidateRegion(InvalidateRegion.InvalidateAll);
        }

        private void OnCaptureInnerBoundaryMaxAngleButtonClick(object sender, EventArgs unused)
        {
            MaxAngleAtEndPositionOneUpDown.Value = Convert.ToDecimal(m_Utility.CaptureStopAngleAtEndPoint(ConstraintUtility.InnerBoundaryName));
           
            m_EventFiringManager.InvalidateRegion(InvalidateRegion.InvalidateAll);
        }

        private void OnCaptureInnerBoundaryMinAngleButtonClick(object sender, EventArgs unused)
        {
            MinAngleAtEndPositionOneUpDown.Value = Convert.ToDecimal(m_Utility.CaptureStartAngleAtEndPoint(ConstraintUtility.InnerBoundaryName));
           
            m_EventFiringManager.InvalidateRegion(InvalidateRegion.InvalidateAll);
        }

        /// <summary>
        /// Fills every section from the constraint with m_IsPopulating set so bolt handlers skip
        /// matrix rebuilds; the finally block clears the flag even if a step throws. Transform
        /// details come before behaviors and bolt details, and the constraint line comes last.
        /// </summary>
        private void PopulateConstraintDetails()
        {
            Invariant.ObjectNotNull(m_EditingConstraint, "m_EditingConstraint");
         
            m_IsPopulating = true;
            try
            {
                PopulateConstrainedPartsDetails();
                PopulateTransformDetails();
                PopulateBehaviorAtEndPoints();
                PopulateRotationBetweenEndPointsDetails();     
                PopulateConstraintLineDetails();
            }
            finally
            {
                m_IsPopulating = false;
            }
        }
        
        /// <summary>
        /// The label's designer text serves as a format string and receives the constrained part's
        /// name. The constraint must be a PhysicalConstraint, or the cast yields null and the
        /// property read throws. Static-part controls are filled only when a static part is already
        /// set.
        /// </summary>
        private void PopulateConstrainedPartsDetails()
        {
         
            PartAlignmentLabel.Text = String.Format(PartAlignmentLabel.Text, (m_EditingConstraint as PhysicalConstraint).OriginalConstrainedPart.Name);
            
            if (null != m_EditingConstraint.StaticPart)
            {
                StaticPartButton.Enabled = false;    
                HideUnconstrainedPartsCheckbox.Enabled = OkButton.Enabled = true;
                
                StaticPartNameTextbox.Text = m_EditingConstraint.StaticPart.Name;
                ConstraintNameBox.Text = m_EditingConstraint.Name;

                InitializeHidePartsCheckbox();

            }

        }

        /// <summary>
        /// Asks ConstraintUtility which part the constraint line is aligned to, picks that part,
        /// and checks each axis button that IsAlignedWithAxis reports for it. With no matching part
        /// all three are cleared. Each button set to true runs its handler, which calls
        /// CreateNodeAxisAlignedLine for that axis.
        /// </summary>
        private void PopulateConstraintLineDetails()
        {
            IHierarchyPartNode aligningPart = null;
           
            m_PartAlignment = m_Utility.FindPartAlignment(m_Utility.Constraint);

            switch (m_PartAlignment)
            {
                case PartAlignment.Part:
                    aligningPart = (m_Utility.Constraint as PhysicalConstraint).OriginalConstrainedPart;
                    break;

                case PartAlignment.StaticPart:
                    aligningPart = m_Utility.Constraint.StaticPart;
                    break;

            }
            
            if (null != aligningPart)
            {
                XAxisAlignmentRadioButton.Checked = m_Utility.IsAlignedWithAxis(m_EditingConstraint, AxisAlignment.X, aligningPart);
                YAxisAlignmentRadioButton.Checked = m_Utility.IsAlignedWithAxis(m_EditingConstraint, AxisAlignment.Y, aligningPart);
                ZAxisAlignmentRadioButton.Checked = m_Utility.IsAlignedWithAxis(m_EditingConstraint, AxisAlignment.Z, aligningPart);
            }
            else
            {
                XAxisAlignmentRadioButton.Checked = YAxisAlignmentRadioButton.Checked = ZAxisAlignmentRadioButton.Checked = false;
            }
        }

        /// <summary>
        /// For each existing boundary it enables the behavior list and rotation checkbox, zeroes
        /// both angle boxes, then checks the rotation checkbox and loads start and stop angles when
        /// a rotation transform exists. A missing boundary only disables those controls. Zeroing
        /// first keeps old values from a previous population in view when no transform is found.
        /// </summary>
        private void PopulateTransformDetails()
        {
            RotationTransform transform;
            
            IConstraintPoint innerBoundary = m_EditingConstraint.GetEndPoint(ConstraintUtility.InnerBoundaryName);
            BeyondEndPointOneOptionList.Enabled = BehaviorAfterEndPositionOneLabel.Enabled = RotationRangeAtEndPositionOneCheckbox.Enabled = (null != innerBoundary);
            if (null != innerBoundary)
            {
               
                transform = m_Utility.FindRotationAtEndPoint(ConstraintUtility.InnerBoundaryName);
                MinAngleAtEndPositionOneUpDown.Value = MaxAngleAtEndPositionOneUpDown.Value = 0;

                RotationRangeAtEndPositionOneCheckbox.Checked = (null != transform);

                if (null != transform)
                {
                    RotationRangeAtEndPositionOneCheckbox.Checked = true;

                    // Convert.ToDecimal of the stored angle must fall inside the box's designer
                    // range, or assigning Value throws.
                    MinAngleAtEndPositionOneUpDown.Value = Convert.ToDecimal(transform.StartAngle);
                    MaxAngleAtEndPositionOneUpDown.Value = Convert.ToDecimal(transform.StopAngle);
                }
            }

            IConstraintPoint outerBoundary = m_EditingConstraint.GetEndPoint(ConstraintUtility.OuterBoundaryName);
            BeyondEndPointTwoOptionList.Enabled = BehaviorAfterEndPositionTwoLabel.Enabled = RotationRangeAtEndPositionTwoCheckbox.Enabled = (null != outerBoundary);
            if (null != outerBoundary)
            {

                ClearEndPositionButton.Enabled = true;

                transform = m_Utility.FindRotationAtEndPoint(ConstraintUtility.OuterBoundaryName);
                MinAngleAtEndPositionTwoUpDown.Value = MaxAngleAtEndPositionTwoUpDown.Value = 0;

                RotationRangeAtEndPositionTwoCheckbox.Checked = (null != transform);

                if (null != transform)
                {
                    RotationRangeAtEndPositionTwoCheckbox.Checked = true;
                   
                    MinAngleAtEndPositionTwoUpDown.Value = Convert.ToDecimal(transform.StartAngle);
                    MaxAngleAtEndPositionTwoUpDown.Value = Convert.ToDecimal(transform.StopAngle);

                }
            }

        }

        /// <summary>
        /// The name must be non-null and non-empty; when no rotation transform is found at that end
        /// point nothing is removed.
        /// </summary>
        private void RemoveRotationAtEndPoint(string endPointName)
        {
            Precondition.ArgumentNotNull(endPointName, "endPointName");
            Precondition.ArgumentNotEmpty(endPointName, "endPointName");
            Invariant.ObjectNotNull(m_EditingConstraint, "m_EditingConstraint");

            IBaseTransform transform = m_Utility.FindRotationAtEndPoint(endPointName);
            if (null != transform)
            {
                m_EditingConstraint.RemoveTransform(transform);
            }
        }

        /// <summary>
        /// Selects the list entry matching each existing end point's behavior; a behavior other
        /// than MoveFreely or DisableMotion leaves the selection as it was. Each assignment raises
        /// the list's handler, which finds the behavior unchanged.
        /// </summary>
        private void PopulateBehaviorAtEndPoints()
        {
            Invariant.ObjectNotNull(m_EditingConstraint, "m_EditingConstraint");

            IConstraintPoint innerBoundary = m_EditingConstraint.GetEndPoint(ConstraintUtility.InnerBoundaryName);
            if (null != innerBoundary)
            {
                if (innerBoundary.Behavior == ConstraintPointBehavior.MoveFreely)
                {
                    BeyondEndPointOneOptionList.SelectedItem = ConstraintsStrings.MoveFreely;
                }
                else if (innerBoundary.Behavior == ConstraintPointBehavior.DisableMotion)
                {
                    BeyondEndPointOneOptionList.SelectedItem = ConstraintsStrings.CannotMove;
                }
            }
            IConstraintPoint outerBoundary = m_EditingConstraint.GetEndPoint(ConstraintUtility.OuterBoundaryName);
            if (null != outerBoundary)
            {
                if (outerBoundary.Behavior == ConstraintPointBehavior.MoveFreely)
                {
                    BeyondEndPointTwoOptionList.SelectedItem = ConstraintsStrings.MoveFreely;
                }
                else if (outerBoundary.Behavior == ConstraintPointBehavior.DisableMotion)
                {
                    BeyondEndPointTwoOptionList.SelectedItem = ConstraintsStrings.CannotMove;
                }
            }
          
        }

        /// <summary>
        /// Removes the translation transform found at the inner boundary, or failing that at the
        /// outer one; nothing happens when neither has one.
        /// </summary>
        private void RemovePureTranslationTransform()
        {
            IBaseTransform transform = m_Utility.FindTranslationAtEndPoint(ConstraintUtility.InnerBoundaryName);
            if (null == transform)
            {
                transform = m_Utility.FindTranslationAtEndPoint(ConstraintUtility.OuterBoundaryName);
            }

            if (null != transform)
            {
                m_EditingConstraint.RemoveTransform(transform);
            }
        }

        /// <summary>
        /// Removes the bolt transform found at the inner boundary, or failing that at the outer
        /// one, so a single removal clears it wherever it is attached.
        /// </summary>
        private void RemoveBoltTranslationTransform()
        {
            IBaseTransform transform = m_Utility.FindBoltEffectAtEndPoint(ConstraintUtility.InnerBoundaryName);
            if (null == transform)
            {
                transform = m_Utility.FindBoltEffectAtEndPoint(ConstraintUtility.OuterBoundaryName);
            }

            if (null != transform)
            {
                m_EditingConstraint.RemoveTransform(transform);
            }

        }
        
        /// <summary>
        /// Opens the fine-tune palette over this form, sharing the utility and both event managers
        /// with it, and redraws afterwards.
        /// </summary>
        private void OnFineTuneButtonClicked(object sender, EventArgs e)
        {
            FineTunePalette palette = new FineTunePalette(m_Utility, m_EventFiringManager, m_EventRegistrationManager);
            palette.ShowModalForParent(this.FindForm());
            palette.FormClosed += OnFineTunePaletteFormClosed;
            
            m_EventFiringManager.InvalidateRegion(InvalidateRegion.InvalidateAll);
        }

        /// <summary>
        /// Detaches itself from the palette that raised the event and redraws; the sender must be a
        /// FineTunePalette.
        /// </summary>
        private void OnFineTunePaletteFormClosed(object sender, FormClosedEventArgs e)
        {
            FineTunePalette palette = sender as FineTunePalette;
            Invariant.ObjectNotNull(palette, "invalid FormClosed event");

            palette.FormClosed -= OnFineTunePaletteFormClosed;
            
            m_EventFiringManager.InvalidateRegion(InvalidateRegion.InvalidateAll);
        }
        #endregion

        #region Helpers

        /// <summary>
        /// Refreshes the static part button state from the current selection, then enables the name
        /// box, parts label, detail tabs and OK button together, only once a static part exists.
        /// </summary>
        private void ResetDialog(bool isEnable)
        {
            NodeSelectionUpdate(this, null);
            ConstraintNameBox.Enabled = ConstrainedPartsListLabel.Enabled = ConstraintDetailsTabs.Enabled = OkButton.Enabled = isEnable;          
        }

        /// <summary>
        /// Shows the message in an information box titled with the product name; the message must
        /// be non-null and non-empty.
        /// </summary>
        private void ShowError(string errorMsg)
        {
            Precondition.ArgumentNotNull(errorMsg, "errorMsg");
            Precondition.ArgumentNotEmpty(errorMsg, "errorMsg");

            MessageBox.Show(errorMsg, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);         
        }

        /// <summary>
        /// Forwards the translation offset to ConstraintUtility.
        /// </summary>
        private void TranslateConstraint(IPoint3D offset)
        {
            m_Utility.TranslateConstraint(offset);
                                   
        }

        /// <summary>
        /// Forwards the rotation axis and angle in degrees to ConstraintUtility.
        /// </summary>
        private void RotateConstraint(IPoint3D axis, double degree)
        {
            m_Utility.RotateConstraint(axis, degree);
            
        }

        /// <summary>
        /// Runs for both position and orientation changes so the axis buttons always reflect the
        /// constraint's current line.
        /// </summary>
        private void OnConstraintLineDetailsChanged(object sender, EventArgs e)
        {
            Invariant.ObjectNotNull(m_EditingConstraint, "m_EditingConstraint");
            PopulateConstraintLineDetails();            
        }

        #endregion

        #region Static Part

        /// <summary>
        /// Asks ConstraintUtility to set the static part; if none results, the dialog stays
        /// disabled. Otherwise it enables the dialog and the inner boundary controls and selects
        /// the current behavior in the inner list.
        /// </summary>
        private void OnStaticPartButtonClicked(object sender, EventArgs e)
        {
            m_Utility.UpdateStaticPart();
            if (null != m_Utility.Constraint.StaticPart)
            {
                ResetDialog(true);

                BehaviorAfterEndPositionOneLabel.Enabled = BeyondEndPointOneOptionList.Enabled
                                = RotationRangeAtEndPositionOneCheckbox.Enabled
                                = true;

                    PopulateBehaviorAtEndPoints();
              
            }
        }

        /// <summary>
        /// Runs once the static part of a new constraint is set: the default name is recomputed
        /// from the original name and editing flag before the text boxes read the constraint, so
        /// the name box shows the updated name.
        /// </summary>
        private void OnStaticPartChanged(object sender, EventArgs e)
        {
            Invariant.ObjectNotNull(m_EditingConstraint, "m_EditingConstraint");

            m_Utility.UpdateDefaultName(m_OriginalName, m_IsEditing);
            StaticPartNameTextbox.Text = m_EditingConstraint.StaticPart.ToString();
            ConstraintNameBox.Text = m_EditingConstraint.Name.ToString();           

            //Re-Init checkboxbuttons
            InitializeHidePartsCheckbox();

            m_EventFiringManager.InvalidateRegion(InvalidateRegion.InvalidateAll);

        }

        /// <summary>
        /// Gives the hide-parts checkbox the two parts of this constraint, the constrained part
        /// first and then the static part, so it can treat every other part as unconstrained. It
        /// requires the utility and is re-run whenever the static part changes.
        /// </summary>
        private void InitializeHidePartsCheckbox()
        {
            Invariant.ObjectNotNull(m_Utility, "m_Utility");
              
            HierarchyNodeCollection nodes = new HierarchyNodeCollection();           
            nodes.Add((m_Utility.Constraint as PhysicalConstraint).OriginalConstrainedPart);           
            nodes.Add(m_Utility.Constraint.StaticPart);

            HideUnconstrainedPartsCheckbox.Enabled = true;
            HideUnconstrainedPartsCheckbox.InitializeControl(m_Utility.Context, nodes);

        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Builds and lays out the controls with text and layout from the form's resources, and
        /// attaches each control's Click, ValueChanged, CheckedChanged or SelectedIndexChanged
        /// event to the matching handler above; X starts checked and the Close button is the
        /// dialog's cancel button.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ConstraintPalette));
            ConstraintNameLabel = new Label();
            StaticPartNameTextbox = new TextBox();
            ConstrainedPartsListLabel = new Label();
            ConstraintDetailsTabs = new TabControl();
            ConstraintPositionTab = new TabPage();
            FineTuenGroup = new GroupBox();
            FineTuneButton = new Button();
            PickPositionLabel = new Label();
            PresetPositionGroup = new GroupBox();
            ZAxisAlignmentRadioButton = new RadioButton();
            YAxisAlignmentRadioButton = new RadioButton();
            XAxisAlignmentRadioButton = new RadioButton();
            PartAxisAlignmentLabel = new Label();
            BoundaryTab = new TabPage();
            InnerBoundaryGroup = new GroupBox();
            CaptureEndPositionOneButton = new Button();
            CaptureInnerBoundaryMaxAngleButton = new Button();
            CaptureInnerBoundaryMinAngleButton = new Button();
            InnerBoundaryDescriptionLabel = new Label();
            BeyondEndPointOneOptionList = new ComboBox();
            BehaviorAfterEndPositionOneLabel = new Label();
            MaxAngleAtEndPositionOneUpDown = new NumericUpDown();
            MaxAngleAtEndPositionOneLabel = new Label();
            MinAngleAtEndPositionOneUpDown = new NumericUpDown();
            MinAngleAtEndPositionOneLabel = new Label();
            RotationRangeAtEndPositionOneCheckbox = new CheckBox();
            OptionalParametersTab = new TabPage();
            EndPositionTwoGroup = new GroupBox();
            EndPositionTwoPanel = new Panel();
            ClearEndPositionButton = new Button();
            CaptureEndPositionTwoButton = new Button();
            CaptureOuterBoundaryMaxAngleButton = new Button();
            CaptureOuterBoundaryMinAngleButton = new Button();
            OuterBoundaryLabel = new Label();
            MinAngleAtEndPositionTwoUpDown = new NumericUpDown();
            MaxAngleAtEndPositionTwoUpDown = new NumericUpDown();
            BeyondEndPointTwoOptionList = new ComboBox();
            RotationRangeAtEndPositionTwoCheckbox = new CheckBox();
            BehaviorAfterEndPositionTwoLabel = new Label();
            MinAngleAtEndPositionTwoLabel = new Label();
            RotationDirectionList = new ComboBox();
            MaxAngleAtEndPositionTwoLabel = new Label();
            RotationDirectionLabel = new Label();
            RotationBetweenEndPointsCheckbox = new CheckBox();
            NumberOfRotations = new Label();
            NumberOfRotationUpDown = new NumericUpDown();
            PartAlignmentLabel = new Label();
            HideUnconstrainedPartsCheckbox = new HidePartsCheckBox();
            OkButton = new Button();
            CloseButton = new Button();
            PaletteToolTip = new ToolTip(components);
            m_HelpButton = new Button();
            StaticPartButton = new Button();
            ConstraintNameBox = new TextBox();
            ConstraintDetailsTabs.SuspendLayout();
            ConstraintPositionTab.SuspendLayout();
            FineTuenGroup.SuspendLayout();
            PresetPositionGroup.SuspendLayout();
            BoundaryTab.SuspendLayout();
            InnerBoundaryGroup.SuspendLayout();
            ((ISupportInitialize)MaxAngleAtEndPositionOneUpDown).BeginInit();
            ((ISupportInitialize)MinAngleAtEndPositionOneUpDown).BeginInit();
            OptionalParametersTab.SuspendLayout();
            EndPositionTwoGroup.SuspendLayout();
            EndPositionTwoPanel.SuspendLayout();
            ((ISupportInitialize)MinAngleAtEndPositionTwoUpDown).BeginInit();
            ((ISupportInitialize)MaxAngleAtEndPositionTwoUpDown).BeginInit();
            ((ISupportInitialize)NumberOfRotationUpDown).BeginInit();
            SuspendLayout();
            // 
            // ConstraintNameLabel
            // 
            resources.ApplyResources(ConstraintNameLabel, "ConstraintNameLabel");
            ConstraintNameLabel.Name = "ConstraintNameLabel";
            // 
            // StaticPartNameTextbox
            // 
            resources.ApplyResources(StaticPartNameTextbox, "StaticPartNameTextbox");
            StaticPartNameTextbox.Name = "StaticPartNameTextbox";
            StaticPartNameTextbox.ReadOnly = true;
            // 
            // ConstrainedPartsListLabel
            // 
            resources.ApplyResources(ConstrainedPartsListLabel, "ConstrainedPartsListLabel");
            ConstrainedPartsListLabel.Name = "ConstrainedPartsListLabel";
            // 
            // ConstraintDetailsTabs
            // 
            ConstraintDetailsTabs.Controls.Add(ConstraintPositionTab);
            ConstraintDetailsTabs.Controls.Add(BoundaryTab);
            ConstraintDetailsTabs.Controls.Add(OptionalParametersTab);
            resources.ApplyResources(ConstraintDetailsTabs, "ConstraintDetailsTabs");
            ConstraintDetailsTabs.Name = "ConstraintDetailsTabs";
            ConstraintDetailsTabs.SelectedIndex = 0;
            // 
            // ConstraintPositionTab
            // 
            ConstraintPositionTab.Controls.Add(FineTuenGroup);
            ConstraintPositionTab.Controls.Add(PresetPositionGroup);
            resources.ApplyResources(ConstraintPositionTab, "ConstraintPositionTab");
            ConstraintPositionTab.Name = "ConstraintPositionTab";
            ConstraintPositionTab.UseVisualStyleBackColor = true;
            // 
            // FineTuenGroup
            // 
            FineTuenGroup.Controls.Add(FineTuneButton);
            FineTuenGroup.Controls.Add(PickPositionLabel);
            resources.ApplyResources(FineTuenGroup, "FineTuenGroup");
            FineTuenGroup.Name = "FineTuenGroup";
            FineTuenGroup.TabStop = false;
            // 
            // FineTuneButton
            // 
            resources.ApplyResources(FineTuneButton, "FineTuneButton");
            FineTuneButton.Name = "FineTuneButton";
            PaletteToolTip.SetToolTip(FineTuneButton, resources.GetString("FineTuneButton.ToolTip"));
            FineTuneButton.UseVisualStyleBackColor = true;
            FineTuneButton.Click += new EventHandler(OnFineTuneButtonClicked);
            // 
            // PickPositionLabel
            // 
            resources.ApplyResources(PickPositionLabel, "PickPositionLabel");
            PickPositionLabel.Name = "PickPositionLabel";
            // 
            // PresetPositionGroup
            // 
            PresetPositionGroup.Controls.Add(ZAxisAlignmentRadioButton);
            PresetPositionGroup.Controls.Add(YAxisAlignmentRadioButton);
            PresetPositionGroup.Controls.Add(XAxisAlignmentRadioButton);
            PresetPositionGroup.Controls.Add(PartAxisAlignmentLabel);
            resources.ApplyResources(PresetPositionGroup, "PresetPositionGroup");
            PresetPositionGroup.Name = "PresetPositionGroup";
            PresetPositionGroup.TabStop = false;
            // 
            // ZAxisAlignmentRadioButton
            // 
            resources.ApplyResources(ZAxisAlignmentRadioButton, "ZAxisAlignmentRadioButton");
            ZAxisAlignmentRadioButton.Name = "ZAxisAlignmentRadioButton";
            ZAxisAlignmentRadioButton.UseVisualStyleBackColor = true;
            ZAxisAlignmentRadioButton.CheckedChanged += new EventHandler(OnZAxisAlignmentRadioButtonCheckedChanged);
            // 
            // YAxisAlignmentRadioButton
            // 
            resources.ApplyResources(YAxisAlignmentRadioButton, "YAxisAlignmentRadioButton");
            YAxisAlignmentRadioButton.Name = "YAxisAlignmentRadioButton";
            YAxisAlignmentRadioButton.UseVisualStyleBackColor = true;
            YAxisAlignmentRadioButton.CheckedChanged += new EventHandler(OnYAxisAlignmentRadioButtonCheckedChanged);
            // 
            // XAxisAlignmentRadioButton
            // 
            resources.ApplyResources(XAxisAlignmentRadioButton, "XAxisAlignmentRadioButton");
            XAxisAlignmentRadioButton.Checked = true;
            XAxisAlignmentRadioButton.Name = "XAxisAlignmentRadioButton";
            XAxisAlignmentRadioButton.TabStop = true;
            XAxisAlignmentRadioButton.UseVisualStyleBackColor = true;
            XAxisAlignmentRadioButton.CheckedChanged += new EventHandler(OnXAxisAlignmentRadioButtonCheckedChanged);
            // 
            // PartAxisAlignmentLabel
            // 
            resources.ApplyResources(PartAxisAlignmentLabel, "PartAxisAlignmentLabel");
            PartAxisAlignmentLabel.Name = "PartAxisAlignmentLabel";
            // 
            // BoundaryTab
            // 
            BoundaryTab.Controls.Add(InnerBoundaryGroup);
            resources.ApplyResources(BoundaryTab, "BoundaryTab");
            BoundaryTab.Name = "BoundaryTab";
            BoundaryTab.UseVisualStyleBackColor = true;
            // 
            // InnerBoundaryGroup
            // 
            InnerBoundaryGroup.Controls.Add(CaptureEndPositionOneButton);
            InnerBoundaryGroup.Controls.Add(CaptureInnerBoundaryMaxAngleButton);
            InnerBoundaryGroup.Controls.Add(CaptureInnerBoundaryMinAngleButton);
            InnerBoundaryGroup.Controls.Add(InnerBoundaryDescriptionLabel);
            InnerBoundaryGroup.Controls.Add(BeyondEndPointOneOptionList);
            InnerBoundaryGroup.Controls.Add(BehaviorAfterEndPositionOneLabel);
            InnerBoundaryGroup.Controls.Add(MaxAngleAtEndPositionOneUpDown);
            InnerBoundaryGroup.Controls.Add(MaxAngleAtEndPositionOneLabel);
            InnerBoundaryGroup.Controls.Add(MinAngleAtEndPositionOneUpDown);
            InnerBoundaryGroup.Controls.Add(MinAngleAtEndPositionOneLabel);
            InnerBoundaryGroup.Controls.Add(RotationRangeAtEndPositionOneCheckbox);
            resources.ApplyResources(InnerBoundaryGroup, "InnerBoundaryGroup");
            InnerBoundaryGroup.Name = "InnerBoundaryGroup";
            InnerBoundaryGroup.TabStop = false;
            // 
            // CaptureEndPositionOneButton
            // 
            resources.ApplyResources(CaptureEndPositionOneButton, "CaptureEndPositionOneButton");
            CaptureEndPositionOneButton.Name = "CaptureEndPositionOneButton";
            CaptureEndPositionOneButton.UseVisualStyleBackColor = true;
            CaptureEndPositionOneButton.Click += new EventHandler(OnCaptureEndPositionOneButtonClick);
            // 
            // CaptureInnerBoundaryMaxAngleButton
            // 
            resources.ApplyResources(CaptureInnerBoundaryMaxAngleButton, "CaptureInnerBoundaryMaxAngleButton");
            CaptureInnerBoundaryMaxAngleButton.Name = "CaptureInnerBoundaryMaxAngleButton";
            CaptureInnerBoundaryMaxAngleButton.UseVisualStyleBackColor = true;
            CaptureInnerBoundaryMaxAngleButton.Click += new EventHandler(OnCaptureInnerBoundaryMaxAngleButtonClick);
            // 
            // CaptureInnerBoundaryMinAngleButton
            // 
            resources.ApplyResources(CaptureInnerBoundaryMinAngleButton, "CaptureInnerBoundaryMinAngleButton");
            CaptureInnerBoundaryMinAngleButton.Name = "CaptureInnerBoundaryMinAngleButton";
            CaptureInnerBoundaryMinAngleButton.UseVisualStyleBackColor = true;
            CaptureInnerBoundaryMinAngleButton.Click += new EventHandler(OnCaptureInnerBoundaryMinAngleButtonClick);
            // 
            // InnerBoundaryDescriptionLabel
            // 
            resources.ApplyResources(InnerBoundaryDescriptionLabel, "InnerBoundaryDescriptionLabel");
            InnerBoundaryDescriptionLabel.Name = "InnerBoundaryDescriptionLabel";
            // 
            // BeyondEndPointOneOptionList
            // 
            BeyondEndPointOneOptionList.DropDownStyle = ComboBoxStyle.DropDownList;
            resources.ApplyResources(BeyondEndPointOneOptionList, "BeyondEndPointOneOptionList");
            BeyondEndPointOneOptionList.FormattingEnabled = true;
            BeyondEndPointOneOptionList.Name = "BeyondEndPointOneOptionList";
            BeyondEndPointOneOptionList.SelectedIndexChanged += new EventHandler(OnBeyondEndPointOneOptionListSelectedIndexChanged);
            // 
            // BehaviorAfterEndPositionOneLabel
            // 
            resources.ApplyResources(BehaviorAfterEndPositionOneLabel, "BehaviorAfterEndPositionOneLabel");
            BehaviorAfterEndPositionOneLabel.Name = "BehaviorAfterEndPositionOneLabel";
            // 
            // MaxAngleAtEndPositionOneUpDown
            // 
            MaxAngleAtEndPositionOneUpDown.DecimalPlaces = 2;
            resources.ApplyResources(MaxAngleAtEndPositionOneUpDown, "MaxAngleAtEndPositionOneUpDown");
            MaxAngleAtEndPositionOneUpDown.Maximum = new decimal(new int[] { 360, 0, 0, 0 });
            MaxAngleAtEndPositionOneUpDown.Minimum = new decimal(new int[] { 360, 0, 0, int.MinValue });
            MaxAngleAtEndPositionOneUpDown.Name = "MaxAngleAtEndPositionOneUpDown";
            MaxAngleAtEndPositionOneUpDown.ValueChanged += new EventHandler(OnMaxAngleAtEndPositionOneValueChanged);
            // 
            // MaxAngleAtEndPositionOneLabel
            // 
            resources.ApplyResources(MaxAngleAtEndPositionOneLabel, "MaxAngleAtEndPositionOneLabel");
            MaxAngleAtEndPositionOneLabel.Name = "MaxAngleAtEndPositionOneLabel";
            // 
            // MinAngleAtEndPositionOneUpDown
            // 
            MinAngleAtEndPositionOneUpDown.DecimalPlaces = 2;
            resources.ApplyResources(MinAngleAtEndPositionOneUpDown, "MinAngleAtEndPositionOneUpDown");
            MinAngleAtEndPositionOneUpDown.Maximum = new decimal(new int[] { 360, 0, 0, 0 });
            MinAngleAtEndPositionOneUpDown.Minimum = new decimal(new int[] { 360, 0, 0, int.MinValue });
            MinAngleAtEndPositionOneUpDown.Name = "MinAngleAtEndPositionOneUpDown";
            MinAngleAtEndPositionOneUpDown.ValueChanged += new EventHandler(OnMinAngleAtEndPositionOneValueChanged);
            // 
            // MinAngleAtEndPositionOneLabel
            // 
            resources.ApplyResources(MinAngleAtEndPositionOneLabel, "MinAngleAtEndPositionOneLabel");
            MinAngleAtEndPositionOneLabel.Name = "MinAngleAtEndPositionOneLabel";
            // 
            // RotationRangeAtEndPositionOneCheckbox
            // 
            resources.ApplyResources(RotationRangeAtEndPositionOneCheckbox, "RotationRangeAtEndPositionOneCheckbox");
            RotationRangeAtEndPositionOneCheckbox.Name = "RotationRangeAtEndPositionOneCheckbox";
            RotationRangeAtEndPositionOneCheckbox.UseVisualStyleBackColor = true;
            RotationRangeAtEndPositionOneCheckbox.CheckedChanged += new EventHandler(OnRotationRangeAtEndPositionOneCheckboxCheckedChanged);
            // 
            // OptionalParametersTab
            // 
            OptionalParametersTab.Controls.Add(EndPositionTwoGroup);
            resources.ApplyResources(OptionalParametersTab, "OptionalParametersTab");
            OptionalParametersTab.Name = "OptionalParametersTab";
            OptionalParametersTab.UseVisualStyleBackColor = true;
            // 
            // EndPositionTwoGroup
            // 
            EndPositionTwoGroup.Controls.Add(EndPositionTwoPanel);
            resources.ApplyResources(EndPositionTwoGroup, "EndPositionTwoGroup");
            EndPositionTwoGroup.Name = "EndPositionTwoGroup";
            EndPositionTwoGroup.TabStop = false;
            // 
            // EndPositionTwoPanel
            // 
            EndPositionTwoPanel.Controls.Add(ClearEndPositionButton);
            EndPositionTwoPanel.Controls.Add(CaptureEndPositionTwoButton);
            EndPositionTwoPanel.Controls.Add(CaptureOuterBoundaryMaxAngleButton);
            EndPositionTwoPanel.Controls.Add(CaptureOuterBoundaryMinAngleButton);
            EndPositionTwoPanel.Controls.Add(OuterBoundaryLabel);
            EndPositionTwoPanel.Controls.Add(MinAngleAtEndPositionTwoUpDown);
            EndPositionTwoPanel.Controls.Add(MaxAngleAtEndPositionTwoUpDown);
            EndPositionTwoPanel.Controls.Add(BeyondEndPointTwoOptionList);
            EndPositionTwoPanel.Controls.Add(RotationRangeAtEndPositionTwoCheckbox);
            EndPositionTwoPanel.Controls.Add(BehaviorAfterEndPositionTwoLabel);
            EndPositionTwoPanel.Controls.Add(MinAngleAtEndPositionTwoLabel);
            EndPositionTwoPanel.Controls.Add(RotationDirectionList);
            EndPositionTwoPanel.Controls.Add(MaxAngleAtEndPositionTwoLabel);
            EndPositionTwoPanel.Controls.Add(RotationDirectionLabel);
            EndPositionTwoPanel.Controls.Add(RotationBetweenEndPointsCheckbox);
            EndPositionTwoPanel.Controls.Add(NumberOfRotations);
            EndPositionTwoPanel.Controls.Add(NumberOfRotationUpDown);
            resources.ApplyResources(EndPositionTwoPanel, "EndPositionTwoPanel");
            EndPositionTwoPanel.Name = "EndPositionTwoPanel";
            // 
            // ClearEndPositionButton
            // 
            resources.ApplyResources(ClearEndPositionButton, "ClearEndPositionButton");
            ClearEndPositionButton.Name = "ClearEndPositionButton";
            ClearEndPositionButton.UseVisualStyleBackColor = true;
            ClearEndPositionButton.Click += new EventHandler(OnClearSecondBoundaryButtonClicked);
            // 
            // CaptureEndPositionTwoButton
            // 
            resources.ApplyResources(CaptureEndPositionTwoButton, "CaptureEndPositionTwoButton");
            CaptureEndPositionTwoButton.Name = "CaptureEndPositionTwoButton";
            CaptureEndPositionTwoButton.UseVisualStyleBackColor = true;
            CaptureEndPositionTwoButton.Click += new EventHandler(OnCaptureEndPositionTwoButtonClick);
            // 
            // CaptureOuterBoundaryMaxAngleButton
            // 
            resources.ApplyResources(CaptureOuterBoundaryMaxAngleButton, "CaptureOuterBoundaryMaxAngleButton");
            CaptureOuterBoundaryMaxAngleButton.Name = "CaptureOuterBoundaryMaxAngleButton";
            CaptureOuterBoundaryMaxAngleButton.UseVisualStyleBackColor = true;
            CaptureOuterBoundaryMaxAngleButton.Click += new EventHandler(OnCaptureOuterBoundaryMaxAngleButtonClick);
            // 
            // CaptureOuterBoundaryMinAngleButton
            // 
            resources.ApplyResources(CaptureOuterBoundaryMinAngleButton, "CaptureOuterBoundaryMinAngleButton");
            CaptureOuterBoundaryMinAngleButton.Name = "CaptureOuterBoundaryMinAngleButton";
            CaptureOuterBoundaryMinAngleButton.UseVisualStyleBackColor = true;
            CaptureOuterBoundaryMinAngleButton.Click += new EventHandler(OnCaptureOuterBoundaryMinAngleButtonClick);
            // 
            // OuterBoundaryLabel
            // 
            resources.ApplyResources(OuterBoundaryLabel, "OuterBoundaryLabel");
            OuterBoundaryLabel.Name = "OuterBoundaryLabel";
            // 
            // MinAngleAtEndPositionTwoUpDown
            // 
            MinAngleAtEndPositionTwoUpDown.DecimalPlaces = 2;
            resources.ApplyResources(MinAngleAtEndPositionTwoUpDown, "MinAngleAtEndPositionTwoUpDown");
            MinAngleAtEndPositionTwoUpDown.Maximum = new decimal(new int[] { 360, 0, 0, 0 });
            MinAngleAtEndPositionTwoUpDown.Minimum = new decimal(new int[] { 360, 0, 0, int.MinValue });
            MinAngleAtEndPositionTwoUpDown.Name = "MinAngleAtEndPositionTwoUpDown";
            MinAngleAtEndPositionTwoUpDown.ValueChanged += new EventHandler(OnMinAngleAtEndPositionTwoValueChanged);
            // 
            // MaxAngleAtEndPositionTwoUpDown
            // 
            MaxAngleAtEndPositionTwoUpDown.DecimalPlaces = 2;
            resources.ApplyResources(MaxAngleAtEndPositionTwoUpDown, "MaxAngleAtEndPositionTwoUpDown");
            MaxAngleAtEndPositionTwoUpDown.Maximum = new decimal(new int[] { 360, 0, 0, 0 });
            MaxAngleAtEndPositionTwoUpDown.Minimum = new decimal(new int[] { 360, 0, 0, int.MinValue });
            MaxAngleAtEndPositionTwoUpDown.Name = "MaxAngleAtEndPositionTwoUpDown";
            MaxAngleAtEndPositionTwoUpDown.ValueChanged += new EventHandler(OnMaxAngleAtEndPositionTwoValueChanged);
            // 
            // BeyondEndPointTwoOptionList
            // 
            BeyondEndPointTwoOptionList.DropDownStyle = ComboBoxStyle.DropDownList;
            resources.ApplyResources(BeyondEndPointTwoOptionList, "BeyondEndPointTwoOptionList");
            BeyondEndPointTwoOptionList.FormattingEnabled = true;
            BeyondEndPointTwoOptionList.Name = "BeyondEndPointTwoOptionList";
            BeyondEndPointTwoOptionList.SelectedIndexChanged += new EventHandler(OnBeyondEndPointTwoOptionListSelectedIndexChanged);
            // 
            // RotationRangeAtEndPositionTwoCheckbox
            // 
            resources.ApplyResources(RotationRangeAtEndPositionTwoCheckbox, "RotationRangeAtEndPositionTwoCheckbox");
            RotationRangeAtEndPositionTwoCheckbox.Name = "RotationRangeAtEndPositionTwoCheckbox";
            RotationRangeAtEndPositionTwoCheckbox.UseVisualStyleBackColor = true;
            RotationRangeAtEndPositionTwoCheckbox.CheckedChanged += new EventHandler(OnRotationRangeAtEndPositionTwoCheckboxCheckedChanged);
            // 
            // BehaviorAfterEndPositionTwoLabel
            // 
            resources.ApplyResources(BehaviorAfterEndPositionTwoLabel, "BehaviorAfterEndPositionTwoLabel");
            BehaviorAfterEndPositionTwoLabel.Name = "BehaviorAfterEndPositionTwoLabel";
            // 
            // MinAngleAtEndPositionTwoLabel
            // 
            resources.ApplyResources(MinAngleAtEndPositionTwoLabel, "MinAngleAtEndPositionTwoLabel");
            MinAngleAtEndPositionTwoLabel.Name = "MinAngleAtEndPositionTwoLabel";
            // 
            // RotationDirectionList
            // 
            RotationDirectionList.DropDownStyle = ComboBoxStyle.DropDownList;
            resources.ApplyResources(RotationDirectionList, "RotationDirectionList");
            RotationDirectionList.FormattingEnabled = true;
            RotationDirectionList.Name = "RotationDirectionList";
            RotationDirectionList.SelectedIndexChanged += new EventHandler(OnRotationDirectionListSelectedIndexChanged);
            // 
            // MaxAngleAtEndPositionTwoLabel
            // 
            resources.ApplyResources(MaxAngleAtEndPositionTwoLabel, "MaxAngleAtEndPositionTwoLabel");
            MaxAngleAtEndPositionTwoLabel.Name = "MaxAngleAtEndPositionTwoLabel";
            // 
            // RotationDirectionLabel
            // 
            resources.ApplyResources(RotationDirectionLabel, "RotationDirectionLabel");
            RotationDirectionLabel.Name = "RotationDirectionLabel";
            // 
            // RotationBetweenEndPointsCheckbox
            // 
            resources.ApplyResources(RotationBetweenEndPointsCheckbox, "RotationBetweenEndPointsCheckbox");
            RotationBetweenEndPointsCheckbox.Name = "RotationBetweenEndPointsCheckbox";
            RotationBetweenEndPointsCheckbox.UseVisualStyleBackColor = true;
            RotationBetweenEndPointsCheckbox.CheckedChanged += new EventHandler(OnRotationBetweenEndPointsCheckboxCheckedChanged);
            // 
            // NumberOfRotations
            // 
            resources.ApplyResources(NumberOfRotations, "NumberOfRotations");
            NumberOfRotations.Name = "NumberOfRotations";
            // 
            // NumberOfRotationUpDown
            // 
            NumberOfRotationUpDown.DecimalPlaces = 1;
            resources.ApplyResources(NumberOfRotationUpDown, "NumberOfRotationUpDown");
            NumberOfRotationUpDown.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            NumberOfRotationUpDown.Name = "NumberOfRotationUpDown";
            NumberOfRotationUpDown.ValueChanged += new EventHandler(OnNumberOfRotationUpDownValueChanged);
            // 
            // PartAlignmentLabel
            // 
            resources.ApplyResources(PartAlignmentLabel, "PartAlignmentLabel");
            PartAlignmentLabel.Name = "PartAlignmentLabel";
            // 
            // HideUnconstrainedPartsCheckbox
            // 
            resources.ApplyResources(HideUnconstrainedPartsCheckbox, "HideUnconstrainedPartsCheckbox");
            HideUnconstrainedPartsCheckbox.Name = "HideUnconstrainedPartsCheckbox";
            HideUnconstrainedPartsCheckbox.UseVisualStyleBackColor = true;
            // 
            // OkButton
            // 
            resources.ApplyResources(OkButton, "OkButton");
            OkButton.Name = "OkButton";
            OkButton.UseVisualStyleBackColor = true;
            OkButton.Click += new EventHandler(OnOkButtonClick);
            // 
            // CloseButton
            // 
            CloseButton.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(CloseButton, "CloseButton");
            CloseButton.Name = "CloseButton";
            CloseButton.UseVisualStyleBackColor = true;
            CloseButton.Click += new EventHandler(OnCloseButtonClick);
            // 
            // m_HelpButton
            // 
            resources.ApplyResources(m_HelpButton, "m_HelpButton");
            m_HelpButton.Name = "m_HelpButton";
            m_HelpButton.UseVisualStyleBackColor = true;
            m_HelpButton.Click += new EventHandler(OnHelpButtonClick);
            // 
            // StaticPartButton
            // 
            resources.ApplyResources(StaticPartButton, "StaticPartButton");
            StaticPartButton.Name = "StaticPartButton";
            StaticPartButton.UseVisualStyleBackColor = true;
            StaticPartButton.Click += new EventHandler(OnStaticPartButtonClicked);
            // 
            // ConstraintNameBox
            // 
            resources.ApplyResources(ConstraintNameBox, "ConstraintNameBox");
            ConstraintNameBox.Name = "ConstraintNameBox";
            // 
            // ConstraintPalette
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = CloseButton;
            Controls.Add(ConstraintNameBox);
            Controls.Add(StaticPartButton);
            Controls.Add(m_HelpButton);
            Controls.Add(CloseButton);
            Controls.Add(OkButton);
            Controls.Add(PartAlignmentLabel);
            Controls.Add(ConstraintDetailsTabs);
            Controls.Add(ConstrainedPartsListLabel);
            Controls.Add(StaticPartNameTextbox);
            Controls.Add(ConstraintNameLabel);
            Controls.Add(HideUnconstrainedPartsCheckbox);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ConstraintPalette";
            ShowInTaskbar = false;
            ConstraintDetailsTabs.ResumeLayout(false);
            ConstraintPositionTab.ResumeLayout(false);
            FineTuenGroup.ResumeLayout(false);
            PresetPositionGroup.ResumeLayout(false);
            PresetPositionGroup.PerformLayout();
            BoundaryTab.ResumeLayout(false);
            InnerBoundaryGroup.ResumeLayout(false);
            InnerBoundaryGroup.PerformLayout();
            ((ISupportInitialize)MaxAngleAtEndPositionOneUpDown).EndInit();
            ((ISupportInitialize)MinAngleAtEndPositionOneUpDown).EndInit();
            OptionalParametersTab.ResumeLayout(false);
            EndPositionTwoGroup.ResumeLayout(false);
            EndPositionTwoPanel.ResumeLayout(false);
            EndPositionTwoPanel.PerformLayout();
            ((ISupportInitialize)MinAngleAtEndPositionTwoUpDown).EndInit();
            ((ISupportInitialize)MaxAngleAtEndPositionTwoUpDown).EndInit();
            ((ISupportInitialize)NumberOfRotationUpDown).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
