using System.Drawing;
using System.Windows.Forms;
using RallaLia.PKM.UserInterface.Docking.Pane;
using Xunit;

namespace RallaLia.Tests.Docking
{
    // WinForms text measuring (libgdiplus/pango) is not thread-safe: UI tests share one collection.
    [Collection("WinForms")]
    public class DockingTests
    {
        // The dock panel that hosts a docked control (tab page → tab control → panel).
        private static Control HostPanel(Control docked)
        {
            return docked.Parent.Parent.Parent;
        }

        [Fact]
        public void ContainerDocksControlsInAPanelAndRemovesThemAgain()
        {
            var container = new SplittableDockContainer { Size = new Size(800, 600) };
            var explorer = new Label { Text = "Explorer" };
            var properties = new Label { Text = "Properties" };

            container.DockControls(new Control[] { explorer }, explorer, DockStyle.Left);
            container.DockControls(new Control[] { properties }, properties, explorer, DockStyle.Fill);

            // One panel left of the work area, 300 pixels wide, with both controls as tabs.
            Control panel = HostPanel(explorer);
            Assert.Same(panel, HostPanel(properties));
            var split = (SplitContainer)container.Controls[0];
            Assert.Same(panel, split.Panel1.Controls[0]);
            Assert.Same(container.CenterArea, split.Panel2.Controls[0]);
            Assert.Equal(300, split.SplitterDistance);
            Assert.Equal("Properties", panel.Text);
            Assert.True(container.ContainsControl(explorer));

            // Hiding every control of the panel collapses its side; showing one brings it back.
            container.HideControl(explorer);
            Assert.False(split.Panel1Collapsed);
            container.HideControl(properties);
            Assert.True(split.Panel1Collapsed);
            container.ShowControl(explorer);
            Assert.False(split.Panel1Collapsed);
            Assert.Equal("Explorer", panel.Text);

            container.RemoveAllControls();
            Assert.Same(container.CenterArea, container.Controls[0]);
            Assert.False(container.ContainsControl(explorer));
        }

        [Fact]
        public void AControlDocksRightOfALayoutNarrowerThanASidePanel()
        {
            var container = new SplittableDockContainer { Size = new Size(250, 400) };
            var explorer = new Label { Text = "Explorer" };

            container.DockControls(new Control[] { explorer }, explorer, DockStyle.Right);

            // Too narrow for the 300 pixels a side panel takes, the split stays in the middle.
            var split = (SplitContainer)container.Controls[0];
            Assert.Same(container.CenterArea, split.Panel1.Controls[0]);
            Assert.Same(HostPanel(explorer), split.Panel2.Controls[0]);
            Assert.Equal(125, split.SplitterDistance);
            Assert.True(container.ContainsControl(explorer));
        }
    }
}
