using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using MobilizerControl = RallaLia.PKM.Mobilizer.Mobilizer;

namespace RallaLia.Tests.Mobilizer
{
    [Collection("Mobilizer")]
    public class PlayButtonTests : IDisposable
    {
        private readonly string m_Folder = Path.Combine(Path.GetTempPath(), "mob-" + Guid.NewGuid().ToString("N"));

        public PlayButtonTests()
        {
            Directory.CreateDirectory(m_Folder);
        }

        public void Dispose()
        {
            Directory.Delete(m_Folder, true);
        }

        [Fact]
        public void PlayPauseAndStopAreDisabledInAConfigurationWithoutAnimations()
        {
            string sample = Path.Combine(m_Folder, "sample.3ko");
            SampleKnowledgeObject.Create(sample);
            using (var mobilizer = new MobilizerControl())
            {
                // Find searches all descendants; Single requires exactly one control with that
                // name.
                ToolStrip toolbar = (ToolStrip)mobilizer.Controls.Find("m_Toolbar", true).Single();
                // The result is always in the order Play, Pause, Stop.
                Func<bool[]> enabled = () => new[] { "Play", "Pause", "Stop" }
                    .Select(tag => toolbar.Items.Cast<ToolStripItem>().Single(i => (string)i.Tag == tag).Enabled).ToArray();
                mobilizer.Filename = sample;
                mobilizer.CurrentConfiguration = SampleKnowledgeObject.FirstConfiguration;
                // The first configuration has an animation. The second has none, so all three
                // buttons turn off.
                Assert.Equal(new[] { true, true, true }, enabled());

                mobilizer.CurrentConfiguration = SampleKnowledgeObject.SecondConfiguration;
                Assert.Equal(new[] { false, false, false }, enabled());
            }
        }
    }
}
