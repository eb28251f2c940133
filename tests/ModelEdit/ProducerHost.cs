/*
 * Gives plug-in tests a minimal Producer host. Two Window objects stand for the model and
 * configuration windows, each backed by a real MenuStrip with one named top item per command bar,
 * wrapped as the "Main Menu" bar, and the host also acts as the current session. Plug-ins add menu
 * items, tool items and controls through the interfaces, and tests read them back through the
 * public fields. Most other members return null, do nothing or throw NotSupportedException, so a
 * plug-in that tries to open, save or switch a configuration fails at once.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.Plugins;
using RallaLia.Extensibility.Plugins.Tasks;
using RallaLia.Extensibility.Producer;
using RallaLia.Extensibility.Producer.Tasks;
using RallaLia.Extensibility.Producer.UndoActions;
using RallaLia.Extensibility.Producer.UserInterfaces;

namespace RallaLia.Tests.ModelEdit
{
    // The Producer's host as the plug-ins see it, built from RallaLia.Extensibility.Producer's menu classes the way RallaLia.PKM.JulietApplication's main
    // forms build it: the model window's main menu (File/Edit/Panels command bars), its "Workspace"
    // and "Parts Tree" context menus, and the configuration window's menu with the Publish button.
    public class ProducerHost : IProducerHost, ISession
    {
        /// <summary>
        /// Public readonly fields give tests direct access to what plug-ins inserted, without going
        /// through the interfaces.
        /// </summary>
        public readonly Window ModelForm = new Window("FileCommandBar", "EditCommandBar", "PanelsCommandBar");
        public readonly Window ConfigurationForm = new Window("FileCommandBar", "PublishCommandButton");

        /// <summary>
        /// Context menus are added only when asked for, so a test can check how a plug-in handles
        /// their absence; the configuration window never gets them.
        /// </summary>
        public ProducerHost(bool withContextMenus = true)
        {
            if (withContextMenus)
            {
                ModelForm.MenuBars["Workspace"] = new ExtensibleContextMenuStrip();
                ModelForm.MenuBars["Parts Tree"] = new ExtensibleContextMenuStrip();
            }
        }

        public IProducerModelWindow ModelWindow { get { return ModelForm; } }
        public IProducerWindow ConfigurationWindow { get { return ConfigurationForm; } }
        /// <summary>
        /// The host is its own session, so session events a plug-in subscribes to land on this
        /// object.
        /// </summary>
        public ISession CurrentSession { get { return this; } }
        public IKnowledgeObjectContext Context { get; set; }
        public IUndoStack UndoRedoStack { get; set; }
        public ColorDialog CurrentColorDialog { get { return null; } }
        public ICollection<ITaskPartsBin> PartBins { get { return null; } }
        public string ActivePartBin { get { return null; } }
        /// <summary>
        /// Explicit implementations, because two interfaces each declare a PluginLoader of a
        /// different type; both return null.
        /// </summary>
        IProducerPluginLoader IProducerHost.PluginLoader { get { return null; } }
        IPluginLoader IHost.PluginLoader { get { return null; } }
        public IServicePool ServicePool { get { return null; } }
        public I3DFactory N3DFactory { get { return null; } }
        public bool GridVisibility { get; set; }
        public bool DisplayFrameVisibility { get; set; }
        public bool PartGizmoEnabled { get; set; }
        public ITaskUIManager TaskUIManager { get { return null; } }

        /// <summary>
        /// None of these events is raised here; plug-ins can only subscribe to them.
        /// </summary>
        public event EventHandler ContextActivated;
        public event EventHandler ContextDisposed;
        public event EventHandler FileSaving;
        public event EventHandler FileSaved;
        public event EventHandler FileOpening;
        public event EventHandler FileOpened;

        /// <summary>
        /// True only when both ContextActivated and ContextDisposed have at least one handler; the
        /// file events are not checked.
        /// </summary>
        public bool HasSessionListeners { get { return ContextActivated != null && ContextDisposed != null; } }

        /// <summary>
        /// Any file operation a plug-in attempts throws, so it fails the test instead of quietly
        /// succeeding.
        /// </summary>
        public bool OpenFile(string fileName) { throw new NotSupportedException(); }
        public bool SaveFile(IKnowledgeObjectContext context) { throw new NotSupportedException(); }
        public bool SaveAsFile(string destinationFileName, IKnowledgeObjectContext context) { throw new NotSupportedException(); }
        public void SwitchConfiguration(IKnowledgeObjectContext context, Guid newConfigurationID) { throw new NotSupportedException(); }
        public void HideTaskPartsBins() { }
        public void ShowTaskPartsBins() { }

        public class Window : IProducerModelWindow
        {
            public readonly MenuStrip MenuStrip = new MenuStrip();
            public readonly Dictionary<string, IMenuBar> MenuBars = new Dictionary<string, IMenuBar>();
            public readonly List<IToolItem> ToolItems = new List<IToolItem>();
            public readonly List<IGuiControl> Controls = new List<IGuiControl>();

            /// <summary>
            /// Each name becomes a top-level item whose Name is set, which is what the string
            /// indexer of MenuStrip.Items looks up; for example, new Window("FileCommandBar",
            /// "PublishCommandButton") gives two items.
            /// </summary>
            public Window(params string[] commandBars)
            {
                foreach (string name in commandBars)
                {
                    MenuStrip.Items.Add(new ToolStripMenuItem(name) { Name = name });
                }
                // The main menu bar wraps this same MenuStrip, so items a plug-in adds through
                // MainMenu show up in Items.
                MenuBars["Main Menu"] = new ExtensibleMenuBarImp(MenuStrip);
            }

            /// <summary>
            /// Throws if commandBar was not passed to the constructor: the string indexer returns
            /// null and reading DropDownItems then raises NullReferenceException.
            /// </summary>
            public ToolStripItemCollection Items(string commandBar)
            {
                return ((ToolStripMenuItem)MenuStrip.Items[commandBar]).DropDownItems;
            }

            public event EventHandler PanelDockingReset;
            public bool IsModelInEdit { get; private set; }
            /// <summary>
            /// Only records the edit state; nothing else in the host reacts to it.
            /// </summary>
            public void BeginModelEdit() { IsModelInEdit = true; }
            public void EndModelEdit() { IsModelInEdit = false; }
            public void SetToolEnabled(string toolName, bool enabled) { }
            public void SetToolVisible(string toolName, bool visible) { }
            /// <summary>
            /// Tool items and controls are kept in insertion order for the tests to count and
            /// inspect.
            /// </summary>
            public void InsertToolItem(IToolItem toolItem) { ToolItems.Add(toolItem); }
            public void InsertControl(IGuiControl control) { Controls.Add(control); }
            public IMenuBar MainMenu { get { return MenuBars["Main Menu"]; } }
            /// <summary>
            /// An unknown name gives null, not an exception, which is how a missing context menu
            /// reaches the plug-in.
            /// </summary>
            public IMenuBar GetMenuBar(string menuBarName)
            {
                IMenuBar bar;
                return MenuBars.TryGetValue(menuBarName, out bar) ? bar : null;
            }
            public ISplittableDockContainer DockContainer { get { return null; } }
            public bool IsControlActive(IGuiControl control) { return false; }
        }
    }
}
