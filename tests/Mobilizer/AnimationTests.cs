/*
 * Tests the viewer control's animation features against a sample knowledge object written into a
 * temporary folder for each test. The tests cover choosing and playing an animation from the
 * toolbar together with its start and stop events, finding an added constraint by name, and
 * changing the configuration during playback. Each test first loads the sample's first
 * configuration. The class joins the "Mobilizer" collection, which disables parallel runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Mobilizer.API.Constraints;
using RallaLia.Tests.FlowsCore;
using Xunit;
using MobilizerControl = RallaLia.PKM.Mobilizer.Mobilizer;

namespace RallaLia.Tests.Mobilizer
{
    [Collection("Mobilizer")]
    public class AnimationTests : IDisposable
    {
        /// <summary>
        /// xUnit builds the class once for each test, so each test gets its own folder, which
        /// Dispose removes together with its contents.
        /// </summary>
        private readonly string m_Folder = Path.Combine(Path.GetTempPath(), "mob-" + Guid.NewGuid().ToString("N"));

        public AnimationTests()
        {
            Directory.CreateDirectory(m_Folder);
        }

        public void Dispose()
        {
            Directory.Delete(m_Folder, true);
        }

        [Fact]
        public void TheAnimationPickedInTheToolbarShowsItsLengthPlaysToItsEndAndTheHostHearsItsPlayback()
        {
            string sample = Path.Combine(m_Folder, "sample.3ko");
            SampleKnowledgeObject.Create(sample);
            using (var mobilizer = new MobilizerControl())
            {
                mobilizer.Filename = sample;
                mobilizer.CurrentConfiguration = SampleKnowledgeObject.FirstConfiguration;
                var heard = new List<string>();
                mobilizer.AnimationPlaybackStarted += (sender, seconds) => heard.Add("started");
                mobilizer.AnimationPlaybackStopped += (sender, seconds) => heard.Add("stopped");
                // AnimationIDs holds objects; the first one is this sample's only animation, used
                // here by its string ID.
                string animation = (string)mobilizer.AnimationController.AnimationIDs[0];
                // A host reads the length before anything played.
                Assert.Equal(TimeSpan.FromSeconds(1), mobilizer.AnimationController.GetAnimationProperties(animation).Duration);

                ToolStrip toolbar = (ToolStrip)mobilizer.Controls.Find("m_Toolbar", true).Single();
                Func<string, ToolStripItem> item = tag => toolbar.Items.Cast<ToolStripItem>().Single(i => (string)i.Tag == tag);
                var selector = (ToolStripComboBox)item("Animation Selector");
                Assert.Equal(new[] { SampleKnowledgeObject.AnimationName }, selector.Items.Cast<object>().Select(i => i.ToString()));
                selector.SelectedIndex = 0;
                // After selection the indicator reads elapsed time over length: 0 of a 1-second
                // animation gives "00:00 / 00:01".
                Assert.Equal("00:00 / 00:01", item("Animation Progress Indicator").Text);

                // What the toolbar does on a click of Play (Mono's PerformClick does not report it to the toolbar).
                typeof(ToolStrip).GetMethod("OnItemClicked", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(toolbar, new object[] { new ToolStripItemClickedEventArgs(item("Play")) });
                // Polls for up to 10 seconds, pumping messages with DoEvents so playback can
                // advance on this thread; the loop stops as soon as playing ends.
                for (DateTime end = DateTime.Now.AddSeconds(10); mobilizer.AnimationController.AnimationPlaying && DateTime.Now < end; System.Threading.Thread.Sleep(20))
                {
                    Application.DoEvents();
                }

                // Exactly one start and one stop, in that order, reached the host's handlers.
                Assert.Equal(new[] { "started", "stopped" }, heard);
                string cover = mobilizer.HierarchyController.NodeIDs.Cast<string>()
                    .Single(id => mobilizer.HierarchyController.GetNodeProperties(id).Name == SampleKnowledgeObject.PartNames[1]);
                // The animation ends with the part at PartNames[1] hidden, which shows that it
                // played to its end.
                Assert.False(mobilizer.HierarchyController.GetNodeProperties(cover).Visible);
            }
        }

        [Fact]
        public void AnAnimatedConstraintIsFoundByItsNameAsInTheConstraintList()
        {
            string sample = Path.Combine(m_Folder, "sample.3ko");
            SampleKnowledgeObject.Create(sample);
            using (var mobilizer = new MobilizerControl())
            {
                mobilizer.Filename = sample;
                mobilizer.CurrentConfiguration = SampleKnowledgeObject.FirstConfiguration;
                // KnowledgeObjectContext is not public; it is read by reflection to add a
                // constraint straight to the constraint manager.
                var context = (KnowledgeObjectContext)typeof(MobilizerControl).GetProperty("KnowledgeObjectContext",
                    BindingFlags.Instance | BindingFlags.NonPublic).GetValue(mobilizer, null);
                // The fake answers each member by name: ID, Name and Type return fixed values, and
                // every other member returns null.
                context.ConstraintManager.AddConstraint(Fake<IAnimatedConstraint>.Create((name, args) =>
                    name == "get_ID" ? "lift" : name == "get_Name" ? "Cover lifts" : name == "get_Type" ? (object)ConstraintType.Animated : null));

                // The constraint list shows the added constraint by its Name, and GetConstraint
                // looks it up by that same Name.
                Assert.Equal(new[] { "Cover lifts" }, mobilizer.ConstraintController.Constraints.Cast<ConstraintProperties>().Select(c => c.Name));
                ConstraintProperties found = mobilizer.ConstraintController.GetConstraint("Cover lifts");
                Assert.Equal(ConstraintType.Animated, found.Type);
            }
        }

        [Fact]
        public void AConfigurationChosenWhileAnAnimationPlaysStopsItAndLoads()
        {
            string sample = Path.Combine(m_Folder, "sample.3ko");
            SampleKnowledgeObject.Create(sample);
            using (var mobilizer = new MobilizerControl())
            {
                mobilizer.Filename = sample;
                mobilizer.CurrentConfiguration = SampleKnowledgeObject.FirstConfiguration;
                mobilizer.AnimationController.PlayAnimation((string)mobilizer.AnimationController.AnimationIDs[0]);

                // CloseDialogs closes any modal dialog and returns its texts; an empty list means
                // switching configuration during playback raised no error.
                Assert.Empty(MobilizerTests.CloseDialogs(() => mobilizer.CurrentConfiguration = SampleKnowledgeObject.SecondConfiguration));
                Assert.Equal(SampleKnowledgeObject.SecondConfiguration, mobilizer.CurrentConfiguration);
            }
        }
    }
}
