/*
 * Checks behaviour of a real configuration opened in the viewer control. Each test changes the
 * configuration through the context's managers and then either saves and reopens it or checks the
 * animation engine, labels, callouts, cameras or start-up state. Open sets the control's Filename
 * and then CurrentConfiguration while a WinForms timer closes any modal dialog and records its
 * texts, so an error dialog fails the test instead of blocking it. Open then reads the control's
 * non-public context through reflection. Saving tests extract the sample into a per-instance
 * folder, save with the nested Saver, zip the folder as saved.3ko and open that in a second
 * control.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.KnowledgeObject.Camera;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Parts;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.DataTransport;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.Extensibility.Plugins.Tasks;
using RallaLia.PKM.Framework.FileManagement;
using RallaLia.PKM.Framework.FileManagement.FileSaving;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Engine;
using RallaLia.PKM.Framework.ObjectManagement.CalloutManagement;
using RallaLia.PKM.Framework.ObjectManagement.CameraManagement;
using RallaLia.PKM.Framework.ObjectManagement.ConstraintManagement;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.ObjectManagement.LinkManagement;
using RallaLia.PKM.Framework.ObjectManagement.TaskManagement;
using RallaLia.PKM.N3DServices;
using Xunit;
using ZipFile = System.IO.Compression.ZipFile;
using MobilizerControl = RallaLia.PKM.Mobilizer.Mobilizer;

namespace RallaLia.Tests.Framework
{
    // Works on the first configuration of the viewer tests' sample knowledge object, opened in the viewer control.
    [Collection("Mobilizer")]
    public class SavedConfigurationTests : IDisposable
    {
        /// <summary>
        /// Name of the configuration every test opens; Open sets it only after the file name.
        /// </summary>
        private const string Configuration = "Configuration1";
        /// <summary>
        /// xUnit creates one instance for each test, so each test gets its own folder, which
        /// Dispose deletes recursively.
        /// </summary>
        private readonly string m_Folder = Path.Combine(Path.GetTempPath(), "fwc-" + Guid.NewGuid().ToString("N"));

        public SavedConfigurationTests()
        {
            Directory.CreateDirectory(m_Folder);
        }

        public void Dispose()
        {
            Directory.Delete(m_Folder, true);
        }

        private static string Sample
        {
            // Resolved from the test binaries' folder: one level up, then
            // Mobilizer/Data/sample.3ko. Tests open this archive directly but save only into an
            // extracted copy of it.
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "Mobilizer", "Data", "sample.3ko"); }
        }

        // Opens the configuration; a dialog the viewer shows meanwhile (an error) is closed and fails the test.
        private static KnowledgeObjectContext Open(MobilizerControl mobilizer, string archive)
        {
            var dialogs = new List<string>();
            var timer = new Timer { Interval = 50 };
            // A modal dialog runs its own message loop and WinForms timers keep ticking inside it,
            // so this handler runs even while a dialog blocks the property setters. Every 50 ms it
            // closes each modal form and records its texts.
            timer.Tick += delegate
            {
                // ToList takes a snapshot first, because closing a form changes
                // Application.OpenForms while it is being enumerated.
                foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                {
                    // All texts of one dialog go on one line, separated by |.
                    dialogs.Add(string.Join("|", Texts(form)));
                    form.Close();
                }
            };
            timer.Start();
            try
            {
                // The file name is set before the configuration name, as the configuration is
                // chosen from the file just opened.
                mobilizer.Filename = archive;
                mobilizer.CurrentConfiguration = Configuration;
            }
            finally { timer.Stop(); }
            // Any recorded dialog fails the test here, with one dialog's texts on each line of the
            // message.
            Assert.True(dialogs.Count == 0, string.Join("\n", dialogs));
            // The context property is not public, so reflection reads it from the instance. If the
            // property is renamed, GetProperty returns null and this line throws.
            return (KnowledgeObjectContext)typeof(MobilizerControl).GetProperty("KnowledgeObjectContext",
                BindingFlags.Instance | BindingFlags.NonPublic).GetValue(mobilizer, null);
        }

        private static IEnumerable<string> Texts(Control root)
        {
            // Depth-first: a control's own text comes before each child's subtree, in control
            // order.
            yield return root.Text;
            foreach (Control child in root.Controls)
                foreach (string text in Texts(child)) yield return text;
        }

        private static IHierarchyPartNode Cover(KnowledgeObjectContext context)
        {
            // Only top-level children are searched, and Single throws unless exactly one of them
            // is named Cover.
            return context.HierarchyRoot.Children.Values.Cast<IHierarchyPartNode>().Single(n => n.Name == "Cover");
        }

        [Fact]
        public void AConfigurationSavedBackIsLoadedWithTheSameObjects()
        {
            string folder = Path.Combine(m_Folder, "ko");
            // The saver needs a writable working folder, so the sample is extracted; the first
            // control still opens the original archive.
            ZipFile.ExtractToDirectory(Sample, folder);
            string saved = Path.Combine(m_Folder, "saved.3ko");
            TimeSpan length;
            using (var mobilizer = new MobilizerControl())
            {
                KnowledgeObjectContext context = Open(mobilizer, Sample);
                IHierarchyPartNode cover = Cover(context);
                var configuration = context.ActiveConfiguration;
                // Keeps the length of the sample's only animation to compare after reloading.
                // Single fails if the sample has none or several.
                length = configuration.AnimationManager.KeyFrameDictionaries.Values.Single().Length;
                ((CameraDataManager)configuration.CameraDataManager).AddNewCameraSetting(new CameraViewProperties
                {
                    viewId = "Top", latitude = 90, zoom = 2, target = N3DFactory.PrimitivesFactory.CreatePoint3D(4, 4, 4)
                });
                configuration.LabelDataManager.AddLabel("Outer");
                // As the authoring program's link explorer adds a link to the selected part.
                cover.Details.Links.Add(new HtmlLink { Name = "Manual", FileName = "manual.html", Interaction = 0, NodeReference = new HierarchyNodeReference(cover.ID) });
                var task = configuration.TaskDataManager.CreateTask();
                task.Name = "Remove cover";
                // A start state is set because the reloaded task is expected to have one.
                task.StartState = new KeyFrame(context, context.EventHubKey);
                // Cover is the constrained part and Base, set afterwards, the static part. Adding
                // the constraint to the manager is what makes it appear in AvailableConstraints
                // after the reload.
                var slide = (PhysicalConstraint)context.ConstraintManager.CreateConstraint("Slide", ConstraintType.Movement, cover);
                slide.UpdateStaticPartData(context.HierarchyRoot.Children.Values.Cast<IHierarchyPartNode>().Single(n => n.Name == "Base"));
                context.ConstraintManager.AddConstraint(slide);
                // Creates a callout named Lid on Cover, anchored at point (4, 4, 4).
                context.CalloutManager.CreateNewCallout(mobilizer, cover, N3DFactory.PrimitivesFactory.CreatePoint3D(4, 4, 4),
                    new System.Drawing.Size(-1, -1), new System.Drawing.Point(20, 20), null, "Lid", cover.Part);

                // Only what the savers write is left of the configuration's data (key frames not loaded yet are
                // read back from the files the saver writes to, as in the authoring program's working folder).
                foreach (string file in Directory.GetFiles(Path.Combine(folder, configuration.ID.ToString()))
                    .Where(f => Path.GetFileNameWithoutExtension(f) != configuration.ID.ToString()).Concat(new[] { Path.Combine(folder, "constraint.zmd") }))
                {
                    File.Delete(file);
                }
                using (var saver = new Saver())
                {
                    // The finder points at model.dko in the extracted copy. SaveConfiguration is
                    // true only if every save in its chain succeeded.
                    Assert.True(saver.SaveConfiguration(context, new FileFinder(Path.Combine(folder, "model.dko"), null)));
                }
            }
            // The folder, now holding the saved files, becomes a new archive that a fresh control
            // opens.
            ZipFile.CreateFromDirectory(folder, saved);

            using (var mobilizer = new MobilizerControl())
            {
                KnowledgeObjectContext context = Open(mobilizer, saved);
                var configuration = context.ActiveConfiguration;
                // Both top-level parts of the sample are still present after the reload, compared
                // as sorted names.
                Assert.Equal(new[] { "Base", "Cover" }, context.HierarchyRoot.Children.Values.Cast<IHierarchyNode>().Select(n => n.Name).OrderBy(n => n));
                var top = (CameraViewProperties)((CameraDataManager)configuration.CameraDataManager).AllCustomViews["Top"];
                // Latitude 90 and zoom 2 of the added Top view come back from the saved camera
                // data.
                Assert.Equal(new[] { 90.0, 2 }, new[] { top.latitude, top.zoom });
                // Every configuration has a description label besides its own.
                Assert.Equal(new[] { "Description", "Outer" }, configuration.LabelDataManager.GetAllLabelNames(false).OrderBy(n => n));
                Assert.Equal(1, Cover(context).Details.Links.Count);
                ILink link = Cover(context).Details.Links[0];
                // The link's type is read back as Html, matching the HtmlLink object that was
                // added.
                Assert.Equal(new object[] { "Manual", "manual.html", LinkType.Html }, new object[] { link.Name, link.FileName, link.Type });
                ITask loadedTask = configuration.TaskDataManager.Tasks.Values.Cast<ITask>().Single();
                Assert.Equal("Remove cover", loadedTask.Name);
                Assert.NotNull(loadedTask.StartState);
                var constraint = (PhysicalConstraint)context.ConstraintManager.AvailableConstraints.Single();
                // The constraint keeps its name, its movement type and both of its parts, which
                // are checked by name.
                Assert.Equal(new object[] { "Slide", ConstraintType.Movement, "Cover", "Base" },
                    new object[] { constraint.Name, constraint.Type, constraint.ConstrainedPart.Name, constraint.StaticPart.Name });
                var callout = (Callout)context.CalloutManager.Callouts.Single();
                Assert.Equal(new[] { "Lid", "Cover" }, new[] { callout.Name, callout.Node.Name });
                IKeyFrameDictionary animation = configuration.AnimationManager.KeyFrameDictionaries.Values.Single();
                // The sample's animation, named Hide cover, keeps the length read before saving.
                Assert.Equal(new object[] { "Hide cover", length }, new object[] { animation.Name, animation.Length });
                // Snapshots are saved too; after the reload the only one is Start view.
                Assert.Equal(new[] { "Start view" }, configuration.SnapshotManager.GetAllSnapshots().Select(s => s.Name));
            }
        }

        [Fact]
        public void AnAnimationShowsItsFirstKeyFrameBeforeThatFramesTime()
        {
            using (var mobilizer = new MobilizerControl())
            {
                KnowledgeObjectContext context = Open(mobilizer, Sample);
                KeyFrameDictionary animation = new KeyFrameDictionary(context.EventHubKey) { Name = "Late start" };
                // Adds frames at 1 s and 2 s only, so nothing exists before 1 s.
                for (int second = 1; second < 3; second++)
                {
                    KeyFrame frame = new KeyFrame(context, context.EventHubKey) { Time = TimeSpan.FromSeconds(second) };
                    animation.Add(frame.Time, frame);
                }
                // The animation is registered with the configuration before the engine is pointed
                // at it.
                context.ActiveConfiguration.AnimationManager.CreateAnimationWithoutUI(animation);

                var engine = (Engine)context.ActiveConfiguration.AnimationManager.Engine;
                engine.SetKeyFrameDictionary(animation);

                // At 500 ms, before the first frame, the engine returns that first frame object
                // itself rather than a new interpolated frame.
                Assert.Same(animation[TimeSpan.FromSeconds(1)], engine.FindInterpolatedFrame(500));
            }
        }

        [Fact]
        public void RenamingALabelToANameInUseKeepsBothLabels()
        {
            using (var mobilizer = new MobilizerControl())
            {
                KnowledgeObjectContext context = Open(mobilizer, Sample);
                var labels = context.ActiveConfiguration.LabelDataManager;
                labels.AddLabel("Outer");
                Cover(context).Details.Labels.SetByLabelName("Outer", "Lid");

                // Description already exists in every configuration, so the rename targets a name
                // in use. The test expects Outer to keep both its name and Cover's value Lid.
                labels.RenameLabel("Outer", "Description");

                Assert.Equal(new[] { "Description", "Outer" }, labels.GetAllLabelNames(false).OrderBy(n => n));
                Assert.Equal("Lid", Cover(context).Details.Labels.GetByLabelName("Outer"));
            }
        }

        [Fact]
        public void TheEngineMovesAPartHalfwayBetweenTwoKeyFrames()
        {
            using (var mobilizer = new MobilizerControl())
            {
                KnowledgeObjectContext context = Open(mobilizer, Sample);
                IPart cover = Cover(context).Part;
                double start = cover.RelativeTransform.Translation.X;
                KeyFrameDictionary animation = new KeyFrameDictionary(context.EventHubKey) { Name = "Slide cover" };
                // The frame at 0 s is taken with Cover at its start position, after adding a zero
                // translation. The frame at 1 s is taken after moving Cover 4 along X.
                for (int second = 0; second < 2; second++)
                {
                    IMatrix4x4 transform = cover.RelativeTransform;
                    transform.AddTranslation(N3DFactory.PrimitivesFactory.CreatePoint3D(4 * second, 0, 0));
                    cover.RelativeTransform = transform;
                    KeyFrame frame = new KeyFrame(context, context.EventHubKey) { Time = TimeSpan.FromSeconds(second) };
                    animation.Add(frame.Time, frame);
                }
                // Compared to 6 decimal places: the part really ends at start + 4 after the loop.
                Assert.Equal(start + 4, cover.RelativeTransform.Translation.X, 6);
                context.ActiveConfiguration.AnimationManager.CreateAnimationWithoutUI(animation);

                var engine = (Engine)context.ActiveConfiguration.AnimationManager.Engine;
                engine.SetKeyFrameDictionary(animation);
                ((KeyFrame)engine.FindInterpolatedFrame(500)).Invoke();

                Assert.Equal(start + 2, cover.RelativeTransform.Translation.X, 6);
            }
        }

        [Fact]
        public void ACameraViewSavedWhereTheDecimalSeparatorIsACommaIsReadBackUnchanged()
        {
            string folder = Path.Combine(m_Folder, "ko");
            ZipFile.ExtractToDirectory(Sample, folder);
            string saved = Path.Combine(m_Folder, "saved.3ko");
            // The thread's culture is kept so that finally can restore it; later tests on this
            // thread would otherwise run under de-DE.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            using (var mobilizer = new MobilizerControl())
            {
                KnowledgeObjectContext context = Open(mobilizer, Sample);
                ((CameraDataManager)context.ActiveConfiguration.CameraDataManager).AddNewCameraSetting(new CameraViewProperties
                {
                    viewId = "Tilted", latitude = 12.5, zoom = 1.5, target = N3DFactory.PrimitivesFactory.CreatePoint3D(0.25, 4, 4)
                });
                // de-DE uses a comma as the decimal separator, so the saved text is written under
                // it.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                try
                {
                    // CamerasOnly saves the camera views and nothing else.
                    using (var saver = new Saver { CamerasOnly = true })
                    {
                        Assert.True(saver.SaveConfiguration(context, new FileFinder(Path.Combine(folder, "model.dko"), null)));
                    }
                }
                finally { Thread.CurrentThread.CurrentCulture = culture; }
            }
            ZipFile.CreateFromDirectory(folder, saved);

            using (var mobilizer = new MobilizerControl())
            {
                var tilted = (CameraViewProperties)((CameraDataManager)Open(mobilizer, saved).ActiveConfiguration.CameraDataManager).AllCustomViews["Tilted"];
                // The file is read back under the original culture, so 12.5, 1.5 and 0.25 only
                // survive if the saved text does not depend on the culture.
                Assert.Equal(new[] { 12.5, 1.5, 0.25 }, new[] { tilted.latitude, tilted.zoom, tilted.target.X });
            }
        }

        [Fact]
        public void AStepDurationIsReadBackUnchangedWhereTheDecimalSeparatorIsAComma()
        {
            string folder = Path.Combine(m_Folder, "ko");
            ZipFile.ExtractToDirectory(Sample, folder);
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            using (var mobilizer = new MobilizerControl())
            {
                KnowledgeObjectContext context = Open(mobilizer, Sample);
                var configuration = context.ActiveConfiguration;
                var task = configuration.TaskDataManager.CreateTask();
                task.StartState = new KeyFrame(context, context.EventHubKey);
                // The opposite direction to the camera test: saved under the current culture and
                // loaded under de-DE. 2.5 is a value that needs a decimal separator.
                task.AddStep(new InputQuestionStep(context) { Question = "Which?", Answer = "This", AutomaticAnimationDuration = 2.5 });
                var finder = new FileFinder(Path.Combine(folder, "model.dko"), null);
                // The finder is given the configuration's properties from the list before the task
                // saver runs.
                ConfigurationProperties properties = ConfigurationsListDataLoader.GetConfigurationProperties(finder, configuration.ID);
                finder.SetConfiguration(properties);
                var saved = new MemoryStream();
                new TaskDataSaver(context.EventHubKey, context).SaveData(saved, finder);
                saved.Position = 0;

                TaskCollection loaded = null;
                DataReferenceLoaded.Delegate listener = (sender, arguments) => loaded = arguments.ValueObject.LoadedData as TaskCollection;
                // The loaded tasks arrive through the DataReferenceLoaded event, so the listener
                // is registered before LoadData.
                EventHubController.Instance[context.EventHubKey].RegisterAsListenerForEvent(typeof(DataReferenceLoaded), listener);
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                try
                {
                    new TaskDataLoader(context.EventHubKey, context).LoadData(saved, configuration, properties, "tasks.zmd", finder);
                }
                finally { Thread.CurrentThread.CurrentCulture = culture; }

                // The new task is picked by its ID from among any tasks the sample already has.
                ITask loadedTask = loaded.Values.Cast<ITask>().Single(t => t.ID == task.ID);
                Assert.Equal(2.5, loadedTask.StepList.Cast<ITaskStep>().Single().AutomaticAnimationDuration);
            }
        }

        [Fact]
        public void PlayingAnAnimationLiftsTheZoomLimitsUntilItStops()
        {
            using (var mobilizer = new MobilizerControl())
            {
                KnowledgeObjectContext context = Open(mobilizer, Sample);
                var camera = context.ActiveViewport.ActiveCamera;
                // Sets limits of 50 to 200 and points the engine at the sample's only animation
                // before playing it.
                camera.MaximumZoom = 200;
                camera.MinimumZoom = 50;
                var animations = context.ActiveConfiguration.AnimationManager;
                ((Engine)animations.Engine).SetKeyFrameDictionary(animations.KeyFrameDictionaries.Values.Single());

                animations.Player.Play();
                // The limits are read straight after Play returns: 1 and 30000 while playing, then
                // 50 and 200 again after Stop.
                double[] whilePlaying = { camera.MinimumZoom, camera.MaximumZoom };
                animations.Player.Stop();

                Assert.Equal(new[] { 1.0, 30000 }, whilePlaying);
                Assert.Equal(new[] { 50.0, 200 }, new[] { camera.MinimumZoom, camera.MaximumZoom });
            }
        }

        [Fact]
        public void ALockedCalloutStaysShownWhenAskedToHide()
        {
            using (var mobilizer = new MobilizerControl())
            {
                KnowledgeObjectContext context = Open(mobilizer, Sample);
                IHierarchyPartNode cover = Cover(context);
                ICallout callout = context.CalloutManager.GetCallout(context.CalloutManager.CreateNewCallout(mobilizer, cover,
                    N3DFactory.PrimitivesFactory.CreatePoint3D(4, 4, 4), new System.Drawing.Size(-1, -1), new System.Drawing.Point(20, 20), null, "Lid", cover.Part));
                // The callout is shown before it is locked; the later hide request leaves both its
                // flag and its box control visible.
                callout.IsVisible = true;
                callout.IsVisibilityLocked = true;

                callout.IsVisible = false;

                Assert.Equal(new[] { true, true }, new[] { callout.IsVisible, callout.CalloutBox.Visible });
            }
        }

        [Fact]
        public void AStartUpStateSavedInNormalViewLeavesTheLineDrawingView()
        {
            using (var mobilizer = new MobilizerControl())
            {
                KnowledgeObjectContext context = Open(mobilizer, Sample);
                var state = new RallaLia.PKM.Framework.ObjectManagement.StartUpManagement.StartUpState();
                // SetData captures the state from the context in normal view, with an empty node
                // collection. The line drawing flag is set only afterwards, and loading the state
                // has to clear it.
                state.SetData(context, new HierarchyNodeCollection());
                context.CurrentState |= KnowledgeObjectContextState.LineDrawing;

                state.LoadData(context);

                Assert.False(context.IsInLineDrawingView);
            }
        }

        // Saves every kind of configuration data, as the authoring program's file saver does.
        private sealed class Saver : FileSaverBase
        {
            // Saves only the camera views.
            public bool CamerasOnly { get; set; }

            public override bool SaveConfiguration(KnowledgeObjectContext context, FileFinder fileFinder)
            {
                // Registers for events on the context's hub. The configuration's properties are
                // then looked up in the list through the given finder.
                RegisterForEventNotification(context.EventHubKey);
                PrepareSaving(context, ConfigurationsListDataLoader.GetConfigurationProperties(fileFinder, context.ActiveConfiguration.ID), fileFinder);
                if (CamerasOnly)
                    return SaveCameraData(fileFinder);
                // The && chain stops at the first save that returns false, so the kinds after it
                // are not written. The order is hierarchy, camera, start-up, links, labels,
                // callouts, tasks, animations, constraints, snapshots.
                return SaveHierarchyData(fileFinder) && SaveCameraData(fileFinder) && SaveStartUpData(fileFinder) && SaveLinksData(fileFinder)
                    && SaveLabelsData(fileFinder) && SaveCalloutsData(fileFinder) && SaveTasksData(fileFinder) && SaveAnimationsData(fileFinder) && SaveConstraintsData(fileFinder) && SaveSnapshotData(fileFinder);
            }

            /// <summary>
            /// Left empty: this saver does not rewrite the configurations list.
            /// </summary>
            public override void UpdateConfigurations(Hashtable configurations, FileFinder fileFinder)
            {
            }
        }
    }
}
