/*
 * Connects the host's WinForms controls (toolbar, side panel explorers, animation slider, parts
 * bin, progress bar, task bottom bar and context menu) to the active knowledge object context. The
 * internal constructor receives the controls. LoadViewerSettings stores the configuration
 * properties and an optional template. SetConfiguration then binds the context, applies either
 * that template or a generated default to panel visibility, toolbar buttons, render quality and
 * zoom, and fills the parts tree. SetupUIAfterLoad finishes the setup once loading is done.
 * Listeners registered on the event hub keep the render lock count, toolbar check marks and
 * attach/center buttons in step with the context, and ContextClosed unbinds it.
 */
using System;
using System.Collections;
using System.IO;
using System.Resources;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using RallaLia.Extensibility;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.N3DServices;

using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.HierarchyTaskLinking.PartsBin;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.DataTransport;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.ObjectManagement.ScreenTipManagement;
using RallaLia.PKM.Framework.UserInterface;
using RallaLia.PKM.Mobilizer.Resources;
using RallaLia.PKM.Mobilizer.UserInterface;
using RallaLia.PKM.Mobilizer.UserInterface.Explorers;
using RallaLia.PKM.Mobilizer.UserInterface.FileLoading;
using RallaLia.PKM.Mobilizer.UserInterface.Tasks;
using RallaLia.PKM.Mobilizer.UserInterface.Toolbar;
using RallaLia.PKM.MobilizerTemplate;
using static RallaLia.PKM.MobilizerTemplate.VisualEffect;
using RallaLia.PKM.N3DServices.Utilities;
using RallaLia.PKM.UserInterface.Controls;

using HierarchyMNodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;
using MainMMenuItemList = System.Collections.Hashtable;
using MainMToolItemList = System.Collections.Hashtable;
using MToolTask = RallaLia.PKM.Mobilizer.API.Tasks.TaskController;
using MToolTaskState = RallaLia.PKM.Mobilizer.API.Tasks.TaskControllerState;
using BasicTools = RallaLia.PKM.Mobilizer.Resources.Strings.BasicTools;
using MovementTools = RallaLia.PKM.Mobilizer.Resources.Strings.MovementTools;
using HelpTools = RallaLia.PKM.Mobilizer.Resources.Strings.HelpTools;

namespace RallaLia.PKM.Mobilizer.API.UserInterface
{
	/// <summary>
	/// The fixed GUID gives the COM-visible class a stable CLSID, so changing it breaks COM
	/// registrations made with the old value.
	/// </summary>
	[Guid("AF1E0A71-8D72-4da1-A2B7-8069B53E91A0")]
	[ClassInterface(ClassInterfaceType.None)] //Do not automatically generate COM-visible interface
	public class UserInterfaceController : IUserInterfaceController, IDisposable
	{

	#region Private constants
		/// <summary>
		/// Compared with ConfigurationProperties.Version.Major in SetDefaultInteractionMode. A
		/// major version below 2 starts in MoveParts; 2 or above starts in RotateWorld.
		/// </summary>
		private const int Mobilizer3_1_MajorVersion = 2;
		private static readonly System.Version VersionToStartUsingExtensiveSelection = new System.Version("4.0");
		/// <summary>
		/// Toolbar keys that stay enabled while SetupToolbarFromUserSettings runs with loading
		/// true. Every other template button is shown but disabled until OnConfigurationLoaded
		/// repeats the setup with loading false.
		/// </summary>
		private static readonly string[] LoadingSafeButtons = 
			new string[] 
			{
				MovementTools.RotateWorld, 
				MovementTools.MoveWorld, 
				HelpTools.AboutButton,
				HelpTools.HelpButton
			};

	#endregion


	#region Private member variables

		/// <summary>
		/// Raised by OnLockDisplay and lowered by OnUnlockDisplay, never below zero.
		/// RenderSuspended reports true while it is above zero, so two lock events need two unlock
		/// events before rendering counts as resumed.
		/// </summary>
		private int m_RenderLockCount  = 0;

		//Preferences
		private bool m_UserInterfaceVisible = true;

		/// <summary>
		/// Copied from the template's AutoScale setting in ApplyUITemplate and forced to false by
		/// ApplyDefaultTemplate.
		/// </summary>
		private bool m_AutoScaleEnabled = false;

		/// <summary>
		/// Movement tool recorded by the CurrentTool setter, which unchecks the previous tool's
		/// button before checking the new one.
		/// </summary>
		private Tool m_CurrentTool;

		/// <summary>
		/// Has no initializer. It is filled from the template's Effect section or set to Medium by
		/// the default template.
		/// </summary>
		private VisualQuality m_InteractiveRenderingQuality;
		private VisualQuality m_NoninteractiveRenderingQuality = VisualQuality.High;
		/// <summary>
		/// Starts at HighQualityRenderDelay (500). It is only stored and returned through
		/// NoninteractiveRenderDelay.
		/// </summary>
		private int m_NoninteractiveRenderDelay = HighQualityRenderDelay;

		/// <summary>
		/// Result of ToolbarHasVisibleTools from the last toolbar setup. Setting ToolbarVisible to
		/// true restores this value instead of forcing the toolbar on.
		/// </summary>
		private bool m_InitialToolbarHasVisibleButton = false;

		/// <summary>
		/// Null until SetConfiguration and again after ContextClosed. Most members test it and do
		/// nothing when it is null.
		/// </summary>
		private IKnowledgeObjectContext m_KnowledgeObjectContext = null;
		/// <summary>
		/// Null when LoadViewerSettings got no stream. ApplyDefaultTemplate then replaces it with a
		/// generated default, so it is non-null after SetConfiguration.
		/// </summary>
		private Template m_UserTemplate = null;

		//Child Windows
		private MobilizerPartsBin m_PartsBin = null;
		/// <summary>
		/// The bin and its splitter may stay null until SetPartsBin supplies them. m_PartsBinShown
		/// keeps the requested visibility so it can be applied at that time.
		/// </summary>
		private VisibleSplitter m_PartsBinSplitter = null;
		private bool m_PartsBinShown = false;

		private ConfigurationProperties m_ConfigurationProperties = null;

		private bool m_ShowProgressBar = true; //Display the progress bar during loading
		private bool m_ShowLoadCancel = true; //Display the cancel button during loading
		/// <summary>
		/// Written through ProgressiveLoadingUpdateInterval, which ignores zero and negative
		/// values.
		/// </summary>
		private int m_LoadingUpdateInterval = DefaultLoadingUpdateInterval; //Refresh the UI every X polygons

		//Panel Names
		private static readonly string PartsExplorerPanelName = "Parts Explorer";
		/// <summary>
		/// Panel names are matched exactly against the template's panel names in
		/// ShowPanelUserSetting. A panel that the template does not list counts as hidden.
		/// </summary>
		private static readonly string PropertiesExplorerPanelName = "Properties";
		private static readonly string AnimationPlayerPanelName = "Animation Player";
		private static readonly string TaskExplorerPanelName = "Tasks Explorer";
		private static readonly string TaskBottomPanelName = "Tasks Bottom Bar";
		/// <summary>
		/// These are toolbar tool keys passed to EnableToolbarButton. Each must be present in the
		/// toolbar's Tools map, or the precondition fails.
		/// </summary>
		private static readonly string PlayButtonName = "Play";
		private static readonly string PauseButtonName = "Pause";
		private static readonly string StopButtonName = "Stop";
		private static readonly string AnimationSliderPanelName = "Animation Slider";

		// Timings for switching medium/high quality
		private static readonly int HighQualityRenderDelay = 500;

		/// <summary>
		/// Initial value of m_LoadingUpdateInterval.
		/// </summary>
		private static readonly int DefaultLoadingUpdateInterval = 1000;

		//Controls
		private readonly MobilizerToolbar m_ToolbarsManager;
		/// <summary>
		/// The constructor sets all readonly controls once. The parts bin and its splitter are the
		/// only control fields that can be replaced later.
		/// </summary>
		private readonly ScreenTipsManager m_ScreenTipsManager;
		private readonly MobilizerSidePanel m_SidePanel;
		private readonly SplitContainer m_AnimationSliderContainer;
		private readonly CameraRotationControl m_CameraRotationControl;
		private readonly CrossSectionControl m_CrossSectionPalette;
		private readonly ProgressIndicator m_ProgressBar;
		private readonly NodeContextMenu m_ContextMenu;
		private readonly TaskBottomBar m_TaskBottomBar;
		private readonly VisibleSplitter m_TaskBottomBarSplitter;
		private readonly MToolTask m_TaskController;

	#endregion


	#region Events

		/// <summary>
		/// Re-raised with this controller as sender and empty arguments each time the hub reports
		/// DisplayUpdated.
		/// </summary>
		public event EventHandler DisplayUpdated;

		/// <summary>
		/// Raised when the parts bin is needed but still null. A handler is expected to supply the
		/// bin through SetPartsBin; otherwise the invariant checks that follow the raise fail.
		/// </summary>
		public event EventHandler BeforeFirstPartBinAccess;

	#endregion


	#region Properties

		/// <summary>
		/// The getter reads only the context menu. The setter drives both the toolbar attach tools
		/// and the menu item, so they stay in step only when changed through here.
		/// </summary>
		public bool AttachToolsVisibility
		{
			get
			{
				return m_ContextMenu.AttachItemVisibility;
			}
			set
			{
				m_ToolbarsManager.AttachToolsVisibile = value;
				m_ContextMenu.AttachItemVisibility = value;
			}
		}

		public VisualQuality InteractiveRenderingQuality
		{
			get
			{
				return m_InteractiveRenderingQuality;
			}
			set
			{
				m_InteractiveRenderingQuality = value;
			}
		}

		public VisualQuality NoninteractiveRenderingQuality
		{
			get
			{
				return m_NoninteractiveRenderingQuality;
			}
			set
			{
				m_NoninteractiveRenderingQuality = value;
			}
		}

		public int NoninteractiveRenderDelay
		{
			get
			{
				return m_NoninteractiveRenderDelay;
			}
			set
			{
				m_NoninteractiveRenderDelay = value;
			}
		}

		/// <summary>
		/// Without a context, the getter returns false and the setter does nothing. With a context,
		/// the getter asserts that the parts explorer and the primary canvas agree. The setter
		/// updates both of them and enables or disables SelectAll, InvertSelection and AttachAll to
		/// match.
		/// </summary>
		public bool AllowMultiplePartSelection
		{
			get
			{
				Precondition.ObjectNotNull(m_SidePanel.PartsExplorer, "m_PartsExplorer");

				if(m_KnowledgeObjectContext != null)
				{
					Invariant.Check(m_SidePanel.PartsExplorer.AllowMultipleSelection == m_KnowledgeObjectContext.PrimaryCanvas.AllowMultiplePartSelection, 
						"The RenderCanvas AllowMultiplePartSelection setting does not match the PartsExplorer setting.");
					return m_SidePanel.PartsExplorer.AllowMultipleSelection;
				}

				return false;
			}
			set
			{
				Precondition.ObjectNotNull(m_SidePanel.PartsExplorer, "m_PartsExplorer");

				if(m_KnowledgeObjectContext != null)
				{
					m_SidePanel.PartsExplorer.AllowMultipleSelection = value;
					m_KnowledgeObjectContext.PrimaryCanvas.AllowMultiplePartSelection = value;

					EnableToolbarButton(BasicTools.SelectAll, value);
					EnableToolbarButton(BasicTools.InvertSelection, value);
					EnableToolbarButton(BasicTools.AttachAll, value);
				}
			}
		}

		/// <summary>
		/// Each panel is shown only when value is true and the template marks it visible. The parts
		/// bin is shown only while a started task uses it. Example: value true with a template that
		/// hides Properties leaves the properties explorer hidden. Setting false hides every panel
		/// whatever the template says.
		/// </summary>
		public bool Visible
		{
			get
			{
				return m_UserInterfaceVisible;
			}
			set
			{
				m_UserInterfaceVisible = value;

				m_SidePanel.Visible = value;
				AnimationSliderVisible = value && ShowPanelUserSetting(AnimationSliderPanelName);
				ToolbarVisible = value;
				PartsExplorerVisible = value && ShowPanelUserSetting(PartsExplorerPanelName);
				AnimationPlayerVisible = value && ShowPanelUserSetting(AnimationPlayerPanelName);
				TaskExplorerVisible = value && ShowPanelUserSetting(TaskExplorerPanelName);
				PropertiesExplorerVisible = value && ShowPanelUserSetting(PropertiesExplorerPanelName);
				PartBinVisible = value && m_TaskController.State == MToolTaskState.Started && 
					m_TaskController.CurrentTask.UsesPartsBin;
				TaskBottomBarVisible = value && ShowPanelUserSetting(TaskBottomPanelName);
			}
		}

		/// <summary>
		/// Passing true restores m_InitialToolbarHasVisibleButton. A template with no visible tool
		/// therefore keeps the toolbar hidden.
		/// </summary>
		public bool ToolbarVisible
		{
			get
			{
				return m_ToolbarsManager.Visible;
			}
			set
			{
				if(value)
				{
					m_ToolbarsManager.Visible = m_InitialToolbarHasVisibleButton;
				}
				else
				{
					m_ToolbarsManager.Visible = false;
				}
			}
		}

		/// <summary>
		/// The flag is recorded even while the bin or its splitter is null. SetPartsBin applies it
		/// once both exist.
		/// </summary>
		public bool PartBinVisible
		{
			get
			{
				return m_PartsBinShown;
			}
			set
			{
				m_PartsBinShown = value;

				if(m_PartsBin != null && m_PartsBinSplitter != null)
				{
					m_PartsBin.Visible = value;
					m_PartsBinSplitter.Visible = value;
				}
			}
		}

		public bool PartsExplorerVisible
		{
			get
			{
				Invariant.ObjectNotNull(m_SidePanel.PartsExplorer, "m_SidePanel.PartsExplorer");
				return m_SidePanel.PartsExplorer.Visible;
			}
			set
			{
				Invariant.ObjectNotNull(m_SidePanel.PartsExplorer, "m_SidePanel.PartsExplorer");
				m_SidePanel.SetExplorerVisibility(m_SidePanel.PartsExplorer, value);
			}
		}

		public bool PropertiesExplorerVisible
		{
			get
			{
				return m_SidePanel.PropertiesExplorer.Visible;
			}
			set
			{
				m_SidePanel.SetExplorerVisibility(m_SidePanel.PropertiesExplorer, value);
			}
		}

		/// <summary>
		/// Passing true yields enabled only when the context, active configuration, animation
		/// manager and key frame dictionaries are all non-null and the count is above zero.
		/// Example: zero dictionaries leave Panel2 disabled even though true was passed.
		/// </summary>
		internal bool AnimationSliderEnabled
		{
			get
			{
				Invariant.ObjectNotNull(m_AnimationSliderContainer, "m_AnimationSliderContainer");
				return m_AnimationSliderContainer.Panel2.Enabled;
			}
			set
			{
				Invariant.ObjectNotNull(m_AnimationSliderContainer, "m_AnimationSliderContainer");

				//Only enable when there are animations to play
				bool enabled = value && 
					m_KnowledgeObjectContext != null && 
					m_KnowledgeObjectContext.ActiveConfiguration != null && 
					m_KnowledgeObjectContext.ActiveConfiguration.AnimationManager != null && 
					m_KnowledgeObjectContext.ActiveConfiguration.AnimationManager.KeyFrameDictionaries != null && 
					m_KnowledgeObjectContext.ActiveConfiguration.AnimationManager.KeyFrameDictionaries.Count > 0;

				m_AnimationSliderContainer.Panel2.Enabled = enabled;
			}
		}

		/// <summary>
		/// Visibility is the inverse of the split container's Panel2Collapsed flag.
		/// </summary>
		public bool AnimationSliderVisible
		{
			get
			{
				Precondition.ArgumentNotNull(m_AnimationSliderContainer, "m_AnimationSliderContainer");
				return !m_AnimationSliderContainer.Panel2Collapsed;
			}
			set
			{
				Invariant.ObjectNotNull(m_AnimationSliderContainer, "m_AnimationSliderContainer");
				m_AnimationSliderContainer.Panel2Collapsed = !value;
			}
		}

		/// <summary>
		/// The z-order changes before the visibility, so a shown control sits in front of its
		/// siblings and a hidden one goes behind them.
		/// </summary>
		public bool CameraRotationToolVisible
		{
			get
			{
				Precondition.ObjectNotNull(m_CameraRotationControl, "m_CameraRotationControl");
				return m_CameraRotationControl.Visible;
			}
			set
			{
				Precondition.ObjectNotNull(m_CameraRotationControl, "m_CameraRotationControl");

				if(value)
				{
					m_CameraRotationControl.BringToFront();
				}
				else
				{
					m_CameraRotationControl.SendToBack();
				}

				m_CameraRotationControl.Visible = value;
			}
		}

		/// <summary>
		/// The z-order is handled as for the camera rotation control, before the visibility flag is
		/// set.
		/// </summary>
		public bool CrossSectionPaletteVisible
		{
			get
			{
				Precondition.ObjectNotNull(m_CrossSectionPalette, "m_CrossSectionPalette");
				return m_CrossSectionPalette.Visible;
			}
			set
			{
				Precondition.ObjectNotNull(m_CrossSectionPalette, "m_CrossSectionPalette");

				if(value)
				{
					m_CrossSectionPalette.BringToFront();
				}
				else
				{
					m_CrossSectionPalette.SendToBack();
				}

				m_CrossSectionPalette.Visible = value;
				ApplicationHack.DoEvents();
			}
		}

		public bool AnimationPlayerVisible
		{
			get
			{
				Invariant.ObjectNotNull(m_SidePanel.AnimationPlayer, "m_SidePanel.AnimationPlayer");
				return m_SidePanel.AnimationPlayer.Visible;
			}
			set
			{
				Invariant.ObjectNotNull(m_SidePanel.AnimationPlayer, "m_SidePanel.AnimationPlayer");
				m_SidePanel.SetExplorerVisibility(m_SidePanel.AnimationPlayer, value);
			}
		}

		public bool TaskExplorerVisible
		{
			get
			{
				Invariant.ObjectNotNull(m_SidePanel.TaskExplorer, "m_SidePanel.TaskExplorer");
				return m_SidePanel.TaskExplorer.Visible;
			}
			set
			{
				Invariant.ObjectNotNull(m_SidePanel.TaskExplorer, "m_SidePanel.TaskExplorer");
				m_SidePanel.SetExplorerVisibility(m_SidePanel.TaskExplorer, value);
			}
		}

		/// <summary>
		/// The bar and its splitter always share one visibility value.
		/// </summary>
		public bool TaskBottomBarVisible
		{
			get
			{
				return m_TaskBottomBar.Visible;
			}
			set
			{
				m_TaskBottomBar.Visible = m_TaskBottomBarSplitter.Visible = value;
			}
		}

		/// <summary>
		/// Always reports Explore, and the setter ignores its value.
		/// </summary>
		public Mode CurrentUserMode
		{
			get
			{
				return Mode.Explore;
			}
			set
			{
			}
		}

		public bool RenderSuspended
		{
			get
			{
				return m_RenderLockCount > 0;
			}
		}

		/// <summary>
		/// Always reports true, and the setter ignores its value.
		/// </summary>
		public bool BalloonTipsVisible
		{
			get
			{
				return true;
			}
			set
			{
			}
		}

		/// <summary>
		/// The getter returns Normal when there is no context. Otherwise it tests the flags in
		/// order: normal, line drawing with context, context alone, line drawing alone, X-ray. If
		/// no flag is set, the invariant fails. In the setter, ContextLineDrawing applies line
		/// drawing mode and then context mode; there is no change without a context.
		/// </summary>
		public View CurrentViewMode
		{
			get
			{
				View view = View.Normal;

				if(m_KnowledgeObjectContext != null)
				{
					if(m_KnowledgeObjectContext.IsInNormalView)
					{
						view = View.Normal;
					}
					else if(m_KnowledgeObjectContext.IsInLineDrawingView && m_KnowledgeObjectContext.IsInContextView)
					{
						view = View.ContextLineDrawing;
					}
					else if(m_KnowledgeObjectContext.IsInContextView)
					{
						view = View.Context;
					}
					else if(m_KnowledgeObjectContext.IsInLineDrawingView)
					{
						view = View.LineDrawing;
					}
					else if(m_KnowledgeObjectContext.IsInXRayView)
					{
						view = View.Xray;
					}
					else
					{
						Invariant.Check(false, "Knowledge Object in invalid state.");
					}
				}

				return view;
			}
			set
			{
				if(m_KnowledgeObjectContext == null)
				{
					return;
				}

				switch(value)
				{
					case View.Normal:
						m_KnowledgeObjectContext.SetNormalViewMode();
						break;
					case View.LineDrawing:
						m_KnowledgeObjectContext.SetLineDrawingMode();
						break;
					case View.Context:
						m_KnowledgeObjectContext.SetContextViewMode();
						break;
					case View.ContextLineDrawing:
						m_KnowledgeObjectContext.SetLineDrawingMode();
						m_KnowledgeObjectContext.SetContextViewMode();
						break;
					case View.Xray:
						m_KnowledgeObjectContext.SetXRayViewMode();
						break;
				}
			}
		}

		/// <summary>
		/// Enabling the screen tips box and checking the ScreenTips toolbar button happen together,
		/// so the button mirrors the state.
		/// </summary>
		public bool ScreenTipsVisible
		{
			get
			{
				Precondition.ObjectNotNull(m_ScreenTipsManager.ScreenTipsBox, "m_ScreenTipsManager.ScreenTipsBox");
				return m_ScreenTipsManager.ScreenTipsBox.Enabled;
			}
			set
			{
				Precondition.ObjectNotNull(m_ScreenTipsManager.ScreenTipsBox, "m_ScreenTipsManager.ScreenTipsBox");
				m_ScreenTipsManager.ScreenTipsBox.Enabled = value;
				SetToolChecked(BasicTools.ScreenTips, value);
			}
		}

		public bool PartsBinScreenTipsVisible
		{
			get
			{
				return m_PartsBin.ScreenTipsVisible;
			}
			set
			{
				m_PartsBin.ScreenTipsVisible = value;
			}
		}

		/// <summary>
		/// Only the four movement tools are accepted; any other value returns before m_CurrentTool
		/// or the check marks change. The context mode is switched only when it is not already
		/// active. Without a context nothing changes, including m_CurrentTool.
		/// </summary>
		public Tool CurrentTool
		{
			get
			{
				return m_CurrentTool;
			}
			set
			{
				if(m_KnowledgeObjectContext != null)
				{
					switch(value)
					{
						case Tool.MoveParts:
							if(!m_KnowledgeObjectContext.IsManipulationMode)
							{
								m_KnowledgeObjectContext.SetManipulationMode();
							}
							break;
						case Tool.RotateParts:
							if(!m_KnowledgeObjectContext.IsRotationMode)
							{
								m_KnowledgeObjectContext.SetRotationMode();
							}
							break;
						case Tool.WorldMove:
							if(!m_KnowledgeObjectContext.IsMoveCameraMode)
							{
								m_KnowledgeObjectContext.SetMoveCameraMode();
							}
							break;
						case Tool.WorldRotate:
							if(!m_KnowledgeObjectContext.IsRotateCameraMode)
							{
								m_KnowledgeObjectContext.SetRotateCameraMode();
							}
							break;
						default:
							return;
					}

					// The old tool is unchecked before the new one is checked. If value equals the
					// current tool, its button still ends up checked.
					SetToolChecked(m_CurrentTool, false);
					m_CurrentTool = value;
					SetToolChecked(m_CurrentTool, true);
				}
			}
		}

		public bool ShowProgressBar
		{
			get
			{
				return m_ShowProgressBar;
			}
			set
			{
				m_ShowProgressBar = value;
			}
		}

		public bool ShowFileLoadCancelButton
		{
			get
			{
				return m_ShowLoadCancel;
			}
			set
			{
				m_ShowLoadCancel = value;
			}
		}

		/// <summary>
		/// Non-positive values are ignored and the previous interval is kept (1000 at first).
		/// </summary>
		public int ProgressiveLoadingUpdateInterval
		{
			get
			{
				return m_LoadingUpdateInterval;
			}
			set
			{
				if(value > 0)
				{
					m_LoadingUpdateInterval = value;
				}
			}
		}

		public bool ShowTaskBottomBarTaskList
		{
			get
			{
				return m_TaskBottomBar.ShowTaskList;
			}
			set
			{
				m_TaskBottomBar.ShowTaskList = value;
			}
		}

		public bool ShowTaskBottomBarPlaybackControl
		{
			get
			{
				return m_TaskBottomBar.ShowTaskPlaybackControl;
			}
			set
			{
				m_TaskBottomBar.ShowTaskPlaybackControl = value;
			}
		}

		public bool ShowTaskBottomBarStepsProgress
		{
			get
			{
				return m_TaskBottomBar.ShowStepsProgress;
			}
			set
			{
				m_TaskBottomBar.ShowStepsProgress = value;
			}
		}

		public bool ShowTaskBottomBarStepsList
		{
			get
			{
				return m_TaskBottomBar.ShowStepsList;
			}
			set
			{
				m_TaskBottomBar.ShowStepsList = value;
			}
		}

		public int RightColumnWidth
		{
			get
			{
				return m_SidePanel.Width;
			}
			set
			{
				m_SidePanel.Width = value;
			}
		}

		public int PartsBinWidth
		{
			get
			{
				Invariant.ObjectNotNull(m_PartsBin, "m_PartsBin");
				return m_PartsBin.Width;
			}
			set
			{
				Invariant.ObjectNotNull(m_PartsBin, "m_PartsBin");
				m_PartsBin.Width = value;
			}
		}

		internal PartsExplorer PartsExplorer
		{
			get
			{
				return m_SidePanel.PartsExplorer;
			}
		}

		internal TaskExplorer TaskExplorer
		{
			get
			{
				return m_SidePanel.TaskExplorer;
			}
		}

		/// <summary>
		/// Setter only. When no bin exists yet, it raises BeforeFirstPartBinAccess so a handler can
		/// create one through SetPartsBin before the bin is enabled.
		/// </summary>
		internal bool PartBinEnabled
		{
			set
			{
				if(m_PartsBin == null)
				{
					FireBeforeFirstPartBinAccess();
				}

				Invariant.ObjectNotNull(m_PartsBin, "m_PartsBin");
				m_PartsBin.Enabled = value;
			}
		}

		/// <summary>
		/// Uses the same key frame test as AnimationSliderEnabled and also needs no started task.
		/// Example: three dictionaries but a started task leave the player disabled.
		/// </summary>
		internal bool AnimationPlayerEnabled
		{
			get
			{
				Invariant.ObjectNotNull(m_SidePanel.AnimationPlayer, "m_SidePanel.AnimationPlayer");
				return m_SidePanel.AnimationPlayer.Enabled;
			}
			set
			{
				Invariant.ObjectNotNull(m_SidePanel.AnimationPlayer, "m_SidePanel.AnimationPlayer");

				//Only enable when there are animations to play and no task is running
				bool enabled = value && 
					m_KnowledgeObjectContext != null && 
					m_KnowledgeObjectContext.ActiveConfiguration != null && 
					m_KnowledgeObjectContext.ActiveConfiguration.AnimationManager != null && 
					m_KnowledgeObjectContext.ActiveConfiguration.AnimationManager.KeyFrameDictionaries != null && 
					m_KnowledgeObjectContext.ActiveConfiguration.AnimationManager.KeyFrameDictionaries.Count > 0;
				enabled = enabled && !IsTaskStarted();

				m_SidePanel.AnimationPlayer.Enabled = enabled;
			}
		}

		internal bool AutoScaleEnabled
		{
			get
			{
				return m_AutoScaleEnabled;
			}
		}

		internal bool ExcludedPartsEnabled
		{
			get
			{
				// False whenever no template has been set.
				return m_UserTemplate != null && m_UserTemplate.ExcludedNodes.Enabled;
			}
		}

	#endregion
		
		
	#region Constructors

		/// <summary>
		/// Reachable only through the this() chain of the internal constructor.
		/// </summary>
		private UserInterfaceController() { }

		/// <summary>
		/// taskPartsBin and taskPartsBinSplitter are not null-checked, so the parts bin can arrive
		/// later through SetPartsBin. Every other control argument is required.
		/// </summary>
		internal UserInterfaceController(MobilizerToolbar toolbarsManager,
										 MobilizerSidePanel sidePanel,
										 SplitContainer animationSliderContainer, 
										 MobilizerPartsBin taskPartsBin,
										 VisibleSplitter taskPartsBinSplitter,
										 CameraRotationControl rotationTool,
										 CrossSectionControl crossSectionPalette,
										 ScreenTipsManager screenTipsManager,
										 ProgressIndicator progressBar,
										 MToolTask taskController,
										 NodeContextMenu contextMenu,
										 TaskBottomBar taskBottomBar,
										 VisibleSplitter taskBottomBarSplitter)
			: this()
		{
#region Preconditions
			Precondition.ArgumentNotNull(toolbarsManager, "toolbarsManager");
			Precondition.ArgumentNotNull(sidePanel, "sidePanel");
			Precondition.ArgumentNotNull(animationSliderContainer, "animationSliderContainer");
			Precondition.ArgumentNotNull(rotationTool, "rotationTool");
			Precondition.ArgumentNotNull(crossSectionPalette, "crossSectionPalette");
			Precondition.ArgumentNotNull(screenTipsManager, "screenTipsManager");
			Precondition.ArgumentNotNull(progressBar, "progressBar");
			Precondition.ArgumentNotNull(taskController, "taskController");
			Precondition.ArgumentNotNull(contextMenu, "contextMenu");
			Precondition.ArgumentNotNull(taskBottomBar, "taskBottomBar");
			Precondition.ArgumentNotNull(taskBottomBarSplitter, "taskBottomBarSplitter");
#endregion

			//Set controls
			m_ToolbarsManager = toolbarsManager;
			m_SidePanel = sidePanel;
			m_AnimationSliderContainer = animationSliderContainer;
			m_PartsBin = taskPartsBin;
			m_PartsBinSplitter = taskPartsBinSplitter;

			m_CameraRotationControl = rotationTool;
			m_CrossSectionPalette = crossSectionPalette;
			m_ScreenTipsManager = screenTipsManager;
			m_ProgressBar = progressBar;

			m_TaskController = taskController;
			m_ContextMenu = contextMenu;

			m_TaskBottomBar = taskBottomBar;
			m_TaskBottomBarSplitter = taskBottomBarSplitter;
		}

	#endregion

						
	#region Methods

		/// <summary>
		/// Releases nothing. Hub listeners are removed only through UnRegisterForEventNotification.
		/// </summary>
		public void Dispose()
		{
			
		}

		#region Render Locking

		/// <summary>
		/// Does not change m_RenderLockCount itself. It publishes LockDisplay on the context's hub,
		/// so the count rises only if this controller registered on that hub. Nothing happens
		/// without a context or a hub.
		/// </summary>
		public void SuspendRender()
		{
			if(m_KnowledgeObjectContext != null)
			{
				Invariant.Check(m_KnowledgeObjectContext is IEventAware, "Unsupported type");

				// The invariant requires the context to implement IEventAware before the cast
				// reads its hub key.
				EventHub hub = EventHubController.Instance[((IEventAware)m_KnowledgeObjectContext).EventHubKey];
				if(hub != null)
				{
					hub.Events[typeof(LockDisplay)].Invoke(this, null);
				}
			}
		}

		/// <summary>
		/// Counterpart of SuspendRender, publishing UnlockDisplay. Extra resumes do no harm because
		/// OnUnlockDisplay never lowers the count below zero.
		/// </summary>
		public void ResumeRender()
		{
			if(m_KnowledgeObjectContext != null)
			{
				Invariant.Check(m_KnowledgeObjectContext is IEventAware, "Unsupported type");

				EventHub hub = EventHubController.Instance[((IEventAware)m_KnowledgeObjectContext).EventHubKey];
				if(hub != null)
				{
					hub.Events[typeof(UnlockDisplay)].Invoke(this, null);
				}
			}
		}

		#endregion

		#region Enable/Disable Control UI

		/// <summary>
		/// The parts bin is obtained first, raising BeforeFirstPartBinAccess if needed, and then
		/// every control gets the blanket state. The animation slider and player still stay off
		/// when there are no animations or a task is running.
		/// </summary>
		public void EnableAllControls(bool enable)
		{
			if(m_PartsBin == null)
			{
				FireBeforeFirstPartBinAccess();
			}

			Invariant.ObjectNotNull(m_PartsBin, "m_PartsBin");
			m_PartsBin.Enabled = enable;
			
			// In this chained assignment the AnimationPlayerEnabled setter runs first.
			// AnimationSliderEnabled then receives enable itself, not the player's resulting
			// state.
			AnimationSliderEnabled = AnimationPlayerEnabled = enable;

			Invariant.ObjectNotNull(m_CameraRotationControl, "m_CameraRotationControl");
			m_CameraRotationControl.Enabled = enable;

			Invariant.ObjectNotNull(m_CrossSectionPalette, "m_CrossSectionPalette");
			m_CrossSectionPalette.Enabled = enable;

			//Set explorer state
			m_SidePanel.TaskExplorer.Enabled = 
			m_SidePanel.PropertiesExplorer.Enabled =
			m_SidePanel.PartsExplorer.Enabled = enable;			

			//Set toolbar state
			m_ToolbarsManager.SetToolButtonsEnabled(enable);

			//Set other button state
			UpdateAttachButtons(true);
			// These calls run after SetToolButtonsEnabled, so their narrower rules override the
			// blanket toolbar state. Each returns early without a context.
			UpdatePartsExplosionButton(enable);
			UpdateAnimationSelector(enable);
			UpdatePlayPauseStopButtons(enable);

			//Set context menu state
			m_ContextMenu.EnableUnsafeItems = enable;

			//Set Bottom Bar state
			m_TaskBottomBar.Enabled = m_TaskBottomBarSplitter.Enabled = enable;
		}

		/// <summary>
		/// Hides the panels and toolbar and uninitializes the bottom bar. It then removes the
		/// RenderCanvasChanged handler added in OnConfigurationLoaded, which has to happen before
		/// the context reference is dropped. After that, most context-dependent calls do nothing.
		/// </summary>
		private void OnContextClosed(object sender, ContextClosed.Arguments arguments)
		{
			//Clear UI
			PartsExplorerVisible = false;
			PropertiesExplorerVisible = false;
			AnimationPlayerVisible = false;
			TaskExplorerVisible = false;
			TaskBottomBarVisible = false;
			ToolbarVisible = false;

			if(m_TaskBottomBar != null)
			{
				m_TaskBottomBar.Uninitialize();
			}

			if(m_KnowledgeObjectContext != null)
			{
				m_KnowledgeObjectContext.RenderCanvasChanged -= new EventHandler(OnRenderCanvasChanged);
			}

			//Unset context
			m_KnowledgeObjectContext = null;
		}

		/// <summary>
		/// Asserts that the event refers to the bound context and its current state, then refreshes
		/// the toolbar check marks.
		/// </summary>
		private void OnContextStateChanged(object sender, ContextStateChanged.Arguments arguments)
		{
			if(m_KnowledgeObjectContext != null)
			{
				Precondition.ArgumentNotNull(arguments, "arguments");
				Precondition.Check(arguments.ValueObject.Context == m_KnowledgeObjectContext, "Context out of date");
				Precondition.Check(arguments.ValueObject.NewState == m_KnowledgeObjectContext.CurrentState, "Context not updated with appropriate state.");

				UpdateToolbarFromContextState();
			}
		}

		#endregion

		#region Tree Methods

		internal void UpdatePartsTreeNode(IHierarchyNode node)
		{
			m_SidePanel.PartsExplorer.UpdateTreeNode(node);
		}

		#endregion

		#region LoadViewerSettings
		/// <summary>
		/// Must follow LoadViewerSettings: SetDefaultInteractionMode needs
		/// m_ConfigurationProperties, and m_UserTemplate decides between the template and the
		/// default. The context is assigned before the template is applied because zoom setup reads
		/// it. Workspace selection stays off until SetupUIAfterLoad turns it back on.
		/// </summary>
		internal void SetConfiguration(IKnowledgeObjectContext knowledgeObjectContext, bool hierarchyLoadingComplete)
		{
			#region Preconditions
			Precondition.ArgumentNotNull(knowledgeObjectContext, "knowledgeObjectContext");
			Precondition.ObjectNotNull(m_SidePanel.PartsExplorer, "m_SidePanel.PartsExplorer");
			#endregion

			m_KnowledgeObjectContext = knowledgeObjectContext;

			//Reset Toolbar
			m_ToolbarsManager.ResetToolbar();

			//Set the UI look
			if(m_UserTemplate != null)
			{
				ApplyUITemplate(knowledgeObjectContext); //From the loaded template
			}
			else
			{
				ApplyDefaultTemplate(knowledgeObjectContext); //Default
			}

			//Now that we've determined visibility, fill the parts explorer
			m_SidePanel.PartsExplorer.AllowWorkspaceSelection = false;
			m_SidePanel.PartsExplorer.FillTree(m_KnowledgeObjectContext, hierarchyLoadingComplete);
		}

		/// <summary>
		/// With a null stream, m_UserTemplate stays null, and SetConfiguration then applies the
		/// default template.
		/// </summary>
		internal void LoadViewerSettings(ConfigurationProperties configuration, Stream templateStream)
		{
			#region Preconditions
			Precondition.ArgumentNotNull(configuration, "configuration");
			#endregion

			m_ConfigurationProperties = configuration;
			
			//Clear the template - will either important a new one (when loaded via template)
			//or clear it (when loaded via URL)
			m_UserTemplate = null;
			if(templateStream != null)
			{
				m_UserTemplate = Template.Load(m_ConfigurationProperties, templateStream);
			}
		}
		#endregion

		/// <summary>
		/// Applies the visibility recorded earlier in m_PartsBinShown, so PartBinVisible set before
		/// the bin existed takes effect here.
		/// </summary>
		internal void SetPartsBin(MobilizerPartsBin partsBin, VisibleSplitter partsBinSplitter)
		{
			#region Preconditions
			Precondition.ArgumentNotNull(partsBin, "partsBin");
			Precondition.ArgumentNotNull(partsBinSplitter, "partsBinSplitter");
			#endregion

			m_PartsBin = partsBin;
			m_PartsBinSplitter = partsBinSplitter;

			//Setup partsbin visibility
			m_PartsBin.Visible = m_PartsBinShown;
			m_PartsBinSplitter.Visible = m_PartsBinShown;
		}

		/// <summary>
		/// Subscribes seven hub events. A null key or an unknown hub does nothing, and the lock
		/// counting, context and configuration handlers then never run.
		/// </summary>
		internal void RegisterForEventNotification(object eventHubKey)
		{
			if(eventHubKey != null)
			{
				EventHub thisHub = EventHubController.Instance[eventHubKey];
				if(thisHub != null)
				{
					thisHub.RegisterAsListenerForEvent(
						typeof(DisplayUpdated), new DisplayUpdated.Delegate( OnDisplayUpdated ) );

					thisHub.RegisterAsListenerForEvent(
						typeof(LockDisplay), new LockDisplay.Delegate( OnLockDisplay ) );

					thisHub.RegisterAsListenerForEvent(
						typeof(UnlockDisplay), new UnlockDisplay.Delegate( OnUnlockDisplay ) );

					thisHub.RegisterAsListenerForEvent(
						typeof(ContextStateChanged), new ContextStateChanged.Delegate( OnContextStateChanged ) );

					thisHub.RegisterAsListenerForEvent(
						typeof(ContextClosed), new ContextClosed.Delegate( OnContextClosed ) );

					thisHub.RegisterAsListenerForEvent(
						typeof(NodeSelectionUpdated), new NodeSelectionUpdated.Delegate( OnNodeSelectionUpdated ) );

					thisHub.RegisterAsListenerForEvent(
						typeof(ConfigurationLoaded), new ConfigurationLoaded.Delegate( OnConfigurationLoaded ) );
				}
			}
		}

		/// <summary>
		/// Removes the same seven events that RegisterForEventNotification adds. A null key or an
		/// unknown hub does nothing.
		/// </summary>
		internal void UnRegisterForEventNotification(object eventHubKey)
		{
			if(eventHubKey != null)
			{
				EventHub thisHub = EventHubController.Instance[eventHubKey];
				if(thisHub != null)
				{
					thisHub.UnRegisterAsListenerForEvent(
						typeof(DisplayUpdated), new DisplayUpdated.Delegate( OnDisplayUpdated ) );

					thisHub.UnRegisterAsListenerForEvent(
						typeof(LockDisplay), new LockDisplay.Delegate( OnLockDisplay ) );

					thisHub.UnRegisterAsListenerForEvent(
						typeof(UnlockDisplay), new UnlockDisplay.Delegate( OnUnlockDisplay ) );

					thisHub.UnRegisterAsListenerForEvent(
						typeof(ContextStateChanged), new ContextStateChanged.Delegate( OnContextStateChanged ) );

					thisHub.UnRegisterAsListenerForEvent(
						typeof(ContextClosed), new ContextClosed.Delegate( OnContextClosed ) );

					thisHub.UnRegisterAsListenerForEvent(
						typeof(NodeSelectionUpdated), new NodeSelectionUpdated.Delegate( OnNodeSelectionUpdated ) );

					thisHub.UnRegisterAsListenerForEvent(
						typeof(ConfigurationLoaded), new ConfigurationLoaded.Delegate( OnConfigurationLoaded ) );
				}
			}
		}

		/// <summary>
		/// The button name must be a non-empty key present in Tools. An unknown name fails the
		/// precondition instead of being ignored.
		/// </summary>
		internal void EnableToolbarButton(string buttonName, bool isEnabled)
		{
			#region Preconditions
			Precondition.ArgumentNotNull(buttonName, "buttonName");
			Precondition.ArgumentNotEmpty(buttonName, "buttonName");
			Precondition.Check(m_ToolbarsManager.Tools.ContainsKey(buttonName), 
				"Toolbar does not contain specified tool: " + buttonName);
			#endregion

			m_ToolbarsManager.Tools[buttonName].Enabled = isEnabled;
		}

		internal bool IsToolbarButtonEnabled(string buttonName)
		{
			#region Preconditions
			Precondition.ArgumentNotNull(buttonName, "buttonName");
			Precondition.ArgumentNotEmpty(buttonName, "buttonName");
			Precondition.Check(m_ToolbarsManager.Tools.ContainsKey(buttonName), 
				"Toolbar does not contain specified tool: " + buttonName);
			#endregion

			return m_ToolbarsManager.Tools[buttonName].Enabled;
		}

		/// <summary>
		/// Does nothing without a context or while the configuration is loading. SnapToHomeLocation
		/// is enabled when any running task allows automatic attachment and the selection holds a
		/// detached part. AttachAll is updated only when updateAttachAll is true and no animation
		/// is playing; it follows the same task rule and needs SnapToHomeLocation enabled or any
		/// loaded detached part. Example: no task, paused player, one detached selected part
		/// enables both buttons.
		/// </summary>
		internal void UpdateAttachButtons(bool updateAttachAll)
		{
			if(m_KnowledgeObjectContext == null || m_KnowledgeObjectContext.ConfigurationLoading)
			{
				//Ignore
			}
			else
			{
				MToolTask taskController = m_TaskController;
				bool taskStarted = (taskController.State == MToolTaskState.Started);
				bool taskWithNoAutomaticAttachment = false;
				if(taskStarted)
				{
					// Reads the task's data record by its ID to learn whether automatic part
					// attachment is allowed.
					taskWithNoAutomaticAttachment = !taskController.TaskDataManager.GetTask(taskController.CurrentTask.ID).
						IsAutomaticPartAttachmentAllowed;
				}

				bool playingAnimation = false;
				IKnowledgeObjectConfiguration configuration = m_KnowledgeObjectContext.ActiveConfiguration;
				if(configuration != null && configuration.AnimationManager != null && 
					configuration.AnimationManager.Player != null)
				{
					PlayerState state = m_KnowledgeObjectContext.ActiveConfiguration.AnimationManager.Player.CurrentState;
					if(state == PlayerState.Playing)
					{
						playingAnimation = true;
					}
					else
					{
						playingAnimation = false;
					}
				}

				//Attach/Detach

					EnableToolbarButton(BasicTools.SnapToHomeLocation, !taskWithNoAutomaticAttachment && SelectionContainsDetachedNode());
					
					if(!playingAnimation)
					{
						if(updateAttachAll)
						{
							// Reads the SnapToHomeLocation state set just above, so the order of
							// these two updates matters.
							EnableToolbarButton(BasicTools.AttachAll, !taskWithNoAutomaticAttachment && (
								IsToolbarButtonEnabled(BasicTools.SnapToHomeLocation) || HierarchyContainsDetachedNode()));
						}
					}
				}
		}

		/// <summary>
		/// Passes false, so AttachAll keeps its state and only the selection-dependent buttons
		/// refresh.
		/// </summary>
		private void OnNodeSelectionUpdated(object sender, NodeSelectionUpdated.Arguments arguments)
		{
			if(m_KnowledgeObjectContext != null)
			{
				UpdateAttachButtons(false);
				UpdateCenterPartButton();
			}
		}

		/// <summary>
		/// The button is disabled in any task controller state other than None, not just Started.
		/// This is stricter than the animation controls, which use IsTaskStarted.
		/// </summary>
		internal void UpdatePartsExplosionButton(bool enable)
		{
			if(m_KnowledgeObjectContext == null)
			{
				return;
			}

			bool taskStarted = false;
			if(m_TaskController != null && (m_TaskController.State != MToolTaskState.None))
			{
				taskStarted = true;
			}

			EnableToolbarButton(BasicTools.PartsExplosionTool, enable && !taskStarted);
		}
		
		/// <summary>
		/// Exact single modifiers are matched first. Combinations are then tested bit by bit from
		/// the widest down, so Ctrl+Alt+Shift gives CtrlShiftAlt before any pair matches. A single
		/// modifier mixed with a key, such as Control plus A, matches no branch and returns None.
		/// </summary>
		internal ModifierKeys ExtractModifierKeys(Keys keys)
		{
			if(keys == Keys.Control)
			{
				return ModifierKeys.Ctrl;
			}
			if(keys == Keys.Alt)
			{
				return ModifierKeys.Alt;
			}
			if(keys == Keys.Shift)
			{
				return ModifierKeys.Shift;
			}

			if((keys & Keys.Control) == Keys.Control &&
				(keys & Keys.Alt) == Keys.Alt &&
					(keys & Keys.Shift) == Keys.Shift)
			{
				return ModifierKeys.CtrlShiftAlt;
			}
			else if((keys & Keys.Control) == Keys.Control &&
				(keys & Keys.Shift) == Keys.Shift)
			{
				return ModifierKeys.CtrlShift;
			}
			else if((keys & Keys.Control) == Keys.Control &&
				(keys & Keys.Alt) == Keys.Alt)
			{
				return ModifierKeys.CtrlAlt;
			}
			else if((keys & Keys.Shift) == Keys.Shift &&
				(keys & Keys.Alt) == Keys.Alt)
			{
				return ModifierKeys.AltShift;
			}

			return ModifierKeys.None;
		}

		/// <summary>
		/// Called after a configuration loaded event has been issued and 
		/// other performance intensive actions are completed (so the UI can update).
		/// </summary>
		internal void SetupUIAfterLoad()
		{
			#region Preconditions
			Precondition.ObjectNotNull(m_KnowledgeObjectContext, "m_KnowledgeObjectContext");
			Precondition.ObjectNotNull(m_SidePanel.PartsExplorer, "m_SidePanel.PartsExplorer");
			#endregion

			//All UI Changes will be performed after size is known
			SetDefaultInteractionMode(m_KnowledgeObjectContext);
			// ActiveConfiguration must be non-null here because its task count is read. The
			// explorer shows only when the template marks it visible and at least one task exists.
			TaskExplorerVisible = ShowPanelUserSetting(TaskExplorerPanelName) &&
				(m_KnowledgeObjectContext.ActiveConfiguration.TaskDataManager.Tasks.Count > 0);

			//This segment results in a huge performance hit when a large number of nodes 
			//(such as in files with thousands) are present. Prior to this version of Mobilizer,
			//the nodes were added to the tree during an initial state change, which occurs
			//after loading the configuration; thus the performance hit was still present at
			//runtime, but because it happened prior to this we didn't notice it. 
			m_SidePanel.PartsExplorer.UpdateAllNodes();
			// Turned back on after being turned off in SetConfiguration, once every node has been
			// updated.
			m_SidePanel.PartsExplorer.AllowWorkspaceSelection = true;

			// OnContextClosed undoes this through Uninitialize.
			m_TaskBottomBar.Initialize(m_KnowledgeObjectContext);
		}	

		/// <summary>
		/// The bar is shown only when requested and ShowProgressBar allows it; the cancel button
		/// then follows ShowFileLoadCancelButton. Example: visible true with ShowProgressBar false
		/// hides the bar and sends it to the back.
		/// </summary>
		internal void SetProgressBarVisibility(bool visible)
		{
			m_ProgressBar.Visible = visible && m_ShowProgressBar;
			if(m_ProgressBar.Visible)
			{
				m_ProgressBar.ShowCancelButton = m_ShowLoadCancel;
				m_ProgressBar.BringToFront();
				ApplicationHack.DoEvents();
			}
			else
			{
				m_ProgressBar.SendToBack();
			}
		}

		internal void SetProgressCancelVisibility(bool visible)
		{
			// A requested cancel button still stays hidden when ShowFileLoadCancelButton is false.
			m_ProgressBar.ShowCancelButton = visible && m_ShowLoadCancel;
		}

		/// <summary>
		/// Only ToolStripButton tools can carry a check mark. Keys for other item kinds fail the
		/// precondition.
		/// </summary>
		internal void SetToolChecked(string toolId, bool isChecked)
		{
			#region Precondition
			Precondition.ObjectNotNull(m_ToolbarsManager, "m_ToolbarsManager");
			Precondition.Check(m_ToolbarsManager.Tools.ContainsKey(toolId), "Tool " + toolId + " does not exist.");
			Precondition.Check(m_ToolbarsManager.Tools[toolId] is ToolStripButton, "Tool " + toolId + " is not a StateButtonTool.");
			#endregion

			ToolStripButton stateButton = m_ToolbarsManager.Tools[toolId] as ToolStripButton;
			stateButton.Checked = isChecked;
		}

		private void OnRenderCanvasChanged(object sender, EventArgs e)
		{
			UpdateCenterPartButton();
		}

		/// <summary>
		/// Hooks RenderCanvasChanged, which OnContextClosed removes. It then repeats the toolbar
		/// setup with loading false, enabling every template-visible button that was held disabled
		/// during loading.
		/// </summary>
		private void OnConfigurationLoaded(object sender, ConfigurationLoaded.Arguments arguments)
		{
			Invariant.ObjectNotNull(m_KnowledgeObjectContext, "m_KnowledgeObjectContext");

			m_KnowledgeObjectContext.RenderCanvasChanged += new EventHandler(OnRenderCanvasChanged);
			SetupToolbarFromUserSettings(false);
		}

		private bool SelectionContainsDetachedNode()
		{
			#region Preconditions
			Precondition.ObjectNotNull(m_KnowledgeObjectContext, "m_KnowledgeObjectContext");
			#endregion

			// Collects only selected part nodes and filters them through
			// RemoveNodesNotInMainRenderCanvas against the primary canvas's target workspace.
			ICollection selection = m_KnowledgeObjectContext.HierarchyRoot.Collect(
				(HierarchyMNodeCollector.Selector.SelectedNodes) & 
				(HierarchyMNodeCollector.Selector.PartNodes))
				.RemoveNodesNotInMainRenderCanvas(m_KnowledgeObjectContext.PrimaryCanvas.TargetWorkspace).Values;

			return SelectionContainsDetachedNode(selection);
		}

		/// <summary>
		/// One detached node is enough to return true. An empty selection returns false.
		/// </summary>
		private bool SelectionContainsDetachedNode(ICollection selection)
		{
			foreach (HierarchyNodeBase thisNode in selection)
			{
				if (!thisNode.Attached)
					return true;
			}

			return false;
		}

		/// <summary>
		/// Returns false at once when the target workspace's VPixelCubes is empty. Otherwise it
		/// scans every non-root part node, and only loaded parts count, so a detached unloaded part
		/// does not enable AttachAll.
		/// </summary>
		private bool HierarchyContainsDetachedNode()
		{
			#region Preconditions
			Precondition.ObjectNotNull(m_KnowledgeObjectContext, "m_KnowledgeObjectContext");
			#endregion

			if(m_KnowledgeObjectContext.PrimaryCanvas.TargetWorkspace.VPixelCubes.Count == 0)
			{
				return false;
			}

			ICollection selection = m_KnowledgeObjectContext.HierarchyRoot.Collect(
				(HierarchyMNodeCollector.Selector.PartNodes) & 
				!(HierarchyMNodeCollector.Selector.Root))
				.RemoveNodesNotInMainRenderCanvas(m_KnowledgeObjectContext.PrimaryCanvas.TargetWorkspace).Values;

			foreach(IHierarchyPartNode thisNode in selection)
			{
				if(thisNode.Part.Loaded && !thisNode.Attached)
				{
					return true;
				}
			}

			return false;
		}

		private void UpdateToolbarFromContextState()
		{
			// Normal is checked whenever neither X-ray nor line drawing is on. In context view
			// both Normal and Context can therefore be checked at once.
			SetToolChecked(BasicTools.NormalView, !m_KnowledgeObjectContext.IsInXRayView && !m_KnowledgeObjectContext.IsInLineDrawingView);
			SetToolChecked(BasicTools.ContextView, m_KnowledgeObjectContext.IsInContextView);
			SetToolChecked(BasicTools.XRayView, m_KnowledgeObjectContext.IsInXRayView);
			SetToolChecked(BasicTools.LineDrawingView, m_KnowledgeObjectContext.IsInLineDrawingView);

			SetToolChecked(MovementTools.MoveParts, m_KnowledgeObjectContext.IsManipulationMode);
			SetToolChecked(MovementTools.MoveWorld, m_KnowledgeObjectContext.IsMoveCameraMode);
			SetToolChecked(MovementTools.RotateParts, m_KnowledgeObjectContext.IsRotationMode);
			SetToolChecked(MovementTools.RotateWorld, m_KnowledgeObjectContext.IsRotateCameraMode);
		}

		private void OnLockDisplay(object sender, IEventArgument unused)
		{
			m_RenderLockCount++;
		}

		private void OnUnlockDisplay(object sender, IEventArgument unused)
		{
			// Unmatched unlocks are absorbed, keeping the count at zero or above.
			if(m_RenderLockCount > 0)
			{
				m_RenderLockCount--;
			}
		}

		private void OnDisplayUpdated(object sender, DisplayUpdated.Arguments arguments)
		{
			// Raised only when there are subscribers, using this controller as sender.
			if(DisplayUpdated != null)
			{
				DisplayUpdated(this, EventArgs.Empty );
			}
		}

		/// <summary>
		/// Steps run in this order: width, panels, slider, parts bin hidden, quality, zoom, toolbar
		/// (loading true), screen tips, attach buttons, interaction mode. SetupMaximumMinimumZoom
		/// reads m_KnowledgeObjectContext, so SetConfiguration must assign it before calling here.
		/// </summary>
		private void ApplyUITemplate(IKnowledgeObjectContext knowledgeObjectContext)
		{
			#region Preconditions
			Precondition.ArgumentNotNull(knowledgeObjectContext, "knowledgeObjectContext");
			Invariant.ObjectNotNull(m_UserTemplate, "m_UserTemplate");
			#endregion

			//Figure out the width of the panel
			m_SidePanel.Width = m_UserTemplate.DisplaySettings.RightColumnWidth;

			//Panels (other than Animation Player) will be turned on when
			//  the mode is Explore
			//Animation Player is dependent upon if animations are available
			//  and will be turned on when the selection is made
			ResetPanelVisibility();

			//The animation slider/player
			ResetAnimationSliderVisibility();

			//Part Bin
			PartBinVisible = false;

			//Quality
			SetupRenderQualityFromUserSettings();

			//Set Zoom constraints specified in the template
			SetupMaximumMinimumZoom();

			//Setup toolbar from the template
			SetupToolbarFromUserSettings(true);

			// Screen tips are forced on regardless of their earlier state.
			ScreenTipsVisible = true;

			//Attach Buttons
			UpdateAttachButtons(true);

			//Set default IA
			SetDefaultInteractionMode(knowledgeObjectContext);

			m_AutoScaleEnabled = m_UserTemplate.AutoScale.Enabled;

			m_UserInterfaceVisible = true;
		}

		/// <summary>
		/// Sets the explorers' Visible flags directly instead of going through
		/// SetExplorerVisibility. The side panel is hidden only when all four side explorers are
		/// hidden; the bottom bar is not counted. Example: a template showing only the tasks bottom
		/// bar hides the side panel.
		/// </summary>
		private void ResetPanelVisibility()
		{
			//Setup panels 
			bool partExplorerVisible = ShowPanelUserSetting(PartsExplorerPanelName);
			bool propertyExplorerVisible = ShowPanelUserSetting(PropertiesExplorerPanelName);
			bool animationPlayerVisible = ShowPanelUserSetting(AnimationPlayerPanelName);
			bool taskExplorerVisible = ShowPanelUserSetting(TaskExplorerPanelName);
			bool taskBottomBarVisible = ShowPanelUserSetting(TaskBottomPanelName);

			m_SidePanel.PartsExplorer.Visible = partExplorerVisible;
			m_SidePanel.PropertiesExplorer.Visible = propertyExplorerVisible;
			m_SidePanel.AnimationPlayer.Visible = animationPlayerVisible;
			m_SidePanel.TaskExplorer.Visible = taskExplorerVisible;
			TaskBottomBarVisible = taskBottomBarVisible;

			//Hide splitter if nothing's in the panel
			m_SidePanel.Visible = (partExplorerVisible || propertyExplorerVisible || animationPlayerVisible) 
				|| taskExplorerVisible;
		}

		/// <summary>
		/// The template's Animation Slider setting picks one slider. When the separate slider is
		/// shown, the player hides its own slider; otherwise the player shows it.
		/// </summary>
		private void ResetAnimationSliderVisibility()
		{
			//If "Animation Slider" isn't shown, the Animation Player
			//gets the slider.
			bool animationSliderVisible = ShowPanelUserSetting(AnimationSliderPanelName);
			bool animationPlayerPaneVisible = ShowPanelUserSetting(AnimationPlayerPanelName);
			m_SidePanel.AnimationPlayer.ShowSlider = !animationSliderVisible;
			AnimationSliderVisible = animationSliderVisible;
		}

		/// <summary>
		/// The task explorer and bottom bar appear only when the configuration has tasks, and both
		/// render qualities become Medium. A generated default template is stored before
		/// SetupToolbarFromUserSettings runs, because that method requires a template.
		/// ShowPanelUserSetting and OnConfigurationLoaded later use the same default.
		/// </summary>
		private void ApplyDefaultTemplate(IKnowledgeObjectContext knowledgeObjectContext)
		{
			#region Preconditions
			Precondition.ArgumentNotNull(knowledgeObjectContext, "knowledgeObjectContext");
			#endregion

			//Setup UI
			PartsExplorerVisible = true;
			PropertiesExplorerVisible = true;
			AnimationPlayerVisible = false;
			TaskExplorerVisible = TaskBottomBarVisible = knowledgeObjectContext.ActiveConfiguration.TaskDataManager.Tasks.Count > 0;
	
			PartBinVisible = false;
			
			//Setup render quality defaults
			m_InteractiveRenderingQuality = VisualQuality.Medium;
			m_NoninteractiveRenderingQuality = VisualQuality.Medium;
		
			//Clear the template...set with default template
			m_UserTemplate = TemplateFactory.GenerateDefaultTemplate();

			//Toolbar (show all tools)
			m_ToolbarsManager.Visible = true;
			SetupToolbarFromUserSettings(true);

			ScreenTipsVisible = true;

			//Attach Buttons
			UpdateAttachButtons(true);

			//Set default IA
			SetDefaultInteractionMode(knowledgeObjectContext);

			m_AutoScaleEnabled = false;

			m_UserInterfaceVisible = true;
		}

		/// <summary>
		/// Linear search in which the first panel with a matching name wins. With no template or
		/// null Panels, it returns false.
		/// </summary>
		private bool ShowPanelUserSetting(string panelName)
		{
			Precondition.ArgumentNotNull(panelName, "panelName");

			if(m_UserTemplate != null && m_UserTemplate.Panels != null)
			{
				for(int panelIndex = 0; panelIndex < m_UserTemplate.Panels.Length; panelIndex++) 
				{
					if(m_UserTemplate.Panels[panelIndex].Name == panelName) 
					{
						return m_UserTemplate.Panels[panelIndex].Visible;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Maps each of the four movement tools to its toolbar key. Any other value fails the
		/// invariant.
		/// </summary>
		private void SetToolChecked(Tool tool, bool isChecked)
		{
			switch(tool)
			{
				case Tool.MoveParts:
					SetToolChecked (MovementTools.MoveParts, isChecked);
					break;
				case Tool.RotateParts:
					SetToolChecked (MovementTools.RotateParts, isChecked);
					break;
				case Tool.WorldMove:
					SetToolChecked (MovementTools.MoveWorld, isChecked);
					break;
				case Tool.WorldRotate:
					SetToolChecked (MovementTools.RotateWorld, isChecked);
					break;
				default:
					Invariant.Check(false, "Invalid type of tool.");
					break;
			}
		}
		
		private void ShowAllToolbarButtons(bool visible)
		{
			m_ToolbarsManager.SetAllItemVisibility(visible);
		}

		/// <summary>
		/// Uses the explicit ToolbarButtons list when present. Otherwise it builds the union of
		/// flat view buttons from every visible mode, keeping the first button seen for each name.
		/// A template with neither list gives null, which the postcondition rejects.
		/// </summary>
		private MainMToolItemList GetToolbarButtonsFromTemplate()
		{
			#region Preconditions
			Precondition.ObjectNotNull(m_UserTemplate, "m_UserTemplate");
			#endregion
			
			MainMToolItemList buttons = null;
			if (m_UserTemplate.ToolbarButtons != null)
			{
				buttons = m_UserTemplate.GetToolbarButtons();
			}
			else if (m_UserTemplate.Modes != null)
			{
				//the template is the old .ini format
				buttons = new MainMToolItemList();
				foreach (RallaLia.PKM.MobilizerTemplate.Mode mode in m_UserTemplate.Modes)
				{
					if (mode.Visible)
					{
						foreach (ToolButton button in mode.GetFlatViewButtons().Values)
						{
							if (!buttons.Contains(button.Name))
							{
								buttons.Add(button.Name,button);								
							}
						}
					}
				}
			}

			#region Postconditions
			Postcondition.ObjectNotNull(buttons, "buttons");
			#endregion

			return buttons;
		}

		/// <summary>
		/// With loading true, template buttons are shown but only LoadingSafeButtons are enabled;
		/// with false, every shown button is enabled. Tools missing from the template are hidden
		/// and disabled either way. An empty list leaves the items untouched. Example: a template
		/// with RotateWorld and Center, loading true, shows both but enables only RotateWorld.
		/// </summary>
		private void SetupToolbarFromUserSettings(bool loading)
		{
			#region Precondition
			Precondition.ObjectNotNull(m_UserTemplate, "m_UserTemplate");
			#endregion

			MainMToolItemList buttons = GetToolbarButtonsFromTemplate();

			//The selection changed event is isolated in a suspend layout block:
			//IE7 will not "newline" in the toolstrip if the selection changed event
			//occurs outside of a suspend layout block (and it will not resize the window - thus losing the 
			//tools). Setting all visible causes the windows to resize and the tools to be shown.
			if (buttons.Count > 0)
			{
				m_ToolbarsManager.SuspendLayout();
				m_ToolbarsManager.Visible = true;
	
				if (loading)
				{			 
					m_ToolbarsManager.SetAllItemVisibility(true);
				}

				// Built once so the per-item loop can test membership by key.
				ArrayList loadingSafeButtonsList = new ArrayList(LoadingSafeButtons);

				foreach (ToolStripItem item in m_ToolbarsManager.Tools.Values)
				{
					string key = MobilizerToolbar.GetToolItemKey(item);
					bool visible = buttons.Contains(key);
					bool enabled = visible && (!loading || loadingSafeButtonsList.Contains(key));
					item.Visible = visible;
					item.Enabled = enabled;
				}

				m_ToolbarsManager.ResumeLayout();
			}

			// Separators are recomputed even when the button list was empty.
			m_ToolbarsManager.SetSeparatorVisibility();

			//Display the toolbar if anything is enabled
			m_InitialToolbarHasVisibleButton = ToolbarHasVisibleTools();

			// Shows the toolbar only if the scan above found a visible tool.
			ToolbarVisible = true;
		}

		private bool ToolbarHasVisibleTools()
		{
			Invariant.ObjectNotNull(m_ToolbarsManager, "m_ToolbarsManager");

			foreach(ToolStripItem tool in m_ToolbarsManager.Tools.Values)
			{
				if(tool.Visible)
				{
					return true;
				}
			}

			return false;
		}
			
		private void PopulateVisualQualitySetting(ref VisualQuality quality, 
													VisualSetting setting)
		{
			switch (setting)
			{
				case VisualSetting.Low:
					quality = VisualQuality.Low;
					break;
				case VisualSetting.Medium:
					quality = VisualQuality.Medium;
					break;
				case VisualSetting.High:
					quality = VisualQuality.High;
					break;
				// Settings not listed fall back to Low.
				default:
					quality = VisualQuality.Low;
					break;
			}
		}

		private void SetupRenderQualityFromUserSettings()
		{
			#region Precondition
			Precondition.ObjectNotNull(m_UserTemplate, "m_UserTemplate");
			#endregion

			// Without an Effect section both qualities stay unchanged, and the interactive one
			// keeps whatever value it had before.
			if (m_UserTemplate.Effect == null)
				return;

			PopulateVisualQualitySetting(ref m_InteractiveRenderingQuality,
				m_UserTemplate.Effect.InteractiveSetting);
			PopulateVisualQualitySetting(ref m_NoninteractiveRenderingQuality,
				m_UserTemplate.Effect.NonInteractiveSetting);
		}

		/// <summary>
		/// Copies both zoom limits onto the primary viewport's active camera. It does nothing when
		/// the template has no Zooms section.
		/// </summary>
		private void SetupMaximumMinimumZoom()
		{
			if(m_UserTemplate.Zooms == null)
			{
				return;
			}

			m_KnowledgeObjectContext.PrimaryViewport.ActiveCamera.MaximumZoom
				= m_UserTemplate.Zooms.MaximumZoom;
			m_KnowledgeObjectContext.PrimaryViewport.ActiveCamera.MinimumZoom
				= m_UserTemplate.Zooms.MinimumZoom;
		}

		/// <summary>
		/// Unchecks all four movement buttons, then checks one and switches the context to match.
		/// Example: version 1.x gives MoveParts with manipulation mode; 2.x or 4.0 gives
		/// RotateWorld with camera rotation. m_CurrentTool is not updated here.
		/// </summary>
		private void SetDefaultInteractionMode(IKnowledgeObjectContext knowledgeObjectContext)
		{
			#region PreConditions
			Precondition.ArgumentNotNull(knowledgeObjectContext, "knowledgeObjectContext");
			Precondition.ObjectNotNull(m_ConfigurationProperties, "m_ConfigurationProperties");
			#endregion

			SetToolChecked (MovementTools.MoveParts, false);
			SetToolChecked (MovementTools.RotateParts, false);
			SetToolChecked (MovementTools.MoveWorld, false);
			SetToolChecked (MovementTools.RotateWorld, false);
 
			if (m_ConfigurationProperties.Version.Major < Mobilizer3_1_MajorVersion)
			{
				SetToolChecked (MovementTools.MoveParts, true);
				knowledgeObjectContext.SetManipulationMode();
			}
			else
			{
				SetToolChecked (MovementTools.RotateWorld, true);
				knowledgeObjectContext.SetRotateCameraMode();
			}
		}

		private void FireBeforeFirstPartBinAccess()
		{
			if(BeforeFirstPartBinAccess != null)
			{
				BeforeFirstPartBinAccess(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// The button is left untouched while an animation is playing. Otherwise it is enabled when
		/// the target workspace's ContainsRange reports true for the selected part nodes.
		/// </summary>
		private void UpdateCenterPartButton()
		{
			if(m_KnowledgeObjectContext != null)
			{	
				IKnowledgeObjectConfiguration configuration = m_KnowledgeObjectContext.ActiveConfiguration;
				if(configuration != null && configuration.AnimationManager != null && 
					configuration.AnimationManager.Player != null)
				{
					PlayerState state = configuration.AnimationManager.Player.CurrentState;
					if(state == PlayerState.Playing)
					{
						return;
					}
				}

				//Not playing - set normally
				EnableToolbarButton(BasicTools.Center, 
					m_KnowledgeObjectContext.PrimaryCanvas.TargetWorkspace.ContainsRange(
					m_KnowledgeObjectContext.HierarchyRoot.Collect(HierarchyMNodeCollector.Selector.SelectedNodes & HierarchyMNodeCollector.Selector.PartNodes)));
			}
		}

		private bool IsTaskStarted()
		{
			// A null controller or a null TaskManager counts as not started. Only the Started
			// state counts as started.
			if(m_TaskController == null || m_TaskController.TaskManager == null)
			{
				return false;
			}
			else
			{
				return m_TaskController.State == MToolTaskState.Started;
			}
		}

		private void UpdateAnimationSelector(bool enable)
		{
			if(m_KnowledgeObjectContext == null)
			{
				return;
			}

			bool taskStarted = IsTaskStarted();

			// The toolbar key is given as a literal here rather than as a named field.
			EnableToolbarButton(
				"Animation Selector", enable && !taskStarted);
		}

		private void UpdatePlayPauseStopButtons(bool enable)
		{
			if(m_KnowledgeObjectContext == null)
			{
				return;
			}

			bool taskStarted = IsTaskStarted();
			// Only enabled when there are animations to play
			IKnowledgeObjectConfiguration configuration = m_KnowledgeObjectContext.ActiveConfiguration;
			// All three buttons get one value: enabled only when requested, at least one key frame
			// dictionary exists, and no task is started.
			enable = enable && configuration != null && configuration.AnimationManager != null &&
				configuration.AnimationManager.KeyFrameDictionaries != null && configuration.AnimationManager.KeyFrameDictionaries.Count > 0;

			//Update play/stop
			EnableToolbarButton(
				PlayButtonName, enable && !taskStarted);
			EnableToolbarButton(
				PauseButtonName, enable && !taskStarted);
			EnableToolbarButton(
				StopButtonName, enable && !taskStarted);
		}
		#endregion               	
    }
}
