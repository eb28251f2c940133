/*
 * Hosts pluggable menu entries on one MenuStrip or ContextMenuStrip. InsertMenu validates an
 * IMenuItem, places its Button either at the top level or inside a named parent's drop-down, and
 * records the item. RefreshStatus later asks every recorded item to update itself. Opened and
 * Closed handlers are kept in fields and forwarded to the strip only when it is a
 * ContextMenuStrip. The MenuStrip setter moves those handlers from the old strip to the new one,
 * and MenuStrip must be set before InsertMenu is called.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace RallaLia.Extensibility.Producer.UserInterfaces
{
    /// <summary>
    /// 实现的菜单与工具栏.
    /// </summary>
    public class ExtensibleMenuBarImp : Component, IMenuBar
    {
        private IContainer components;

        #region constructors

        public ExtensibleMenuBarImp()
        {
            InitializeComponent();
            m_ToolItems = new List<IMenuItem>();
        }

        /// <summary>
        /// Chains to the parameterless constructor first so the item list exists, then assigns
        /// through the MenuStrip setter, which rejects anything but a MenuStrip or
        /// ContextMenuStrip.
        /// </summary>
        public ExtensibleMenuBarImp(ToolStrip menuStrip) :
            this()
        {
            MenuStrip = menuStrip;
        }

        /// <summary>
        /// Adding this component to the container means the container's disposal also disposes it;
        /// this overload does not chain to the parameterless constructor.
        /// </summary>
        public ExtensibleMenuBarImp(IContainer container)
        {
            //
            // Required for Windows.Forms Class Composition Designer support
            //
            container.Add(this);
            InitializeComponent();
            m_ToolItems = new List<IMenuItem>();
        }
        #endregion
        #region event

        /// <summary>
        /// Handlers are kept here even while the current strip is a plain MenuStrip, so the setter
        /// can attach them once a ContextMenuStrip is assigned.
        /// </summary>
        private EventHandler m_Opened;
        private ToolStripDropDownClosedEventHandler m_Closed;
        
        [EditorBrowsable(EditorBrowsableState.Never)]
        public event EventHandler Opened
        {
            add { m_Opened += value; if (m_MenuStrip is ContextMenuStrip) ((ContextMenuStrip)m_MenuStrip).Opened += value; }
            remove { m_Opened -= value; if (m_MenuStrip is ContextMenuStrip) ((ContextMenuStrip)m_MenuStrip).Opened -= value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public event ToolStripDropDownClosedEventHandler Closed
        {
            add { m_Closed += value; if (m_MenuStrip is ContextMenuStrip) ((ContextMenuStrip)m_MenuStrip).Closed += value; }
            remove { m_Closed -= value; if (m_MenuStrip is ContextMenuStrip) ((ContextMenuStrip)m_MenuStrip).Closed -= value; }
        }

        #endregion
       

        #region properties

        public ToolStrip MenuStrip
        {
            get { return m_MenuStrip; }
            set
            {
                // Null is rejected here, so once assigned the strip is never null again; after the
                // parameterless constructor it stays null until this setter first runs.
                if ((value == null) || ((!(value is MenuStrip) &&
                    (!(value is ContextMenuStrip)))))
                    throw new ArgumentException("Only MenuStrip and ContextMenuStrip are supported.");

                //detach events
                if (m_MenuStrip != null && (m_MenuStrip is ContextMenuStrip))
                {
                    ((ContextMenuStrip)m_MenuStrip).Opened -= m_Opened;
                    ((ContextMenuStrip)m_MenuStrip).Closed -= m_Closed;
                }
                // Handlers were detached just above, before replacement, so the old
                // ContextMenuStrip no longer raises handlers registered through this component.
                m_MenuStrip = value;

                //attach events
                if (m_MenuStrip != null && (m_MenuStrip is ContextMenuStrip))
                {
                    ((ContextMenuStrip)m_MenuStrip).Opened += m_Opened;
                    ((ContextMenuStrip)m_MenuStrip).Closed += m_Closed;
                }
            }
        }
        #endregion


        public void InsertMenu(IMenuItem menuItem)
        {
            if (menuItem == null)
                throw new ArgumentNullException("menuItem cannot be null.");
            if (menuItem.Button == null)
                throw new NullReferenceException("menuItem.Button cannot be null.");

            if ((!(menuItem.Button is ToolStripMenuItem)) &&
                (!(menuItem.Button is ToolStripTextBox)) &&
                (!(menuItem.Button is ToolStripSeparator)) &&
                (!(menuItem.Button is ToolStripComboBox)))
            {
                throw new NotSupportedException("Only MenuItem, TextBox, Separator, and ComboBox are supported when adding menus");
            }

            ToolStripItemCollection collection = null;

            // With a parent name, the first match from FindItems receives the button: top-level
            // matches come before nested ones, and the cast requires that match to be a
            // ToolStripMenuItem.
            if (menuItem.ParentMenuName != null)
            {
                ToolStripItem[] found = FindItems(m_MenuStrip.Items, menuItem.ParentMenuName);
                collection = ((ToolStripMenuItem)found[0]).DropDownItems;
            }
            else
            {
                collection = m_MenuStrip.Items;
            }

            // MergeIndex is honoured only when it lies strictly between 0 and the current count.
            // With 5 items, index 2 inserts at position 2, while 0, 5 or a negative index appends
            // at the end.
            if (menuItem.Button.MergeAction == MergeAction.Insert && menuItem.Button.MergeIndex > 0 &&
                menuItem.Button.MergeIndex < collection.Count)
            {
                collection.Insert(menuItem.Button.MergeIndex, menuItem.Button);
            }
            else
            {
                collection.Add(menuItem.Button);
            }

            // The item is recorded only after its button has been placed, so a call that throws
            // earlier leaves no entry for RefreshStatus.
            m_ToolItems.Add(menuItem);
        }

        // Items.Find(name, true) as .NET does it: Mono's searches no drop-down below the top level.
        private static ToolStripItem[] FindItems(ToolStripItemCollection items, string name)
        {
            // Collects direct matches at this level first, then recurses into each drop-down item
            // in collection order, giving a depth-first result.
            List<ToolStripItem> found = new List<ToolStripItem>(items.Find(name, false));
            foreach (ToolStripItem item in items)
            {
                if (item is ToolStripDropDownItem)
                    found.AddRange(FindItems(((ToolStripDropDownItem)item).DropDownItems, name));
            }
            return found.ToArray();
        }

        /// <summary>
        /// 更新.
        /// </summary>
        public void RefreshStatus()
        {
            // Items are refreshed in insertion order, once for each successful InsertMenu call, so
            // an item inserted twice is refreshed twice.
            foreach (IMenuItem item in m_ToolItems)
            {
                item.RefreshStatus();
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Only the internal container is disposed; the assigned strip and the inserted buttons
            // are not disposed here.
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Private method

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        #endregion

        #region private fields

        private List<IMenuItem> m_ToolItems;
        private ToolStrip m_MenuStrip;

        #endregion
    }
}
