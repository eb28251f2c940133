using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RallaLia.Extensibility.Producer.UndoActions;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.JulietApplication.UserInterface.Utility;
using RallaLia.PKM.JulietApplication.UserInterface.Windows;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components
{
    /// <summary>
    /// The ToolBar button needs a list-drop-down. This class inherits from the ToolStripDropDownMenu which belongs to namespace System.Windows.Forms. 
    /// </summary>
    /// <remarks>
    /// This class has to have a list-drop-down with undo/redo action descriptions which undo/redo manager stores internally.
    /// ToolStripDropDownMenu in System.Windows.Forms namespace enables to arrange the descriptions in listed order.
    /// Items in the list-dirop-down will be undone/redone when the specific description is chosen.
    /// 
    /// This class handles to hook up the toolBar undo/redo button with undo/redo manager.
    /// Besides, creation of the list-drop-down and its actions respond to the choice.
    /// </remarks>
    internal class UndoRedoListTool : ToolStripDropDownMenu
    {
        /// <summary>
        /// Initializes a new instance of <see cref="UndoRedoListTool"/> class.
        /// </summary>
        /// <param name="mainWindow">The main window.</param>
        /// <param name="owner">The owner.</param>
        /// <param name="eventHubKey">The event hub key.</param>
        /// <param name="isUndo">if set to <c>true</c> [is undo].</param>
        public UndoRedoListTool(MainFormBase mainWindow, ToolStripDropDownItem owner, object eventHubKey, bool isUndo) {
            Precondition.ArgumentNotNull(mainWindow, "mainWindow");
            Precondition.ArgumentNotNull(owner, "owner");
            Precondition.ArgumentNotNull(eventHubKey, "eventHubKey");

            m_EventRegistrationManager = new EventRegistrationManager(eventHubKey);
            m_EventFiringManager = new EventFiringManager(this, eventHubKey);
            m_EventHubKey = eventHubKey;
            m_MainWindow = mainWindow;
            m_IsUndo = isUndo;

            owner.DropDown = this;
            m_Owner = owner;
            ShowImageMargin = true;

            // A toggle-all-controls event rebuilds the list, using the event's enabled flag for
            // the button.
            m_EventRegistrationManager.ToggleAllControls += OnToggleAllControls;
        }

        #region Instance Access Properties

        /// <summary>
        /// Gets a value indicating whether the internal undo/redo stack is empty.
        /// </summary>
        public bool IsEmpty
        {
            get {
                // Reads the stack itself, not Items, so the result holds even when the list is
                // capped at NumberOfItemsToShow or has not been rebuilt yet.
                if (m_MainWindow.SessionManager.UndoRedoStack == null) {
                    return true;
                }
                int stackCount = m_IsUndo ?
                    m_MainWindow.SessionManager.UndoRedoStack.GetUndoStack().Count :
                    m_MainWindow.SessionManager.UndoRedoStack.GetRedoStack().Count;
                return (stackCount == 0);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is enabled.
        /// </summary>
        /// <returns>
        /// true if this instance is enabled; otherwise, false.
        /// </returns>
        public bool IsEnabled
        {
            get {
                Invariant.ObjectNotNull(m_Owner, "m_Owner");
                // Needs the main window showing, the toolbar button enabled and at least one
                // listed entry.
                return (m_MainWindow.IsShowing
                    && m_Owner.Enabled
                    && (Items.Count > 0));
            }
        }

        #endregion Instance Access Properties

        #region Instance Methods

        /// <summary>
        /// Undo or redo by step.
        /// It is used by the undo/redo list tool items.
        /// </summary>
        public void UndoOrRedo(int step) {
            m_EventFiringManager.ChangeMouseCursor(System.Windows.Forms.Cursors.WaitCursor);
            // The display stays locked while the stack changes and the list is rebuilt. The
            // interface is refreshed before unlocking, so no partial state is drawn.
            m_EventFiringManager.LockDisplay();

            if (m_IsUndo) {
                m_MainWindow.SessionManager.UndoRedoStack.Undo(step);
            } else {
                m_MainWindow.SessionManager.UndoRedoStack.Redo(step);
            }

            // The list is rebuilt right after the stack changes, so the entries already applied
            // disappear from it.
            UpdateListGui(true);

            m_EventFiringManager.RefreshUserInterface();
            m_EventFiringManager.UnlockDisplay();
            m_EventFiringManager.ChangeMouseCursor(System.Windows.Forms.Cursors.Default);
        }

        /// <summary>
        /// Rebuilds the drop-down list from the undo or redo stack.
        /// Each item carries the number of actions to undo or redo when it is clicked.
        /// </summary>
        public void UpdateListGui(bool enabled) {
            // With no stack, the button is disabled and the current items are left as they are.
            if (m_MainWindow.SessionManager.UndoRedoStack == null) {
                m_Owner.Enabled = false;
                return;
            }
            // Clearing the items drops the old items together with their Click handlers before the
            // rebuild.
            Items.Clear();
            IList<IAtomicAction> stack = null;
            if (m_IsUndo) {
                stack = m_MainWindow.SessionManager.UndoRedoStack.GetUndoStack();
            } else {
                stack = m_MainWindow.SessionManager.UndoRedoStack.GetRedoStack();
            }

            // At most 20 entries are listed, so deeper actions cannot be reached from the list in
            // one choice. An empty stack leaves the list empty.
            for (var iter = 0; iter < stack.Count && iter < NumberOfItemsToShow; ++iter) {
                var action = stack[iter];
                var item = new ToolStripMenuItem(action.Description);
                // Index 0 carries 1 and index 4 carries 5, so choosing an entry applies it
                // together with every entry listed above it.
                item.Tag = iter + 1;                           // Set the step to undo/redo when it is clicked.
                item.Click += OnUndoRedoListToolClick;         // Register the event handler.
                Items.Add(item);
            }
            // The button is enabled only when the caller allows it and at least one entry exists.
            m_Owner.Enabled = enabled && (Items.Count > 0);
        }

        /// <summary>
        /// Clean up any resources being used by this instance.
        /// </summary>
        protected override void Dispose(bool disposing) {
            // Setting the manager to null makes a second Dispose skip the event cleanup.
            if (disposing && m_EventRegistrationManager != null) {
                m_EventRegistrationManager.ClearAllEvents();
                m_EventRegistrationManager = null;
                m_Owner = null;
            }
            base.Dispose(disposing);
        }

        #endregion Instance Methods

        #region Event Response Methods

        private void OnListRetrieved(object sender, RallaLia.PKM.Framework.Events.UndoRedoStackRetrieved.Arguments arguments) {
            UpdateListGui(true);
        }

        /// <summary>
        /// When each object is clicked, it undoes or redoes as many steps as specified step.
        /// </summary>
        private void OnUndoRedoListToolClick(object sender, EventArgs unused) {
            Precondition.Check(sender is ToolStripItem, "The event should only be raised by a ToolStripButton");
            ToolStripItem button = (ToolStripItem)sender;
            Precondition.Check(button.Tag is Int32, "The tag of the ToolStripButton must represent the number steps to undo/redo.");

            // Tag was checked above as Int32 and holds the step count set in UpdateListGui.
            int step = (int)button.Tag;
            UndoOrRedo(step);
        }

        private void OnToggleAllControls(object sender, RallaLia.PKM.Framework.Events.ToggleAllControls.Arguments arguments) {
            UpdateListGui(arguments.ValueObject.AllControlsEnabled);
        }

        #endregion Event Response Methods

        private void InitializeComponent() {
            this.SuspendLayout();
            // 
            // UndoRedoListTool
            // 
            this.ResumeLayout(false);
        }

        #region Member Variables

        private ToolStripItem m_Owner;
        private Object m_EventHubKey;
        private bool m_IsUndo;
        private readonly MainFormBase m_MainWindow;
        private EventFiringManager m_EventFiringManager;
        private EventRegistrationManager m_EventRegistrationManager;
        private static readonly int NumberOfItemsToShow = 20;

        #endregion Member Variables
    }
}
