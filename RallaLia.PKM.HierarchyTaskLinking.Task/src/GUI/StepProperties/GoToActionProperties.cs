/*
 * A properties panel for a go-to-step action. Initialize fills a single-column list with the
 * numbered steps of the task that contains the given step. The Action setter then selects the
 * action's target step in that list, and the user's later selection changes write the chosen row
 * index back into the action's StepIndex. Initialize must run before Action is set, because the
 * setter checks StepIndex against the list's item count. The setter and the selection handler
 * share the m_UpdateAction flag, so that selection changes made by code do not overwrite the
 * action. Row icons come from StepImageList, keyed by step type, or by action type for
 * attach/detach steps.
 */
using System;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.Extensibility.Plugins.Tasks;
using RallaLia.PKM.UserInterface.Controls;
using RallaLia.PKM.HierarchyTaskLinking.Properties;

namespace RallaLia.PKM.HierarchyTaskLinking.Task.GUI.StepProperties
{
    public class GoToActionProperties : ActionPropertiesBase
    {
        /// <summary>
        /// Gives "1-based position. step name", e.g. index 2 named Open becomes "3. Open".
        /// </summary>
        private static readonly string ListStepNameFormat = "{0}. {1}";
        private static readonly int OrderValue = 600;

        /// <summary>
        /// IEditableActionProperties
        /// </summary>
        public override RallaLia.Extensibility.Plugins.Tasks.ITaskAction Action 
        {
            get
            {
                return m_Action;
            }
            set
            {
                m_Action = value as GoToAction;
                // Turned off so that the selection changes made below do not reach
                // SelectedIndexChanged; otherwise clearing the selection would write -1 into
                // StepIndex.
                m_UpdateAction = false;

                // Clear any selected item
                m_StepListView.SelectedItems.Clear();
                // A value that is not a GoToAction becomes null through the cast, and the list is
                // then left with nothing selected.
                if(m_Action != null)
                {
                    // The list must already be filled by Initialize, or any StepIndex fails this
                    // check.
                    Invariant.Check(m_StepListView.Items.Count > m_Action.StepIndex,
                                    "StepIndex must be a valid index");

                    if(m_Action.StepIndex >= 0)
                    {
                        m_StepListView.SelectedIndices.Add(m_Action.StepIndex);
                    }
                    else
                    {
                        // A negative StepIndex, such as the -1 written when nothing is selected,
                        // falls back to the first step and is stored as 0 in the action.
                        m_StepListView.SelectedIndices.Add(0);
                        m_Action.StepIndex = 0;
                    }
                }

                // From here on, user selection changes are written back to the action.
                m_UpdateAction = true;
            }
        }

        /// <summary>
        /// IEditableActionProperties
        /// </summary>
        public override System.Drawing.Image Icon
        {
            get
            {
                Precondition.Check(IconImageList.Images.Count > 0, "Icon missing");
                // PopulateImageLists puts the panel icon at index 0.
                return IconImageList.Images[0];
            }
        }

        /// <summary>
        /// IEditableActionProperties
        /// </summary>
        public override RallaLia.Extensibility.Plugins.Tasks.ITaskAction NewActionInstance
        {
            get 
            {
                return new GoToAction(m_Step);
            }
        }

        public GoToActionProperties()
        {
            InitializeComponent();
            PopulateImageLists();

            m_ActionType = "Go to a different step";
            m_OrderValue = OrderValue;
        }

        public override void Initialize(ITaskStep step)
        {
            // The session's active configuration is reached through m_Host, so the host must be
            // set before Initialize is called.
            Invariant.ObjectNotNull(m_Host, "m_Host");
            Precondition.ArgumentNotNull(step, "ITaskStep: step");

            Invariant.ObjectNotNull(m_Host.CurrentSession.Context.ActiveConfiguration,
                                    "active configuration");
            {
                m_StepListView.Items.Clear();

                // Only the first task whose StepList contains the step is used, because of the
                // break below. If no task contains the step, the list stays empty.
                foreach(ITask curTask in m_Host.CurrentSession.Context.ActiveConfiguration.TaskDataManager.Tasks)
                {
                    if(curTask.StepList.Contains(step))
                    {
                        for(int curStepIndex = 0; curStepIndex < curTask.StepList.Count; curStepIndex++)
                        {
                            ITaskStep curTaskStep = curTask.StepList[curStepIndex];
                            string listStepName = string.Format(ListStepNameFormat, curStepIndex + 1, curTaskStep.Name);
                            // The second argument is an image key into StepImageList, which is the
                            // list view's SmallImageList.
                            ListViewItem item = new ListViewItem(listStepName, this.GetStepImageKey(curTaskStep));
                            m_StepListView.Items.Add(item);
                        }

                        break;
                    }
                }
            }
            base.Initialize(step);
        }

        public override bool ValidateAction(ITaskStep step,
                                            RallaLia.Extensibility.Producer.Tasks.ActionSequence actionSequence)
        {
            // Any step may take a go-to action, as long as an action sequence is chosen.
            return actionSequence != RallaLia.Extensibility.Producer.Tasks.ActionSequence.None;
        }

        private void SelectedIndexChanged(object sender,
                                          System.EventArgs unused)
        {
            // Skips the changes that the Action setter makes itself, while the flag is false.
            if(!m_UpdateAction)
            {
                return;
            }

            // There can only be one selection
            m_Action.StepIndex = m_StepListView.SelectedItems.Count > 0 ? m_StepListView.SelectedIndices[0] : -1;
        }

        /// <summary>
        /// Returns the StepImageList key for a step's row icon. A key with no matching image leaves
        /// the row without an icon.
        /// </summary>
        private string GetStepImageKey(ITaskStep targetStep)
        {
            Precondition.ArgumentNotNull(targetStep, "targetStep");

            string stepImageKey = targetStep.StepType;
            if(stepImageKey == AttachDetachStep.AttachDetachStepType)
            {
                AttachDetachStep attchDetachStep = targetStep as AttachDetachStep;
                Invariant.ObjectNotNull(attchDetachStep, "attchDetachStep");
                // Attach/detach steps share one step type, so the action type's ToString result is
                // used as the key instead. It is looked up against the Attach and Detach entries
                // added in PopulateImageLists.
                stepImageKey = attchDetachStep.ActionType.ToString();
            }

            return stepImageKey;
        }

        private void OnListViewSizeChanged(object sender, System.EventArgs e)
        {
            Precondition.ObjectNotNull(m_StepListView, "m_StepListView");
            foreach(ColumnHeader col in m_StepListView.Columns)
            {
                // In WinForms, a width of -2 sizes the column to fill the remaining width. This
                // lets the single Name column, which starts at width 0, follow the anchored list
                // as it resizes.
                col.Width = -2;
            }
        }

        private void PopulateImageLists()
        {
            // Both image lists are cleared first, so that calling this again does not add
            // duplicate images.
            IconImageList.Images.Clear();
            IconImageList.Images.Add(Properties.Resources.GoToDifferentStep);

            StepImageList.Images.Clear();
            // Each key must equal a StepType string, or an attach/detach action type name, as
            // produced by GetStepImageKey.
            StepImageList.Images.Add("Selection", Properties.Resources.SelectionStep);
            StepImageList.Images.Add("Attach", Properties.Resources.AttachStep);
            StepImageList.Images.Add("Detach", Properties.Resources.DetachStep);
            StepImageList.Images.Add("ConstraintStep", Properties.Resources.ConstraintStep);
            StepImageList.Images.Add("MultipleChoiceQuestion", Properties.Resources.MultipleChoiceQuestionStep);
            StepImageList.Images.Add("InputQuestion", Properties.Resources.ShortAnswerQuestionStep);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region InitializeComponent
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.label1 = new System.Windows.Forms.Label();
            this.m_StepListView = new ForcedSelectionListView();
            this.NameColumn = new System.Windows.Forms.ColumnHeader();
            this.StepImageList = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 47);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(72, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Select a step:";
            // 
            // m_StepListView
            // 
            this.m_StepListView.AutoArrange = false;
            this.m_StepListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                                                                                  this.NameColumn});
            this.m_StepListView.FullRowSelect = true;
            this.m_StepListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.m_StepListView.HideSelection = false;
            this.m_StepListView.LabelWrap = false;
            this.m_StepListView.Location = new System.Drawing.Point(6, 63);
            this.m_StepListView.Margin = new System.Windows.Forms.Padding(3, 3, 6, 6);
            this.m_StepListView.MultiSelect = false;
            this.m_StepListView.Name = "m_StepListView";
            this.m_StepListView.Size = new System.Drawing.Size(213, 147);
            this.m_StepListView.SmallImageList = this.StepImageList;
            this.m_StepListView.TabIndex = 2;
            this.m_StepListView.UseCompatibleStateImageBehavior = false;
            this.m_StepListView.View = System.Windows.Forms.View.Details;
            this.m_StepListView.SelectedIndexChanged += new System.EventHandler(this.SelectedIndexChanged);
            this.m_StepListView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.m_StepListView.SizeChanged += OnListViewSizeChanged;
            // 
            // NameColumn
            // 
            this.NameColumn.Text = "Name";
            this.NameColumn.Width = 0;
            // 
            // StepImageList
            // 
            this.StepImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.StepImageList.ImageSize = new System.Drawing.Size(16, 16);
            this.StepImageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // GoToActionProperties
            // 
            this.Controls.Add(this.m_StepListView);
            this.Controls.Add(this.label1);
            this.Name = "GoToActionProperties";
            this.Size = new System.Drawing.Size(225, 250);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion InitializeComponent

        #region Member Variables
        private GoToAction m_Action;
        /// <summary>
        /// While this is false, SelectedIndexChanged leaves m_Action unchanged.
        /// </summary>
        private bool m_UpdateAction;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label1;
        private ForcedSelectionListView m_StepListView;
        private System.Windows.Forms.ColumnHeader NameColumn;
        private System.Windows.Forms.ImageList StepImageList;
        #endregion Member Variables
    }
}
