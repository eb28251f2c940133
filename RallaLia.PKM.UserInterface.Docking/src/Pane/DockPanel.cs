/*
 * Declares the callback signature used to report that a panel's docking has changed.
 */
using RallaLia.PKM.Diagnostics;
using System.Windows.Forms;


namespace RallaLia.PKM.UserInterface.Docking.Pane
{
    internal delegate void PanelDockChangedHandler(object sender, PanelDockChangedArguments args);
}
