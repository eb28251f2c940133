/*
 * Context menu for a flow that exposes each item's click as an event of the flow context menu
 * view. CreateMenuItem builds every item, and its click handler reads the matching event field
 * only at click time and raises it through FlowUtilities.Event.Raise. ShowFlowEnabled and
 * HideFlowEnabled let the controller enable or disable the Show and Hide items. The menu's own
 * Closed event is forwarded to the view interface's Closed event.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using RallaLia.Extensibility.Producer;
using RallaLia.PKM.Flows.Producer;
using FlowUtilities = RallaLia.PKM.Flows.Core.Utilities;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components.Flows
{
    /// <summary>
    /// The context menu of a flow in the flow explorer. The items that change flows are paid
    /// features and are handed to the feature-flag manager, which disables them in the free
    /// edition.
    /// </summary>
    internal sealed class FlowContextMenu : ContextMenuStrip, IFlowContextMenuView
    {
        /// <summary>
        /// Kept in fields because only these two items are enabled from outside after construction.
        /// </summary>
        private readonly ToolStripMenuItem m_ShowFlowMenuItem;
        private readonly ToolStripMenuItem m_HideFlowMenuItem;

        public FlowContextMenu(IFeatureFlaggedControlManager featureFlaggedControlManager)
        {
            // Each lambda reads the event field when the item is clicked. Passing the field's
            // value here would pass null, since nothing has subscribed yet.
            ToolStripMenuItem editPath = CreateMenuItem(@"Edit Path", @"&Edit Path", () => EditPathClicked);
            ToolStripMenuItem rename = CreateMenuItem(@"Rename", @"Re&name", () => RenameClicked);
            ToolStripMenuItem duplicate = CreateMenuItem(@"Duplicate", @"D&uplicate", () => DuplicateClicked);
            ToolStripMenuItem reverse = CreateMenuItem(@"Reverse", @"Re&verse Direction", () => ReverseClicked);
            ToolStripMenuItem delete = CreateMenuItem(@"Delete", @"&Delete", () => DeleteClicked);
            m_ShowFlowMenuItem = CreateMenuItem(@"Show", @"&Show", () => ShowFlowClicked);
            m_HideFlowMenuItem = CreateMenuItem(@"Hide", @"&Hide", () => HideFlowClicked);

            // The editing items come first, then Show and Hide, then Delete, with separators
            // between the groups.
            Items.AddRange(new ToolStripItem[]
                {
                    editPath,
                    rename,
                    duplicate,
                    reverse,
                    new ToolStripSeparator(),
                    m_ShowFlowMenuItem,
                    m_HideFlowMenuItem,
                    new ToolStripSeparator(),
                    delete
                });

            // With no manager, none of the items is handed over.
            if (featureFlaggedControlManager != null)
            {
                foreach (ToolStripMenuItem paid in new[] { editPath, duplicate, reverse })
                {
                    // Edit Path, Duplicate and Reverse are handed over; Rename, Show, Hide and
                    // Delete are not.
                    featureFlaggedControlManager.Add(paid, null);
                }
            }

            // base.Closed is the ContextMenuStrip event, and this handler passes each close on to
            // the subscribers in m_Closed.
            base.Closed += (sender, e) => FlowUtilities.Event.Raise(this, m_Closed);
        }

        public bool ShowFlowEnabled
        {
            set { m_ShowFlowMenuItem.Enabled = value; }
        }

        public bool HideFlowEnabled
        {
            set { m_HideFlowMenuItem.Enabled = value; }
        }

        public event EventHandler DeleteClicked;

        public event EventHandler DuplicateClicked;

        public event EventHandler RenameClicked;

        public event EventHandler ReverseClicked;

        public event EventHandler ShowFlowClicked;

        public event EventHandler HideFlowClicked;

        public event EventHandler EditPathClicked;

        /// <summary>
        /// Holds the subscribers of the view interface's Closed event.
        /// </summary>
        private EventHandler m_Closed;

        /// <summary>
        /// Implemented explicitly because ContextMenuStrip already has a Closed event of a
        /// different delegate type.
        /// </summary>
        event EventHandler IContextMenuView.Closed
        {
            add { m_Closed += value; }
            remove { m_Closed -= value; }
        }

        private ToolStripMenuItem CreateMenuItem(string name, string text, GetEventHandler eventToRaiseOnClick)
        {
            // All items share the same size. Name is the plain label, and Text adds the &
            // mnemonic.
            var menuItem = new ToolStripMenuItem { Name = name, Size = new Size(200, 22), Text = text };
            menuItem.Click += (sender, e) => FlowUtilities.Event.Raise(this, eventToRaiseOnClick());
            return menuItem;
        }

        /// <summary>Returns the event field at click time, so later subscribers are called.</summary>
        private delegate EventHandler GetEventHandler();
    }
}
