using System;
using System.Drawing;
using System.Windows.Forms;
using RallaLia.PKM.Framework.Help;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components
{
    /// <summary>
    /// The link at the right of the menu bar that the free edition shows; it opens the help
    /// topic on the paid edition's features.
    /// </summary>
    internal class ProUpsellLinkMenuControl : ToolStripLabel
    {
        private const string HelpAnchor = "UpgradeToPro";

        public ProUpsellLinkMenuControl()
        {
            IsLink = true;
            Text = "Get the full version...";
            LinkBehavior = LinkBehavior.HoverUnderline;
            TextAlign = ContentAlignment.MiddleRight;
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            HelpManager.Instance.ProcessHelpRequest(HelpAnchor);
        }
    }
}
