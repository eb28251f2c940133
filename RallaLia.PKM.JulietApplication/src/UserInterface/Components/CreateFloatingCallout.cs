/*
 * User control with fixed layout showing instructions for editing a newly added callout, plus a
 * picture.
 */
using System.Windows.Forms;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components
{
    public partial class CreateFloatingCallout : UserControl
    {
        public CreateFloatingCallout()
        {
            InitializeComponent();
        }
    }
}
