/*
 * Carries out the configuration-mode commands of the main form: image snapshots, DKO and
 * lower-resolution exports, preview and publish requests, configuration switching, view-mode
 * toggles, drawing-style edits, and task and animation commands passed on to their managers. Most
 * commands reach the workspace and knowledge-object context through the form's session manager,
 * show a dialog or prompt, and then report changes through the event firing manager or by invoking
 * typed events on the event hub for the form's key. SaveConfigModeData and RestoreConfigModeData
 * form a pair around shared private fields: the save side records and hides the background image,
 * view mode, display frame, guide, drawings, indicator, parts bin state and part states, and the
 * restore side puts them back in nearly the same order. The isUndo flag decides whether restored
 * values are kept for another restore or cleared. Several commands first offer to save a modified
 * context and stop if the user cancels.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.IO;
using System.Drawing.Imaging;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using RallaLia.PKM.Events;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.ErrorManagement;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Parts;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.FileManagement;
using RallaLia.PKM.Framework.DataTransport;
using RallaLia.PKM.Framework.UndoRedo;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Engine;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.ObjectManagement.GraphicDrawingManagement;
using RallaLia.PKM.Framework.ObjectManagement.CalloutManagement;
using RallaLia.PKM.HierarchyTaskLinking.PartsBin.GUI;
using RallaLia.PKM.HierarchyTaskLinking.Task.GUI;
using RallaLia.PKM.UndoRedo;
using RallaLia.PKM.SCORM;
using RallaLia.PKM.SCORM.Events;
using RallaLia.PKM.UserInterface.Controls;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.PKM.JulietApplication.UserInterface.Components;
using RallaLia.PKM.JulietApplication.UserInterface.PropertiesObject;
using RallaLia.PKM.JulietApplication.Events;
using RallaLia.PKM.JulietApplication.Export;
using RallaLia.PKM.JulietApplication.Publishing;
using RallaLia.PKM.JulietApplication.FileManager;
using RallaLia.PKM.JulietApplication.Resources.Strings;
using RallaLia.PKM.JulietApplication.UserInterface.Components.HierarchyTree;
using RallaLia.PKM.JulietApplication.UserInterface.Utility;
using RallaLia.Extensibility;
using RallaLia.Extensibility.Producer.UndoActions;
using ConstantStrings = RallaLia.PKM.JulietApplication.Resources.Strings.ConstantStrings;
using Modes = RallaLia.PKM.JulietApplication.UserInterface.Windows.Producer.Modes;
using SwitchModeAction = RallaLia.PKM.JulietApplication.UserInterface.Windows.Producer.SwitchModeAction;
using Callout = RallaLia.PKM.Framework.ObjectManagement.CalloutManagement.Callout;

namespace RallaLia.PKM.JulietApplication.UserInterface.Windows
{
    internal class ConfigurationFormEventBinder : MainFormEventBinder
    {
        #region Private

        /// <summary>
        /// Display frame visibility captured by SaveAndHideDisplayFrame and written back by
        /// RestoreSavedDisplayFrame. A restore without a workspace resets it to false.
        /// </summary>
        private bool m_IsDisplayFrameVisible = false;
        /// <summary>
        /// View mode active when configuration data was saved. Only LineDrawingOrCompactView and
        /// XRay lead to a mode being set again on restore; None means no mode is restored.
        /// </summary>
        private KnowledgeObjectContextState m_SavedView = KnowledgeObjectContextState.None;
        /// <summary>
        /// Guide that was active before it was hidden. RestoreSavedGuide passes it back even when
        /// it is null, and clears it unless the restore is an undo.
        /// </summary>
        private IGuide m_SavedGuide = null;
        /// <summary>
        /// Clone of the active graphic indicator taken at save time, so clearing the live indicator
        /// afterwards leaves this copy intact.
        /// </summary>
        private IGraphicIndicator m_SavedIndicator = null;
        /// <summary>
        /// Drawings taken off the render canvas at save time. Outline drawings other than
        /// connectors are stored as clones, while connectors and other graphic drawings are stored
        /// as the same control instances. The list is refilled only by a save that is not an undo.
        /// </summary>
        private List<IGraphicDrawing> m_SavedDrawings = new List<IGraphicDrawing>();
        /// <summary>
        /// Raises cursor, invalidation, modification, guide and undo events for this binder. It is
        /// built from the same form and event hub key that the base class receives, so its events
        /// reach the same hub.
        /// </summary>
        private readonly EventFiringManager m_EventFiringManager;
        private readonly ConfigurationModeForm m_MainForm;
        /// <summary>
        /// Clone of the viewport's background image taken by SaveBackgroundImage, or null when the
        /// viewport had none.
        /// </summary>
        private IEmbeddedImage m_BackgroundImage = null;
        /// <summary>
        /// Parts bin state captured by SavePartsBinState. RestorePartsBinState applies it only when
        /// it is not null.
        /// </summary>
        private PartsBinState m_SavedPartsBinState = null;
        /// <summary>
        /// Whether the task parts bins were visible at save time. A restore shows them again only
        /// when this is true and never hides them.
        /// </summary>
        private bool m_PartsBinVisible = false;
        /// <summary>
        /// Key frame holding each available part's visibility and world transform at save time. It
        /// stays null until the first save, and RestorePartsPositionsVisibilityAndConstraints
        /// replays it.
        /// </summary>
        private IKeyFrame m_SavedPartsVisibilityAndConstraintsEnabledFrame = null;
        #endregion

        #region Constructor

        /// <summary>
        /// Both arguments also go to the base binder, and the event firing manager is built from
        /// the same pair, so every event this class raises lands on the hub the base class uses.
        /// </summary>
        internal ConfigurationFormEventBinder(ConfigurationModeForm mainForm, object eventHubKey)
            : base(mainForm, eventHubKey)
        {
            Precondition.ArgumentNotNull(mainForm, "main form");
            Precondition.ArgumentNotNull(eventHubKey, "Event Hub Key");

            m_EventFiringManager = new EventFiringManager(mainForm, eventHubKey);
            m_MainForm = mainForm;
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Renders the current canvas to a bitmap and writes it to a file chosen in a save dialog.
        /// The encoder is picked from the file extension. An existing file is written only if it
        /// can be opened for read/write; otherwise an error is shown and nothing is written. Once
        /// the bitmap is taken, it is disposed on every path, including failures.
        /// </summary>
        public void SaveAsImage()
        {
            Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace, "m_MainForm.SessionManager.Workspace");
            Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace.KnowledgeObjectContext, "m_MainForm.SessionManager.Workspace.KnowledgeObjectContext");

            SaveFileDialog fileDialog = new SaveFileDialog();
            fileDialog.Title = ConstantStrings.SaveAsImageTitle;
            fileDialog.Filter = ConstantStrings.SafeAsImageFileFormatFilter;
            fileDialog.OverwritePrompt = true;
            fileDialog.AddExtension = true;
            fileDialog.ValidateNames = true;

            if (fileDialog.ShowDialog() == DialogResult.OK)
            {                        
                // The gizmo setting is read before anything changes, so the inner finally can put
                // back exactly what the user had.
                bool partGizmoEnabled = m_MainForm.SessionManager.Workspace.PartGizmoEnabled;
                Bitmap rasteredViewport = null;
                try
                {
                    // no gizmos allowed when we are producing bitmaps
                    try
                    {
                        // The gizmo is switched off only when it was on. The finally writes back
                        // the saved value either way, so a failing snapshot cannot leave the gizmo
                        // disabled.
                        if (partGizmoEnabled)
                        {
                            m_MainForm.SessionManager.Workspace.PartGizmoEnabled = false;
                        }

                        // GetSnapshot runs while the gizmo is off, so gizmo handles are not part
                        // of the saved image.
                        rasteredViewport = m_MainForm.SessionManager.Workspace.KnowledgeObjectContext.RenderCanvas.GetSnapshot();
                    }
                    finally
                    {
                        m_MainForm.SessionManager.Workspace.PartGizmoEnabled = partGizmoEnabled;
                    }

                    string fileName = fileDialog.FileName;

                    // Get the appropriate encoding format
                    ImageFormat format;
                    // The extension is compared in lower case, so "Part.PNG" picks Png. Unlisted
                    // extensions, such as ".tif" or ".gif", fall back to Bmp while the file keeps
                    // the chosen name and extension.
                    switch (Path.GetExtension(fileName).ToLower())
                    {
                        case ".bmp":
                            format = ImageFormat.Bmp;
                            break;
                        case ".png":
                            format = ImageFormat.Png;
                            break;
                        case ".tiff":
                            format = ImageFormat.Tiff;
                            break;
                        case ".jpg":
                        case ".jpeg":
                            format = ImageFormat.Jpeg;
                            break;
                        default:
                            format = ImageFormat.Bmp;
                            break;
                    }

                    // The dialog's overwrite prompt has already been answered at this point. For
                    // an existing file, this access check decides whether a write is attempted at
                    // all.
                    if (File.Exists(fileName))
                    {
                        // file is not writable
                        if (!FileAccessTools.CanAccessFile(fileName, FileAccess.ReadWrite))
                        {
                            // Shown instead of calling Save. The bitmap is still released by the
                            // outer finally.
                            m_MainForm.DisplayError(
                                JulietApplicationStrings.FileSaveNoPermission);

                        }
                        else
                        {
                            // The file is writable, should be safe to proceed.
                            try
                            {
                                Invariant.ObjectNotNull(rasteredViewport, "rasteredViewport"); 
                                // IO and ExternalException failures from Save go to the error
                                // manager. Other exception types propagate out of the method after
                                // the bitmap is disposed.
                                rasteredViewport.Save(fileName, format);
                            }
                            catch (IOException ex)
                            {
                                ErrorManager.HandleError(ErrorMessages.FileSaveError, ex);
                            }
                            catch (ExternalException ex)
                            {
                                ErrorManager.HandleError(ErrorMessages.FileSaveError, ex);
                            }
                        }
                    }
                    else
                    {
                        try
                        {
                            Invariant.ObjectNotNull(rasteredViewport, "rasteredViewport"); 
                            // For a new file, the filter also catches an exception whose runtime
                            // type is exactly Exception. Derived types other than IOException and
                            // ExternalException still propagate.
                            rasteredViewport.Save(fileName, format);
                        }
                        catch (IOException ex)
                        {
                            ErrorManager.HandleError(ErrorMessages.FileSaveError, ex);
                        }
                        catch (Exception ex) when (ex is ExternalException || ex.GetType() == typeof(Exception))
                        {
                            ErrorManager.HandleError(ErrorMessages.FileSaveError, ex);
                        }
                    }
                }
                finally
                {
                    // Releases the GDI bitmap whether the snapshot, the format choice or the save
                    // succeeded or threw.
                    if (rasteredViewport != null) rasteredViewport.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns the active configuration to its stored startup state. It empties the parts bins,
        /// reloads the startup data, refreshes the line drawing palette's detail value and drops
        /// all undo and redo history for this context, so no undo step reaches back past the
        /// reload.
        /// </summary>
        public void ReloadStartupSnapshot()
        {
            Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace, "m_MainForm.SessionManager.Workspace");
            Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace.KnowledgeObjectContext, "m_MainForm.SessionManager.Workspace.KnowledgeObjectContext");
            // Captured before the gizmo is forced off, so the finally block can restore it.
            bool partGizmoEnabled = m_MainForm.SessionManager.Workspace.PartGizmoEnabled;
            
            m_MainForm.SessionManager.Workspace.PartGizmoEnabled = false;
            try
            {
                // The wait cursor and the display lock cover the whole reload. The finally undoes
                // both in reverse order and then refreshes the form, even if the reload throws.
                m_EventFiringManager.ChangeMouseCursor(Cursors.WaitCursor);
                m_EventFiringManager.LockDisplay();

                // The bins are emptied before the startup state is reloaded, not after.
                m_MainForm.SessionManager.Workspace.PartsBins.RemoveAllParts();

                // reload the startup state of the knowledge object
                m_MainForm.SessionManager.Workspace.KnowledgeObjectContext.ActiveConfiguration.StartUpDataManager.ReloadStartupState();

                // The palette's detail value is refreshed after the reload so it reflects the
                // reloaded state.
                m_MainForm.LineDrawingPalette.RefreshDetailValue();

                // clear undo redo actions
                UndoRedoManager.Instance(
                    m_MainForm.SessionManager.Workspace.KnowledgeObjectContext.ID).ClearUndo();

                // Both the undo and the redo stack are looked up by the context ID, so only this
                // context's history is cleared.
                UndoRedoManager.Instance(
                    m_MainForm.SessionManager.Workspace.KnowledgeObjectContext.ID).ClearRedo();
            }
            finally
            {
                m_EventFiringManager.UnlockDisplay();
                m_EventFiringManager.ChangeMouseCursor(Cursors.Default);
                m_MainForm.SessionManager.Workspace.PartGizmoEnabled = partGizmoEnabled;
                // RefreshAll runs last, after the gizmo setting is back, on both the success and
                // the failure path.
                m_MainForm.RefreshAll();
            }
        }

        /// <summary>
        /// Lets the user reorder part loading in a dialog. On OK, the knowledge object's PartsOrder
        /// is sorted by the dialog's order, the part manager applies the sorted order, and the
        /// context is marked modified. Any other dialog result changes nothing.
        /// </summary>
        public void SetPartLoadingOrder()
        {
            Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace, "m_MainForm.SessionManager.Workspace");
            Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace.KnowledgeObjectContext, "m_MainForm.SessionManager.Workspace.KnowledgeObjectContext");

            // Display the dialog for assigning part loading order
            SetPartOrder sortPartDialog = new SetPartOrder(m_MainForm.SessionManager.Workspace.KnowledgeObjectContext, m_MainForm.SessionManager.Workspace.KnowledgeObjectContext.EventHubKey);

            if (sortPartDialog.ShowDialog(m_MainForm) == DialogResult.OK)
            {
                // Sorting has to come first, because ApplyPartsOrder receives the PartsOrder list
                // itself and applies whatever order it holds at that moment.
                m_MainForm.SessionManager.Workspace.KnowledgeObjectContext.KnowledgeObject.PartsOrder.Sort(sortPartDialog.SortOrder);
                m_MainForm.SessionManager.Workspace.KnowledgeObjectContext.PartManager.ApplyPartsOrder(m_MainForm.SessionManager.Workspace.KnowledgeObjectContext.KnowledgeObject.PartsOrder);

                // Marks the context modified only on OK, so cancelling leaves the save state
                // untouched.
                m_EventFiringManager.ContextModified(m_MainForm.SessionManager.Workspace.KnowledgeObjectContext, true);
            }
        }

        /// <summary>
        /// Opens the lower-resolution export dialog after three gates. A modified context is
        /// offered a save, and Cancel stops. The stored configuration version must be current, or
        /// saved up to current. The scene's minimum scaling must be below 1.0. The configuration
        /// folder is held open for writing across these checks and released in the finally block.
        /// </summary>
        public void ExportToLowerResolution()
        {
            Workspace workspace = m_MainForm.SessionManager.Workspace;
            if (workspace != null)
            {
                // PromptAndSaveIfContextDirty returns false only when the user cancels. Choosing
                // No continues with the unsaved changes in memory.
                if (PromptAndSaveIfContextDirty())
                {
                    m_EventFiringManager.ChangeMouseCursor(Cursors.WaitCursor);

                    FileFinder fileFinder = new FileFinder(
                        workspace.KnowledgeObjectContext.KnowledgeObject.KnowledgeObjectFilePath, String.Empty, true);                        

                    // Mass write access is paired with StopMassAccess in the finally, which also
                    // runs for the early returns inside the try.
                    fileFinder.Folder.StartMassAccessForWriting();

                    try
                    {
                        // Configuration properties are read through the file finder, not taken
                        // from the in-memory context, and looked up by the active configuration's
                        // ID.
                        ConfigurationProperties currentConfigurationProperty = ConfigurationsListDataLoader.GetConfigurationProperties(
                            fileFinder, workspace.KnowledgeObjectContext.ActiveConfiguration.ID);

                        // Make sure the model is already in the newest format.
                        if (currentConfigurationProperty.Version < new Version(ThreeKOKnowledgeObject.CurrentDataVersion))
                        {
                            // The cursor goes back to the default before the warning, so the
                            // prompt is shown with a normal pointer.
                            m_EventFiringManager.ChangeMouseCursor(Cursors.Default);

                            DialogResult forceSaveResult = MessageBox.Show(m_MainForm,
                                WarningMessages.ForceSaveBeforeExportToLowerResolution, Application.ProductName,
                                MessageBoxButtons.YesNo, MessageBoxIcon.Warning);

                            // Yes continues only if SaveFile, given the same file finder, reports
                            // success. No, or a failed save, returns from inside the try, so
                            // StopMassAccess still runs.
                            switch (forceSaveResult)
                            {
                                case DialogResult.Yes:
                                    if (SaveFile(fileFinder)) forceSaveResult = DialogResult.OK;
                                    else return;
                                    break;
                                case DialogResult.No:
                                    return;
                            }
                        }

                        // The wait cursor is set again for the scaling check, which reads the
                        // primary viewport's render scene.
                        m_EventFiringManager.ChangeMouseCursor(Cursors.WaitCursor);

                        // Make sure it is even possible to export to lower resolution.
                        if (ExportManager.GetMinimumScaling(
                            workspace.KnowledgeObjectContext.PrimaryViewport.RenderViewport.RenderScene) < 1.0f)
                        {
                            // A minimum scaling below 1.0 means at least one smaller size is
                            // possible. For example, 0.5 opens the dialog, while 1.0 reports that
                            // the model is already at its minimum resolution.
                            ExportToDifferentResolutionsDialog exportToDifferentResolutionsDialog =
                                new ExportToDifferentResolutionsDialog(m_MainForm.EventHubKey,
                                m_MainForm.SessionManager.OriginalFilePath, m_MainForm.SessionManager.Workspace.KnowledgeObjectContext);

                            m_EventFiringManager.ChangeMouseCursor(Cursors.Default);
                            // The dialog's result is ignored. This method does nothing more after
                            // the dialog closes.
                            exportToDifferentResolutionsDialog.ShowDialog(m_MainForm);
                        }
                        else
                        {
                            m_EventFiringManager.ChangeMouseCursor(Cursors.Default);
                            // The error is shown with the default cursor already restored.
                            m_MainForm.DisplayError(ErrorMessages.ModelAtMinimumResolution);
                        }
                    }
                    finally
                    {
                        fileFinder.Folder.StopMassAccess();
                    }
                }
            }
        }

        /// <summary>
        /// Exports the knowledge object as DKO files into a folder the user chooses. A save is
        /// needed first when no valid DKO is found for the current file or when the context has
        /// unsaved changes; a read-only original forces Save As instead of Save. A non-empty target
        /// folder asks for confirmation before KOExpander writes there.
        /// </summary>
        public void ExportDKO()
        {
            Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace, "m_MainForm.SessionManager.Workspace");
            Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace.KnowledgeObjectContext, "m_MainForm.SessionManager.Workspace.KnowledgeObjectContext");

            string knowledgeObjectFilePath = m_MainForm.SessionManager.Workspace.KnowledgeObjectContext.KnowledgeObject.KnowledgeObjectFilePath;

            // For example, an unmodified file that already has a valid DKO skips the save prompt
            // entirely. A modified file, or one for which none is found, must be saved first.
            bool savedNeeded = (null == KOExpander.FindValidDKO(knowledgeObjectFilePath) || m_MainForm.SessionManager.Workspace.KnowledgeObjectContext.ContextModified);
            bool saveToBeDone = false;

            // Make sure that we need to save the model for a valid DKO export
            if (savedNeeded)
            {
                DialogResult result = MessageBox.Show(
                    String.Format(ConstantStrings.SaveBeforeExporting, 
                    m_MainForm.SessionManager.OriginalFilePath), Application.ProductName, 
                    MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);

                // Answering No leaves saveToBeDone false, so nothing is exported.
                if (result == DialogResult.Yes)
                { 
                    // Being an exported DKO, the DKO will be overridden by the model.
                    // If the file is read-only, do Save As The file so other model's won't
                    // be overridden.
                    bool fileIsReadOnly = !FileAccessTools.CanAccessFile(
                        m_MainForm.SessionManager.OriginalFilePath, FileAccess.ReadWrite);

                    // A Save As result of OK or Yes counts as saved. Any other result, such as
                    // Cancel, stops the export.
                    if (fileIsReadOnly)
                    {
                        result = SaveAsFile();
                        saveToBeDone = (result == DialogResult.OK || result == DialogResult.Yes);
                    }
                    else
                    {
                        // For a writable file, the return value of SaveFile alone decides whether
                        // to continue.
                        saveToBeDone = SaveFile();
                    }
                }
            }
            else
            {
                saveToBeDone = true;
            }

            if (saveToBeDone)
            {
                string folderPath = null;

                // Cancelling the folder browser returns before anything is written. The using
                // block disposes the dialog on both paths.
                using (FolderBrowserDialog fbd = new FolderBrowserDialog())
                {
                    fbd.Description = "Select a folder to export the DKO files to.";
                    if (fbd.ShowDialog(m_MainForm) != DialogResult.OK)
                    {
                        return;
                    }
                    folderPath = fbd.SelectedPath;
                }


                // The result stays None when the folder is empty, and the check below treats None
                // as approval.
                DialogResult exportResult = DialogResult.None;

                // Warn the user if any files exist at the location
                if (Directory.GetFiles(folderPath).Length > 0 || Directory.GetDirectories(folderPath).Length > 0)
                {
                    // Both files and subfolders count. For example, a folder that holds only an
                    // empty subfolder still triggers the prompt.
                    exportResult = MessageBox.Show(
                        String.Format(ConstantStrings.OverwriteFilesAtExportLocation,
                        m_MainForm.SessionManager.OriginalFilePath), Application.ProductName,
                        MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
                }

                // Export the DKO
                if (exportResult != DialogResult.No && exportResult != DialogResult.Cancel)
                {
                    // The saving message stays on the status bar while KOExpander runs and is
                    // cleared once it returns.
                    m_EventFiringManager.UpdateStatusBar(
                        ConstantStrings.SavingStatusBarMessage);

                    m_EventFiringManager.ChangeMouseCursor(Cursors.WaitCursor);

                    // The export reads the file path as it stands after any save. The status bar and
                    // cursor are reset only after the export returns.
                    knowledgeObjectFilePath = m_MainForm.SessionManager.Workspace.KnowledgeObjectContext.KnowledgeObject.KnowledgeObjectFilePath;
                    KOExpander.ExportDKO(knowledgeObjectFilePath, folderPath);

                    m_EventFiringManager.UpdateStatusBar(String.Empty);

                    m_EventFiringManager.ChangeMouseCursor(Cursors.Default);
                }
            }
        }

        /// <summary>
        /// Opens a property editor on the context's about and security information. On OK, the
        /// explorer refreshes the model name, the context is marked modified and the form's file
        /// buttons are refreshed. Cancel changes nothing, and the using block disposes the editor
        /// either way.
        /// </summary>
        public void DisplayPropertiesEditor(HierarchyExplorer hierarchyExplorer)
        {
            Precondition.ArgumentNotNull(hierarchyExplorer, "hierarchyExplorer");

            KnowledgeObjectContext context = m_MainForm.SessionManager.Workspace.KnowledgeObjectContext;
            Invariant.ObjectNotNull(context, "context");


            // Display the dialog that allows the user to edit properties of the current file
            using (FilePropertyEditor propertyEditor = new FilePropertyEditor(context.AboutInformation, context.SecurityInformation))
            {
                if (propertyEditor.ShowDialog() == DialogResult.OK)
                {
                    hierarchyExplorer.UpdateModelName();
                    m_EventFiringManager.ContextModified(context, true);
                    m_MainForm.RefreshFileButtons(true);
                }
            }
        }

        /// <summary>
        /// After the base handling, clears the drawings, guide, indicator, parts bin state and view
        /// mode saved for the previous configuration, so a later restore does not apply them to the
        /// newly loaded one.
        /// </summary>
        public override void OnConfigurationLoaded()
        {
            base.OnConfigurationLoaded();


            m_SavedDrawings.Clear();
            m_SavedGuide = null;
            m_SavedIndicator = null;
            m_SavedPartsBinState = null;
            m_SavedView = KnowledgeObjectContextState.None;

        }

        /// <summary>
        /// Sets the active viewport's background from an image file the user picks. Invalidation
        /// and the background-changed event fire before the context is marked modified. RefreshAll
        /// runs even when there is no workspace or the dialog is cancelled.
        /// </summary>
        public void ChangeBackgroundImage()
        {
            if (m_MainForm.SessionManager.Workspace != null)
            {
                OpenFileDialog fileDialog = new OpenFileDialog();
                fileDialog.Multiselect = false;
                fileDialog.CheckFileExists = true;
                fileDialog.CheckPathExists = true;
                fileDialog.DefaultExt = ConstantStrings.OpenBackgroundImageDefaultExtension;
                fileDialog.Filter = Juliet.GetString(
                    ConstantStrings.BackgroundImageFileFilterResourceKey);
                fileDialog.Title = ConstantStrings.OpenBackgroundImageDialogTitle;

                if (fileDialog.ShowDialog() == DialogResult.OK)
                {
                    // The file path is given to SetBackground here, while RestoreBackgroundImage
                    // passes an embedded image object instead.
                    m_MainForm.SessionManager.Workspace.KnowledgeObjectContext.ActiveViewport.SetBackground(fileDialog.FileName);
                    
                    m_EventFiringManager.InvalidateRegion(InvalidateRegion.InvalidateAll);
                    m_EventFiringManager.BackgroundImageChanged();
                    m_EventFiringManager.ContextModified(m_MainForm.SessionManager.Workspace.KnowledgeObjectContext, true);
                }
            }

            m_MainForm.RefreshAll();
        }

        /// <summary>
        /// Seeds the session's shared color dialog with the active viewport's current background
        /// color, so Cancel changes nothing. On OK, the new color is written to the primary
        /// viewport, made visible first, and the parts bins get the same color.
        /// </summary>
        public void ChangeBackgroundColor()
        {
            if (m_MainForm.SessionManager.Workspace != null)
            {
                Workspace workspace = m_MainForm.SessionManager.Workspace;
                ColorDialog colorDialog = m_MainForm.SessionManager.CurrentColorDialog;
                colorDialog.Color = workspace.KnowledgeObjectContext.ActiveViewport.GetColorBackground();

                if (colorDialog.ShowDialog() == DialogResult.OK)
                {
                    workspace.KnowledgeObjectContext.PrimaryViewport.RenderViewport.Visible = true;
                    workspace.KnowledgeObjectContext.PrimaryViewport.SetNewColorBackGround(colorDialog.Color);

                    workspace.PartsBins.SetBackgroundColor(colorDialog.Color);

                    // Event handling is suspended only around the invalidation and the
                    // color-changed notification. ContextModified fires after handling has
                    // resumed.
                    m_EventFiringManager.SuspendHandling();

                    m_EventFiringManager.InvalidateRegion(InvalidateRegion.InvalidateAll);
                    m_EventFiringManager.BackgroundColorChanged(colorDialog.Color);

                    m_EventFiringManager.ResumeHandling();

                    m_EventFiringManager.ContextModified(workspace.KnowledgeObjectContext, true);

                    m_MainForm.RefreshAll();
                }
            }
        }

        /// <summary>
        /// Records the given node collection as the active configuration's startup state by
        /// invoking SetConfigurationStart on the event hub. The storing is done by the handlers of
        /// that event. The context is then marked modified, and a confirmation message is shown
        /// after the invoke returns.
        /// </summary>
        public void SetStartupSnapshot(IHierarchyNodeCollection collection)
        {
            Precondition.ArgumentNotNull(collection, "collection");
            Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace, "m_MainForm.SessionManager.Workspace");
            Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace.KnowledgeObjectContext, "m_MainForm.SessionManager.Workspace.KnowledgeObjectContext");


            // Fire the event
            EventHubController.Instance[m_MainForm.EventHubKey]
                .Events[typeof(SetConfigurationStart)].Invoke(
                    this, new SetConfigurationStart.Arguments(
                    new SetConfigurationStart.Arguments.Values(
                        m_MainForm.SessionManager.Workspace.KnowledgeObjectContext.ActiveConfiguration,
                        m_MainForm.SessionManager.Workspace.KnowledgeObjectContext, collection)));

            // Mark the model dirty so it could be saved
            m_EventFiringManager.ContextModified(
                m_MainForm.SessionManager.Workspace.KnowledgeObjectContext, true);


            // The success message is shown whenever the invoke returns without throwing; no result
            // of the event is checked.
            MessageBox.Show(m_MainForm,
                JulietApplicationStrings.SnapshotStartupSuccessful, Application.ProductName,
                MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

        }

        /// <summary>
        /// Preview the config
        /// </summary>
        public void PreviewConfiguration()
        {
            // A null starting task makes the private overload fire the whole-configuration preview
            // event rather than the task one.
            PreviewConfiguration(null);
        }
        
        public void PreviewTask(string startingTaskID)
        {
            // Null and empty IDs are rejected here, because the private overload treats an empty
            // ID like no task and would fire the whole-configuration preview instead.
            Precondition.ArgumentNotNull(startingTaskID, "startingTaskID");
            Precondition.ArgumentNotEmpty(startingTaskID, "startingTaskID");

            PreviewConfiguration(startingTaskID);
        }

        public void PublishConfiguration(OutputFormat outputFormat)
        {
            // Uses the same flow as the private PreviewConfiguration: a Yes/No/Cancel save prompt
            // when the context is modified, a save on Yes, then an event on the hub. Here the
            // event is PublishConfiguration.
            Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace, "m_MainForm.SessionManager.Workspace");
            Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace.KnowledgeObjectContext, "m_MainForm.SessionManager.Workspace.KnowledgeObjectContext");


            Workspace workspace = m_MainForm.SessionManager.Workspace;

            // Initialize result to ok
            DialogResult result = DialogResult.OK;

            // Show warning if any changes to save
            if (workspace.KnowledgeObjectContext.ContextModified)
            {
                // Unmodified contexts skip the prompt and keep OK, so they publish directly
                // without saving.
                result = MessageBox.Show(m_MainForm,
                    WarningMessages.SaveBeforePublishing, Application.ProductName,
                    MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
            }

            // Proceed if not cancelling
            if (result != DialogResult.Cancel)
            {
                // Save if desired
                if (result == DialogResult.Yes)
                {
                    SaveFile();
                }

                // Fire off event to invoke preview configuration
                if (workspace.KnowledgeObjectContext != null)
                {
                    // Alongside the name, path and output format, the event carries the camera
                    // data manager's base region size for the active configuration.
                    EventHubController.Instance[m_MainForm.EventHubKey]
                        .Events[typeof(PublishConfiguration)].Invoke(
                            this, new PublishConfiguration.Arguments(
                            new PublishConfiguration.Arguments.Values(
                            workspace.KnowledgeObjectContext.ActiveConfiguration.Name,
                            m_MainForm.SessionManager.OriginalFilePath, outputFormat,
                            workspace.KnowledgeObjectContext.ActiveConfiguration.CameraDataManager.BaseRegionSize)));
                }
            }
        }

        public void PublishScorm(PackageVersion version)
        {
            // Follows the publish-configuration flow but invokes PublishSCORM with the package
            // version, original file path and active configuration name.
            Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace, "m_MainForm.SessionManager.Workspace");
            Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace.KnowledgeObjectContext, "m_MainForm.SessionManager.Workspace.KnowledgeObjectContext");


            // Initialize result to No
            DialogResult result = DialogResult.No;

            // Show warning if any changes to save
            if (m_MainForm.SessionManager.Workspace.KnowledgeObjectContext.ContextModified)
            {
                // Shown without an owner window, unlike the other publish prompt. The initial No
                // only skips the save, exactly as OK does in the other publish method.
                result = MessageBox.Show(WarningMessages.SaveBeforePublishing,
                    Application.ProductName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
            }

            // Proceed if not cancelling
            if (result != DialogResult.Cancel)
            {
                // The hub is looked up and checked only after Cancel has been ruled out, so a
                // cancelled publish never touches it.
                EventHub eventHub = EventHubController.Instance[m_MainForm.EventHubKey];
                Precondition.Check(eventHub != null, "Null event hub.");

                // Save if desired
                if (result == DialogResult.Yes)
                {
                    SaveFile();
                }

                // Fire off event to invoke preview configuration
                eventHub
                    .Events[typeof(PublishSCORM)].Invoke(
                        this, new PublishSCORM.Arguments(
                        new PublishSCORM.Arguments.Values(
                        version, m_MainForm.SessionManager.OriginalFilePath, m_MainForm.SessionManager.Workspace.KnowledgeObjectContext.ActiveConfiguration.Name)));
            }
        }

        /// <summary>
        /// Launches the Configuration manager
        /// </summary>
        public void LaunchConfigurationManager()
        {


            // The read-only test uses the knowledge object file's attributes. A read-only file
            // skips the dialog entirely, with no message.
            string filePath = m_MainForm.SessionManager.Workspace.KnowledgeObjectContext.KnowledgeObject.KnowledgeObjectFilePath;

            // only available if the original file is not read-only
            bool isReadOnly =(File.GetAttributes(filePath) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly;

                if (!isReadOnly)
                {
                    // Mass write access starts before the dialog reads the configuration
                    // properties through the finder, and is stopped after the dialog closes.
                    FileFinder fileFinder = new FileFinder(filePath, String.Empty, false);
                    fileFinder.Folder.StartMassAccessForWriting();
                    
                    ManageConfigurationDialog configurationManager = new ManageConfigurationDialog(
                       m_MainForm.SessionManager.Workspace.KnowledgeObjectContext, ConfigurationsListDataLoader.GetConfigurationsProperties(fileFinder),
                        m_MainForm.EventHubKey);

                    // On OK, mass access is stopped before UpdateConfigurations receives the
                    // edited configuration table and the same file finder, with a wait cursor
                    // during the update. StopMassAccess below is called for every dialog result.
                    if (configurationManager.ShowDialog() == DialogResult.OK)
                    {
                        fileFinder.Folder.StopMassAccess();
                        m_EventFiringManager.ChangeMouseCursor(Cursors.WaitCursor);
                        m_MainForm.SessionManager.UpdateConfigurations(configurationManager.CurrentConfigurationTable,
                            m_MainForm.SessionManager.Workspace.KnowledgeObjectContext, fileFinder);
                        m_EventFiringManager.ChangeMouseCursor(Cursors.Default);
                    }

                    fileFinder.Folder.StopMassAccess();
                    
                   
                }
        }


        /// <summary>
        /// Launches the Switch Configuration dialog
        /// </summary>
        public void LaunchSwitchConfigurationDialog()
        {

            // The dialog starts from the active configuration's ID and the context's configuration
            // list. On OK, the switch is made by the selected name.
            SelectConfigurationDialog switchConfigDialog = 
                new SelectConfigurationDialog(
                    m_MainForm.SessionManager.Workspace.KnowledgeObjectContext.ActiveConfiguration.ID,
                    m_MainForm.SessionManager.Workspace.KnowledgeObjectContext.ConfigurationsList);

            if (switchConfigDialog.ShowDialog() == DialogResult.OK)
            {

                m_EventFiringManager.ChangeMouseCursor(Cursors.WaitCursor);

                // SwitchConfiguration sets and resets the cursor itself, so the cursor is already
                // the default when it returns.
                SwitchConfiguration(switchConfigDialog.SelectedConfigurationName);

                m_EventFiringManager.ChangeMouseCursor(Cursors.Default);
            }
            
        }



        /// <summary>
        /// Switch configuration
        /// </summary>
        public void SwitchConfiguration(string newConfigurationName)
        {
            // Switches to the configuration with the given name. The current name, or a name not
            // in the list, changes nothing beyond a refresh. A modified context is first offered a
            // Yes/No/Cancel save. The switch runs with all controls disabled; afterwards the
            // property explorer shows the new configuration's description and the status bar
            // reports the switch.
            Precondition.ArgumentNotNull(newConfigurationName, "newConfigurationName");
            Precondition.ArgumentNotEmpty(newConfigurationName, "newConfigurationName");
            Precondition.ObjectNotNull(m_MainForm.SessionManager, "SessionManager");
            Precondition.ObjectNotNull(m_MainForm.SessionManager.Workspace, "Workspace");

            // The finally block resets this cursor on every path, including the out-of-memory
            // catch.
            m_EventFiringManager.ChangeMouseCursor(Cursors.WaitCursor);

            try
            {
                KnowledgeObjectContext context = m_MainForm.SessionManager.Workspace.KnowledgeObjectContext;
                Invariant.ObjectNotNull(context, "context");



                // Do nothing if the current configuration is the name of the config to switch to
                if (!newConfigurationName.Equals(context.ActiveConfiguration.Name))
                {
                    // Starts null and is set once below, just before it is used.
                    RallaLia.Extensibility.Action switchConfigAction = null;

                    // Find configuration by name
                    Hashtable configTable = context.ConfigurationsList;
                    ConfigurationProperties desiredProperty = null;
                    // A linear search of the hashtable's values by Name. If two entries share a
                    // name, the first one enumerated wins, and hashtable enumeration order is not
                    // defined.
                    foreach (ConfigurationProperties configProp in configTable.Values)
                    {
                        // If names match, set configuration property property and break
                        if (configProp.Name.Equals(newConfigurationName))
                        {
                            desiredProperty = configProp;
                            break;
                        }
                    }

                    // Only switch configuration if name properly found
                    if (desiredProperty != null)
                    {
                        // Assume ok solution
                        DialogResult switchResult = DialogResult.OK;

                        // If context modified, prompt user to save
                        if (context.ContextModified)
                        {
                            // Shown only for a modified context. An unmodified one keeps OK and
                            // switches without asking.
                            switchResult = MessageBox.Show(
                                String.Format(ConstantStrings.SaveBeforeProceedingWarning, m_MainForm.SessionManager.OriginalFilePath),
                                Application.ProductName,
                                MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);

                            // Yes saves in place when the original file is writable, and uses Save
                            // As otherwise. A cancelled Save As turns switchResult into Cancel and
                            // blocks the switch. No leaves the result No and switches without
                            // saving.
                            switch (switchResult)
                            {
                                case DialogResult.Yes:
                                    
                                    // do a save if we can, otherwise a save as
                                    if (!FileAccessTools.CanAccessFile(
                                        m_MainForm.SessionManager.OriginalFilePath, FileAccess.ReadWrite))
                                    {
                                        switchResult = SaveAsFile();
                                    }
                                    else
                                    {
                                        SaveFile();
                                    }

                                    
                                    break;                                
                            }
                        }

                        // Continue only if save not cancelled
                        if (switchResult != DialogResult.Cancel)
                        {
                            // Initialize switch action if necessary
                            if (null == switchConfigAction)
                            {
                                // The delegate captures the context and the found property, and
                                // switches by the property's ID, not by its name.
                                switchConfigAction =
                                    delegate()
                                    {
                                        m_MainForm.SessionManager.SwitchConfiguration(context, desiredProperty.ID);
                                    };
                            }

                            // InvokeWithAllControlsDisabled re-enables the controls in a finally,
                            // even if the switch throws.
                            InvokeWithAllControlsDisabled(switchConfigAction);

                            // Update the panels
                            EventHubController.Instance[m_MainForm.EventHubKey]
                                .Events[typeof(UpdatePropertyExplorer)].Invoke(
                                    this, new UpdatePropertyExplorer.Arguments(
                                    new UpdatePropertyExplorer.Arguments.Values(
                                    desiredProperty.Description, typeof(LabelsPropertyTab))));

                            // Update the status bar
                            m_EventFiringManager.UpdateStatusBar(
                                String.Format(ConstantStrings.ConfigSwitchedStatusBarMessage, desiredProperty.Name));

                        
                        }
                        else
                        {
                            // On Cancel, resets the configuration combo box to the name of the
                            // configuration that stays active.
                            m_MainForm.RefreshConfigurationComboBox(this,
                                new SessionManager.ConfigurationsEditedEventArguments(
                                context.ActiveConfiguration.Name));
                        }
                    }
                }

                // Runs on every path that does not throw, including the same-name and
                // name-not-found cases.
                m_MainForm.RefreshAll();
            }
            catch (OutOfMemoryException ex)
            {
                // Only OutOfMemoryException is caught here, and it is reported with the file-save
                // error message. Other exceptions propagate after the cursor is reset.
                ErrorManager.HandleError(ErrorMessages.FileSaveError, ex);
            }
            finally
            {
                m_EventFiringManager.ChangeMouseCursor(Cursors.Default);
            }
        }

        /// <summary>
        /// Toggle xray view
        /// </summary>
        public void ToggleXRayView()
        {
            // Flips X-ray mode in the context's state flags. Leaving X-ray clears the XRay,
            // LineDrawingOrCompactView and Outlining bits. Entering clears Outlining when in
            // context view and LineDrawingOrCompactView when in line drawing view, then sets XRay.
            // The display is then invalidated, the context marked modified and the view buttons
            // refreshed.
            Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace, "m_MainForm.SessionManager.Workspace");
            Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace.KnowledgeObjectContext, "m_MainForm.SessionManager.Workspace.KnowledgeObjectContext");

            m_EventFiringManager.ChangeMouseCursor(Cursors.WaitCursor);

            KnowledgeObjectContext context = m_MainForm.SessionManager.Workspace.KnowledgeObjectContext;

            KnowledgeObjectContextState state = context.CurrentState;
            bool goingToXRayMode = !context.IsInXRayView;

            if (!goingToXRayMode)
            {
				// A bitwise clear of the three bits. Any other flag bits in the state are left as
				// they were.
				state &= ~(KnowledgeObjectContextState.XRay | KnowledgeObjectContextState.LineDrawingOrCompactView | KnowledgeObjectContextState.Outlining);

            }
            else
            {
                // Quit outlining mode if in
                if (context.IsInContextView)
                {
					// Outlining is cleared only when IsInContextView reports true, so the two
					// views never stay on together.
					state &= ~KnowledgeObjectContextState.Outlining;
                }
                // Exit LineDrawing mode if in
                if (context.IsInLineDrawingView)
                {
					state &= ~KnowledgeObjectContextState.LineDrawingOrCompactView;
                }

                // Set after the clears, so XRay ends up on whatever the earlier bits were.
                state |= KnowledgeObjectContextState.XRay;
            }

            // The combined state is written back in a single assignment, after all bit changes are
            // done.
            context.CurrentState = state;
            m_EventFiringManager.InvalidateRegion(InvalidateRegion.InvalidateAll);
            // A view toggle marks the context modified, just like an edit does.
            m_EventFiringManager.ContextModified(m_MainForm.SessionManager.Workspace.KnowledgeObjectContext, true);
            m_EventFiringManager.ChangeMouseCursor(Cursors.Default);

            m_MainForm.RefreshViewButtons();
        }

        /// <summary>
        /// Mirrors ToggleXRayView for line drawing. Leaving clears LineDrawingOrCompactView, XRay
        /// and CompactView. Entering clears XRay if it is on and then sets
        /// LineDrawingOrCompactView, so the two modes are never on together after this method.
        /// </summary>
        public void ToggleLineDrawingView()
        {
            Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace, "m_MainForm.SessionManager.Workspace");
            Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace.KnowledgeObjectContext, "m_MainForm.SessionManager.Workspace.KnowledgeObjectContext");

            m_EventFiringManager.ChangeMouseCursor(Cursors.WaitCursor);

            KnowledgeObjectContext context = m_MainForm.SessionManager.Workspace.KnowledgeObjectContext;

            KnowledgeObjectContextState state = context.CurrentState;
            bool goingToLineDrawingMode = !context.IsInLineDrawingView;

            if (!goingToLineDrawingMode)
            {
				// CompactView is cleared here as well as the combined LineDrawingOrCompactView
				// flag.
				state &= ~(KnowledgeObjectContextState.LineDrawingOrCompactView | KnowledgeObjectContextState.XRay | KnowledgeObjectContextState.CompactView);

            }
            else
            {
                if (context.IsInXRayView)
                {
					state &= ~KnowledgeObjectContextState.XRay;
                }

                state |= KnowledgeObjectContextState.LineDrawingOrCompactView;
            }

            context.CurrentState = state;
            m_EventFiringManager.InvalidateRegion(InvalidateRegion.InvalidateAll);
            m_EventFiringManager.ContextModified(m_MainForm.SessionManager.Workspace.KnowledgeObjectContext, true);
            m_EventFiringManager.ChangeMouseCursor(Cursors.Default);

            m_MainForm.RefreshViewButtons();
        }

        public void ShowLabelsEditor()
        {
            // Opens the labels editor modally on the current context and event hub key. Nothing is
            // done with its result.
            LabelsEditor editor = new LabelsEditor(
                m_MainForm.SessionManager.Workspace.KnowledgeObjectContext,
                m_MainForm.EventHubKey);

            editor.ShowDialog();
        }


        /// <summary>
        /// Save the data for configuration mode
        /// </summary>
        public void SaveConfigModeData(bool isUndo)
        {
            // Does nothing without a session and a workspace. Each step copies a piece of
            // workspace state into a field and then hides or clears it on screen. isUndo only
            // changes the drawings step: an undo save keeps the previously stored list but still
            // takes the drawings off the canvas.
            if (m_MainForm.SessionManager != null &&
                m_MainForm.SessionManager.Workspace != null)
            {
                
                SaveBackgroundImage();

                // Records which of line drawing or X-ray was on and turns that mode off before the
                // remaining state is hidden.
                SaveAndQuitView();

                SaveAndHideDisplayFrame();

                SaveAndHideGuide();

                SaveAndHideGraphicDrawings(isUndo);

                SaveAndHideGraphicIndicators();
                
                SavePartsBinState();

                // Runs last, once the parts bin state has been stored.
                SavePartsPositionsVisibilityAndConstraints();
            }
        }

        /// <summary>
        /// Restore the data out of configuration mode
        /// </summary>
        public void RestoreConfigModeData(bool isUndo)
        {
          
            // With a workspace, replays the saved fields. The background image comes first and
            // part positions come last; unlike the save order, indicators are restored before
            // drawings. isUndo is passed to the guide, indicator, drawing and parts-bin steps, and
            // decides whether their saved values survive for another restore.
            if (m_MainForm.SessionManager != null &&
                m_MainForm.SessionManager.Workspace != null)
            {

                RestoreBackgroundImage();

                RestoreSavedView();

                RestoreSavedDisplayFrame();

                RestoreSavedGuide(isUndo);

                RestoreSavedGraphicIndicators(isUndo);

                RestoreSavedGraphicDrawings(isUndo);
                
                RestorePartsBinState(isUndo);

                RestorePartsPositionsVisibilityAndConstraints();
            }
            else
            {
                // Used when there is no workspace. The background image, the parts-bin visibility
                // flag and the parts key frame keep their values here.
                m_IsDisplayFrameVisible = false;
                m_SavedView = KnowledgeObjectContextState.None;
                m_SavedIndicator = null;
                m_SavedGuide = null;
                m_SavedDrawings.Clear();
                m_SavedPartsBinState = null;
            }
        }

        /// <summary>
        /// Records a SwitchModeAction from configuration mode to model edit mode on the undo stack,
        /// then saves the parts bin state and hides the task parts bins. The action is committed
        /// even when there is no session or undo stack; it is then simply not pushed.
        /// </summary>
        public virtual void SwitchToModelModeAtomic()
        {
            // Push on the SwitchMode undo/redo to mark the mode 
            // switch in the undo stack.  
            SwitchModeAction action = new SwitchModeAction(m_MainForm.ProducerContext,
               Modes.ConfigurationMode, Modes.ModelEditMode);
            // Commit runs before the push and before any null check on the session manager.
            action.Commit();

            if (m_MainForm.SessionManager != null)
            {
                if (m_MainForm.SessionManager.UndoRedoStack != null)
                {
                    m_MainForm.SessionManager.UndoRedoStack.Push(action);
                }

                if (m_MainForm.SessionManager.Workspace != null)
                {
                    // The state is saved while the bins are still shown, so m_PartsBinVisible
                    // records true and a later RestorePartsBinState shows them again.
                    SavePartsBinState();
                    m_MainForm.SessionManager.Workspace.HideTaskPartsBins();
                }
            }
        }



        /// <summary>
        /// Change current drawing pen color
        /// </summary>
        public void ChangeDrawingPenColor()
        {
            // Uses the session's shared color dialog, seeded with the graphic indicator manager's
            // current color. Only OK changes the color, and nothing is invalidated or marked
            // modified here.
            Precondition.ObjectNotNull(m_MainForm.SessionManager.Workspace, "m_MainForm.SessionManager.Workspace");
            ColorDialog colorDialog = m_MainForm.SessionManager.CurrentColorDialog;
            colorDialog.Color = m_MainForm.SessionManager.Workspace.KnowledgeObjectContext.GraphicIndicatorManager.CurrentColor;

            if (colorDialog.ShowDialog() == DialogResult.OK)
            {
                m_MainForm.SessionManager.Workspace.KnowledgeObjectContext.GraphicIndicatorManager.CurrentColor = colorDialog.Color;
            }
        }

        /// <summary>
        /// Let know the world that the drawings have changed
        /// </summary>
        public void DrawingsChanged()
        {
            // Only invalidates the whole display. No modification flag or undo record is set.
            m_EventFiringManager.InvalidateRegion(InvalidateRegion.InvalidateAll);
        }

        /// <summary>
        /// Create a new font that has the specified fontfamily, fontsize and fontstyle
        /// If the specfied font style is not available, use the font style available in the following order
        /// 1. Regular
        /// 2. Italics
        /// 3. Bold
        /// </summary>
        /// <param name="fontFamily">FontFamily used to create the font</param>
        /// <param name="fontSize">FontSize used to create the font</param>
        /// <param name="fontStyle">desired fontStyle of the font</param>
        public Font CreateNewFont(FontFamily fontFamily, float fontSize, FontStyle fontStyle)
        {
            // Tries the requested style first, then Regular, Italic and Bold. If the family
            // supports none of them, the 10-point generic sans-serif default is returned and
            // fontSize is not used. For example, asking for Bold|Italic from a family that offers
            // only Bold returns a Bold font at the requested size.
            Font newFont = new Font(FontFamily.GenericSansSerif, 10.0f); // create default font

            if (fontFamily.IsStyleAvailable(fontStyle))
            {
                newFont = new Font(fontFamily, fontSize, fontStyle);
            }
            else if (fontFamily.IsStyleAvailable(FontStyle.Regular))
            {
                newFont = new Font(fontFamily, fontSize, FontStyle.Regular);
            }
            else if (fontFamily.IsStyleAvailable(FontStyle.Italic))
            {
                newFont = new Font(fontFamily, fontSize, FontStyle.Italic);
            }
            else if (fontFamily.IsStyleAvailable(FontStyle.Bold))
            {
                newFont = new Font(fontFamily, fontSize, FontStyle.Bold);
            }

            return newFont;
        }

        /// <summary>
        /// Switches the dash style of the selected shape, called from property grid or shortcutmenu
        /// </summary>
        public void SwitchDashStyle(OutlineDashStyle dashStyle)
        {
            // Applies the dash style to every selected drawing and then redraws everything.
            Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace.ShapeController, "SessionManager.Workspace.ShapeController");
            foreach (IGraphicDrawing graphicDrawing in m_MainForm.SessionManager.Workspace.ShapeController.SelectedGraphicDrawings)
            {
                // The invariant is checked before the as-cast on each drawing, so any drawing that
                // is not an OutlineDrawing trips the check before its style is set.
                Invariant.Check(graphicDrawing is OutlineDrawing, "Incorrect shape in selections");
                (graphicDrawing as OutlineDrawing).OutlinePenDashStyle = dashStyle;
            }

            m_EventFiringManager.InvalidateRegion(InvalidateRegion.InvalidateAll);
        }

        public void ChangeShapeFillColor(System.Drawing.Color color)
        {
            // The selection is copied into a list so it can be counted, and an empty selection
            // fails the precondition.
            List<IGraphicDrawing> graphicDrawings = new List<IGraphicDrawing>(m_MainForm.SessionManager.Workspace.ShapeController.SelectedGraphicDrawings);
            Precondition.Check(graphicDrawings.Count > 0, "MainWindow.OnFillColorPickerToolStripButtonClick()->graphicDrawings");

            foreach (IGraphicDrawing graphicDrawing in graphicDrawings)
            {
                graphicDrawing.FillColor = color;
                // Fill changes test for ICalloutBox, while pen color and width changes test for
                // ICalloutBoxUserInterface. For a callout box, the parent callout's style ID is
                // set to empty after a direct color change.
                ICalloutBox calloutBox = graphicDrawing as ICalloutBox;
                if (calloutBox != null)
                {
                    calloutBox.ParentCallout.CalloutStyleID = string.Empty;
                }
            }

            m_EventFiringManager.InvalidateRegion(InvalidateRegion.InvalidateAll);
        }

        public void ChangeShapePenColor(System.Drawing.Color color)
        {
            // Only the count check uses the copied list. The loop below reads
            // SelectedGraphicDrawings directly.
            List<IGraphicDrawing> graphicDrawings = new List<IGraphicDrawing>(m_MainForm.SessionManager.Workspace.ShapeController.SelectedGraphicDrawings);
            Precondition.Check(graphicDrawings.Count > 0, "MainWindow.OnPenColorPickerToolStripButton()->graphicDrawings");

            foreach (IGraphicDrawing graphicDrawing in m_MainForm.SessionManager.Workspace.ShapeController.SelectedGraphicDrawings)
            {
                graphicDrawing.OutlineColor = color;
                ICalloutBoxUserInterface calloutBox = graphicDrawing as ICalloutBoxUserInterface;
                if (calloutBox != null)
                {
                    // Empties the parent callout's style ID, so the callout no longer refers to a
                    // named style once its outline color is set by hand.
                    calloutBox.ParentCallout.CalloutStyleID = string.Empty;
                }
            }

            m_EventFiringManager.InvalidateRegion(InvalidateRegion.InvalidateAll);
        }

        public void SwitchLineStyle(int lineWidthInPoint)
        {
            Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace.ShapeController, "SessionManager.Workspace.ShapeController");
            foreach (IGraphicDrawing graphicDrawing in m_MainForm.SessionManager.Workspace.ShapeController.SelectedGraphicDrawings)
            {
                // A width of zero is refused for each Line2D drawing, with one message per such
                // line. Other drawings in the same selection, such as a rectangle, still get width
                // 0.
                if (graphicDrawing is Line2D && lineWidthInPoint == 0)
                {
                    // Calls the private DisplayError below, which shows the text in an information
                    // box owned by the main form.
                    this.DisplayError("Cannot set the width of a line/arrow line/bordered line to be zero pixel.");
                }
                else
                {
                    graphicDrawing.OutlineWidth = lineWidthInPoint;
                    ICalloutBoxUserInterface tempCalloutBox = graphicDrawing as ICalloutBoxUserInterface;
                    if (tempCalloutBox != null)
                    {
                        // As with the colors, a width change on a callout box empties its parent
                        // callout's style ID.
                        tempCalloutBox.ParentCallout.CalloutStyleID = string.Empty;
                    }
                }
            }

            m_EventFiringManager.InvalidateRegion(InvalidateRegion.InvalidateAll);
        }

        public void UnfillShapes()
        {
            // Sets a transparent fill on each selected drawing. Callout boxes and lines must not
            // be in the selection, and each drawing is checked before its fill is changed.
            foreach (IGraphicDrawing graphicDrawing in m_MainForm.SessionManager.Workspace.ShapeController.SelectedGraphicDrawings)
            {
                Invariant.Check(!(graphicDrawing is ICalloutBoxUserInterface), "Callout should not be in this selection.");
                Invariant.Check(!(graphicDrawing is Line2D), "Line should not be in this selection.");
                graphicDrawing.FillColor = Color.Transparent;
            }

            m_EventFiringManager.InvalidateRegion(InvalidateRegion.InvalidateAll);
        }

        public bool CanSetCalloutsVisible(ICollection nodes, bool visible)
        {
            // Returns true as soon as any callout on any node differs from the requested
            // visibility. It returns false for an empty collection or when every callout already
            // matches. For example, with only visible callouts, visible=true gives false and
            // visible=false gives true. Each element is cast to HierarchyPartNode by the foreach,
            // so any other type throws InvalidCastException.
            Precondition.ArgumentNotNull(nodes, "nodes");

            foreach (HierarchyPartNode node in nodes)
            {
                foreach (Callout callout in node.Details.Callouts)
                {
                    if (callout.IsVisible != visible)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public void SetCalloutsVisible(ICollection nodes, bool visible)
        {
            Precondition.ArgumentNotNull(nodes, "nodes");
            // Requires at least one callout whose visibility would actually change, as decided by
            // CanSetCalloutsVisible.
            Precondition.Check(CanSetCalloutsVisible(nodes, visible),
                "Cant set visibility on the given nodes.");

            // The display is locked and handling suspended before the undo record and the change
            // are made. Both are released afterwards, and then the user interface is refreshed.
            m_EventFiringManager.LockDisplay();
            m_EventFiringManager.SuspendHandling();

            // Create the callout collection
            CalloutCollection changedCallouts = new CalloutCollection();
            // Collects every callout of every node, including ones already at the target
            // visibility, into the undo record.
            foreach (IHierarchyPartNode node in nodes)
            {
                foreach (Callout callout in node.Details.Callouts)
                {
                    changedCallouts.Add(callout);
                }
            }

            // Write out undo command
            KnowledgeObjectContext context = m_MainForm.SessionManager.Workspace.KnowledgeObjectContext;
            // The undo record, holding the callouts and the target visibility, is written before
            // ShowPartCallouts changes anything.
            m_EventFiringManager.SetUndoBeforeAction(UndoRedoType.SetVisibilityOfCalloutsAction,
                new UndoableActionArgs(context, new object[] { changedCallouts, visible }));

            // Show callouts
            m_EventFiringManager.ShowPartCallouts(nodes, visible);

            m_EventFiringManager.UnlockDisplay();
            m_EventFiringManager.ResumeHandling();
            m_EventFiringManager.RefreshUserInterface();
        }

        public void SavePartsBinState()
        {
            // Captures the parts bins' State and visibility flag. Without a session or workspace,
            // both are reset, so a later RestorePartsBinState does nothing.
            if (m_MainForm.SessionManager != null && m_MainForm.SessionManager.Workspace != null)
            {
                m_SavedPartsBinState = m_MainForm.SessionManager.Workspace.PartsBins.State;
                m_PartsBinVisible = m_MainForm.SessionManager.Workspace.PartsBinVisible;
            }
            else
            {
                m_SavedPartsBinState = null;
                m_PartsBinVisible = false;
            }
        }


        public void RestorePartsBinState(bool isUndo)
        {
            // Requires saved state. A non-undo restore uses it up, so a second restore does
            // nothing; an undo restore keeps it for later.
            if (m_MainForm.SessionManager != null && m_MainForm.SessionManager.Workspace != null && m_SavedPartsBinState != null)
            {
                m_MainForm.SessionManager.Workspace.PartsBins.State = m_SavedPartsBinState;

                if (!isUndo)
                {
                    m_SavedPartsBinState = null;
                }


                // Shows the bins only if they were visible at save time. This method never hides
                // them, and the visibility flag is not reset here.
                if (m_PartsBinVisible)
                {
                    m_MainForm.SessionManager.Workspace.ShowTaskPartsBins();
                }

            }
        }

        /// <summary>
        /// Like the other task and animation wrappers below, this checks the manager argument and
        /// forwards the call to the same-named member. No events fire here.
        /// </summary>
        internal void CreateTask(TaskUIManager taskManager)
        {
            Precondition.ArgumentNotNull(taskManager, "taskManager");

            taskManager.CreateTask();
        }

        internal void CreateDuplicateTask(TaskUIManager taskManager)
        {
            Precondition.ArgumentNotNull(taskManager, "taskManager");

            taskManager.CreateDuplicateTask();
        }

        internal void CombineTasks(TaskUIManager taskManager)
        {
            Precondition.ArgumentNotNull(taskManager, "taskManager");

            taskManager.CombineTasks();
        }

        internal void DeleteSelectedTask(TaskUIManager taskManager)
        {
            Precondition.ArgumentNotNull(taskManager, "taskManager");

            taskManager.DeleteSelectedTask();
        }

        internal void AddNewInteractionStep(TaskUIManager taskManager)
        {
            Precondition.ArgumentNotNull(taskManager, "taskManager");

            taskManager.AddNewInteractionStep();
        }

        internal void PauseAnimation(RallaLia.PKM.Animation.AnimationManager animationManager)
        {
            Precondition.ArgumentNotNull(animationManager, "animationManager");
            // Pause, Stop and Play act on the animation manager's Player directly, with no undo
            // record.
            animationManager.Player.Pause();
        }

        internal void StopAnimation(RallaLia.PKM.Animation.AnimationManager animationManager)
        {
            Precondition.ArgumentNotNull(animationManager, "animationManager");
            animationManager.Player.Stop();
        }

        internal void PlayAnimation(RallaLia.PKM.Animation.AnimationManager animationManager)
        {
            Precondition.ArgumentNotNull(animationManager, "animationManager");
            animationManager.Player.Play();
        }

        internal void ShowAnimationKeyFrame(RallaLia.PKM.Animation.AnimationManager animationManager, int indexToShow)
        {
            Precondition.ArgumentNotNull(animationManager, "animationManager");
            // Accepts indexes from 0 to Count - 1. For example, with 3 key frames, indexes 0 to 2
            // pass and 3 fails the first check.
            Precondition.Check(animationManager.Engine.CurrentKeyFrameDictionary.Count > indexToShow, "IndexToShow is too large");
            Precondition.Check(indexToShow >= 0, "indexToShow must be nonnegative");

            KnowledgeObjectContext context = m_MainForm.SessionManager.Workspace.KnowledgeObjectContext;

            // Undo records bracket ShowKeyFrame: the one before holds the key frame at the index,
            // and the one after carries no arguments.
            m_EventFiringManager.SetUndoBeforeAction(UndoRedoType.UpdateWorkspaceAction,
                    new UndoableActionArgs(context, new Object[] { animationManager.Engine.CurrentKeyFrameDictionary[indexToShow] }));

            animationManager.Player.ShowKeyFrame(indexToShow);

            m_EventFiringManager.SetUndoAfterAction(UndoRedoType.UpdateWorkspaceAction,
                    new UndoableActionArgs(context, new Object[] { }));

        }


        internal void UpdateWorkSpaceFromKeyFrame(RallaLia.PKM.Animation.AnimationManager animationManager)
        {
            Precondition.ObjectNotNull(animationManager, "m_AnimationManager");
            // Passes the player's current time to InvokeCreateOrUpdateKeyFrame, which works on the
            // key frame at that time.
            System.TimeSpan time = animationManager.Player.CurrentTime;

            animationManager.InvokeCreateOrUpdateKeyFrame(time);
        }

        internal void AddNewQuestionStep(TaskUIManager taskManager, QuestionType questionTypeToAdd)
        {
            Precondition.ArgumentNotNull(taskManager, "taskManager");

            taskManager.AddNewQuestionStep(questionTypeToAdd);
        }

        public void DeleteSelectedTaskStep(TaskUIManager taskManager)
        {
            Precondition.ArgumentNotNull(taskManager, "taskManager");

            taskManager.DeletedSelectedTaskStep();
        }

        public void ShowTaskStepState(TaskUIManager taskManager, StepStateType stateTypeToShow)
        {
            Precondition.ArgumentNotNull(taskManager, "taskManager");

            taskManager.ShowTaskStepState(stateTypeToShow);
        }

        public void ReCaptureTaskStep(TaskUIManager taskManager)
        {
            Precondition.ArgumentNotNull(taskManager, "taskManager");

            taskManager.ReCaptureTaskStep();
        }

        public void EditQuestionStep(TaskUIManager taskManager)
        {
            Precondition.ArgumentNotNull(taskManager, "taskManager");

            taskManager.EditQuestionStep();
        }

        public void ShowTaskStepProperties(TaskUIManager taskManager, StepStateType? stateToShow)
        {
            Precondition.ArgumentNotNull(taskManager, "taskManager");

            // A null state is passed through to the task manager unchanged.
            taskManager.ShowTaskStepProperties(stateToShow);
        }

        public void CaptureTaskStepStartWorkspaceAll(TaskUIManager taskManager)
        {
            Precondition.ArgumentNotNull(taskManager, "taskManager");

            taskManager.CaptureTaskStepStartWorkspaceAll();
        }

        public void CaptureTaskStepStartWorkspaceView(TaskUIManager taskManager)
        {
            Precondition.ArgumentNotNull(taskManager, "taskManager");

            taskManager.CaptureTaskStepStartWorkspaceView();
        }

        public void CaptureTaskStepStartWorkspaceSelectedPartPosition(TaskUIManager taskManager)
        {
            Precondition.ArgumentNotNull(taskManager, "taskManager");

            taskManager.CaptureTaskStepStartWorkspaceSelectedPartPosition();
        }

        public void CaptureTaskStepStartWorkspaceSelectedPartVisibility(TaskUIManager taskManager)
        {
            Precondition.ArgumentNotNull(taskManager, "taskManager");

            taskManager.CaptureTaskStepStartWorkspaceSelectedPartVisibility();
        }

        public void CaptureTaskStepStartWorkspaceFlowStateReferences(TaskUIManager taskManager)
        {
            Precondition.ArgumentNotNull(taskManager, "taskManager");

            taskManager.CaptureTaskStepStartWorkspaceFlowStateReferences();
        }

        public bool CaptureTaskStepStartPartsBinAll(TaskUIManager taskManager)
        {
            Precondition.ArgumentNotNull(taskManager, "taskManager");

            // The only capture wrapper that returns a value; the task manager's bool is passed
            // back unchanged.
            return taskManager.CaptureTaskStepStartPartsBinAll();
        }

        public void CaptureTaskStepStartPartsBinView(TaskUIManager taskManager)
        {
            Precondition.ArgumentNotNull(taskManager, "taskManager");

            taskManager.CaptureTaskStepStartPartsBinView();
        }

        public void CaptureTaskStepStartPartsBinSelectedPartPosition(TaskUIManager taskManager)
        {
            Precondition.ArgumentNotNull(taskManager, "taskManager");

            taskManager.CaptureTaskStepStartPartsBinSelectedPartPosition();
        }

        public void CaptureTaskStepStartPartsBinSelectedPartVisibility(TaskUIManager taskManager)
        {
            Precondition.ArgumentNotNull(taskManager, "taskManager");

            taskManager.CaptureTaskStepStartPartsBinSelectedPartVisibility();
        }

        public void ClearTaskStepStartStateAll(TaskUIManager taskManager)
        {
            Precondition.ArgumentNotNull(taskManager, "taskManager");

            taskManager.ClearTaskStepStartStateAll();
        }

        public void SpecifyConstraintTolerance(TaskUIManager taskManager, IConstraint targetConstraint)
        {
            // The constraint wrappers also require a non-null constraint before forwarding.
            Precondition.ArgumentNotNull(taskManager, "taskManager");
            Precondition.ArgumentNotNull(targetConstraint, "targetConstraint");

            taskManager.SpecifyConstraintTolerance(targetConstraint);
        }

        public void ShowConstraintTolerance(TaskUIManager taskManager, IConstraint targetConstraint, bool atStart)
        {
            Precondition.ArgumentNotNull(taskManager, "taskManager");
            Precondition.ArgumentNotNull(targetConstraint, "targetConstraint");

            taskManager.ShowConstraintTolerance(targetConstraint, atStart);
        }

        public void HideConstraintTolerance(TaskUIManager taskManager, IConstraint targetConstraint)
        {
            Precondition.ArgumentNotNull(taskManager, "taskManager");
            Precondition.ArgumentNotNull(targetConstraint, "targetConstraint");

            taskManager.HideConstraintTolerance(targetConstraint);
        }

        public void SetCurrentKeyFramesAsAnimation(TaskUIManager taskManager, bool isStartAnimation)
        {
            Precondition.ArgumentNotNull(taskManager, "taskManager");
            
            // The start or end choice is passed on unchanged to the task manager.
            taskManager.SetCurrentKeyFramesAsAnimation(isStartAnimation);
        }

        #endregion

        #region Private Class Member
        /// <summary>
        /// Prompts the user enough to save the changes, if there are any
        /// </summary>
        private bool PromptAndSaveIfContextDirty()
        {
            // Returns false only when the user cancels. Yes saves without checking the result, No
            // continues unsaved, and an unmodified context returns true without any prompt.
            Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace, "m_MainForm.SessionManager.Workspace");
            Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace.KnowledgeObjectContext, "m_MainForm.SessionManager.Workspace.KnowledgeObjectContext");

            if (m_MainForm.SessionManager.Workspace.KnowledgeObjectContext.ContextModified)
            {
                DialogResult result = MessageBox.Show(m_MainForm,
                    WarningMessages.SaveBeforeExport, Application.ProductName,
                    MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);

                if (result == DialogResult.Yes)
                {
                    SaveFile();
                }
                else if (result == DialogResult.Cancel)
                {
                    return false;
                }
            }

            return true;
        }


        private void PreviewConfiguration(string startingTaskID)
        {
            // Prompts like the publish methods, then fires either PreviewConfiguration or
            // PreviewTask on the hub, depending on the starting task ID.
            Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace, "m_MainForm.SessionManager.Workspace");
            Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace.KnowledgeObjectContext, "m_MainForm.SessionManager.Workspace.KnowledgeObjectContext");


            Workspace workspace = m_MainForm.SessionManager.Workspace;

            // Initialize result to ok
            DialogResult result = DialogResult.OK;

            // Show warning if any changes to save
            if (workspace.KnowledgeObjectContext.ContextModified)
            {
                // An unmodified context skips the prompt and keeps OK, so the preview goes ahead
                // without saving.
                result = MessageBox.Show(m_MainForm,
                    WarningMessages.SaveBeforePreview, Application.ProductName,
                    MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
            }

            // Proceed if not cancelling
            if (result != DialogResult.Cancel)
            {
                // Save if desired
                if (result == DialogResult.Yes)
                {
                    SaveFile();
                }

                // Fire off event to invoke preview configuration
                if (workspace.KnowledgeObjectContext != null)
                {
                    // A null or empty ID selects the whole configuration. The public
                    // PreviewConfiguration passes null, and PreviewTask passes a checked non-empty
                    // ID.
                    if (String.IsNullOrEmpty(startingTaskID))
                    {

                        EventHubController.Instance[m_MainForm.EventHubKey]
                            .Events[typeof(PreviewConfiguration)].Invoke(
                                this, new PreviewConfiguration.Arguments(
                                new PreviewConfiguration.Arguments.Values(
                                workspace.KnowledgeObjectContext.ActiveConfiguration.Name,
                                m_MainForm.SessionManager.OriginalFilePath)));
                    }
                    else
                    {
                        EventHubController.Instance[m_MainForm.EventHubKey]
                            .Events[typeof(PreviewTask)].Invoke(
                                this, new PreviewTask.Arguments(
                                new PreviewTask.Arguments.Values(
                                workspace.KnowledgeObjectContext.ActiveConfiguration.Name,
                                m_MainForm.SessionManager.OriginalFilePath, startingTaskID)));
                    }
                }
            }
        }

        private void SaveAndQuitView()
        {
            // Line drawing is checked first. If both view flags were set, only line drawing is
            // recorded and cleared, and the X-ray bit stays on.
            KnowledgeObjectContext context = m_MainForm.SessionManager.Workspace.KnowledgeObjectContext;

            // Turn off the mode if the configuration was saved in a mode
            if (context.IsInLineDrawingView)
            {
                m_SavedView = KnowledgeObjectContextState.LineDrawingOrCompactView;
				// Clears that one flag bit through the CurrentState setter and leaves every other
				// bit as it was.
				context.CurrentState &= ~KnowledgeObjectContextState.LineDrawingOrCompactView;
            }
            else if (context.IsInXRayView)
            {
                m_SavedView = KnowledgeObjectContextState.XRay;
				context.CurrentState &= ~KnowledgeObjectContextState.XRay;
            }
            else
            {
                m_SavedView = KnowledgeObjectContextState.None;
            }
        }

        private void SaveAndHideDisplayFrame()
        {
            // The current value is saved before the frame is hidden, so RestoreSavedDisplayFrame
            // can show it again.
            m_IsDisplayFrameVisible = m_MainForm.SessionManager.Workspace.DisplayFrameVisible;
            m_MainForm.SessionManager.Workspace.DisplayFrameVisible = false;
        }


        private void SaveAndHideGuide()
        {
            // Saves the context's active guide, then raises GuideChanged with null to turn it off.
            // If no guide was active, the saved value is null and restoring it keeps the guide
            // off.
            Invariant.ObjectNotNull(m_MainForm.SessionManager, "m_MainForm.SessionManager");
            Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace, "m_MainForm.SessionManager.Workspace");


            // Save out the guide
            m_SavedGuide = m_MainForm.SessionManager.Workspace.KnowledgeObjectContext.ActiveGuide;

            // Turn off the guide
            m_EventFiringManager.GuideChanged(null);
        }

        private void SaveBackgroundImage()
        {
            // Null when the viewport has no image background, and RestoreBackgroundImage then
            // leaves the viewport alone.
            IEmbeddedImage image = m_MainForm.SessionManager.Workspace.KnowledgeObjectContext.ActiveViewport.GetImageBackground();

            // Clone to avoid cyclic dependency
            m_BackgroundImage = (image != null ? image.Clone() : null);
        }


        private void RestoreBackgroundImage()
        {
            IViewport viewport = m_MainForm.SessionManager.Workspace.KnowledgeObjectContext.ActiveViewport;

            // Reapplies the image only when a saved clone exists and the viewport does not already
            // hold that same instance. This is a reference check, so an equal but separate image
            // object is still set.
            if (m_BackgroundImage != null && !Object.ReferenceEquals(m_BackgroundImage, viewport.GetImageBackground()))
            {
                viewport.SetBackground(m_BackgroundImage);
            }
        }

        private void RestoreSavedView()
        {
            KnowledgeObjectContext context = m_MainForm.SessionManager.Workspace.KnowledgeObjectContext;

            // Re-enters a mode through SetLineDrawingMode or SetXRayViewMode rather than by
            // setting flags. None, or any other value, does nothing.
            switch (m_SavedView)
            {
                case KnowledgeObjectContextState.LineDrawingOrCompactView:
                    context.SetLineDrawingMode();
                    break;
                case KnowledgeObjectContextState.XRay:
                    context.SetXRayViewMode();
                    break;
                default:
                    //No preserving needed
                    break;
            }
        }

        private void RestoreSavedDisplayFrame()
        {
            // Writes back the saved flag. If nothing has been saved since construction, the flag
            // is false and the frame is hidden.
            m_MainForm.SessionManager.Workspace.DisplayFrameVisible = m_IsDisplayFrameVisible;
        }

        private void RestoreSavedGuide(bool isUndo)
        {
            Invariant.ObjectNotNull(m_MainForm.SessionManager, "m_MainForm.SessionManager");
            Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace, "m_MainForm.SessionManager.Workspace");


            // GuideChanged fires even when the saved guide is null, which leaves the guide off. A
            // non-undo restore then drops the saved guide.
            m_EventFiringManager.GuideChanged(m_SavedGuide);

            if (!isUndo)
            {
                m_SavedGuide = null;
            }
        }

        private void SaveAndHideGraphicDrawings(bool isUndo)
        {
            Invariant.ObjectNotNull(m_MainForm.SessionManager, "m_MainForm.SessionManager");
            Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace, "m_MainForm.SessionManager.Workspace");
            IKnowledgeObjectContext context = m_MainForm.SessionManager.Workspace.KnowledgeObjectContext;
            

            // Save out the current drawings and hide them
            Control graphicViewport = (Control)context.RenderCanvas;
            // The controls are copied first because the second loop removes controls from
            // graphicViewport.Controls, and iterating the copy keeps that removal from disturbing
            // the enumeration.
            ArrayList graphicsControlList = new ArrayList(graphicViewport.Controls);



            // An undo save keeps the list from the earlier save and only hides drawings. A normal
            // save replaces the list.
            if (!isUndo)
            {
                m_SavedDrawings.Clear();

                foreach (Control control in graphicsControlList)
                {
                    // Outline drawings other than the two connector types are stored as clones,
                    // while their originals go to DrawingManager.Remove below. Connectors and
                    // other graphic drawings are stored as the live controls.
                    if (control is IOutlineDrawing && !(control is ShapeConnector) && !(control is CalloutConnector))
                    {
                        m_SavedDrawings.Add((IGraphicDrawing)((IOutlineDrawing)control).Clone());
                    }
                    else if (control is IGraphicDrawing)
                    {
                        m_SavedDrawings.Add((IGraphicDrawing)control);
                    }
                }
            }

            // Outline drawings go through the configuration's drawing manager, while every other
            // graphic drawing, connectors included, is removed straight from the canvas controls.
            // Controls that are not graphic drawings stay.
            foreach (Control control in graphicsControlList)
            {
                if (control is IGraphicDrawing)
                {
                    if (control is IOutlineDrawing && !(control is ShapeConnector) && !(control is CalloutConnector))
                    {
                        context.ActiveConfiguration.DrawingManager.Remove((IOutlineDrawing)control);
                    }
                    else
                    {
                        graphicViewport.Controls.Remove(control);
                    }
                }
            }
        }

        private void RestoreSavedGraphicDrawings(bool isUndo)
        {
            Invariant.ObjectNotNull(m_MainForm.SessionManager, "m_MainForm.SessionManager");
            Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace, "m_MainForm.SessionManager.Workspace");
            Control graphicViewport = (Control)m_MainForm.SessionManager.Workspace.KnowledgeObjectContext.RenderCanvas;
            IKnowledgeObjectContext context = m_MainForm.SessionManager.Workspace.KnowledgeObjectContext;

            // Restore the old drawings one by one
            foreach (IGraphicDrawing graphicDrawing in m_SavedDrawings)
            {
                // Disposed controls are skipped, so a drawing whose control was disposed after the
                // save is not restored.
                if (!((Control)graphicDrawing).IsDisposed)
                {
                    // An outline drawing tied to a part is restored only if that part still
                    // exists. Drawings with no part, and drawings that are not outline drawings,
                    // are always restored. For example, an outline attached to a part deleted
                    // since the save is dropped.
                    if (!(graphicDrawing is IOutlineDrawing) ||
                        ((IOutlineDrawing)graphicDrawing).AssociatedPart == null ||
                        context.PartManager.PartExists(((IOutlineDrawing)graphicDrawing).AssociatedPart.ID))
                    {
                        // Uses the same split as the save: outline drawings that are not
                        // connectors return through the drawing manager, and everything else is
                        // added to the canvas controls.
                        if (graphicDrawing is IOutlineDrawing && !(graphicDrawing is ShapeConnector) && !(graphicDrawing is CalloutConnector))
                        {
                            context.ActiveConfiguration.DrawingManager.Add((IOutlineDrawing)graphicDrawing);
                        }
                        else
                        {
                            graphicViewport.Controls.Add((Control)graphicDrawing);
                        }
                    }
                }
            }
        }

        private void SaveAndHideGraphicIndicators()
        {
            Invariant.ObjectNotNull(m_MainForm.SessionManager, "m_MainForm.SessionManager");
            Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace, "m_MainForm.SessionManager.Workspace");
            // Hide the graphic indicator
            m_SavedIndicator = (IGraphicIndicator)m_MainForm.SessionManager.Workspace.KnowledgeObjectContext.GraphicIndicatorManager.ActiveGraphicIndicator.Clone();
            // The clone is taken first, so clearing the live indicator leaves the saved copy
            // intact.
            m_MainForm.SessionManager.Workspace.KnowledgeObjectContext.GraphicIndicatorManager.ActiveGraphicIndicator.Clear();


        }

        private void RestoreSavedGraphicIndicators(bool isUndo)
        {
            Invariant.ObjectNotNull(m_MainForm.SessionManager, "m_MainForm.SessionManager");
            Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace, "m_MainForm.SessionManager.Workspace");


            // The saved indicator is applied through the ChangeGraphicIndicator event only when
            // one exists. A non-undo restore drops it afterwards, and an undo restore keeps it for
            // another restore.
            if (m_SavedIndicator != null)
            {
                m_EventFiringManager.ChangeGraphicIndicator(m_SavedIndicator);
            }

            if (!isUndo)
            {
                m_SavedIndicator = null;
            }
        }

        private void SavePartsPositionsVisibilityAndConstraints()
        {
            Invariant.ObjectNotNull(m_MainForm.SessionManager, "m_MainForm.SessionManager");
            Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace, "m_MainForm.SessionManager.Workspace");

            IKnowledgeObjectContext context = m_MainForm.SessionManager.Workspace.KnowledgeObjectContext;                 
            
            // Create individual states for all parts.
            m_SavedPartsVisibilityAndConstraintsEnabledFrame = new KeyFrame(context,
                context.EventHubKey, true, string.Empty, null);

            // Each available part, in the order given by SortPartsUsingAttachments, gets a node
            // state with its visibility and world transform, keyed by its ID. Each save builds a
            // new key frame that replaces the previous one.
            NodeStateDictionary.NodeState nodeState;
            foreach (IPart part in
                HierarchyDataManager.SortPartsUsingAttachments(context.KnowledgeObject.AvailableParts))
            {
                nodeState = new NodeStateDictionary.NodeState(part.AssociatedHierarchyNode);
                nodeState.Visible = part.Visible;
                nodeState.WorldTransformation = part.WorldTransform;

                // Part IDs key the node states, so the restore replays each part's own visibility
                // and transform.
                m_SavedPartsVisibilityAndConstraintsEnabledFrame.NodeStates.Add(part.ID, nodeState);
            }

            // Make sure all world transforms of child nodes are following the attach point
            m_SavedPartsVisibilityAndConstraintsEnabledFrame.UseWorldTransformsForAll();         
        }

        private void RestorePartsPositionsVisibilityAndConstraints()
        {
            // Replays only the interpolated commands of the saved frame, and does nothing before
            // the first save. The frame is not cleared, so each later restore replays the same
            // frame.
            if (m_SavedPartsVisibilityAndConstraintsEnabledFrame != null)
            {
                m_SavedPartsVisibilityAndConstraintsEnabledFrame.InvokeInterpolatedCommandsOnly();
            }
        }

        /// <summary>
        /// Displays the error message in a message box
        /// </summary>
        /// <param name="message">Error message to display</param>
        private void DisplayError(string message)
        {
            // Uses the main form as owner, the product name as caption and the information icon.
            MessageBox.Show(this.m_MainForm, message, Application.ProductName,
                MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Invokes the specified action with all controls disabled, then re-enables them.
        /// </summary>
        /// <exception cref="ArgumentNullException">action is null.</exception>
        private void InvokeWithAllControlsDisabled(RallaLia.Extensibility.Action action)
        {
            Precondition.ArgumentNotNull(action, "action");

            // The hub is looked up once and used both to disable and to re-enable the controls.
            // Re-enabling happens in the finally block, even if the action throws.
            EventHub eventHub = EventHubController.Instance[m_MainForm.EventHubKey];
            try
            {
                this.ToggleAllControls(eventHub, false);
                action();
            }
            finally
            {
                this.ToggleAllControls(eventHub, true);
            }
        }

        private void ToggleAllControls(EventHub eventHub, bool allControlsEnabled)
        {
            Precondition.ArgumentNotNull(eventHub, "eventHub");
            
            // Only raises ToggleAllControls with the flag. What is actually enabled or disabled is
            // up to that event's handlers.
            eventHub.Events[typeof(ToggleAllControls)].Invoke(
                this, new ToggleAllControls.Arguments(
                new ToggleAllControls.Arguments.Values(allControlsEnabled)));
        }
        #endregion
    }
}
