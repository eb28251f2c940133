/*
 * Drives the animation manager through its event hub against a minimal document. The constructor
 * builds a temporary folder with an empty configurations list, a single 8×8×8 voxel part named
 * Base under a hierarchy root, and an active configuration, then raises the load and activation
 * events a host would. Tests raise command events through Raise, build animations with
 * CreateAnimationWithFrames and read key-frame times back in seconds with Times. The delete test
 * runs its body in a separate AppDomain and returns results as domain data; the explorer tests
 * dock controls in a shown form; the AVI test checks header fields at fixed byte offsets.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using RallaLia.Extensibility;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;
using RallaLia.Extensibility.Plugins;
using RallaLia.Extensibility.Producer;
using RallaLia.Extensibility.Producer.Tasks;
using RallaLia.Extensibility.Producer.UserInterfaces;
using RallaLia.PKM.Animation;
using RallaLia.PKM.Animation.Events;
using RallaLia.PKM.Animation.Export.Exporters.AVI;
using RallaLia.PKM.DialogManagement;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.DataTransport;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events;
using RallaLia.PKM.Framework.FileManagement;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.Selection;
using RallaLia.PKM.N3DServices;
using Xunit;

namespace RallaLia.Tests.Animation
{
    public class AnimationTests : IDisposable
    {
        /// <summary>
        /// Written as configurationsList.xml before the finder exists; its 8.0 version matches the
        /// version the Main configuration is added with below.
        /// </summary>
        private const string EmptyList =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?><configurationsList:configurations " +
            "xmlns:configurationsList=\"urn:rallalia:pkm:configurationsList\"><configurationsList:metadata version=\"8.0\" /></configurationsList:configurations>";

        /// <summary>
        /// Per instance, so every test, including the fixture built inside another AppDomain, gets
        /// its own folder.
        /// </summary>
        private readonly string m_Folder = Path.Combine(Path.GetTempPath(), "anim-" + Guid.NewGuid().ToString("N"));
        private readonly RenderCanvas m_Canvas;
        private readonly KnowledgeObjectContext m_Context;
        private readonly EventHub m_Hub;
        private readonly AnimationManager m_Manager;
        /// <summary>
        /// Holds the handler object the constructor creates by reflection, keeping a reference to
        /// it for the fixture's lifetime.
        /// </summary>
        private readonly object m_FlowStates;

        public AnimationTests()
        {
            Directory.CreateDirectory(m_Folder);
            File.WriteAllText(Path.Combine(m_Folder, "configurationsList.xml"), EmptyList);
            string ko = Path.Combine(m_Folder, "model.dko");
            // The key created here identifies the event hub every event below goes through; m_Hub
            // is fetched with it.
            object key = EventHubController.Instance.CreateEventHub();
            FileFinder finder = new FileFinder(ko, null);
            m_Canvas = new RenderCanvas();
            // One part's voxel data, as the model data manager holds it once loaded.
            ModelDataManager models = new ModelDataManager();
            IVSpace space = N3DFactory.WorkspaceFactory.CreateVSpace(N3DFactory.PrimitivesFactory.CreatePointInt3D(8, 8, 8), 1);
            space.AddDefaultPart(1);
            // The model item is registered under "1", the same id as the part list's vpcID and the
            // GetPart calls below.
            models.AddModelDataItem(ModelDataManager.CreateModelDataItem(N3DFactory.WorkspaceFactory.CreateVPixelCube(space)), "1");
            ThreeKOKnowledgeObject document = new ThreeKOKnowledgeObject(finder, ko, key);
            // Where the document was opened from (key frames' sounds are found beside it).
            document.KnowledgeObjectOriginalLocation = ko;
            m_Context = new KnowledgeObjectContext(m_Canvas, new PartManager(key, models), new Selection(),
                key, null, document, false, false);
            // One id ties together the configuration added to the finder, its properties, the
            // finder's active configuration and the loader's active configuration.
            Guid id = Guid.NewGuid();
            new ConfigurationsManager(finder).AddConfiguration("Main", string.Empty, id, "8.0");
            ConfigurationProperties properties = new ConfigurationProperties("Main", id, string.Empty, new Version(8, 0),
                ConfigurationsManager.GetConfigurationFilePath(finder, id));
            finder.SetConfiguration(properties);
            new ConfigurationDataLoader(key, m_Context).SetActiveConfiguration(properties, false, finder);
            ((HierarchyDataManager)m_Context.ActiveConfiguration.HierarchyDataManager).HierarchyRoot =
                new HierarchyBranchNode("model.dko", "model.dko", null, false, key, m_Context);
            m_Hub = EventHubController.Instance[key];
            // The part under the root, as the parts and hierarchy loaders make it.
            finder.SaveStream(KOFiles.PartsList, new MemoryStream(System.Text.Encoding.UTF8.GetBytes(
                "<?xml version=\"1.0\" encoding=\"utf-8\"?><parts:Parts xmlns:parts=\"urn:rallalia:pkm:parts\"><parts:Part name=\"Base\" vpcID=\"1\" order=\"0\" /></parts:Parts>")));
            PartManager parts = (PartManager)m_Context.PartManager;
            // Loading needs the part list saved just above; the part is then wrapped in a
            // hierarchy node and linked both ways with the root.
            parts.LoadParts(finder);
            HierarchyBranchNode root = (HierarchyBranchNode)m_Context.HierarchyRoot;
            HierarchyPartNode node = new HierarchyPartNode("1", parts.GetPart("1"), root, key);
            ((Part)parts.GetPart("1")).SetParentPartNode(node);
            root.Children.Add(node);
            // The session's handler that shows the flow states a key frame refers to.
            m_FlowStates = Activator.CreateInstance(typeof(RallaLia.PKM.Flows.Common.InversionOfControl.FlowsCommonContainerConfigurationModule).Assembly.GetType(
                "RallaLia.PKM.Flows.Common.ApplyFlowStateReferencesCommandHandler"), m_Context.ActiveConfiguration.FlowManager, m_Hub);
            // What the animation loader reports for a configuration that has no animations yet.
            m_Hub.Events[typeof(DataReferenceLoaded)].Invoke(this, new DataReferenceLoaded.Arguments(new DataReferenceLoaded.Arguments.Values(
                "animations", new System.Collections.Generic.Dictionary<string, IKeyFrameDictionary>(), null, m_Context)));
            // The Producer makes one animation manager per event hub; the host then activates the context.
            m_Manager = new AnimationManager(key);
            m_Hub.Events[typeof(ContextActivated)].Invoke(this,
                new ContextActivated.Arguments(new ContextActivated.Arguments.Values(m_Context, null)));
        }

        /// <summary>
        /// Disposes the manager, context and canvas in the reverse of their creation order, then
        /// deletes the folder and everything written to it.
        /// </summary>
        public void Dispose()
        {
            m_Manager.Dispose();
            m_Context.Dispose();
            m_Canvas.Dispose();
            Directory.Delete(m_Folder, true);
        }

        [Fact]
        public void CreateDuplicateAndReverseCommandsAddAnimations()
        {
            // Frames at 0, 1 and 3 s; the reverse below mirrors them within the 3 s length.
            IKeyFrameDictionary animation = CreateAnimationWithFrames(0, 1, 3);

            Raise(typeof(DuplicateAnimation), new DuplicateAnimation.Arguments(new DuplicateAnimation.Arguments.Values(animation.ID)));
            // The copy is found by name; it must have its own ID but the same frame times.
            IKeyFrameDictionary copy = Named("Animation 2");
            Assert.NotEqual(animation.ID, copy.ID);
            Assert.Equal(new[] { 0.0, 1, 3 }, Times(copy));

            Raise(typeof(CreateReverseAnimation), new CreateReverseAnimation.Arguments(new CreateReverseAnimation.Arguments.Values(animation.ID)));
            // Reversing maps each time t to 3 − t: 0→3, 1→2, 3→0, which sorted gives 0, 2, 3.
            Assert.Equal(new[] { 0.0, 2, 3 }, Times(Named("Animation Reverse")));
            // Original, copy and reverse: three animations in the manager.
            Assert.Equal(3, m_Manager.KeyFrameDictionaries.Count);

        }

        [Fact]
        public void DeletingAsksFirstThenRemovesKeyFramesAndTheCurrentAnimation()
        {
            // The confirmation keeps its "don't show again" choices per program: run as one.
            string folder = Path.Combine(Path.GetTempPath(), "RallaLiaAnimationHost");
            // The host executable is built once and kept in a fixed temp folder, so later runs
            // reuse it.
            Directory.CreateDirectory(folder);
            if (!File.Exists(Path.Combine(folder, "AnimationHost.exe")))
            {
                // AssemblyBuilderAccess.Save is needed to write the assembly to disk; its only
                // method, Main, just returns.
                AssemblyBuilder program = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("AnimationHost"), AssemblyBuilderAccess.Save, folder);
                TypeBuilder type = program.DefineDynamicModule("AnimationHost.exe", "AnimationHost.exe").DefineType("AnimationHost");
                MethodBuilder main = type.DefineMethod("Main", MethodAttributes.Public | MethodAttributes.Static, typeof(void), Type.EmptyTypes);
                main.GetILGenerator().Emit(OpCodes.Ret);
                type.CreateType();
                // SetEntryPoint makes the saved file an executable that ExecuteAssembly can run.
                program.SetEntryPoint(main);
                program.Save("AnimationHost.exe");
            }
            // ApplicationBase is the test output folder, so the new domain resolves the same
            // assemblies this test uses.
            AppDomain domain = AppDomain.CreateDomain("AnimationHost", null,
                new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });
            try
            {
                // Running the empty Main makes AnimationHost.exe the new domain's entry assembly
                // before any test code runs there.
                domain.ExecuteAssembly(Path.Combine(folder, "AnimationHost.exe"));
                // DoCallBack needs a static method; DeleteInProgram passes its results back only
                // through the domain's data slots.
                domain.DoCallBack(DeleteInProgram);
                // The boxed 1 is compared with the object GetData returns; when DeleteInProgram
                // threw, this slot holds the exception text, so the failure shows it.
                Assert.Equal((object)1, domain.GetData("left"));
                // The second animation had frames at 0 and 2 s; deleting the selected 2 s frame
                // leaves "0".
                Assert.Equal("0", domain.GetData("framesLeft"));
                Assert.Equal(true, domain.GetData("deletedTheCurrentOne"));
            }
            finally
            {
                // Unloaded even on failure, discarding the statics the fixture set in that domain.
                AppDomain.Unload(domain);
            }
        }

        private static void DeleteInProgram()
        {
            try {
            // The whole fixture is built inside this domain; the test instance in the default
            // domain is not used here.
            using (AnimationTests test = new AnimationTests())
            {
                IKeyFrameDictionary first = test.CreateAnimationWithFrames(0, 1);
                // Made last, so the second animation is the current one, which both deletes below
                // are expected to act on.
                IKeyFrameDictionary second = test.CreateAnimationWithFrames(0, 2);
                // Answered once for good: the questions are not asked again and the answer is Yes.
                foreach (string question in new[] { "DeleteAnimationWarning", "ConfirmDeleteKeyFrame" })
                {
                    // Each question gets a preference only if none exists, so reruns in one
                    // process add no duplicates.
                    if (!DoNotShowAgainDialog.DialogManager.Contains(question))
                    {
                        DoNotShowAgainDialog.DialogManager.Add(new DialogViewPreference(question));
                    }
                }
                // Selects the 2 s frame for the key-frame delete raised next.
                test.m_Manager.SelectedTimeSpans = new System.Collections.Generic.List<TimeSpan> { TimeSpan.FromSeconds(2) };
                test.Raise(typeof(InitializeDeleteKeyFrame), new InitializeDeleteKeyFrame.Arguments(new InitializeDeleteKeyFrame.Arguments.Values()));
                // Frame times are joined with spaces so the result crosses the domain boundary as
                // a string.
                AppDomain.CurrentDomain.SetData("framesLeft", string.Join(" ", Times(second)));
                string deleted = null;
                // Captures the ID carried by the deletion event so it can be compared with the
                // second animation's ID.
                test.m_Hub.RegisterAsListenerForEvent(typeof(AnimationDeleted),
                    new AnimationDeleted.Delegate((s, a) => deleted = a.ValueObject.AnimationID));
                test.Raise(typeof(InitializeDeleteAnimation), new InitializeDeleteAnimation.Arguments(new InitializeDeleteAnimation.Arguments.Values()));
                // True only when the second animation was the one deleted and the first is now the
                // sole animation.
                AppDomain.CurrentDomain.SetData("deletedTheCurrentOne", deleted == second.ID
                    && test.m_Manager.KeyFrameDictionaries.Values.Cast<IKeyFrameDictionary>().Single() == first);
                AppDomain.CurrentDomain.SetData("left", test.m_Manager.KeyFrameDictionaries.Count);
            }
            } catch (Exception e) { AppDomain.CurrentDomain.SetData("left", e.ToString()); }
        }

        [Fact]
        public void TheExplorerListsTheAnimationsTheCommandsMake()
        {
            using (System.Windows.Forms.Form window = new System.Windows.Forms.Form())
            {
                // The Producer docks both in its window, made before a document opens.
                var explorer = new RallaLia.PKM.Animation.UserInterface.Windows.TreeView.AnimationTreeExplorer(m_Manager);
                var timeline = new RallaLia.PKM.Animation.UserInterface.Windows.Timeline.AnimationTimeline(m_Manager);
                window.Controls.Add(explorer);
                window.Controls.Add(timeline);
                window.Show();
                explorer.RegisterForEventNotification(m_Context.EventHubKey);
                timeline.RegisterForEventNotification(m_Context.EventHubKey);
                // Activation is raised again because the controls registered after the
                // constructor's activation.
                m_Hub.Events[typeof(ContextActivated)].Invoke(this,
                    new ContextActivated.Arguments(new ContextActivated.Arguments.Values(m_Context, null)));

                Raise(typeof(CreateAnimation), new CreateAnimation.Arguments(new CreateAnimation.Arguments.Values("Animation")));
                // The same requested name twice: the second animation becomes "Animation 2".
                Raise(typeof(CreateAnimation), new CreateAnimation.Arguments(new CreateAnimation.Arguments.Values("Animation")));
                // Processes pending window messages so the tree shows the created animations
                // before it is read.
                System.Windows.Forms.Application.DoEvents();
                System.Windows.Forms.TreeView tree = Find<System.Windows.Forms.TreeView>(explorer);
                // With no key frames, each node shows a zero length, 00:00.0.
                Assert.Equal(new[] { "Animation (00:00.0)", "Animation 2 (00:00.0)" }, tree.Nodes.Cast<System.Windows.Forms.TreeNode>().Select(n => n.Text).ToArray());
            }
        }

        [Fact]
        public void TheExplorerDropsAnAnimationDeletedWhileNoneIsSelected()
        {
            using (System.Windows.Forms.Form window = new System.Windows.Forms.Form())
            {
                var explorer = new RallaLia.PKM.Animation.UserInterface.Windows.TreeView.AnimationTreeExplorer(m_Manager);
                window.Controls.Add(explorer);
                window.Show();
                explorer.RegisterForEventNotification(m_Context.EventHubKey);
                m_Hub.Events[typeof(ContextActivated)].Invoke(this,
                    new ContextActivated.Arguments(new ContextActivated.Arguments.Values(m_Context, null)));
                Raise(typeof(CreateAnimation), new CreateAnimation.Arguments(new CreateAnimation.Arguments.Values("Animation")));
                Raise(typeof(CreateAnimation), new CreateAnimation.Arguments(new CreateAnimation.Arguments.Values("Animation")));

                // No animation selected, then the first one is deleted.
                Raise(typeof(AnimationSelected), new AnimationSelected.Arguments(new AnimationSelected.Arguments.Values(null)));
                // Deletes the first animation by ID while the selection is empty.
                Raise(typeof(AnimationDeleted), new AnimationDeleted.Arguments(new AnimationDeleted.Arguments.Values(Named("Animation").ID)));
                System.Windows.Forms.Application.DoEvents();
                System.Windows.Forms.TreeView tree = Find<System.Windows.Forms.TreeView>(explorer);
                // Only the remaining animation's node is left.
                Assert.Equal(new[] { "Animation 2 (00:00.0)" }, tree.Nodes.Cast<System.Windows.Forms.TreeNode>().Select(n => n.Text).ToArray());
            }
        }

        /// <summary>
        /// Depth-first over child controls in order; the parent itself is never tested, and null
        /// means no match.
        /// </summary>
        private static T Find<T>(System.Windows.Forms.Control parent) where T : System.Windows.Forms.Control
        {
            foreach (System.Windows.Forms.Control child in parent.Controls)
            {
                T found = child as T ?? Find<T>(child);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        [Fact]
        public void CopiedKeyFramesArePastedAtTheNewTimeAndCutOnesLeaveTheAnimation()
        {
            IKeyFrameDictionary animation = CreateAnimationWithFrames(0, 1, 2);
            m_Manager.SelectedTimeSpans = new System.Collections.Generic.List<TimeSpan> { TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(2) };
            Raise(typeof(InitializeCopyKeyFrame), new InitializeCopyKeyFrame.Arguments(new InitializeCopyKeyFrame.Arguments.Values()));
            // The copied frames keep their spacing from the earliest one: pasting at 5 s puts 1 s
            // at 5 and 2 s at 6.
            Raise(typeof(InitializePasteKeyFrame), new InitializePasteKeyFrame.Arguments(new InitializePasteKeyFrame.Arguments.Values(TimeSpan.FromSeconds(5))));
            Assert.Equal(new[] { 0.0, 1, 2, 5, 6 }, Times(animation));

            m_Manager.SelectedTimeSpans = new System.Collections.Generic.List<TimeSpan> { TimeSpan.FromSeconds(5) };
            // Cutting the 5 s frame removes it, leaving 0, 1, 2 and 6.
            Raise(typeof(InitializeCutKeyFrame), new InitializeCutKeyFrame.Arguments(new InitializeCutKeyFrame.Arguments.Values()));
            Assert.Equal(new[] { 0.0, 1, 2, 6 }, Times(animation));
            // The clipboard now holds just the cut frame, so pasting at 8 s adds one frame there.
            Raise(typeof(InitializePasteKeyFrame), new InitializePasteKeyFrame.Arguments(new InitializePasteKeyFrame.Arguments.Values(TimeSpan.FromSeconds(8))));
            Assert.Equal(new[] { 0.0, 1, 2, 6, 8 }, Times(animation));
        }

        [Fact]
        public void AviExportWritesAnUncompressedAviOfEveryFrame()
        {
            // Frames at 0 and 1 s give the 1 s length the frame count below is derived from.
            CreateAnimationWithFrames(0, 1);
            string file = Path.Combine(m_Folder, "out.avi");
            using (AVIExporter exporter = new AVIExporter(m_Manager, new Host(m_Context)))
            {
                exporter.AVISettings.OutputFilename = file;
                // 64×48 at 10 frames a second; the header fields asserted below must carry these
                // values.
                exporter.AVISettings.TargetWidth = 64;
                exporter.AVISettings.TargetHeight = 48;
                exporter.AVISettings.FrameRate = 10;
                exporter.ExecuteExport();
            }

            byte[] avi = File.ReadAllBytes(file);
            Assert.Equal("RIFF", System.Text.Encoding.ASCII.GetString(avi, 0, 4));
            // RIFF's size field counts every byte after the tag and itself.
            Assert.Equal(avi.Length - 8, BitConverter.ToInt32(avi, 4));
            Assert.Equal("AVI ", System.Text.Encoding.ASCII.GetString(avi, 8, 4));
            // 1 s at 10 frames a second: frames at 0.1 s ... 1.1 s (the last one shows the end).
            Assert.Equal(11, BitConverter.ToInt32(avi, 48));
            // The main AVI header starts at 32, after the RIFF, hdrl list and avih headers; width
            // sits at 64 and height at 68, with the total frame count at 48.
            Assert.Equal(64, BitConverter.ToInt32(avi, 64));
            Assert.Equal(48, BitConverter.ToInt32(avi, 68));
            // Offset 112 is the first stream header's handler code; DIB means uncompressed frames.
            Assert.Equal("DIB ", System.Text.Encoding.ASCII.GetString(avi, 112, 4));
        }

        /// <summary>
        /// Creates an animation with the default name, takes it from the manager as the current
        /// one, adds a key frame at each given time and checks that the times read back equal the
        /// input in order, so callers pass ascending times.
        /// </summary>
        private IKeyFrameDictionary CreateAnimationWithFrames(params double[] seconds)
        {
            Raise(typeof(CreateAnimation), new CreateAnimation.Arguments(new CreateAnimation.Arguments.Values("Animation")));
            IKeyFrameDictionary animation = m_Manager.CurrentKeyFrameDictionary;
            foreach (double s in seconds)
            {
                m_Manager.InvokeCreateOrUpdateKeyFrame(TimeSpan.FromSeconds(s));
            }
            Assert.Equal(seconds, Times(animation));
            return animation;
        }

        private IKeyFrameDictionary Named(string name)
        {
            // Single throws if no animation or more than one carries the name.
            return m_Manager.KeyFrameDictionaries.Values.Cast<IKeyFrameDictionary>().Single(a => a.Name == name);
        }

        private static double[] Times(IKeyFrameDictionary animation)
        {
            // Times in the order the dictionary enumerates its keys.
            return animation.Keys.Cast<TimeSpan>().Select(t => t.TotalSeconds).ToArray();
        }

        private void Raise(Type eventType, IEventArgument arguments)
        {
            // The fixture is the sender of every event raised this way.
            m_Hub.Events[eventType].Invoke(this, arguments);
        }

        // The selection controller a program gives the context.
        private class Selection : SelectionControllerBase, ISelectionController
        {
            /// <summary>
            /// All four members do nothing.
            /// </summary>
            public void SelectAll() { }
            public void DeselectAll() { }
            public void SelectNode(RallaLia.Extensibility.KnowledgeObject.Hierarchy.IHierarchyNode node, bool multiselect) { }
            public void InvertSelection() { }
        }

        // The Producer window's part the exporter uses: the context and the display toggles.
        private sealed class Host : IProducerHost
        {
            /// <summary>
            /// The exporter gets the context from here; every other service property returns null
            /// and the toggles are plain auto-properties.
            /// </summary>
            private readonly IKnowledgeObjectContext m_Context;

            public Host(IKnowledgeObjectContext context)
            {
                m_Context = context;
            }

            public IKnowledgeObjectContext Context { get { return m_Context; } }
            IPluginLoader IHost.PluginLoader { get { return null; } }
            public IServicePool ServicePool { get { return null; } }
            public I3DFactory N3DFactory { get { return null; } }
            public IProducerModelWindow ModelWindow { get { return null; } }
            public IProducerWindow ConfigurationWindow { get { return null; } }
            public ISession CurrentSession { get { return null; } }
            public IProducerPluginLoader PluginLoader { get { return null; } }
            public bool GridVisibility { get; set; }
            public bool DisplayFrameVisibility { get; set; }
            public bool PartGizmoEnabled { get; set; }
            public ITaskUIManager TaskUIManager { get { return null; } }
        }
    }
}
