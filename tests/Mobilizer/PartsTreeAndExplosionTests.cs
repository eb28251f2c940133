using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RallaLia.PKM.Framework.UserInterface;
using RallaLia.PKM.Mobilizer.API.Hierarchy;
using Xunit;
using MobilizerControl = RallaLia.PKM.Mobilizer.Mobilizer;

namespace RallaLia.Tests.Mobilizer
{
    [Collection("Mobilizer")]
    public class PartsTreeAndExplosionTests : IDisposable
    {
        private readonly string m_Folder = Path.Combine(Path.GetTempPath(), "mob-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Loaded in the constructor and disposed in Dispose, so each test gets a fresh viewer.
        /// </summary>
        private readonly MobilizerControl m_Mobilizer = new MobilizerControl();

        // The viewer with the sample's first configuration loaded.
        public PartsTreeAndExplosionTests()
        {
            Directory.CreateDirectory(m_Folder);
            string sample = Path.Combine(m_Folder, "sample.3ko");
            SampleKnowledgeObject.Create(sample);
            m_Mobilizer.Filename = sample;
            // Every test starts with the first configuration loaded.
            m_Mobilizer.CurrentConfiguration = SampleKnowledgeObject.FirstConfiguration;
        }

        public void Dispose()
        {
            // The viewer is disposed before the folder holding its sample is deleted.
            m_Mobilizer.Dispose();
            Directory.Delete(m_Folder, true);
        }

        /// <summary>
        /// Pre-order, and it keeps descending below a match, so nested matches are returned too.
        /// </summary>
        private static IEnumerable<T> All<T>(Control root) where T : Control
        {
            foreach (Control child in root.Controls)
            {
                if (child is T) yield return (T)child;
                foreach (T found in All<T>(child)) yield return found;
            }
        }

        // What the tree does on a click of the node's label, Ctrl held or not.
        private static void Click(MultiSelectionHierarchyTree tree, string part, bool control)
        {
            // Only top-level nodes are searched, and the part's text must be unique among them.
            TreeNode node = tree.Nodes.Cast<TreeNode>().Single(n => n.Text == part);
            BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
            // The selection is changed first, then the change notification is invoked with the
            // same Ctrl flag. Listeners such as the property grid see the new selection.
            typeof(MultiSelectionHierarchyTree).GetMethod("SelectNode", flags).Invoke(tree, new object[] { node, control, false });
            typeof(MultiSelectionHierarchyTree).GetMethod("OnSelectionChanged", flags, null, new[] { typeof(bool), typeof(bool) }, null)
                .Invoke(tree, new object[] { control, false });
        }

        private static string[] Selected(MultiSelectionHierarchyTree tree)
        {
            // Sorted, so the asserts do not depend on the order of the tree nodes.
            return tree.Nodes.Cast<TreeNode>().Where(tree.IsNodeSelected).Select(n => n.Text).OrderBy(n => n).ToArray();
        }

        [Fact]
        public void AClickInThePartsTreeSelectsOnePartCtrlClickAddsAndTakesAwayAndThePropertiesShowTheLastSelected()
        {
            MultiSelectionHierarchyTree tree = All<MultiSelectionHierarchyTree>(m_Mobilizer).Single();
            PropertyGrid properties = All<PropertyGrid>(m_Mobilizer).Single();

            Click(tree, "Cover", false);
            Assert.Equal(new[] { "Cover" }, Selected(tree));
            Assert.Equal("Cover", ((IHierarchyNodeProperties)properties.SelectedObject).Name);

            // Ctrl-click adds to the selection, and the properties switch to the part just
            // clicked.
            Click(tree, "Base", true);
            Assert.Equal(new[] { "Base", "Cover" }, Selected(tree));
            Assert.Equal("Base", ((IHierarchyNodeProperties)properties.SelectedObject).Name);

            // Ctrl-clicking a selected part removes it, and the properties fall back to the part
            // still selected.
            Click(tree, "Base", true);
            Assert.Equal(new[] { "Cover" }, Selected(tree));
            Assert.Equal("Cover", ((IHierarchyNodeProperties)properties.SelectedObject).Name);
        }

        [Fact]
        public void TheExplosionSliderMovesTheParts()
        {
            ToolStripDropDownButton explode = All<ToolStrip>(m_Mobilizer).Single(t => t.Name == "m_Toolbar").Items
                .OfType<ToolStripDropDownButton>().Single(i => (string)i.Tag == "Explode Parts");
            // Transforms are compared as strings. A change in any node's transform makes the
            // arrays differ.
            Func<string[]> transforms = () => m_Mobilizer.HierarchyController.NodeIDs.Cast<string>()
                .Select(id => m_Mobilizer.HierarchyController.GetNodeProperties(id).Transform.ToString()).ToArray();
            // The sample's parts lie one in the other: the cover is first moved off the base.
            HierarchyNodeProperties cover = m_Mobilizer.HierarchyController.NodeIDs.Cast<string>()
                .Select(id => m_Mobilizer.HierarchyController.GetNodeProperties(id)).Single(n => n.Name == "Cover");
            // Applied before "before" is taken, so only the slider's effect is measured.
            cover.AddTranslation(10, 0, 0);
            string[] before = transforms();

            // The slider is looked up only while the drop-down is shown.
            explode.ShowDropDown();
            TrackBar slider = All<TrackBar>(explode.DropDown).Single();
            Assert.True(slider.Enabled);
            // Maximum gives the largest explosion. Setting Value directly stands in for dragging
            // the slider.
            slider.Value = slider.Maximum;
            explode.HideDropDown();

            Assert.NotEqual(before, transforms());
        }
    }
}
