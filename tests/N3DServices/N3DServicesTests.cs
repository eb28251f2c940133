/*
 * Exercises the 3D services layer: creating a GDI client with viewports, cameras and scenes, the
 * engine matrix proxy cast and the container module's factory registrations. Parts are built as
 * voxel model data, saved into a zipped .3ko through ModelDataManager and loaded back, and model
 * IDs are checked as parts are added and removed. KnowledgeFolder is shown to give the same
 * listing and contents from a Windows folder, a zip and a web folder served by a local
 * HttpListener, and the download cache is shown to merge entries from two instances on one folder.
 * Each test instance works in its own temp directory, deleted on Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.InversionOfControl;
using RallaLia.PKM.N3DServices;
using RallaLia.PKM.N3DServices.Source.InversionOfControl;
using Xunit;
using KnowledgeFolder = RallaLia.PKM.N3DServices.KnowledgeFolder.KnowledgeFolder;

namespace RallaLia.Tests.N3DServices
{
    public class N3DServicesTests : IDisposable
    {
        /// <summary>
        /// Shared factories used by every test to build points, rectangles, matrices, scenes,
        /// cameras and voxel spaces.
        /// </summary>
        private static readonly I3DPrimitivesFactory Primitives = N3DFactory.PrimitivesFactory;
        private static readonly I3DWorkspaceFactory Workspaces = N3DFactory.WorkspaceFactory;
        private readonly string m_Dir = Path.Combine(Path.GetTempPath(), "n3d-" + Guid.NewGuid().ToString("N"));

        public N3DServicesTests() { Directory.CreateDirectory(m_Dir); }

        public void Dispose() { Directory.Delete(m_Dir, true); }

        private static IClient CreateClient()
        {
            IClient client = N3DFactory.SetupFactory.CreateClient();
            // Creates a client on the GDI driver with a 320 by 240 surface; every viewport below
            // uses that size.
            client.InitializeByName("GDI", N3DFactory.SetupFactory.CreateDriverInfo(320, 240, true, false, 32));
            return client;
        }

        [Fact]
        public void SetupCreatesAClientWhoseViewportTakesACameraAndAScene()
        {
            using (IClient client = CreateClient())
            {
                Assert.True(client.Initialized);
                IViewport viewport = client.CreateViewport(Primitives.CreateRect2D(0, 0, 320, 240));
                ICamera camera = Workspaces.CreateCamera();
                camera.Id = "Front";
                IScene scene = Workspaces.CreateScene();
                scene.Id = "Model";

                viewport.ActiveCamera = camera;
                viewport.RenderScene = scene;

                Assert.Equal("Front", viewport.ActiveCamera.Id);
                Assert.Equal("Model", viewport.RenderScene.Id);
                Assert.Equal(320, viewport.Size.Width);
                // Exactly one viewport was created, so the client's collection holds just it.
                Assert.Equal(1, client.Viewports.Count);
            }
        }

        [Fact]
        public void ViewportsCompareByTheirZOrder()
        {
            using (IClient client = CreateClient())
            {
                IViewport back = client.CreateViewport(Primitives.CreateRect2D(0, 0, 320, 240));
                IViewport front = client.CreateViewport(Primitives.CreateRect2D(0, 0, 320, 240));
                back.Z = 1;
                front.Z = 2;
                // CompareTo orders viewports by Z, so the lower Z (1) sorts before the higher (2)
                // and gives -1.
                Assert.Equal(-1, back.CompareTo(front));
            }
        }

        [Fact]
        public void EngineMatrixCastToItsProxyKeepsItsValues()
        {
            // The proxy type is reached by its full name through reflection, and its explicit cast
            // operator is invoked as the static method op_Explicit.
            var cast = typeof(N3DFactory).Assembly.GetType("RallaLia.PKM.N3DServices.N3DProxies.Matrix4x4Proxy").GetMethod("op_Explicit");
            // The engine matrix is a pure translation by (1, 2, 3), so the proxy's translation
            // must read back those three values.
            var proxy = (IMatrix4x4)cast.Invoke(null, new object[] { global::Quaranor.Matrix4x4.Translation3D(1, 2, 3) });
            Assert.Equal(new[] { 1d, 2d, 3d }, proxy.Translation.ToArray());
        }

        [Fact]
        public void ContainerModuleRegistersTheFactories()
        {
            ContainerConfiguration configuration = new ContainerConfiguration();
            // Registers the module into a fresh configuration; the container built from it must
            // then resolve both factories.
            N3DServicesContainerConfigurationModule.RegisterInto(configuration);
            ContainerInstance container = new ContainerInstance(configuration);

            IPoint3D point = container.Resolve<I3DPrimitivesFactory>().CreatePoint3D(1, 2, 3);
            Assert.Equal(new[] { 1d, 2d, 3d }, point.ToArray());
            Assert.NotNull(container.Resolve<I3DWorkspaceFactory>().CreateScene());
        }

        private static IModelData CreatePart(ModelDataManager manager, string id, int size, IPoint3D location)
        {
            // The voxel space gets three different extents so width, height and depth cannot be
            // confused. For example, size 4 gives 4, 5 and 6.
            IVSpace space = Workspaces.CreateVSpace(Primitives.CreatePointInt3D(size, size + 1, size + 2), 0);
            space.AddDefaultPart(0);
            IVPixelCube vpc = Workspaces.CreateVPixelCube(space);
            IModelData modelData = ModelDataManager.CreateModelDataItem(vpc);
            // Registers the item under the given ID; the ID is the part's name in the saved file.
            manager.AddModelDataItem(modelData, id);
            IMatrix4x4 transform = Primitives.CreateMatrix4x4();
            // A translation-only transform places the part at location, which the load test reads
            // back as its world translation.
            transform.AddTranslation(location);
            new VoxelObject(modelData).SetWorldTransform(transform, false);
            return modelData;
        }

        [Fact]
        public void ModelSavedIntoA3koLoadsBackWithTheSameParts()
        {
            string path = Path.Combine(m_Dir, "model.3ko");
            ModelDataManager saved = new ModelDataManager();
            var expected = new Dictionary<string, VoxelObject>();
            using (IClient client = CreateClient())
            {
                IViewport viewport = client.CreateViewport(Primitives.CreateRect2D(0, 0, 320, 240));
                viewport.RenderScene = Workspaces.CreateScene();
                Workspace workspace = new Workspace(client, viewport);
                // Pump sits at (10, 20, 30) with size 4; Valve sits at (-1, 0, 2.5) with size 2.
                expected["Pump"] = new VoxelObject(CreatePart(saved, "Pump", 4, Primitives.CreatePoint3D(10, 20, 30)));
                expected["Valve"] = new VoxelObject(CreatePart(saved, "Valve", 2, Primitives.CreatePoint3D(-1, 0, 2.5)));
                // Only Pump is inserted into the workspace, yet both parts are saved and both are
                // expected on load, since Save writes every item the manager holds.
                workspace.Insert(expected["Pump"]);
                saved.Save(new KnowledgeFolder(path, KnowledgeFolder.FolderType.ZipFolder, null), workspace, true);
            }

            ModelDataManager loaded = new ModelDataManager();
            var shownWhileLoading = new List<string>();
            loaded.ProgressiveLoadingVoxelObjectCreated += (sender, e) =>
                shownWhileLoading.Add(((ModelDataManager.ProgressiveLoadingVoxelObjectCreatedEventArgs)e).ModelDataID);
            // Loads from the same zip with version 4.0 and null for the last two arguments.
            loaded.Load(new KnowledgeFolder(path, KnowledgeFolder.FolderType.ZipFolder, null), new Version(4, 0), null, null);

            Assert.Equal(new[] { "Pump", "Valve" }, shownWhileLoading.OrderBy(id => id));
            Assert.Equal(2, loaded.ModelDataItemCount);
            // Pump's world translation must come back as (10, 20, 30).
            Assert.Equal(new[] { 10d, 20d, 30d }, new VoxelObject(loaded.GetModelDataItem("Pump")).WorldTransform.Translation.ToArray());
            foreach (var pair in expected)
            {
                VoxelObject part = new VoxelObject(loaded.GetModelDataItem(pair.Key));
                // Whole transforms and width and depth are compared per part, so Valve's
                // fractional offset must survive the round trip too.
                Assert.Equal(pair.Value.WorldTransform.ToArray(), part.WorldTransform.ToArray());
                Assert.Equal(pair.Value.Size.Width, part.Size.Width);
                Assert.Equal(pair.Value.Size.Depth, part.Size.Depth);
            }
        }

        [Fact]
        public void SavingAgainDeletesFilesOfRemovedPartsAndKeepsTheOthers()
        {
            string path = Path.Combine(m_Dir, "model.3ko");
            ModelDataManager manager = new ModelDataManager();
            CreatePart(manager, "Pump", 4, Primitives.CreatePoint3D(0, 0, 0));
            CreatePart(manager, "Valve", 2, Primitives.CreatePoint3D(0, 0, 0));
            using (IClient client = CreateClient())
            {
                IViewport viewport = client.CreateViewport(Primitives.CreateRect2D(0, 0, 320, 240));
                viewport.RenderScene = Workspaces.CreateScene();
                Workspace workspace = new Workspace(client, viewport);
                // The first save writes Pump and Valve; the second, with false, runs after Valve
                // was removed and Gear added.
                manager.Save(new KnowledgeFolder(path, KnowledgeFolder.FolderType.ZipFolder, null), workspace, true);
                manager.RemoveModelDataItem("Valve");
                CreatePart(manager, "Gear", 3, Primitives.CreatePoint3D(0, 0, 0));
                manager.Save(new KnowledgeFolder(path, KnowledgeFolder.FolderType.ZipFolder, null), workspace, false);
            }

            var files = new KnowledgeFolder(path, KnowledgeFolder.FolderType.ZipFolder, null).Files(string.Empty);
            // Only Gear.ngn and Pump.ngn remain, so the second save deleted Valve's file and kept
            // Pump's.
            Assert.Equal(new[] { "Gear.ngn", "Pump.ngn" }, files.Where(name => name.EndsWith(".ngn")).OrderBy(name => name));
        }

        [Fact]
        public void NewModelIdsSkipIdsInUseAndRemovedOnes()
        {
            ModelDataManager manager = new ModelDataManager();
            // A null ID asks the manager to assign the next one.
            Func<string> add = () => manager.AddModelDataItem(
                ModelDataManager.CreateModelDataItem(Workspaces.CreateVPixelCube(Workspaces.CreateVSpace())), null);

            Assert.Equal("1", add());
            Assert.Equal("2", add());
            manager.RemoveModelDataItem("1");
            // After "1" is removed, the next ID is "3", not "1": removed IDs are not handed out
            // again.
            Assert.Equal("3", add());
            Assert.False(manager.ContainsModelDataItem("1"));
            // Adding under an ID already in use ("2") throws ArgumentException.
            Assert.Throws<ArgumentException>(() => manager.AddModelDataItem(
                ModelDataManager.CreateModelDataItem(Workspaces.CreateVPixelCube(Workspaces.CreateVSpace())), "2"));
        }

        [Fact]
        public void KnowledgeFolderReadsTheSameFilesFromAFolderAndFromItsZip()
        {
            string folder = Path.Combine(m_Dir, "model.dko");
            var files = new Dictionary<string, string> { { "About.xml", "<about/>" }, { "parts/Pump.txt", "pump data" } };
            string zipPath = Path.Combine(m_Dir, "model.3ko");
            // This ZipFile is the services' own zip writer, which adds entries through
            // AddInnerFile; the same files are also written to disk under folder.
            ZipFile zip = new ZipFile(zipPath);
            foreach (var file in files)
            {
                string onDisk = Path.Combine(folder, file.Key.Replace('/', Path.DirectorySeparatorChar));
                Directory.CreateDirectory(Path.GetDirectoryName(onDisk));
                File.WriteAllText(onDisk, file.Value);
                zip.AddInnerFile(file.Key, new MemoryStream(Encoding.UTF8.GetBytes(file.Value)));
            }

            foreach (KnowledgeFolder knowledgeFolder in new[] {
                new KnowledgeFolder(folder, KnowledgeFolder.FolderType.WindowsFolder, null),
                new KnowledgeFolder(zipPath, KnowledgeFolder.FolderType.ZipFolder, null) })
            {
                // Files lists only the top level, so About.xml appears there and Pump.txt only
                // under parts.
                Assert.Equal(new[] { "About.xml" }, knowledgeFolder.Files(string.Empty));
                Assert.Equal(new[] { "parts" }, knowledgeFolder.Directories(string.Empty));
                Assert.True(knowledgeFolder.IsDirectory("parts"));
                Assert.Equal(new[] { "Pump.txt" }, knowledgeFolder.Files("parts"));
                // "pump data" is 9 bytes in UTF-8, so both folder kinds must report that size.
                Assert.Equal(9, knowledgeFolder.FileSize("parts/Pump.txt"));
                // The ".\" prefix and backslash form must resolve to the same About.xml in both
                // the folder and the zip.
                using (StreamReader reader = new StreamReader(knowledgeFolder.OpenFile(@".\About.xml")))
                {
                    Assert.Equal("<about/>", reader.ReadToEnd());
                }
            }
        }

        [Fact]
        public void SavingFromAStreamThatCannotSeekKeepsTheOldFile()
        {
            File.WriteAllText(Path.Combine(m_Dir, "About.xml"), "<about/>");
            File.WriteAllText(Path.Combine(m_Dir, "Other.xml"), "<other/>");
            KnowledgeFolder folder = new KnowledgeFolder(m_Dir, KnowledgeFolder.FolderType.WindowsFolder, null);
            using (Stream source = folder.OpenFile("Other.xml"))
            {
                // Saving from a stream that OpenFile returned on the same folder throws
                // NotSupportedException, and the target file keeps its old content.
                Assert.Throws<NotSupportedException>(() => folder.SaveFile("About.xml", source));
            }
            Assert.Equal("<about/>", File.ReadAllText(Path.Combine(m_Dir, "About.xml")));
        }

        [Fact]
        public void DownloadCachesOnTheSameFolderKeepEachOthersFiles()
        {
            // The trailing separator is included in the folder path handed to the cache.
            string folder = Path.Combine(m_Dir, "cache") + Path.DirectorySeparatorChar;
            string file = Path.Combine(m_Dir, "About.xml");
            File.WriteAllText(file, "<about/>");

            // Two programs using the same cache folder each add a file.
            var first = new RallaLia.PKM.N3DServices.KnowledgeFolder.DownloadCache(folder);
            var second = new RallaLia.PKM.N3DServices.KnowledgeFolder.DownloadCache(folder);
            first.AddFile("http://server/a/About.xml", file);
            second.AddFile("http://server/b/About.xml", file);

            // A third instance opened afterwards must see both URLs, so the second instance's
            // write did not drop the first one's entry.
            var reopened = new RallaLia.PKM.N3DServices.KnowledgeFolder.DownloadCache(folder);
            Assert.True(reopened.ContainsFile("http://server/a/About.xml"));
            Assert.True(reopened.ContainsFile("http://server/b/About.xml"));
        }

        [Fact]
        public void KnowledgeFolderReadsAWebFolderThroughItsFileListing()
        {
            string folder = Path.Combine(m_Dir, "site", "model");
            Directory.CreateDirectory(Path.Combine(folder, "parts"));
            File.WriteAllText(Path.Combine(folder, "About.xml"), "<about/>");
            File.WriteAllText(Path.Combine(folder, "parts", "Pump.txt"), "pump data");
            // Writes the file listing into the folder; the web folder reads its directory
            // structure from that listing, since HTTP here offers no directory listing.
            RallaLia.PKM.N3DServices.KnowledgeFolder.Version4FileListing.Generate(new KnowledgeFolder(folder, KnowledgeFolder.FolderType.WindowsFolder, null));

            // A random port between 20000 and 40000 makes a clash with another listener less
            // likely.
            int port = new Random().Next(20000, 40000);
            string root = "http://localhost:" + port + "/";
            using (HttpListener listener = new HttpListener())
            {
                listener.Prefixes.Add(root);
                listener.Start();
                new Thread(() =>
                {
                    while (listener.IsListening)
                    {
                        HttpListenerContext context;
                        // Disposing the listener makes GetContext throw HttpListenerException,
                        // which ends the serving thread.
                        try { context = listener.GetContext(); } catch (HttpListenerException) { return; }
                        string file = Path.Combine(m_Dir, "site", context.Request.Url.AbsolutePath.TrimStart('/'));
                        context.Response.StatusCode = File.Exists(file) ? 200 : 404;
                        if (File.Exists(file))
                        {
                            byte[] data = File.ReadAllBytes(file);
                            context.Response.ContentLength64 = data.Length;
                            context.Response.OutputStream.Write(data, 0, data.Length);
                        }
                        context.Response.Close();
                    }
                }) { IsBackground = true }.Start();

                KnowledgeFolder web = new KnowledgeFolder(root + "model/", KnowledgeFolder.FolderType.WebFolder, string.Empty);
                // The listing file itself is served from the folder too, so it is filtered out
                // before comparing.
                Assert.Equal(new[] { "About.xml" }, web.Files(string.Empty).Where(name => name != "FileListing.zmd"));
                Assert.Equal(new[] { "Pump.txt" }, web.Files("parts"));
                // The size comes through the web folder as 9, matching the 9 bytes of "pump data"
                // on disk.
                Assert.Equal(9, web.FileSize("parts/Pump.txt"));
                using (StreamReader reader = new StreamReader(web.OpenFile("parts/Pump.txt")))
                {
                    Assert.Equal("pump data", reader.ReadToEnd());
                }
            }
        }
    }
}
