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
            Assert.Equal("configuration; Cover hidden, 1 snapshot; Cover shown", results["undone"]);
            Assert.Equal("Cover hidden; 2 snapshots; model", results["redone"]);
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
                int count = snapshots.Nodes.Cast<TreeNode>().Sum(n => n.Nodes.Count);
                return count + (count == 1 ? " snapshot" : " snapshots");
            };

            Pick(context, "Cover", false);
            ((ToolStripMenuItem)Get(configurationForm, "HideCommandButton")).PerformClick();
            snapshots.SelectedNode = snapshots.Nodes[0];
            Call(snapshots, "AddSnapshot");
            Call(Get(configurationForm, "m_EventBinder"), "SwitchToModelModeAtomic");
            Report("edited", hidden() + ", " + snapshotCount() + ", " + Mode());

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
            Report("redone", redone + "; " + click("RedoCommandButton"));
        }
    }
}
