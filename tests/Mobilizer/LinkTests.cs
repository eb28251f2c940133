/*
 * Tests links added to the part at PartNames[1] of the sample. An animation link is opened by
 * raising the double-click event on the control's own hub, and a configuration link and a snapshot
 * link are opened through the link's Open on the node's properties. Each test loads the first
 * configuration, adds its links through LinkController, and waits for any playback by pumping
 * messages.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Mobilizer.API.Link;
using RallaLia.PKM.Mobilizer.API.Snapshots;
using Xunit;
using MobilizerControl = RallaLia.PKM.Mobilizer.Mobilizer;

namespace RallaLia.Tests.Mobilizer
{
    [Collection("Mobilizer")]
    public class LinkTests : IDisposable
    {
        private readonly string m_Folder = Path.Combine(Path.GetTempPath(), "mob-" + Guid.NewGuid().ToString("N"));

        public LinkTests()
        {
            Directory.CreateDirectory(m_Folder);
        }

        public void Dispose()
        {
            Directory.Delete(m_Folder, true);
        }

        [Fact]
        public void ADoubleClickedPartPlaysItsAnimationLinkAndItsConfigurationLinkOpenedLoadsThatConfiguration()
        {
            string sample = Path.Combine(m_Folder, "sample.3ko");
            SampleKnowledgeObject.Create(sample);
            using (var mobilizer = new MobilizerControl())
            {
                mobilizer.Filename = sample;
                mobilizer.CurrentConfiguration = SampleKnowledgeObject.FirstConfiguration;
                string changedTo = null;
                mobilizer.ConfigurationChanged += (sender, configuration) => changedTo = configuration;
                string cover = mobilizer.HierarchyController.NodeIDs.Cast<string>()
                    .Single(id => mobilizer.HierarchyController.GetNodeProperties(id).Name == SampleKnowledgeObject.PartNames[1]);
                mobilizer.LinkController.AddAnimationLink("Hide", cover, (string)mobilizer.AnimationController.AnimationIDs[0]);
                // The configuration link names the file by its name only: it is found beside the file shown.
                mobilizer.LinkController.AddKOLink("Second", cover, "sample.3ko", SampleKnowledgeObject.SecondConfiguration);

                // What the 3D view raises on a double-click on the cover (the engine stand-in picks no part): its first link opens.
                object hubKey = typeof(MobilizerControl).GetProperty("EventHubKey", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(mobilizer, null);
                var context = (IKnowledgeObjectContext)typeof(MobilizerControl).GetProperty("KnowledgeObjectContext", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(mobilizer, null);
                var part = (IHierarchyPartNode)context.ActiveConfiguration.HierarchyDataManager.FindNode(cover);
                // The assertion right after this shows that playback has already begun when the
                // event returns.
                EventHubController.Instance[hubKey].Events[typeof(DoubleClickPart)].Invoke(this, new DoubleClickPart.Arguments(new DoubleClickPart.Arguments.Values(context, part)));
                Assert.True(mobilizer.AnimationController.AnimationPlaying);
                for (DateTime end = DateTime.Now.AddSeconds(10); mobilizer.AnimationController.AnimationPlaying && DateTime.Now < end; System.Threading.Thread.Sleep(20))
                {
                    Application.DoEvents();
                }
                // The linked animation ends with the cover hidden.
                Assert.False(mobilizer.HierarchyController.GetNodeProperties(cover).Visible);

                // Opening the configuration link loads the second configuration of the same file,
                // which raises ConfigurationChanged; in that configuration the cover is visible
                // again.
                mobilizer.HierarchyController.GetNodeProperties(cover).Links.Cast<LinkProperties>().Single(l => l.Name == "Second").Open();
                Assert.Equal(SampleKnowledgeObject.SecondConfiguration, changedTo);
                Assert.Equal(sample, mobilizer.Filename);
                Assert.True(mobilizer.HierarchyController.GetNodeProperties(cover).Visible);
            }
        }

        [Fact]
        public void ASnapshotLinkAnimatesTheCameraToTheSnapshotOverTheLinksLength()
        {
            string sample = Path.Combine(m_Folder, "sample.3ko");
            SampleKnowledgeObject.Create(sample);
            using (var mobilizer = new MobilizerControl())
            {
                mobilizer.Filename = sample;
                mobilizer.CurrentConfiguration = SampleKnowledgeObject.FirstConfiguration;
                string cover = mobilizer.HierarchyController.NodeIDs.Cast<string>()
                    .Single(id => mobilizer.HierarchyController.GetNodeProperties(id).Name == SampleKnowledgeObject.PartNames[1]);
                var snapshot = (SnapshotNodeProperties)mobilizer.SnapshotController.DisplayableSnapshots[0];
                // The link moves to the sample's only displayable snapshot, with a length of 1.0.
                mobilizer.LinkController.AddSnapshotLink("Start", cover, snapshot.ID, 1.0);
                // The scale is moved away from the snapshot's value first, so the link's camera
                // animation has to change it back to 1.0.
                mobilizer.CurrentCamera.Scale = 2;

                mobilizer.HierarchyController.GetNodeProperties(cover).Links.Cast<LinkProperties>().Single().Open();
                Assert.True(mobilizer.AnimationController.AnimationPlaying);
                for (DateTime end = DateTime.Now.AddSeconds(10); mobilizer.AnimationController.AnimationPlaying && DateTime.Now < end; System.Threading.Thread.Sleep(20))
                {
                    Application.DoEvents();
                }

                // Compared to 6 decimal places, which allows for rounding in the interpolated
                // camera scale.
                Assert.Equal(1.0, mobilizer.CurrentCamera.Scale, 6);
            }
        }
    }
}
