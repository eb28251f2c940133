/*
 * Exercises the parts-management plug-in against a real copy of the sample knowledge object.
 * Sample copies the archive into a per-test temp folder and can rewrite the XML held in its nested
 * .zmd entries. Open loads that copy into a Mobilizer control and pulls out its private context by
 * reflection. Each test then selects, deletes or inserts parts, undoes or redoes through a minimal
 * in-memory undo stack, and raises ConfigurationSaved as the Producer would after a save. Finally
 * it reads the archive back to check what each configuration's hierarchy, scene state, links and
 * labels now hold.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.Producer.UndoActions;
using RallaLia.PKM.Events;
using RallaLia.PKM.Extension.ModelEdit;
using RallaLia.PKM.Extension.ModelEdit.GUI;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.FileManagement;
using KnowledgeObjectContext = RallaLia.PKM.Framework.ObjectManagement.KnowledgeObjectContext;
using Xunit;
using MobilizerControl = RallaLia.PKM.Mobilizer.Mobilizer;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;

namespace RallaLia.Tests.ModelEdit
{
    public class PartsManagerTests : IDisposable
    {
        /// <summary>
        /// A fresh GUID-named folder per test instance keeps parallel or repeated runs from sharing
        /// copies of the sample file.
        /// </summary>
        private readonly string m_Folder = Path.Combine(Path.GetTempPath(), "modeledit-" + Guid.NewGuid().ToString("N"));

        public PartsManagerTests()
        {
            Directory.CreateDirectory(m_Folder);
        }

        public void Dispose()
        {
            // Recursive delete removes the copied archive and anything the tests wrote beside it.
            Directory.Delete(m_Folder, true);
        }

        // The two-part sample knowledge object of the viewer's tests; its hierarchies carry the metadata header
        // the Producer's hierarchy saver writes. rewrite changes the XML of the archive's .zmd entries.
        private string Sample(Func<string, string, string> rewrite)
        {
            // Climbs from the test binaries' folder one parent at a time until a folder holding
            // Mobilizer/Data/sample.3ko is found, so the test works from any build output depth.
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "Mobilizer", "Data", "sample.3ko")))
            {
                // TrimEnd drops a trailing separator first; otherwise GetDirectoryName would
                // return the same folder and the loop would not climb.
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            }
            string ko = Path.Combine(m_Folder, "sample.3ko");
            File.Copy(Path.Combine(dir, "Mobilizer", "Data", "sample.3ko"), ko);
            using (ZipArchive archive = ZipFile.Open(ko, ZipArchiveMode.Update))
            {
                // ToList snapshots the entries, because the loop deletes and recreates entries and
                // enumerating the live collection would fail.
                foreach (ZipArchiveEntry entry in archive.Entries.Where(e => e.FullName.EndsWith(".zmd")).ToList())
                {
                    string xml = Inner(entry);
                    // The metadata header is inserted before rewrite sees the XML, so every
                    // hierarchy entry gains it even when rewrite returns its input unchanged.
                    string changed = rewrite(entry.FullName, xml.Replace("<hierarchy:Nodes>", "<hierarchy:metadata version=\"8.0\" /><hierarchy:Nodes>"));
                    // The comparison is against the text before the header was added, so entries
                    // without a Nodes tag that rewrite leaves alone are kept byte for byte.
                    if (changed == xml)
                    {
                        continue;
                    }
                    string name = entry.FullName;
                    // Each .zmd entry is itself a zip holding one XML file; the old entry is
                    // removed and rebuilt, because an entry cannot be rewritten in place here.
                    entry.Delete();
                    var inner = new MemoryStream();
                    // leaveOpen is true so that inner stays readable after the nested archive is
                    // disposed. Disposing it writes the nested central directory, and the writer
                    // is disposed before that so its text is flushed in first.
                    using (var zmd = new ZipArchive(inner, ZipArchiveMode.Create, true))
                    using (var writer = new StreamWriter(zmd.CreateEntry(Path.GetFileNameWithoutExtension(name) + ".xml").Open(), new UTF8Encoding(false)))
                    {
                        writer.Write(changed);
                    }
                    using (Stream output = archive.CreateEntry(name).Open())
                    {
                        output.Write(inner.ToArray(), 0, (int)inner.Length);
                    }
                }
            }
            return ko;
        }

        // The XML inside one .zmd entry of the archive.
        private static string Inner(ZipArchiveEntry entry)
        {
            // The entry is copied into memory first, so the nested archive is read from a seekable
            // in-memory copy rather than from the outer archive's entry stream.
            var copy = new MemoryStream();
            using (Stream s = entry.Open()) s.CopyTo(copy);
            using (var zmd = new ZipArchive(copy))
            using (var reader = new StreamReader(zmd.Entries[0].Open()))
            {
                return reader.ReadToEnd();
            }
        }

        // Answers Yes to the message boxes shown while the action runs.
        private static void AnswerYes(Action action)
        {
            // A Windows Forms timer ticks on the UI thread, and its ticks are still delivered
            // while a modal dialog runs its own message loop. Every 50 ms it answers Yes to any
            // modal form, which closes it and lets the blocked action continue.
            var timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                {
                    form.DialogResult = DialogResult.Yes;
                }
            };
            timer.Start();
            // The timer is stopped even if the action throws, so later tests are not answered by a
            // stale timer.
            try { action(); }
            finally { timer.Stop(); }
        }

        private static string[] PartNames(IHierarchyBranchNode root)
        {
            // Names are sorted so assertions compare sets of part names without depending on
            // hierarchy order.
            return root.Collect(NodeCollector.Selector.PartNodes).Values.Cast<IHierarchyNode>().Select(n => n.Name).OrderBy(n => n).ToArray();
        }

        private static KnowledgeObjectContext Open(MobilizerControl mobilizer, string ko)
        {
            // Setting the file name loads the knowledge object; Configuration1 is then made the
            // active configuration that edits act on.
            mobilizer.Filename = ko;
            mobilizer.CurrentConfiguration = "Configuration1";
            // Reads the control's private context field by name; renaming that field would make
            // GetField return null and the cast fail.
            return (KnowledgeObjectContext)typeof(MobilizerControl)
                .GetField("m_KnowledgeObjectContext", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(mobilizer);
        }

        private static IHierarchyPartNode Part(KnowledgeObjectContext context, string name)
        {
            // Single throws if no part or more than one part carries the name, so a test cannot
            // act on the wrong node silently.
            return context.HierarchyRoot.Collect(NodeCollector.Selector.PartNodes).Values.Cast<IHierarchyPartNode>().Single(n => n.Name == name);
        }

        private static void Saved(KnowledgeObjectContext context, string ko)
        {
            var finder = new FileFinder(ko, string.Empty, false);
            // Raises ConfigurationSaved on this context's event hub with a null sender, as the
            // Producer does after writing the file, so the plug-in updates the saved archive.
            EventHubController.Instance[context.EventHubKey].Events[typeof(ConfigurationSaved)].Invoke(null,
                new ConfigurationSaved.Arguments(new ConfigurationSaved.Arguments.Values(ko, context, finder)));
        }

        [Fact]
        public void DeletePartRemovesTheSelectedPartUndoRestoresItAndTheSavedKnowledgeObjectNoLongerListsIt()
        {
            string ko = Sample((name, xml) => xml);
            using (var mobilizer = new MobilizerControl())
            {
                KnowledgeObjectContext context = Open(mobilizer, ko);
                var stack = new UndoStack();
                var host = new ProducerHost { Context = context, UndoRedoStack = stack };
                using (var manager = new PartsManager(host))
                {
                    Part(context, "Cover").Selected = true;

                    AnswerYes(manager.DeleteParts);
                    // Only Base remains after the delete; Undo restores Cover and Redo removes it
                    // again, so the deletion was pushed as a single reversible action.
                    Assert.Equal(new[] { "Base" }, PartNames(context.HierarchyRoot));
                    stack.Undo();
                    Assert.Equal(new[] { "Base", "Cover" }, PartNames(context.HierarchyRoot));
                    stack.Redo();
                    Assert.Equal(new[] { "Base" }, PartNames(context.HierarchyRoot));

                    // The Producer saved the file: the plug-in takes the part out of every configuration's data.
                    Saved(context, ko);
                }
            }

            using (ZipArchive archive = ZipFile.OpenRead(ko))
            {
                // There is one hierarchy.zmd per configuration; both must keep part 1 and lose
                // part 2, showing the deletion reached the inactive configuration too.
                string[] hierarchies = archive.Entries.Where(e => e.FullName.EndsWith("hierarchy.zmd")).Select(Inner).ToArray();
                Assert.Equal(2, hierarchies.Length);
                Assert.All(hierarchies, xml => Assert.Contains("partID=\"1\"", xml));
                Assert.All(hierarchies, xml => Assert.DoesNotContain("partID=\"2\"", xml));
            }
        }

        [Fact]
        public void UndoingASavedDeletionPutsThePartBackIntoTheOtherConfigurationOnTheNextSave()
        {
            // Path prefix of the second configuration's entries inside the archive.
            const string second = "00000000-0000-0000-0000-000000000002/";
            string ko = Sample((name, xml) => xml);
            using (var mobilizer = new MobilizerControl())
            {
                KnowledgeObjectContext context = Open(mobilizer, ko);
                var stack = new UndoStack();
                using (var manager = new PartsManager(new ProducerHost { Context = context, UndoRedoStack = stack }))
                {
                    Part(context, "Cover").Selected = true;
                    AnswerYes(manager.DeleteParts);
                    Saved(context, ko);
                    using (ZipArchive archive = ZipFile.OpenRead(ko))
                    {
                        // First save: part 2 is gone from the second configuration.
                        Assert.DoesNotContain("partID=\"2\"", Inner(archive.GetEntry(second + "hierarchy.zmd")));
                    }

                    // The deletion already saved is undone and the file saved again.
                    stack.Undo();
                    // The second save must add part 2 back into the second configuration, because
                    // the deletion it applied earlier has been undone.
                    Saved(context, ko);
                }
            }

            using (ZipArchive archive = ZipFile.OpenRead(ko))
            {
                Assert.Contains("partID=\"2\"", Inner(archive.GetEntry(second + "hierarchy.zmd")));
            }
        }

        [Fact]
        public void SavingAfterAnInsertionGivesTheOtherConfigurationsTheNewPartBesideItsReference()
        {
            // The second configuration does not have the "Cover" part (ID 2) yet.
            const string second = "00000000-0000-0000-0000-000000000002/";
            // The rewrite only touches entries under the second configuration's prefix. There it
            // removes Cover's part node and scene-state node, so that configuration starts without
            // part 2.
            string ko = Sample((name, xml) => !name.StartsWith(second) ? xml : xml
                .Replace("<hierarchy:PartNode partID=\"2\" />", "")
                .Replace("<sceneState:Node hierarchyNodeId=\"2\" visible=\"true\" selected=\"false\" />", ""));
            using (ZipArchive archive = ZipFile.OpenRead(ko))
            {
                // Confirms the starting state before the plug-in runs, so the later assertion
                // really shows an insertion.
                Assert.DoesNotContain("partID=\"2\"", Inner(archive.GetEntry(second + "hierarchy.zmd")));
            }
            using (var mobilizer = new MobilizerControl())
            {
                KnowledgeObjectContext context = Open(mobilizer, ko);
                using (var manager = new PartsManager(new ProducerHost { Context = context }))
                {
                    // "Cover" was inserted into the active configuration with "Base" as its reference part.
                    var inserted = new Dictionary<IHierarchyPartNode, IHierarchyPartNode> { { Part(context, "Cover"), Part(context, "Base") } };
                    // Raises PartsInserted as the insert command would, mapping each inserted part
                    // to its reference part.
                    EventHubController.Instance[context.EventHubKey].Events[typeof(PartsInserted)].Invoke(null,
                        new PartsInserted.Arguments(new PartsInserted.Arguments.Values(context, inserted)));
                    Saved(context, ko);
                }
            }

            using (ZipArchive archive = ZipFile.OpenRead(ko))
            {
                var hierarchy = new XmlDocument();
                hierarchy.LoadXml(Inner(archive.GetEntry(second + "hierarchy.zmd")));
                // Part IDs are taken in document order: 2 right after 1 shows the new part was
                // placed beside its reference, Base.
                Assert.Equal(new[] { "1", "2" }, hierarchy.SelectNodes("//*[local-name()='PartNode']/@partID").Cast<XmlNode>().Select(a => a.Value).ToArray());
                var sceneState = new XmlDocument();
                sceneState.LoadXml(Inner(archive.GetEntry(second + "SceneState.zmd")));
                // Each scene-state node is flattened to "id|visible", so "2|true" means the
                // inserted part got a visible node.
                Assert.Equal(new[] { "1|true", "2|true" }, sceneState.SelectNodes("//*[local-name()='Node']").Cast<XmlElement>()
                    .Select(n => n.GetAttribute("hierarchyNodeId") + "|" + n.GetAttribute("visible")).ToArray());
                // The links and labels of the configuration are rewritten and stay valid XML.
                new XmlDocument().LoadXml(Inner(archive.GetEntry(second + "links.zmd")));
                new XmlDocument().LoadXml(Inner(archive.GetEntry(second + "labels.zmd")));
            }
        }

        [Fact]
        public void ClosingTheInsertPaletteWithoutOkEndsTheMarkedUndoMode()
        {
            string ko = Sample((name, xml) => xml);
            using (var mobilizer = new MobilizerControl())
            {
                KnowledgeObjectContext context = Open(mobilizer, ko);
                var stack = new UndoStack();
                var host = new ProducerHost { Context = context, UndoRedoStack = stack };
                using (var manager = new PartsManager(host))
                using (var commands = new CommandsList(host, null))
                using (var palette = new Insert3KOPalette(context, manager, ko))
                {
                    // The state the insert command leaves while its palette is open.
                    host.ModelWindow.BeginModelEdit();
                    stack.BeginMarkedMode();
                    const BindingFlags member = BindingFlags.Instance | BindingFlags.NonPublic;
                    // Stores the palette in the command list's private field so the close handler
                    // treats it as the palette it opened.
                    typeof(CommandsList).GetField("m_Insert3KOPalette", member).SetValue(commands, palette);

                    // The user closes the palette without OK.
                    typeof(CommandsList).GetMethod("OnInsertPartPaletteClosed", member)
                        .Invoke(commands, new object[] { palette, new FormClosedEventArgs(CloseReason.UserClosing) });
                    Assert.False(stack.InMarkedMode);
                    Assert.False(host.ModelWindow.IsModelInEdit);
                }
            }
        }

        // The session's undo stack as far as the plug-in uses it.
        private class UndoStack : IUndoStack
        {
            private readonly List<IAtomicAction> m_Undo = new List<IAtomicAction>();
            private readonly List<IAtomicAction> m_Redo = new List<IAtomicAction>();
            /// <summary>
            /// A new action clears the redo list, as any undo stack does once history branches.
            /// </summary>
            public void Push(IAtomicAction action) { m_Undo.Add(action); m_Redo.Clear(); }
            /// <summary>
            /// Commit applies the action and then records it, so Undo can roll it back.
            /// </summary>
            public void Commit(IAtomicAction action) { action.Commit(); Push(action); }
            /// <summary>
            /// Undo rolls back the latest action and moves it to the redo list; Redo reverses that.
            /// Both throw on an empty list because Last throws.
            /// </summary>
            public void Undo() { IAtomicAction a = m_Undo.Last(); m_Undo.Remove(a); a.Rollback(); m_Redo.Add(a); }
            public void Redo() { IAtomicAction a = m_Redo.Last(); m_Redo.Remove(a); a.Commit(); m_Undo.Add(a); }
            public void Undo(int steps) { for (int i = 0; i < steps; i++) Undo(); }
            public void Redo(int steps) { for (int i = 0; i < steps; i++) Redo(); }
            public void Clear() { m_Undo.Clear(); m_Redo.Clear(); }
            /// <summary>
            /// State snapshots and batch grouping are accepted and ignored; the tests only need the
            /// action lists and the marked-mode flag.
            /// </summary>
            public void SaveBeforeState(FrameworkActionData stateData) { }
            public void SaveAfterState(FrameworkActionData stateData) { }
            public void StartBatchAction(string description) { }
            public void EndBatchAction() { }
            public ReadOnlyCollection<IAtomicAction> GetUndoStack() { return m_Undo.AsReadOnly(); }
            public ReadOnlyCollection<IAtomicAction> GetRedoStack() { return m_Redo.AsReadOnly(); }
            public bool InMarkedMode { get; private set; }
            /// <summary>
            /// Marked mode is only a flag here, so the tests can see whether the plug-in ended it.
            /// </summary>
            public void BeginMarkedMode() { InMarkedMode = true; }
            public void EndMarkedMode() { InMarkedMode = false; }
        }
    }
}
