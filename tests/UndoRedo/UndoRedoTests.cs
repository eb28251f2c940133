/*
 * Tests the undo/redo history of a knowledge object context by raising undo events on its event
 * hub, as a tool would, and then checking the camera and the history's stacks. The constructor
 * builds the context in a fresh temp folder with an empty configurations list, one "Main"
 * configuration and a root node with no parts. It then registers an UndoRedoController for the
 * hub. A camera move is recorded by bracketing a transformation change with SetUndoBeforeAction
 * and SetUndoAfterAction. Undo and Redo each raise a one-step PerformUndo or PerformRedo for the
 * context's ID.
 */
using System;
using System.IO;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.DataTransport;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.FileManagement;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.ObjectManagement.CameraManagement;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.Selection;
using RallaLia.PKM.Framework.UndoRedo;
using RallaLia.PKM.N3DServices;
using RallaLia.PKM.UndoRedo;
using Xunit;

namespace RallaLia.Tests.UndoRedo
{
    public class UndoRedoTests : IDisposable
    {
        /// <summary>
        /// A configurations list holding only its metadata element; the constructor writes it as
        /// configurationsList.xml before adding the Main configuration.
        /// </summary>
        private const string EmptyList =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?><configurationsList:configurations " +
            "xmlns:configurationsList=\"urn:rallalia:pkm:configurationsList\"><configurationsList:metadata version=\"8.0\" /></configurationsList:configurations>";

        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own folder, named with
        /// a hyphen-free GUID.
        /// </summary>
        private readonly string m_Folder = Path.Combine(Path.GetTempPath(), "undo-" + Guid.NewGuid().ToString("N"));
        private RenderCanvas m_Canvas;
        private KnowledgeObjectContext m_Context;
        private EventHub m_Hub;

        public UndoRedoTests()
        {
            Directory.CreateDirectory(m_Folder);
            File.WriteAllText(Path.Combine(m_Folder, "configurationsList.xml"), EmptyList);
            string ko = Path.Combine(m_Folder, "model.dko");
            // The key names the event hub; the part manager, the knowledge object, the controller
            // and m_Hub all use it, so events raised here reach the controller.
            object key = EventHubController.Instance.CreateEventHub();
            FileFinder finder = new FileFinder(ko, null);
            m_Canvas = new RenderCanvas();
            m_Context = new KnowledgeObjectContext(m_Canvas, new PartManager(key, new ModelDataManager()), new Selection(),
                key, null, new ThreeKOKnowledgeObject(finder, ko, key), false, false);
            // One id ties the list entry, the properties and the configuration file path together.
            Guid id = Guid.NewGuid();
            new ConfigurationsManager(finder).AddConfiguration("Main", string.Empty, id, "8.0");
            ConfigurationProperties properties = new ConfigurationProperties("Main", id, string.Empty, new Version(8, 0),
                ConfigurationsManager.GetConfigurationFilePath(finder, id));
            // The finder and the context are both pointed at the same properties.
            finder.SetConfiguration(properties);
            new ConfigurationDataLoader(key, m_Context).SetActiveConfiguration(properties, false, finder);
            // The root node the hierarchy loader makes for a document, here without parts.
            ((HierarchyDataManager)m_Context.ActiveConfiguration.HierarchyDataManager).HierarchyRoot =
                new HierarchyBranchNode("model.dko", "model.dko", null, false, key, m_Context);
            m_Hub = EventHubController.Instance[key];
            // The session builds one controller per event hub.
            new UndoRedoController(key);
        }

        /// <summary>
        /// Runs after each test: the context is disposed before the canvas it was built on, then
        /// the folder is deleted with everything in it.
        /// </summary>
        public void Dispose()
        {
            m_Context.Dispose();
            m_Canvas.Dispose();
            Directory.Delete(m_Folder, true);
        }

        [Fact]
        public void CameraMovesAreUndoneAndRedoneInOrderAndANewMoveClearsTheRedoStack()
        {
            // Moves of 5 then 7 put the camera at start+12. The first undo gives start+5, the
            // second gives start, and a redo gives start+5 again, leaving only the +7 move on the
            // redo stack. A new move of 1 clears that stack, and the undo stack then holds the +5
            // and +1 moves.
            Camera camera = (Camera)m_Context.Cameras.GetByIndex(0);
            double start = camera.Transformation.Translation.X;
            MoveCamera(camera, 5);
            MoveCamera(camera, 7);

            Undo();
            // Compared to 6 decimal places, since the translation is a double.
            Assert.Equal(start + 5, camera.Transformation.Translation.X, 6);
            Undo();
            Assert.Equal(start, camera.Transformation.Translation.X, 6);
            Redo();
            Assert.Equal(start + 5, camera.Transformation.Translation.X, 6);

            // The history is looked up by the same context ID that Undo and Redo pass in their
            // events.
            UndoRedoManager history = UndoRedoManager.Instance(m_Context.ID);
            Assert.Equal(1, history.GetRedoStack().Count);
            MoveCamera(camera, 1);
            Assert.Empty(history.GetRedoStack());
            Assert.Equal(2, history.GetUndoStack().Count);
        }

        [Fact]
        public void ImportIsRecordedAndCanBeUndoneAndRedone()
        {
            m_Context.Import("part.stl");

            UndoRedoManager history = UndoRedoManager.Instance(m_Context.ID);
            // With one action recorded, entry 0 is the import, described by the file name.
            Assert.Equal("Import part.stl", history.GetUndoStack()[0].Description);
            Undo();
            Assert.Equal("Import part.stl", history.GetRedoStack()[0].Description);
            Redo();
            // The redo moves the entry back, so the history ends as it was after the import.
            Assert.Single(history.GetUndoStack());
            Assert.Empty(history.GetRedoStack());
        }

        // What the camera move tool raises around a drag.
        private void MoveCamera(Camera camera, double dx)
        {
            // The before event carries a clone of the camera transformation taken ahead of the
            // move.
            m_Hub.Events[typeof(SetUndoBeforeAction)].Invoke(this, new SetUndoBeforeAction.Arguments(new SetUndoBeforeAction.Arguments.Values(
                UndoRedoType.ManipulateCameraAction, new UndoableActionArgs(m_Context, new object[] { camera.Transformation.Clone() }))));
            // The new matrix is built on a clone and then assigned, so the change goes through the
            // Transformation setter.
            IMatrix4x4 moved = camera.Transformation.Clone();
            moved.AddTranslation(N3DFactory.PrimitivesFactory.CreatePoint3D(dx, 0, 0));
            camera.Transformation = moved;
            // The after event carries the moved transformation and the MoveCamera state.
            m_Hub.Events[typeof(SetUndoAfterAction)].Invoke(this, new SetUndoAfterAction.Arguments(new SetUndoAfterAction.Arguments.Values(
                UndoRedoType.ManipulateCameraAction, new UndoableActionArgs(m_Context, new object[] { camera.Transformation.Clone(), KnowledgeObjectContextState.MoveCamera }))));
        }

        private void Undo()
        {
            // The count of 1 asks for exactly one step.
            m_Hub.Events[typeof(PerformUndo)].Invoke(this, new PerformUndo.Arguments(new PerformUndo.Arguments.Values(m_Context.ID, 1)));
        }

        private void Redo()
        {
            m_Hub.Events[typeof(PerformRedo)].Invoke(this, new PerformRedo.Arguments(new PerformRedo.Arguments.Values(m_Context.ID, 1)));
        }

        // The selection controller a program gives the context.
        private class Selection : SelectionControllerBase, ISelectionController
        {
            public void SelectAll() { }
            public void DeselectAll() { }
            public void SelectNode(IHierarchyNode node, bool multiselect) { }
            public void InvertSelection() { }
        }
    }
}
