using System;

namespace RallaLia.Extensibility.Producer.UserInterfaces
{
    /// <summary>
    /// Represents the generic features of a Producer main form.
    /// </summary>
    public interface IProducerWindow
    {
        /// <summary>
        /// Notification that that the docking panels have just been reset for the entire graphic framework.
        /// </summary>
        event EventHandler PanelDockingReset;

        /// <summary>
        /// Allows a plugin to enable or disable a tool control on the main window.
        /// </summary>
        /// <param name="toolName">The name of the tool to modify.</param>
        /// <param name="enabled">Whther the tool should be enabled.</param>
        void SetToolEnabled(string toolName, bool enabled);

        /// <summary>
        /// Allows a plugin to set a tool as hidden or visible.
        /// </summary>
        /// <param name="toolName">the name of the tool to hide</param>
        /// <param name="visible">whether it should be hidden</param>
        void SetToolVisible(string toolName, bool visible);

        /// <summary>
        /// Inserts a toolbar item and places it on the main form.
        /// Could return the main form if this were too dangerous.
        /// </summary>
        /// <param name="toolItem">The tool item to place on the docking panel.</param>
        void InsertToolItem(IToolItem toolItem);

        /// <summary>
        /// Control to add
        /// </summary>
        void InsertControl(IGuiControl control);

        /// <summary>
        /// The control
        /// </summary>
        IMenuBar MainMenu{get;}

        /// <summary>
        /// Return a menu bar based on its name
        /// </summary>
        /// <param name="menuBarName">Name of the menu bar</param>
        /// <returns>The menu bar.</returns>
        IMenuBar GetMenuBar(string menuBarName);

        /// <summary>
        /// The dock container.
        /// </summary>
        ISplittableDockContainer DockContainer { get; }

        /// <summary>
        /// Whether the control is active.
        /// </summary>
        /// <param name="control">
        /// The control to check.
        /// </param>
        /// <returns>Whether it is active.</returns>
        bool IsControlActive(IGuiControl control);
    }
}
