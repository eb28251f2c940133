/*
 * Adds an export-to-AR menu item to the host and runs the export when it is clicked. On a click,
 * the plug-in checks the file version, offers to save unsaved changes and makes sure an
 * AugmentedRealityManager exists for the current context. It then refreshes the manager's tasks
 * and flows and shows ARExporterForm. On OK it saves the form data, asks for an .ako path and
 * calls ExportController.Export. The manager, the finder and their context are shared fields: they
 * are rebuilt on file open or save and cleared on context disposal. Initialize must run first,
 * because it stores the host and subscribes the handlers.
 */
namespace RallaLia.PKM.Extension.ARExporter
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using Framework.DataTransport;
    using Framework.Events;
    using Framework.FileManagement;
    using Framework.ObjectManagement;
    using RallaLia.Extensibility.KnowledgeObject;
    using RallaLia.Extensibility.KnowledgeObject.Tasks;
    using RallaLia.Extensibility.Plugins;
    using RallaLia.Extensibility.Producer;
    using RallaLia.Extensibility.Producer.UserInterfaces;
    using PKM.Events;
    using PKM.Diagnostics;

    /// <summary>
    /// Plug-in that allows creation of Augmented Reality (AR) projects for mobile deployment.
    /// </summary>
    public class Plugin : IProducerPlugin
    {
        // Fields
        private const string AuthorString = "RALLALIA Corporation";
        private const string DescriptionString = "Augmented Reality Exporter Plugin";
        /// <summary>
        /// Parsed into a Guid on every read of ID, so this must stay a valid Guid string or the
        /// getter throws.
        /// </summary>
        private const string PluginId = "33EAB510-C01B-4190-BB5F-EC2341EBD943";
        private const string FileIsDirty = "Do you want to save your changes before continuing with the export?";

        private static readonly string CopyrightString = "© 2012 - 2015 RALLALIA Corporation. All rights reserved. \n" +
                                                         "Suite 100, 1 Sample Street, Exampletown, XX 00000 \n" +
                                                         "Tel: (555) 010-0100 \n" +
                                                         "Fax: (555) 010-0101 \n" +
                                                         "mailto:support@vendor.example \n" +
                                                         "http://www.vendor.example \n" +
                                                         "\n" +
                                                         "This release and related documentation are protected by copyright \n" +
                                                         "and distributed under licenses restricting its use, copying, \n" +
                                                         "distribution, and decompilation. No part of this product or related \n" +
                                                         "documentation may be reproduced in any form by any means without \n" +
                                                         "prior written authorization of RALLALIA Corporation.";

        /// <summary>
        /// Reported through Version as the plug-in's own version; it is unrelated to the file
        /// version checked in OnExportClicked.
        /// </summary>
        private static readonly Version CurrentVersion = new Version(1, 2);
        /// <summary>
        /// Compared with the major part of the active configuration's version, e.g. a 6.x file is
        /// rejected and 7.0 passes.
        /// </summary>
        private static readonly int MinimumFileMajorVersion = 7;
        private static readonly string NotOfValidFileVersion = "Only 3KOs saved in RALLALIA Producer Pro 5.0 or later can be exported. Please save and reload the 3KO before continuing with the export.";

        // Fields
        private IProducerHost m_Host;
        /// <summary>
        /// Built for each opened file in FileOpenedHandler and handed to ExportController.Export.
        /// </summary>
        private FileFinder m_SourceFileFinder;
        private AugmentedRealityManager m_ARManager;
        /// <summary>
        /// Records the context m_ARManager was built from, so a click can tell whether the manager
        /// belongs to another file.
        /// </summary>
        private KnowledgeObjectContext m_ARContext;

        //// Properties
        /// <summary>
        /// Gets the plugin name.
        /// </summary>
        /// <value>The plugin name.</value>
        public string Name
        {
            get { return DescriptionString; }
        }

        /// <summary>
        /// Gets the unique identifier of this instance.
        /// </summary>
        public Guid ID
        {
            get { return new Guid(PluginId); }
        }

        /// <summary>
        /// Gets the plugin description.
        /// </summary>
        /// <value>The plugin description.</value>
        public string Description
        {
            get { return DescriptionString; }
        }

        /// <summary>
        /// Gets the name of the author who created this plugin.
        /// </summary>
        public string Author
        {
            get { return AuthorString; }
        }

        /// <summary>
        /// Gets the plugin's version.
        /// </summary>
        /// <value>The plugin's version.</value>
        public Version Version
        {
            get { return CurrentVersion; }
        }

        /// <summary>
        /// Gets the copyright string to print when about dialogs need to print it.
        /// </summary>
        public string Copyright
        {
            get { return CopyrightString; }
        }

        /// <summary>
        /// Gets extra attributes that host can display in user interface if it supports it.
        /// </summary>
        /// <value>The dictionary of attributes with name as key and value as value.</value>
        public IDictionary<string, string> AdditionalAttributes
        {
            get
            {
                // A new empty dictionary is returned on each get, so entries a caller adds are not
                // kept.
                return new Dictionary<string, string>();
            }
        }

        // Methods
        /// <summary>
        /// Initializes the specified host.
        /// </summary>
        /// <param name="host">The host.</param>
        public void Initialize(IHost host)
        {
            Precondition.ArgumentNotNull(host, "host");
            // Only producer hosts are accepted; once this check passes, the cast below cannot
            // yield null.
            Precondition.Check(host is IProducerHost, "Host is not Producer");

            Initialize(host as IProducerHost);
        }

        /// <summary>
        /// Initializes the plugin using the host.
        /// </summary>
        /// <param name="host">The host.</param>
        public void Initialize(IProducerHost host)
        {
            Precondition.ArgumentNotNull(host, "host");

            m_Host = host;
            var arItem = new ExportToArMenuItem(host, OnExportClicked);
            // Inserting the menu item is what makes OnExportClicked reachable.
            m_Host.ConfigurationWindow.MainMenu.InsertMenu(arItem);

            // FileOpened and FileSaved are subscribed later, in ContextActivatedHandler, against
            // whichever session is current then.
            m_Host.CurrentSession.ContextActivated += ContextActivatedHandler;
            m_Host.CurrentSession.ContextDisposed += ContextDisposedHandler;
        }

        private void OnExportClicked(object sender, EventArgs unused)
        {
            var context = m_Host.Context as KnowledgeObjectContext;
            if (m_Host == null || context == null)
            {
                return;
            }

            var configProps = context.ConfigurationsList[context.ActiveConfiguration.ID] as ConfigurationProperties;
            // Example: a file saved at version 6.3 has Major 6, below 7, so the user sees the
            // notice and the export stops.
            if (configProps.Version.Major < MinimumFileMajorVersion)
            {
                DisplayMessage(NotOfValidFileVersion, MessageBoxButtons.OK);
                return;
            }

            // Either answer continues to the export; only Yes saves the file first.
            if (context.ContextModified)
            {
                if (DisplayMessage(FileIsDirty, MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    m_Host.CurrentSession.SaveFile(context);

                    // Refresh the cursor to be sure there really is a close.
                    SetMouseCursor(m_Host.Context, Cursors.Default);
                }
            }

            var form = new ARExporterForm();
            // The form can ask for a save while it is still open; SaveDataHandler then writes its
            // current entries to the manager.
            form.SaveDataRequested += SaveDataHandler;
            // The manager is rebuilt when none exists or it was built for another context, e.g.
            // after ContextDisposedHandler cleared it.
            if (m_ARManager == null || !ReferenceEquals(m_ARContext, context))
            {
                FileOpenedHandler(this, EventArgs.Empty);
            }

            // Tasks and flows are reloaded on every click, even for a reused manager, so edits
            // made since the file was opened reach the form.
            m_ARManager.SetTasks(GetTaskEnumeration(context));
            m_ARManager.SetFlows(context.ActiveConfiguration.FlowManager.Flows);
            form.Initialize(m_ARManager.AkoFile);

            // Cancelling the form stops here, but saves already made through SaveDataRequested
            // stay in place.
            if (form.ShowDialog() == DialogResult.OK)
            {
                // The form data is saved and the context marked modified before a path is
                // requested, so cancelling the file dialog keeps these changes.
                SaveDataFromExportForm(form);
                string saveLocation;
                // The using block disposes the dialog whether or not a path is chosen.
                using (var sd = new SaveFileDialog { Filter = @"RALLALIA AKO|*.ako" })
                {
                    if (sd.ShowDialog() != DialogResult.OK)
                    {
                        return;
                    }

                    saveLocation = sd.FileName;
                }

                ExportController.Export(m_Host.Context, m_SourceFileFinder, saveLocation);
                MessageBox.Show(@"Export complete.", @"Export to Augmented Reality", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private static DialogResult DisplayMessage(string message, MessageBoxButtons buttons)
        {
            return MessageBox.Show(message, Properties.Resources.ExportToARDialogCaption, buttons, MessageBoxIcon.Information);
        }

        private static void SetMouseCursor(IKnowledgeObjectContext context, Cursor cursor)
        {
            // The event hub is looked up by the context's key, and ChangeMouseCursor is raised
            // with no sender.
            var eventHub = EventHubController.Instance[context.EventHubKey];
            eventHub.Events[typeof(ChangeMouseCursor)].Invoke(null, new ChangeMouseCursor.Arguments(new ChangeMouseCursor.Arguments.Values(cursor)));
        }

        private void SaveDataHandler(object sender, EventArgs e)
        {
            // Rejects events from anything other than ARExporterForm before the cast below.
            Precondition.Argument(sender is ARExporterForm, "Save request from wrong type.");

            SaveDataFromExportForm((ARExporterForm)sender);
        }

        /// <summary>
        /// Pushes every form field into the manager and saves it. It then raises ContextModified so
        /// the host treats the file as changed.
        /// </summary>
        private void SaveDataFromExportForm(ARExporterForm form)
        {
            m_ARManager.SetEquipmentName(form.EquipmentName);
            m_ARManager.SetEquipmentThumbnailPath(form.EquipmentImagePath);
            m_ARManager.SetWorkOrderStates(form.WorkOrders);
            m_ARManager.SetFlowStates(form.FlowStates);
            m_ARManager.SetImageResources(form.Images);
            m_ARManager.SetVideoResources(form.Vidoes);
            m_ARManager.Save();

            MakeContextDirty(m_Host.Context);
        }

        private void MakeContextDirty(IKnowledgeObjectContext context)
        {
            var eventHub = EventHubController.Instance[context.EventHubKey];
            // The plug-in is the sender, and the true flag marks the context as modified.
            eventHub.Events[typeof(ContextModified)].Invoke(this, new ContextModified.Arguments(new ContextModified.Arguments.Values(context, true)));
        }

        private void ContextActivatedHandler(object sender, EventArgs e)
        {
            var session = m_Host.CurrentSession;
            session.FileOpened += FileOpenedHandler;
            // Save As points the file path at the new file: the finder and manager follow it.
            session.FileSaved += FileOpenedHandler;
        }

        private void ContextDisposedHandler(object sender, EventArgs e)
        {
            // After disposal the manager is null until the next file open or export rebuilds it
            // for the active context.
            m_ARManager = null;
            m_ARContext = null;
        }

        private void FileOpenedHandler(object sender, EventArgs eventArgs)
        {
            // Throws, rather than returning, when the active context is not a
            // KnowledgeObjectContext.
            var context = m_Host.Context as KnowledgeObjectContext;
            Precondition.ObjectNotNull(context, "context");

            string filepath = context.KnowledgeObject.KnowledgeObjectFilePath;
            // A fresh finder is rooted at the knowledge object's file path and set to the active
            // configuration, replacing any finder from an earlier file.
            m_SourceFileFinder = new FileFinder(filepath, string.Empty, true);
            m_SourceFileFinder.SetConfiguration(context.ConfigurationsList[context.ActiveConfiguration.ID] as ConfigurationProperties);

            var tasks = GetTaskEnumeration(context);
            // The manager gets the same path, tasks, flows and finder. m_ARContext is set right
            // after, so the pair describes one context.
            m_ARManager = new AugmentedRealityManager(filepath, tasks, context.ActiveConfiguration.FlowManager.Flows, m_SourceFileFinder);
            m_ARContext = context;

            // A name already stored in the AKO data is kept; only a null or empty one is filled
            // with the model name from the context's about information.
            if (string.IsNullOrEmpty(m_ARManager.AkoFile.EquipmentName))
            if (m_Host.Context is KnowledgeObjectContext)
                {
                    m_ARManager.AkoFile.EquipmentName = (m_Host.Context as KnowledgeObjectContext).AboutInformation.ModelName;
                }
        }

        private IEnumerable<ITask> GetTaskEnumeration(IKnowledgeObjectContext context)
        {
            var tasks = new List<ITask>();

            // The tasks are copied into a new list, so the manager does not hold the
            // configuration's own task collection.
            foreach (ITask task in context.ActiveConfiguration.TaskDataManager.Tasks)
            {
                tasks.Add(task);
            }

            return tasks;
        }
    } // Class.
} // Namespace.
