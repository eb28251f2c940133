/*
 * Checks how ExtensibilityProducer merges plug-in menu items into a host MenuStrip, which inputs
 * it refuses, and how FeatureFlaggedControlManager treats a flagged ToolStrip item depending on
 * whether the edition's flags say free. The menu test places items under a named parent or on the
 * bar, at the index that MergeAction.Insert asks for, then checks that RefreshStatus reaches the
 * inserted items. The flag test reaches the manager's private implementation by reflection to give
 * it free-edition flags.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using RallaLia.Extensibility.Producer;
using RallaLia.Extensibility.Producer.UserInterfaces;
using Xunit;
using MenuItem = RallaLia.Extensibility.Producer.UserInterfaces.MenuItem;

namespace RallaLia.Tests.ExtensibilityProducer
{
    public class ExtensibilityProducerTests
    {
        /// <summary>
        /// File and Help carry Name values so strip.Items["File"] can look them up by key.
        /// </summary>
        private static MenuStrip HostMenu()
        {
            // The host's menu bar: File > (Open, Recent), Help.
            var strip = new MenuStrip();
            var file = new ToolStripMenuItem("File") { Name = "File" };
            file.DropDownItems.Add(new ToolStripMenuItem("Open"));
            file.DropDownItems.Add(new ToolStripMenuItem("Recent"));
            strip.Items.Add(file);
            strip.Items.Add(new ToolStripMenuItem("Help") { Name = "Help" });
            return strip;
        }

        [Fact]
        public void PluginMenusMergeUnderTheMenuTheyName()
        {
            var strip = HostMenu();
            var bar = new ExtensibleMenuBarImp(strip);

            var export = new MenuItem { Text = "Export", ParentMenuName = "File" };
            var top = new MenuItem { Text = "Plugin" };
            var blank = new MenuItem { Text = "Blank", ParentMenuName = "  " };
            // Insert at index 1 puts Save between Open and Recent, while Export, with no
            // MergeAction set, went after the host's items.
            var placed = new MenuItem { Text = "Save", ParentMenuName = "File", MergeAction = MergeAction.Insert, MergeIndex = 1 };
            foreach (var item in new[] { export, top, blank, placed })
                bar.InsertMenu(item);

            var file = (ToolStripMenuItem)strip.Items["File"];
            Assert.Equal(new[] { "Open", "Save", "Recent", "Export" }, Texts(file.DropDownItems));
            // Assert.Same shows the bar holds the MenuItem object itself, not a copy.
            Assert.Same(export, file.DropDownItems[3]);
            // No (or a blank) parent name puts the item on the bar itself.
            Assert.Equal(new[] { "File", "Help", "Plugin", "Blank" }, Texts(strip.Items));

            int refreshed = 0;
            export.NotifyRefreshStatus += (s, e) => refreshed++;
            top.NotifyRefreshStatus += (s, e) => refreshed++;
            bar.RefreshStatus();
            // Both export and top are counted, so RefreshStatus reaches items under a parent menu
            // and items on the bar.
            Assert.Equal(2, refreshed);
        }

        [Fact]
        public void MenuBarRefusesWhatItCannotMerge()
        {
            var bar = new ExtensibleMenuBarImp(HostMenu());
            // The MenuStrip setter takes only a MenuStrip, so a plain ToolStrip raises
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => bar.MenuStrip = new ToolStrip());
            Assert.Throws<ArgumentNullException>(() => bar.InsertMenu(null));
            // An IMenuItem that is not a MenuItem, here one exposing only a ToolStripButton,
            // raises NotSupportedException.
            Assert.Throws<NotSupportedException>(() => bar.InsertMenu(new ToolButtonItem()));
        }

        [Fact]
        public void FlaggedItemIsDisabledOnlyInTheFreeEdition()
        {
            var freeImage = new Bitmap(1, 1);
            var ownImage = new Bitmap(2, 2);

            // The product's edition is not free: the item keeps its state and image.
            var item = new ToolStripButton("Publish", ownImage);
            FeatureFlaggedControlManager.Instance.Add(item, freeImage);
            Assert.True(item.Enabled);
            Assert.Same(ownImage, item.Image);

            // The same manager, given flags of a free edition, disables the item for good.
            var freeManager = ManagerFor(new FreeEdition());
            var flagged = new ToolStripButton("Publish", ownImage);
            freeManager.Add(flagged, freeImage);
            Assert.False(flagged.Enabled);
            Assert.Same(freeImage, flagged.Image);
            flagged.Enabled = true;
            Assert.False(flagged.Enabled);
        }

        private static IFeatureFlaggedControlManager ManagerFor(IFeatureFlags flags)
        {
            Type impl = typeof(FeatureFlaggedControlManager).GetNestedType("FeatureFlaggedControlManagerImpl", BindingFlags.NonPublic);
            // The nested type's constructor takes the flags, so Activator can build a manager over
            // FreeEdition instead of the product's own flags.
            return (IFeatureFlaggedControlManager)Activator.CreateInstance(impl, flags);
        }

        private class FreeEdition : IFeatureFlags
        {
            public bool IsFree { get { return true; } }
        }

        private class ToolButtonItem : IMenuItem
        {
            private readonly ToolStripButton m_Button = new ToolStripButton("Button");
            public void RefreshStatus() { }
            public string ParentMenuName { get { return null; } }
            public ToolStripItem Button { get { return m_Button; } }
        }

        /// <summary>
        /// Collects item texts in collection order so a whole menu level can be compared in one
        /// Assert.Equal.
        /// </summary>
        private static string[] Texts(ToolStripItemCollection items)
        {
            var texts = new string[items.Count];
            for (int i = 0; i < items.Count; i++)
                texts[i] = items[i].Text;
            return texts;
        }
    }
}
