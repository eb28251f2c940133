using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using RallaLia.PKM.Diagnostics;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.Extensibility.Plugins.Tasks;

namespace RallaLia.PKM.HierarchyTaskLinking.PartsBin.GUI
{
    partial class TaskPartsBinsContainer
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        
        #region Control's Constants
        /// <summary>
        /// String value of the default name for a new bin.
        /// </summary>
        private static readonly string DefaultNewBinName = "Bin {0}";
        /// <summary>
        /// Font family type to be used for rendering the tab text.
        /// </summary>
        private static readonly string TabTextFontType = "Microsoft Sans Serif";
        /// <summary>
        /// Font size to use for rendering the tab text.
        /// </summary>
        private static readonly float TabTextFontSizeInPoints = 8;
        /// <summary>
        /// Font instance to use when rendering tab text.
        /// </summary>
        private static readonly Font TabTextFont = new Font(TabTextFontType, TabTextFontSizeInPoints, FontStyle.Regular, GraphicsUnit.Point, ((System.Byte)(0)));
        /// <summary>
        /// Message to indicate that the user cannot delete the last bin in the list.
        /// </summary>
        private static readonly string CannotDeleteLastBin = "Cannot delete the last bin.";
        /// <summary>
        /// Message to indicate that the user cannot delete a parts bin that has parts in it.
        /// </summary>
        private static readonly string CannotDeleteNonemptyBin = "Cannot delete a non-empty bin.";
        /// <summary>
        /// Message to indicate that the user cannot create a new bin with the a name that already exists.
        /// </summary>
        private static readonly string DuplicatedPartsBinName = "A bin with the same name already exists. Please use another name.";
        /// <summary>
        /// Message to indicate that the cannot enter a parts bin name that is empty.
        /// </summary>
        private static readonly string EmptyPartsBinName = "You must enter a bin name.";
        /// <summary>
        /// Number of default parts bins to create when clients request the default bins.
        /// </summary>
        private static readonly int DefaultNumberOfBins = 2;
        #endregion

        #region Control's Variables
        /// <summary>
        /// Dictionary of string,bins for indexing the parts bins of this tab control.
        /// </summary>
        private Dictionary<string, ITaskPartsBin> m_BinDictionary = new Dictionary<string, ITaskPartsBin>();
        /// <summary>
        /// Textbox used by the user to rename a parts bin.
        /// </summary>
        private TextBox m_RenameTextbox;
        /// <summary>
        /// Flag to indicate whether the current bins container contains the active bin of the current context.
        /// </summary>
        private bool m_Active = false;
        /// <summary>
        /// Flag to indicate whether to enable or disable label display for hidden items.
        /// </summary>
        private bool m_IgnoreHiddenLabels = false;
        /// <summary>
        /// Bearer of event data for a <see cref="TaskPartsBinsContainer" />.
        /// </summary>
        /// <remarks>
        /// This class is required because the announcement of events has been done
        /// based on the actual controls created to enable announcements. Therefore
        /// the client always receive TabControl.TabPage.
        /// TabPageAddRemoveEventArgs also has <see cref="IRenderCanvas" /> as argument
        /// which allows the client to add custom behaviour to bin canvases.
        /// </remarks>
        public class TabPageAddRemoveEventArgs : EventArgs
        {
            /// <summary>
            /// Tab page clients received in add event.
            /// </summary>
            private TabPage m_Page;
            /// <summary>
            /// Canvas that TabPage received in add event contains.
            /// </summary>
            private IRenderCanvas m_PartBinCanvas;
            /// <summary>
            /// Gets the <see cref="TabPage" /> received in add event.
            /// </summary>
            public TabPage Page
            {
                get
                {
                    return this.m_Page;
                }
            }
            /// <summary>
            /// Gets the <see cref="IRenderCanvas" /> received in add event.
            /// </summary>
            public IRenderCanvas PartBinCanvas
            {
                get
                {
                    return this.m_PartBinCanvas;
                }
            }
            /// <summary>
            /// Constructor for instances of <see cref="TabPageAddRemoveEventArgs"/>.
            /// </summary>
            /// <param name="page">Tab page received in add event.</param>
            /// <param name="partBinCanvas">Canvas received in add event.</param>
            public TabPageAddRemoveEventArgs(TabPage page, IRenderCanvas partBinCanvas)
            {
                Precondition.ArgumentNotNull(page, "page");
                Precondition.ArgumentNotNull(partBinCanvas, "partBinCanvas");
                this.m_Page = page;
                this.m_PartBinCanvas = partBinCanvas;
            }
        }

        /// <summary>
        /// Main canvas.
        /// </summary>
        private IRenderCanvas m_MainCanvas;
        /// <summary>
        /// Task that this bins container is associated with, if any.
        /// </summary>
        private ITask m_Task;
        /// <summary>
        /// <see cref="System.Drawing.Size" /> of the control.
        /// </summary>
        private Size m_OldSize = Size.Empty;
        /// <summary>
        /// Context for knowledge objects displayed in this control.
        /// </summary>
        private IKnowledgeObjectContext m_Context;
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.BinsEditingContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.AddBinContextMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.RenameBinContextMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.DeleteBinContextMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.PartBinsTabs = new System.Windows.Forms.TabControl();
            this.BinTitleBar = new TaskBinTitleBar();
            this.BinsEditingContextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // BinsEditingContextMenu
            // 
            this.BinsEditingContextMenu.Items.AddRange(new ToolStripItem[] {
            this.AddBinContextMenuItem,
            this.RenameBinContextMenuItem,
            this.DeleteBinContextMenuItem});
            this.BinsEditingContextMenu.Name = "BinsEditingContextMenu";
            this.BinsEditingContextMenu.Size = new Size(118, 70);
            // 
            // AddBinContextMenuItem
            // 
            this.AddBinContextMenuItem.Name = "AddBinContextMenuItem";
            this.AddBinContextMenuItem.Size = new Size(117, 22);
            this.AddBinContextMenuItem.Text = "&New";
            this.AddBinContextMenuItem.Click += new System.EventHandler(this.OnAddBinContextMenuItemClicked);
            // 
            // RenameBinContextMenuItem
            // 
            this.RenameBinContextMenuItem.Name = "RenameBinContextMenuItem";
            this.RenameBinContextMenuItem.Size = new Size(117, 22);
            this.RenameBinContextMenuItem.Text = "&Rename";
            this.RenameBinContextMenuItem.Click += new System.EventHandler(this.OnRenameBinContextMenuItemClicked);
            // 
            // DeleteBinContextMenuItem
            // 
            this.DeleteBinContextMenuItem.Name = "DeleteBinContextMenuItem";
            this.DeleteBinContextMenuItem.Size = new Size(117, 22);
            this.DeleteBinContextMenuItem.Text = "&Delete";
            this.DeleteBinContextMenuItem.Click += new System.EventHandler(this.OnDeleteBinContextMenuItemClicked);
            // 
            // PartBinsTabs
            // 
            this.PartBinsTabs.ContextMenuStrip = this.BinsEditingContextMenu;
            this.PartBinsTabs.Dock = DockStyle.Fill;
            this.PartBinsTabs.DrawMode = TabDrawMode.OwnerDrawFixed;
            this.PartBinsTabs.Location = new Point(0, 20);
            this.PartBinsTabs.Multiline = true;
            this.PartBinsTabs.Name = "PartBinsTabs";
            this.PartBinsTabs.SelectedIndex = 0;
            this.PartBinsTabs.Size = new Size(284, 262);
            this.PartBinsTabs.SizeMode = TabSizeMode.FillToRight;
            this.PartBinsTabs.TabIndex = 1;
            this.PartBinsTabs.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.OnPartBinsTabsDrawItem);
            this.PartBinsTabs.Enter += new EventHandler(this.OnPartBinsTabsGotFocus);
            this.PartBinsTabs.Leave += new EventHandler(this.OnPartBinsTabsLostFocus);
            this.PartBinsTabs.MouseDown += new MouseEventHandler(this.OnPartBinsTabsMouseDown);
            // 
            // BinTitleBar
            // 
            this.BinTitleBar.BackColor = Color.FromArgb(111, 164, 242);
            this.BinTitleBar.Dock = DockStyle.Top;
            this.BinTitleBar.ForeColor = Color.White;
            this.BinTitleBar.Location = new Point(0, 0);
            this.BinTitleBar.Name = "BinTitleBar";
            this.BinTitleBar.Size = new Size(284, 20);
            this.BinTitleBar.TabIndex = 2;
            this.BinTitleBar.TitleText = "Parts Bin";
            this.BinTitleBar.MouseDown += new MouseEventHandler(this.OnBinTitleBarMouseDown);
            // 
            // TaskPartsBinsContainer
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = SystemColors.Control;
            this.Controls.Add(this.PartBinsTabs);
            this.Controls.Add(this.BinTitleBar);
            this.Name = "TaskPartsBinsContainer";
            this.Size = new Size(284, 282);
            this.BinsEditingContextMenu.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
        #region Control's UI Variables
        /// <summary>
        /// Context menu strip instance.
        /// </summary>
        private ContextMenuStrip BinsEditingContextMenu;
        /// <summary>
        /// Parts bins tab control.
        /// </summary>
        private TabControl PartBinsTabs;
        /// <summary>
        /// The render canvas title bar, used to render the tabs header.
        /// </summary>
        private TaskBinTitleBar BinTitleBar;
        /// <summary>
        /// Context menu strip item to add a new bin.
        /// </summary>
        private ToolStripMenuItem AddBinContextMenuItem;
        /// <summary>
        /// Context menu strip item to rename an existing bin.
        /// </summary>
        private ToolStripMenuItem RenameBinContextMenuItem;
        /// <summary>
        /// Context menu strip item to delete an existing bin.
        /// </summary>
        private ToolStripMenuItem DeleteBinContextMenuItem;
        #endregion
    }
}
