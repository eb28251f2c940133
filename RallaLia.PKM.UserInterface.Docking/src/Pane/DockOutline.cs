/*
 * Shows a borderless, semi-transparent tool window that DockOptionOverlay moves, resizes and shows
 * or hides as the preview of the drop area.
 */
using System.Drawing;
using System.Windows.Forms;
using RallaLia.PKM.UserInterface.Docking.Framework;

namespace RallaLia.PKM.UserInterface.Docking.Pane
{
    /// <summary>
    /// Represents the shaded region between panels.
    /// </summary>
    internal partial class DockOutline : Form
    {
        public DockOutline ()
        {
            InitializeComponent ();

            // Runs after InitializeComponent so that it replaces the designer's background color.
            this.BackColor = FormBackColor;
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams createParams = base.CreateParams;
                createParams.ExStyle |= NativeWin32.WS_EX_TOOLWINDOW;
                return createParams;
            }
        }


        /// <summary>
        /// A fixed light gray shared by every instance.
        /// </summary>
        static readonly Color FormBackColor = Color.FromArgb (225, 226, 230);
    }
}
