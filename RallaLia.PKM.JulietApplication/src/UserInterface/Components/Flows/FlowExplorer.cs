/*
 * Shows the list of flows as a flat, alphabetically sorted tree with a tool strip, and turns user
 * actions into events for a controlling presenter while taking display updates back through the
 * view interfaces. Each tree node's Tag holds its flow's Guid, and every lookup by id scans the
 * top-level nodes for it. A mouse-down selects the clicked node and attaches a one-time mouse-up
 * handler that decides between inline rename (left click on a node that was already selected) and
 * the context menu (right click). Renames end in AfterLabelEdit, which raises FlowRenamed later
 * through BeginInvoke.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;

using RallaLia.Extensibility;
using RallaLia.Extensibility.Events;
using RallaLia.Extensibility.Producer;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Flows.Core;
using RallaLia.PKM.Flows.Producer;
using RallaLia.PKM.Flows.Producer.ViewModels;
using RallaLia.PKM.Framework.Extensions;
using RallaLia.PKM.JulietApplication.Properties;
using RallaLia.PKM.UserInterface.Docking.Pane;

using FlowUtilities = RallaLia.PKM.Flows.Core.Utilities;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components.Flows
{
	internal sealed class FlowExplorer : UserControl, IFlowExplorerView, ICurrentFlowVisibilityView, IFlowEditModeView
	{
		#region Constant Data

		/// <summary>
		/// Image list keys. The constructor registers images under these keys, and
		/// GetTreeNodeImageKey hands them to nodes, so the two must agree.
		/// </summary>
		private const string TreeViewImageListKeyFlowVisible = "FlowVisible";
		private const string TreeViewImageListKeyFlowHidden = "FlowHidden";

		#endregion


		#region Instance Data

		private readonly SplittableDockContainer	m_DockContainer;
		/// <summary>
		/// Decides whether the single visibility button means hide or show, and reports its own
		/// enabled state back through EnabledChanged.
		/// </summary>
		private readonly CurrentFlowVisibilityToggleHelper	m_CurrentFlowVisibilityToggleHelper;
		/// <summary>
		/// Initialized before the constructor body runs, so the Opening subscription in the
		/// constructor always finds an instance.
		/// </summary>
		private readonly FlowContextMenu	m_FlowContextMenu = new FlowContextMenu (FeatureFlaggedControlManager.Instance);

		/// <summary>
		/// The pending one-time mouse-up handler, kept so the lambda can unsubscribe itself; null
		/// when no press is pending.
		/// </summary>
		private MouseEventHandler m_TreeViewMouseUpHandler;
		/// <summary>
		/// True by default, so a second left click on the selected node starts a rename until the
		/// presenter turns this off.
		/// </summary>
		private bool m_InlineRenameEnabled = true;

		#endregion


		#region Constructors

		public FlowExplorer (SplittableDockContainer dockContainer)
		{
			Precondition.ArgumentNotNull (dockContainer, "dockContainer");


			m_DockContainer = dockContainer;


			InitializeComponent ();


			// The image list is only created inside InitializeComponent, so images can be added
			// only after it. FlowHidden goes in first and so is index 0, the tree's designer
			// default ImageIndex.
			m_TreeViewImageList.Images.Add (TreeViewImageListKeyFlowHidden,	FlowResources.FlowHidden);
			m_TreeViewImageList.Images.Add (TreeViewImageListKeyFlowVisible, FlowResources.FlowVisible);


			m_CurrentFlowVisibilityToggleHelper = new CurrentFlowVisibilityToggleHelper ();
			// The helper drives the button's Enabled state, and its hide/show clicks are re-raised
			// as this view's HideClicked and ShowClicked.
			m_CurrentFlowVisibilityToggleHelper.EnabledChanged += HandleCurrentFlowVisibilityToggleHelperEnabledChanged;
			m_CurrentFlowVisibilityToggleHelper.HideClicked +=HandleCurrentFlowVisibilityToggleHelperHideClicked;
			m_CurrentFlowVisibilityToggleHelper.ShowClicked +=HandleCurrentFlowVisibilityToggleHelperShowClicked;

			m_FlowContextMenu.Opening += HandleFlowContextMenuOpening;


			// Registers each tool strip button with its _Paid resource in the shared
			// FeatureFlaggedControlManager instance.
			FeatureFlaggedControlManager.Instance.Add (m_CreateFlowButton,			FlowResources.FlowNew_Paid);
			FeatureFlaggedControlManager.Instance.Add (m_EditCurrentFlowButton,		FlowResources.FlowEdit_Paid);
			FeatureFlaggedControlManager.Instance.Add (m_DeleteCurrentFlowButton,	Properties.Resources.Delete_Paid);
		}

		#endregion


		#region Instance Properties

		public bool DeleteCurrentFlowEnabled
		{
			set	{ m_DeleteCurrentFlowButton.Enabled = value; }
		}

		bool IFlowExplorerView.Enabled
		{
			// Disables the whole control, tree and tool strip together; InitializeComponent starts
			// it disabled.
			set	{ Enabled = value; }
		}

		public bool InlineRenameEnabled
		{
			set	{ m_InlineRenameEnabled = value; }
		}

		#endregion


		#region Instance Methods

		public void AddFlow (Guid id, FlowViewModel viewModel)
		{
			Precondition.ArgumentNotNull (viewModel, "viewModel");
			Precondition.ArgumentNotNull (viewModel.Name, "viewModel.Name");


			// The same key goes into ImageKey and SelectedImageKey so the icon stays the same
			// whether or not the node is selected.
			string imageKey = GetTreeNodeImageKey (viewModel.Visible);

			var node = new TreeNode (viewModel.Name)
			{
				ImageKey = imageKey,
				SelectedImageKey = imageKey,
				Tag = id
			};

			// The tree is Sorted, so the node lands in alphabetical position, not at the end.
			// Duplicate ids are not checked here; lookups would then return the first match.
			m_TreeView.Nodes.Add (node);
		}

		public void ClearFlows ()
		{
			m_TreeView.Nodes.Clear ();
		}

		public void RemoveFlow (Guid id)
		{
			// Throws through GetTreeNode if the id is unknown, so removing a flow twice fails
			// loudly instead of doing nothing.
			m_TreeView.Nodes.Remove (GetTreeNode (id));
		}

		public void Reveal ()
		{
			m_DockContainer.ShowControl (this);
		}

		public void SelectFlow (Guid? id)
		{
			// A null id clears the selection. An unknown id throws instead of clearing.
			TreeNode selectedNode = id.HasValue ? GetTreeNode (id.Value) : null;


			m_TreeView.SelectedNode = selectedNode;
		}

		public void SetFlowName (Guid id, string name)
		{
			Precondition.ArgumentNotNull (name, "name");


			// Changing Text does not move a node in a Sorted tree, hence the explicit Sort below.
			GetTreeNode (id).Text = name;


			TreeNode previousSelectedNode = m_TreeView.SelectedNode;


			// Sort can reorder nodes and disturb the selection, so the node selected before it is
			// put back afterwards.
			m_TreeView.Sort ();


			m_TreeView.SelectedNode = previousSelectedNode;
		}

		public void SetFlowVisible (Guid id, bool visible)
		{
			TreeNode node = GetTreeNode (id);


			node.ImageKey = node.SelectedImageKey = GetTreeNodeImageKey (visible);
		}

		public void SetFlows (System.Collections.Generic.IDictionary<Guid, FlowViewModel> flowViewModelsById)
		{
			Precondition.ArgumentNotNull (flowViewModelsById, "flowViewModelsById");


			TreeNode previousSelectedNode = m_TreeView.SelectedNode;
			// The id is captured, not just the node, because ClearFlows below discards every
			// existing node and the old reference can't be reselected.
			Guid? previousSelectedNodeId = previousSelectedNode == null ? null : (Guid?) previousSelectedNode.Tag;


			// Suppresses repainting while the tree is rebuilt. The finally block makes sure
			// painting resumes even if AddFlow throws, for example on a view model with a null
			// Name.
			m_TreeView.BeginUpdate ();
			try
			{
				ClearFlows ();

				foreach (System.Collections.Generic.KeyValuePair<Guid, FlowViewModel> keyValuePair in flowViewModelsById)
				{
					Guid id = keyValuePair.Key;
					FlowViewModel viewModel = keyValuePair.Value;


					AddFlow (id, viewModel);
				}


				if (previousSelectedNodeId.HasValue)
				{
					// FindTreeNode rather than GetTreeNode, so a selected flow that is missing
					// from the new set just leaves nothing selected instead of throwing.
					m_TreeView.SelectedNode = FindTreeNode (previousSelectedNodeId.Value);
				}
			}
			finally
			{
				m_TreeView.EndUpdate ();
			}
		}

		public void StartRename ()
		{
			TreeNode selectedNode = m_TreeView.SelectedNode;


			// A rename needs a selected node, which is the node that BeginEdit is called on.
			Precondition.ObjectNotNull (selectedNode, "selectedNode");


			// Label editing is turned on only for this one edit. HandleTreeViewAfterLabelEdit
			// turns it off again, so the user can't start an edit directly in other ways.
			m_TreeView.LabelEdit = true;


			selectedNode.BeginEdit ();
		}

		#endregion


		#region Instance Events

		public event EventHandler CreateFlowClicked;
		public event EventHandler DeleteCurrentFlowClicked;
		public event EventHandler<RallaLia.Extensibility.Events.EventArgs<Guid, IFlowContextMenuView>> FlowContextMenuOpening;
		public event EventHandler<RallaLia.Extensibility.Events.EventArgs<Guid, string>> FlowRenamed;
		public event EventHandler<RallaLia.Extensibility.Events.EventArgs<Guid?>> SelectedFlowChanged;

		#endregion


		#region Current Flow Visibility Toggle Members

		public bool HideEnabled
		{
			set	{ m_CurrentFlowVisibilityToggleHelper.HideEnabled = value; }
		}

		public bool ShowEnabled
		{
			set { m_CurrentFlowVisibilityToggleHelper.ShowEnabled = value; }
		}

		public event EventHandler HideClicked;
		public event EventHandler ShowClicked;

		#endregion


		#region Edit Current Flow Members

		public bool EditPathEnabled
		{
			set	{ m_EditCurrentFlowButton.Enabled = value; }
		}

		public bool EditPathActive
		{
			set { m_EditCurrentFlowButton.Checked = value; }
		}

		public event EventHandler BeginEditPathClicked;
		public event EventHandler EndEditPathClicked;

		#endregion


		#region Private Methods

		/// <summary>
		/// Strict lookup for callers that assume the presenter and view agree on the set of ids;
		/// returns a node or throws.
		/// </summary>
		private TreeNode GetTreeNode (Guid id)
		{
			TreeNode treeNode = FindTreeNode (id);


			if (treeNode != null)
			{
				return treeNode;
			}


			throw new InvalidOperationException ("GetTreeNode did not find the requested node, suggesting that the Flow Explorer controller/view pair has somehow reached an invalid state before this call.");
		}

		private TreeNode FindTreeNode (Guid id)
		{
			// Scans only top-level nodes, which is all AddFlow ever creates. Each lookup is linear
			// in the number of flows.
			foreach (TreeNode treeNode in m_TreeView.Nodes)
			{
				// Tag holds a boxed Guid, so Equals compares values, not references.
				if (treeNode.Tag.Equals (id))
				{
					return treeNode;
				}
			}


			return null;
		}

		private string GetTreeNodeImageKey (bool visible)
		{
			if (!visible) { return TreeViewImageListKeyFlowHidden; }


			return TreeViewImageListKeyFlowVisible;
		}

		#endregion


		#region Event Handlers

		private void OnToolStripClick (object sender, EventArgs e)
		{
			// Focus is called only when focus is not already inside this control, since &&
			// short-circuits; its return value is ignored.
			if ((ContainsFocus == false) && Focus ())
			{ }
		}

		private void HandleCreateFlowClick (object sender, EventArgs e)
		{
			FlowUtilities.Event.Raise (this, CreateFlowClicked);
		}

		private void HandleDeleteCurrentFlowClick (object sender, EventArgs e)
		{
			FlowUtilities.Event.Raise (this, DeleteCurrentFlowClicked);
		}

		private void HandleEditCurrentFlowClick (object sender, EventArgs e)
		{
			// CheckOnClick flips Checked before Click is raised, so this is already the new state.
			// A click that checks the button raises BeginEditPathClicked, and one that unchecks it
			// raises EndEditPathClicked.
			bool editCurrentFlowActive = m_EditCurrentFlowButton.Checked;


			FlowUtilities.Event.Raise (this, editCurrentFlowActive ? BeginEditPathClicked : EndEditPathClicked);
		}

		private void HandleTreeViewMouseDown (object sender, MouseEventArgs mouseDownEventArgs)
		{
			// Captured before the selection changes, so the mouse-up handler can tell a click on
			// the already selected node (rename) from one that merely selects it.
			TreeNode preMouseDownSelectedNode = m_TreeView.SelectedNode;


			TreeNode mouseDownNode = m_TreeView.GetNodeAt (mouseDownEventArgs.Location);
			

			// Whether clicking on a node or not, select the node and raise the event indicating it.
			m_TreeView.SelectedNode = mouseDownNode;
			// Reading back the selection gives the node the tree actually accepted. Selecting a
			// real node raises AfterSelect, which reports the change through
			// HandleTreeViewAfterSelect.
			TreeNode selectedNode = m_TreeView.SelectedNode;
			if (selectedNode == null)
			{
				// Clicking empty space clears the selection, and the change is reported here
				// directly with a null id.
				FlowUtilities.Event.Raise<Guid?> (this, SelectedFlowChanged, null);
				return;
			}

			// Subscribe a Mouse.UP handler that will later handle showing the context menu (to facilitate context menu handling) or
			// executing inline rename for this flow explorer tree node.
			if (selectedNode != null)
			{
				// Only presses on a node get the mouse-up handler, so the rename and context-menu
				// paths always have a selected node.
				SubscribeOneTimeMouseUpHandler (preMouseDownSelectedNode, mouseDownEventArgs, selectedNode);
			}
		}

		private void SubscribeOneTimeMouseUpHandler (TreeNode preMouseDownSelectedNode, MouseEventArgs mouseDownEventArgs, TreeNode mouseDownNode)
		{
			// Now define and subscribe a handler for the Mouse.UP to facilitate showing context menu on that event.
			m_TreeViewMouseUpHandler = (mouseUpSender, mouseUpEventArgs) =>
			{
				// The mouse-down args are captured by the closure, so the press and release can be
				// compared.
				MouseButtons mouseDownButton = mouseDownEventArgs.Button;
				Point mouseDownLocation = mouseDownEventArgs.Location;
				
				MouseButtons mouseUpButton = mouseUpEventArgs.Button;
				Point mouseUpLocation = mouseUpEventArgs.Location;

				TreeNode mouseUpNode = m_TreeView.GetNodeAt (mouseUpLocation);

				bool withinUpDownRange									= mouseUpButton == mouseDownButton;
				bool treeViewNodeInvolvedInMouseDownAndMouseUpIsTheSame = mouseUpNode == mouseDownNode;
				// Release counts as a click only when it stays within 2 of the press point by
				// IsDistanceGreaterThan; a larger movement is treated as a drag and ignored.
				bool locationSatisfiesDefaultWinformsDragThreshold		= !mouseDownLocation.IsDistanceGreaterThan (mouseUpLocation, 2);


				// All three must hold. For example, left press on node A and right release on A
				// fails the button test, and left press on A with left release on B fails the node
				// test.
				if (withinUpDownRange && treeViewNodeInvolvedInMouseDownAndMouseUpIsTheSame && locationSatisfiesDefaultWinformsDragThreshold)
				{
					switch (mouseUpButton)
					{
						case MouseButtons.Left:
							// Example: with A selected, a left click on A starts a rename; with A
							// selected, a left click on B only selects B, because the selection no
							// longer matches the captured node.
							if (m_InlineRenameEnabled && (m_TreeView.SelectedNode == preMouseDownSelectedNode))
							{
								StartRename ();
							}
							break;

						case MouseButtons.Right:
							// Opening the menu raises Opening, whose handler reads the node
							// selected on mouse-down.
							m_FlowContextMenu.Show (m_TreeView, mouseUpLocation);
							break;

						default:
							// Not handled.
							break;
					}
				}


				// Go ahead and unsubscribe as we don't want to always execute this MouseUp handler for
				// this instance, just this case.  Do this regardless of which things we've checked.
				m_TreeView.MouseUp -= m_TreeViewMouseUpHandler;
				// Clearing the field marks that no one-time handler is pending.
				m_TreeViewMouseUpHandler = null;
			};
			m_TreeView.MouseUp += m_TreeViewMouseUpHandler;
		}

		private void HandleTreeViewAfterSelect (object sender, TreeViewEventArgs e)
		{
			TreeNode selectedNode = e.Node;
			// The null check covers an AfterSelect that arrives without a node; otherwise the Tag
			// is the flow's Guid.
			Guid? selectedFlowId = selectedNode == null ? null : (Guid?) selectedNode.Tag;


			FlowUtilities.Event.Raise<Guid?> (this, SelectedFlowChanged, selectedFlowId);
		}

		private void HandleCurrentFlowVisibilityToggleHelperEnabledChanged (object sender, RallaLia.Extensibility.Events.EventArgs<bool> e)
		{
			m_CurrentFlowVisibilityToggleButton.Enabled = e.Value;
		}

		private void HandleCurrentFlowVisibilityToggleButtonClick (object sender, EventArgs e)
		{
			// The helper decides from its own state whether this click means hide or show.
			m_CurrentFlowVisibilityToggleHelper.PerformClick ();
		}

		private void HandleCurrentFlowVisibilityToggleHelperHideClicked (object sender, EventArgs e)
		{
			FlowUtilities.Event.Raise (this, HideClicked);
		}

		private void HandleCurrentFlowVisibilityToggleHelperShowClicked (object sender, EventArgs e)
		{
			FlowUtilities.Event.Raise (this, ShowClicked);
		}

		private void HandleFlowContextMenuOpening (object sender, CancelEventArgs e)
		{
			TreeNode selectedNode = m_TreeView.SelectedNode;
			// Assumes a node is selected. The right-click path shows the menu only after
			// mouse-down has selected the node under the pointer.
			Guid id = (Guid) selectedNode.Tag;


			// Passes the menu itself so the presenter can set it up for this flow before it
			// appears.
			FlowUtilities.Event.Raise (this, FlowContextMenuOpening, id, m_FlowContextMenu);
		}

		private void HandleTreeViewAfterLabelEdit (object sender, NodeLabelEditEventArgs e)
		{
			// immediately cancel the edit mode
			m_TreeView.LabelEdit = false;


			// Label is null when the user cancelled or left the text unchanged, so there is
			// nothing to report.
			if (e.Label == null) { return; }


			// The node's text is not set here. The tree itself applies e.Label after this handler
			// returns unless CancelEdit is set, and a presenter can then push the name back
			// through SetFlowName.
			e.Node.EndEdit (e.CancelEdit);


			if (e.CancelEdit) { return; }


			TreeNode treeNode = e.Node;
			Guid id = (Guid) treeNode.Tag;
			string name = e.Label;


			// Raising later through BeginInvoke lets the tree finish committing the label before
			// FlowRenamed handlers run and, for example, sort the nodes.
			BeginInvoke (new RallaLia.Extensibility.Action (() => // account for possible multiple Name Changed handlers.
			{
				FlowUtilities.Event.Raise (this, FlowRenamed, id, name);
			}));
		}
		#endregion


		#region Dad...er...Component Designer Generated Code

		protected override void Dispose (bool disposing)
		{
			// The image list was created with components as its container, so it is disposed here
			// along with it.
			if (disposing && (components != null))
			{
				components.Dispose ();
			}


			base.Dispose (disposing);
		}

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ToolStripButton m_CreateFlowButton;
		private System.Windows.Forms.ToolStrip m_ToolStrip;
		private System.Windows.Forms.ImageList m_TreeViewImageList;
		private System.Windows.Forms.TreeView m_TreeView;
		private System.Windows.Forms.ToolStripButton m_CurrentFlowVisibilityToggleButton;
		private System.Windows.Forms.ToolStripButton m_EditCurrentFlowButton;
		private System.Windows.Forms.ToolStripButton m_DeleteCurrentFlowButton;
		private System.Windows.Forms.ToolStripSeparator m_LeftFlowVisibilityToggleSeparator;
		private System.Windows.Forms.ToolStripSeparator m_RightFlowVisibilityToggleSeparator;


		[SuppressMessage ("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Designer generated code - expected.")]
		private void InitializeComponent ()
		{
			components = new System.ComponentModel.Container ();
			m_ToolStrip = new System.Windows.Forms.ToolStrip ();
			m_CreateFlowButton = new System.Windows.Forms.ToolStripButton ();
			m_EditCurrentFlowButton = new System.Windows.Forms.ToolStripButton ();
			m_LeftFlowVisibilityToggleSeparator = new System.Windows.Forms.ToolStripSeparator ();
			m_CurrentFlowVisibilityToggleButton = new System.Windows.Forms.ToolStripButton ();
			m_RightFlowVisibilityToggleSeparator = new System.Windows.Forms.ToolStripSeparator ();
			m_DeleteCurrentFlowButton = new System.Windows.Forms.ToolStripButton ();
			m_TreeViewImageList = new System.Windows.Forms.ImageList (components);
			m_TreeView = new System.Windows.Forms.TreeView ();
			m_ToolStrip.SuspendLayout ();
			SuspendLayout ();
			// 
			// m_ToolStrip
			// 
			m_ToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			m_ToolStrip.Items.AddRange (new System.Windows.Forms.ToolStripItem[] {
            m_CreateFlowButton,
            m_EditCurrentFlowButton,
            m_LeftFlowVisibilityToggleSeparator,
            m_CurrentFlowVisibilityToggleButton,
            m_RightFlowVisibilityToggleSeparator,
            m_DeleteCurrentFlowButton});
			m_ToolStrip.Location = new System.Drawing.Point (1, 1);
			m_ToolStrip.Name = "m_ToolStrip";
			m_ToolStrip.Padding = new System.Windows.Forms.Padding (0);
			m_ToolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			m_ToolStrip.Size = new System.Drawing.Size (241, 29);
			m_ToolStrip.Stretch = true;
			m_ToolStrip.TabIndex = 4;
			// Clicking the tool strip moves focus into this control (see OnToolStripClick).
			m_ToolStrip.Click += new System.EventHandler (OnToolStripClick);
			// 
			// m_CreateFlowButton
			// 
			m_CreateFlowButton.AutoSize = false;
			m_CreateFlowButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			m_CreateFlowButton.Image = FlowResources.FlowNew;
			m_CreateFlowButton.Name = "m_CreateFlowButton";
			m_CreateFlowButton.Size = new System.Drawing.Size (26, 26);
			m_CreateFlowButton.ToolTipText = "Create Flow";
			m_CreateFlowButton.Click += new System.EventHandler (HandleCreateFlowClick);
			// 
			// m_EditCurrentFlowButton
			// 
			m_EditCurrentFlowButton.AutoSize = false;
			// CheckOnClick makes the edit button a toggle, which HandleEditCurrentFlowClick reads
			// to choose between begin and end events.
			m_EditCurrentFlowButton.CheckOnClick = true;
			m_EditCurrentFlowButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			m_EditCurrentFlowButton.Enabled = false;
			m_EditCurrentFlowButton.Image = FlowResources.FlowEdit;
			m_EditCurrentFlowButton.Name = "m_EditCurrentFlowButton";
			m_EditCurrentFlowButton.Size = new System.Drawing.Size (26, 26);
			m_EditCurrentFlowButton.ToolTipText = "Edit Flow";
			m_EditCurrentFlowButton.Click += new System.EventHandler (HandleEditCurrentFlowClick);
			// 
			// m_LeftFlowVisibilityToggleSeparator
			// 
			m_LeftFlowVisibilityToggleSeparator.Name = "m_LeftFlowVisibilityToggleSeparator";
			m_LeftFlowVisibilityToggleSeparator.Size = new System.Drawing.Size (6, 29);
			// 
			// m_CurrentFlowVisibilityToggleButton
			// 
			m_CurrentFlowVisibilityToggleButton.AutoSize = false;
			m_CurrentFlowVisibilityToggleButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			// Starts disabled. The visibility helper's EnabledChanged is what turns it on.
			m_CurrentFlowVisibilityToggleButton.Enabled = false;
			m_CurrentFlowVisibilityToggleButton.Image = FlowResources.HideShowToggle;
			m_CurrentFlowVisibilityToggleButton.Name = "m_CurrentFlowVisibilityToggleButton";
			m_CurrentFlowVisibilityToggleButton.Size = new System.Drawing.Size (26, 26);
			m_CurrentFlowVisibilityToggleButton.ToolTipText = "Show/Hide Flow";
			m_CurrentFlowVisibilityToggleButton.Click += new System.EventHandler (HandleCurrentFlowVisibilityToggleButtonClick);
			// 
			// m_RightFlowVisibilityToggleSeparator
			// 
			m_RightFlowVisibilityToggleSeparator.Name = "m_RightFlowVisibilityToggleSeparator";
			m_RightFlowVisibilityToggleSeparator.Size = new System.Drawing.Size (6, 29);
			// 
			// m_DeleteCurrentFlowButton
			// 
			m_DeleteCurrentFlowButton.AutoSize = false;
			m_DeleteCurrentFlowButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			m_DeleteCurrentFlowButton.Enabled = false;
			m_DeleteCurrentFlowButton.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.Delete;
			m_DeleteCurrentFlowButton.Name = "m_DeleteCurrentFlowButton";
			m_DeleteCurrentFlowButton.Size = new System.Drawing.Size (26, 26);
			m_DeleteCurrentFlowButton.ToolTipText = "Delete Flow";
			m_DeleteCurrentFlowButton.Click += new System.EventHandler (HandleDeleteCurrentFlowClick);
			// 
			// m_TreeViewImageList
			// 
			m_TreeViewImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			m_TreeViewImageList.ImageSize = new System.Drawing.Size (16, 16);
			m_TreeViewImageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// m_TreeView
			// 
			m_TreeView.Dock = System.Windows.Forms.DockStyle.Fill;
			m_TreeView.HideSelection = false;
			// Nodes always set their own image keys. This index only applies to a node without
			// one, and index 0 is the hidden icon.
			m_TreeView.ImageIndex = 0;
			m_TreeView.ImageList = m_TreeViewImageList;
			m_TreeView.ItemHeight = 17;
			m_TreeView.Location = new System.Drawing.Point (1, 30);
			m_TreeView.Name = "m_TreeView";
			m_TreeView.SelectedImageIndex = 0;
			m_TreeView.ShowRootLines = false;
			m_TreeView.Size = new System.Drawing.Size (241, 336);
			// Sorted keeps nodes alphabetical on insert, but a rename still needs the explicit
			// Sort in SetFlowName.
			m_TreeView.Sorted = true;
			m_TreeView.TabIndex = 3;
			// LabelEdit stays at its default of false. Only StartRename turns it on, and
			// AfterLabelEdit turns it off again.
			m_TreeView.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler (HandleTreeViewAfterLabelEdit);
			m_TreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler (HandleTreeViewAfterSelect);
			m_TreeView.MouseDown += new System.Windows.Forms.MouseEventHandler (HandleTreeViewMouseDown);
			// 
			// FlowExplorer
			// 
			AutoScaleDimensions = new System.Drawing.SizeF (6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			// The fill-docked tree is added before the tool strip, so it takes the space left
			// below the top-docked strip instead of sitting underneath it.
			Controls.Add (m_TreeView);
			Controls.Add (m_ToolStrip);
			// The whole view starts disabled until the presenter sets IFlowExplorerView.Enabled.
			Enabled = false;
			Name = "FlowExplorer";
			Padding = new System.Windows.Forms.Padding (1, 1, 1, 2);
			Size = new System.Drawing.Size (243, 368);
			m_ToolStrip.ResumeLayout (false);
			m_ToolStrip.PerformLayout ();
			ResumeLayout (false);
			PerformLayout ();
        }

		#endregion
	}
}
