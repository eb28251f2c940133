/*
 * Tests the model editing plug-in against the hand-built ProducerHost. Its Initialize must add
 * commands to the model window's Edit, File and Panels bars, two tool items, one control, items on
 * both context menus and session listeners, and it must throw InvariantException when those
 * context menus are missing. A second test runs the Producer's own plug-in loader over the test
 * output folder, checks that each of three plug-in assemblies yields exactly one plug-in and that
 * their commands reached the host, then disposes every loaded plug-in that implements IDisposable.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using RallaLia.Extensibility.Producer;
using RallaLia.Extensibility.Producer.UserInterfaces;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.JulietApplication.UserInterface.Utility;
using Xunit;
using ModelEditPlugin = RallaLia.PKM.Extension.ModelEdit.Plugin;

namespace RallaLia.Tests.ModelEdit
{
    public class ModelEditTests
    {
        /// <summary>
        /// Texts of a menu's items in collection order with separators dropped; texts keep their
        /// '&amp;' access-key markers, so expected values must too.
        /// </summary>
        private static string[] Texts(ToolStripItemCollection items)
        {
            return items.Cast<ToolStripItem>().Where(i => !(i is ToolStripSeparator)).Select(i => i.Text).ToArray();
        }

        [Fact]
        public void InitializeAddsTheModelEditCommandsToTheProducersMenusAndNeedsItsContextMenus()
        {
            var host = new ProducerHost();
            using (var plugin = new ModelEditPlugin())
            {
                plugin.Initialize(host);

                // Sorted ordinally, so the check does not depend on the order in which the plug-in
                // adds its Edit commands.
                Assert.Equal(new[] { "&View Attachments", "Ad&just Material Settings...", "Add an Attach&ment", "Se&lect Part Color..." },
                    Texts(host.ModelForm.Items("EditCommandBar")).OrderBy(t => t, StringComparer.Ordinal).ToArray());
                Assert.Contains("&Insert Geometry...", Texts(host.ModelForm.Items("FileCommandBar")));
                Assert.Equal(new[] { "&Part Types" }, Texts(host.ModelForm.Items("PanelsCommandBar")));
                // Exactly two tool items, both placed on the strip named "Model Edit".
                Assert.Equal(new[] { "Model Edit", "Model Edit" }, host.ModelForm.ToolItems.Select(t => t.ToolStripName).ToArray());
                foreach (string contextMenu in new[] { "Workspace", "Parts Tree" })
                {
                    // The bars registered under these names are cast to ContextMenuStrip to read
                    // the items the plug-in added.
                    string[] commands = Texts(((ContextMenuStrip)host.ModelForm.GetMenuBar(contextMenu)).Items);
                    Assert.Contains("&Delete Part", commands);
                    Assert.Contains("Se&lect Part Color...", commands);
                }
                // The part types panel is put into the model window, and the plug-in follows the session.
                Assert.Single(host.ModelForm.Controls);
                Assert.True(host.HasSessionListeners);
            }

            // A host whose model window lacks the "Workspace"/"Parts Tree" context menus stops the start-up.
            using (var plugin = new ModelEditPlugin())
            {
                // With withContextMenus false the model window has only its main menu, so both
                // context-menu lookups return null.
                Assert.Throws<InvariantException>(() => plugin.Initialize(new ProducerHost(withContextMenus: false)));
            }
        }

        [Fact]
        public void TheProducersPluginLoaderFindsAndInitializesTheThreePluginsOfTheOutputFolder()
        {
            var host = new ProducerHost();
            // The Producer's loader, searching the program's folder (here the tests' output folder, which holds the build).
            var loader = new ProducerPluginLoader(host, new List<string>());
            // Only the tests' output folder is set as the search path, which is where the built
            // plug-in assemblies are copied.
            loader.SearchPaths = new List<string> { AppDomain.CurrentDomain.BaseDirectory };
            List<IProducerPlugin> plugins = loader.LoadPlugins();

            // Besides the task plug-ins of the framework, the three plug-ins are found and initialized.
            string[] assemblies = plugins.Select(p => p.GetType().Assembly.GetName().Name).ToArray();
            foreach (string name in new[] { "RallaLia.PKM.Extension.ARExporter", "RallaLia.PKM.Extension.ModelEdit", "RallaLia.PS.ProducerPlugins.ThumbnailPlugIn" })
            {
                // Assert.Single with a value fails both when an assembly yields no plug-in and
                // when it yields more than one, for example if the same plug-in were loaded twice.
                Assert.Single(assemblies, name);
            }
            // The AR exporter's command lands under the configuration window's Publish button
            // rather than in the model window.
            Assert.Contains("To Augmented Reality...", Texts(host.ConfigurationForm.Items("PublishCommandButton")));
            Assert.NotEmpty(host.ModelForm.Items("EditCommandBar"));
            // Loaded plug-ins are disposed at the end; only those implementing IDisposable are
            // touched.
            foreach (IDisposable plugin in plugins.OfType<IDisposable>())
            {
                plugin.Dispose();
            }
        }
    }
}
