/*
 * Declares a parameterless callback with no return value, used when the splash screen closes.
 */
using System.Windows.Forms;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components
{
    public delegate void SplashScreenClosed();
}
