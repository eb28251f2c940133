/*
 * Exercises the framework's file and object services against a fresh temporary folder for each
 * test: configuration lists in a folder and in a zipped archive, schema checking of configuration
 * data, archive expansion, plugin discovery, a context bound to a render canvas, camera data round
 * trips and security information. The constructor creates the folder and xUnit calls Dispose after
 * each test to delete it, so files written by one test never reach another. Most tests begin by
 * writing the empty configurations list, because they expect a FileFinder on model.dko to find
 * that list in the same folder. OpenContext bundles that setup with a new event hub key and the
 * objects a KnowledgeObjectContext is built from.
 */
using System;
using System.Collections;
using System.IO;
using System.IO.Compression;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Xml;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.ObjectManagement.CameraManagement;
using RallaLia.PKM.Framework.ObjectManagement.SecurityManagement;
using RallaLia.PKM.Framework.ObjectManagement.SecurityManagement.DataTransport;
using RallaLia.PKM.Framework.Selection;
using RallaLia.PKM.N3DServices;
using RallaLia.PKM.Framework.DataTransport;
using RallaLia.PKM.Framework.Extensibility.Plugins;
using RallaLia.PKM.Framework.Extensibility.Plugins.Tasks;
using RallaLia.PKM.Framework.FileManagement;
using Xunit;

namespace RallaLia.Tests.Framework
{
    public class FrameworkTests : IDisposable
    {
        /// <summary>
        /// The smallest configurations list: the namespaced root holding only a metadata element
        /// with version 8.0, which is the version the finder then reports as highest stored.
        /// ExportDkoUnpacksTheArchiveIntoTheFolder compares the unpacked copy with this exact text.
        /// </summary>
        private const string EmptyList =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?><configurationsList:configurations " +
            "xmlns:configurationsList=\"urn:rallalia:pkm:configurationsList\"><configurationsList:metadata version=\"8.0\" /></configurationsList:configurations>";

        /// <summary>
        /// xUnit creates a new class instance for each test, so each test gets its own folder; the
        /// N-formatted GUID is 32 hex digits with no dashes.
        /// </summary>
        private readonly string m_Folder = Path.Combine(Path.GetTempPath(), "fw-" + Guid.NewGuid().ToString("N"));

        public FrameworkTests()
        {
            Directory.CreateDirectory(m_Folder);
        }

        public void Dispose()
        {
            // The delete is recursive, so the archive, the out folder and anything else the code
            // under test wrote beneath the folder go too; xUnit still disposes the instance when
            // an assertion has failed.
            Directory.Delete(m_Folder, true);
        }

        [Fact]
        public void ConfigurationAddedToDkoFolderIsFoundThereAndInTheArchive()
        {
            // The finder below needs the list beside the .dko path, while this test never writes
            // the .dko file itself.
            File.WriteAllText(Path.Combine(m_Folder, "configurationsList.xml"), EmptyList);
            string ko = Path.Combine(m_Folder, "model.dko");
            Guid id = Guid.NewGuid();

            FileFinder finder = new FileFinder(ko, null);
            Assert.Equal(new Version(8, 0), finder.HighestStoredVersion);

            ConfigurationsManager manager = new ConfigurationsManager(finder);
            Assert.False(manager.ContainsConfiguration(id));
            // Adds the configuration under the name Main with version text 8.0 and then records a
            // data reference of type hierarchy with path hierarchy.zmd. The checks on the reopened
            // finder only pass if both calls reach the folder and not just this manager's memory.
            manager.AddConfiguration("Main", "first configuration", id, "8.0");
            manager.AddDataReferenceToConfiguration(id, "hierarchy", "hierarchy.zmd");

            // A new finder reads the list back from the folder.
            FileFinder reopened = new FileFinder(ko, null);
            // A second manager on a second finder proves the configuration was read back from
            // disk.
            Assert.True(new ConfigurationsManager(reopened).ContainsConfiguration(id));
            // The relative path is built from the id twice, as a folder and as a file name with
            // .zmd, joined by a backslash on every platform: for id X it is X\X.zmd.
            Assert.Equal(id + "\\" + id + ".zmd", ConfigurationsManager.GetConfigurationFilePath(reopened, id));
            // GetDataReferences lists the reference types, so the result is hierarchy and not the
            // path hierarchy.zmd.
            Assert.Equal(new ArrayList { "hierarchy" }, ConfigurationsManager.GetDataReferences(reopened, id));

            // The same files packed as a .3ko archive.
            string archive = Path.Combine(m_Folder, "model.3ko");
            // The archive is created inside the folder it packs, so it appears in the GetFiles
            // result and has to be skipped. Disposing the ZipArchive writes the archive's
            // directory, which is why the archive is only read after this block ends.
            using (ZipArchive zip = new ZipArchive(File.Create(archive), ZipArchiveMode.Create))
            {
                foreach (string file in Directory.GetFiles(m_Folder, "*", SearchOption.AllDirectories))
                {
                    if (file != archive)
                    {
                        // Cutting m_Folder.Length + 1 characters removes the folder and its
                        // separator, so entry names are relative, such as configurationsList.xml.
                        using (Stream entry = zip.CreateEntry(file.Substring(m_Folder.Length + 1)).Open())
                        using (Stream source = File.OpenRead(file))
                            source.CopyTo(entry);
                    }
                }
            }
            // The archive must answer exactly like the folder: the same reference types and,
            // through the overload taking the archive path string, the same relative configuration
            // path.
            FileFinder packed = new FileFinder(archive, null);
            Assert.Equal(new ArrayList { "hierarchy" }, ConfigurationsManager.GetDataReferences(packed, id));
            Assert.Equal(id + "\\" + id + ".zmd", ConfigurationsManager.GetConfigurationFilePath(archive, id));
        }

        [Fact]
        public void ConfigurationDataIsValidatedAgainstItsSchema()
        {
            string saved = "<configuration:configuration xmlns:configuration=\"urn:rallalia:pkm:configuration\" version=\"8.0\">" +
                           "<configuration:data_reference type=\"hierarchy\" path=\"h.zmd\" /></configuration:configuration>";
            // A document that passes the schema comes back loaded, with root local name
            // configuration.
            XmlDocument accepted = ConfigurationsManager.GetConfigurationData(new MemoryStream(Encoding.UTF8.GetBytes(saved)));
            Assert.Equal("configuration", accepted.DocumentElement.LocalName);

            // Another document in the configuration namespace fails the schema, also after the
            // upgrade stylesheet, and is refused as an empty document.
            string other = "<configuration:settings xmlns:configuration=\"urn:rallalia:pkm:configuration\" />";
            // A refused document comes back as an empty XmlDocument, not as null or an exception,
            // so a caller has to check DocumentElement.
            XmlDocument refused = ConfigurationsManager.GetConfigurationData(new MemoryStream(Encoding.UTF8.GetBytes(other)));
            Assert.Null(refused.DocumentElement);
        }

        [Fact]
        public void ExportDkoUnpacksTheArchiveIntoTheFolder()
        {
            string archive = Path.Combine(m_Folder, "model.3ko");
            // Builds a .3ko archive: the list, an empty .dko, a Transformables.xml and a
            // configuration file in a subfolder, whose entry name uses a forward slash.
            using (ZipArchive zip = new ZipArchive(File.Create(archive), ZipArchiveMode.Create))
            {
                Add(zip, "configurationsList.xml", EmptyList);
                Add(zip, "model.dko", string.Empty);
                Add(zip, "Transformables.xml", "<Transformables />");
                Add(zip, "config/config.zmd", "data");
            }
            string output = Path.Combine(m_Folder, "out");
            Directory.CreateDirectory(output);

            // FindValidDKO returns the name of the .dko entry inside the archive, not a full path.
            Assert.Equal("model.dko", KOExpander.FindValidDKO(archive));
            // ExportDKO writes into an output folder that already exists and returns true when it
            // succeeds.
            Assert.True(KOExpander.ExportDKO(archive, output));

            // StreamWriter writes UTF-8 with no byte order mark by default, so the unpacked file
            // reads back as exactly the same text.
            Assert.Equal(EmptyList, File.ReadAllText(Path.Combine(output, "configurationsList.xml")));
            Assert.True(File.Exists(Path.Combine(output, "model.dko")));
            Assert.Equal("data", File.ReadAllText(Path.Combine(output, "config", "config.zmd")));
            // The transformables are kept zipped in the folder form.
            Assert.False(File.Exists(Path.Combine(output, "Transformables.xml")));
            // The unpacked data is looked for as Transformables.zmd; a check for the .xml name
            // finds nothing.
            Assert.True(File.Exists(Path.Combine(output, "Transformables.zmd")));
        }

        [Fact]
        public void PluginLoaderFindsAndActivatesTheStepCreators()
        {
            PluginLoader loader = new PluginLoader();

            // FindPlugins returns types rather than instances; both shown step creators must be
            // among the types that implement ITaskStepCreator.
            var creators = loader.FindPlugins(typeof(ITaskStepCreator), false);

            Assert.Contains(typeof(AttachDetachStepCreator), creators);
            Assert.Contains(typeof(SelectionStepCreator), creators);
            // Activate turns a found type into an instance of exactly that type.
            Assert.IsType<AttachDetachStepCreator>(loader.Activate(typeof(AttachDetachStepCreator)));
        }

        [Fact]
        public void ContextOpenedOnACanvasGetsAViewportWithItsCamera()
        {
            using (RenderCanvas canvas = new RenderCanvas())
            {
                // The canvas is sized before the context opens, so the viewport starts at 320 by
                // 240.
                canvas.Size = new System.Drawing.Size(320, 240);
                object key;
                FileFinder finder;
                KnowledgeObjectContext context = OpenContext(canvas, out key, out finder);

                RallaLia.Extensibility.KnowledgeObject.IViewport viewport = context.ActiveViewport;
                Assert.Equal(canvas.Width, viewport.Size.Width);
                // A resized canvas resizes its viewport.
                canvas.Size = new System.Drawing.Size(400, 300);
                // Resizing the canvas to 400 by 300 must reach the viewport with no further call,
                // so its height follows to 300.
                Assert.Equal(300, viewport.Size.Height);
                // The viewport's active camera is the same object the context keeps under that
                // camera's ID.
                Assert.Same(viewport.ActiveCamera, context.Cameras[viewport.ActiveCamera.ID]);
                viewport.SetNewColorBackGround(System.Drawing.Color.Red);
                Assert.Equal(System.Drawing.Color.Red, viewport.GetColorBackground());
                // The context is disposed inside the using block, before the canvas it was opened
                // on.
                context.Dispose();
            }
        }

        [Fact]
        public void CameraViewsSavedAreLoadedBack()
        {
            using (RenderCanvas canvas = new RenderCanvas())
            {
                object key;
                FileFinder finder;
                KnowledgeObjectContext context = OpenContext(canvas, out key, out finder);
                Guid id = Guid.NewGuid();
                // Camera data needs an active configuration. The list entry is added first, so
                // GetConfigurationFilePath has an entry to look up. The finder is given the
                // configuration before the loader activates it, and only then does
                // context.ActiveConfiguration hold the camera manager cast below.
                new ConfigurationsManager(finder).AddConfiguration("Main", string.Empty, id, "8.0");
                ConfigurationProperties properties = new ConfigurationProperties("Main", id, string.Empty, new Version(8, 0),
                    ConfigurationsManager.GetConfigurationFilePath(finder, id));
                finder.SetConfiguration(properties);
                new ConfigurationDataLoader(key, context).SetActiveConfiguration(properties, false, finder);
                CameraDataManager cameras = (CameraDataManager)context.ActiveConfiguration.CameraDataManager;
                // BaseRegionSize is saved with the views and compared after loading.
                cameras.BaseRegionSize = new System.Drawing.Size(640, 480);
                cameras.AddNewCameraSetting(new RallaLia.Extensibility.KnowledgeObject.Camera.CameraViewProperties
                {
                    viewId = "Front", longitude = 10, latitude = 20, rotation = 30, zoom = 2,
                    target = N3DFactory.PrimitivesFactory.CreatePoint3D(1, 2, 3)
                });

                MemoryStream saved = new MemoryStream();
                new CameraDataSaver(key, context).SaveData(saved);
                // Without rewinding to 0 the loader would start reading at the end of what the
                // saver wrote.
                saved.Position = 0;

                CameraData loaded = null;
                // The loader reports its result through the event hub, not through a return value.
                // The listener keeps the CameraData carried by the DataReferenceLoaded event and
                // has to be registered before LoadData. If no event arrives, loaded stays null and
                // the first assertion throws.
                DataReferenceLoaded.Delegate listener = (sender, arguments) => loaded = arguments.ValueObject.LoadedData as CameraData;
                EventHubController.Instance[key].RegisterAsListenerForEvent(typeof(DataReferenceLoaded), listener);
                new CameraDataLoader(key, context).LoadData(saved, context.ActiveConfiguration, properties, "c.zmd");

                Assert.Equal(new System.Drawing.Size(640, 480), loaded.BaseRegionSize);
                var front = (RallaLia.Extensibility.KnowledgeObject.Camera.CameraViewProperties)loaded.CameraProperties["Front"];
                // All four numbers of the view round-trip: longitude 10, latitude 20, rotation 30
                // and zoom 2, with target Z 3.
                Assert.Equal(new[] { 10.0, 20, 30, 2 }, new[] { front.longitude, front.latitude, front.rotation, front.zoom });
                Assert.Equal(3, front.target.Z);
            }
        }

        [Fact]
        public void SecurityInformationIsReadBackAndAFileHoldingAnotherTypeIsRefused()
        {
            File.WriteAllText(Path.Combine(m_Folder, "configurationsList.xml"), EmptyList);
            FileFinder finder = new FileFinder(Path.Combine(m_Folder, "model.dko"), null);
            SecurityInfo info = new SecurityInfo { Is3koLocked = true, Password = "secret" };
            SecurityDataSaver.SaveSecurityInformation(finder, info);
            // Reads the information back for stored version 8.0; only the password is compared.
            Assert.Equal(info.Password, SecurityDataLoader.GetSecurityInformation(finder, new Version(8, 0)).Password);

            using (MemoryStream other = new MemoryStream())
            {
                // Replaces the security information file with a correctly serialized object of
                // another type, an ArrayList. The loader has to throw SerializationException
                // instead of returning data built from it.
                new BinaryFormatter().Serialize(other, new ArrayList { "secret" });
                finder.SaveStream(RallaLia.Extensibility.N3DServices.KOFiles.SecurityInformationFile, other);
            }
            Assert.Throws<SerializationException>(() => SecurityDataLoader.GetSecurityInformation(finder, new Version(8, 0)));
        }

        // Opens a context for an empty document in the test folder, as the programs do.
        private KnowledgeObjectContext OpenContext(RenderCanvas canvas, out object key, out FileFinder finder)
        {
            // Writes the empty list so the finder sees version 8.0. It then creates a new event
            // hub and passes its key to the part manager, the knowledge object and the context.
            // The key and finder are handed back so that tests can build loaders and savers, and
            // register listeners, on that same hub.
            File.WriteAllText(Path.Combine(m_Folder, "configurationsList.xml"), EmptyList);
            string ko = Path.Combine(m_Folder, "model.dko");
            key = EventHubController.Instance.CreateEventHub();
            finder = new FileFinder(ko, null);
            return new KnowledgeObjectContext(canvas, new PartManager(key, new ModelDataManager()), new Selection(),
                key, null, new ThreeKOKnowledgeObject(finder, ko, key), false, false);
        }

        // The selection controller a program gives the context.
        private class Selection : SelectionControllerBase, ISelectionController
        {
            /// <summary>
            /// Every member does nothing: the context only needs an object of the selection
            /// interface, not any selection behaviour.
            /// </summary>
            public void SelectAll() { }
            public void DeselectAll() { }
            public void SelectNode(IHierarchyNode node, bool multiselect) { }
            public void InvertSelection() { }
        }

        private static void Add(ZipArchive zip, string name, string content)
        {
            // In Create mode a ZipArchive allows one open entry at a time. Disposing the writer
            // flushes the text and closes the entry stream before the next entry is created.
            using (StreamWriter writer = new StreamWriter(zip.CreateEntry(name).Open()))
            {
                writer.Write(content);
            }
        }
    }
}
