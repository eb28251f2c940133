using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Framework.ObjectManagement;
using Xunit;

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
            Assert.Equal("Hello world; editing: True", results["typed"]);
            Assert.Equal("Hello world; world bold: True, Hello bold: False", results["reopened"]);
        }

        [Fact]
        public void ACalloutDeletedFromItsMenuLeavesTheCalloutsTab()
        {
            Assert.Equal("before: 1, after: 0, callouts: 0", Run(DeleteACallout)["tab"]);
        }

        private static void DeleteACallout()
        {
            KnowledgeObjectContext context = Open("sample.3ko");
            object form = Get(s_Producer, "m_ConfigurationForm");
            ((ToolStripButton)Get(form, "CalloutsToolStripButton")).PerformClick();
            var canvas = (Control)context.PrimaryCanvas;
            var click = new MouseEventArgs(MouseButtons.Left, 1, canvas.Width / 2, canvas.Height / 2, 0);
            Call(canvas, "OnMouseDown", click);
            Call(canvas, "OnMouseUp", click);
            var list = (ListView)Get(Get(form, "m_CalloutExplorer"), "m_ListView");
            int before = list.Items.Count;
            Call(Get(Get(s_Session, "Workspace"), "ShapeController"), "OnDeleteMenuItemClick", null, System.EventArgs.Empty);
            Report("tab", "before: " + before + ", after: " + list.Items.Count + ", callouts: " + context.CalloutManager.Callouts.Count);
        }

        private static void TypeSaveAndReopenACallout()
        {
            KnowledgeObjectContext context = Open("sample.3ko");
            ((ToolStripButton)Get(Get(s_Producer, "m_ConfigurationForm"), "CalloutsToolStripButton")).PerformClick();
            var canvas = (Control)context.PrimaryCanvas;
            var click = new MouseEventArgs(MouseButtons.Left, 1, canvas.Width / 2, canvas.Height / 2, 0);
            Call(canvas, "OnMouseDown", click);
            Call(canvas, "OnMouseUp", click);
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
            s_Session.SaveAsFile(copy, context);
            Call(Get(s_Session, "Workspace"), "Close");
            ICallout reopened = Open("copy.3ko").CalloutManager.Callouts.Cast<ICallout>().Single();
            editor = reopened.CalloutBox.View.RichTextEditor;
            editor.Select(6, 5);
            bool worldBold = editor.IsFontStyleEnabled(FontStyle.Bold);
            editor.Select(0, 5);
            Report("reopened", reopened.Text + "; world bold: " + worldBold + ", Hello bold: " + editor.IsFontStyleEnabled(FontStyle.Bold));
        }
    }
}
