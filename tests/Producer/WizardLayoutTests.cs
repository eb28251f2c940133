/*
 * Creates the constraint wizards' base page by full type name from the Producer assembly. It then
 * checks the laid-out positions of its controls: Back and Next/Finish do not overlap, Next/Finish
 * lies below the title panel and inside the client area.
 */
using System;
using System.Windows.Forms;
using Xunit;
using ProducerContext = RallaLia.PKM.JulietApplication.UserInterface.Windows.Producer;

namespace RallaLia.Tests.Producer
{
    // The constraint wizards' pages are laid out by their resources (ApplyResources in InitializeComponent).
    public class WizardLayoutTests
    {
        [Fact]
        public void AWizardPageShowsItsButtonsApartBelowItsTitleAndInsideThePage()
        {
            Type type = typeof(ProducerContext).Assembly.GetType(
                "RallaLia.PKM.JulietApplication.UserInterface.Components.Constraints.Wizards.Pages.WizardPageBase", true);
            // Passing true lets CreateInstance use a non-public parameterless constructor, and the
            // using block disposes the page.
            using (var page = (UserControl)Activator.CreateInstance(type, true))
            {
                Control back = page.Controls["BackButton"], next = page.Controls["NextFinishButton"];
                Assert.False(back.Bounds.IntersectsWith(next.Bounds));
                Assert.True(next.Top > page.Controls["TitlePanel"].Bottom);
                Assert.True(page.ClientRectangle.Contains(next.Bounds));
            }
        }
    }
}
