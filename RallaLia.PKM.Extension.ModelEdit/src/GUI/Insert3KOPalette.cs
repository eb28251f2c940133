/*
 * Loads the parts from a rooted file that exists into the scene through a PartsInserter, then lets
 * the user set a reference part, a scale and a parent part with an attach location for each
 * inserted part. When the dialog is first shown it extracts the parts and wraps their
 * PartInsertSettings in a BindingList. Every editor is bound to one BindingSource, and its
 * Position follows the list box, so all controls show the selected part. Picking a parent or
 * reference part is an exchange with the 3D view: a toggle disables the palette, puts the context
 * in manipulation mode and broadcasts a cross cursor. The next usable SelectionCompleted ends the
 * pick, and so does any other cursor change, which counts as a cancel; either way the saved
 * Enabled states come back. Capture and Clear rewrite the part's primary attach relationship in
 * the context, and OK applies the settings through the inserter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Attachments;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Parts;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Extension.ModelEdit.PartsManagement;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.Help;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.N3DServices;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;

namespace RallaLia.PKM.Extension.ModelEdit.GUI
{
    public class Insert3KOPalette : Form
    {
        /// <summary>
        /// Only validates the path; nothing is read from the file until OnShown, where a failure
        /// can still be reported and the dialog cancelled.
        /// </summary>
        public Insert3KOPalette(IKnowledgeObjectContext context, PartsManager partsManager, string insertFilePath)
        {
            Precondition.ArgumentNotNull(context, "context");
            Precondition.ArgumentNotNull(partsManager, "parts manager");
            Precondition.ArgumentNotNull(insertFilePath, "insert file path");
            Precondition.ArgumentNotEmpty(insertFilePath, "insert file path");
            Precondition.Check(!insertFilePath.Equals(string.Empty), "file path is empty");
            Precondition.Check(System.IO.Path.IsPathRooted(insertFilePath), "file path is not rooted.");
            Precondition.Check(System.IO.File.Exists(insertFilePath), "file doesn't exist");

            InitializeComponent();

            m_Context = context;
            m_PartsManager = partsManager;
            m_InsertFilePath = insertFilePath;
            // The cursor is static and shared, so every palette writes the same tag onto one
            // instance; OnChangeMouseCursor recognises it by reference, not by tag.
            CustomCrossCursor.Tag = CrossCursorTag;
        }

        /// <summary>
        /// Builds a new dictionary on every read, mapping each inserted part node to its reference
        /// part, which is null when none was chosen. It needs OnShown to have filled
        /// m_PartInsertSettings. Dictionary.Add throws if two settings share an inserting part.
        /// </summary>
        public Dictionary<IHierarchyPartNode, IHierarchyPartNode> InsertNodeCollection
        {
            get
            {
                Dictionary<IHierarchyPartNode, IHierarchyPartNode> nodeCollection = new Dictionary<IHierarchyPartNode, IHierarchyPartNode>();
                foreach (PartInsertSettings partSettings in m_PartInsertSettings)
                {
                    nodeCollection.Add(partSettings.InsertingPart, partSettings.ReferencePart);
                }
                return nodeCollection;
            }
        }

        /// <summary>
        /// Hands out the inserter's own list, not a copy, and needs OnShown to have created
        /// m_PartsInserter.
        /// </summary>
        public List<IAttachRelationship> InsertNodeAttachments
        {
            get { return m_PartsInserter.AttachmentRelationships; }
        }

        protected override void OnShown(EventArgs e)
        {
            try
            {
                // The Refresh before Enabled = false lets the form paint once in its normal state
                // before extraction blocks the UI thread; the later Refresh repaints between the
                // two extraction phases.
                Cursor.Current = Cursors.WaitCursor;
                Refresh();
                Enabled = false;

                m_PartsInserter = new PartsInserter(m_Context, m_InsertFilePath);

                m_PartsInserter.BeginExtractPartsFromFile();
                Refresh();
                m_PartsInserter.EndExtractPartsFromFile();

                // The list box is filled in the same order as this BindingList, so a list box
                // index is also a valid binding source position for the same part.
                m_PartInsertSettings = new BindingList<PartInsertSettings>(m_PartsInserter.PartInsertSettings);

                foreach (PartInsertSettings partSettings in m_PartInsertSettings)
                {
                    PartsListBox.Items.Add(partSettings.InsertingPart.Name);
                }

                m_Context.Display.Invalidate();

                // Hooks SelectionCompleted and the cursor event before any pick can start.
                RegisterNodeSelectionUpdateEvent();

                // SetupDataBinding must run first, because setting SelectedIndex to 0 runs
                // OnPartsListSelectedIndexChanged, which reads BindingSource.Current. A file with
                // no parts leaves the list box empty; SelectedIndex = 0 then throws and ends in
                // the catch below.
                SetupDataBinding();
                PartsListBox.SelectedIndex = 0;
                Enabled = true;
                Cursor.Current = Cursors.Default;
                // base.OnShown, and with it any Shown handlers, runs only when loading succeeded.
                base.OnShown(e);
            }
            catch (ApplicationException)
            {
                // Any exception from extraction, binding or the first selection ends the dialog
                // with the invalid-file message and a Cancel result.
                DisplayError(RallaLia.PKM.Extension.ModelEdit.Resources.Strings.ErrorMessages.PartsInsertionFileInvalid);
                DialogResult = DialogResult.Cancel;
                Close();
            }
            catch (Exception)
            {
                DisplayError(RallaLia.PKM.Extension.ModelEdit.Resources.Strings.ErrorMessages.PartsInsertionFileInvalid);
                DialogResult = DialogResult.Cancel;
                Close();
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Makes every result other than OK a Cancel, so the caller only has to test for OK.
            if (DialogResult != DialogResult.OK)
            {
                DialogResult = DialogResult.Cancel;
            }
            base.OnFormClosing(e);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Unhooking and scene cleanup run only for CloseReason.UserClosing; the null check
            // covers a close that happens before OnShown created the inserter.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                UnRegisterNodeSelectionUpdateEvent();

                if (m_PartsInserter != null && m_PartsInserter.ArePartsInserted)
                {
                    m_PartsInserter.RemoveInsertedPartsFromScene();
                }
            }
            base.OnFormClosed(e);
        }

        private void OnOKButtonClick(object sender, EventArgs e)
        {
            // Writes each part's edited settings through the inserter before closing; the designer
            // also gives OKButton a DialogResult of OK.
            m_PartsInserter.ApplyPartSettings();

            DialogResult = DialogResult.OK;
            Close();
        }

        private void OnCancelButtonClick(object sender, EventArgs e)
        {
            // Escape reaches this handler as well, since the form's CancelButton is
            // CancelInsertButton.
            DialogResult = DialogResult.Cancel;

            Close();
        }

        /// <summary>
        /// Swaps the highlight as the binding source follows the list box: the part that was
        /// current goes back to a white bounding box and the new one turns red. On the first call
        /// from OnShown both are item 0, which ends up red.
        /// </summary>
        private void OnPartsListSelectedIndexChanged(object sender, EventArgs e)
        {
            PartInsertSettings selectedPartSettings = (PartInsertSettings) m_PartInsertSettingsBindingSource.Current;

            // Restore the original color
            selectedPartSettings.InsertingPart.Part.BoundingBoxColor = DefaultBoundingBoxColor;

            // Update the settings
            m_PartInsertSettingsBindingSource.Position = PartsListBox.SelectedIndex;

            // Highlight the current list item
            PartInsertSettings newPartSettings = (PartInsertSettings) m_PartInsertSettingsBindingSource.Current;
            newPartSettings.InsertingPart.Part.BoundingBoxColor = HighlightedBoundingBoxColor;

            // Refills the location choices from the new part's parent. Unchecking both toggles
            // means no pick stays pending for the new part; their CheckedChanged handlers ignore
            // the unchecked state.
            RefreshAttachLocationComboBox();

            // Reset the select button
            SelectParentPartButton.Checked = SelectReferencePartButton.Checked = false;

            m_Context.Display.Invalidate();
        }

        private void OnClearReferencePartButtonClick(object sender, EventArgs e)
        {
            // Without a current part there is nothing to clear.
            if (m_PartInsertSettingsBindingSource.Current == null)
            {
                return;
            }

            PartInsertSettings currentPartSettings = (PartInsertSettings)m_PartInsertSettingsBindingSource.Current;
            // Undoes the reference choice. Parent and location name come from the values saved
            // when the reference pick started; home location and relative transform come from the
            // last capture made without a reference.
            currentPartSettings.ReferencePart = null;

            currentPartSettings.AttachLocationName = currentPartSettings.PreviouseLocationName;
            currentPartSettings.PartToAttachTo = currentPartSettings.PreviouseParentPart;

            currentPartSettings.InsertingPart.Part.SetWorldHomeLocation(currentPartSettings.PreviousHomeLocation);
            // PreviouseParentPart must already be set here, since both this line and the new
            // relationship dereference it.
            currentPartSettings.InsertingPart.Part.SetAttachedLocationRelative(currentPartSettings.PreviousRelativeChildTransform, currentPartSettings.PreviouseParentPart.Part);                

            // replace the attach relationship: remove the existing attachment, and create a new one
            IAttachRelationship previousRelationship = m_Context.PrimaryAttachRelationships.GetPrimaryRelationshipByChild(currentPartSettings.InsertingPart.Part);
            m_Context.AttachRelationships.DeleteAttachRelationship(previousRelationship);

            // A non-empty combo box names the new attach location; an empty one creates the
            // relationship without a location name.
            if (!AttachLocationComboBox.Text.Equals(String.Empty))
            {
                m_Context.AttachRelationships.NewAttachRelationship(Framework.ObjectManagement.Attachments.AttachRelationshipTypes.Primary,
                                                                        currentPartSettings.InsertingPart.Part,
                                                                        currentPartSettings.PartToAttachTo.Part,
                                                                        currentPartSettings.PreviousRelativeChildTransform,
                                                                        AttachLocationComboBox.Text);
            }
            else
            {
                m_Context.AttachRelationships.NewAttachRelationship(Framework.ObjectManagement.Attachments.AttachRelationshipTypes.Primary,
                                                                        currentPartSettings.InsertingPart.Part,
                                                                        currentPartSettings.PartToAttachTo.Part,
                                                                        currentPartSettings.PreviousRelativeChildTransform);
            }            
            // Without a reference part the reference-scale radio button is disabled by its
            // binding, so the scale falls back to Custom.
            currentPartSettings.ScaleType = ScaleType.Custom;
        }

        private void OnCaptureLocationButtonClick(object sender, EventArgs e)
        {
            // Assumes a current part is selected; Current is cast without a check.
            PartInsertSettings currentPartSettings = (PartInsertSettings)m_PartInsertSettingsBindingSource.Current;

            // replace the attach relationship: remove the existing attachment, and create a new one
            IAttachRelationship previousRelationship = m_Context.PrimaryAttachRelationships.GetPrimaryRelationshipByChild(currentPartSettings.InsertingPart.Part);
            m_Context.AttachRelationships.DeleteAttachRelationship(previousRelationship);

            // An empty combo box creates an unnamed relationship; otherwise the typed or chosen
            // text names the location.
            IAttachRelationship newRelationship =
                (AttachLocationComboBox.Text == string.Empty) ?
                m_Context.AttachRelationships.NewAttachRelationship(Framework.ObjectManagement.Attachments.AttachRelationshipTypes.Primary,
                                                                        currentPartSettings.InsertingPart.Part,
                                                                        currentPartSettings.PartToAttachTo.Part) :
                m_Context.AttachRelationships.NewAttachRelationship(Framework.ObjectManagement.Attachments.AttachRelationshipTypes.Primary,
                                                                        currentPartSettings.InsertingPart.Part,
                                                                        currentPartSettings.PartToAttachTo.Part,
                                                                        AttachLocationComboBox.Text);

            currentPartSettings.InsertingPart.Part.SetAttachedLocationRelative(newRelationship.RelativeChildTransform, newRelationship.Parent as IPart);

            // Composes the relative child transform first and the parent's world home location
            // second, which gives the part's world home location under the new attachment.
            IMatrix4x4 somewhereMatrix = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
            somewhereMatrix.AddTransform(newRelationship.RelativeChildTransform);
            somewhereMatrix.AddTransform(currentPartSettings.PartToAttachTo.Part.WorldHomeLocation);
            currentPartSettings.InsertingPart.Part.SetWorldHomeLocation(somewhereMatrix);

            // Only captures made without a reference part are remembered, so Clear returns the
            // part to the last placement captured without one.
            if (currentPartSettings.ReferencePart == null)
            {
                currentPartSettings.PreviousHomeLocation = somewhereMatrix;
                currentPartSettings.PreviousRelativeChildTransform = newRelationship.RelativeChildTransform;
            }

            MessageBox.Show(this, LocationCaptured,
                                    Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void OnSelectParentPartButtonCheckedChanged(object sender, EventArgs e)
        {
            // Starts a parent pick. The toggles are mutually exclusive, so the reference toggle is
            // unchecked first, and its handler ignores that.
            if (SelectParentPartButton.Checked)
            {
                SelectReferencePartButton.Checked = false;

                // Avoid the initial insertion of the part confusing the palette when it checks for the previous selection during commands
                m_Context.SelectionController.DeselectAll();

                // We store the state so we'll be able to detect if the selection of the parent or reference part was still in progress to avoid overwriting the command.
                m_previousState = m_Context.CurrentState;
                
                // By default the cancelation of a running command will get us back to this state.
                m_Context.SetManipulationMode();
                // From here on OnChangeMouseCursor treats any cursor other than the cross as a
                // cancelled pick, and OnSelectionCompleted accepts selections.
                m_ListeningForSelection = true;
                SetPaletteForSelectingParent();

                // Broadcast through the event hub; this palette listens for the same event, so it
                // also switches its own cursor to the cross.
                FireChangeMouseCursorEvent(CustomCrossCursor);
            }
        }

        private void OnSelectReferencePartButtonCheckedChanged(object sender, EventArgs e)
        {
            if (SelectReferencePartButton.Checked)
            {
                PartInsertSettings currentPartSettings = (PartInsertSettings)m_PartInsertSettingsBindingSource.Current;

                // The parent and location are saved only if no reference is set yet, so a second
                // reference pick keeps the original values for Clear.
                if (currentPartSettings.ReferencePart == null)
                {
                    currentPartSettings.PreviouseLocationName = currentPartSettings.AttachLocationName;
                    currentPartSettings.PreviouseParentPart = currentPartSettings.PartToAttachTo;
                }

                SelectParentPartButton.Checked = false;

                // Avoid the initial insertion of the part confusing the palette when it checks for the previous selection during commands
                m_Context.SelectionController.DeselectAll();

                // We store the state so we'll be able to detect if the selection of the parent or reference part was still in progress to avoid overwriting the command.
                m_previousState = m_Context.CurrentState;
                
                // By default the cancelation of a running command will get us back to this state.
                m_Context.SetManipulationMode();
                m_ListeningForSelection = true;
                SetPaletteForSelectingReference();

                FireChangeMouseCursorEvent(CustomCrossCursor);
            }
        }

        private void FireChangeMouseCursorEvent(Cursor cursor)
        {
            // Casts the context to IEventAware to find its event hub, then raises
            // ChangeMouseCursor with this form as sender; the cast throws for a context without
            // that interface.
            object key = ((IEventAware)m_Context).EventHubKey;
            EventHub eventHub = EventHubController.Instance[key];
            eventHub.Events[typeof(ChangeMouseCursor)].Invoke(this, new ChangeMouseCursor.Arguments(new ChangeMouseCursor.Arguments.Values(cursor)));
        }

        private void OnHelpButtonClick(object sender, EventArgs e)
        {
            HelpManager.Instance.ProcessHelpRequest(HelpAnchor);
        }

        private void OnPreviewAttachmentClick(object sender, EventArgs e)
        {
            // Gathers every inserted part, not just the selected one, and has the active
            // configuration's hierarchy data manager attach them all.
            IHierarchyNodeCollection parts = m_Context.ActiveConfiguration.HierarchyDataManager.CreateHierarchyCollection();
            foreach (PartInsertSettings partInsertSetting in m_PartInsertSettings)
            {
                parts.Add(partInsertSetting.InsertingPart);
            }

            m_Context.ActiveConfiguration.HierarchyDataManager.AttachParts(parts);
        }

        private void SetupDataBinding()
        {
            // The DataSource is set first because every binding below is built on this
            // BindingSource, and BindDataToAttachLocationComboBox reads its Current.
            m_PartInsertSettingsBindingSource.DataSource = m_PartInsertSettings;

            BindDataToReferencePartTextBox();
            BindDataToRadioButtons();
            BindDataToAttachLocationComboBox();
            BindDataToParentPartNameTextBox();            
            BindDataToScaleUpDown();            
            BindDataToClearReferenceButton();
            BindDataToSelectParentButton();
        }
        
        private void BindDataToReferencePartTextBox()
        {
            // Shows the reference part's name; a null reference is passed on unchanged to the
            // binding's own null handling.
            Binding referencePartBinding = new Binding("Text", m_PartInsertSettingsBindingSource, PartInsertSettings.ReferencePartProperty);
            ReferencePartNameTextBox.DataBindings.Add(referencePartBinding);
            referencePartBinding.Format += delegate(object sender, ConvertEventArgs e)
            {
                if (e.DesiredType != typeof(string))
                {
                    return;
                }
                if (e.Value != null)
                {
                    Precondition.Check(e.Value is IHierarchyPartNode, "Can only convert hierarchy part node");
                    e.Value = ((IHierarchyPartNode)e.Value).Name;
                }
            };
        }

        private void BindDataToClearReferenceButton()
        {
            // Clear is enabled exactly when a reference part is set; DataSourceUpdateMode.Never
            // stops Enabled changes from being written back into ReferencePart.
            Binding clearReferencePartBinding = new Binding("Enabled", m_PartInsertSettingsBindingSource, PartInsertSettings.ReferencePartProperty);
            clearReferencePartBinding.DataSourceUpdateMode = DataSourceUpdateMode.Never;
            clearReferencePartBinding.Format += delegate(object sender, ConvertEventArgs e)
            {
                if (e.DesiredType != typeof(bool))
                {
                    return;
                }
                e.Value = (e.Value != null);
            };

            ClearReferencePartButton.DataBindings.Add(clearReferencePartBinding);
        }

        private void BindDataToRadioButtons()
        {
            CustomRadioButton.DataBindings.Add(GetScaleTypeBindingForRadioBox(ScaleType.Custom));
            ReferencePartScaleRadioButton.DataBindings.Add(GetScaleTypeBindingForRadioBox(ScaleType.Reference));

            // Besides its Checked binding, the reference-scale button is enabled only while a
            // reference part is set.
            Binding referencePartScaleRadioButtonBinding = new Binding("Enabled", m_PartInsertSettingsBindingSource, PartInsertSettings.ReferencePartProperty);
            referencePartScaleRadioButtonBinding.DataSourceUpdateMode = DataSourceUpdateMode.Never;
            referencePartScaleRadioButtonBinding.Format += delegate(object sender, ConvertEventArgs e)
            {
                if (e.DesiredType != typeof(bool))
                {
                    return;
                }

                e.Value = (e.Value != null);
            };
            ReferencePartScaleRadioButton.DataBindings.Add(referencePartScaleRadioButtonBinding);
        }

        /// <summary>
        /// Format maps the ScaleType to a bool for one button: for the Custom button, Reference
        /// gives false and Custom gives true. Parse supplies a scale type only when the button
        /// turns checked, and OnPropertyChanged pushes a click into the settings at once.
        /// </summary>
        private Binding GetScaleTypeBindingForRadioBox(ScaleType scaleType)
        {
            Binding scaleTypeBinding = new Binding("Checked", m_PartInsertSettingsBindingSource, PartInsertSettings.ScaleTypeProperty);            
            scaleTypeBinding.DataSourceUpdateMode = DataSourceUpdateMode.OnPropertyChanged;
            scaleTypeBinding.Format += delegate(object sender, ConvertEventArgs args)
            {
                if (args.DesiredType != typeof(bool))
                {
                    return;
                }

                Precondition.Check(args.Value is ScaleType, "Can only convert scale type.");
                args.Value = ((ScaleType)args.Value == scaleType);
            };
            scaleTypeBinding.Parse += delegate(object sender, ConvertEventArgs args)
            {                
                if (args.DesiredType != typeof(ScaleType))
                {
                    return;
                }   

                Precondition.Check(args.Value is bool, "Can only convert scale type.");
                if ((bool)args.Value)
                {
                    args.Value = scaleType;
                }
            };

            return scaleTypeBinding;
        }

        private void BindDataToScaleUpDown()
        {
            // The percentage writes back on every change; the designer limits the control to 0
            // through 1000 with two decimals.
            Binding scaleBinding = new Binding("Value", m_PartInsertSettingsBindingSource, PartInsertSettings.ScalePercentageProperty);
            scaleBinding.DataSourceUpdateMode = DataSourceUpdateMode.OnPropertyChanged;
            ScaleNumericUpDown.DataBindings.Add(scaleBinding);

            // Enabled only for ScaleType.Custom. Because the Format handler also invalidates the
            // 3D view, every reformat of this binding redraws the display.
            Binding scaleEnableStateBinding = new Binding("Enabled", m_PartInsertSettingsBindingSource, PartInsertSettings.ScaleTypeProperty);
            scaleEnableStateBinding.DataSourceUpdateMode = DataSourceUpdateMode.Never;
            scaleEnableStateBinding.Format += delegate(object sender, ConvertEventArgs args)
            {
                if (args.DesiredType != typeof(bool))
                {
                    return;
                }

                Precondition.Check(args.Value is ScaleType, "Can only convert scale type.");
                args.Value = ((ScaleType)args.Value == ScaleType.Custom);
                m_Context.Display.Invalidate();
            };
            ScaleNumericUpDown.DataBindings.Add(scaleEnableStateBinding);
        }

        private void BindDataToParentPartNameTextBox()
        {
            // Unlike the reference box, a null PartToAttachTo fails the precondition, so each
            // setting needs a parent whenever it becomes current.
            Binding parentPartBinding = new Binding("Text", m_PartInsertSettingsBindingSource, PartInsertSettings.PartToAttachToProperty);
            ParentPartNameTextBox.DataBindings.Add(parentPartBinding);
            parentPartBinding.Format += delegate(object sender, ConvertEventArgs e)
            {
                if (e.DesiredType != typeof(string))
                {
                    return;
                }
                Precondition.Check(e.Value is IHierarchyPartNode, "Can only convert hierarchy part node");
                e.Value = ((IHierarchyPartNode)e.Value).Name;
            };
        }

        private void BindDataToSelectParentButton()
        {
            // The parent toggle is the inverse of Clear: it is enabled only while no reference
            // part is set.
            Binding referencePartBinding = new Binding("Enabled", m_PartInsertSettingsBindingSource, PartInsertSettings.ReferencePartProperty);
            referencePartBinding.DataSourceUpdateMode = DataSourceUpdateMode.Never;
            referencePartBinding.Format += delegate(object sender, ConvertEventArgs e)
            {
                if (e.DesiredType != typeof(bool))
                {
                    return;
                }
                e.Value = (e.Value == null);
            };
            SelectParentPartButton.DataBindings.Add(referencePartBinding);
        }

        private void BindDataToAttachLocationComboBox()
        {
            // Enabled follows the same rule as the parent toggle, while Text is bound two-way to
            // AttachLocationName with the default update mode.
            Binding locationComboBoxEnableBinding = new Binding("Enabled", m_PartInsertSettingsBindingSource, PartInsertSettings.ReferencePartProperty);
            locationComboBoxEnableBinding.DataSourceUpdateMode = DataSourceUpdateMode.Never;
            locationComboBoxEnableBinding.Format += delegate(object sender, ConvertEventArgs e)
            {
                if (e.DesiredType != typeof(bool))
                {
                    return;
                }

                e.Value = (e.Value == null);
            };

            AttachLocationComboBox.DataBindings.Add(locationComboBoxEnableBinding);

            Binding locationBinding = new Binding("Text", m_PartInsertSettingsBindingSource, PartInsertSettings.AttachLocationNameProperty);
            PartInsertSettings currentSetting = (PartInsertSettings)m_PartInsertSettingsBindingSource.Current;

            locationBinding.Format += delegate(object sender, ConvertEventArgs e)
            {
                if (e.DesiredType != typeof(string))
                {
                    return;
                }

                // Re-reads Current on each format instead of using the value captured at bind
                // time. A location that is not user specified is then shown as empty, not under
                // its stored name.
                currentSetting = (PartInsertSettings)m_PartInsertSettingsBindingSource.Current;
                IAttachRelationship relationship = m_Context.PrimaryAttachRelationships.GetPrimaryRelationshipByChild(currentSetting.InsertingPart.Part);

                // If the location name is not user specified, display it as empty
                if (!relationship.HasUserSpecifiedLocation)
                {
                    e.Value = string.Empty;
                }
            };

            AttachLocationComboBox.DataBindings.Add(locationBinding);
        }

        private void RegisterNodeSelectionUpdateEvent()
        {
            Invariant.ObjectNotNull(m_Context, "m_Context");

            // Unhooking first leaves a single subscription on each event even if registration is
            // repeated.
            UnRegisterNodeSelectionUpdateEvent();
            object key = ((IEventAware)m_Context).EventHubKey;
            m_Context.SelectionController.SelectionCompleted += OnSelectionCompleted;
            EventHubController.Instance[key].RegisterAsListenerForEvent(typeof(ChangeMouseCursor), new ChangeMouseCursor.Delegate(OnChangeMouseCursor));
        }

        private void UnRegisterNodeSelectionUpdateEvent()
        {
            Invariant.ObjectNotNull(m_Context, "m_Context");
            object key = ((IEventAware)m_Context).EventHubKey;
            m_Context.SelectionController.SelectionCompleted -= OnSelectionCompleted;
            // Passes a new delegate instance; .NET delegates with the same target and method
            // compare equal.
            EventHubController.Instance[key].UnRegisterAsListenerForEvent(typeof(ChangeMouseCursor), new ChangeMouseCursor.Delegate(OnChangeMouseCursor));
        }

        /// <summary>
        /// Receives every broadcast cursor change, including this palette's own cross. While a pick
        /// is pending, any other cursor cancels it: both toggles are unchecked, listening stops and
        /// the saved Enabled states return. The form's cursor always follows the broadcast one.
        /// </summary>
        private void OnChangeMouseCursor(object sender, ChangeMouseCursor.Arguments args)
        {
            // Handle the cancelation of the selection.
            if (m_ListeningForSelection && args.ValueObject.MouseCursor != CustomCrossCursor)
            {
                SelectParentPartButton.Checked = SelectReferencePartButton.Checked = false;
                m_ListeningForSelection = false;

                RestoreControlEnableProperty();
            }

            Cursor = args.ValueObject.MouseCursor;
        }

        private void OnSelectionCompleted(object sender, EventArgs args)
        {
            Invariant.ObjectNotNull(m_Context, "Context is nul");

            // avoid the injected insert part from being exposed to the update of attach location combo box
            if (m_PartInsertSettingsBindingSource.Current == null || !m_ListeningForSelection)
            {
                return;
            }

            // Collects the selected part nodes, then drops the parts being inserted. If none
            // remain, the pick stays open for the next selection.
            IHierarchyNodeCollection selectedNodes = m_Context.HierarchyRoot.Collect(NodeCollector.Selector.PartNodes & NodeCollector.Selector.SelectedNodes)
                                                                .Collect(new OriginalNodesSelector(m_PartInsertSettings));

            if (selectedNodes.Count == 0)
            {
                return;
            }

            // Any usable selection ends the pick, but only a single node is applied. With two or
            // more, nothing is assigned and the checked toggle stays checked.
            m_ListeningForSelection = false;
            RestoreControlEnableProperty();

            PartInsertSettings settings = (PartInsertSettings)m_PartInsertSettingsBindingSource.Current;
            if (selectedNodes.Count == 1)
            {
                foreach (IHierarchyPartNode partNode in selectedNodes.Values)
                {
                    // The toggles are still checked here and tell which field receives the node;
                    // they are unchecked only after the assignment.
                    if (SelectParentPartButton.Checked)
                    {
                        settings.PartToAttachTo = partNode;
                    }
                    else if (SelectReferencePartButton.Checked)
                    {
                        settings.ReferencePart = partNode; 
                        
                    }                                        
                }

                SelectParentPartButton.Checked = SelectReferencePartButton.Checked = false;

                RefreshAttachLocationComboBox();

                // If we were still in the middle of a command, go back there, otherwise restore to manipulation state.
                if (m_previousState != KnowledgeObjectContextState.UndefinedState)
                {                    
                    m_Context.CurrentState = m_previousState;
                }
            }
        }

        /// <summary>
        /// Selects part nodes that are not the same instance as any InsertingPart, and never
        /// selects branch nodes. Each node costs a linear scan of the settings.
        /// </summary>
        class OriginalNodesSelector : IHierarchyNodeSelector
        {
            public OriginalNodesSelector(IList<PartInsertSettings> partInsertSettings)
            {
                Precondition.ArgumentNotNull(partInsertSettings, "partInsertSettings");

                m_PartInsertSettings = partInsertSettings;
            }

            public bool SelectPartNode(IHierarchyPartNode partNode, IHierarchyBranchNode subtreeRootNode)
            {
                foreach (PartInsertSettings partInsertSetting in m_PartInsertSettings)
                {
                    if (partInsertSetting.InsertingPart == partNode)
                    {
                        return false;
                    }
                }

                return true;
            }

            public bool SelectBranchNode(IHierarchyBranchNode branchNode, IHierarchyBranchNode subtreeRootNode)
            {
                return false;
            }

            private IList<PartInsertSettings> m_PartInsertSettings;
        }

        private void DisplayError(string message)
        {
            MessageBox.Show(this,
                message,
                Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Disables the whole palette while saving each control's Enabled state, then re-enables
        /// only the reference toggle, its label and their group box; a disabled container would
        /// keep them disabled.
        /// </summary>
        private void SetPaletteForSelectingReference()
        {
            SetAndStoreControlEnableProperty();
            InsertPartInfoGroupBox.Enabled = true;
            SelectReferencePartButton.Enabled = SelectReferencePartLabel.Enabled = true;
        }

        /// <summary>
        /// The parent toggle sits in AttachmentGroupBox inside InsertPartInfoGroupBox, so both
        /// containers are re-enabled.
        /// </summary>
        private void SetPaletteForSelectingParent()
        {
            SetAndStoreControlEnableProperty();
            InsertPartInfoGroupBox.Enabled = true;
            AttachmentGroupBox.Enabled = true;
            SelectParentPartButton.Enabled = SelectParentPartLabel.Enabled = true;
        }

        private void SetAndStoreControlEnableProperty()
        {
            // Clearing first makes each pick start from a fresh snapshot and keeps the Add calls
            // from hitting a duplicate key.
            m_PreviousControlVisibility.Clear();
            foreach (Control control in Controls)
            {
                RecursiveSetEnableProperty(control);
            }
        }

        /// <summary>
        /// Children are recorded before their parent is disabled, because Control.Enabled reports
        /// false under a disabled parent. Example: a label in an enabled group box records true,
        /// and only then is the box recorded as true and disabled.
        /// </summary>
        private void RecursiveSetEnableProperty(Control control)
        {
            foreach (Control subControl in control.Controls)
            {
                RecursiveSetEnableProperty(subControl);
            }
            m_PreviousControlVisibility.Add(control, control.Enabled);
            if (control.Enabled)
            {
                control.Enabled = false;
            }
        }

        /// <summary>
        /// Only controls whose Enabled differs are touched. The snapshot is kept, so a second
        /// restore writes the same values again.
        /// </summary>
        private void RestoreControlEnableProperty()
        {
            foreach (Control control in m_PreviousControlVisibility.Keys)
            {
                if (control.Enabled != m_PreviousControlVisibility[control])
                {
                    control.Enabled = m_PreviousControlVisibility[control];
                }
            }
        }
        
        /// <summary>
        /// Needs a non-null PartToAttachTo. Lists each distinct user-specified location among the
        /// relationships under that parent, so Top, Top and an unnamed one give the single item
        /// Top. The text is then set to the current part's own user-specified location, or empty.
        /// </summary>
        private void RefreshAttachLocationComboBox()
        {
            PartInsertSettings currentSettings = (PartInsertSettings)m_PartInsertSettingsBindingSource.Current;
            ICollection<IAttachRelationship> attachLocations
                = m_Context.AttachRelationships.GetAttachRelationshipsForParent(currentSettings.PartToAttachTo.Part);

            AttachLocationComboBox.Items.Clear();
            foreach (IAttachRelationship relationship in attachLocations)
            {
                // Don't add locations that are not user specified
                if (relationship.HasUserSpecifiedLocation && !AttachLocationComboBox.Items.Contains(relationship.Location))
                {
                    AttachLocationComboBox.Items.Add(relationship.Location);
                }
            }

            // Resync the combo box
            {
                IAttachRelationship relationship = m_Context.PrimaryAttachRelationships.GetPrimaryRelationshipByChild(currentSettings.InsertingPart.Part);
                AttachLocationComboBox.Text = (relationship.HasUserSpecifiedLocation) ? relationship.Location : String.Empty;
            }
        }

        /// <summary>
        /// Written into the shared cursor's Tag by the constructor.
        /// </summary>
        private static readonly string CrossCursorTag = "InsertPartsCrossHair";
        private static readonly string LocationCaptured = "The attachment location is captured";
        /// <summary>
        /// White marks parts that are not current; red marks the part the binding source points at.
        /// </summary>
        private static readonly IColor DefaultBoundingBoxColor = N3DFactory.PrimitivesFactory.CreateColor(Color.White.R, Color.White.G, Color.White.B);        
        private static readonly IColor HighlightedBoundingBoxColor = N3DFactory.PrimitivesFactory.CreateColor(Color.Red.R, Color.Red.G, Color.Red.B);
        private static readonly string HelpAnchor = "Geometry_Insert.html";
        /// <summary>
        /// Loaded once from an embedded resource and shared by all palettes; OnChangeMouseCursor
        /// compares against this exact instance.
        /// </summary>
        private static readonly Cursor CustomCrossCursor = new Cursor(Assembly.GetExecutingAssembly().GetManifestResourceStream("RallaLia.PKM.Extension.ModelEdit.Resources.Cursors.Select_Part.cur"));

        /// <summary>
        /// Holds each control's Enabled value from before a pick; filled by
        /// SetAndStoreControlEnableProperty and read by RestoreControlEnableProperty.
        /// </summary>
        private Dictionary<Control, bool> m_PreviousControlVisibility = new Dictionary<Control,bool>();

        private IKnowledgeObjectContext m_Context;

        /// <summary>
        /// Checked in the constructor and handed to the PartsInserter in OnShown.
        /// </summary>
        private string m_InsertFilePath;
        private PartsManager m_PartsManager;

        /// <summary>
        /// Null until OnShown succeeds; wraps the inserter's settings list and serves as the
        /// binding source's DataSource.
        /// </summary>
        private BindingList<PartInsertSettings> m_PartInsertSettings;
        private PartsInserter m_PartsInserter;    

        /// <summary>
        /// Context state saved when a pick starts and put back after a single-node selection.
        /// </summary>
        private KnowledgeObjectContextState m_previousState;
        /// <summary>
        /// True from the start of a pick until it completes or is cancelled; gates
        /// OnSelectionCompleted and the cancel path in OnChangeMouseCursor.
        /// </summary>
        private bool m_ListeningForSelection;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #region Windows Form Designer generated code

        /// <summary>
        /// Disposing the components container also disposes the binding source that was created
        /// with it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && ( components != null ))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.InsertPartsLabel = new System.Windows.Forms.Label();
            this.PartsListBox = new System.Windows.Forms.ListBox();
            this.ReferencePartNameTextBox = new System.Windows.Forms.TextBox();
            this.InsertPartInfoGroupBox = new System.Windows.Forms.GroupBox();
            this.SelectReferencePartButton = new System.Windows.Forms.CheckBox();
            this.AttachmentGroupBox = new System.Windows.Forms.GroupBox();
            this.SelectParentPartButton = new System.Windows.Forms.CheckBox();
            this.AttachLocationLabel = new System.Windows.Forms.Label();
            this.CaptureAttachLocationButton = new System.Windows.Forms.Button();
            this.ParentPartNameTextBox = new System.Windows.Forms.TextBox();
            this.AdjustLocationLabel = new System.Windows.Forms.Label();
            this.SelectParentPartLabel = new System.Windows.Forms.Label();
            this.AttachLocationComboBox = new System.Windows.Forms.ComboBox();
            this.SelectReferencePartLabel = new System.Windows.Forms.Label();
            this.ScaleGroupBox = new System.Windows.Forms.GroupBox();
            this.ScaleNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.ScalePercentLabel = new System.Windows.Forms.Label();
            this.ReferencePartScaleRadioButton = new System.Windows.Forms.RadioButton();
            this.CustomRadioButton = new System.Windows.Forms.RadioButton();
            this.ClearReferencePartButton = new System.Windows.Forms.Button();
            this.OKButton = new System.Windows.Forms.Button();
            this.CancelInsertButton = new System.Windows.Forms.Button();
            this.m_PartInsertSettingsBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.HelpLaunchButton = new System.Windows.Forms.Button();
            this.PreviewAttachmentButton = new System.Windows.Forms.Button();
            this.InsertPartInfoGroupBox.SuspendLayout();
            this.AttachmentGroupBox.SuspendLayout();
            this.ScaleGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ScaleNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_PartInsertSettingsBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // InsertPartsLabel
            // 
            this.InsertPartsLabel.Location = new System.Drawing.Point(7, 2);
            this.InsertPartsLabel.Name = "InsertPartsLabel";
            this.InsertPartsLabel.Size = new System.Drawing.Size(205, 24);
            this.InsertPartsLabel.TabIndex = 0;
            this.InsertPartsLabel.Text = "Specify settings for each part.";
            // 
            // PartsListBox
            // 
            this.PartsListBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.PartsListBox.FormattingEnabled = true;
            this.PartsListBox.Location = new System.Drawing.Point(9, 29);
            this.PartsListBox.Name = "PartsListBox";
            this.PartsListBox.Size = new System.Drawing.Size(306, 95);
            this.PartsListBox.TabIndex = 1;
            this.PartsListBox.SelectedIndexChanged += new System.EventHandler(this.OnPartsListSelectedIndexChanged);
            // 
            // ReferencePartNameTextBox
            // 
            this.ReferencePartNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.ReferencePartNameTextBox.Location = new System.Drawing.Point(7, 43);
            this.ReferencePartNameTextBox.Name = "ReferencePartNameTextBox";
            this.ReferencePartNameTextBox.ReadOnly = true;
            this.ReferencePartNameTextBox.Size = new System.Drawing.Size(291, 20);
            this.ReferencePartNameTextBox.TabIndex = 3;
            this.ReferencePartNameTextBox.Text = "<reference part name>";
            // 
            // InsertPartInfoGroupBox
            // 
            this.InsertPartInfoGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.InsertPartInfoGroupBox.Controls.Add(this.SelectReferencePartButton);
            this.InsertPartInfoGroupBox.Controls.Add(this.AttachmentGroupBox);
            this.InsertPartInfoGroupBox.Controls.Add(this.SelectReferencePartLabel);
            this.InsertPartInfoGroupBox.Controls.Add(this.ScaleGroupBox);
            this.InsertPartInfoGroupBox.Controls.Add(this.ClearReferencePartButton);
            this.InsertPartInfoGroupBox.Controls.Add(this.ReferencePartNameTextBox);
            this.InsertPartInfoGroupBox.Location = new System.Drawing.Point(9, 130);
            this.InsertPartInfoGroupBox.Name = "InsertPartInfoGroupBox";
            this.InsertPartInfoGroupBox.Size = new System.Drawing.Size(306, 295);
            this.InsertPartInfoGroupBox.TabIndex = 6;
            this.InsertPartInfoGroupBox.TabStop = false;
            this.InsertPartInfoGroupBox.Text = "Selected part settings";
            // 
            // SelectReferencePartButton
            // 
            this.SelectReferencePartButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.SelectReferencePartButton.Appearance = System.Windows.Forms.Appearance.Button;
            this.SelectReferencePartButton.Location = new System.Drawing.Point(181, 15);
            this.SelectReferencePartButton.Name = "SelectReferencePartButton";
            this.SelectReferencePartButton.Size = new System.Drawing.Size(56, 21);
            this.SelectReferencePartButton.TabIndex = 4;
            this.SelectReferencePartButton.Text = "&Select";
            this.SelectReferencePartButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.SelectReferencePartButton.UseVisualStyleBackColor = true;
            this.SelectReferencePartButton.CheckedChanged += new System.EventHandler(this.OnSelectReferencePartButtonCheckedChanged);
            // 
            // AttachmentGroupBox
            // 
            this.AttachmentGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.AttachmentGroupBox.Controls.Add(this.SelectParentPartButton);
            this.AttachmentGroupBox.Controls.Add(this.AttachLocationLabel);
            this.AttachmentGroupBox.Controls.Add(this.CaptureAttachLocationButton);
            this.AttachmentGroupBox.Controls.Add(this.ParentPartNameTextBox);
            this.AttachmentGroupBox.Controls.Add(this.AdjustLocationLabel);
            this.AttachmentGroupBox.Controls.Add(this.SelectParentPartLabel);
            this.AttachmentGroupBox.Controls.Add(this.AttachLocationComboBox);
            this.AttachmentGroupBox.Location = new System.Drawing.Point(7, 150);
            this.AttachmentGroupBox.Name = "AttachmentGroupBox";
            this.AttachmentGroupBox.Size = new System.Drawing.Size(291, 139);
            this.AttachmentGroupBox.TabIndex = 9;
            this.AttachmentGroupBox.TabStop = false;
            this.AttachmentGroupBox.Text = "Set default attachment";
            // 
            // SelectParentPartButton
            // 
            this.SelectParentPartButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.SelectParentPartButton.Appearance = System.Windows.Forms.Appearance.Button;
            this.SelectParentPartButton.Location = new System.Drawing.Point(225, 13);
            this.SelectParentPartButton.Name = "SelectParentPartButton";
            this.SelectParentPartButton.Size = new System.Drawing.Size(60, 21);
            this.SelectParentPartButton.TabIndex = 5;
            this.SelectParentPartButton.Text = "S&elect";
            this.SelectParentPartButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.SelectParentPartButton.UseVisualStyleBackColor = true;
            this.SelectParentPartButton.CheckedChanged += new System.EventHandler(this.OnSelectParentPartButtonCheckedChanged);
            // 
            // AttachLocationLabel
            // 
            this.AttachLocationLabel.Location = new System.Drawing.Point(6, 93);
            this.AttachLocationLabel.Name = "AttachLocationLabel";
            this.AttachLocationLabel.Size = new System.Drawing.Size(262, 16);
            this.AttachLocationLabel.TabIndex = 10;
            this.AttachLocationLabel.Text = "Enter a name for the attach location:";
            // 
            // CaptureAttachLocationButton
            // 
            this.CaptureAttachLocationButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.CaptureAttachLocationButton.Location = new System.Drawing.Point(225, 71);
            this.CaptureAttachLocationButton.Name = "CaptureAttachLocationButton";
            this.CaptureAttachLocationButton.Size = new System.Drawing.Size(60, 21);
            this.CaptureAttachLocationButton.TabIndex = 8;
            this.CaptureAttachLocationButton.Text = "Ca&pture";
            this.CaptureAttachLocationButton.UseVisualStyleBackColor = true;
            this.CaptureAttachLocationButton.Click += new System.EventHandler(this.OnCaptureLocationButtonClick);
            // 
            // ParentPartNameTextBox
            // 
            this.ParentPartNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.ParentPartNameTextBox.Location = new System.Drawing.Point(9, 38);
            this.ParentPartNameTextBox.Name = "ParentPartNameTextBox";
            this.ParentPartNameTextBox.ReadOnly = true;
            this.ParentPartNameTextBox.Size = new System.Drawing.Size(276, 20);
            this.ParentPartNameTextBox.TabIndex = 7;
            this.ParentPartNameTextBox.Text = "<parent part name>";
            // 
            // AdjustLocationLabel
            // 
            this.AdjustLocationLabel.Location = new System.Drawing.Point(6, 63);
            this.AdjustLocationLabel.Name = "AdjustLocationLabel";
            this.AdjustLocationLabel.Size = new System.Drawing.Size(213, 29);
            this.AdjustLocationLabel.TabIndex = 6;
            this.AdjustLocationLabel.Text = "Move the inserted part to its default attach location and click Capture:";
            // 
            // SelectParentPartLabel
            // 
            this.SelectParentPartLabel.Location = new System.Drawing.Point(6, 18);
            this.SelectParentPartLabel.Name = "SelectParentPartLabel";
            this.SelectParentPartLabel.Size = new System.Drawing.Size(213, 15);
            this.SelectParentPartLabel.TabIndex = 0;
            this.SelectParentPartLabel.Text = "Select the parent part:";
            // 
            // AttachLocationComboBox
            // 
            this.AttachLocationComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.AttachLocationComboBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.AttachLocationComboBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.AttachLocationComboBox.FormattingEnabled = true;
            this.AttachLocationComboBox.Location = new System.Drawing.Point(9, 111);
            this.AttachLocationComboBox.Name = "AttachLocationComboBox";
            this.AttachLocationComboBox.Size = new System.Drawing.Size(273, 21);
            this.AttachLocationComboBox.TabIndex = 11;
            // 
            // SelectReferencePartLabel
            // 
            this.SelectReferencePartLabel.Location = new System.Drawing.Point(7, 19);
            this.SelectReferencePartLabel.Name = "SelectReferencePartLabel";
            this.SelectReferencePartLabel.Size = new System.Drawing.Size(156, 18);
            this.SelectReferencePartLabel.TabIndex = 8;
            this.SelectReferencePartLabel.Text = "Select a reference part:";
            // 
            // ScaleGroupBox
            // 
            this.ScaleGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.ScaleGroupBox.Controls.Add(this.ScaleNumericUpDown);
            this.ScaleGroupBox.Controls.Add(this.ScalePercentLabel);
            this.ScaleGroupBox.Controls.Add(this.ReferencePartScaleRadioButton);
            this.ScaleGroupBox.Controls.Add(this.CustomRadioButton);
            this.ScaleGroupBox.Location = new System.Drawing.Point(7, 68);
            this.ScaleGroupBox.Name = "ScaleGroupBox";
            this.ScaleGroupBox.Size = new System.Drawing.Size(291, 77);
            this.ScaleGroupBox.TabIndex = 6;
            this.ScaleGroupBox.TabStop = false;
            this.ScaleGroupBox.Text = "Scale";
            // 
            // ScaleNumericUpDown
            // 
            this.ScaleNumericUpDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ScaleNumericUpDown.DecimalPlaces = 2;
            this.ScaleNumericUpDown.Location = new System.Drawing.Point(174, 18);
            this.ScaleNumericUpDown.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.ScaleNumericUpDown.Name = "ScaleNumericUpDown";
            this.ScaleNumericUpDown.Size = new System.Drawing.Size(89, 20);
            this.ScaleNumericUpDown.TabIndex = 6;
            this.ScaleNumericUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // ScalePercentLabel
            // 
            this.ScalePercentLabel.Location = new System.Drawing.Point(266, 20);
            this.ScalePercentLabel.Name = "ScalePercentLabel";
            this.ScalePercentLabel.Size = new System.Drawing.Size(19, 17);
            this.ScalePercentLabel.TabIndex = 5;
            this.ScalePercentLabel.Text = "%";
            // 
            // ReferencePartScaleRadioButton
            // 
            this.ReferencePartScaleRadioButton.Location = new System.Drawing.Point(7, 39);
            this.ReferencePartScaleRadioButton.Name = "ReferencePartScaleRadioButton";
            this.ReferencePartScaleRadioButton.Size = new System.Drawing.Size(212, 19);
            this.ReferencePartScaleRadioButton.TabIndex = 2;
            this.ReferencePartScaleRadioButton.TabStop = true;
            this.ReferencePartScaleRadioButton.Text = "&Use the scale of the reference part";
            this.ReferencePartScaleRadioButton.UseVisualStyleBackColor = true;
            // 
            // CustomRadioButton
            // 
            this.CustomRadioButton.Checked = true;
            this.CustomRadioButton.Location = new System.Drawing.Point(7, 17);
            this.CustomRadioButton.Name = "CustomRadioButton";
            this.CustomRadioButton.Size = new System.Drawing.Size(109, 22);
            this.CustomRadioButton.TabIndex = 0;
            this.CustomRadioButton.TabStop = true;
            this.CustomRadioButton.Text = "&Custom";
            this.CustomRadioButton.UseVisualStyleBackColor = true;
            // 
            // ClearReferencePartButton
            // 
            this.ClearReferencePartButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ClearReferencePartButton.Location = new System.Drawing.Point(243, 15);
            this.ClearReferencePartButton.Name = "ClearReferencePartButton";
            this.ClearReferencePartButton.Size = new System.Drawing.Size(55, 21);
            this.ClearReferencePartButton.TabIndex = 5;
            this.ClearReferencePartButton.Text = "&Clear";
            this.ClearReferencePartButton.UseVisualStyleBackColor = true;
            this.ClearReferencePartButton.Click += new System.EventHandler(this.OnClearReferencePartButtonClick);
            // 
            // OKButton
            // 
            this.OKButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OKButton.Location = new System.Drawing.Point(79, 461);
            this.OKButton.Name = "OKButton";
            this.OKButton.Size = new System.Drawing.Size(75, 23);
            this.OKButton.TabIndex = 7;
            this.OKButton.Text = "OK";
            this.OKButton.UseVisualStyleBackColor = true;
            this.OKButton.Click += new System.EventHandler(this.OnOKButtonClick);
            // 
            // CancelInsertButton
            // 
            this.CancelInsertButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.CancelInsertButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelInsertButton.Location = new System.Drawing.Point(160, 461);
            this.CancelInsertButton.Name = "CancelInsertButton";
            this.CancelInsertButton.Size = new System.Drawing.Size(75, 23);
            this.CancelInsertButton.TabIndex = 8;
            this.CancelInsertButton.Text = "Cancel";
            this.CancelInsertButton.UseVisualStyleBackColor = true;
            this.CancelInsertButton.Click += new System.EventHandler(this.OnCancelButtonClick);
            // 
            // HelpLaunchButton
            // 
            this.HelpLaunchButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.HelpLaunchButton.Location = new System.Drawing.Point(241, 461);
            this.HelpLaunchButton.Name = "HelpLaunchButton";
            this.HelpLaunchButton.Size = new System.Drawing.Size(75, 23);
            this.HelpLaunchButton.TabIndex = 9;
            this.HelpLaunchButton.Text = "&Help";
            this.HelpLaunchButton.UseVisualStyleBackColor = true;
            this.HelpLaunchButton.Click += new System.EventHandler(this.OnHelpButtonClick);
            // 
            // PreviewAttachmentButton
            // 
            this.PreviewAttachmentButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.PreviewAttachmentButton.AutoSize = true;
            this.PreviewAttachmentButton.Location = new System.Drawing.Point(79, 431);
            this.PreviewAttachmentButton.Name = "PreviewAttachmentButton";
            this.PreviewAttachmentButton.Size = new System.Drawing.Size(237, 23);
            this.PreviewAttachmentButton.TabIndex = 10;
            this.PreviewAttachmentButton.Text = "&Preview Attachments of Inserted Geometry";
            this.PreviewAttachmentButton.UseVisualStyleBackColor = true;
            this.PreviewAttachmentButton.Click += new System.EventHandler(this.OnPreviewAttachmentClick);
            // 
            // Insert3KOPalette
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.CancelInsertButton;
            this.ClientSize = new System.Drawing.Size(324, 493);
            this.Controls.Add(this.PreviewAttachmentButton);
            this.Controls.Add(this.HelpLaunchButton);
            this.Controls.Add(this.CancelInsertButton);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.PartsListBox);
            this.Controls.Add(this.InsertPartsLabel);
            this.Controls.Add(this.InsertPartInfoGroupBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Insert3KOPalette";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Insert Geometry";
            this.InsertPartInfoGroupBox.ResumeLayout(false);
            this.InsertPartInfoGroupBox.PerformLayout();
            this.AttachmentGroupBox.ResumeLayout(false);
            this.AttachmentGroupBox.PerformLayout();
            this.ScaleGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ScaleNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_PartInsertSettingsBindingSource)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        private System.Windows.Forms.Label InsertPartsLabel;
        /// <summary>
        /// Holds part names in the same order as m_PartInsertSettings, so SelectedIndex doubles as
        /// the binding source position.
        /// </summary>
        private System.Windows.Forms.ListBox PartsListBox;
        private System.Windows.Forms.TextBox ReferencePartNameTextBox;
        private System.Windows.Forms.GroupBox InsertPartInfoGroupBox;
        private System.Windows.Forms.GroupBox ScaleGroupBox;
        private System.Windows.Forms.RadioButton ReferencePartScaleRadioButton;
        private System.Windows.Forms.RadioButton CustomRadioButton;
        private System.Windows.Forms.GroupBox AttachmentGroupBox;
        private System.Windows.Forms.Label SelectParentPartLabel;
        private System.Windows.Forms.Label AdjustLocationLabel;
        private System.Windows.Forms.TextBox ParentPartNameTextBox;
        private System.Windows.Forms.Label AttachLocationLabel;
        private System.Windows.Forms.Button CaptureAttachLocationButton;
        private System.Windows.Forms.Button OKButton;
        private System.Windows.Forms.Button CancelInsertButton;
        private System.Windows.Forms.Label SelectReferencePartLabel;
        private System.Windows.Forms.Button ClearReferencePartButton;
        /// <summary>
        /// Its Position decides which PartInsertSettings every bound control shows.
        /// </summary>
        private System.Windows.Forms.BindingSource m_PartInsertSettingsBindingSource;
        /// <summary>
        /// Check boxes drawn as buttons; a checked one marks which pick, reference or parent, is in
        /// progress.
        /// </summary>
        private System.Windows.Forms.CheckBox SelectReferencePartButton;
        private System.Windows.Forms.CheckBox SelectParentPartButton;
        private System.Windows.Forms.NumericUpDown ScaleNumericUpDown;
        private System.Windows.Forms.Label ScalePercentLabel;
        /// <summary>
        /// Items come from RefreshAttachLocationComboBox; the capture and clear handlers read its
        /// Text directly.
        /// </summary>
        private System.Windows.Forms.ComboBox AttachLocationComboBox;
        private System.Windows.Forms.Button HelpLaunchButton;
        private System.Windows.Forms.Button PreviewAttachmentButton;
    }
}
