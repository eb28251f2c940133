using System;
using System.Linq;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.ObjectManagement;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;
using Xunit;

namespace RallaLia.Tests.Producer
{
    // Selections in the Producer's session, started as the other session tests start it: parts are picked as the
    // parts tree picks them (the selection controller's SelectNode, Ctrl held for the second), and what waits on the
    // selection is read off the forms.
    public partial class SessionTests
    {
        [Fact]
        public void SelectingAPartShowsItsPropertiesAndEnablesWhatWaitsOnASelection()
        {
            var results = Run(SelectCoverThenBase);
            Assert.Equal("add link False, hide False", results["nothing selected"]);
            Assert.Equal("Cover; add link True, hide True; heard 1", results["Cover"]);
            Assert.Equal("2 parts; add link False, hide True; heard 2", results["Cover and Base"]);
        }

        [Fact]
        public void InModelModeAPartIsRenamedAndSetAsRootUndoably()
        {
            var results = Run(RenameAndSetBaseAsRoot);
            Assert.Equal("True", results["editing"]);
            Assert.Equal("Cover > Base; set as root: Base > Cover; undone: Cover > Base", results["roots"]);
        }

        private static void SelectCoverThenBase()
        {
            KnowledgeObjectContext context = Open("sample.3ko");
            int heard = 0;
            EventHubController.Instance[context.EventHubKey].RegisterAsListenerForEvent(typeof(NodeSelectionUpdated), new NodeSelectionUpdated.Delegate((sender, arguments) => heard++));
            Report("nothing selected", Waiting());
            Pick(context, "Cover", false);
            object shown = ((PropertyGrid)Get(Get(Get(s_Producer, "m_ConfigurationForm"), "m_PropertiesExplorer"), "m_PropertyGrid")).SelectedObject;
            Report("Cover", Property(shown, "Name") + "; " + Waiting() + "; heard " + heard);
            Pick(context, "Base", true);
            shown = ((PropertyGrid)Get(Get(Get(s_Producer, "m_ConfigurationForm"), "m_PropertiesExplorer"), "m_PropertyGrid")).SelectedObject;
            Report("Cover and Base", Property(shown, "Count") + " parts; " + Waiting() + "; heard " + heard);
        }

        // Rename Part and Set As Root as the model mode's parts tree menu runs them, then undo on the session's stack.
        private static void RenameAndSetBaseAsRoot()
        {
            KnowledgeObjectContext context = Open("sample.3ko");
            Call(Get(Get(s_Producer, "m_ConfigurationForm"), "m_EventBinder"), "SwitchToModelModeAtomic");
            object tree = Get(Get(Get(s_Producer, "m_ModelForm"), "m_PartsTreeExplorer"), "m_PartsTreeView");
            Pick(context, "Base", false);
            Call(tree, "OnRenamePartMenuItemClick", null, EventArgs.Empty);
            TreeNode edited = (TreeNode)Get(tree, "SelectedNode");
            Report("editing", (edited.IsEditing && edited.Text == "Base").ToString());
            edited.EndEdit(true);
            string roots = Roots((TreeView)tree);
            Call(tree, "OnSetAsRootClicked", null, EventArgs.Empty);
            roots += "; set as root: " + Roots((TreeView)tree);
            s_Session.UndoRedoStack.Undo();
            Report("roots", roots + "; undone: " + Roots((TreeView)tree));
        }

        private static void Pick(KnowledgeObjectContext context, string name, bool control)
        {
            IHierarchyNode part = context.HierarchyRoot.Collect(NodeCollector.Selector.PartNodes).Values.Cast<IHierarchyNode>().Single(n => n.Name == name);
            Call(context.SelectionController, "SelectNode", part, control);
        }

        // The Links tab's Add Link and the Edit menu's Hide.
        private static string Waiting()
        {
            object form = Get(s_Producer, "m_ConfigurationForm");
            return "add link " + ((ToolStripItem)Get(Get(form, "m_LinksExplorer"), "m_NewLinkButton")).Enabled + ", hide " + ((ToolStripItem)Get(form, "HideCommandButton")).Enabled;
        }

        private static string Roots(TreeView tree)
        {
            TreeNode root = tree.Nodes.Cast<TreeNode>().Single();
            return root.Text + " > " + string.Join(" ", root.Nodes.Cast<TreeNode>().Select(n => n.Text));
        }

        private static string Property(object shown, string property)
        {
            return shown == null ? "nothing" : System.ComponentModel.TypeDescriptor.GetProperties(shown)[property].GetValue(shown).ToString();
        }
    }

    // The model editing plug-in's commands (Select Part Color..., Adjust Material Settings...) enable with a selection
    // through items bound to them: an item follows its command's later changes.
    public class PlugInCommandTests
    {
        [Fact]
        public void ABoundMenuItemFollowsItsCommand()
        {
            var command = new RallaLia.PKM.Extension.ModelEdit.GUI.ToolCommand();
            var item = new RallaLia.Extensibility.Producer.UserInterfaces.MenuItem();
            command.BindToToolItem(item);
            command.Enabled = false;
            Assert.False(item.Enabled);
            command.Enabled = true;
            Assert.True(item.Enabled);
        }
    }
}
