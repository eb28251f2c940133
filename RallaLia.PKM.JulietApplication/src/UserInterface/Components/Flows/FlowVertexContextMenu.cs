using System;
using System.Drawing;
using System.Windows.Forms;
using RallaLia.PKM.Flows.Core;
using RallaLia.PKM.Flows.Producer;
using FlowUtilities = RallaLia.PKM.Flows.Core.Utilities;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components.Flows
{
    /// <summary>
    /// Defines a view for interacting with a flow via a context menu.
    /// </summary>
    internal sealed class FlowVertexContextMenu : ContextMenuStrip, IFlowVertexContextMenuView
    {
        private readonly ToolStripMenuItem m_InsertBeforeMenuItem;
        private readonly ToolStripMenuItem m_InsertAfterMenuItem;
        private readonly ToolStripMenuItem m_SelectAllMenuItem;

        /// <summary>
        /// Initializes a new instance of the <see cref="FlowVertexContextMenu"/> class.
        /// </summary>
        public FlowVertexContextMenu()
        {
            // The lambdas read the event field when a click happens, so subscribers added after
            // construction are still called.
            m_InsertBeforeMenuItem = CreateMenuItem(@"Insert Before",
                                                    @"&Insert Before",
                                                    () => InsertVertexBeforeClicked);
            m_InsertAfterMenuItem = CreateMenuItem(@"Insert After",
                                                    @"I&nsert After",
                                                    () => InsertVertexAfterClicked);
            m_SelectAllMenuItem = CreateMenuItem(@"Select All",
                                                 @"Select &All Points",
                                                 () => SelectAllVerticesClicked);

            // The order here sets the menu layout: the two insert items, a separator, select all,
            // a separator, then delete.
            Items.AddRange(new ToolStripItem[]
                {
                    m_InsertBeforeMenuItem,
                    m_InsertAfterMenuItem,
                    new ToolStripSeparator(),
                    m_SelectAllMenuItem,
                    new ToolStripSeparator(),
                    CreateMenuItem(@"Delete",
                                   @"&Delete",
                                   () => DeleteVertexClicked)
                });
        }

        /// <summary>
        /// Sets whether the "insert before" menu item should be enabled.
        /// </summary>
        public bool InsertVertexBeforeEnabled
        {
            // Only sets the item's state; the presenter decides when inserting is allowed.
            set { m_InsertBeforeMenuItem.Enabled = value; }
        }

        /// <summary>
        /// Sets whether the "insert after" menu item should be enabled.
        /// </summary>
        public bool InsertVertexAfterEnabled
        {
            set { m_InsertAfterMenuItem.Enabled = value; }
        }

        /// <summary>
        /// Sets whether the "select all" menu item should be enabled.
        /// </summary>
        public bool SelectAllVerticesEnabled
        {
            set { m_SelectAllMenuItem.Enabled = value; }
        }

        /// <summary>
        /// Fires whenever the user clicks on the delete vertex menu item.
        /// </summary>
        public event EventHandler DeleteVertexClicked;

        /// <summary>
        /// Fires whenever the user clicks on the insert vertex before menu item.
        /// </summary>
        public event EventHandler InsertVertexBeforeClicked;

        /// <summary>
        /// Fires whenever the user clicks on the insert vertex after menu item.
        /// </summary>
        public event EventHandler InsertVertexAfterClicked;

        /// <summary>
        /// Fires whenever the user clicks on the select all vertices menu item.
        /// </summary>
        public event EventHandler SelectAllVerticesClicked;

        /// <summary>
        /// name is the item's Name and text is what the user sees, where the character after &amp;
        /// is the keyboard mnemonic.
        /// </summary>
        private ToolStripMenuItem CreateMenuItem(string name, string text, GetEventHandler eventToRaiseOnClick)
        {
            // Handlers are attached after the menu items are created, so the
            // event delegate is looked up only when the item is clicked.
            var menuItem = new ToolStripMenuItem { Name = name,
                                                   Size = new Size(224, 22),
                                                   Text = text };

           // eventToRaiseOnClick is called at click time, so an event with no subscribers is
           // passed to Raise as null at that moment.
           menuItem.Click += (sender, e) => FlowUtilities.Event.Raise(this, eventToRaiseOnClick());

           return menuItem;
        }

        /// <summary>
        /// A delegate that returns the event field when called, since a C# event can only be read
        /// as a value inside its own class.
        /// </summary>
        private delegate EventHandler GetEventHandler();
    }
}
