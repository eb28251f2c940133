/*
 * Drives the Producer flow controllers through hand-written views and a real flow manager. The
 * executor runs each command at once and stacks its undo action, so a test can undo the latest
 * command by popping and invoking it. Container builds the Producer container with the
 * configuration's services that these controllers resolve. The tests cover the explorer's create,
 * rename, hide, duplicate, reverse and undone delete, and undoing the vertex menu's delete and
 * insert. They also cover the dependency paths shown when a flow still referenced by a frame is
 * about to be deleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RallaLia.Extensibility.Events;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Flows;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.Producer;
using RallaLia.PKM.Extensibility.InversionOfControl;
using RallaLia.PKM.Flows.Common;
using RallaLia.PKM.Flows.Core;
using RallaLia.PKM.Flows.Core.InversionOfControl;
using RallaLia.PKM.Flows.Core.StateReferences;
using RallaLia.PKM.Flows.Producer;
using RallaLia.PKM.Flows.Producer.Commands;
using RallaLia.PKM.Flows.Producer.DependencyManagement;
using RallaLia.PKM.Flows.Producer.DependencyManagement.DependencyProjectors;
using RallaLia.PKM.Flows.Producer.InversionOfControl;
using RallaLia.PKM.Flows.Producer.ViewModels;
using RallaLia.PKM.InversionOfControl;
using RallaLia.Tests.FlowsCore;
using Xunit;
using UndoAction = RallaLia.Extensibility.Action;

namespace RallaLia.Tests.FlowsProducer
{
    public class FlowsProducerTests
    {
        private sealed class Executor : IUndoableCommandExecutor
        {
            public readonly Stack<UndoAction> Undos = new Stack<UndoAction>();
            /// <summary>
            /// The undo action returned by the command is kept, and the most recent one sits on top
            /// of the stack.
            /// </summary>
            public void Execute(IUndoableCommand undoableCommand) { Undos.Push(undoableCommand.Execute()); }
        }

        /// <summary>Selecting a row tells the controller, as the explorer list does.</summary>
        private sealed class ExplorerView : IFlowExplorerView
        {
            public readonly Dictionary<Guid, string> Rows = new Dictionary<Guid, string>();
            public readonly List<Guid> Hidden = new List<Guid>();
            public bool RenameStarted;
            public bool DeleteCurrentFlowEnabled { set { } }
            public bool Enabled { set { } }
            public bool InlineRenameEnabled { set { } }
            public void AddFlow(Guid id, FlowViewModel viewModel) { Rows[id] = viewModel.Name; }
            public void ClearFlows() { Rows.Clear(); }
            public void RemoveFlow(Guid id) { Rows.Remove(id); }
            public void Reveal() { }
            public void SelectFlow(Guid? id) { SelectedFlowChanged(this, new EventArgs<Guid?>(id)); }
            public void SetFlowName(Guid id, string name) { Rows[id] = name; }
            /// <summary>
            /// Only hidings are recorded, so Hidden lists each flow the controller marked
            /// invisible.
            /// </summary>
            public void SetFlowVisible(Guid id, bool visible) { if (!visible) Hidden.Add(id); }
            public void SetFlows(IDictionary<Guid, FlowViewModel> flowViewModelsById) { }
            public void StartRename() { RenameStarted = true; }
            public event EventHandler CreateFlowClicked;
            public event EventHandler DeleteCurrentFlowClicked;
            public event EventHandler<EventArgs<Guid, IFlowContextMenuView>> FlowContextMenuOpening;
            public event EventHandler<EventArgs<Guid, string>> FlowRenamed;
            /// <summary>
            /// Only this event starts with an empty handler, so SelectFlow works without a
            /// subscriber. The other events are raised without a null check and need one.
            /// </summary>
            public event EventHandler<EventArgs<Guid?>> SelectedFlowChanged = delegate { };
            public void ClickCreate() { CreateFlowClicked(this, EventArgs.Empty); }
            public void ClickDelete() { DeleteCurrentFlowClicked(this, EventArgs.Empty); }
            public void OpenMenu(Guid id, IFlowContextMenuView menu) { FlowContextMenuOpening(this, new EventArgs<Guid, IFlowContextMenuView>(id, menu)); }
            public void Rename(Guid id, string name) { FlowRenamed(this, new EventArgs<Guid, string>(id, name)); }
        }

        private sealed class FlowMenu : IFlowContextMenuView
        {
            /// <summary>
            /// ShowFlowEnabled keeps its value so a test can read it, while HideFlowEnabled
            /// discards what is set.
            /// </summary>
            public bool ShowFlowEnabled { set; get; }
            public bool HideFlowEnabled { set { } }
            public event EventHandler DeleteClicked, DuplicateClicked, RenameClicked, ReverseClicked, ShowFlowClicked, HideFlowClicked, EditPathClicked, Closed;
            public void Click(string item)
            {
                // The map is built at each click so it holds the handlers attached at that moment.
                // Only these four names are known, and any other name throws KeyNotFoundException.
                var events = new Dictionary<string, EventHandler> { { "Duplicate", DuplicateClicked }, { "Rename", RenameClicked }, { "Reverse", ReverseClicked }, { "Hide", HideFlowClicked } };
                events[item](this, EventArgs.Empty);
            }
        }

        private sealed class VertexMenu : IFlowVertexContextMenuView
        {
            public bool InsertVertexBeforeEnabled { set { } }
            public bool InsertVertexAfterEnabled { set { } }
            public bool SelectAllVerticesEnabled { set { } }
            public event EventHandler DeleteVertexClicked, InsertVertexBeforeClicked, InsertVertexAfterClicked, SelectAllVerticesClicked;
            public void ClickDelete() { DeleteVertexClicked(this, EventArgs.Empty); }
            public void ClickInsertAfter() { InsertVertexAfterClicked(this, EventArgs.Empty); }
        }

        /// <summary>The Producer's container, with the configuration's services registered.</summary>
        private static ContainerInstance Container(FlowManager manager, Executor executor, out IKnowledgeObjectContext context)
        {
            var configuration = new ContainerConfiguration();
            FlowsCoreContainerConfigurationModule.RegisterInto(configuration);
            FlowsProducerContainerConfigurationModule.RegisterInto(configuration);
            var container = new ContainerInstance(configuration);
            // The context fake keeps whatever CurrentState is set to, so tests can read the state
            // the controllers leave.
            context = Fake<IKnowledgeObjectContext>.Create();
            container.Register<IFlowManager>(manager);
            // A real manipulation state is used, built over the faked context and the manager.
            container.Register<IFlowManipulationState>(new FlowManipulationState(context, manager));
            container.Register<IUndoableCommandExecutor>(executor);
            container.Register<IFeatureFlags>(FeatureFlags.Instance);
            container.Register<I3DPrimitivesFactory>(FlowsCoreTests.Primitives);
            return container;
        }

        [Fact]
        public void ExplorerCreatesRenamesHidesCopiesAndDeletesFlows()
        {
            var manager = new FlowManager();
            var executor = new Executor();
            IKnowledgeObjectContext context;
            ContainerInstance container = Container(manager, executor, out context);
            var view = new ExplorerView();
            container.Register<IFlowExplorerView>(view);
            container.Resolve<FlowExplorerController>();

            // Creating through the view adds one flow, makes it current and puts the context into
            // flow manipulation mode.
            view.ClickCreate();
            IFlow flow = manager.Flows.Single();
            Assert.Same(flow, manager.CurrentFlow);
            Assert.Equal(KnowledgeObjectContextState.InFlowManipulationMode, context.CurrentState);

            var menu = new FlowMenu();
            view.OpenMenu(flow.Id, menu);
            // Rename only starts the inline edit, and the name arrives through the view's
            // FlowRenamed event on the next line.
            menu.Click("Rename");
            Assert.True(view.RenameStarted);
            view.Rename(flow.Id, "Conveyor");
            menu.Click("Hide");
            // After hiding, the menu enables its Show item.
            Assert.True(menu.ShowFlowEnabled);
            menu.Click("Duplicate");
            view.OpenMenu(flow.Id, menu); // The copy became current, which ended the menu's scope.
            // Reversing adds a third row, after the original and its copy.
            menu.Click("Reverse");

            Assert.Equal("Conveyor", view.Rows[flow.Id]);
            Assert.False(flow.Visible);
            Assert.Equal(new[] { flow.Id }, view.Hidden);
            Assert.Equal(3, view.Rows.Count);

            // The original is made current again so that Delete acts on it.
            manager.CurrentFlow = flow;
            view.ClickDelete();
            Assert.False(view.Rows.ContainsKey(flow.Id));
            // Undoing the delete brings back the same flow instance and its row under the new
            // name.
            executor.Undos.Pop()();
            Assert.Same(flow, manager.Find(flow.Id));
            Assert.Equal("Conveyor", view.Rows[flow.Id]);
        }

        [Fact]
        public void VertexMenuCommandsAreUndone()
        {
            var manager = new FlowManager();
            var executor = new Executor();
            IKnowledgeObjectContext context;
            ContainerInstance container = Container(manager, executor, out context);
            IFlow flow = FlowsCoreTests.NewFlow(manager, 0, 2, 4, 6);
            string path = FlowsCoreTests.Path(flow);
            var menu = new VertexMenu();
            // The controller is resolved inside a scope built for this flow and menu, so its
            // commands act on this flow.
            new ContainerScopeFactory<IFlow, IFlowVertexContextMenuView>(container).CreateScope(flow, menu)
                .Resolve<FlowVerticesContextMenuController>();

            // With vertices 2 and 6 selected, deleting leaves "0,0.5,0 4,4.5,8".
            flow.Vertices.ElementAt(1).IsSelected = true;
            flow.Vertices.ElementAt(3).IsSelected = true;
            menu.ClickDelete();
            Assert.Equal("0,0.5,0 4,4.5,8", FlowsCoreTests.Path(flow));
            executor.Undos.Pop()();
            Assert.Equal(path, FlowsCoreTests.Path(flow));

            flow.Vertices.First().IsSelected = true;
            // Inserting after the selected first vertex grows four vertices to five, and undo
            // restores the original path.
            menu.ClickInsertAfter();
            Assert.Equal(5, flow.Vertices.Count());
            executor.Undos.Pop()();
            Assert.Equal(path, FlowsCoreTests.Path(flow));
        }

        private sealed class Frame
        {
            public readonly FlowStateReferences References = new FlowStateReferences();
        }

        private sealed class FrameProjector : IDependencyProjector
        {
            public Type AcceptedType { get { return typeof(Frame); } }
            public string GetName(object value) { return "Frame 1"; }
            /// <summary>
            /// The frame's only edge is named "flows" and leads to its state references.
            /// </summary>
            public IEnumerable<object> GetDirectDependencies(object value) { yield return new NamedDependency("flows", ((Frame)value).References); }
        }

        private sealed class PathFinder : IDependencyPathFinder
        {
            public DependencyGraph Graph;
            public object From;
            /// <summary>
            /// Every path starts at the fixed From object, here the frame.
            /// </summary>
            public IEnumerable<IEnumerable<DependencyGraphEdge>> FindPathsTo(object dependency) { return Graph.FindPathsBetween(From, dependency); }
        }

        private sealed class ConfirmationView : IFlowDeletionConfirmationView
        {
            public List<List<DependencyGraphEdge>> Paths;
            public bool Confirm(IFlow flow, IEnumerable<IEnumerable<DependencyGraphEdge>> dependencyPaths)
            {
                Paths = dependencyPaths.Select(p => p.ToList()).ToList();
                // The paths are kept for the assertions, and deletion is confirmed only when there
                // are none.
                return Paths.Count == 0;
            }
        }

        [Fact]
        public void DeletingAFlowShowsWhatStillShowsIt()
        {
            var manager = new FlowManager();
            IFlow shown = FlowsCoreTests.NewFlow(manager);
            IFlow hidden = FlowsCoreTests.NewFlow(manager);
            var frame = new Frame();
            // The frame shows the first flow and keeps the second hidden.
            frame.References.References.Add(new FlowStateReference(shown.Id, true));
            frame.References.References.Add(new FlowStateReference(hidden.Id, false));
            var graph = new DependencyGraph(new IDependencyProjector[] { new FrameProjector(), new FlowStateReferencesDependencyProjector(),
                new FlowStateReferenceDependencyProjector(manager), new FlowDependencyProjector() });
            var view = new ConfirmationView();
            // The controller is not kept, yet CanDeleteFlow below reaches the confirmation view
            // through it.
            new FlowDeletionConfirmationController(manager, new PathFinder { Graph = graph, From = frame }, view);

            // The single path starts with the frame's "flows" edge and ends at the shown flow,
            // named "Flow 1".
            Assert.False(manager.CanDeleteFlow(shown));
            List<DependencyGraphEdge> path = view.Paths.Single();
            Assert.Equal("flows", path[0].Name);
            Assert.Same(shown, path.Last().Dependency.Value);
            Assert.Equal("Flow 1", path.Last().Dependency.Name);

            // A reference that only hides a flow yields no path, so that flow may be deleted.
            Assert.True(manager.CanDeleteFlow(hidden));
            Assert.Empty(view.Paths);
        }
    }
}
