/*
 * Checks undo and redo of Producer edits made through the same menu items and controls a user
 * reaches. In one scenario three different edits are undone and then redone one at a time. In the
 * other, two hides are made and the second is wrapped in a batch on the session's undo stack.
 * State is turned into short strings reported under keys, which the facts compare. Controls and
 * forms are reached by field name through Get and Call.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.PKM.Framework.ObjectManagement;
using Xunit;

namespace RallaLia.Tests.Producer
{
    // Three edits made as the Edit menu, the snapshot tree and the mode button make them, then undone and redone one by
    // one with the Edit menu's Undo and Redo of the form shown.
    public partial class SessionTests
    {
        [Fact]
        public void ThreeEditsAreUndoneOneByOneFromTheEditMenuAndRedone()
        {
            var results = Run(EditUndoAndRedo);
            Assert.Equal("Cover hidden, 2 snapshots, model", results["edited"]);
            // Undo runs in reverse order: the mode switch first, so the click reports
            // "configuration", then the snapshot, leaving 1, then the hide, showing the cover
            // again. Redo replays them in the original order.
            Assert.Equal("configuration; Cover hidden, 1 snapshot; Cover shown", results["undone"]);
            Assert.Equal("Cover hidden; 2 snapshots; model", results["redone"]);
        }

        [Fact]
        public void AHideMadeInABatchOfAPlugInIsUndoneAndRedoneAsOne()
        {
            // A single Undo reverts only the batched hide of Cover, while Base, hidden outside the
            // batch, stays hidden.
            Assert.Equal("Base hidden, Cover hidden; undone: Base hidden, Cover shown; redone: Base hidden, Cover hidden", Run(HideInABatch)["states"]);
        }

        // Two hides of the Edit menu, the second inside a plug-in's batch on the session's undo stack (IUndoStack.StartBatchAction).
        private static void HideInABatch()
        {
            KnowledgeObjectContext context = Open("sample.3ko");
            var hide = (ToolStripMenuItem)Get(Get(s_Producer, "m_ConfigurationForm"), "HideCommandButton");
            // Top-level nodes are sorted by name, so the text always reads Base before Cover
            // whatever the dictionary order.
            Func<string> states = () => string.Join(", ", context.HierarchyRoot.Children.Values.Cast<IHierarchyNode>().OrderBy(n => n.Name).Select(n => n.Name + (n.Visible ? " shown" : " hidden")));
            Pick(context, "Base", false);
            hide.PerformClick();
            // The batch is opened before Cover is picked and hidden, so both happen inside it and
            // one Undo call reverts them as one.
            s_Session.UndoRedoStack.StartBatchAction("Hide cover");
            Pick(context, "Cover", false);
            hide.PerformClick();
            s_Session.UndoRedoStack.EndBatchAction();
            string result = states();
            s_Session.UndoRedoStack.Undo();
            result += "; undone: " + states();
            s_Session.UndoRedoStack.Redo();
            Report("states", result + "; redone: " + states());
        }

        private static void EditUndoAndRedo()
        {
            KnowledgeObjectContext context = Open("sample.3ko");
            IHierarchyNode cover = context.HierarchyRoot.Children.Values.Cast<IHierarchyNode>().Single(n => n.Name == "Cover");
            object configurationForm = Get(s_Producer, "m_ConfigurationForm");
            TreeView snapshots = (TreeView)Get(Get(configurationForm, "m_SnapshotExplorer"), "m_SnapshotTree");
            Func<string> hidden = () => "Cover " + (cover.Visible ? "shown" : "hidden");
            Func<string> snapshotCount = () =>
            {
                // Only the children of the tree's root nodes are counted, so the count is the
                // number of snapshots one level below the roots. A count of 1 gives the singular
                // "snapshot".
                int count = snapshots.Nodes.Cast<TreeNode>().Sum(n => n.Nodes.Count);
                return count + (count == 1 ? " snapshot" : " snapshots");
            };

            Pick(context, "Cover", false);
            ((ToolStripMenuItem)Get(configurationForm, "HideCommandButton")).PerformClick();
            snapshots.SelectedNode = snapshots.Nodes[0];
            Call(snapshots, "AddSnapshot");
            // The switch to model mode is the third edit, and it is what the first Undo later
            // reverts.
            Call(Get(configurationForm, "m_EventBinder"), "SwitchToModelModeAtomic");
            Report("edited", hidden() + ", " + snapshotCount() + ", " + Mode());

            // The menu item is taken from the form for the current mode, the model form after the
            // switch and the configuration form otherwise. The helper returns the mode after the
            // click, so the caller can see when a mode switch was undone or redone.
            Func<string, string> click = item =>
            {
                object form = Get(s_Producer, Mode() == "model" ? "m_ModelForm" : "m_ConfigurationForm");
                ((ToolStripMenuItem)Get(form, item)).PerformClick();
                return Mode();
            };
            string undone = click("UndoCommandButton");
            click("UndoCommandButton");
            undone += "; " + hidden() + ", " + snapshotCount();
            click("UndoCommandButton");
            Report("undone", undone + "; " + hidden());

            click("RedoCommandButton");
            string redone = hidden();
            click("RedoCommandButton");
            redone += "; " + snapshotCount();
            // The third Redo replays the mode switch, and its returned mode "model" ends the
            // redone string.
            Report("redone", redone + "; " + click("RedoCommandButton"));
        }
    }
}
