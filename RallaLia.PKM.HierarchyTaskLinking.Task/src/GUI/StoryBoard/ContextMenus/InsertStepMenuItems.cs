using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RallaLia.PKM.HierarchyTaskLinking.Task.GUI.StoryBoard.ContextMenus
{
    /// <summary>
    /// Provides the "Insert..." menu item for the storyboard context menu and menu item.
    /// </summary>
    internal class InsertStepMenuItems : ToolStripMenuItem
    {
        /// <summary>
        /// Occurs when the Interaction Step item is clicked.
        /// </summary>
        public event EventHandler InsertInteractionStepClick;
        
        /// <summary>
        /// Occurs when the Multiple-Choice Question item is clicked.
        /// </summary>
        public event EventHandler InsertMultipleChoiceStepClick;
        
        /// <summary>
        /// Occurs when the Short-Answer Question item is clicked.
        /// </summary>
        public event EventHandler InsertShortAnswerStepClick;

        /// <summary>
        /// Initializes an instance of <see cref="InsertStepMenuItems"/>.
        /// </summary>
        public InsertStepMenuItems()
        {
            this.InitializeComponent();

            // The handlers must be attached after InitializeComponent, because the three sub-items
            // only exist once it has run.
            this.m_InteractionItem.Click   += this.OnInteractionItemClick;
            this.m_MultipleChoiceItem.Click += this.OnMultipleChoiceItemClick;
            this.m_ShortAnswerItem.Click    += this.OnShortAnswerItemClick;
        }

        /// <summary>
        /// Occurs when the interaction step item is clicked.
        /// </summary>
        void OnInteractionItemClick(Object sender, EventArgs e)
        {
            // The handlers always receive this parent menu as sender, not the clicked sub-item,
            // and null rather than EventArgs.Empty, so they must not dereference e.
            if (this.InsertInteractionStepClick != null) this.InsertInteractionStepClick(this, null);
        }

        /// <summary>
        /// Occurs when the multiple choice step item is clicked.
        /// </summary>
        void OnMultipleChoiceItemClick(Object sender, EventArgs e)
        {
            // Same as the interaction handler: sender is this parent menu and e is null.
            if (this.InsertMultipleChoiceStepClick != null) this.InsertMultipleChoiceStepClick(this, null);
        }

        /// <summary>
        /// Occurs when the short answer step item is clicked.
        /// </summary>
        void OnShortAnswerItemClick(Object sender, EventArgs e)
        {
            // Same as the interaction handler: sender is this parent menu and e is null.
            if (this.InsertShortAnswerStepClick != null) this.InsertShortAnswerStepClick(this, null);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
                this.components.Dispose();
            base.Dispose(disposing);
        }
        
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolStripMenuItem m_InteractionItem;
        private System.Windows.Forms.ToolStripMenuItem m_MultipleChoiceItem;
        private System.Windows.Forms.ToolStripMenuItem m_ShortAnswerItem;

        
        #region Generated Code

        /// <summary>
        /// Assigning a new item only swaps the field. The Click handler and the DropDownItems entry
        /// stay with the item created in InitializeComponent.
        /// </summary>
        public ToolStripMenuItem InteractionItem
        {
            get { return this.m_InteractionItem; }
            set { this.m_InteractionItem = value; }
        }

        public ToolStripMenuItem MultipleChoiceItem
        {
            get { return this.m_MultipleChoiceItem; }
            set { this.m_MultipleChoiceItem = value; }
        }

        public ToolStripMenuItem ShortAnswerItem
        {
            get { return this.m_ShortAnswerItem; }
            set { this.m_ShortAnswerItem = value; }
        }

        /// <summary>
        /// The order given to AddRange is the order shown in the submenu. The ampersands make I, M
        /// and S the access keys, so new items need distinct letters.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_InteractionItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_MultipleChoiceItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_ShortAnswerItem = new System.Windows.Forms.ToolStripMenuItem();
            // 
            // m_InteractionItem
            // 
            this.m_InteractionItem.Name = "m_InteractionItem";
            this.m_InteractionItem.Size = new System.Drawing.Size(209, 22);
            this.m_InteractionItem.Text = "&Interaction Step";
            // 
            // m_MultipleChoiceItem
            // 
            this.m_MultipleChoiceItem.Name = "m_MultipleChoiceItem";
            this.m_MultipleChoiceItem.Size = new System.Drawing.Size(209, 22);
            this.m_MultipleChoiceItem.Text = "&Multiple-Choice Question";
            // 
            // m_ShortAnswerItem
            // 
            this.m_ShortAnswerItem.Name = "m_ShortAnswerItem";
            this.m_ShortAnswerItem.Size = new System.Drawing.Size(209, 22);
            this.m_ShortAnswerItem.Text = "&Short-Answer Question";
            // 
            // InsertStepMenuItems
            // 
            this.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_InteractionItem,
            this.m_MultipleChoiceItem,
            this.m_ShortAnswerItem});
            this.Text = "Insert";
        }
        #endregion
    }
}
