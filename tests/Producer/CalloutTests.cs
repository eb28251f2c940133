/*
 * Drives callouts through the Producer session shared by SessionTests. Each test runs one static
 * scenario through Run and compares the strings that scenario passed to Report under a key.
 * Scenarios open the sample, place a callout with PlaceACallout, then type, style, delete,
 * snapshot, save as copy.3ko and reopen, or draw the callouts into a bitmap, reaching non-public
 * form fields and handlers through Get and Call. A separate test builds the floating callout
 * window and checks that the Hotspots tab's controls lie inside their panel and their page.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.JulietApplication.UserInterface.Utility.CalloutStyles;
using Xunit;
using ProducerContext = RallaLia.PKM.JulietApplication.UserInterface.Windows.Producer;

namespace RallaLia.Tests.Producer
{
    // Callouts in the Producer's session, started as the other session tests start it: a callout is placed with the
    // Callout tool and a click in the 3D view, its text typed and styled through the editor its box hands out.
    public partial class SessionTests
    {
        [Fact]
        public void ACalloutsTextTypedThroughItsEditorIsSavedAndReopenedWithItsStyle()
        {
            var results = Run(TypeSaveAndReopenACallout);
            // Typed text becomes the model's text, and the box is in edit mode after the click.
            Assert.Equal("Hello world; editing: True", results["typed"]);
            // Select(6, 5) covers "world" (characters 6 to 10 of "Hello world") and Select(0, 5)
            // covers "Hello"; only "world" was made bold before saving, so only it is bold after
            // reopening.
            Assert.Equal("Hello world; world bold: True, Hello bold: False", results["reopened"]);
        }

        [Fact]
        public void ACalloutDeletedFromItsMenuLeavesTheCalloutsTab()
        {
            // One callout in the Callouts list before the delete, and none in the list or in the
            // callout manager after it.
            Assert.Equal("before: 1, after: 0, callouts: 0", Run(DeleteACallout)["tab"]);
        }

        [Fact]
        public void ASnapshotTakenWithACalloutShownIsSavedAndOpensAgain()
        {
            // The count comes from the active configuration of the reopened copy, so it includes
            // the snapshot added before saving.
            Assert.Equal("snapshots: 2", Run(SnapshotSaveAndReopenACallout)["reopened"]);
        }

        [Fact]
        public void ACalloutShowsWithItsTextInAPictureOfTheView()
        {
            Assert.Equal("fill: True, text: True", Run(DrawACalloutIntoAPicture)["picture"]);
        }

        [Fact]
        public void ACopyOfACalloutStyleKeepsTheStylesFont()
        {
            Assert.Equal("Bold; copy: Bold", Run(SaveAndCopyACalloutStyle)["fonts"]);
        }

        // A callout's bold text saved as a style as the Save Style dialog's OK does (DrawingUIController), then the
        // style copied with Manage Styles' Copy; both styles are deleted again from the user's settings.
        private static void SaveAndCopyACalloutStyle()
        {
            KnowledgeObjectContext context = Open("sample.3ko");
            PlaceACallout(context);
            ICallout callout = context.CalloutManager.Callouts.Cast<ICallout>().Single();
            IRichTextEditor editor = callout.CalloutBox.View.RichTextEditor;
            // A click inside the box's rich text box opens it for editing, as in
            // TypeSaveAndReopenACallout.
            Call(Get(editor, "RichTextBox"), "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 10, 10, 0));
            editor.SelectedText = "Hello";
            // The first five characters, "Hello", are selected and made bold, so the style is
            // taken from bold text.
            editor.Select(0, 5);
            editor.ChangeFontStyleOfSelectedText(FontStyle.Bold);
            Call(Get(Get(s_Session, "Workspace"), "ShapeController"), "ClearSelection");
            var styles = (CalloutStyleManager)Get(s_Session, "CalloutStyleManager");
            // CreateStyleFromCallout returns the key under which the new style is stored in
            // AvailableStyles.
            CalloutStyle style = styles.AvailableStyles[styles.CreateStyleFromCallout(callout, "Bold text", false)];
            // ManageStyles is looked up by name in CalloutStyle's assembly and namespace and
            // created through its static GetInstance, which takes the style manager.
            var manage = (Form)typeof(CalloutStyle).Assembly.GetType(typeof(CalloutStyle).Namespace + ".ManageStyles").GetMethod("GetInstance").Invoke(null, new object[] { styles });
            manage.Show();
            ((ListBox)Get(manage, "m_StyleList")).SelectedItem = style;
            ((Button)Get(manage, "m_CopyButton")).PerformClick();
            // The copy's name is the source name with " (Copy)" appended; Single fails if the copy
            // is missing or present twice.
            CalloutStyle copy = styles.AvailableStyles.Values.Single(s => s.Name == "Bold text (Copy)");
            Report("fonts", style.DefaultFont.Style + "; copy: " + copy.DefaultFont.Style);
            manage.Close();
            // Both styles are deleted, the copy first, so the user's settings end as they began.
            styles.DeleteStyle(copy.ID);
            styles.DeleteStyle(style.ID);
        }

        // The Callout tool, then a click in the middle of the 3D view.
        private static void PlaceACallout(KnowledgeObjectContext context)
        {
            ((ToolStripButton)Get(Get(s_Producer, "m_ConfigurationForm"), "CalloutsToolStripButton")).PerformClick();
            // The click point is the canvas's centre; for example, a 400 by 300 canvas gives (200,
            // 150). The same arguments go to both handlers, making a click with no movement.
            var canvas = (Control)context.PrimaryCanvas;
            var click = new MouseEventArgs(MouseButtons.Left, 1, canvas.Width / 2, canvas.Height / 2, 0);
            Call(canvas, "OnMouseDown", click);
            Call(canvas, "OnMouseUp", click);
        }

        // The Snapshots tab's Add Snapshot takes the callout's box among its drawings.
        private static void SnapshotSaveAndReopenACallout()
        {
            KnowledgeObjectContext context = Open("sample.3ko");
            PlaceACallout(context);
            Call(Get(Get(s_Session, "Workspace"), "ShapeController"), "ClearSelection");
            var snapshots = (TreeView)Get(Get(Get(s_Producer, "m_ConfigurationForm"), "m_SnapshotExplorer"), "m_SnapshotTree");
            snapshots.SelectedNode = snapshots.Nodes[0];
            Call(snapshots, "AddSnapshot");
            // The folder is the value stored under "folder" in the AppDomain's data, and Open
            // later finds copy.3ko there by its file name.
            string copy = Path.Combine((string)System.AppDomain.CurrentDomain.GetData("folder"), "copy.3ko");
            s_Session.SaveAsFile(copy, context);
            Call(Get(s_Session, "Workspace"), "Close");
            Report("reopened", "snapshots: " + Open("copy.3ko").ActiveConfiguration.SnapshotManager.GetAllSnapshots().Count);
        }

        // As File > Save as Image... draws the callouts over the view (RenderCanvas.SaveSnapshotInto).
        private static void DrawACalloutIntoAPicture()
        {
            KnowledgeObjectContext context = Open("sample.3ko");
            PlaceACallout(context);
            context.CalloutManager.Callouts.Cast<ICallout>().Single().CalloutBox.View.RichTextEditor.SelectedText = "Hello world";
            Call(Get(Get(s_Session, "Workspace"), "ShapeController"), "ClearSelection");
            var canvas = (Control)context.PrimaryCanvas;
            using (var picture = new Bitmap(canvas.Width, canvas.Height))
            {
                using (Graphics graphics = Graphics.FromImage(picture))
                {
                    // A black background, so any pixel that is not black was drawn by the callout.
                    graphics.Clear(Color.Black);
                    context.CalloutManager.DrawCalloutSnapshot(graphics, canvas.Size);
                }
                // Pixels in row-major order: index i maps to x = i % width and y = i / width; for
                // example, on a 400-wide picture i = 805 is (5, 2).
                Color[] pixels = Enumerable.Range(0, picture.Width * picture.Height).Select(i => picture.GetPixel(i % picture.Width, i / picture.Width)).ToArray();
                // "Fill" is any opaque white pixel and "text" any dark pixel, all channels below
                // 100, other than pure black. Black is compared through ToArgb because Color
                // equality also compares names, and Color.Black is a named colour while GetPixel
                // returns unnamed ones.
                Report("picture", "fill: " + pixels.Contains(Color.FromArgb(255, 255, 255, 255)) + ", text: " + pixels.Any(p => p.R < 100 && p.B < 100 && p.G < 100 && p.ToArgb() != Color.Black.ToArgb()));
            }
        }

        private static void DeleteACallout()
        {
            KnowledgeObjectContext context = Open("sample.3ko");
            object form = Get(s_Producer, "m_ConfigurationForm");
            PlaceACallout(context);
            // The Callouts tab's list, counted before and after the delete.
            var list = (ListView)Get(Get(form, "m_CalloutExplorer"), "m_ListView");
            int before = list.Items.Count;
            // The shape controller's Delete menu handler is invoked directly, with no sender.
            Call(Get(Get(s_Session, "Workspace"), "ShapeController"), "OnDeleteMenuItemClick", null, System.EventArgs.Empty);
            Report("tab", "before: " + before + ", after: " + list.Items.Count + ", callouts: " + context.CalloutManager.Callouts.Count);
        }

        private static void TypeSaveAndReopenACallout()
        {
            KnowledgeObjectContext context = Open("sample.3ko");
            PlaceACallout(context);
            ICalloutBoxUserInterface box = context.CalloutManager.Callouts.Cast<ICallout>().Single().CalloutBox.View;

            // A click in the box's text opens it for editing.
            IRichTextEditor editor = box.RichTextEditor;
            Call(Get(editor, "RichTextBox"), "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 10, 10, 0));
            editor.SelectedText = "Hello world";
            Report("typed", box.Model.Text + "; editing: " + (box.CurrentMode == CalloutMode.EditMode));
            editor.Select(6, 5);
            editor.ChangeFontStyleOfSelectedText(FontStyle.Bold);
            Call(Get(Get(s_Session, "Workspace"), "ShapeController"), "ClearSelection");

            string copy = Path.Combine((string)System.AppDomain.CurrentDomain.GetData("folder"), "copy.3ko");
            // Saved under a new name, so the sample opened at the start stays unchanged.
            s_Session.SaveAsFile(copy, context);
            Call(Get(s_Session, "Workspace"), "Close");
            ICallout reopened = Open("copy.3ko").CalloutManager.Callouts.Cast<ICallout>().Single();
            editor = reopened.CalloutBox.View.RichTextEditor;
            // Shown, as a start-up snapshot shows it: its text box gets its window.
            reopened.IsVisible = true;
            ((Control)Get(editor, "RichTextBox")).CreateControl();
            editor.Select(6, 5);
            bool worldBold = editor.IsFontStyleEnabled(FontStyle.Bold);
            editor.Select(0, 5);
            Report("reopened", reopened.Text + "; world bold: " + worldBold + ", Hello bold: " + editor.IsFontStyleEnabled(FontStyle.Bold));
        }
    }

    // The callout formatting window's Hotspots tab is laid out by the hotspot control's resources.
    public class HotspotPanelLayoutTests
    {
        [Fact]
        public void TheHotspotsTabShowsTheToolTipBoxAndTheEditLinkButtonInsideItsPage()
        {
            // The window type is looked up by full name in the Producer's assembly; the true
            // argument makes GetType throw if it is not found.
            Type type = typeof(ProducerContext).Assembly.GetType("RallaLia.PKM.JulietApplication.UserInterface.Components.FloatingCalloutToolStripWindow", true);
            // The arguments select a constructor taking a bool and a bitmap; Show lays the window
            // out, so the bounds read below are real.
            using (var window = (Form)Activator.CreateInstance(type, true, new Bitmap(16, 16)))
            {
                window.Show();
                const BindingFlags Field = BindingFlags.Instance | BindingFlags.NonPublic;
                var page = (TabPage)type.GetField("m_HotspotEditingTabPage", Field).GetValue(window);
                var panel = (Control)type.GetField("m_HotspotEditingControl", Field).GetValue(window);
                foreach (string name in new[] { "m_ToolTipTextBox", "m_EditLinkButton", "m_DeleteHotspotToolStrip" })
                {
                    Control control = panel.Controls[name];
                    // A control's bounds are relative to the panel, so they are checked against
                    // the panel's client area first, then shifted by the panel's position and
                    // checked against the page; for example, a control at (10, 200) in a panel at
                    // (3, 4) becomes (13, 204).
                    Assert.True(panel.ClientRectangle.Contains(control.Bounds), name);
                    Assert.True(page.ClientRectangle.Contains(new Rectangle(panel.Left + control.Left, panel.Top + control.Top, control.Width, control.Height)), name);
                }
            }
        }
    }
}
