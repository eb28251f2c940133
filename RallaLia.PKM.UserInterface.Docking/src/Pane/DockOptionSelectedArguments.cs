/*
 * Holds the result of a dock choice: the control the choice is anchored to, and a DockStyle
 * direction that is never None. The anchor may be null; DockOptionOverlay passes null for its
 * outer edge targets.
 */
using System.Windows.Forms;

using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.UserInterface.Docking.Pane
{
    /// <summary>
    /// Arguments for DockGuideControl.DockOptionSelected event.
    /// </summary>
    internal class DockOptionSelectedArguments
    {
        private Control m_AnchorControl;
        private DockStyle m_DockDirection;

        public Control AnchorControl
        {
            get { return m_AnchorControl; }
        }

        public DockStyle DockDirection
        {
            get { return m_DockDirection; }
        }

        public DockOptionSelectedArguments (Control anchorControl, DockStyle dockDirection)
        {
            // The check runs before the fields are set, so an instance with DockStyle.None is
            // never built.
            Precondition.Argument (dockDirection != DockStyle.None, "Selected dock direction cannot be none.");
            m_AnchorControl = anchorControl;
            m_DockDirection = dockDirection;
        }
    }
}
