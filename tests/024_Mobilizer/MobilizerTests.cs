using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using MobilizerControl = RallaLia.PKM.Mobilizer.Mobilizer;

namespace RallaLia.Tests.Mobilizer
{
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
        private static List<string> CloseDialogs(Action action)
        {
            var texts = new List<string>();
            var timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                {
                    texts.Add(form.Text + "|" + string.Join("|", AllTexts(form)));
                    form.Close();
                }
            };
            timer.Start();
            try { action(); }
            finally { timer.Stop(); }
            return texts;
        }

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
                Assert.All(template.ToolbarButtons, button => Assert.Contains(button.Name, tags));
                Assert.Contains(template.Panels, panel => panel.Name == "Parts Explorer" && panel.Visible);
            }
        }

        [Fact]
        public void OpeningTheSampleListsItsTwoConfigurationsAndNamesTheFile()
        {
            string sample = Path.Combine(m_Folder, "sample.3ko");
            SampleKnowledgeObject.Create(sample);
            using (var mobilizer = new MobilizerControl())
            {
                string changedTo = null;
                mobilizer.FileChanged += (sender, file) => changedTo = file;

                List<string> dialogs = CloseDialogs(() => mobilizer.Filename = sample);

                Assert.Empty(dialogs);
                Assert.Equal(sample, changedTo);
                Assert.Equal(new[] { SampleKnowledgeObject.FirstConfiguration, SampleKnowledgeObject.SecondConfiguration },
                    mobilizer.Configurations.Cast<string>().OrderBy(n => n).ToArray());
            }
        }

        [Fact]
        public void OpeningAFileThatIsNoKnowledgeObjectShowsTheErrorAndLeavesTheViewerEmpty()
        {
            string text = Path.Combine(m_Folder, "notes.3ko");
            File.WriteAllText(text, "not a knowledge object");
            using (var mobilizer = new MobilizerControl())
            {
                List<string> dialogs = CloseDialogs(() => mobilizer.Filename = text);

                Assert.Single(dialogs);
                Assert.Equal(string.Empty, mobilizer.Filename);
                Assert.Null(mobilizer.Configurations);
            }
        }
    }
}
