using System.Windows.Forms;

namespace RallaLia.Extensibility.Producer.UserInterfaces
{
    /// <summary>
    /// Represents a toolbar item, that reflects the status of the 
    /// target object.
    /// </summary>
    public interface IToolItem
    {
        /// <summary>
        /// The name of the tool bar the item belongs with.
        /// Possible values are Save type toolbar.
        /// Ideally, different plugins will be able to share the same toolbar.
        /// </summary>
        string ToolStripName { get; }

        /// <summary>
        /// Call to refresh enabled or checked status of its corresponding object
        /// </summary>
        void RefreshStatus();

        /// <summary>
        /// The enableable UI item
        /// </summary>
        ToolStripItem Button { get; }

        /// <summary>
        /// Key shortcut
        /// </summary>
        Keys Shortcut { get; }
    }
}
