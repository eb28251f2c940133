/*
 * Builds a knowledge-object context over an empty temporary folder, binds a task explorer panel to
 * it, and checks that creating, moving, removing and combining tasks show up both in the panel's
 * tree and in the active configuration's task data. The constructor writes an empty configurations
 * list, adds and activates one configuration, gives it a bare hierarchy root, then registers the
 * panel on the context's event hub before raising ContextActivated, so the panel hears the
 * activation. The later tests build their own pieces: one scans the panel assembly's folder for
 * step action pages, and two drive the play-animation page and the start-state tile over Fake
 * objects that answer getters by member name. Dispose releases the panel, context and canvas, then
 * deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.KnowledgeObject.Configuration;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.Extensibility.Plugins.Tasks;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework;
using RallaLia.PKM.Framework.DataTransport;
using RallaLia.PKM.Framework.Events;
using RallaLia.Extensibility.Producer;
using RallaLia.Extensibility.Producer.Tasks;
using RallaLia.PKM.Framework.Extensibility.Plugins;
using RallaLia.PKM.Framework.Extensibility.Plugins.Tasks;
using RallaLia.PKM.Framework.FileManagement;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.Selection;
using RallaLia.PKM.HierarchyTaskLinking.Task.GUI;
using RallaLia.PKM.HierarchyTaskLinking.Task.GUI.StepProperties;
using RallaLia.PKM.N3DServices;
using RallaLia.Tests.FlowsCore;
using RallaLia.Tests.Mobilizer;
using Xunit;
using MobilizerControl = RallaLia.PKM.Mobilizer.Mobilizer;
using Task = RallaLia.PKM.Framework.ObjectManagement.TaskManagement.Task;

namespace RallaLia.Tests.Tasks
{
    public class TaskExplorerTests : IDisposable
    {
        /// <summary>
        /// The metadata version matches the "8.0" and Version(8, 0) given to the configuration
        /// below.
        /// </summary>
        private const string EmptyList =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?><configurationsList:configurations " +
            "xmlns:configurationsList=\"urn:rallalia:pkm:configurationsList\"><configurationsList:metadata version=\"8.0\" /></configurationsList:configurations>";

        /// <summary>
        /// A new GUID per instance gives each test its own folder, since xUnit creates a fresh
        /// instance for every test.
        /// </summary>
        private readonly string m_Folder = Path.Combine(Path.GetTempPath(), "tasks-" + Guid.NewGuid().ToString("N"));
        private readonly RenderCanvas m_Canvas;
        private readonly KnowledgeObjectContext m_Context;
        private readonly TaskViewPanel m_Panel = new TaskViewPanel();

        public TaskExplorerTests()
        {
            Directory.CreateDirectory(m_Folder);
            File.WriteAllText(Path.Combine(m_Folder, "configurationsList.xml"), EmptyList);
            string ko = Path.Combine(m_Folder, "model.dko");
            // The same key ties the part manager, knowledge object, loader, hierarchy root and
            // panel to one event hub.
            object key = EventHubController.Instance.CreateEventHub();
            FileFinder finder = new FileFinder(ko, null);
            m_Canvas = new RenderCanvas();
            m_Context = new KnowledgeObjectContext(m_Canvas, new PartManager(key, new ModelDataManager()), new Selection(),
                key, null, new ThreeKOKnowledgeObject(finder, ko, key), false, false);
            Guid id = Guid.NewGuid();
            // One id links the list entry, the properties and the configuration file path, so the
            // finder and loader resolve the same configuration.
            new ConfigurationsManager(finder).AddConfiguration("Main", string.Empty, id, "8.0");
            ConfigurationProperties properties = new ConfigurationProperties("Main", id, string.Empty, new Version(8, 0),
                ConfigurationsManager.GetConfigurationFilePath(finder, id));
            finder.SetConfiguration(properties);
            // Once the configuration is active, its hierarchy root is replaced by an empty branch
            // named after the file, so the tasks have no parts beneath them.
            new ConfigurationDataLoader(key, m_Context).SetActiveConfiguration(properties, false, finder);
            ((HierarchyDataManager)m_Context.ActiveConfiguration.HierarchyDataManager).HierarchyRoot =
                new HierarchyBranchNode("model.dko", "model.dko", null, false, key, m_Context);
            // The explorer's panel listens on the session's hub; the host then activates the context.
            m_Panel.RegisterForEventNotification(key);
            // The event is raised by hand on the hub; had the panel registered afterwards, it
            // would never learn of the context.
            EventHubController.Instance[key].Events[typeof(ContextActivated)].Invoke(this,
                new ContextActivated.Arguments(new ContextActivated.Arguments.Values(m_Context, null)));
        }

        public void Dispose()
        {
            // The panel and context go before the canvas they draw on, and the folder is deleted
            // last, recursively, with everything written into it.
            m_Panel.Dispose();
            m_Context.Dispose();
            m_Canvas.Dispose();
            Directory.Delete(m_Folder, true);
        }

        [Fact]
        public void NewTasksGoIntoTheTaskDataAndMovingUpReordersThem()
        {
            // Each call adds one task, named in sequence as "Task 1", "Task 2".
            m_Panel.CreateTask();
            m_Panel.CreateTask();
            Assert.Equal(new[] { "Task 1", "Task 2" }, TreeNames());
            Assert.Equal(2, m_Context.ActiveConfiguration.TaskDataManager.Tasks.Count);

            // The new task is selected; up moves it before the first, down cannot go past the end.
            m_Panel.MoveSelectedItemUp();
            // The orders are renumbered to match the tree positions, 0 then 1.
            Assert.Equal(new[] { "Task 2", "Task 1" }, TreeNames());
            Assert.Equal(new uint[] { 0, 1 }, TreeTasks().Select(t => t.Order).ToArray());
            // Task 2 is already first, so a second move up leaves the tree unchanged.
            m_Panel.MoveSelectedItemUp();
            Assert.Equal(new[] { "Task 2", "Task 1" }, TreeNames());

            // Task 2 is still the selected task, so it is removed from both the tree and the task
            // data.
            m_Panel.RemoveSelectedTask();
            Assert.Equal(new[] { "Task 1" }, TreeNames());
            Assert.Equal(1, m_Context.ActiveConfiguration.TaskDataManager.Tasks.Count);
        }

        [Fact]
        public void CombiningTasksMakesATaskWithTheirStepsInTreeOrder()
        {
            m_Panel.CreateTask();
            m_Panel.CreateTask();
            ITask[] tasks = TreeTasks();
            tasks[0].AddStep(Question("first"));
            tasks[1].AddStep(Question("second"));
            tasks[1].AddStep(Question("third"));

            // Every top-level node is selected, so both tasks are combined.
            m_Panel.TaskTreeView.SelectNodes(m_Panel.TaskTreeView.Nodes.Cast<TreeNode>(), false);
            m_Panel.CombineTasks();

            // The combined task is appended last and takes the next name in the sequence, "Task
            // 3".
            ITask combined = TreeTasks().Last();
            Assert.Equal("Task 3", combined.Name);
            // Task 1's single step comes first, followed by Task 2's two steps in the order they
            // were added.
            Assert.Equal(new[] { "first", "second", "third" },
                combined.StepList.Cast<ITaskStep>().Select(s => ((InputQuestionStep)s).Question).ToArray());
            // Three tasks: the two originals plus the combined one.
            Assert.Equal(3, m_Context.ActiveConfiguration.TaskDataManager.Tasks.Count);
            // The originals keep their steps.
            Assert.Equal(2, tasks[1].StepList.Count);
        }

        [Fact]
        public void TheStepActionPagesAreFoundBesideTheProgramNoActionAmongThem()
        {
            // The Producer's loader scans the program's folder for step action pages.
            string folder = Path.GetDirectoryName(typeof(TaskViewPanel).Assembly.Location);
            // The loader searches only the folder holding the panel's assembly.
            PluginLoader loader = new PluginLoader(new System.Collections.Generic.List<string> { folder });
            string[] pages = loader.FindPlugins(typeof(IStepActionPropertiesUI), false).Select(t => t.Name).ToArray();
            Assert.Contains("NoActionProperties", pages);
            Assert.Contains("MessageBoxActionProperties", pages);
            Assert.Contains("GoToActionProperties", pages);
        }

        [Fact]
        public void ThePlayAnimationPageLetsGoOfItsActionWhileAnAnimationIsSelected()
        {
            // Each Fake answers the getters named in its handler and returns null for every other
            // member; this animation answers ID "open" and name "Open".
            IKeyFrameDictionary open = Fake<IKeyFrameDictionary>.Create((name, args) => name == "get_ID" ? "open" : name == "get_Name" ? "Open" : null);
            var animations = new ReadonlyDictionary<string, IKeyFrameDictionary>(new Dictionary<string, IKeyFrameDictionary> { { "open", open } });
            // The fakes chain from the session's context through the active configuration to a
            // manager holding that single animation.
            IAnimationManager manager = Fake<IAnimationManager>.Create((name, args) => name == "get_KeyFrameDictionaries" ? animations : null);
            IKnowledgeObjectConfiguration configuration = Fake<IKnowledgeObjectConfiguration>.Create((name, args) => name == "get_AnimationManager" ? manager : null);
            IKnowledgeObjectContext context = Fake<IKnowledgeObjectContext>.Create((name, args) => name == "get_ActiveConfiguration" ? configuration : null);
            ISession session = Fake<ISession>.Create((name, args) => name == "get_Context" ? context : null);
            using (var page = new AnimationActionProperties())
            {
                // With its window made, the page's list reports selection changes, as on screen.
                page.CreateControl();
                // The host is given before the step, so the page can reach the animations through
                // the faked session.
                page.Initialize(Fake<IProducerHost>.Create((name, args) => name == "get_CurrentSession" ? session : null));
                page.Initialize(Question("first"));
                // With one animation available, the page's action must carry a non-empty animation
                // ID; the test checks no particular value.
                Assert.False(string.IsNullOrEmpty(((PlayAnimationAction)page.Action).AnimationID));

                // Setting the action to null while an animation is selected must stick.
                page.Action = null;
                Assert.Null(page.Action);
            }
        }

        [Fact]
        public void RecapturingTheStartStateKeepsThePartsBinAsArrangedNow()
        {
            IDisplayContext display = Fake<IDisplayContext>.Create();
            // The bin's canvas answers Display with the display fake, and everything else on it
            // returns null.
            ITaskPartsBin bin = Fake<ITaskPartsBin>.Create((name, args) => name == "get_BinName" ? "Bin"
                : name == "get_PartsBinCanvas" ? Fake<IRenderCanvas>.Create((member, values) => member == "get_Display" ? display : null) : null);
            ISession session = Fake<ISession>.Create((name, args) => name == "get_PartBins" ? new List<ITaskPartsBin> { bin } : null);
            string sample = Path.Combine(m_Folder, "sample.3ko");
            // The sample is written into the test folder, so Dispose deletes it.
            SampleKnowledgeObject.Create(sample);
            using (var mobilizer = new MobilizerControl())
            {
                mobilizer.Filename = sample;
                mobilizer.CurrentConfiguration = SampleKnowledgeObject.FirstConfiguration;
                // The sample's scene in the Producer's hands: the context's host is the Producer.
                var context = (KnowledgeObjectContext)typeof(MobilizerControl).GetProperty("KnowledgeObjectContext",
                    BindingFlags.Instance | BindingFlags.NonPublic).GetValue(mobilizer, null);
                // The private m_Host field is overwritten by reflection so the context's host
                // returns the faked session that holds the bin.
                typeof(KnowledgeObjectContext).GetField("m_Host", BindingFlags.Instance | BindingFlags.NonPublic)
                    .SetValue(context, Fake<IProducerHost>.Create((name, args) => name == "get_CurrentSession" ? session : null));
                ITask task = new Task(context, "Task 1");
                // The start state begins with a data object carrying the same name as the bin,
                // "Bin".
                task.InitialPartsBinState = new List<ITaskPartsBinData> { Fake<ITaskPartsBinData>.Create((name, args) => name == "get_Name" ? "Bin" : null) };
                // The tile type is looked up by name, and its Initialize and
                // UpdateItemFromWorkspace are then called through reflection.
                Type tileType = typeof(TaskViewPanel).Assembly.GetType("RallaLia.PKM.HierarchyTaskLinking.Task.GUI.TaskStartState");
                var tile = (Control)Activator.CreateInstance(tileType);
                tileType.GetMethod("Initialize").Invoke(tile, new object[] { context, task });

                // The user rearranges the bin, then recaptures the start state.
                ITaskPartsBinData arranged = Fake<ITaskPartsBinData>.Create((name, args) => name == "get_Name" ? "Bin" : null);
                bin.CurrentState = arranged;
                tileType.GetMethod("UpdateItemFromWorkspace").Invoke(tile, null);

                // Recapturing must leave the task a single bin state, the very object arranged
                // just now, and must leave the bin's own state as it is.
                Assert.Same(arranged, task.InitialPartsBinState.Single());
                Assert.Same(arranged, bin.CurrentState);
                tile.Dispose();
            }
        }

        private InputQuestionStep Question(string question)
        {
            // Each step is built on the shared context, with a fixed answer and only the question
            // text varying.
            InputQuestionStep step = new InputQuestionStep(m_Context);
            step.Question = question;
            step.Answer = "answer";
            return step;
        }

        private string[] TreeNames()
        {
            return m_Panel.TaskTreeView.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
        }

        private ITask[] TreeTasks()
        {
            // Each tree node's Tag holds the task it shows, so tree order can be compared with
            // task order.
            return m_Panel.TaskTreeView.Nodes.Cast<TreeNode>().Select(n => (ITask)n.Tag).ToArray();
        }

        // The selection controller a program gives the context.
        private class Selection : SelectionControllerBase, ISelectionController
        {
            /// <summary>
            /// These members do nothing; the tests select through the tree view and the selection
            /// controller instead.
            /// </summary>
            public void SelectAll() { }
            public void DeselectAll() { }
            public void SelectNode(IHierarchyNode node, bool multiselect) { }
            public void InvertSelection() { }
        }
    }
}
