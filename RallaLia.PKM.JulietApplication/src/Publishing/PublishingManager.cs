using System;
using System.IO;
using System.Diagnostics;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RallaLia.PKM.Events;
using RallaLia.PKM.N3DServices;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.ErrorManagement;
using RallaLia.PKM.JulietApplication.Resources;
using RallaLia.PKM.JulietApplication.Resources.Strings;
using RallaLia.PKM.JulietApplication.Events;

namespace RallaLia.PKM.JulietApplication.Publishing
{
    /// <summary>
    /// Manages the lifespan of the PublishingHtmlDialog and responds to
    /// the PublishHtmlEvent. 
    /// </summary>
    public class PublishingManager : SimpleEventAwareBase
    {
        /// <summary>
        /// Used to look up the EventHub both when registering and when raising events.
        /// </summary>
        private object m_EventHubKey;

        /// <summary>
        /// The fixed view size for quick previews; it does not come from any dialog.
        /// </summary>
        private static readonly int DefaultMobilizerWidth = 700;
        private static readonly int DefaultMobilizerHeight = 600;

        private static readonly string OpenAction = "Open";

        private static readonly string HtmlFileExtension = ".html";

        /// <summary>
        /// Creats a new instance of PublishingManager.
        /// </summary>
        /// <param name="eventHubKey">
        /// The EventHub that the PublishingManager will use when
        /// registering for events
        /// </param>
        public PublishingManager(object eventHubKey)
        {
            // Registration happens in the constructor, so the handlers are live as soon as the
            // object exists.
            Precondition.Check(eventHubKey != null, "EventHubKey must not be null.");
            m_EventHubKey = eventHubKey;
            RegisterForEventNotification(eventHubKey);
        }

        /// <summary>
        /// Handles any final cleanup for the PublishingManager
        /// </summary>
        ~PublishingManager()
        {            
            // Runs on the finalizer thread, so the Dispose that unregisters the events must
            // tolerate being called there.
            Dispose();
        }

        #region SimpleEventAwareBase methods
        /// <summary>
        /// Event registration for the PublishingManager
        /// </summary>
        /// <param name="eventHub">The EventHub to register with</param>
        protected override void OnRegisterEvents(EventHub eventHub)
        {
            Precondition.Check(eventHub != null, "EventHub must not be null.");

            eventHub.RegisterAsListenerForEvent(
                typeof(PublishConfiguration), new PublishConfiguration.Delegate(OnPublishConfiguration));
            eventHub.RegisterAsListenerForEvent(
                typeof(ConfigurationPublished), new ConfigurationPublished.Delegate(OnConfigurationPublished));
            eventHub.RegisterAsListenerForEvent(
                typeof(PreviewConfiguration), new PreviewConfiguration.Delegate(PreviewConfigurationRequestHandler));
            eventHub.RegisterAsListenerForEvent(
                typeof(PreviewTask), new PreviewTask.Delegate(PreviewTaskRequestHandler));
        }

        /// <summary>
        /// Handles the unregistration of events.
        /// </summary>
        /// <param name="eventHub">The EventHub to unregister from</param>
        protected override void OnUnregisterEvents(EventHub eventHub)
        {
            if (eventHub != null)
            {
                base.OnUnregisterEvents(eventHub);
                
                // New delegate instances are created for unregistration. Delegates compare equal
                // by target and method, so these match the ones that were registered.
                eventHub.UnRegisterAsListenerForEvent(
                    typeof(PublishConfiguration), new PublishConfiguration.Delegate(OnPublishConfiguration));
                eventHub.UnRegisterAsListenerForEvent(
                    typeof(ConfigurationPublished), new ConfigurationPublished.Delegate(OnConfigurationPublished));
                eventHub.UnRegisterAsListenerForEvent(
                    typeof(PreviewConfiguration), new PreviewConfiguration.Delegate(PreviewConfigurationRequestHandler));
                eventHub.UnRegisterAsListenerForEvent(
                    typeof(PreviewTask), new PreviewTask.Delegate(PreviewTaskRequestHandler));
            }
        }
        #endregion

        // This is the handler that gets called when the "Ok" button on the PublishingHtmlDialog is clicked
        private void PublishHtmlDialog_OnPublishHTMLHandler(object source, PublishingHtmlDialog.PublishHTMLEventArguments eventArguments)
        {
            // Preconditions
            Precondition.Check(source != null, "souce must not be null.");
            Precondition.Check(eventArguments != null, "eventArguments must not be null.");
            Precondition.Check(eventArguments.Values.KnowledgeObjectFilePath != null, "KnowledgeObjectFilepath in the eventArguments values must not be null.");
            Precondition.Check(eventArguments.Values.KnowledgeObjectFilePath != string.Empty, "KnowledgeObjectFilepath in the eventArguments values must not be empty string.");
            Precondition.Check(eventArguments.Values.ConfigurationName != null, "ConfigurationName in the eventArguments values must not be null.");
            Precondition.Check(eventArguments.Values.ConfigurationName != string.Empty, "ConfigurationName in the eventArguments values must not be empty string.");
            Precondition.Check(eventArguments.Values.OutputFilepath != null, "OutputFilepath in the eventArguments values must not be null.");
            Precondition.Check(eventArguments.Values.OutputFilepath != string.Empty, "OutputFilepath in the eventArguments values must not be empty string.");

            // The order of the catches matters: FileNotFoundException and PathTooLongException
            // derive from IOException and must come before it to get their own messages.
            try
            {
                PublishingHtmlWriter htmlWriter = new PublishingHtmlWriter(
                    eventArguments.Values.KnowledgeObjectFilePath,
                    eventArguments.Values.ConfigurationName,
                    eventArguments.Values.OutputFilepath,
                    eventArguments.Values.DKOFilename,
                    eventArguments.Values.IncludedContent,
                    eventArguments.Values.UseAbsolutPath,
                    eventArguments.Values.MobilizerSize,
                    eventArguments.Values.IsAutoFitRequired);

                // The success message appears only when the export succeeded.
                bool result = htmlWriter.WriteHTML();
                if (result)
                {
                    DisplayMessage(Juliet.GetString("PUBLISH_SUCCESS"));
                }
                // The ConfigurationPublished event is raised whether or not the export succeeded,
                // so a requested preview still opens.
                InvokeConfigurationPublishedEvent(
                    eventArguments.Values.ConfigurationName,
                    eventArguments.Values.KnowledgeObjectFilePath,
                    OutputFormat.HTML,
                    eventArguments.Values.OutputFilepath,
                    eventArguments.Values.PreviewAfterPublish);
             
            }
            catch (FileNotFoundException fnfe)
            {
                ErrorManager.HandleError(ErrorMessages.PublishSourceFileMissing, fnfe);
            }
            catch (PathTooLongException ptle)
            {
                ErrorManager.HandleError(ErrorMessages.PublishFilePathTooLong, ptle);
            }
            catch (IOException ioe)
            {
                ErrorManager.HandleError(ErrorMessages.PublishFileNoPermissions, ioe);
            }
            catch(UnauthorizedAccessException uae)
            {
                ErrorManager.HandleError(ErrorMessages.PublishFileNoPermissions, uae);
            }
        }

        // Handles the preview configuration request.  Publishes HTML then opens it.
        private void PreviewConfigurationRequestHandler(object sender, PreviewConfiguration.Arguments previewConfigurationArguments)
        {
            Precondition.Check(sender != null, "source must not be null.");
            Precondition.ObjectNotNull(previewConfigurationArguments, "previewConfigurationArguments");

            HandlePreviewConfiguration(previewConfigurationArguments);
        }

        // Handles the preview task request.  Publishes HTML then opens it.
        private void PreviewTaskRequestHandler(object sender, PreviewTask.Arguments previewTaskArguments)
        {
            Precondition.Check(sender != null, "source must not be null.");
            Precondition.ObjectNotNull(previewTaskArguments, "previewTaskArguments");

            HandlePreviewConfiguration(previewTaskArguments);
        }

        private void HandlePreviewConfiguration(PreviewConfiguration.Arguments previewArguments)
        {
            Precondition.ObjectNotNull(previewArguments, "previewArguments");

            Precondition.Check(previewArguments.ValueObject != null, "eventArguments.Values must not be null.");
            Precondition.Check(previewArguments.ValueObject.KnowledgeObjectFilename != null, "KnowledgeObjectFilepath in the eventArguments values must not be null.");
            Precondition.Check(previewArguments.ValueObject.KnowledgeObjectFilename != string.Empty, "KnowledgeObjectFilepath in the eventArguments values must not be empty string.");
            Precondition.Check(previewArguments.ValueObject.ConfigurationName != null, "ConfigurationName in the eventArguments values must not be null.");
            Precondition.Check(previewArguments.ValueObject.ConfigurationName != string.Empty, "ConfigurationName in the eventArguments values must not be empty string.");
          
            string configurationName = previewArguments.ValueObject.ConfigurationName;
            string knowledgeObjectFilepath = previewArguments.ValueObject.KnowledgeObjectFilename;
            
            // The temp name gets ".html" appended so the shell opens it as a web page. The temp
            // base name itself is not used for the output.
            string outputFilePath = TemporaryFile.GetTempFileName();
            bool canceled = false;
            string errorMessage = ErrorMessages.PublishErrorPreviewConfiguration;
            string html_filename = outputFilePath + PublishingManager.HtmlFileExtension;

            try
            {
                // The preview uses an absolute path and includes no content, so the page loads the
                // 3KO from its original location even though the page is in the temp folder.
                PublishingHtmlWriter htmlWriter = new PublishingHtmlWriter(
                    knowledgeObjectFilepath,
                    configurationName,
                    html_filename,
                    string.Empty,
                    PublishingHtmlDialog.PublishHTMLEventArguments.IncludedContentType.None,
                    true,
                    new Size(DefaultMobilizerWidth, DefaultMobilizerHeight),
                    true);
                // PreviewTask.Arguments is passed in through the same
                // PreviewConfiguration.Arguments parameter, so a type test tells the two requests
                // apart.
                if (previewArguments is PreviewTask.Arguments)
                {
                    PreviewTask.Arguments taskArguments = previewArguments as PreviewTask.Arguments;
                    // A null ID is not rejected here; only an empty one fails this check.
                    Invariant.Check(taskArguments.ValueObject.StartingTaskID != string.Empty, "StartingTaskID in the eventArguments values must not be empty string.");
                    htmlWriter.SetStartingTaskID(taskArguments.ValueObject.StartingTaskID);
                }
                htmlWriter.WriteHTML();
            }
            catch (NullReferenceException nre)
            {
                // The details are accumulated in errorMessage, but the message shown below is the
                // fixed preview error text.
                errorMessage += nre.Message;
                canceled = true;
            }
            catch (IOException ioe)
            {
                errorMessage += ioe.Message;
                canceled = true;
            }

            // The browser opens only when writing completed without one of the caught exceptions.
            if (canceled)
            {
                DisplayMessage(ErrorMessages.PublishErrorPreviewConfiguration);
            }
            else
            {
                LaunchHtmlForViewing(html_filename);
            }
        }

        // This is teh event handling when the IPublishConfiguration is invoked
        // This is the point of entry into the publishing logic to publish a 3KO
        private void OnPublishConfiguration(object sender, PublishConfiguration.Arguments publishArguments)
        {
            // Preconditions
            Precondition.Check(sender != null, "souce must not be null.");
            Precondition.Check(publishArguments != null, "publishArguments must not be null.");
            Precondition.Check(publishArguments.ValueObject != null, "eventArguments.Values must not be null.");
            Precondition.Check(publishArguments.ValueObject.KnowledgeObjectFilename != null, "KnowledgeObjectFilepath in the eventArguments values must not be null.");
            Precondition.Check(publishArguments.ValueObject.KnowledgeObjectFilename != string.Empty, "KnowledgeObjectFilepath in the eventArguments values must not be empty string.");
            Precondition.Check(publishArguments.ValueObject.ConfigurationName != null, "ConfigurationName in the eventArguments values must not be null.");
            Precondition.Check(publishArguments.ValueObject.ConfigurationName != string.Empty, "ConfigurationName in the eventArguments values must not be empty string.");

            PublishConfiguration.Arguments.Values values = publishArguments.ValueObject;

            // get the fields from the values object
            string configName = values.ConfigurationName;
            string ThreeKOFilename = values.KnowledgeObjectFilename;
            OutputFormat format = values.OutputFormat;

            // Invoke the event listening classes that can manipulate the value of the 
            // publishingConfiguration
            PublishingConfiguration.Arguments.Values publishingValues = new PublishingConfiguration.Arguments.Values(configName, ThreeKOFilename);
            PublishingConfiguration.Arguments publishingArgs = new PublishingConfiguration.Arguments(publishingValues);

            EventHub eventHub = EventHubController.Instance[this.EventHubKey];
            // With no hub registered under the key, the notification is skipped silently.
            if (eventHub != null)
            {
                eventHub.Events[typeof(PublishingConfiguration)].Invoke(this, publishingArgs);
            }

            // Only the HTML format leads to a dialog here; other formats produce no output from
            // this handler.
            if (format == OutputFormat.HTML)
            {
                // Launch the dialog to get the settings from the user
                // We pass in the the configuration name and the 3KO filename
                // so that these values can be written right into the HTML
                ShowPublishingHTMLDialog(configName, ThreeKOFilename, publishArguments.ValueObject.PreferredSize);
            }
        }

        private void LaunchHtmlForViewing(string htmlFilename)
        {
            Precondition.ArgumentNotEmpty(htmlFilename, "HtmlFilename");
            // The file must exist before it is handed to the shell.
            Precondition.Check(File.Exists(htmlFilename), "File not found: '" + htmlFilename + "'");

            Process runProcess = new Process();
            try
            {
                runProcess.StartInfo.FileName = htmlFilename;
                // UseShellExecute with the "Open" verb opens the file in whatever program is
                // registered for .html.
                runProcess.StartInfo.Verb = OpenAction;
                runProcess.StartInfo.CreateNoWindow = false;
                runProcess.StartInfo.UseShellExecute = true;
                runProcess.Start();
            }
            catch (Win32Exception e)
            {
                ErrorManager.HandleError(ErrorMessages.PublishErrorPreviewConfiguration, e);
            }
        }

        // Called when a configuration has finished being published 
        // This checks to see if the publish flag was set to open the file or
        // if the file should be launched for viewing.
        private void OnConfigurationPublished(object sender, ConfigurationPublished.Arguments publishedArguments)
        {
            // Preconditions
            Precondition.Check(sender != null, "souce must not be null.");
            Precondition.Check(publishedArguments != null, "publishedArguments must not be null.");
            Precondition.Check(publishedArguments.ValueObject != null, "publishedArguments.Values must not be null.");
            Precondition.Check(publishedArguments.ValueObject.DestinationFile != null, "DestinationFile must not be null.");
            
            // Check to see if the html publish was launched as a "quick preview"
        
            if (publishedArguments.ValueObject.PreviewConfiguration)
            {
                LaunchHtmlForViewing(publishedArguments.ValueObject.DestinationFile);
            }
        }

        /// <summary>
        /// Displays the Publishing Html dialog and registers the PublishingManager
        /// </summary>
        /// <param name="configurationName">Name of the Configuration to publish</param>
        /// <param name="fileName">Full path name of the 3KO</param>
        /// <param name="preferredSize">Preferred size of the Flash applet's view</param>
        private void ShowPublishingHTMLDialog(string configurationName, string fileName, Size preferredSize)
        {
            // The dialog calls back through OnPublishHTMLHandler when the user confirms.
            PublishingHtmlDialog phtmlDialog = new PublishingHtmlDialog(configurationName, fileName);
            phtmlDialog.StartPosition = FormStartPosition.CenterScreen;
            phtmlDialog.OnPublishHTMLHandler += new PublishingHtmlDialog.PublishHTMLHandler(PublishHtmlDialog_OnPublishHTMLHandler);
            phtmlDialog.PreferredMobilizerSize = preferredSize;

            phtmlDialog.RegisterForEventNotification(this.EventHubKey);
            // The dialog is modal, so this call blocks until the dialog closes.
            phtmlDialog.ShowDialog();
        }

        /// <summary>
        /// This method takes the values for the published configuration, puts them into an 
        /// arguments object, and invokes the static EventHub 
        /// </summary>
        /// <param name="configurationName">the configuration that has been published</param>
        /// <param name="ThreeKOFilename">the location of the 3ko that has benn published</param>
        /// <param name="outputFormat">the outputFormat that the 3ko has been published to.
        /// This event is used in conjunction with the html output format to determine
        /// if the document should be previewed once the publish has completed.  The ConfigurationPublished
        /// Event is invoked from several locations.  
        /// </param>
        /// <param name="destination">the location of the file after publishing</param>
        /// <param name="previewConfiguration">
        /// Determines if the document that has been published should be launched for viewing 
        /// once publishing has completed.
        /// </param>
        private void InvokeConfigurationPublishedEvent(string configurationName, string ThreeKOFilename, OutputFormat outputFormat, string destination, bool previewConfiguration)
        {
            ConfigurationPublished.Arguments.Values publishedValues = new ConfigurationPublished.Arguments.Values(
                configurationName, ThreeKOFilename, outputFormat, destination, previewConfiguration);
            ConfigurationPublished.Arguments publishedArgs = new ConfigurationPublished.Arguments(publishedValues);
            EventHub eventHub = EventHubController.Instance[this.EventHubKey];
            if (eventHub != null)
            {
                eventHub.Events[typeof(ConfigurationPublished)].Invoke(this, publishedArgs);
            }
        }

        private void DisplayMessage(string message)
        {
            MessageBox.Show(message,
                Application.ProductName,
                MessageBoxButtons.OK,
                MessageBoxIcon.Asterisk);
        }
    }
}
