/*
 * User control showing a resource-loaded description and picture; callers complete the description
 * by passing a string to SetFailureString.
 */
using System.Windows.Forms;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components
{
    internal partial class CreateFixedCallout : UserControl
    {
        public CreateFixedCallout()
        {
            InitializeComponent();
        }

        public void SetFailureString(string ordinalString)
        {
            Precondition.ArgumentNotNull(ordinalString, "ordinalString");
            // The label's resource text serves as the format template, so after the first call
            // later calls reformat already-filled text.
            m_Description.Text = string.Format(m_Description.Text, ordinalString);
        }
    }
}
