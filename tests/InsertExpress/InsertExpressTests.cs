/*
 * Runs the Word add-in against a live Word instance. It writes a temporary .3ko zip holding a
 * configuration list, connects the add-in and clicks the one button it adds. A timer finds the
 * selector dialog, records which controls are laid out cleanly, fills in the dialog and presses
 * OK. The test then checks the embedded viewer's recorded settings and that disconnecting removes
 * the button.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Extensibility;
using Microsoft.Office.Core;
using RallaLia.PKM.InsertExpress;
using Xunit;
using Word = Microsoft.Office.Interop.Word;

namespace RallaLia.Tests.InsertExpress
{
    /// <summary>Plays the viewer control that the add-in inserts: records what the add-in sets on it.</summary>
    [ProgId("RallaLia.PKM.Mobilizer.MobilizerControl.2")]
    public class RecordingViewerControl
    {
        /// <summary>
        /// The add-in's settings land in these properties, and the test reads them back from the
        /// inserted shape.
        /// </summary>
        public string Filename { get; set; }
        public string CurrentConfiguration { get; set; }
        public bool FileEmbedded { get; set; }
    }

    public class InsertExpressTests
    {
        [Fact]
        public void InsertButtonPutsTheViewerWithTheChosenFileAndConfigurationIntoTheDocument()
        {
            // The file name is unique under the temp folder and is deleted at the end.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".3ko");
            using (ZipArchive zip = ZipFile.Open(file, ZipArchiveMode.Create))
            using (StreamWriter writer = new StreamWriter(zip.CreateEntry("configurationsList.xml").Open(), Encoding.UTF8))
            {
                // The list names two configurations, so index 1 chosen in the dialog is "Service".
                writer.Write("<configurationsList:configurations xmlns:configurationsList=\"urn:rallalia:pkm:configurationsList\">" +
                             "<configurationsList:configuration name=\"Assembly\"/><configurationsList:configuration name=\"Service\"/>" +
                             "</configurationsList:configurations>");
            }

            Word.ApplicationClass word = new Word.ApplicationClass();
            word.Documents.Add();
            Array custom = new object[0];
            Connect connect = new Connect();
            connect.OnConnection(word, ext_ConnectMode.ext_cm_AfterStartup, null, ref custom);
            // Single requires that connecting added exactly one control to the Insert bar.
            CommandBarButton button = (CommandBarButton)word.CommandBars["Insert"].Controls.Single();

            string placed = null;
            // Polling every 50 ms lets the dialog be handled while button.Execute below waits for
            // it.
            Timer chooser = new Timer { Interval = 50 };
            chooser.Tick += delegate
            {
                Form selector = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Name == "KOSelector");
                // If the dialog is not open yet, the handler waits for the next tick.
                if (selector == null) return;
                // Stopping first means the dialog is handled only once.
                chooser.Stop();
                // The dialog's controls, in tab order, that lie inside the window clear of every other one.
                var controls = selector.Controls.Cast<Control>().OrderBy(c => c.TabIndex).ToList();
                placed = string.Join(" ", controls.Where(c => selector.ClientRectangle.Contains(c.Bounds) && controls.All(o => o == c || !o.Bounds.IntersectsWith(c.Bounds))).Select(c => c.Name));
                // The handler sets the file, selects the second configuration and presses OK,
                // which lets the insertion go ahead.
                selector.Controls.Find("m_FileNameBox", false)[0].Text = file;
                ((ListBox)selector.Controls.Find("m_ConfigurationListBox", false)[0]).SelectedIndex = 1;
                ((Button)selector.Controls.Find("m_OKButton", false)[0]).PerformClick();
            };
            chooser.Start();
            button.Execute();

            // Every listed control must be inside the window, clear of the others and in this tab
            // order.
            Assert.Equal("m_FileLabel m_FileNameBox m_BrowseButton m_ConfigurationLabel m_ConfigurationListBox m_LinkToFile m_EmbedFile " +
                         "m_AddNotFoundCheckBox m_Separator m_CopyrightLabel m_HelpButton m_OKButton m_CancelButton", placed);
            Word.InlineShape shape = word.ActiveDocument.InlineShapes.Single();
            // The inserted object is read back as the recording class declared under the viewer's
            // ProgId.
            RecordingViewerControl control = (RecordingViewerControl)shape.OLEFormat.Object;
            Assert.Equal(file, control.Filename);
            Assert.Equal("Service", control.CurrentConfiguration);
            // The file is linked rather than embedded, and the document is left in forms design
            // mode.
            Assert.False(control.FileEmbedded);
            Assert.True(word.ActiveDocument.FormsDesign);

            connect.OnDisconnection(ext_DisconnectMode.ext_dm_UserClosed, ref custom);
            // Disconnecting removes the add-in's button from the Insert bar.
            Assert.Empty(word.CommandBars["Insert"].Controls);
            File.Delete(file);
        }
    }
}
