using System;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.UserInterface.Docking.Pane
{
    /// <summary>
    /// Values are single bits so several guide options combine; All is 31.
    /// </summary>
    [Flags]
    // Where to show the dock image - flags because it can show many selection options at once.
    internal enum DockGuideOption
    {
        None   = 0,
        Left   = 1,
        Right  = 2,
        Top    = 4,
        Bottom = 8,
        Fill   = 16,
        All    = Left | Right | Top | Bottom | Fill
    }

    // Called when the user selects an option - also used to inform other panes how an update has been decided.
    internal delegate void DockOptionSelectedHandler(object sender, DockOptionSelectedArguments arguments);
}
