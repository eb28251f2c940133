/*
 * Defines the "Mobilizer" xUnit collection, which all three Mobilizer test classes join so that
 * they never run in parallel. Also holds helpers, and tests for the viewer control and its window.
 * The helpers walk the control tree to find the toolbar, the parts-tree texts and all control
 * texts. CloseDialogs closes the modal dialogs raised during an action and returns their texts, so
 * an error becomes data the test can check instead of a blocked test. The tests cover toolbar
 * items keyed by Tag, the default template, start-up from the command line, the X-ray item, and
 * loads that fail.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RallaLia.PKM.Mobilizer.API.Snapshots;
using View = RallaLia.PKM.Mobilizer.API.UserInterface.View;
using Xunit;
using MobilizerControl = RallaLia.PKM.Mobilizer.Mobilizer;

namespace RallaLia.Tests.Mobilizer
{
    /// <summary>
    /// DisableParallelization keeps this collection from running alongside any other test
    /// collection, so the viewer tests run one at a time.
    /// </summary>
    [CollectionDefinition("Mobilizer", DisableParallelization = true)]
    public class MobilizerCollection
    {
    }

    [Collection("Mobilizer")]
    public class MobilizerTests : IDisposable
    {
        private readonly string m_Folder = Path.Combine(Path.GetTempPath(), "mob-" + Guid.NewGuid().ToString("N"));

        public MobilizerTests()
        {
            Directory.CreateDirectory(m_Folder);
        }

        public void Dispose()
        {
            Directory.Delete(m_Folder, true);
        }

        /// <summary>
        /// Depth-first search for the control named m_Toolbar, returning null when there is none; a
        /// matching control's own children are not searched.
        /// </summary>
        private static ToolStrip Toolbar(Control root)
        {
            foreach (Control child in root.Controls)
            {
                ToolStrip strip = child.Name == "m_Toolbar" ? (ToolStrip)child : Toolbar(child);
                if (strip != null) return strip;
            }
            return null;
        }

        // Closes the dialogs the viewer opens while the action runs and returns their texts.
        internal static List<string> CloseDialogs(Action action)
        {
            var texts = new List<string>();
            // This Windows Forms timer ticks on the UI thread, also inside the modal loops the
            // action starts; each tick records each modal form's caption and control texts, joined
            // with '|', then closes the form.
            var timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                // The modal forms are copied to a list first, so the loop does not walk OpenForms
                // while forms are being closed.
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                {
                    texts.Add(form.Text + "|" + string.Join("|", AllTexts(form)));
                    form.Close();
                }
            };
            timer.Start();
            // The finally block stops the timer even when the action throws, so no later test has
            // forms closed by it.
            try { action(); }
            finally { timer.Stop(); }
            return texts;
        }

        // The node texts of the side panel's parts tree.
        private static IEnumerable<string> TreeNodes(Control root)
        {
            foreach (Control child in root.Controls)
            {
                TreeView tree = child as TreeView;
                // Only the top-level nodes of each TreeView are read; child nodes are not
                // included.
                IEnumerable<string> texts = tree != null ? tree.Nodes.Cast<TreeNode>().Select(n => n.Text) : TreeNodes(child);
                foreach (string text in texts) yield return text;
            }
        }

        /// <summary>
        /// Yields the Text of every descendant in pre-order; the root's own text is left out.
        /// </summary>
        private static IEnumerable<string> AllTexts(Control root)
        {
            foreach (Control child in root.Controls)
            {
                yield return child.Text;
                foreach (string text in AllTexts(child)) yield return text;
            }
        }

        [Fact]
        public void ToolbarItemsNamedByTheGuiElementKeysFollowTheAttachToolsVisibility()
        {
            using (var mobilizer = new MobilizerControl())
            {
                ToolStrip toolbar = Toolbar(mobilizer);
                ToolStripItem attach = toolbar.Items.Cast<ToolStripItem>().Single(i => (string)i.Tag == "Attach");
                ToolStripItem attachAll = toolbar.Items.Cast<ToolStripItem>().Single(i => (string)i.Tag == "Attach All");
                ToolStripItem zoomIn = toolbar.Items.Cast<ToolStripItem>().Single(i => (string)i.Tag == "Zoom In");
                // Made available first, so the later check shows that AttachToolsVisibility
                // changes only the Attach and Attach All items.
                zoomIn.Available = true;

                mobilizer.UserInterfaceController.AttachToolsVisibility = true;
                Assert.True(attach.Available && attachAll.Available);

                mobilizer.UserInterfaceController.AttachToolsVisibility = false;
                Assert.False(attach.Available || attachAll.Available);
                Assert.True(zoomIn.Available);
            }
        }

        [Fact]
        public void EveryButtonOfTheDefaultTemplateIsAnItemOfTheViewerToolbar()
        {
            var template = RallaLia.PKM.MobilizerTemplate.TemplateFactory.GenerateDefaultTemplate();
            using (var mobilizer = new MobilizerControl())
            {
                var tags = Toolbar(mobilizer).Items.Cast<ToolStripItem>().Select(i => (string)i.Tag).ToList();

                Assert.NotEmpty(template.ToolbarButtons);
                // Every template button name must be the Tag of a toolbar item.
                Assert.All(template.ToolbarButtons, button => Assert.Contains(button.Name, tags));
                Assert.Contains(template.Panels, panel => panel.Name == "Parts Explorer" && panel.Visible);
            }
        }

        [Fact]
        public void TheViewerStartedOnTheSampleAndAConfigurationShowsItsPartsSnapshotAndPlaysItsAnimation()
        {
            string sample = Path.Combine(m_Folder, "sample.3ko");
            SampleKnowledgeObject.Create(sample);
            // The window gets its command line as an array: the file path, then the configuration
            // name.
            using (var viewer = new global::ViewerForm.ViewerForm(new[] { sample, SampleKnowledgeObject.FirstConfiguration }))
            {
                // What the window's first activation does: it processes the command line.
                List<string> dialogs = CloseDialogs(() => typeof(Form).GetMethod("OnActivated", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(viewer, new object[] { EventArgs.Empty }));

                Assert.Empty(dialogs);
                // The title is the product name and version, then the file path and the
                // configuration name, each in brackets.
                Assert.Equal(string.Format("{0} - [{1}] - [{2}]", MobilizerControl.ProductNameVersion, sample, SampleKnowledgeObject.FirstConfiguration), viewer.Text);
                MobilizerControl mobilizer = viewer.Controls.OfType<MobilizerControl>().Single();
                Assert.Equal(new[] { SampleKnowledgeObject.FirstConfiguration, SampleKnowledgeObject.SecondConfiguration },
                    mobilizer.Configurations.Cast<string>().OrderBy(n => n).ToArray());
                // The side panel's parts tree and animation list (name and length).
                Assert.Equal(SampleKnowledgeObject.PartNames.Concat(new[] { SampleKnowledgeObject.AnimationName + " (00:01.0)" }).OrderBy(n => n),
                    TreeNodes(mobilizer).OrderBy(n => n));
                // The sample has exactly one displayable snapshot.
                Assert.Equal(new[] { SampleKnowledgeObject.SnapshotName },
                    mobilizer.SnapshotController.DisplayableSnapshots.Cast<SnapshotNodeProperties>().Select(s => s.Name));

                // The player plays the animation to its end.
                var times = new List<double>();
                // Records the playback time at each time change; the last value must be exactly
                // 1.0, the full length shown as 00:01.0.
                mobilizer.AnimationController.AnimationTimeChanged += (sender, e) => times.Add(mobilizer.AnimationController.CurrentPlaybackTime.TotalSeconds);
                mobilizer.AnimationController.PlayAnimation((string)mobilizer.AnimationController.AnimationIDs[0]);
                for (DateTime end = DateTime.Now.AddSeconds(10); mobilizer.AnimationController.AnimationPlaying && DateTime.Now < end; System.Threading.Thread.Sleep(20))
                {
                    Application.DoEvents();
                }
                Assert.Equal(1.0, times.Last());
            }
        }

        [Fact]
        public void TheXRayItemSwitchesTheLoadedConfigurationToTheXRayView()
        {
            string sample = Path.Combine(m_Folder, "sample.3ko");
            SampleKnowledgeObject.Create(sample);
            using (var mobilizer = new MobilizerControl())
            {
                Assert.Empty(CloseDialogs(() =>
                {
                    mobilizer.Filename = sample;
                    mobilizer.CurrentConfiguration = SampleKnowledgeObject.FirstConfiguration;
                }));
                ToolStrip toolbar = Toolbar(mobilizer);
                ToolStripItem xray = toolbar.Items.Cast<ToolStripItem>().Single(i => (string)i.Tag == "X-ray View");
                // A loaded configuration starts in the Normal view.
                Assert.Equal(View.Normal, mobilizer.UserInterfaceController.CurrentViewMode);

                // What the toolbar does on a click of the item (Mono's PerformClick does not report it to the toolbar).
                typeof(ToolStrip).GetMethod("OnItemClicked", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(toolbar, new object[] { new ToolStripItemClickedEventArgs(xray) });

                Assert.Equal(View.Xray, mobilizer.UserInterfaceController.CurrentViewMode);
            }
        }

        [Fact]
        public void AConfigurationThatFailsToLoadIsReportedAndClosedAndTheViewerStaysUsable()
        {
            // The first configuration loses its start-up state.
            string sample = Path.Combine(m_Folder, "sample.3ko");
            SampleKnowledgeObject.Create(sample);
            // Update mode edits the archive in place: removing the first configuration's
            // SceneState.zmd entry makes that configuration fail to load.
            using (ZipArchive archive = ZipFile.Open(sample, ZipArchiveMode.Update))
            {
                archive.GetEntry(SampleKnowledgeObject.FirstConfigurationId + "/SceneState.zmd").Delete();
            }
            using (var mobilizer = new MobilizerControl())
            {
                mobilizer.Filename = sample;
                List<string> dialogs = CloseDialogs(() => mobilizer.CurrentConfiguration = SampleKnowledgeObject.FirstConfiguration);

                // One error dialog, and the failed configuration is cleared to an empty string
                // instead of staying half loaded.
                Assert.Single(dialogs);
                Assert.Equal(string.Empty, mobilizer.CurrentConfiguration);

                Assert.Empty(CloseDialogs(() => mobilizer.CurrentConfiguration = SampleKnowledgeObject.SecondConfiguration));
                // The unsorted PartNames is compared with the sorted tree texts, so PartNames must
                // already be in sorted order for this to pass.
                Assert.Equal(SampleKnowledgeObject.PartNames, TreeNodes(mobilizer).OrderBy(n => n).ToArray());
            }
        }

        [Fact]
        public void OpeningAFileThatIsNoKnowledgeObjectShowsTheErrorAndLeavesTheViewerEmpty()
        {
            string text = Path.Combine(m_Folder, "notes.3ko");
            // Plain text with the knowledge-object extension, so only its content can be rejected.
            File.WriteAllText(text, "not a knowledge object");
            using (var mobilizer = new MobilizerControl())
            {
                List<string> dialogs = CloseDialogs(() => mobilizer.Filename = text);

                Assert.Single(dialogs);
                // After the error the control holds no file: Filename is empty and Configurations
                // is null.
                Assert.Equal(string.Empty, mobilizer.Filename);
                Assert.Null(mobilizer.Configurations);
            }
        }

    }
}
