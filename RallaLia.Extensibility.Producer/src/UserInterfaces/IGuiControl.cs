using System.Windows.Forms;

namespace RallaLia.Extensibility.Producer.UserInterfaces
{
    /// <summary>
    /// Represents a control which can be docked in the Window.
    /// When set visible or not visible, the window should 
    /// call the SetVisible method.
    /// </summary>
    public interface IGuiControl
    {
        /// <summary>
        /// The Windows.forms control which displays the 
        /// information.
        /// </summary>
        Control Control { get; }

        /// <summary>
        /// Where the control would like to be docked.
        /// </summary>
        DockAreaLocation DockingLocation { get; }

        /// <summary>
        /// This is the name of the ParentWindow.
        /// </summary>
        string ParentControl { get;}
     }

    /// <summary>
    /// Refers to a section of a splittable dock container.
    /// </summary>
    public enum DockAreaLocation
    {
        /// <summary>
        /// The docking side is read from DockingLocation, and ParentControl names the window the
        /// control goes into. Fill takes up the space left over once the edge panes are placed.
        /// </summary>
        Left,
        Right,
        Top,
        Bottom,
        Fill,
        Center = Fill
    }
}
