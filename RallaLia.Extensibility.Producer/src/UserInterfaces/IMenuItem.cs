using System.Windows.Forms;

namespace RallaLia.Extensibility.Producer.UserInterfaces
{
    /// <summary>
    /// Defines a menu item, that has its own status implementation.
    /// The ParentMenuName must match the one of the IMenuBar object.
    /// </summary>
    public interface IMenuItem
    {
        /// <summary>
        /// Updates the Button's enabled or checked state from the object it stands for. It is
        /// called from the owning menu bar's RefreshStatus, so it runs each time the menu is
        /// refreshed and should stay cheap.
        /// </summary>
        void RefreshStatus();

        /// <summary>
        /// The name of the menu that the item belongs in.
        /// Possible values are Save type menu.
        /// Ideally, different plugins will be able to share the same menu.
        /// </summary>
        string ParentMenuName { get; }

        /// <summary>
        /// The enableable UI item
        /// </summary>
        ToolStripItem Button { get;}
    }
}
