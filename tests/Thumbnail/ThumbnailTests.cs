/*
 * Runs the thumbnail plug-in against a Mobilizer control and a minimal host. The sample knowledge
 * object is copied to a temp file and loaded, and its context is activated through the host.
 * Firing SetConfigurationStart on the context's event hub must raise ContextModified and leave
 * Thumbnail.jpg in the file's zip. That image must be 192 pixels wide, with its height scaled to
 * the viewport's aspect. The test belongs to the xUnit "Mobilizer" collection, so it does not run
 * in parallel with other tests in that collection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.Plugins;
using RallaLia.Extensibility.Plugins.Tasks;
using RallaLia.Extensibility.Producer;
using RallaLia.Extensibility.Producer.Tasks;
using RallaLia.Extensibility.Producer.UndoActions;
using RallaLia.Extensibility.Producer.UserInterfaces;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using Xunit;
using KnowledgeObjectContext = RallaLia.PKM.Framework.ObjectManagement.KnowledgeObjectContext;
using MobilizerControl = RallaLia.PKM.Mobilizer.Mobilizer;
using ThumbnailPlugin = RallaLia.PS.ProducerPlugins.ThumbnailPlugIn.Plugin;

namespace RallaLia.Tests.Thumbnail
{
    [Collection("Mobilizer")]
    public class ThumbnailTests
    {
        [Fact]
        public void SettingTheConfigurationStartWritesA192PixelWideThumbnailIntoTheKnowledgeObject()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // The search walks up from the base directory until Mobilizer/Data/sample.3ko exists.
            // At the root, GetDirectoryName returns null and Path.Combine then throws.
            while (!File.Exists(Path.Combine(dir, "Mobilizer", "Data", "sample.3ko")))
            {
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            }
            // The test works on a temp copy, which the finally block deletes even when an
            // assertion fails.
            string ko = Path.Combine(Path.GetTempPath(), "thumbnail-" + Guid.NewGuid().ToString("N") + ".3ko");
            File.Copy(Path.Combine(dir, "Mobilizer", "Data", "sample.3ko"), ko);
            int height;
            try
            {
                using (var mobilizer = new MobilizerControl { Size = new Size(1000, 300) })
                using (var plugin = new ThumbnailPlugin())
                {
                    var host = new ProducerHost();
                    // The cast selects the IHost overload of Initialize.
                    plugin.Initialize((IHost)host);

                    // The file's context is activated, then its configuration loads; then "Set Startup" fires.
                    mobilizer.Filename = ko;
                    var context = (KnowledgeObjectContext)typeof(MobilizerControl)
                        .GetField("m_KnowledgeObjectContext", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(mobilizer);
                    host.Activate(context);
                    mobilizer.CurrentConfiguration = "Configuration1";
                    EventHub hub = EventHubController.Instance[context.EventHubKey];
                    bool modified = false;
                    // The listener is registered before the event is fired so the modification is
                    // not missed.
                    hub.RegisterAsListenerForEvent(typeof(ContextModified), new ContextModified.Delegate((s, a) => modified = true));
                    hub.Events[typeof(SetConfigurationStart)].Invoke(this, new SetConfigurationStart.Arguments(
                        new SetConfigurationStart.Arguments.Values(context.ActiveConfiguration, context, new HierarchyNodeCollection())));
                    Assert.True(modified);

                    // A capture wider than tall is scaled to 192 pixels wide, its height rounded to keep the aspect.
                    IRect2D size = context.ActiveViewport.Size;
                    Assert.True(size.Width > size.Height);
                    // For example, a 1000 by 300 viewport gives 300 * 192 / 1000 = 57.6, which
                    // rounds to 58.
                    height = (int)Math.Round(size.Height * 192.0 / size.Width);
                }
                // The archive is opened only after the control and plug-in have been disposed.
                using (ZipArchive archive = ZipFile.OpenRead(ko))
                using (Stream jpeg = archive.GetEntry("Thumbnail.jpg").Open())
                using (var thumbnail = new Bitmap(jpeg))
                {
                    Assert.Equal(new Size(192, height), thumbnail.Size);
                }
            }
            finally
            {
                File.Delete(ko);
            }
        }

        // The Producer's host as the plug-in uses it: the session and its active context.
        private class ProducerHost : IProducerHost, ISession
        {
            public void Activate(IKnowledgeObjectContext context)
            {
                Context = context;
                // This expects a ContextActivated handler to be subscribed, as during the
                // plug-in's Initialize. With none, the event is null and the call throws.
                ContextActivated(this, EventArgs.Empty);
            }

            public IProducerModelWindow ModelWindow { get { return null; } }
            public IProducerWindow ConfigurationWindow { get { return null; } }
            /// <summary>
            /// The host is its own session, so CurrentSession.Context is the context set by
            /// Activate.
            /// </summary>
            public ISession CurrentSession { get { return this; } }
            public IKnowledgeObjectContext Context { get; set; }
            public IUndoStack UndoRedoStack { get { return null; } }
            public ColorDialog CurrentColorDialog { get { return null; } }
            public ICollection<ITaskPartsBin> PartBins { get { return null; } }
            public string ActivePartBin { get { return null; } }
            IProducerPluginLoader IProducerHost.PluginLoader { get { return null; } }
            IPluginLoader IHost.PluginLoader { get { return null; } }
            public IServicePool ServicePool { get { return null; } }
            public I3DFactory N3DFactory { get { return null; } }
            public bool GridVisibility { get; set; }
            public bool DisplayFrameVisibility { get; set; }
            public bool PartGizmoEnabled { get; set; }
            public ITaskUIManager TaskUIManager { get { return null; } }

            public event EventHandler ContextActivated;
            public event EventHandler ContextDisposed;
            public event EventHandler FileSaving;
            public event EventHandler FileSaved;
            public event EventHandler FileOpening;
            public event EventHandler FileOpened;

            public bool OpenFile(string fileName) { throw new NotSupportedException(); }
            public bool SaveFile(IKnowledgeObjectContext context) { throw new NotSupportedException(); }
            public bool SaveAsFile(string destinationFileName, IKnowledgeObjectContext context) { throw new NotSupportedException(); }
            public void SwitchConfiguration(IKnowledgeObjectContext context, Guid newConfigurationID) { throw new NotSupportedException(); }
            public void HideTaskPartsBins() { }
            public void ShowTaskPartsBins() { }
        }
    }
}
