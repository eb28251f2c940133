/*
 * Dialog that exports the open model as a copy at a lower resolution. The constructor takes the
 * event hub key, the current model path and the knowledge-object context. It builds an
 * ExportManager and reads the minimum scaling from the primary viewport's scene. The user chooses
 * all parts or only the selected parts, and a whole-number percentage. Export asks for a
 * destination through a save dialog, checks it, copies the original file there and has
 * ExportManager rewrite the copy at the chosen scale. The dialog closes after every export
 * attempt, whether it succeeded or an error was reported.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using System.Text;
using System.Globalization;
using System.IO;
using System.Security;
using System.Security.Permissions;
using System.Resources;
using System.ComponentModel;
using RallaLia.Extensibility.N3DServices;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.ErrorManagement;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.ObjectManagement.SecurityManagement;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.DataTransport;
using RallaLia.PKM.Framework.FileManagement;
using RallaLia.PKM.JulietApplication.UserInterface.Utility;
using RallaLia.PKM.JulietApplication.Export;
using RallaLia.PKM.Framework.Help;
using RallaLia.PKM.JulietApplication.FileManager;
using RallaLia.PKM.JulietApplication.Resources.Strings;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;
using HierarchyManagement = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components
{
    public class ExportToDifferentResolutionsDialog : System.Windows.Forms.Form, IEventAware
    {
        /// <summary>
        /// Prefixes that turn an integer percentage string into a decimal fraction in
        /// ExportButton_Click: a two-digit value like "50" becomes "0.50" and a one-digit value
        /// like "5" becomes "0.05".
        /// </summary>
        private static readonly string TwoDigitPercentToDecimalConvertor = "0.";
        private static readonly string OneDigitPercentTodecimalConvertor = "0.0";
        /// <summary>
        /// Inserted before the last two digits of a percentage with three or more digits, so "150"
        /// becomes "1.50".
        /// </summary>
        private static readonly string Dot = ".";
        /// <summary>
        /// Upper limit on the length of the file name suggested by GetDefaultFileName; any
        /// characters beyond it are cut from the model-name part.
        /// </summary>
        private static readonly int MaxFileNameLength = 255;

        // Help
        static private readonly string HelpAnchor = "exporting-parts-to-a-lower-resolution";

        private Button ExportButton;
        private Button DialogCancelButton;
        private Button DialogHelpButton;
        private Label DragSliderTextLabel;
        private System.ComponentModel.Container components;
        private object m_EventHubKey;
        private ExportManager m_ExportManager;
        private string m_ModelFile;
        /// <summary>
        /// Used by the export to switch the wait cursor on and off; RegisterForEventNotification
        /// replaces it and UnregisterForEventNotification sets it to null.
        /// </summary>
        private EventFiringManager m_EventFiringManager;
        private KnowledgeObjectContext m_Context;
        private GroupBox groupBox1;
        private GroupBox groupBox2;
        private RadioButton m_SelectedPartsCB;
        private RadioButton m_AllPartsCB;
        private NumericUpDown m_ScaleSelector;
        private Label label1;
        /// <summary>
        /// Smallest scaling ratio that ExportManager reports for the current scene; it stays 1.0 if
        /// that lookup throws in the constructor.
        /// </summary>
        private double m_MinScaleRatio = 1.0;
        public double MinimumScaleRatio { get { return m_MinScaleRatio; } }
        public object EventHubKey { get { return m_EventHubKey; } }

        // Static Strings
        private static readonly string Underscore = "_";

        public ExportToDifferentResolutionsDialog(object eventHubKey, string currentModelFile,
            KnowledgeObjectContext context)
        {
            // These checks run before any field is set, so a null key, a nonexistent model file or
            // a null context fails before the controls are built.
            Precondition.Check(eventHubKey != null,
                "Export Dialog: input Event Hub Key cannot be null.");
            Precondition.Check(File.Exists(currentModelFile),
                "Export Dialog: input currentModelFile must be a valid file.");
            Precondition.ArgumentNotNull(context, "context");

            m_EventHubKey = eventHubKey;
            m_EventFiringManager = new EventFiringManager(this, m_EventHubKey);
            m_ModelFile = currentModelFile;
            m_Context = context;

            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Read, access and out-of-memory failures while preparing the export are reported
            // through ErrorManager, and the dialog is closed instead of letting the exception
            // leave the constructor.
            try
            {
                m_ExportManager = new ExportManager(m_EventHubKey, currentModelFile);
                m_MinScaleRatio = ExportManager.GetMinimumScaling(m_Context.PrimaryViewport.RenderViewport.RenderScene);

            }
            catch (OutOfMemoryException exception)
            {
                ErrorManager.HandleError(String.Empty, exception);
                this.Close();
            }
            catch (Quaranor.Exceptions.CannotReadFile exception)
            {
                ErrorManager.HandleError(String.Empty, exception);
                this.Close();
            }
            catch (Quaranor.Exceptions.FileAccessException exception)
            {
                ErrorManager.HandleError(String.Empty, exception);
                this.Close();
            }
        }

        /// <summary>
        /// This method is called from the constructor to initialize all controls.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExportToDifferentResolutionsDialog));
            this.ExportButton = new System.Windows.Forms.Button();
            this.DialogCancelButton = new System.Windows.Forms.Button();
            this.DialogHelpButton = new System.Windows.Forms.Button();
            this.DragSliderTextLabel = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_SelectedPartsCB = new System.Windows.Forms.RadioButton();
            this.m_AllPartsCB = new System.Windows.Forms.RadioButton();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.m_ScaleSelector = new System.Windows.Forms.NumericUpDown();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_ScaleSelector)).BeginInit();
            this.SuspendLayout();
            // 
            // ExportButton
            // 
            resources.ApplyResources(this.ExportButton, "ExportButton");
            this.ExportButton.Name = "ExportButton";
            this.ExportButton.Click += new System.EventHandler(this.ExportButton_Click);
            // 
            // DialogCancelButton
            // 
            this.DialogCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.DialogCancelButton, "DialogCancelButton");
            this.DialogCancelButton.Name = "DialogCancelButton";
            this.DialogCancelButton.Click += new System.EventHandler(this.DialogCancelButton_Click);
            // 
            // DialogHelpButton
            // 
            resources.ApplyResources(this.DialogHelpButton, "DialogHelpButton");
            this.DialogHelpButton.Name = "DialogHelpButton";
            this.DialogHelpButton.Click += new System.EventHandler(this.DialogHelpButton_Click);
            // 
            // DragSliderTextLabel
            // 
            resources.ApplyResources(this.DragSliderTextLabel, "DragSliderTextLabel");
            this.DragSliderTextLabel.Name = "DragSliderTextLabel";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.m_SelectedPartsCB);
            this.groupBox1.Controls.Add(this.m_AllPartsCB);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // m_SelectedPartsCB
            // 
            resources.ApplyResources(this.m_SelectedPartsCB, "m_SelectedPartsCB");
            this.m_SelectedPartsCB.Name = "m_SelectedPartsCB";
            this.m_SelectedPartsCB.UseVisualStyleBackColor = true;
            // 
            // m_AllPartsCB
            // 
            resources.ApplyResources(this.m_AllPartsCB, "m_AllPartsCB");
            this.m_AllPartsCB.Checked = true;
            this.m_AllPartsCB.Name = "m_AllPartsCB";
            this.m_AllPartsCB.TabStop = true;
            this.m_AllPartsCB.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Controls.Add(this.m_ScaleSelector);
            this.groupBox2.Controls.Add(this.DragSliderTextLabel);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // m_ScaleSelector
            // 
            this.m_ScaleSelector.Increment = new decimal(new int[] {
            5,
            0,
            0,
            0});
            resources.ApplyResources(this.m_ScaleSelector, "m_ScaleSelector");
            this.m_ScaleSelector.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.m_ScaleSelector.Name = "m_ScaleSelector";
            this.m_ScaleSelector.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            // 
            // ExportToDifferentResolutions
            // 
            this.AcceptButton = this.ExportButton;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.DialogCancelButton;
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.DialogHelpButton);
            this.Controls.Add(this.DialogCancelButton);
            this.Controls.Add(this.ExportButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ExportToDifferentResolutionsDialog";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_ScaleSelector)).EndInit();
            this.ResumeLayout(false);

        }

        #region IEventAware Members

        /// <summary>
        /// Swaps in a new firing manager bound to the given key; the key kept in m_EventHubKey and
        /// exposed by EventHubKey does not change.
        /// </summary>
        public void RegisterForEventNotification(object eventHubKey)
        {
            Precondition.ArgumentNotNull(eventHubKey, "eventHubKey");

            m_EventFiringManager = new EventFiringManager(this, eventHubKey);
        }

        public void UnregisterForEventNotification(object eventHubKey)
        {
            // The key argument is not consulted; the firing manager is dropped whichever key is
            // passed.
            m_EventFiringManager = null;
        }

        bool IEventAware.IsDisposed { get { return this.IsDisposed; } }

        #endregion IEventAware Members

        #region Instance Methods
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion Instance Methods

        #region UI event handlers

        void DialogHelpButton_Click(object sender, EventArgs unused)
        {
            HelpManager.Instance.ProcessHelpRequest(HelpAnchor);
        }

        void DialogCancelButton_Click(object sender, EventArgs unused)
        {
            // Close the dialog without loading any information.
            this.Close();
        }

        void ExportButton_Click(object sender, EventArgs unused)
        {
            Precondition.ObjectNotNull(m_Context, "m_Context");
           
            // The save dialog suggests <model>_<percent>_<Percent><extension> and asks before
            // overwriting; its FileOk handler cancels names whose paths are too long.
            SaveFileDialog save_file_dialog = new SaveFileDialog();
            save_file_dialog.Filter = JulietApplicationStrings.ExtensionFilter;
            save_file_dialog.Title = JulietApplicationStrings.Export;
            save_file_dialog.FileName = GetDefaultFileName();
            save_file_dialog.OverwritePrompt = true;
            save_file_dialog.AddExtension = true;
            save_file_dialog.ValidateNames = true;
            save_file_dialog.FileOk += new System.ComponentModel.CancelEventHandler(OnSaveFileDialogFileOk);

            if (save_file_dialog.ShowDialog() == DialogResult.OK)
            {
                string destination_file_name = save_file_dialog.FileName;

                // The check ignores letter case, so a name that already ends in the extension in
                // any casing is kept as it is.
                if (!destination_file_name.ToLower().EndsWith(JulietApplicationStrings.ThreeKOFileExtension.ToLower()))
                {
                    destination_file_name += JulietApplicationStrings.ThreeKOFileExtension;
                }

                // make sure that the file is not readonly
                if (File.Exists(destination_file_name) && !FileAccessTools.CanAccessFile(destination_file_name, FileAccess.Write))
                {
                    DisplayError(JulietMessages.DestinationFileIsReadOnly);
                    return;
                }

                // make sure that the file is not hidden
                if (File.Exists(destination_file_name) && (File.GetAttributes(destination_file_name) & FileAttributes.Hidden) == FileAttributes.Hidden)
                {
                    DisplayError(JulietMessages.DestinationFileIsHidden);
                    return;
                }

                // make sure that source and destination are not the same
                if (m_ModelFile == destination_file_name)
                {
                    DisplayError(JulietMessages.CannotSaveToCurrentFile);
                    return;
                }

                try
                {
                    // Forces a repaint of the dialog before the synchronous export blocks the UI
                    // thread.
                    this.Update();

                    m_EventFiringManager.ChangeMouseCursor(Cursors.WaitCursor);

                    // Percent to fraction: 5 gives "0.05", 75 gives "0.75", 100 gives "1.00" and
                    // 250 gives "2.50". The string is later parsed with the invariant culture, so
                    // the dot is always read as the decimal separator.
                    string scalingString = GetScalingPercentage();
                    string percentToDecimalConvertor = scalingString;
                    if (scalingString.Length == 1)
                    {
                        percentToDecimalConvertor = ExportToDifferentResolutionsDialog.OneDigitPercentTodecimalConvertor + scalingString;
                    }
                    else if (scalingString.Length == 2)
                    {
                        percentToDecimalConvertor = ExportToDifferentResolutionsDialog.TwoDigitPercentToDecimalConvertor + scalingString;
                    }
                    else if (scalingString.Length > 2)
                    {
                        // Insert a decimal between two digits and the rest
                        int insertPosition = scalingString.Length - 2;
                        percentToDecimalConvertor = scalingString.Insert(insertPosition, ExportToDifferentResolutionsDialog.Dot);
                    }

                    // The export works on a copy of the knowledge object's original file,
                    // overwriting any existing destination; the copy is then rewritten in place.
                    File.Copy(m_Context.KnowledgeObject.KnowledgeObjectOriginalLocation, destination_file_name, true);

                    // File.Copy preserves file attributes, but new files should have normal attributes, not readonly
                    File.SetAttributes(destination_file_name, FileAttributes.Normal);

                    // The FileFinder wraps the copied destination file, and every later step reads
                    // and writes through it.
                    FileFinder current_file_finder = new FileFinder(destination_file_name, String.Empty, false);

                    // When in mass access mode, we don't have to open and close the file streams for the .CM1
                    // as we load and save it over and over.
                    current_file_finder.Folder.StartMassAccessForWriting();

                    try
                    {
                        // Starts from every part node under the hierarchy root and narrows to the
                        // selected ones when that option is checked; with the default All Parts
                        // choice, every part is exported.
                        IHierarchyNodeCollection partsToBeExport = m_Context.HierarchyRoot.Collect(HierarchyManagement.NodeCollector.Selector.PartNodes);

                        if (m_SelectedPartsCB.Checked)
                        {
                            partsToBeExport = partsToBeExport.Collect(HierarchyManagement.NodeCollector.Selector.SelectedNodes);
                        }

                        // Besides the finder and path, this passes the fraction parsed from the
                        // percentage, the context's configuration list and the scene id of the
                        // active configuration's workspace.
                        m_ExportManager.ExportToLowerResolution(current_file_finder, destination_file_name,
                            Double.Parse(percentToDecimalConvertor, CultureInfo.InvariantCulture), m_Context.ConfigurationsList,
                            m_Context.ActiveConfiguration.Workspace.Pixel3Scene.Id, partsToBeExport);

                        // After the geometry is rewritten, the copy's save history in its
                        // configuration list is updated, then its security information, keyed to
                        // the configuration list's metadata version.
                        RallaLia.PKM.Framework.DataTransport.ConfigurationsManager.UpdateSaveHistoryInConfigurationList(current_file_finder);
                        SecurityEngine.UpdateSecurityInformation(current_file_finder,
                            new Version(ConfigurationsListDataLoader.GetConfigurationsListMetadataVersion(current_file_finder)));
                    }
                    finally
                    {
                        // Ends mass access even when the export or the updates throw, so the
                        // folder leaves write mode before the outer handlers run.
                        current_file_finder.Folder.StopMassAccess();
                    }
                }
                catch (OutOfMemoryException exception)
                {
                    ErrorManager.HandleError(String.Empty, exception);
                }
                catch (Quaranor.Exceptions.CannotWriteFile exception)
                {
                    ErrorManager.HandleError(String.Empty, exception);
                }
                catch (Quaranor.Exceptions.CannotCreateFile exception)
                {
                    ErrorManager.HandleError(String.Empty, exception);
                }
                catch (Quaranor.Exceptions.CannotCreateDirectory exception)
                {
                    ErrorManager.HandleError(String.Empty, exception);
                }
                catch (IOException exception)
                {
                    ErrorManager.HandleError(String.Empty, exception);
                }
                catch (Quaranor.Exceptions.CannotReadFile exception)
                {
                    ErrorManager.HandleError(String.Empty, exception);
                }
                catch (Quaranor.Exceptions.FileAccessException exception)
                {
                    ErrorManager.HandleError(String.Empty, exception);
                }
                catch (ArgumentNullException exception)
                {
                    ErrorManager.HandleError(String.Empty, exception);
                }
                catch (ArgumentOutOfRangeException exception)
                {
                    ErrorManager.HandleError(String.Empty, exception);
                }
                catch (ArgumentException exception)
                {
                    ErrorManager.HandleError(String.Empty, exception);
                }
                catch (XmlException exception)
                {
                    ErrorManager.HandleError(String.Empty, exception);
                }
                catch (FormatException exception)
                {
                    ErrorManager.HandleError(String.Empty, exception);
                }
                catch (NotSupportedException exception)
                {
                    ErrorManager.HandleError(String.Empty, exception);
                }
                finally
                {
                    // Runs on success and after any handled error, restoring the cursor and
                    // closing the dialog; exceptions of types not listed also pass through here
                    // before they propagate.
                    m_EventFiringManager.ChangeMouseCursor(Cursors.Default);
                    Close();
                }
            }
        }

        private string GetScalingPercentage()
        {
            // NumericUpDown holds a decimal; Convert.ToInt32 rounds it to the nearest integer,
            // with halves going to the even neighbour, so the result is digits only.
            return Convert.ToInt32(this.m_ScaleSelector.Value).ToString();
        }

        private void OnSaveFileDialogFileOk(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Precondition.ArgumentNotNull(sender, "sender");
            Precondition.Argument(sender is SaveFileDialog, "This method must be called by save file dialog.");

            try
            {
                // Reading FileName is what may raise PathTooLongException; the value itself is not
                // used. Setting e.Cancel keeps the save dialog open so a shorter name can be
                // chosen.
                string fileName = ((SaveFileDialog)sender).FileName;
            }
            catch (PathTooLongException)
            {
                DisplayError(JulietApplication.Resources.Strings.JulietMessages.FileNameTooLongMessage);
                e.Cancel = true;
            }
        }

        #endregion UI event handlers


        /// <summary>
        /// Get the current scaling ratio since we only allow users to enter integers,
        /// but scale different ratios for x, y, z. The current ratio got from the textbox
        /// must be the minimum ratio for x, y, z. Otherwise, the scaled model would consume more
        /// memory than current instances which are too large to save in lower resolution.
        /// </summary>
        /// <returns></returns>
        private double GetCurrentScalingRatio()
        {
            // Takes the larger of the spinner value and m_MinScaleRatio, so the result never falls
            // below the minimum scaling.
            return Convert.ToDouble(Math.Max(m_MinScaleRatio, Convert.ToDouble(this.m_ScaleSelector.Value)));
        }

        private string GetDefaultFileName()
        {
            Precondition.Check(m_ModelFile != null && m_ModelFile.Length > 0,
                "ExportToDifferentResolutionsDialog.GetDefaultFileName: the original model file name cannot be empty.");

            // <model_name>_<scaling>_Percent.3ko
            StringBuilder filename = new StringBuilder();
            // currentFileNameLength marks where the model name ends, so the trimming below removes
            // characters from the end of the name and keeps the scaling suffix and the extension.
            filename.Append(Path.GetFileNameWithoutExtension(m_ModelFile));
            int currentFileNameLength = filename.Length;

            filename.Append(ExportToDifferentResolutionsDialog.Underscore);
            filename.Append(this.GetScalingPercentage());
            filename.Append(ExportToDifferentResolutionsDialog.Underscore);
            filename.Append(JulietApplicationStrings.Percent);
            filename.Append(JulietApplicationStrings.ThreeKOFileExtension);

            if (filename.Length > ExportToDifferentResolutionsDialog.MaxFileNameLength)
            {
                // Example: a 260-character result gives outOfRange 5, so the five characters just
                // before the first underscore are removed, leaving 255.
                int outOfRange = (filename.Length - ExportToDifferentResolutionsDialog.MaxFileNameLength);
                filename.Remove(currentFileNameLength - outOfRange, outOfRange);
            }

            return filename.ToString();
        }

        private void DisplayError(string message)
        {
            // Shows the message with the product name as caption and an information icon; used by
            // the destination checks that stop the export without closing the dialog.
            MessageBox.Show(message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }
    }
}
