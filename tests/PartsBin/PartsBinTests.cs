/*
 * Tests the parts bins on a temporary copy of the sample opened in the viewer control. A selected
 * part moved into a bin must leave the main view's workspace and return when it is removed, and a
 * right-button press on the tab strip away from any tab must keep the selected bin.
 * WithSampleInBins sets up the file, the control, its context and the bins container, runs the
 * check, then disposes both and deletes the copy. The bins' handlers are non-public and are
 * invoked by reflection with hand-made event arguments, so the tests depend on those member names.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.Plugins.Tasks;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.HierarchyTaskLinking.PartsBin.GUI;
using Xunit;
using MobilizerControl = RallaLia.PKM.Mobilizer.Mobilizer;

namespace RallaLia.Tests.PartsBin
{
    [Collection("Mobilizer")]
    public class PartsBinTests
    {
        [Fact]
        public void ASelectedPartDraggedIntoABinLeavesTheMainViewAndComesBackWhenRemoved()
        {
            WithSampleInBins((context, bins) =>
            {
                ITaskPartsBin bin = bins.Bins.First();
                // Single fails if the hierarchy root has no direct child part named "Cover", or
                // more than one.
                IHierarchyPartNode cover = context.HierarchyRoot.Children.Values.OfType<IHierarchyPartNode>().Single(n => n.Name == "Cover");
                context.CurrentState = KnowledgeObjectContextState.stateManipulation;   // the Move Parts tool
                context.SelectionController.SelectNode(cover, true);

                // What the bin's canvas does when a drag from the main view enters it.
                bin.GetType().GetMethod("OnPartsBinRenderCanvasDragEnter", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(bin, new object[] { bin.PartsBinCanvas, new DragEventArgs(null, 0, 0, 0, DragDropEffects.Move, DragDropEffects.Move) });

                // The bin holds exactly the dragged part, and that part is gone from the main
                // canvas's workspace.
                Assert.Equal(new[] { cover }, bin.Parts);
                Assert.False(context.PrimaryCanvas.TargetWorkspace.Contains(cover.Part));

                bin.RemovePart(cover, true);

                // After removal the bin is empty and the same part object is back in the main
                // workspace.
                Assert.Empty(bin.Parts);
                Assert.True(context.PrimaryCanvas.TargetWorkspace.Contains(cover.Part));
            });
        }

        [Fact]
        public void ARightClickOnTheTabStripBesideTheTabsKeepsTheSelectedBin()
        {
            WithSampleInBins((context, bins) =>
            {
                // The tab control is a non-public field of the container, read by name.
                var tabs = (TabControl)typeof(TaskPartsBinsContainer).GetField("PartBinsTabs",
                    BindingFlags.Instance | BindingFlags.NonPublic).GetValue(bins);
                TabPage selected = tabs.SelectedTab;

                // What the tab strip does on a right-button press where no tab lies under the pointer.
                bins.GetType().GetMethod("OnPartBinsTabsMouseDown", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(bins, new object[] { tabs, new MouseEventArgs(MouseButtons.Right, 1, 5000, 5000, 0) });

                // Same instance: the press must neither change nor clear the selected tab.
                Assert.Same(selected, tabs.SelectedTab);
            });
        }

        // A copy of the sample opened in the viewer control, with the parts bins set up on it.
        private static void WithSampleInBins(Action<KnowledgeObjectContext, TaskPartsBinsContainer> check)
        {
            // A unique name per call keeps each test's copy separate.
            string sample = Path.Combine(Path.GetTempPath(), "bin-" + Guid.NewGuid().ToString("N") + ".3ko");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../Mobilizer/Data/sample.3ko"), sample);
            try
            {
                // The using blocks dispose the bins first, then the control, before the finally
                // block deletes the copy.
                using (var mobilizer = new MobilizerControl())
                using (var bins = new TaskPartsBinsContainer())
                {
                    mobilizer.Filename = sample;
                    mobilizer.CurrentConfiguration = "Configuration1";
                    var context = (KnowledgeObjectContext)typeof(MobilizerControl).GetProperty("KnowledgeObjectContext",
                        BindingFlags.Instance | BindingFlags.NonPublic).GetValue(mobilizer, null);
                    // The bins are bound to the context and its render canvas only after the
                    // configuration is open, since the context comes from the opened control.
                    bins.Initialize(context, context.RenderCanvas, true);
                    check(context, bins);
                }
            }
            finally
            {
                File.Delete(sample);
            }
        }
    }
}
