/*
 * Checks the AR export on real files. The export test copies the sample knowledge object into the
 * test's folder and opens it in the viewer control. It reads the control's private context by
 * reflection, saves flow data through a file finder bound to the active configuration, exports,
 * and inspects the resulting zip. The loader test builds a three-entry zip, parses it with the
 * resource, work-order and flow-state loaders, then opens it exclusively to show no handle
 * remains. xUnit makes a new instance per test, so the constructor and Dispose bracket each test
 * with its own folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using RallaLia.Extensibility.KnowledgeObject.Flows;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Extension.ARExporter;
using RallaLia.PKM.Extension.ARExporter.ExternalResources;
using RallaLia.PKM.Extension.ARExporter.Flows;
using RallaLia.PKM.Extension.ARExporter.Tasks;
using RallaLia.PKM.Framework.DataTransport;
using RallaLia.PKM.Framework.FileManagement;
using Xunit;
using KnowledgeObjectContext = RallaLia.PKM.Framework.ObjectManagement.KnowledgeObjectContext;
using MobilizerControl = RallaLia.PKM.Mobilizer.Mobilizer;

namespace RallaLia.Tests.ARExporter
{
    public class ARExporterTests : IDisposable
    {
        /// <summary>
        /// The GUID in N format is 32 hex digits without hyphens, so concurrent tests never share a
        /// folder.
        /// </summary>
        private readonly string m_Folder = Path.Combine(Path.GetTempPath(), "arexport-" + Guid.NewGuid().ToString("N"));

        public ARExporterTests()
        {
            Directory.CreateDirectory(m_Folder);
        }

        public void Dispose()
        {
            // Recursive, so the copied sample and any package written into the folder go with it.
            Directory.Delete(m_Folder, true);
        }

        // The two-part sample knowledge object of the viewer's tests.
        private string Sample()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the output folder until one holds Mobilizer/Data/sample.3ko; if no
            // ancestor does, GetDirectoryName eventually returns null and Path.Combine throws.
            while (!File.Exists(Path.Combine(dir, "Mobilizer", "Data", "sample.3ko")))
            {
                // The trailing separator is trimmed first, since GetDirectoryName of a path ending
                // in one returns that same folder and the loop would never climb.
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            }
            string ko = Path.Combine(m_Folder, "sample.3ko");
            // The test works on a copy, so saving flow data never touches the shared sample.
            File.Copy(Path.Combine(dir, "Mobilizer", "Data", "sample.3ko"), ko);
            return ko;
        }

        private static FileFinder Finder(string ko, KnowledgeObjectContext context)
        {
            var finder = new FileFinder(ko, string.Empty, true);
            // Single throws unless exactly one stored configuration has the context's active ID.
            finder.SetConfiguration(ConfigurationsListDataLoader.GetConfigurationsProperties(finder).Values.Cast<ConfigurationProperties>()
                .Single(c => c.ID.ToString() == context.ActiveConfiguration.ID));
            return finder;
        }

        [Fact]
        public void ExportWritesTheAkoPackageWithTheModelFlowsLabelsAndTasks()
        {
            string ko = Sample();
            string ako = Path.Combine(m_Folder, "sample.ako");
            using (var mobilizer = new MobilizerControl())
            {
                mobilizer.Filename = ko;
                mobilizer.CurrentConfiguration = "Configuration1";
                // The context is a private field read by reflection; renaming it makes GetField
                // return null and this line throw.
                var context = (KnowledgeObjectContext)typeof(MobilizerControl)
                    .GetField("m_KnowledgeObjectContext", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(mobilizer);

                // The file holds flow data, and the source finder is the one the plug-in makes when the file opens.
                FileFinder finder = Finder(ko, context);
                finder.SaveStream(KOFiles.Flows, new MemoryStream(Encoding.UTF8.GetBytes("<flows />")));
                finder = Finder(ko, context);
                // Export runs while the control still has the file open.
                ExportController.Export(context, finder, ako);
            }

            using (ZipArchive archive = ZipFile.OpenRead(ako))
            {
                // Entry names are compared with forward slashes whichever separator the archive
                // stored.
                string[] entries = archive.Entries.Select(e => e.FullName.Replace('\\', '/')).ToArray();
                Assert.Contains("Transformables.xml", entries);
                Assert.Contains(entries, e => e.EndsWith(".ngn"));
                Assert.Contains("Metadata/flow.xml", entries);
                Assert.Contains("Metadata/labels.xml", entries);
                Assert.Contains("Metadata/tasks.xml", entries);
                string labels = new StreamReader(archive.Entries.Single(e => e.FullName.Replace('\\', '/') == "Metadata/labels.xml").Open()).ReadToEnd();
                // Base and Cover are the sample's two part names.
                Assert.Contains("name=\"Base\"", labels);
                Assert.Contains("name=\"Cover\"", labels);
            }
            // The staging folder is gone.
            Assert.False(Directory.Exists(Path.Combine(Path.GetTempPath(), "ArTemp")));
        }

        [Fact]
        public void AfterTheARLoadersHaveReadAPackageItCanBeOpenedForWriting()
        {
            string package = Path.Combine(m_Folder, "ar.3ko");
            using (ZipArchive archive = ZipFile.Open(package, ZipArchiveMode.Create))
            {
                foreach (string entry in new[] { "AR/Resources/ResourceList.xml", "AR/WorkOrders.xml", "AR/FlowStates.xml" })
                {
                    using (var writer = new StreamWriter(archive.CreateEntry(entry).Open()))
                    {
                        writer.Write("<Root />");
                    }
                }
            }

            new ResourceLoader().Parse(package);
            new WorkOrderLoader().Parse(package, new Dictionary<string, ITask>());
            // The loaders get empty task and flow maps; after them, the exclusive open below
            // throws IOException if any of them left the package open.
            new FlowStateLoader().Parse(package, new Dictionary<Guid, IFlow>());

            // The Producer locks the file after a Save As, and the AR savers write to it.
            using (File.Open(package, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            {
            }
        }
    }
}
