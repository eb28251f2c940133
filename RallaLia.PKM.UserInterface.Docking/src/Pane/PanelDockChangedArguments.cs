using System.Collections.Generic;
using System.Windows.Forms;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.UserInterface.Docking.Pane
{
    /// <summary>
    /// Encapsulates the arguments of DockablePanel.ControlDocked and DockablePanel.ControlUndocked event.
    /// </summary>
    internal class PanelDockChangedArguments
    {
        List<Control> m_UndockedControls = new List<Control>();

        /// <summary>
        /// Gets undocked controls.
        /// </summary>
        public IList<Control> UndockedControls
        {
            // The list is returned itself, not a copy, so a receiver can add or remove entries.
            get { return m_UndockedControls; }
        }

        List<Control> m_HiddenControls = new List<Control>();

        /// <summary>
        /// Gets hidden controls that do not undocked.
        /// </summary>
        public IList<Control> HiddenControls
        {
            get { return m_HiddenControls; }
        }

        Control m_SelectedControl;

        /// <summary>
        /// Gets the currently selected control.
        /// </summary>
        public Control SelectedControl
        {
            get { return m_SelectedControl; }
        }

        /// <summary>
        /// Initializes an instance of <see cref="PanelDockChangedArguments"/>.
        /// </summary>
        /// <param name="undockedControls"></param>
        /// <param name="hiddenControls"></param>
        /// <param name="selectedControl"></param>
        public PanelDockChangedArguments(ICollection<Control> undockedControls, ICollection<Control> hiddenControls, Control selectedControl)
        {
            Precondition.ArgumentNotNull(undockedControls, "undockedControls");
            // At least one undocked control is required, while the hidden list may be empty.
            Precondition.Argument(undockedControls.Count > 0, "undockedControls is empty");
            Precondition.ArgumentNotNull(hiddenControls, "hiddenControls");

            // The lists are copied, so changes the caller makes to its own collections later do
            // not reach this object.
            m_UndockedControls.AddRange( undockedControls );
            m_HiddenControls.AddRange( hiddenControls );
            // The selected control is not checked for null, and it need not be in either list.
            m_SelectedControl = selectedControl;
        }
    }
}
