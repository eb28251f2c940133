#region

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.Extensibility.Plugins.Tasks.Constraints;
using RallaLia.PKM.HierarchyTaskLinking.Properties;

#endregion

namespace RallaLia.PKM.HierarchyTaskLinking.Task.GUI.StoryBoard.ContextMenus
{
    /// <summary>
    /// A Menu Item for a toolstrip context menu that
    /// lists the constraint tolerances of a selected step.
    /// </summary>
    public class ConstraintToleranceMenuItems : ToolStripMenuItem
    {
        #region Private Types

        private enum ConstraintTypeIcon
        {
            Bolt,
            Custom,
            Hinge,
            Movement,
            Animated
        }

        #endregion

        #region Private Constants

        private static readonly string ShowStartPositionText = "Show Start Position";
        private static readonly string ShowEndPositionText = "Show End Position";
        private static readonly string HideToleranceText = "Hide";

        #endregion

        #region Private Member Variables

        // Required designer variable
        private System.ComponentModel.IContainer components = null;

        #endregion

        #region Types

        public enum ConstraintToleranceMenuType
        {
            Specification,
            ShowHide
        }

        public delegate void
            ConstraintToleranceItemClickEventHandler
            (object sender, ConstraintToleranceItemClickEventArgs e);

        #region ConstraintToleranceItemClickEventArgs

        public class
            ConstraintToleranceItemClickEventArgs : EventArgs
        {
            #region Private Member Variables

            private readonly IConstraint m_TargetConstraint;


            #endregion

            #region Constructors

            /// <summary>
            /// Default constructor.
            /// </summary>
            public ConstraintToleranceItemClickEventArgs
                (IConstraint targetConstraint)
            {
                m_TargetConstraint = targetConstraint;
            }

            #endregion

            #region Public Properties

            public IConstraint TargetConstraint
            {
                get { return m_TargetConstraint; }
            }

            #endregion
        }

        #endregion

        #endregion

        #region Public Events

        public event ConstraintToleranceItemClickEventHandler
            ConstraintToleranceItemClick;

        public event ConstraintToleranceItemClickEventHandler
            ConstraintStartToleranceItemClick;

        public event ConstraintToleranceItemClickEventHandler
            ConstraintEndToleranceItemClick;

        public event ConstraintToleranceItemClickEventHandler
            HideConstraintToleranceItemClick;

        #endregion

        #region Public Constructor

        /// <summary>
        /// Default constructor.
        /// </summary>
        public ConstraintToleranceMenuItems()
        {
            InitializeComponent();
        }

        #endregion

        #region Internal Methods

        internal bool PrepareMenuItems(
            ConstraintToleranceMenuType menuType,
            TaskStoryBoard currentBoard)
        {
            Precondition.ArgumentNotNull(currentBoard, "currentBoard");

            bool isVisible = IsStepSelectionValid(currentBoard);

            if (isVisible)
            {
                PopulateConstraints(menuType, currentBoard);
            }

            Enabled = isVisible;
            return isVisible;
        }

        internal static bool IsStepSelectionValid(TaskStoryBoard currentBoard)
        {
            Precondition.ArgumentNotNull(currentBoard, "currentBoard");

            Invariant.ObjectNotNull(
                currentBoard.SelectedItems,
                "currentBoard.SelectedItems");

            if (currentBoard.SelectedItems.Count == 1)
            {
                TaskStoryStep selectedStep = currentBoard.SelectedItems[0] as TaskStoryStep;

                if (selectedStep != null)
                {
                    ConstraintStep constraintStep = selectedStep.TaskStep as ConstraintStep;

                    return (constraintStep != null && constraintStep.ConstraintData.Count > 0);
                }
            }

            return false;
        }

        internal void PopulateConstraints(
            ConstraintToleranceMenuType menuType,
            TaskStoryBoard currentBoard)
        {
            Precondition.ObjectNotNull(currentBoard, "currentBoard");
            Invariant.ObjectNotNull(
                currentBoard.SelectedItems,
                "currentBoard.SelectedItems");

            if (IsStepSelectionValid(currentBoard))
            {
                // Clear current items
                DropDownItems.Clear();

                Invariant.Check(currentBoard.SelectedItems.Count == 1,
                    "Only one task step should be selected.");

                TaskStoryStep selectedStep =
                    currentBoard.SelectedItems[0]
                    as TaskStoryStep;

                Invariant.ObjectNotNull(selectedStep, "selectedStep");

                ConstraintStep constraintStep = selectedStep.TaskStep as ConstraintStep;
                Invariant.ObjectNotNull(constraintStep, "constraintStep");

                foreach (KeyValuePair<IConstraint, IConstraintActionData> kvp in constraintStep.ConstraintData)
                {
                    Image constraintTypeImage = MapConstraintTypeToIconIndex(kvp.Key);

                    ToolStripMenuItem constraintTypeItem =
                        new ToolStripMenuItem(
                            kvp.Key.Name, constraintTypeImage);

                    // Store the constraint object for later reference
                    constraintTypeItem.Tag = kvp.Key;

                    if (menuType == ConstraintToleranceMenuType.ShowHide)
                    {
                        constraintTypeItem.Enabled = !kvp.Value.IsDefaultTolerance;
                        CreateShowHideMenuItem(constraintTypeItem, kvp.Key);
                    }
                    else
                    {
                        constraintTypeItem.Click += OnConstraintItemClick;
                    }

                    DropDownItems.Add(constraintTypeItem);
                }
            }
        }

        private void
            CreateShowHideMenuItem(
            ToolStripDropDownItem parent,
            IConstraint parentConstraint)
        {
            Precondition.ArgumentNotNull(parent, "parent");
            Precondition.ArgumentNotNull(parentConstraint, "parentConstraint");

            // Start tolerance
            ToolStripMenuItem startToleranceItem = new ToolStripMenuItem(ShowStartPositionText);

            // Store the constraint object for later reference
            startToleranceItem.Tag = parentConstraint;

            startToleranceItem.Click += OnConstraintStartToleranceItemClicked;

            parent.DropDownItems.Add(startToleranceItem);

            // End tolerance
            ToolStripMenuItem endToleranceItem = new ToolStripMenuItem(ShowEndPositionText);

            // Store the constraint object for later reference
            endToleranceItem.Tag = parentConstraint;

            endToleranceItem.Click += OnConstraintEndToleranceItemClicked;

            parent.DropDownItems.Add(endToleranceItem);

            // Hide tolerance
            ToolStripMenuItem hideToleranceItem = new ToolStripMenuItem(HideToleranceText);

            // Store the constraint object for later reference
            hideToleranceItem.Tag = parentConstraint;

            hideToleranceItem.Click += OnHideConstraintToleranceItemClicked;

            parent.DropDownItems.Add(hideToleranceItem);
        }

        private void OnConstraintItemClick(object sender, EventArgs e)
        {
            if (ConstraintToleranceItemClick != null)
            {
                ToolStripMenuItem sourceItem = sender as ToolStripMenuItem;
                Invariant.ObjectNotNull(sourceItem, "sourceItem");

                IConstraint targetConstraint = sourceItem.Tag as IConstraint;
                Invariant.ObjectNotNull(targetConstraint, "targetConstraint");

                ConstraintToleranceItemClick(
                    this,
                    new ConstraintToleranceItemClickEventArgs(targetConstraint));
            }
        }

        private void
            OnConstraintStartToleranceItemClicked(
            object sender,
            EventArgs unused)
        {
            if (ConstraintStartToleranceItemClick != null)
            {
                ToolStripMenuItem sourceItem = sender as ToolStripMenuItem;
                Invariant.ObjectNotNull(sourceItem, "sourceItem");

                IConstraint targetConstraint = sourceItem.Tag as IConstraint;
                Invariant.ObjectNotNull(targetConstraint, "targetConstraint");

                ConstraintStartToleranceItemClick(
                    this,
                    new ConstraintToleranceItemClickEventArgs(targetConstraint));
            }
        }

        private void
            OnConstraintEndToleranceItemClicked(
            object sender,
            EventArgs unused)
        {
            if (ConstraintEndToleranceItemClick != null)
            {
                ToolStripMenuItem sourceItem = sender as ToolStripMenuItem;
                Invariant.ObjectNotNull(sourceItem, "sourceItem");

                IConstraint targetConstraint = sourceItem.Tag as IConstraint;
                Invariant.ObjectNotNull(targetConstraint, "targetConstraint");

                ConstraintEndToleranceItemClick(
                    this,
                    new ConstraintToleranceItemClickEventArgs(targetConstraint));
            }
        }

        private void
            OnHideConstraintToleranceItemClicked(
            object sender,
            EventArgs unused)
        {
            if (HideConstraintToleranceItemClick != null)
            {
                ToolStripMenuItem sourceItem = sender as ToolStripMenuItem;
                Invariant.ObjectNotNull(sourceItem, "sourceItem");

                IConstraint targetConstraint = sourceItem.Tag as IConstraint;
                Invariant.ObjectNotNull(targetConstraint, "targetConstraint");

                HideConstraintToleranceItemClick(
                    this,
                    new ConstraintToleranceItemClickEventArgs(targetConstraint));
            }
        }

        private Image
            MapConstraintTypeToIconIndex(IConstraint constraint)
        {
            Precondition.ArgumentNotNull(constraint, "constraint");

            switch (constraint.Type)
            {
                case ConstraintType.AnimatedConstraint:
                    return Properties.Resources.Animated_Constraint;

                case ConstraintType.BoltConstraint:
                    return Properties.Resources.Bolt_Constraint;

                case ConstraintType.CustomConstraint:
                    return Properties.Resources.Custom_Constraint;

                case ConstraintType.HingeConstraint:
                    return Properties.Resources.Hinge_Constraint;

                case ConstraintType.MovementConstraint:
                    return Properties.Resources.Linear_Movement_Constraint;
            }

            Invariant.Check(false, "Invalid constraint type");
            return null;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Clean up and resources being used
        /// </summary>
        /// <param name="disposing">
        /// true if managed resources should be disposed; otherwise, false.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Private Methods

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Text = "Constraint Tolerance";
        }

        #endregion

        #endregion
    }
}
