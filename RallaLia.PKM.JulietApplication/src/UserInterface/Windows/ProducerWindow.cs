using System.Drawing;
using System.Windows.Forms;

namespace RallaLia.PKM.JulietApplication.UserInterface.Windows
{
    /// <summary>
    /// The Producer's top-level window. It only hosts the configuration and model mode forms,
    /// which Producer docks into it and shows one at a time; its title follows the shown form.
    /// </summary>
    internal class ProducerWindow : Form
    {
        public ProducerWindow()
        {
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(1024, 768);
            MinimumSize = new Size(800, 600);
            StartPosition = FormStartPosition.CenterScreen;
            WindowState = FormWindowState.Maximized;
            KeyPreview = true;
            Text = Application.ProductName;
        }
    }
}
