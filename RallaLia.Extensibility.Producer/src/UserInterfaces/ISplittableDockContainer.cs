using System;

namespace RallaLia.Extensibility.Producer.UserInterfaces
{
    /// <summary>
    /// Object which will splits up its contents among container panes, which 
    /// can be shown, hidden or reset.
    /// </summary>
    public interface ISplittableDockContainer
    {
        /// <summary>
        /// Shows the control in one of the panels. This 
        /// only happens if it is hidden.
        /// </summary>
        void ShowControl(IGuiControl controlToShow);

        /// <summary>
        /// Hide the control if it is shown
        /// </summary>
        void HideControl(IGuiControl controlToHide);

        /// <summary>
        /// Returns whether the control is contained in this 
        /// dock container.
        /// </summary>
        /// <param name="control">
        /// the control to test.
        /// </param>
        /// <returns>
        /// Whether the container contains the control.
        /// </returns>
        bool ContainsControl(IGuiControl control);
    }
}
