using System;
using System.Windows.Forms;

namespace RallaLia.Extensibility.Producer.UserInterfaces
{

    /// <summary>
    /// Represents a sequence of menu items which possible go together.
    /// This is largely deprecated in favor of a single interface for 
    /// subscribing to update a tool item's enabled or checked status.
    /// </summary>
    public interface IMenuBar
    {
        /// <summary>
        /// Adds an item whose ParentMenuName matches this menu bar.
        /// </summary>
        void InsertMenu(IMenuItem menuItem);

        /// <summary>
        /// Opened and Closed bracket the time the menu is shown, which is when item status is worth
        /// refreshing.
        /// </summary>
        event EventHandler Opened;

        event ToolStripDropDownClosedEventHandler Closed;

        /// <summary>
        /// Asks every inserted item to refresh its enabled or checked status.
        /// </summary>
        void RefreshStatus();

    }


}
