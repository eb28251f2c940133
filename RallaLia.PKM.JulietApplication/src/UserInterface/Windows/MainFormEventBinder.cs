/*
 * Turns main-window commands into calls on the main form's session manager and the current
 * workspace's KnowledgeObjectContext: file open, close, save and save-as, selection, attaching
 * parts, visibility, camera zoom and filter quality, view toggles and manipulation modes. Progress
 * and results go out through one EventFiringManager built in the constructor. Many commands show a
 * wait cursor, change the context, then mark it modified, record an undo step or refresh the form,
 * and restore the default cursor. Opening goes from OpenFile through an optional file dialog to
 * ProcessOpenFile and SessionManager.OpenFile. Each successful save clears that context's undo and
 * redo history.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Attachments;
using RallaLia.Extensibility.KnowledgeObject.Camera;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.Producer.UndoActions;
using RallaLia.PKM.DialogManagement;
using DoNotShowAgainDialog = RallaLia.PKM.DialogManagement.DoNotShowAgainDialog;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.ErrorManagement;
using RallaLia.PKM.Events;
using RallaLia.PKM.Flows.Producer;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.Exceptions;
using RallaLia.PKM.Framework.FileManagement;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.UndoRedo;
using RallaLia.PKM.JulietApplication.FileManager;
using RallaLia.PKM.JulietApplication.Resources.Strings;
using RallaLia.PKM.JulietApplication.UndoRedo.Attachments;
using RallaLia.PKM.JulietApplication.UserInterface.Components;
using RallaLia.PKM.JulietApplication.UserInterface.Utility;
using RallaLia.PKM.UndoRedo;
using Quaranor.Exceptions;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;
using ICamera = RallaLia.Extensibility.KnowledgeObject.Camera.ICamera;

namespace RallaLia.PKM.JulietApplication.UserInterface.Windows
{
	internal class MainFormEventBinder
	{
		#region Public Constructors / Destructors

		/// <summary>
		/// Both arguments must be non-null. The EventFiringManager is created once here, from the
		/// form and the hub key, and every command below sends its cursor, status-bar, undo and
		/// modified notifications through it.
		/// </summary>
		public MainFormEventBinder(MainFormBase mainForm, object eventHubKey)
		{
			Precondition.ArgumentNotNull(mainForm, "main form");
			Precondition.ArgumentNotNull(eventHubKey, "Event Hub Key");

			// Event manager initialization.
			m_EventFiringManager = new EventFiringManager(mainForm, eventHubKey);
			m_MainForm = mainForm;
		}

		#endregion

		#region File Menu

		#region Public Virtual Methods

		/// <summary>
		/// Empty hook with no behaviour in this class. A subclass overrides it to react once
		/// configuration is loaded.
		/// </summary>
		public virtual void OnConfigurationLoaded() { }

		#endregion

		// Open File Menu Function
		public bool OpenFile(string path)
		{
			bool success;

			// Starts as None so that, with no open workspace, the check below passes: None !=
			// Cancel gives success = true and the open goes ahead.
			DialogResult dr = DialogResult.None;
			
			// Closes the current workspace.
			if (m_MainForm.SessionManager.Workspace != null && !m_MainForm.SessionManager.Workspace.IsDisposed)
			{
				// Only a Cancel result from this call aborts the open. The workspace is not closed
				// here; that happens further down, after a file has been chosen.
				dr = m_MainForm.SessionManager.CloseWithoutClosing();

				// Pre-fills the Open dialog with the current document's original path.
				m_MainForm.OpenFileDialog.FileName = m_MainForm.SessionManager.OriginalFilePath;
			}

			success = dr != DialogResult.Cancel;

			if (success)
			{
				// Selects file through Open File dialog box.
				if (path.Equals(String.Empty))
				{
					// Only an empty path shows the dialog. Any other string goes straight to
					// ProcessOpenFile.
					DialogResult result = m_MainForm.OpenFileDialog.ShowDialog(m_MainForm);
					path = m_MainForm.OpenFileDialog.FileName;
					// FileName is read before the result is checked, but it is used only when the
					// dialog returned OK.
					success = (result == DialogResult.OK);
				}
				
				if (success)
				{
					// Closes current context.
					if (m_MainForm.SessionManager.Workspace != null)
					{
						// The old workspace is closed only after a path is settled, so cancelling
						// the file dialog leaves the current document open.
						m_MainForm.SessionManager.Workspace.Close();
						m_EventFiringManager.ChangeMouseCursor(Cursors.Default);
						m_EventFiringManager.UpdateStatusBar(ConstantStrings.ReadyStatusBarMessage);
					}
	
					// ProcessOpenFile reports any load failure by returning false instead of
					// throwing, apart from a rethrown StackOverflowException.
					success = ProcessOpenFile(path);

					// put the correct context in the workflow manager.
					if (success)
					{
                        // The workflow mode is updated only after a successful load.
                        m_MainForm.UpdateCurrentMode();
					}
				}
			}
			// Runs on every outcome, including a cancelled prompt or dialog, so the form always
			// matches the current session state.
			m_MainForm.RefreshAll();

			return success;
		}

		// Close File Menu Function
		public void CloseFile()
		{
			// When the result is not Cancel, the steps below run in order. The modified flag is
			// cleared and the state is reset to None while the context is still reachable, and
			// only then is the workspace closed.
			DialogResult dr = m_MainForm.SessionManager.CloseWithoutClosing();

			if (dr != DialogResult.Cancel)
			{
				m_EventFiringManager.ContextModified(m_MainForm.SessionManager.Workspace.KnowledgeObjectContext, false);
				m_MainForm.SessionManager.Workspace.KnowledgeObjectContext.CurrentState = KnowledgeObjectContextState.None;
				m_MainForm.SessionManager.Workspace.Close();
				m_EventFiringManager.ChangeMouseCursor(Cursors.Default);
				m_EventFiringManager.UpdateStatusBar(ConstantStrings.ReadyStatusBarMessage);
				m_MainForm.RefreshAll();
			}
		}

		// Save File Menu Function
		public bool SaveFile(FileFinder fileFinder)
		{
			// The saving message and wait cursor are set before the try, so the finally block
			// always undoes them, whichever branch runs.
			m_EventFiringManager.UpdateStatusBar(ConstantStrings.SavingStatusBarMessage);
			m_EventFiringManager.ChangeMouseCursor(Cursors.WaitCursor);
			bool success = false;

			try
			{
				KnowledgeObjectContext originalContext = m_MainForm.SessionManager.Workspace.KnowledgeObjectContext;
				// fileFinder is null when called through the parameterless overload.
				success = m_MainForm.SessionManager.SaveFile(originalContext, fileFinder);
				
				if (success)
				{
					// After a successful save, both stacks for this context ID are emptied, so
					// edits made before the save can no longer be undone or redone.
					UndoRedoManager.Instance(originalContext.ID).ClearUndo();
					UndoRedoManager.Instance(originalContext.ID).ClearRedo();
					m_EventFiringManager.UpdateStatusBar(originalContext.KnowledgeObject.KnowledgeObjectFilePath
													+ ConstantStrings.SavedStatusBarMessageAppendix);
				}
				else
				{
					m_EventFiringManager.UpdateStatusBar(String.Empty);
				}
			}
			catch (IOException e)
			{
				ErrorManager.HandleError(ErrorMessages.FileSaveError, e);
			}
				// when the user cancel's, explain it to them.
			catch (ProducerFileSaver.CancelSaveException ex)
			{
				// A cancelled save shows the exception's own message rather than a generic error.
				m_MainForm.DisplayError(ex.Message);
			}
			catch (ApplicationException aex)
			{
				ErrorManager.HandleError(String.Empty, aex);
			}	
				// out of memory exception is handled specially.
			catch (OutOfMemoryException)
			{
				m_MainForm.DisplayError(JulietMessages.OutOfMemoryErrorOnSave);
			}
			catch (Exception ex)
			{
				// Any exception not caught above is treated as critical. The context is marked
				// unmodified and the workspace is closed, success stays false, and the form is
				// refreshed to its empty state.
				ErrorManager.HandleError(ErrorMessages.FileSaveCritical, ex);
				m_EventFiringManager.ContextModified(
					m_MainForm.SessionManager.Workspace.KnowledgeObjectContext, false);
				m_MainForm.SessionManager.Workspace.Close();
				m_EventFiringManager.UpdateStatusBar(ConstantStrings.ReadyStatusBarMessage);
				m_MainForm.RefreshAll();
			}
			finally
			{
				m_EventFiringManager.ChangeMouseCursor(Cursors.Default);
				// This empty text is written after any message set in the try or catch blocks.
				m_EventFiringManager.UpdateStatusBar(String.Empty);
				// A full collection is forced after every save attempt, whether it succeeded or
				// failed.
				GC.Collect();
			}

			return success;
		}
        
		public bool SaveFile()
		{
			// Delegates with no FileFinder.
			return SaveFile(null);
		}

		// Save As File Menu Function
		public DialogResult SaveAsFile(FileFinder fileFinder)
		{
			// Stays None unless SessionManager.SaveAsFile returns a non-empty path; only then does
			// it become OK.
			DialogResult result = DialogResult.None;
			try
			{
				m_EventFiringManager.UpdateStatusBar(ConstantStrings.SavingStatusBarMessage);
				m_EventFiringManager.ChangeMouseCursor(Cursors.WaitCursor);

				string savedAsPath = m_MainForm.SessionManager.SaveAsFile(m_MainForm.SessionManager.Workspace.KnowledgeObjectContext, fileFinder);
				// An empty returned path means nothing was saved. The status bar is cleared and
				// the undo history is kept.
				if (savedAsPath != String.Empty)
				{
					UndoRedoManager.Instance(m_MainForm.SessionManager.Workspace.KnowledgeObjectContext.ID).ClearUndo();
					UndoRedoManager.Instance(m_MainForm.SessionManager.Workspace.KnowledgeObjectContext.ID).ClearRedo();
					m_EventFiringManager.UpdateStatusBar(savedAsPath + ConstantStrings.SavedStatusBarMessageAppendix);
					result = DialogResult.OK;
				}
				else
				{
					m_EventFiringManager.UpdateStatusBar(String.Empty);
				}

				// Reached only when no exception was thrown.
				m_MainForm.RefreshAll();
			}
			catch (UnauthorizedAccessException)
			{
				// An access-denied failure is reported as a read-only target file.
				m_MainForm.DisplayError(ErrorMessages.CannotSaveToReadOnlyFile);
			}
			catch (ProducerFileSaver.CancelSaveException ex)
			{
				m_MainForm.DisplayError(ex.Message);
			}
				// out of memory exception is handled specially.
			catch (OutOfMemoryException)
			{
				m_MainForm.DisplayError(JulietMessages.OutOfMemoryErrorOnSave);
			}
			catch (Exception ex)
			{
				ErrorManager.HandleError(String.Empty, ex);
			}
			finally
			{
				// Unlike SaveFile, the finally block here leaves the status bar alone, so the
				// "saved" message set above stays visible.
				m_EventFiringManager.ChangeMouseCursor(Cursors.Default);
				GC.Collect();
			}

			return result;
		}
        
		public System.Windows.Forms.DialogResult SaveAsFile()
		{
			return SaveAsFile(null);
		}

		public void SelectAll()
		{
			// Both the workspace and its context must exist before selecting.
			Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace, "m_MainForm.SessionManager.Workspace");
			Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace.KnowledgeObjectContext, "m_MainForm.SessionManager.Workspace.KnowledgeObjectContext");

			m_EventFiringManager.ChangeMouseCursor(Cursors.WaitCursor);
	
			// perform the select all.
			KnowledgeObjectContext context = m_MainForm.SessionManager.Workspace.KnowledgeObjectContext;
			// The state is recorded before and after the selection change, so the change becomes
			// one undoable SelectAction.
			m_EventFiringManager.SetUndoBeforeAction(UndoRedoType.SelectAction, new UndoableActionArgs(context));
			context.SelectionController.SelectAll();
			m_EventFiringManager.SetUndoAfterAction(UndoRedoType.SelectAction, new UndoableActionArgs(context));
			m_EventFiringManager.ChangeMouseCursor(Cursors.Default);
		}

		public void InvertSelect()
		{
			Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace, "m_MainForm.SessionManager.Workspace");
			Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace.KnowledgeObjectContext, "m_MainForm.SessionManager.Workspace.KnowledgeObjectContext");

			m_EventFiringManager.ChangeMouseCursor(Cursors.WaitCursor);

			// perform the invert selection.
			KnowledgeObjectContext context = m_MainForm.SessionManager.Workspace.KnowledgeObjectContext;
			// Same before/after undo bracket as SelectAll, around inverting the selection.
			m_EventFiringManager.SetUndoBeforeAction(UndoRedoType.SelectAction, new UndoableActionArgs(context));
			context.SelectionController.InvertSelection();
			m_EventFiringManager.SetUndoAfterAction(UndoRedoType.SelectAction, new UndoableActionArgs(context));
			m_EventFiringManager.ChangeMouseCursor(Cursors.Default);
		}
	
		public void AttachAll()
		{
			Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace, "m_MainForm.SessionManager.Workspace");
			Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace.KnowledgeObjectContext, "m_MainForm.SessionManager.Workspace.KnowledgeObjectContext");
			
			m_EventFiringManager.ChangeMouseCursor(Cursors.WaitCursor);
	
			// perform attach.
			KnowledgeObjectContext koc = m_MainForm.SessionManager.Workspace.KnowledgeObjectContext;
			// Gathers every part node in the hierarchy, selected or not, and builds one action
			// over all of them.
			AttachPartsAction attachError 
				= new AttachPartsAction(koc, koc.HierarchyRoot.Collect(NodeCollector.Selector.PartNodes));

			// The action is committed before it is pushed, so the stack holds only actions that
			// have already been applied.
			attachError.Commit();

			m_MainForm.SessionManager.UndoRedoStack.Push(attachError);

			m_EventFiringManager.ChangeMouseCursor(Cursors.Default);
			// Marks the context modified so it counts as unsaved, then refreshes the UI.
			m_EventFiringManager.ContextModified(koc, true);
			m_EventFiringManager.RefreshUserInterface();
		}			

		public void AttachSelected()
		{
			// Checks the fields, not the workspace. The context itself is checked inside the try.
			Invariant.ObjectNotNull(m_EventFiringManager, "m_EventFiringManager");
			Invariant.ObjectNotNull(m_MainForm, "m_MainForm");

			m_EventFiringManager.ChangeMouseCursor(Cursors.WaitCursor);
			try
			{
				KnowledgeObjectContext context = m_MainForm.SessionManager.Workspace.KnowledgeObjectContext;
				Invariant.ObjectNotNull(context, "current context");

				// gets all the selected nodes in the tree.
				IHierarchyNodeCollection nodes = context.HierarchyRoot.Collect(
					NodeCollector.Selector.SelectedNodes & NodeCollector.Selector.PartNodes);

				// With no selected part nodes, nothing is committed or pushed and the context is
				// not marked modified.
				if (nodes.Count > 0)
				{
					AttachPartsAction attachError 
						= new AttachPartsAction(context, nodes);

					attachError.Commit();

					m_MainForm.SessionManager.UndoRedoStack.Push(attachError);

					m_EventFiringManager.ContextModified(context, true);
					m_EventFiringManager.RefreshUserInterface();
				}
			}
			finally
			{
				// Restores the cursor even if building or committing the action throws.
				m_EventFiringManager.ChangeMouseCursor(Cursors.Default);
			}
		}
		
		public void AttachToSelected(object sender, ToolStripMenuItem attachToStripButton)
		{
			// The sender must be a ToolStripItem whose Tag holds the attach relationship, and
			// attachToStripButton.Tag must already hold the target part node.
			Precondition.Argument(sender is ToolStripItem, "invalid sender");

			Precondition.Argument(((ToolStripItem)sender).Tag is IAttachRelationship, "invalid tag");

			Precondition.Check(attachToStripButton.Tag is IHierarchyPartNode, "selected Part not populated n the attach to tag");

			m_EventFiringManager.ChangeMouseCursor(Cursors.WaitCursor);

			// The target part comes from the menu button's Tag and the relationship from the
			// clicked item's Tag.
			AttachToPartAction action = new AttachToPartAction(m_MainForm.SessionManager.Workspace.KnowledgeObjectContext,
			                                                                                     attachToStripButton.Tag as
			                                                                                     IHierarchyPartNode,
			                                                                                     ((ToolStripItem)sender).Tag as
			                                                                                     IAttachRelationship);

			action.Commit();

			m_MainForm.SessionManager.UndoRedoStack.Push(action);

			// The target is cleared after use, so the precondition above fails on the next call
			// unless the Tag is set again.
			attachToStripButton.Tag = null;

			m_EventFiringManager.ChangeMouseCursor(Cursors.Default);
			m_EventFiringManager.ContextModified(m_MainForm.SessionManager.Workspace.KnowledgeObjectContext, true);
			m_EventFiringManager.RefreshUserInterface();
		}
		
		public void ShowParts()
		{
			Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace, "m_MainForm.SessionManager.Workspace");
			Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace.KnowledgeObjectContext, "m_MainForm.SessionManager.Workspace.KnowledgeObjectContext");

			KnowledgeObjectContext context = m_MainForm.SessionManager.Workspace.KnowledgeObjectContext;
			// Visibility changes are neither recorded for undo nor reported as modifications. Only
			// the form is refreshed.
			context.MakeVisible();

			m_MainForm.RefreshAll();
		}

		public void HideParts()
		{
			Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace, "m_MainForm.SessionManager.Workspace");
			Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace.KnowledgeObjectContext, "m_MainForm.SessionManager.Workspace.KnowledgeObjectContext");

			KnowledgeObjectContext context = m_MainForm.SessionManager.Workspace.KnowledgeObjectContext;
			// Same as ShowParts, the other way round.
			context.MakeInvisible();

			m_MainForm.RefreshAll();
		}

		public void ToggleScreenTips()
		{
			// The flipped value is written to stored preferences at once.
			m_MainForm.PreferenceManager.ShowScreenTips = !m_MainForm.PreferenceManager.ShowScreenTips;
			m_MainForm.PreferenceManager.SavePreferences();
		}

		public void ResetViewPreferences()
		{
			// Delegates straight to the dialog manager; the workspace is not touched.
			m_MainForm.PreferenceManager.DialogManager.ResetViewPreferences();
		}

		public void ZoomInCamera()
		{
			Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace, "m_MainForm.SessionManager.Workspace");
		    Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace.KnowledgeObjectContext, "m_MainForm.SessionManager.Workspace.KnowledgeObjectContext");

			try
			{
				m_EventFiringManager.ChangeMouseCursor(Cursors.WaitCursor);

				ICamera camera = m_MainForm.SessionManager.Workspace.KnowledgeObjectContext.ActiveViewport.ActiveCamera;
                RenderCanvas renderCanvas = m_MainForm.SessionManager.Workspace.KnowledgeObjectContext.RenderCanvas as RenderCanvas;
				// Zooms about the canvas centre, using integer division. For example, a rectangle
				// at X=0, Y=0, 800 by 600 gives (400, 300), and a width of 801 still gives 400.
				Point mumu = new Point(renderCanvas.DisplayRectangle.X + renderCanvas.DisplayRectangle.Width / 2,
										renderCanvas.DisplayRectangle.Y + renderCanvas.DisplayRectangle.Height / 2);
				// Passes the factor ZoomRatio (1.12) together with the centre point, then marks
				// the context modified.
				m_EventFiringManager.ChangeCameraZoom(camera, ZoomRatio, true, mumu,
					m_MainForm.SessionManager.Workspace.KnowledgeObjectContext);
				m_EventFiringManager.ContextModified(m_MainForm.SessionManager.Workspace.KnowledgeObjectContext, true);
			}
			catch (ZoomLevelExceededException)
			{
				// Reaching the zoom limit shows a message instead of propagating the exception.
				m_MainForm.DisplayError(ErrorMessages.CameraCannotZoomInFurther);
			}
			finally
			{
				m_EventFiringManager.ChangeMouseCursor(Cursors.Default);
			}
		}

		public void ZoomOutCamera()
		{
			Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace, "m_MainForm.SessionManager.Workspace");
			Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace.KnowledgeObjectContext, "m_MainForm.SessionManager.Workspace.KnowledgeObjectContext");

			try
			{
				m_EventFiringManager.ChangeMouseCursor(Cursors.WaitCursor);

				ICamera camera = m_MainForm.SessionManager.Workspace.KnowledgeObjectContext.ActiveViewport.ActiveCamera;

				// Zooms out only while the current Zoom is at or above MinimumZoom; otherwise
				// nothing changes and no message is shown.
				if (camera.MinimumZoom <= camera.Zoom)
				{
                    RenderCanvas renderCanvas = m_MainForm.SessionManager.Workspace.KnowledgeObjectContext.RenderCanvas as RenderCanvas;
					Point mumu = new Point(renderCanvas.DisplayRectangle.X + renderCanvas.DisplayRectangle.Width / 2,
											renderCanvas.DisplayRectangle.Y + renderCanvas.DisplayRectangle.Height / 2);
					// 1.0 / 1.12 ≈ 0.893 is the reciprocal of the zoom-in factor, so one step in
					// and one step out pass inverse factors.
					m_EventFiringManager.ChangeCameraZoom(camera, 1.0 / ZoomRatio, true, mumu,
						m_MainForm.SessionManager.Workspace.KnowledgeObjectContext);
					m_EventFiringManager.ContextModified(m_MainForm.SessionManager.Workspace.KnowledgeObjectContext, true);
				}
			}
			catch (ZoomLevelLowerLimitExceededException)
			{
				m_MainForm.DisplayError(ErrorMessages.CameraCannotZoomOutFurther);
			}
			finally
			{
				m_EventFiringManager.ChangeMouseCursor(Cursors.Default);
			}
		}

		public void ChangeZoom(double newZoom)
		{
			// Passes newZoom directly, with false and the point (-1, -1) in place of a canvas
			// centre. There are no null checks, no limit handling, no cursor change and no
			// modified notification.
			m_EventFiringManager.ChangeCameraZoom(m_MainForm.SessionManager.Workspace.KnowledgeObjectContext.ActiveViewport.ActiveCamera, newZoom, false, new Point(-1, -1),
				m_MainForm.SessionManager.Workspace.KnowledgeObjectContext);
		}

		public void ChangeCameraToHighSpeed()
		{
			Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace, "m_MainForm.SessionManager.Workspace");
			Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace.KnowledgeObjectContext, "m_MainForm.SessionManager.Workspace.KnowledgeObjectContext");

			// Each camera-quality method only sets the context's Filter: Disabled here, LinearA
			// and EnhancedA below.
			m_MainForm.SessionManager.Workspace.KnowledgeObjectContext.Filter = CameraFilterType.Disabled;
		}

		public void ChangeCameraToHighQuality()
		{
			Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace, "m_MainForm.SessionManager.Workspace");
			Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace.KnowledgeObjectContext, "m_MainForm.SessionManager.Workspace.KnowledgeObjectContext");

			m_MainForm.SessionManager.Workspace.KnowledgeObjectContext.Filter = CameraFilterType.LinearA;
		}

		public void ChangeCameraToEnhancedQuality()
		{
			Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace, "m_MainForm.SessionManager.Workspace");
			Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace.KnowledgeObjectContext, "m_MainForm.SessionManager.Workspace.KnowledgeObjectContext");

			m_MainForm.SessionManager.Workspace.KnowledgeObjectContext.Filter = CameraFilterType.EnhancedA;
		}

		public void ToggleGrid()
		{
			Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace, "m_MainForm.SessionManager.Workspace");
			Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace.KnowledgeObjectContext, "m_MainForm.SessionManager.Workspace.KnowledgeObjectContext");

			// Flips the workspace's grid flag. No modified notification or refresh is sent.
			m_MainForm.SessionManager.Workspace.GridVisible = ! m_MainForm.SessionManager.Workspace.GridVisible;
		}

		public void ToggleContextView()
		{
			Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace, "m_MainForm.SessionManager.Workspace");
			Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace.KnowledgeObjectContext, "m_MainForm.SessionManager.Workspace.KnowledgeObjectContext");
			
			m_EventFiringManager.ChangeMouseCursor(Cursors.WaitCursor);

			KnowledgeObjectContext context = m_MainForm.SessionManager.Workspace.KnowledgeObjectContext;
			// State is a flag set. The other bits are kept, and only the Context and Xray bits are
			// changed below.
			KnowledgeObjectContextState state = context.CurrentState;
			bool check = !context.IsInContextView;
			// When context view is on, both the Context and Xray bits are cleared.
			if (!check)
			{
				// clears out the context, xray flag.
				state &= ~(KnowledgeObjectContextState.Xray | KnowledgeObjectContextState.Context);
			}
			else
			{
				// turn off x-ray.
				if (context.IsInXRayView)
				{
					// Turning context view on first removes x-ray, so this method never leaves
					// Context and Xray set together. For example, Xray|Other becomes
					// Other|Context.
					state &= ~KnowledgeObjectContextState.Xray;
				}

				state |= KnowledgeObjectContextState.Context;
			}
			// Nothing takes effect until the new flags are assigned back to the context.
			context.CurrentState = state;

			// The whole view is invalidated because the change affects every visible part.
			m_EventFiringManager.InvalidateRegion(InvalidateRegion.InvalidateAll);
			m_EventFiringManager.ContextModified(m_MainForm.SessionManager.Workspace.KnowledgeObjectContext, true);
			m_EventFiringManager.ChangeMouseCursor(Cursors.Default);

			m_MainForm.RefreshViewButtons();
		}

		public void TogglePreciseCameraRotation()
		{
			Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace, "m_MainForm.SessionManager.Workspace");
			Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace.KnowledgeObjectContext, "m_MainForm.SessionManager.Workspace.KnowledgeObjectContext");

			// The view buttons are refreshed so their checked state matches the new flag.
			m_MainForm.SessionManager.Workspace.CameraRotationControlVisible = !m_MainForm.SessionManager.Workspace.CameraRotationControlVisible;
			m_MainForm.RefreshViewButtons();
		}

		public void TogglePartGizmo()
		{
			Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace, "m_MainForm.SessionManager.Workspace");
			Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace.KnowledgeObjectContext, "m_MainForm.SessionManager.Workspace.KnowledgeObjectContext");

			// Same toggle-then-refresh pattern as the rotation control.
			m_MainForm.SessionManager.Workspace.PartGizmoEnabled = !m_MainForm.SessionManager.Workspace.PartGizmoEnabled;
			m_MainForm.RefreshViewButtons();
		}

		public void CenterSelectedParts()
		{
			Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace, "m_MainForm.SessionManager.Workspace");

			IKnowledgeObjectContext context = m_MainForm.SessionManager.Workspace.KnowledgeObjectContext;
			Invariant.ObjectNotNull(context, "context");

			ICamera camera = context.ActiveViewport.ActiveCamera;
			// The selected part nodes are passed to CenterParts even when the collection is empty.
			IHierarchyNodeCollection nodes =
				context.HierarchyRoot.Collect(NodeCollector.Selector.SelectedNodes & NodeCollector.Selector.PartNodes);

			camera.CenterParts(context, nodes);
		}
		
		public void ActivateAboutScreen()
		{
			// adds the about screen to the window.
			AboutScreen screen = new AboutScreen(m_MainForm, false);
			// ShowDialog does not dispose the form when it closes, so it is disposed explicitly
			// afterwards.
			screen.ShowDialog(m_MainForm);
			screen.Dispose();
		}
		
		public void RequestActivationsManager()
		{
			// The activations manager is requested first, then license verification runs.
			m_EventFiringManager.RequestActivationsManager();
			m_EventFiringManager.PerformLicenseVerification();
		}

		// Move Part Manipulator
		public void EnterMovePartMode()
		{
			Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace, "m_MainForm.SessionManager.Workspace");
			Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace.KnowledgeObjectContext, "m_MainForm.SessionManager.Workspace.KnowledgeObjectContext");

			// When the context is not already in this mode, it is switched and the tool buttons
			// and state cursor are refreshed. When it already is, only the mode's cursor
			// (MoveArrow) is set. The four methods below follow the same pattern.
			if (!m_MainForm.SessionManager.Workspace.KnowledgeObjectContext.IsManipulationMode)
			{
				Precondition.Check(!(m_MainForm.SessionManager.Workspace == null), "No workspace exists.");
				m_MainForm.SessionManager.Workspace.KnowledgeObjectContext.SetManipulationMode();

				// Refreshes Tool Buttons and Cursor if necessary
				m_MainForm.RefreshToolButtons();
				m_MainForm.RefreshStateCursor();
			}
			else if (m_MainForm.SessionManager.Workspace.KnowledgeObjectContext.IsManipulationMode)
			{
				m_EventFiringManager.ChangeMouseCursor(ProducerCursors.MoveArrow);
			}
		}

		// Rotate Part Manipulator
		public void EnterRotatePartMode()
		{
			Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace, "m_MainForm.SessionManager.Workspace");
			Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace.KnowledgeObjectContext, "m_MainForm.SessionManager.Workspace.KnowledgeObjectContext");

			// Rotation mode, with the RotateArrow cursor when the mode is already active.
			if (!m_MainForm.SessionManager.Workspace.KnowledgeObjectContext.IsRotationMode)
			{
				Precondition.Check(!(m_MainForm.SessionManager.Workspace == null), "No workspace exists.");
				m_MainForm.SessionManager.Workspace.KnowledgeObjectContext.SetRotationMode();

				// Refreshes Tool Buttons and Cursor if necessary
				m_MainForm.RefreshToolButtons();
				m_MainForm.RefreshStateCursor();
			}
			else if (m_MainForm.SessionManager.Workspace.KnowledgeObjectContext.IsRotationMode)
			{
				m_EventFiringManager.ChangeMouseCursor(ProducerCursors.RotateArrow);
			}
		}

		// Move all Manipulator
		public void EnterMoveAllMode()
		{
			Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace, "m_MainForm.SessionManager.Workspace");
			Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace.KnowledgeObjectContext, "m_MainForm.SessionManager.Workspace.KnowledgeObjectContext");

			// Camera move mode, with the MoveHand cursor when the mode is already active.
			if (!m_MainForm.SessionManager.Workspace.KnowledgeObjectContext.IsMoveCameraMode)
			{
				Precondition.Check(!(m_MainForm.SessionManager.Workspace == null), "No workspace exists.");
				m_MainForm.SessionManager.Workspace.KnowledgeObjectContext.SetMoveCameraMode();

				// Refreshes Tool Buttons and Cursor if necessary
				m_MainForm.RefreshToolButtons();
				m_MainForm.RefreshStateCursor();
			}
			else if (m_MainForm.SessionManager.Workspace.KnowledgeObjectContext.IsMoveCameraMode)
			{
				m_EventFiringManager.ChangeMouseCursor(ProducerCursors.MoveHand);
			}
		}

		// Rotate all Manipulator
		public void EnterRotateAllMode()
		{
			Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace, "m_MainForm.SessionManager.Workspace");
			Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace.KnowledgeObjectContext, "m_MainForm.SessionManager.Workspace.KnowledgeObjectContext");

			// Camera rotate mode, with the RotateHand cursor when the mode is already active.
			if (!m_MainForm.SessionManager.Workspace.KnowledgeObjectContext.IsRotateCameraMode)
			{
				Precondition.Check(!(m_MainForm.SessionManager.Workspace == null), "No workspace exists.");
				m_MainForm.SessionManager.Workspace.KnowledgeObjectContext.SetRotateCameraMode();

				// Refreshes Tool Buttons and Cursor if necessary
				m_MainForm.RefreshToolButtons();
				m_MainForm.RefreshStateCursor();
			}
			else if (m_MainForm.SessionManager.Workspace.KnowledgeObjectContext.IsRotateCameraMode)
			{
				m_EventFiringManager.ChangeMouseCursor(ProducerCursors.RotateHand);
			}
		}

		// Zoom Maanipulator
		public void EnterZoomRegionMode()
		{
			Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace, "m_MainForm.SessionManager.Workspace");
			Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace.KnowledgeObjectContext, "m_MainForm.SessionManager.Workspace.KnowledgeObjectContext");

			// Scaling mode, with the ZoomArea cursor when the mode is already active.
			if (!m_MainForm.SessionManager.Workspace.KnowledgeObjectContext.IsScalingMode)
			{
				Precondition.Check(!(m_MainForm.SessionManager.Workspace == null), "No workspace exists.");
				m_MainForm.SessionManager.Workspace.KnowledgeObjectContext.SetScalingMode();

				// Refreshes Tool Buttons and Cursor if necessary
				m_MainForm.RefreshToolButtons();
				m_MainForm.RefreshStateCursor();
			}
			else if (m_MainForm.SessionManager.Workspace.KnowledgeObjectContext.IsScalingMode)
			{
				m_EventFiringManager.ChangeMouseCursor(ProducerCursors.ZoomArea);
			}
		}

		#endregion

		#region Public Methods

		public void ChangeMouseCursor(Cursor cursor)
		{
			// Lets code outside this class change the cursor through the same EventFiringManager.
			m_EventFiringManager.ChangeMouseCursor(cursor);
		}
		#endregion
		
		#region Private / Protected Methods

		private void DisplayMessage(string message)
		{
			// Shows an informational box with a single OK button, titled with the application's
			// product name.
			System.Windows.Forms.MessageBox.Show(message, Application.ProductName,
				System.Windows.Forms.MessageBoxButtons.OK,
				System.Windows.Forms.MessageBoxIcon.Asterisk);
		}

		private bool ProcessOpenFile(string filePath)
		{
			// The path must be non-null and non-empty. OpenFile guarantees this only when the
			// dialog supplied the path.
			Precondition.ArgumentNotNull(filePath, "filePath");
			Precondition.ArgumentNotEmpty(filePath, "filePath");

			// changes the mouse cursor to the wait cursor.
			m_EventFiringManager.ChangeMouseCursor(Cursors.WaitCursor);

			bool done = false;
			
			//show the message
			m_EventFiringManager.UpdateStatusBar(ConstantStrings.LoadingStatusBarMessage);
			m_EventFiringManager.ChangeMouseCursor(Cursors.WaitCursor);

			try
			{
				// Any exception caught below leaves done false, so the failure branch further down
				// runs.
				done = m_MainForm.SessionManager.OpenFile(filePath);
			}
			catch (IOException e)
			{
				// An IOException shows its own message. The IOError type gets a fixed
				// corrupt-or-invalid text instead.
				DisplayMessage(e.Message);
			}
			catch (IOError)
			{
				DisplayMessage(JulietApplicationStrings.FileCorruptOrInvalid);
			}
			catch (OutOfMemoryException ofme)
			{
				ErrorManager.HandleError(ErrorMessages.FileOpenOutOfMemory, ofme);
			}
			catch (ArgumentException aex)
			{
				ErrorManager.HandleError(ErrorMessages.FileOpenInvalid, aex);
			}
			catch (Exception generalException)
			{
				if (generalException is StackOverflowException) {
					throw; // Don't try handling this.  It will fail and lose the original exception info.
				}
				ErrorManager.HandleError(ErrorMessages.FileOpenCannotBeRead, generalException);
			}
			finally
			{
				m_EventFiringManager.ChangeMouseCursor(Cursors.Default);
				// Forces a collection after every load attempt, whether it succeeded or failed.
				GC.Collect();
			}

			if (done)
			{
				// On success, the form and state cursor are refreshed, the loaded path is shown in
				// the status bar, and focus goes to the new workspace.
				m_MainForm.RefreshAll();
				m_MainForm.RefreshStateCursor();
				m_EventFiringManager.UpdateStatusBar(filePath + ConstantStrings.LoadedStatusBarMessageAppendix);
                m_MainForm.SessionManager.Workspace.Focus();
			}
			else
			{
				if (m_MainForm.SessionManager.Workspace != null)
				{
					// On failure, any workspace left after the attempt is closed and the ready
					// message is shown.
					m_MainForm.SessionManager.Workspace.Close();
				}
				m_EventFiringManager.UpdateStatusBar(ConstantStrings.ReadyStatusBarMessage);
				m_EventFiringManager.ChangeMouseCursor(Cursors.Default);
			}

			return done;
		}
		
		#endregion

		#region Constants

		/// <summary>
		/// Zoom-in multiplies by this factor and zoom-out by its reciprocal, about 0.893.
		/// </summary>
		private const double ZoomRatio = 1.12;

		#endregion

		#region Member Variables

		/// <summary>
		/// Created in the constructor and shared by every command. It carries the cursor,
		/// status-bar, undo and modified notifications.
		/// </summary>
		private readonly EventFiringManager m_EventFiringManager;
		/// <summary>
		/// Source of the session manager, preferences, dialogs and refresh calls that every command
		/// goes through.
		/// </summary>
		private readonly MainFormBase m_MainForm;

		#endregion

	}
}
