using System;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.JulietApplication.UserInterface.Windows;
using RallaLia.PKM.JulietApplication.UserInterface.Utility;
using RallaLia.PKM.JulietApplication.UserInterface.Components;

namespace RallaLia.PKM.JulietApplication.UserInterface
{
    using System.Windows.Forms;
    using RallaLia.PKM.UndoRedo;

    /// <summary>
    /// The user interface responsible for Undo and Redo operations.
    /// </summary>
    internal class UndoRedoGUI
    {
        #region Public members

        /// <summary>
        /// Initializes a new instance of the <see cref="UndoRedoGUI"/> class.
        /// </summary>
        /// <param name="mainForm">The main form the GUI is registered on.</param>
        /// <param name="eventHubKey">The event hub key.</param>
        /// <param name="undoToolStripButton">The undo tool strip drop down item.</param>
        /// <param name="redoToolStripButton">The redo tool strip drop down item.</param>
        /// <param name="undoMenuItem">The undo menu item.</param>
        /// <param name="redoMenuItem">The redo menu item.</param>
        public UndoRedoGUI(MainFormBase mainForm, object eventHubKey, ToolStripDropDownItem undoToolStripButton, ToolStripDropDownItem redoToolStripButton, ToolStripMenuItem undoMenuItem, ToolStripMenuItem redoMenuItem)
        {
            Precondition.ArgumentNotNull(mainForm, "mainForm");
            Precondition.ArgumentNotNull(eventHubKey, "eventHubKey");
            Precondition.ArgumentNotNull(undoToolStripButton, "undoToolStripButton");
            Precondition.ArgumentNotNull(redoToolStripButton, "redoToolStripButton");
            Precondition.ArgumentNotNull(undoMenuItem, "undoMenuItem");
            Precondition.ArgumentNotNull(redoMenuItem, "redoMenuItem");

            // The undo and redo lists share one event hub key and main form. The boolean argument
            // selects undo (true) or redo (false).
            m_EventFiringManager = new EventFiringManager(this, eventHubKey);
            m_UndoRedoController = mainForm.SessionManager.UndoRedoController;

            m_UndoList = new UndoRedoListTool(mainForm, undoToolStripButton, eventHubKey, true);
            m_RedoList = new UndoRedoListTool(mainForm, redoToolStripButton, eventHubKey, false);

            m_UndoMenuItem = undoMenuItem;
            m_RedoMenuItem = redoMenuItem;
        }

        /// <summary>
        /// Releases the undo and redo list tools.
        /// </summary>
        public void Dispose()
        {
            // Each list is nulled after disposal, so calling Dispose again is harmless. After
            // disposal, the update and availability methods fail their invariant checks.
            if (m_UndoList != null)
            {
                m_UndoList.Dispose();
                m_UndoList = null;
            }

            if (m_RedoList != null)
            {
                m_RedoList.Dispose();
                m_RedoList = null;

            }
        }

        /// <summary>
        /// Updates the workspace.
        /// </summary>
        public void UpdateWorkspace(Workspace newWorkspace)
        {
            // A null workspace leaves the previous wiring in place rather than clearing it.
            if (newWorkspace != null)
            {
                WireUndoRedoEvent(newWorkspace.KnowledgeObjectContext.ID);
            }
        }

        /// <summary>
        /// Updates the undo redo list GUI.
        /// </summary>
        public void UpdateUndoRedoListGui()
        {
            Invariant.ObjectNotNull(m_UndoList, "m_UndoList");
            Invariant.ObjectNotNull(m_RedoList, "m_RedoList");

            m_UndoList.UpdateListGui(true);
            m_RedoList.UpdateListGui(true);
        }

        /// <summary>
        /// Handles the undo operation.
        /// </summary>
        public void HandleUndo(Workspace currentWorkspace)
        {
            Precondition.ArgumentNotNull(currentWorkspace, "currentWorkspace");

            // Undo always steps back one entry. The workspace argument is checked but otherwise
            // unused; multi-step undo goes through the drop-down list.
            m_UndoList.UndoOrRedo(1);
        }

        /// <summary>
        /// Handles the redo operation.
        /// </summary>
        public void HandleRedo(Workspace currentWorkspace)
        {
            Precondition.ArgumentNotNull(currentWorkspace, "currentWorkspace");

            m_RedoList.UndoOrRedo(1);
        }

        /// <summary>
        /// Is the undo available?
        /// </summary>
        public bool IsUndoAvailable()
        {
            Invariant.ObjectNotNull(m_UndoList, "m_UndoList");

            return !m_UndoList.IsEmpty;
        }

        /// <summary>
        /// Is the redo available?
        /// </summary>
        public bool IsRedoAvailable()
        {
            Invariant.ObjectNotNull(m_RedoList, "m_RedoList");

            return !m_RedoList.IsEmpty;
        }
        #endregion Public members

        private void WireUndoRedoEvent(string contextID)
        {
            // Refresh first, so the items match the new context right away instead of waiting for
            // the controller's first notification. The controller is the sender only on later
            // calls.
            RefreshUndoRedoItems(contextID, EventArgs.Empty);

            // Each workspace switch registers another handler, and previous registrations are
            // never removed here. A context visited twice therefore gets two handlers.
            m_UndoRedoController.Register(contextID, new EventHandler(RefreshUndoRedoItems));
            
            m_ContextId = contextID;
        }

        private void RefreshUndoRedoItems(object sender, EventArgs unused)
        {
            Precondition.ArgumentNotNull(sender, "sender");

            m_UndoList.UpdateListGui(true);
            m_RedoList.UpdateListGui(true);

            // Menu items are enabled from the list tools' IsEnabled, not from IsEmpty, so they
            // follow whatever rule the list tools apply.
            m_UndoMenuItem.Enabled = m_UndoList.IsEnabled;
            m_RedoMenuItem.Enabled = m_RedoList.IsEnabled;
        }

        private bool IsValidGuid(string stringToTest)
        {
            bool isValid = true;
            try
            {
                // Only ArgumentNullException and FormatException count as invalid; any other
                // exception propagates.
                new Guid(stringToTest);
            }
            catch (ArgumentNullException)
            {
                isValid = false;
            }
            catch (FormatException)
            {
                isValid = false;
            }

            return isValid;
        }

        private readonly ToolStripMenuItem m_UndoMenuItem;
        private readonly ToolStripMenuItem m_RedoMenuItem;

        private UndoRedoController m_UndoRedoController;
        private EventFiringManager m_EventFiringManager;

        private string m_ContextId;
        private UndoRedoListTool m_UndoList;
        private UndoRedoListTool m_RedoList;
    }
}
