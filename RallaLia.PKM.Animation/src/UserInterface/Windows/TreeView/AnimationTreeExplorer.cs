#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RallaLia.Extensibility;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.Producer;
using RallaLia.Extensibility.Producer.UserInterfaces;
using RallaLia.PKM.Animation.Events;
using RallaLia.PKM.Animation.Export.Exporters.AVI;
using RallaLia.PKM.Animation.Properties;
using RallaLia.PKM.Animation.UserInterface.Buttons;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Engine;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.UndoRedo;
using RallaLia.PKM.Framework.UserInterface;
using RallaLia.PKM.Sound.Events;
using System.Windows.Forms.PropertyGridInternal;
using Strings = RallaLia.PKM.Animation.Resources.Strings;

#endregion

namespace RallaLia.PKM.Animation.UserInterface.Windows.TreeView
{
    /// <summary>
    /// A custom user control that hosts a tree view showing the animations of the current
    /// configuration and their key frames.
    /// </summary>
    public class AnimationTreeExplorer : UserControl, IEventAware
    {
        #region Static Fields

        /// <summary>
        /// Order must match the ObjectImageIndex constants below. InitializeImageLists appends this
        /// array to m_TreeNodeImageList in this order, so inserting or reordering an entry shifts
        /// every index after it.
        /// </summary>
        private static readonly Image[] m_ObjectImageArray = new Image[]
        {
            global::RallaLia.PKM.Animation.Properties.Resources.Empty, // ObjectImageIndexEmpty
            global::RallaLia.PKM.Animation.Properties.Resources.animation, // ObjectImageIndexAnimation
            global::RallaLia.PKM.Animation.Properties.Resources.Animation_UsedInConstraint, // ObjectImageIndexAnimationConstraint
            global::RallaLia.PKM.Animation.Properties.Resources.animation_keyframe,  // ObjectImageIndexKeyFrame
            global::RallaLia.PKM.Animation.Properties.Resources.Animation_Keyframe_Segment, // ObjectImageIndexKeyFrameSection
        };
        private const int ObjectImageIndexEmpty = 0;
        private const int ObjectImageIndexAnimation = 1;
        private const int ObjectImageIndexAnimationConstraint = 2;
        private const int ObjectImageIndexKeyFrame = 3;
        private const int ObjectImageIndexKeyFrameSection = 4;

        /// <summary>
        /// Order must match the StateImageIndex constants below. The array fills
        /// m_TreeNodeStateImageList in this order.
        /// </summary>
        private static readonly Image[] m_ObjectStateImageArray = new Image[]
        {
            global::RallaLia.PKM.Animation.Properties.Resources.Empty, // StateImageIndexEmpty
            global::RallaLia.PKM.Animation.Properties.Resources.Empty_Dash, // StateImageIndexDash
            global::RallaLia.PKM.Animation.Properties.Resources.AudioIndication, // StateImageIndexAnimationAudio
            global::RallaLia.PKM.Animation.Properties.Resources.Animation_Keyframe_State_Audio,  // StateImageIndexKeyFrameAudio
            global::RallaLia.PKM.Animation.Properties.Resources.Animation_Keyframe_State_AudioCallout,  // StateImageIndexKeyFrameAudioCallout
            global::RallaLia.PKM.Animation.Properties.Resources.Animation_Keyframe_State_Callout,  // StateImageIndexKeyFrameCallout
        };
        private const int StateImageIndexEmpty = 0;
        private const int StateImageIndexDash = 1;
        private const int StateImageIndexAnimationAudio = 2;
        private const int StateImageIndexKeyFrameAudio = 3;
        private const int StateImageIndexKeyFrameAudioCallout = 4;
        private const int StateImageIndexKeyFrameCallout = 5;

        private static readonly string DefaultAnimationName = "Animation";
        /// <summary>
        /// Minutes, seconds, tenths. Example: 83,456 ms gives Minutes 1, Seconds 23 and 456 / 100 =
        /// 4, shown as "01:23.4". TimeSpan.Minutes is only the minutes component, so 1 h 2 min 3 s
        /// reads "02:03.0".
        /// </summary>
        private static readonly string TimeFormat = "{0,2:00}:{1,2:00}.{2,1:0}";
        /// <summary>
        /// Text of the placeholder child. CurrentAnimationTreeNodeHasDummyNode detects the
        /// placeholder by comparing against this. Key frame node text always begins with a time, so
        /// a real node cannot match.
        /// </summary>
        private static readonly string LoadingText = "Loading...";
        /// <summary>
        /// Animation text is the name and length, for example "Animation (00:12.5)".
        /// </summary>
        private static readonly string AnimationNodeNameFormat = "{0} ({1})";
        /// <summary>
        /// Key frame text is the time, followed by the name with a leading space when there is one,
        /// for example "00:03.0 Intro" or just "00:03.0".
        /// </summary>
        private static readonly string KeyFrameNodeNameFormat = "{0}{1}";
        private static readonly string KeyFrameNodeNameTrailingFormat = " {0}";

        /// <summary>
        /// While playing, Previous goes to the segment before the current one if the play head is
        /// no more than this many milliseconds past the current segment's start. Otherwise it
        /// restarts the current segment. Example: with segments at 0 s, 5 s and 10 s and playback
        /// at 10.6 s, 600 ms is within 1000, so it jumps to 5 s. At 11.5 s it jumps back to 10 s.
        /// </summary>
        private const double PreviousAnimationSegmentToleranceMs = 1000;
        #endregion

        #region Instance Fields

        private System.ComponentModel.IContainer components;
        private ToolStrip m_ToolStrip;
        private ToolStripButton m_CreateAnimationButton;
        private PlayPauseButton m_PlayPauseToolStripButton;
        private StopButton m_StopToolStripButton;
        private ToolStripButton m_PreviousSegmentButton;
        private ToolStripButton m_NextSegmentButton;
        private AnimationManager m_AnimationManager;
        private ImageList m_TreeNodeImageList;
        private ContextMenuStrip m_AnimationMenuStrip;
        private ContextMenuStrip m_KeyFrameMenuStrip;
        private ToolStripSeparator updateMenuSeparator;
        private ToolStripMenuItem m_CopyKeyFrameMenuItem;
        private ToolStripMenuItem m_UpdateKeyFrameMenuItem;
        private ToolStripMenuItem m_UpdateKeyFrameViewMenuItem;
        private ToolStripMenuItem m_UpdateWorkspaceMenuItem;
        private ToolStripMenuItem m_SelectedPartsTransformMenuItem;
        private ToolStripMenuItem m_SelectedPartsVisibilityMenuItem;
        private ToolStripMenuItem m_UpdateKeyFrameFlowVisibilitiesMenuItem;
        private ToolStripMenuItem m_CutKeyFrameMenuItem;
        private ToolStripMenuItem m_RenameKeyFrameMenuItem;
        private ToolStripSeparator pasteMenuSeparator;
        private ToolStripMenuItem m_DeleteKeyFrameMenuItem;
        private ToolStripMenuItem m_DuplicateAnimationMenuItem;
        private ToolStripMenuItem m_ReverseAnimationMenuItem;
        private ToolStripMenuItem m_ExportMenuItem;
        private ToolStripMenuItem m_ExportToAviMenuItem;
        private ToolStripSeparator exportMenuSeparator;
        private ToolStripMenuItem m_DeleteAnimationMenuItem;
        private ToolStripMenuItem m_RenameAnimationMenuItem;
        private ToolStripMenuItem m_CreateAnimationMenuItem;
        private ToolStripMenuItem m_UpdateMenuItem;
        private ToolStripButton m_MoveUp;
        private ToolStripButton m_MoveDown;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripMenuItem m_CreateTaskMenuItem;
        private ToolTip m_CreateAnimationToolTip;
        private Separator separator1;
        private Separator separator2;
        private Separator separator3;
        private ToolStripMenuItem m_SelectedCalloutsVisibleToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripSeparator toolStripSeparator2;
        private ImageList m_TreeNodeStateImageList;

        // Object to be registered under EventHubs
        private object m_EventHubKey;

        // Context for the rely on calculation
        private IKnowledgeObjectContext m_Context;

        // Mapping between animations and their tree nodes
        private Dictionary<IKeyFrameDictionary, TreeNode> m_AnimationMap;

        // Mapping between key frames and their tree nodes
        private Dictionary<IKeyFrame, TreeNode> m_KeyFrameMap;

        // The animation currently being displayed in the tree view
        private IKeyFrameDictionary m_CurrentAnimation;

        // The tree view's user control
        private AnimationTreeView m_AnimationTreeView;

        // A list of currently selected key frame nodes in the tree view
        private List<TreeNode> m_SelectedKeyFrameNodes = new List<TreeNode>();

        // True when sorting the tree, used to suppress before/after expand events.
        private bool m_InTreeViewSort;

        // True to ignore all keyboard input
        private bool m_IgnoreKeyboardInput;

        #endregion

        #region Events

        /// <summary>
        /// Fired when the user clicked the "Create Corresponding Task".
        /// </summary>
        public event EventHandler GenerateTaskFromAnimationRequested;

        #endregion

        #region Nested Types

        /// <summary>
        /// An action performed on the engine for the given key frame times.
        /// </summary>
        /// <param name="engine">The animation engine.</param>
        /// <param name="selectedTimes">The selected key frame times.</param>
        private delegate void EngineActionForSelectedTimes(IEngine engine, List<TimeSpan> selectedTimes);

        #endregion

        #region Instance Construction and Destruction

        /// <summary>
        /// Constructs an instance of <see cref="AnimationTreeExplorer"/>
        /// with the provided animation manager.
        /// </summary>
        /// <param name="animationManager">the animation manager that this object relies upon</param>
        public AnimationTreeExplorer(AnimationManager animationManager)
        {
            Precondition.ArgumentNotNull(animationManager, "animationManager");

            // The image lists are created in InitializeComponent, so they can only be filled after
            // it.
            InitializeComponent();
            InitializeImageLists();

            m_AnimationManager = animationManager;
            m_AnimationTreeView.Sorted = true;
            m_AnimationMap = new Dictionary<IKeyFrameDictionary, TreeNode>();
            m_KeyFrameMap = new Dictionary<IKeyFrame, TreeNode>();
            m_SelectedKeyFrameNodes = new List<TreeNode>();

            FeatureFlaggedControlManager.Instance.Add(m_ExportMenuItem, global::RallaLia.PKM.Animation.Properties.Resources.Paid_Feature);
        }

        #endregion

        #region IEventAware implementation

        /// <summary>
        /// Gets the identifier with which this object is registered under events.
        /// </summary>
        public object EventHubKey
        {
            get
            {
                return m_EventHubKey;
            }
        }

        #endregion

        #region Instance Properties

        /// <summary>
        /// Gets the currently selected key frames.
        /// </summary>
        public List<TimeSpan> SelectedKeyFrames
        {
            get
            {
                // Rebuilt from the selected nodes on each read. Requires a current animation.
                return GetSelectedKeyframes();
            }
        }

        #endregion

        #region Instance Methods

        /// <summary>
        /// Toggles the enabled property of all controls in the
        /// <see cref="AnimationTreeExplorer"/> user control.
        /// </summary>
        /// <param name="enable">A value indicating whether
        /// all controls are to be toggled to enabled.</param>
        public void ToggleAllControls(bool enable)
        {
            ProcessToggleAllControls(enable);
        }

        /// <summary>
        /// Moves the currently selected animation up by one.
        /// </summary>
        public void MoveSelectedItemUp()
        {
            Precondition.ObjectNotNull(m_AnimationTreeView, "m_AnimationTreeView");
            // Callers must ensure that exactly one node is selected and that it is an animation.
            Invariant.Check(m_AnimationTreeView.GetSelectedNodesCount() == 1,
                "Only one animation can be selected");
            Invariant.Check(m_AnimationTreeView.SelectedNode.Tag is IKeyFrameDictionary,
                "Only animations can have orders set");

            // The top node cannot move up. Nothing changes and the context is not marked dirty.
            if (m_AnimationTreeView.SelectedNode.Index != 0)
            {
                TreeNode selectedNode = m_AnimationTreeView.SelectedNode;

                // Orders are 1-based and equal to the node index plus one (see SetAnimationOrder).
                // Example: the node at index 2 has order 3. It gets order 2, and the node above it
                // gets 3.
                int currentOrder = selectedNode.Index + 1;

                // Suppress unwarranted animation and sound updates
                m_AnimationTreeView.BeginUpdate();

                // Hack: clear selection before adjusting order to avoid flickering
                m_AnimationTreeView.SelectedNode = null;

                // Set the animation's and its preceding animation's orders
                ((IKeyFrameDictionary)m_AnimationTreeView.Nodes[selectedNode.Index].Tag).Order = currentOrder - 1;
                ((IKeyFrameDictionary)m_AnimationTreeView.Nodes[selectedNode.Index - 1].Tag).Order = currentOrder;

                // Re-sort the tree view's animation nodes
                SortAnimationTreeView();

                // Restores the selection cleared above. EndUpdate follows, so the tree repaints
                // with the final order.
                m_AnimationTreeView.SelectedNode = selectedNode;
                m_AnimationTreeView.EndUpdate();
                m_AnimationTreeView.SelectedNode.EnsureVisible();

                MakeContextDirty();
            }
        }

        /// <summary>
        /// Moves the currently selected animation down by one.
        /// </summary>
        public void MoveSelectedItemDown()
        {
            Precondition.ObjectNotNull(m_AnimationTreeView, "m_AnimationTreeView");
            Invariant.Check(m_AnimationTreeView.GetSelectedNodesCount() == 1,
                 "Only one part can be selected");
            Invariant.Check(m_AnimationTreeView.SelectedNode.Tag is IKeyFrameDictionary,
                "Only animations can have orders set");

            // The last node cannot move down.
            if (m_AnimationTreeView.SelectedNode.Index < m_AnimationTreeView.Nodes.Count - 1)
            {
                TreeNode selectedNode = m_AnimationTreeView.SelectedNode;

                // Example: the node at index 0 has order 1. It gets order 2, and the node below it
                // gets 1.
                int currentOrder = selectedNode.Index + 1;

                // Suppress unwarranted animation and sound updates
                m_AnimationTreeView.BeginUpdate();

                // Hack: clear selection before adjusting order to avoid flickering
                m_AnimationTreeView.SelectedNode = null;

                // Set the animation's and its following animation's orders
                ((IKeyFrameDictionary)m_AnimationTreeView.Nodes[selectedNode.Index].Tag).Order = currentOrder + 1;
                ((IKeyFrameDictionary)m_AnimationTreeView.Nodes[selectedNode.Index + 1].Tag).Order = currentOrder;

                // Re-sort the tree view's animation nodes
                SortAnimationTreeView();

                m_AnimationTreeView.SelectedNode = selectedNode;
                m_AnimationTreeView.EndUpdate();
                m_AnimationTreeView.SelectedNode.EnsureVisible();

                MakeContextDirty();
            }
        }

        /// <summary>
        /// Returns the selected index of the key frame.
        /// </summary>
        /// <returns>the index of the currently selected
        /// key frame, -1 if no key frame has been selected.</returns>
        public int GetSelectedKeyframeIndex()
        {
            if (m_SelectedKeyFrameNodes == null || m_SelectedKeyFrameNodes.Count == 0)
            {
                return -1;
            }

            // The tree index of the first selected node, not its time.
            return m_SelectedKeyFrameNodes[0].Index;
        }

        /// <summary>
        /// Returns a value indicating whether only one key frame
        /// is selected.
        /// </summary>
        /// <returns>True, if only one key frame is currently selected,
        /// false if otherwise.</returns>
        public bool IsSingleKeyFrameSelected()
        {
            return m_SelectedKeyFrameNodes.Count == 1;
        }

        /// <summary>
        /// Inserts an animation node to the tree view.
        /// </summary>
        /// <param name="animation">The animation to be added.</param>
        public void AddAnimation(IKeyFrameDictionary animation)
        {
            Precondition.ArgumentNotNull(animation, "animation");

            InsertAnimationNode(animation);
            // Renumbers orders so the inserted animation's order matches its position.
            SetAnimationOrder();
        }   

        #endregion

        #region Instance Event Handlers

        /// <summary>
        /// Handles OnGotFocus events of all the controls contained
        /// in <see cref="AnimationTreeExplorer"/>.
        /// </summary>
        /// <param name="sender">The control which is getting the focus.</param>
        /// <param name="e">The <see cref="EventArgs"/> that contains
        /// the event data.</param>
        private void OnControlGotFocus(object sender, EventArgs e)
        {
            EventHub hub = GetEventHub();
            if (hub != null)
            {
                // The display is locked while the base focus handling runs and unlocked in
                // finally, so an exception cannot leave it locked.
                hub.Events[typeof(LockDisplay)].Invoke(this, null);
            }
            try
            {
                OnGotFocus(e);
            }
            finally
            {
                if (hub != null)
                {
                    hub.Events[typeof(UnlockDisplay)].Invoke(this, null);
                }
            }
        }

        /// <summary>
        /// Handles <see cref="RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events.SelectAnimation"/>
        /// fired by the <see cref="AnimationManager"/>.
        /// </summary>
        /// <param name="sender">the <see cref="AnimationManager"/>.</param>
        /// <param name="arguments">The <see cref="SelectAnimation.Arguments"/> that contains the
        /// event data.</param>
        /// <remarks>The selected animation is displayed in the tree view.</remarks>
        private void OnSelectAnimation(object sender, SelectAnimation.Arguments arguments)
        {
            Precondition.ObjectNotNull(arguments.ValueObject.SelectedKeyFrameDictionary,
                "arguments.ValueObject.SelectedKeyFrameDictionary");
            Precondition.Check(arguments.ValueObject.SelectedKeyFrameDictionary != null,
                "AnimationTreeExplorer.OnSelectAnimation: Wrong parameter type.");

            // Only records the animation. The tree selection is driven elsewhere.
            m_CurrentAnimation = arguments.ValueObject.SelectedKeyFrameDictionary;
        }

        /// <summary>
        /// Handles <see cref="RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events.AnimationSelected"/>
        /// fired by the <see cref="AnimationManager"/>.
        /// </summary>
        /// <param name="sender">the <see cref="AnimationManager"/>.</param>
        /// <param name="arguments">The <see cref="AnimationSelected.Arguments"/> that contains the
        /// event data.</param>
        private void OnAnimationSelected(object sender, AnimationSelected.Arguments arguments)
        {
            // Only a deselection (null) is handled here: collapse everything, forget the current
            // animation and the selection, and disable the buttons that depend on them.
            if (arguments.ValueObject.SelectedKeyFrameDictionary == null)
            {
                m_AnimationTreeView.SelectNode(null);

                CollapseAnimationTreeView();

                m_CurrentAnimation = null;
                m_SelectedKeyFrameNodes.Clear();
                RefreshMoveUpDownButtons();
                RefreshSegmentButtons();
            }
        }

        /// <summary>
        /// Handles <see cref="RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events.AnimationRenamed"/>
        /// fired by the <see cref="AnimationManager"/>.
        /// </summary>
        /// <param name="sender">the <see cref="AnimationManager"/>.</param>
        /// <param name="arguments">The <see cref="AnimationRenamed.Arguments"/> that contains the
        /// event data.</param>
        private void OnAnimationRenamed(object sender, AnimationRenamed.Arguments arguments)
        {
            string id = arguments.ValueObject.ID;
            KeyFrameDictionary animForRenaming = null;

            // The map is keyed by instance, so the animation is found by ID with a linear scan.
            // Every key must be a KeyFrameDictionary, or the cast throws.
            foreach (IKeyFrameDictionary indexedItem in m_AnimationMap.Keys)
            {
                if (((KeyFrameDictionary)indexedItem).ID == id)
                {
                    animForRenaming = (KeyFrameDictionary)indexedItem;
                }
            }

            // An ID that is not shown in this tree is ignored.
            if (animForRenaming != null)
            {
                TreeNode node = m_AnimationMap[animForRenaming];
                node.Text = CreateAnimationDisplayText(animForRenaming);
                m_AnimationTreeView.SelectNode(node);
                MakeContextDirty();
            }
        }

        /// <summary>
        /// Handles <see cref="RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events.UpdatePropertiesPanel"/>
        /// fired by the <see cref="AnimationManager"/>.
        /// </summary>
        /// <param name="sender">the <see cref="AnimationManager"/>.</param>
        /// <param name="arguments">The <see cref="UpdatePropertiesPanel.Arguments"/> that contains the
        /// event data.</param>
        private void OnUpdatePropertiesPanel(object sender, UpdatePropertiesPanel.Arguments arguments)
        {
            TimeSpan keyFrameToUpdate = arguments.ValueObject.Time;
            // Times that are not key frames of the current animation leave the grid unchanged.
            if (m_CurrentAnimation != null && m_CurrentAnimation.Contains(keyFrameToUpdate))
            {
                UpdatePropertyGridForKeyFrame(m_CurrentAnimation[keyFrameToUpdate]);
            }
        }

        /// <summary>
        /// Handles <see cref="ToggleAllControls"/> fired by the
        /// property explorer.
        /// </summary>
        /// <param name="sender">the property explorer.</param>
        /// <param name="arguments">The <see cref="ToggleAllControls.Arguments"/> that contains the
        /// event data.</param>
        private void OnToggleAllControls(object sender, ToggleAllControls.Arguments arguments)
        {
            ProcessToggleAllControls(arguments.ValueObject.AllControlsEnabled);
        }

        /// <summary>
        /// Handles <see cref="RallaLia.PKM.Animation.Events.RenameAnimation"/> fired
        /// by the menu commands.
        /// </summary>
        /// <param name="sender">The menu commands</param>
        /// <param name="arguments">The <see cref="RenameAnimation.Arguments"/> that contains the
        /// event data.</param>
        private void OnRenameAnimation(object sender, RenameAnimation.Arguments arguments)
        {
            Precondition.ObjectNotNull(m_CurrentAnimation, "m_CurrentAnimation");

            TreeNode animationNode = m_AnimationMap[m_CurrentAnimation];
            Precondition.ObjectNotNull(animationNode, "animationNode");
            // Starts label editing. OnTreeBeforeLabelEdit then puts the bare name into the box.
            animationNode.BeginEdit();
        }

        /// <summary>
        /// Handles <see cref="AnimationDeleted"/> fired by the
        /// animation manager.
        /// </summary>
        /// <param name="sender">The animation manager.</param>
        /// <param name="arguments">The <see cref="AnimationDeleted.Arguments"/> that contains
        /// the event data.</param>
        private void OnAnimationDeleted(object sender, AnimationDeleted.Arguments arguments)
        {
            string id = arguments.ValueObject.AnimationID;
            KeyFrameDictionary animationToDelete = null;

            foreach (IKeyFrameDictionary indexedItem in m_AnimationMap.Keys)
            {
                if (((KeyFrameDictionary)indexedItem).ID == id)
                {
                    animationToDelete = (KeyFrameDictionary)indexedItem;
                }
            }

            // Unlike a rename, a deletion requires the animation to be present in the tree.
            Invariant.ObjectNotNull(animationToDelete, "animationToDelete");

            TreeNode animationNode = m_AnimationMap[animationToDelete];

            // Key frame map entries are dropped before the node is removed, because they are
            // reachable only through its children.
            ClearKeyFrameCache(animationNode.Nodes);
            m_AnimationMap.Remove((KeyFrameDictionary)animationNode.Tag);
            m_AnimationTreeView.RemoveNode(animationNode);
            // Clears the grid, which may show a frame of the deleted animation.
            UpdatePropertyGridForKeyFrame(null);

            DisableSegmentButtons();
            RefreshMoveUpDownButtons();

            if (m_CurrentAnimation != null && m_CurrentAnimation.ID == id)
            {
                m_CurrentAnimation = null;
            }
        }

        /// <summary>
        /// Clears the cache containing the references to the tree nodes for the key frames.
        /// </summary>
        /// <param name="nodes">The collection of nodes that will be cleared.</param>
        private void ClearKeyFrameCache(TreeNodeCollection nodes)
        {
            Precondition.ArgumentNotNull(nodes, "nodes");
            Invariant.ObjectNotNull(m_KeyFrameMap, "m_KeyFrameMap");
            Invariant.ObjectNotNull(m_SelectedKeyFrameNodes, "m_SelectedKeyFrameNodes");

            // Only nodes tagged with a KeyFrame have map entries, so the placeholder is skipped.
            foreach (TreeNode node in nodes)
            {
                if (node.Tag is KeyFrame)
                {
                    m_KeyFrameMap.Remove((KeyFrame)node.Tag);
                }
            }

            // The whole selection list is cleared, not only nodes from this collection.
            m_SelectedKeyFrameNodes.Clear();
        }

        /// <summary>
        /// Handles <see cref="KeyFrameUpdated"/> fired
        /// by <see cref="AnimationManager"/>.
        /// </summary>
        /// <param name="sender">The animation manager</param>
        /// <param name="arguments">The <see cref="KeyFrameUpdated.Arguments"/> that contains
        /// the event data.</param>
        private void OnKeyFrameUpdated(object sender, KeyFrameUpdated.Arguments arguments)
        {
            // An update with no times clears the property grid and stops.
            if (arguments.ValueObject.UpdatedFrameTimes.Count == 0)
            {
                UpdatePropertyGridForKeyFrame(null);
                return;
            }

            // Expanding first ensures the updated frames have nodes and map entries for the icon
            // refresh below.
            if (!IsCurrentAnimationTreeNodeExpanded())
            {
                ExpandAnimationProgrammatically(m_AnimationMap[m_CurrentAnimation]);
            }
            // The grid shows the first updated time. Every updated frame gets its icon refreshed.
            UpdatePropertyGridForKeyFrame(m_CurrentAnimation[arguments.ValueObject.UpdatedFrameTimes[0]]);
            foreach (TimeSpan updatedTime in arguments.ValueObject.UpdatedFrameTimes) {
                UpdateKeyFrameNodeIcon(m_CurrentAnimation[updatedTime]);
            }
        }

        /// <summary>
        /// Handles <see cref="ViewportUpdated"/> fired
        /// by the animation manager.
        /// </summary>
        /// <param name="sender">The animation manager.</param>
        /// <param name="arguments">The <see cref="ViewportUpdated.Arguments"/> that contains
        /// the event data.</param>
        private void OnViewportUpdated(object sender, ViewportUpdated.Arguments arguments)
        {
            TimeSpan updatedTime = arguments.ValueObject.Time;

            // Times that are not key frames of the current animation leave the grid unchanged.
            if (m_CurrentAnimation != null && m_CurrentAnimation.Contains(updatedTime))
            {
                UpdatePropertyGridForKeyFrame(m_CurrentAnimation[updatedTime]);
            }
        }

        /// <summary>
        /// Handles <see cref="KeyFramesPasted"/> fired
        /// by the animation manager.
        /// </summary>
        /// <param name="sender">The animation manager.</param>
        /// <param name="arguments">The <see cref="KeyFramesPasted.Arguments"/> that contains
        /// the event data.</param>
        private void OnKeyFramesPasted(object sender, KeyFramesPasted.Arguments arguments)
        {
            Precondition.ObjectNotNull(m_CurrentAnimation, "m_CurrentAnimation");
            // Handles only pastes into m_CurrentAnimation.
            Precondition.Check(m_CurrentAnimation == arguments.ValueObject.KeyFrameDictionary,
                "Paste is not performed on the current animation");

            m_AnimationTreeView.BeginUpdate();

            TreeNode oldAnimationNodes = m_AnimationMap[m_CurrentAnimation];
            ArrayList newKeyFramesList = new ArrayList(arguments.ValueObject.KeyFrameDictionary.Values);

            // First drops nodes whose frames are gone, then adds nodes for frames that have none.
            // Frames that kept their instance keep their node.
            RemoveRedundantKeyFrame(oldAnimationNodes, newKeyFramesList);

            foreach (TimeSpan keyFrameTime in m_CurrentAnimation.Keys)
            {
                IKeyFrame item = m_CurrentAnimation[keyFrameTime];
                if (!m_KeyFrameMap.ContainsKey(item))
                {
                    InsertKeyFrameNode(oldAnimationNodes, item, keyFrameTime);
                }
            }

            // Pasting changes the length shown in the animation text.
            UpdateAnimationNodeText(m_CurrentAnimation);

            m_AnimationTreeView.EndUpdate();
        }

        /// <summary>
        /// Remove the tree node which is not the element of animation list.
        /// </summary>
        /// <param name="oldAnimationNodes">Origianl key frame tree nodes</param>
        /// <param name="newKeyFramesList">Key frame list of the selected animation</param>
        private void RemoveRedundantKeyFrame(TreeNode oldAnimationNodes, ArrayList newKeyFramesList)
        {
            // Acts only while the current animation's node is expanded, since a collapsed node
            // holds only the placeholder. Iterates backwards because nodes are removed from the
            // collection being indexed.
            if (IsCurrentAnimationTreeNodeExpanded())
            {
                for (int index = oldAnimationNodes.Nodes.Count - 1; index >= 0; index--)
                {
                    //remove redunant tree nodes;
                    if (!newKeyFramesList.Contains(oldAnimationNodes.Nodes[index].Tag))
                    {
                        TreeNode node = oldAnimationNodes.Nodes[index];

                        m_KeyFrameMap.Remove((KeyFrame)node.Tag);
                        oldAnimationNodes.Nodes.Remove(node);
                    }
                }
            }
        }

        /// <summary>
        /// Handles <see cref="CutKeyFrame"/> fired
        /// by the animation manager.
        /// </summary>
        /// <param name="sender">The animation manager.</param>
        /// <param name="arguments">The <see cref="CutKeyFrame.Arguments"/> that contains
        /// the event data.</param>
        private void OnCutKeyFrame(object sender, CutKeyFrame.Arguments arguments)
        {
            Precondition.ObjectNotNull(m_CurrentAnimation, "m_CurrentAnimation");

            m_AnimationTreeView.BeginUpdate();

            // The selected nodes are taken to be the frames that were cut.
            foreach (TreeNode keyframeNode in m_SelectedKeyFrameNodes)
            {
                m_KeyFrameMap.Remove((KeyFrame)keyframeNode.Tag);
                m_AnimationTreeView.RemoveNode(keyframeNode);
            }

            m_SelectedKeyFrameNodes.Clear();

            // The cut frames may have carried audio, so the animation icon is recomputed.
            SetAnimationIcon(m_CurrentAnimation);

            UpdateAnimationNodeText(m_CurrentAnimation);
            m_AnimationTreeView.EndUpdate();
        }

        /// <summary>
        /// Handles <see cref="KeyFrameDeleted"/> fired
        /// by the animation manager.
        /// </summary>
        /// <param name="sender">The animation manager.</param>
        /// <param name="arguments">The <see cref="KeyFrameDeleted.Arguments"/> that contains
        /// the event data.</param>
        private void OnKeyFrameDeleted(object sender, KeyFrameDeleted.Arguments arguments)
        {
            Precondition.ObjectNotNull(m_CurrentAnimation, "m_CurrentAnimaiton");

            m_AnimationTreeView.BeginUpdate();

            // Remove deleted nodes in the m_AnimationTreeView
            Dictionary<IKeyFrame, TimeSpan> frameTimes = GetCurrentFrameTimes();

            TreeNode animationNode = m_AnimationMap[m_CurrentAnimation];
            Invariant.ObjectNotNull(animationNode, "animationNode");

            TreeNodeCollection nodes = animationNode.Nodes;

            // An expanded node is pruned to the frames still present. A collapsed node is expanded
            // instead, which rebuilds its children from the animation and drops deleted frames as
            // well.
            if (animationNode.IsExpanded)
            {
                for (int i = nodes.Count - 1; i >= 0; i--)
                {
                    if (!frameTimes.ContainsKey((KeyFrame)nodes[i].Tag))
                    {
                        m_KeyFrameMap.Remove((KeyFrame)nodes[i].Tag);
                        m_AnimationTreeView.RemoveNode(nodes[i]);
                    }
                }
                Invariant.Check(animationNode.TreeView == m_AnimationTreeView,
                        "Animation node must be part of the tree view when deleting key frames from current animation.");
                // The selection falls back to the animation node.
                m_AnimationTreeView.SelectNode(animationNode);
            }
            else
            {
                ExpandAnimationProgrammatically(animationNode);
            }

            // No key frame remains selected after a delete.
            m_SelectedKeyFrameNodes.Clear();

            UpdatePropertyGridForKeyFrame(null);

            SetAnimationIcon(m_CurrentAnimation);

            UpdateAnimationNodeText(m_CurrentAnimation);
            m_AnimationTreeView.EndUpdate();
        }

        /// <summary>
        /// Forces an expansion by collapsing all nodes selecting <paramref name="animationNode"/>.
        /// </summary>
        /// <param name="animationNode">The node to selecting upon expansion.</param>
        private void ExpandAnimationProgrammatically(TreeNode animationNode)
        {
            Precondition.ArgumentNotNull(animationNode, "animationNode");
            // The flag makes OnTreeBeforeExpand return early, so this expand neither reselects the
            // node nor posts a second PerformExpansion.
            m_InTreeViewSort = true;
            try
            {
                // Collapsing everything first keeps at most one animation expanded.
                m_AnimationTreeView.CollapseAll();
                animationNode.Expand();
                // PerformExpansion populates m_CurrentAnimation's node, so animationNode must
                // belong to m_CurrentAnimation. Passing false leaves the tree selection and
                // m_SelectedKeyFrameNodes untouched.
                PerformExpansion(false);
            }
            finally
            {
                m_InTreeViewSort = false;
            }
        }

        /// <summary>
        /// Handles <see cref="ChangePlayerState"/> fired by
        /// the animation manager.
        /// </summary>
        /// <param name="sender">The animation manager.</param>
        /// <param name="arguments">The <see cref="ChangePlayerState.Arguments"/> that contains
        /// the event data.</param>
        private void OnChangePlayerState(object sender, ChangePlayerState.Arguments arguments)
        {
            // Clear the highlight on a player state change (stop/play buttons or transition from play to pause).
            m_AnimationTreeView.ForceHighlightNode = null;
            // On stop, the current animation node is selected, which requires it to be in the
            // tree. In any other state the selection is cleared, leaving the forced highlight as
            // the only marker.
            if (arguments.ValueObject.PlayerState == PlayerState.Stoped)
            {
                m_AnimationTreeView.SelectNode(m_AnimationMap[m_CurrentAnimation]);
            }
            else if (m_AnimationTreeView.GetSelectedNodesCount() > 0)
            {
                m_AnimationTreeView.ClearSelection();
            }

            RefreshMoveUpDownButtons(arguments.ValueObject.PlayerState);
            RefreshSegmentButtons();
        }

        /// <summary>
        /// Handles <see cref="ChangingPlayerTime"/> fired by
        /// the animation manager.
        /// </summary>
        /// <param name="sender">The animation manager.</param>
        /// <param name="arguments">The <see cref="ChangingPlayerTime.Arguments"/> that contains
        /// the event data.</param>
        private void OnChangingPlayerTime(object sender, ChangingPlayerTime.Arguments arguments)
        {
            Precondition.ObjectNotNull(m_CurrentAnimation, "m_CurrentAnimation");

            RefreshSegmentButtons();

            // The highlight follows the play head only while playing. Any other state clears it.
            if (arguments.ValueObject.CurrentState != PlayerState.Playing)
            {
                m_AnimationTreeView.ForceHighlightNode = null;
                return;
            }

            // GreatestLowerBound yields the last key frame at or before the new time. Example:
            // frames at 0 s, 2 s and 5 s with time 3.4 s highlight the 2 s frame.
            IKeyFrame currentKeyFrame =
                ((KeyFrameDictionaryEnumerator)
                ((KeyFrameDictionary)m_CurrentAnimation).GreatestLowerBound(
                arguments.ValueObject.NewTime)).Value;

            // Expanding during playback creates the nodes the highlight lookup below needs.
            if (!IsCurrentAnimationTreeNodeExpanded() &&
                m_CurrentAnimation != null && m_AnimationMap.ContainsKey(m_CurrentAnimation))
            {
                ExpandAnimationProgrammatically(m_AnimationMap[m_CurrentAnimation]);
            }

            // We ask for IsCurrentAnimationTreeNodeExpanded as sometimes we arrive without expanding the animation.
            // An example is when we run an auto generated task.
            if (IsCurrentAnimationTreeNodeExpanded())
            {
                TreeNode currentNode = m_KeyFrameMap[currentKeyFrame];
                m_AnimationTreeView.ForceHighlightNode = currentNode;
            }
        }

        /// <summary>
        /// Handles <see cref="KeyFrameIndicatorsSelected"/> fired by
        /// the animation tree view.
        /// </summary>
        /// <param name="sender">The animation tree view.</param>
        /// <param name="arguments">The <see cref="KeyFrameIndicatorsSelected.Arguments"/>
        /// that contains the event data.</param>
        /// <remarks>When the frame on the timeline of the animation view is clicked,
        /// all the key frame indicators within that frame step are shown. An event
        /// with the times of the key frame indicators is 
        /// dispatched.</remarks>
        private void OnKeyFrameIndicatorsSelected(
            object sender, KeyFrameIndicatorsSelected.Arguments arguments)
        {
            Precondition.ObjectNotNull(m_CurrentAnimation, "m_CurrentAnimation");

            m_SelectedKeyFrameNodes.Clear();
            IKeyFrame lastSelectedItem = null;

            // Mirrors a timeline selection into the tree. Nodes exist only while the current
            // animation is expanded. When it is not, the tree selection ends empty but the grid
            // still shows the last selected frame.
            bool currentAnimExpanded = IsCurrentAnimationTreeNodeExpanded();
            foreach (TimeSpan item in arguments.ValueObject.SelectedTime)
            {
                if (currentAnimExpanded)
                {
                    //Update the AnimationTreeExplorer
                    TreeNode node = m_KeyFrameMap[m_CurrentAnimation[item]];
                    if (node != null)
                    {
                        m_SelectedKeyFrameNodes.Add(node);
                    }
                }

                // Every time must be a key frame of m_CurrentAnimation. The grid shows the last
                // one in the order given.
                lastSelectedItem = m_CurrentAnimation[item];
            }

            UpdatePropertyGridForKeyFrame(lastSelectedItem);

            //Update the AnimationTreeExplorer
            List<TreeNode> selectedTreeNodeList = new List<TreeNode>(m_AnimationTreeView.SelectedNodes);
            m_AnimationTreeView.SelectNodes(m_SelectedKeyFrameNodes, false);

            List<TreeNode> newSelectedTreeNodeList = m_SelectedKeyFrameNodes;
            // The cursor node moves and the tree repaints only when the selection actually
            // changed.
            if (m_SelectedKeyFrameNodes.Count > 0 && !AreElementsSame(selectedTreeNodeList, newSelectedTreeNodeList))
            {
                m_AnimationTreeView.CursorNode = m_SelectedKeyFrameNodes[m_SelectedKeyFrameNodes.Count - 1];
                m_AnimationTreeView.Refresh();  
            }

            RefreshMoveUpDownButtons();
            RefreshSegmentButtons();
        }

        /// <summary>
        /// Handles <see cref="KeyFrameCreated"/> fired by
        /// <see cref="AnimationManager"/>.
        /// </summary>
        /// <param name="sender">The animation manager.</param>
        /// <param name="arguments">The <see cref="KeyFrameCreated.Arguments"/> that contains
        /// the data.</param>
        private void OnKeyFrameCreated(object sender, KeyFrameCreated.Arguments arguments)
        {
            m_AnimationTreeView.BeginUpdate();

            TreeNode animationNode = m_AnimationMap[arguments.ValueObject.KeyFrameDictionary];
            Invariant.ObjectNotNull(animationNode, "animationNode");

            IKeyFrame item = arguments.ValueObject.KeyFrameDictionary[arguments.ValueObject.Time];
            TreeNode keyFrameNode = null;

            // If expanded, stale nodes are pruned and one node is added for the new frame. If
            // collapsed, expanding populates every frame, including the new one, so its node is
            // fetched from the map.
            if (animationNode.IsExpanded)
            {
                ArrayList newKeyFramesList = new ArrayList(arguments.ValueObject.KeyFrameDictionary.Values);
                RemoveRedundantKeyFrame(animationNode, newKeyFramesList);
                keyFrameNode = InsertKeyFrameNode(animationNode, item, arguments.ValueObject.Time);
            }
            else
            {
                ExpandAnimationProgrammatically(animationNode);
                keyFrameNode = m_KeyFrameMap[item];
                Invariant.ObjectNotNull(keyFrameNode, "keyFrameNode");
            }
            
            UpdateAnimationNodeText(arguments.ValueObject.KeyFrameDictionary);

            m_AnimationTreeView.EndUpdate();

            m_AnimationTreeView.SelectNode(keyFrameNode);
            RefreshMoveUpDownButtons();
            RefreshSegmentButtons();
            SetAnimationOrder();
            keyFrameNode.EnsureVisible();
        }

        /// <summary>
        /// Handles <see cref="AnimationCreated"/> fired by
        /// <see cref="AnimationManager"/>.
        /// </summary>
        /// <param name="sender">The animation manager.</param>
        /// <param name="arguments">The <see cref="AnimationCreated.Arguments"/> that contains
        /// the data.</param>
        private void OnAnimationCreated(object sender, AnimationCreated.Arguments arguments)
        {
            m_AnimationTreeView.ClearSelection();
            UpdatePropertyGridForKeyFrame(null);

            // m_CurrentAnimation is set before the node is inserted so that later expansion
            // populates the new animation.
            m_CurrentAnimation = arguments.ValueObject.NewKeyFrameDictionary;
            TreeNode animationNode = InsertAnimationNode(m_CurrentAnimation);
            // Renumbers orders so the new animation's order matches its position.
            SetAnimationOrder();

            this.Focus();

            animationNode.Expand();
        }

        /// <summary>
        /// Handles <see cref="ContextActivated"/> fired
        /// by <see cref="FrameworkManagerHost"/>.
        /// </summary>
        /// <param name="sender">The framework manager host.</param>
        /// <param name="arguments">The <see cref="ContextActivated.Arguments"/> that
        /// contains the data.</param>
        private void OnContextActivated(object sender, ContextActivated.Arguments arguments)
        {
            m_Context = arguments.ValueObject.NewContext;
            // Forgets the current animation, which belonged to the previous context.
            m_CurrentAnimation = null;
        }

        /// <summary>
        /// Handles <see cref="ContextChanged"/> fired by
        /// <see cref="FrameworkManagerHost"/>.
        /// </summary>
        /// <param name="sender">The FrameworkManagerHost.</param>
        /// <param name="arguments">The <see cref="ContextChanged.Arguments"/> that contains
        /// the data.</param>
        private void OnContextChanged(object sender, ContextChanged.Arguments arguments)
        {
            m_Context = arguments.ValueObject.KnowledgeObjectContext;

            if (m_AnimationManager != null && !m_AnimationManager.IsDisposed
                && m_AnimationManager.Player != null)
            {
                // The playback-start population hook is attached here and detached in
                // OnContextClosed.
                m_AnimationManager.Player.PlaybackStarting += new EventHandler(OnPlayerPlaybackStarting);
            }
        }

        /// <summary>
        /// Handles <see cref="ContextClosed"/> fired by
        /// <see cref="FrameworkManagerHost"/>.
        /// </summary>
        /// <param name="sender">The FrameworkManagerHost.</param>
        /// <param name="arguments">The <see cref="ContextClosed.Arguments"/> that contains
        /// the data.</param>
        private void OnContextClosed(object sender, ContextClosed.Arguments arguments)
        {
            // Resetting is not required if the control itself has been disposed, or it is in the process of disposing itself.
            if (!IsDisposed)
            {

                if (m_AnimationManager != null && !m_AnimationManager.IsDisposed
                    && m_AnimationManager.Player != null)
                {
                    m_AnimationManager.Player.PlaybackStarting -= new EventHandler(OnPlayerPlaybackStarting);
                }

                // Refresh to make it not display wrong property in PropertyGrid
                UpdatePropertyGridForKeyFrame(null);
                // Reset drops every node, map entry and the current animation.
                Reset();
                m_Context = null;
            }
        }

        /// <summary>
        /// Handles <see cref="ConfigurationLoaded"/> fired by
        /// <see cref="FrameworkManagerHost"/>.
        /// </summary>
        /// <param name="sender">The FrameworkManagerHost.</param>
        /// <param name="arguments">The <see cref="ConfigurationLoaded.Arguments"/> that
        /// contains the data.</param>
        private void OnConfigurationLoaded(object sender, ConfigurationLoaded.Arguments arguments)
        {
            RefreshMoveUpDownButtons();
            // The control starts disabled (Enabled = false in InitializeComponent) and is enabled
            // here once a configuration has loaded.
            Enabled = true;
        }

        /// <summary>
        /// Handles <see cref="ConfigurationClosing"/> fired
        /// by <see cref="FrameworkManagerHost"/>.
        /// </summary>
        /// <param name="sender">The FrameworkManagerHost.</param>
        /// <param name="arguments">The <see cref="ConfigurationClosing.Arguments"/> that
        /// contains the data.</param>
        private void OnConfigurationClosing(object sender, ConfigurationClosing.Arguments arguments)
        {
            Enabled = false;
            Reset();
        }

        /// <summary>
        /// Handles <see cref="KeyFramesMoved"/> fired by
        /// the animation manager.
        /// </summary>
        /// <param name="sender">The animation manager.</param>
        /// <param name="arguments">The <see cref="KeyFramesMoved.Arguments"/> that contains
        /// the event data.</param>
        private void OnKeyFramesMoved(object sender, KeyFramesMoved.Arguments arguments)
        {
            IKeyFrameDictionary modifiedKeyFrameDict = arguments.ValueObject.ModifiedKeyFrameDictionary;
            ArrayList newKeyFramesList = new ArrayList(modifiedKeyFrameDict.Values);

            TreeNode originalAnimationNodes = m_AnimationMap[modifiedKeyFrameDict];
            Invariant.ObjectNotNull(originalAnimationNodes, "animationNode");

            m_AnimationTreeView.BeginUpdate();
            // Moved frames keep their instances, so only stale nodes are pruned. The remaining
            // nodes get text for their new times below.
            RemoveRedundantKeyFrame(originalAnimationNodes, newKeyFramesList);

            bool animationNodeExpanded = IsCurrentAnimationTreeNodeExpanded();
            IKeyFrame lastAdjustedKeyFrame = null;

            foreach (TimeSpan keyFrameTime in modifiedKeyFrameDict.Keys)
            {
                IKeyFrame keyFrame = modifiedKeyFrameDict[keyFrameTime];

                if (animationNodeExpanded)
                {
                    TreeNode nodeToMove = m_KeyFrameMap[keyFrame];
                    Invariant.ObjectNotNull(nodeToMove, "nodeToMove");

                    nodeToMove.Text = CreateKeyFrameDisplayText(keyFrame);
                }

                // The grid ends on the last frame in the animation's key enumeration order.
                lastAdjustedKeyFrame = keyFrame;
            }

            // Re-sorts so nodes follow the new times.
            SortAnimationTreeView();

            m_AnimationTreeView.EndUpdate();

            // Scrolls the last selected node into view after the re-sort has moved it.
            List<TreeNode> selectedNodes = new List<TreeNode>(m_AnimationTreeView.SelectedNodes);
            if (selectedNodes.Count > 0)
            {
                selectedNodes[selectedNodes.Count - 1].EnsureVisible();
            }

            UpdatePropertyGridForKeyFrame(lastAdjustedKeyFrame);
            UpdateAnimationNodeText(modifiedKeyFrameDict);
            SetAnimationIcon(modifiedKeyFrameDict);
        }

        /// <summary>
        /// Handles <see cref="AnimationsLoaded"/> fired by
        /// animation manager.
        /// </summary>
        /// <param name="sender">The animation manager.</param>
        /// <param name="arguments">The <see cref="AnimationsLoaded.Arguments"/> that contains
        /// the data.</param>
        private void OnAnimationsLoaded(object sender, AnimationsLoaded.Arguments arguments)
        {
            // Any previous tree is discarded first.
            Reset();

            m_AnimationTreeView.BeginUpdate();

            // Active animations order by order
            List<IKeyFrameDictionary> activeAnimationList = new List<IKeyFrameDictionary>(
                m_Context.ActiveConfiguration.AnimationManager.KeyFrameDictionaries.Count);
            foreach (KeyFrameDictionary keyFrameDictionary in arguments.ValueObject.KeyFrameDictionaries.Values)
            {
                activeAnimationList.Add(keyFrameDictionary);
            }

            // List.Sort uses the default comparison, which throws InvalidOperationException if the
            // animations are not comparable. Nodes are added in the sorted order.
            activeAnimationList.Sort();

            foreach (IKeyFrameDictionary animation in activeAnimationList)
            {
                InsertAnimationNode(animation);
            }

            // Every animation starts collapsed and shows only the placeholder.
            CollapseAnimationTreeView();

            m_AnimationTreeView.EndUpdate();

            RefreshSegmentButtons();
        }

        /// <summary>
        /// Handles <see cref="ConstraintChanged"/> fired by
        /// the constraint manager.
        /// </summary>
        /// <param name="sender">The constraint manager.</param>
        /// <param name="arguments">The <see cref="ConstraintChanged.Arguments"/> that contains
        /// the event data.</param>
        private void OnConstraintChanged(object sender, ConstraintChanged.Arguments arguments)
        {
            Precondition.ArgumentNotNull(arguments, "arguments");

            // Added refreshes only the animations named by animated constraints of the active
            // configuration. Edited and Removed refresh every animation's icon once any animated
            // constraint is involved. Other actions are ignored.
            if (arguments.ValueObject.Action == ConstraintChanged.Action.Added)
            {
                OnConstraintAdded(arguments.ValueObject.Constraints);
            }
            else if (arguments.ValueObject.Action == ConstraintChanged.Action.Changed)
            {
                OnConstraintChanged(arguments.ValueObject.Constraints);
            }
            else if (arguments.ValueObject.Action == ConstraintChanged.Action.Removed)
            {
                OnConstraintDeleted(arguments.ValueObject.Constraints);
            }
        }

        /// <summary>
        /// Handles <see cref="ConstraintChanged.Action.Edited"/> events
        /// and updates the animation tree icons.
        /// </summary>
        /// <param name="constraints">The changed constraints.</param>
        private void OnConstraintChanged(IEnumerable<IConstraint> constraints)
        {
            Precondition.ArgumentNotNull(constraints, "constraints");
            Invariant.ObjectNotNull(m_AnimationMap, "m_AnimationMap");

            bool isAnimationConstraint = false;
            foreach (IConstraint c in constraints)
            {
                if (c is IAnimatedConstraint)
                {
                    isAnimationConstraint = true;
                    break;
                }
            }

            if (isAnimationConstraint)
            {
                foreach (IKeyFrameDictionary animation in m_AnimationMap.Keys)
                {
                    SetAnimationIcon(animation);
                }
            }
        }

        /// <summary>
        /// Handles <see cref="ConstraintChanged.Action.Added"/> events
        /// and updates the animation tree icons.
        /// </summary>
        /// <param name="constraints">The changed constraints.</param>
        private void OnConstraintAdded(IEnumerable<IConstraint> constraints)
        {
            Precondition.ArgumentNotNull(constraints, "constraints");
            Invariant.ObjectNotNull(m_AnimationMap, "m_AnimationMap");

            List<string> animationIds = new List<string>();

            // Filter out the ones for the current active configuration only. 
            foreach (IConstraint c in constraints)
            {
                if (c is IAnimatedConstraint)
                {
                    IAnimatedConstraint ac = c as IAnimatedConstraint;
                    // Constraints of other configurations do not affect this tree.
                    if (m_Context.ActiveConfiguration.ID == ac.ConfigurationId)
                    {
                        animationIds.Add(ac.Animation.ID);
                    }
                }
            }

            if (animationIds.Count > 0)
            {
                foreach (IKeyFrameDictionary animation in m_AnimationMap.Keys)
                {
                    if (animationIds.Contains(animation.ID))
                    {
                        SetAnimationIcon(animation);
                    }
                }
            }
        }

        /// <summary>
        /// Handles <see cref="ConstraintChanged.Action.Removed"/> events
        /// and updates the animation tree icons.
        /// </summary>
        /// <param name="constraints">The changed constraints.</param>
        private void OnConstraintDeleted(IEnumerable<IConstraint> constraints)
        {
            Precondition.ArgumentNotNull(constraints, "constraints");
            Invariant.ObjectNotNull(m_AnimationMap, "m_AnimationMap");

            bool isAnimationConstraint = false;
            foreach (IConstraint c in constraints)
            {
                if (c is IAnimatedConstraint)
                {
                    isAnimationConstraint = true;
                    break;
                }
            }

            if (isAnimationConstraint)
            {
                foreach (IKeyFrameDictionary animation in m_AnimationMap.Keys)
                {
                    SetAnimationIcon(animation);
                }
            }
        }

        /// <summary>
        /// Handles <see cref="DeleteSound"/> fired by
        /// <see cref="AnimationManager"/>.
        /// </summary>
        /// <param name="sender">The animation manager.</param>
        /// <param name="arguments">The <see cref="DeleteSound.Arguments"/> that
        /// contains the data.</param>
        private void OnDeleteSound(object sender, DeleteSound.Arguments arguments)
        {
            m_AnimationTreeView.BeginUpdate();
            // Adding or removing a sound marks the engine's current animation dirty and updates
            // the audio indicator.
            m_AnimationManager.Engine.CurrentKeyFrameDictionary.IsDirty = true;
            SetAnimationIcon(m_CurrentAnimation);

            // StartTime must be a key frame time of m_CurrentAnimation. The frame icon is updated
            // only if the frame has a node.
            IKeyFrame linkedKeyFrame = m_CurrentAnimation[arguments.ValueObject.StartTime];
            if (m_KeyFrameMap.ContainsKey(linkedKeyFrame))
            {
                UpdateKeyFrameNodeIcon(linkedKeyFrame);
            }

            m_AnimationTreeView.EndUpdate();
        }

        /// <summary>
        /// Handles <see cref="CreateSound"/> fired by
        /// <see cref="AnimationManager"/>.
        /// </summary>
        /// <param name="sender">The animation manager.</param>
        /// <param name="arguments">The <see cref="CreateSound.Arguments"/> containing the data.</param>
        private void OnCreateSound(object sender, CreateSound.Arguments arguments)
        {
            m_AnimationTreeView.BeginUpdate();
            m_AnimationManager.Engine.CurrentKeyFrameDictionary.IsDirty = true;
            SetAnimationIcon(m_CurrentAnimation);

            // StartTime must be a key frame time of m_CurrentAnimation. The frame icon is updated
            // only if the frame has a node.
            IKeyFrame linkedKeyFrame = m_CurrentAnimation[arguments.ValueObject.StartTime];
            if (m_KeyFrameMap.ContainsKey(linkedKeyFrame))
            {
                UpdateKeyFrameNodeIcon(linkedKeyFrame);
            }

            m_AnimationTreeView.EndUpdate();
        }

        /// <summary>
        /// Handles <see cref="CalloutDeleted"/> fired by
        /// the callout manager.
        /// </summary>
        /// <param name="sender">The callout manager.</param>
        /// <param name="arguments">The <see cref="CalloutDeleted.Arguments"/> that contains
        /// the event data.</param>
        private void OnCalloutDeleted(object sender, CalloutDeleted.Arguments arguments)
        {
            // Scans every animation, not only the current one. A frame's icon is refreshed when
            // any of its callout boxes lost its parent callout: the parent is null, disposed, or
            // the deleted callout. UpdateKeyFrameNodeIcon ignores frames without a node.
            foreach (IKeyFrameDictionary anim in m_AnimationManager.KeyFrameDictionaries.Values)
            {
                foreach (IKeyFrame keyFrame in anim.Values)
                {
                    bool updaeIcon = false;
                    foreach (IGraphicDrawing drawing in keyFrame.GraphicDrawingsInZorder)
                    {
                        ICalloutBox callout = drawing as ICalloutBox;
                        if (callout != null)
                        {
                            if (callout.ParentCallout == null
                                || callout.ParentCallout.IsDisposed
                                || callout.ParentCallout.ID == arguments.ValueObject.CalloutId)
                            {
                                updaeIcon = true;
                                break;
                            }
                        }
                    }

                    if (updaeIcon)
                    {
                        UpdateKeyFrameNodeIcon(keyFrame);
                    }
                }
            }
        }

        /// <summary>
        /// Handles <see cref="CalloutSelected"/> fired by the context.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="arguments">The arguments.</param>
        private void CalloutSelectedHandler(object sender, CalloutSelected.Arguments arguments)
        {
            // Capturing callout visibility needs at least one selected callout.
            m_SelectedCalloutsVisibleToolStripMenuItem.Enabled = arguments.ValueObject.NewSelection.Count > 0;
        }

        /// <summary>
        /// Handles <see cref="KeyFrameNameChanged"/> fired by the animation manager.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="arguments">The arguments.</param>
        private void OnKeyFrameNameChanged(
            object sender, KeyFrameNameChanged.Arguments arguments)
        {
            IKeyFrame keyFrame = arguments.ValueObject.KeyFrame;
            // Frames without a node need no update. Their text is built when the animation is
            // populated.
            if (!m_KeyFrameMap.ContainsKey(keyFrame))
            {
                return;
            }

            m_AnimationTreeView.BeginUpdate();
            m_KeyFrameMap[arguments.ValueObject.KeyFrame].Text = CreateKeyFrameDisplayText(
                arguments.ValueObject.KeyFrame);

            // Naming or unnaming a frame switches the section icon.
            UpdateKeyFrameNodeIcon(keyFrame);
            m_AnimationTreeView.EndUpdate();
        }

        /// <summary>
        /// Handles the <see cref="Control.AfterSelect"/> event of <see cref="m_AnimationTreeView"/>.
        /// </summary>
        /// <param name="sender">the <see cref="AnimationTreeView"/>.</param>
        /// <param name="e">Event args containing the data.</param>
        private void OnTreeAfterSelect(object sender, TreeViewEventArgs e)
        {
            RefreshSegmentButtons();

            // Selections reported with Action Unknown skip ProcessNodeSelection. The segment
            // buttons are refreshed for every selection change.
            if (e.Action == TreeViewAction.Unknown)
            {
                return;
            }

            ProcessNodeSelection();
        }

        /// <summary>
        /// Handles the <see cref="Control.AfterCollapse"/> event of <see cref="m_AnimationTreeView"/>.
        /// </summary>
        /// <param name="sender">the <see cref="AnimationTreeView"/>.</param>
        /// <param name="e">Event args containing the data.</param>
        private void OnTreeAfterCollapse(object sender, TreeViewEventArgs e)
        {
            // Collapses reported with Action Unknown are ignored here, leaving nodes and map
            // entries in place.
            if (e.Action == TreeViewAction.Unknown)
            {
                return;
            }

            // A user collapse discards the key frame nodes and their map entries and puts the
            // placeholder back. Real children therefore exist only under an expanded animation,
            // and the next expansion rebuilds them from the animation.
            ClearKeyFrameCache(e.Node.Nodes);
            e.Node.Nodes.Clear();
            InsertDummyKeyFrameNode(e.Node);

            // Tells the manager that no animation is expanded any more.
            m_AnimationManager.HandleAnimationExpanded(null);
        }

        /// <summary>
        /// Handles the <see cref="AnimationTreeView.BeforeExpand"/> event of <see cref="m_AnimationTreeView"/>.
        /// </summary>
        /// <param name="sender">The <see cref="AnimationTreeView"/>.</param>
        /// <param name="e">Event args containing the data.</param>
        private void OnTreeBeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            // Expansions with Action Unknown, and those made while m_InTreeViewSort is set, skip
            // the select-and-populate path. ExpandAnimationProgrammatically populates the node
            // itself.
            if (e.Action == TreeViewAction.Unknown || m_InTreeViewSort)
            {
                return;
            }

            Precondition.ArgumentNotNull(e.Node, "e.Node");
            Precondition.Argument(e.Node.Tag is IKeyFrameDictionary,
                "About to expand a non-animation node");

            // Selecting the node first makes its animation m_CurrentAnimation, through
            // ProcessNodeSelection and the select events. It also collapses any other expanded
            // animation. The postcondition below checks this.
            m_AnimationTreeView.SelectedNode = e.Node;
            ProcessNodeSelection();
            Postcondition.Check(m_CurrentAnimation == ((IKeyFrameDictionary)e.Node.Tag),
                "m_CurrentAnimation does not match the animation of the node expanding.");

            // Population is posted to the message loop, so the children are replaced only after
            // this expand notification has returned.
            BeginInvoke(new MethodInvoker(PerformExpansion));
        }

        /// <summary>
        /// Allow selection key frames beloning to only one animation.        
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">Node selection event args linked to <param name="sender">.</param></param>
        ///  <remarks>Select multiple key frames which beloning to nore than one animation will be cancled.</remarks>
        private void OnTreeUserSelectionChanging(Object sender, NodeSelectionEventArgs args)
        {
            // Rule: a selection may hold either a single animation node or key frames of a single
            // animation, but not both. Example: key frames of A together with animation A are
            // cancelled, as are key frames of A and B. Several key frames of A pass.
            List<TreeNode> selectedTreeNodes = new List<TreeNode>(args.NewSelection);
            KeyFrameDictionary firstAnimation = null;
            bool isAnimationSelected = false;
            bool isKeyFrameSelected = false;

            foreach (TreeNode selectedTreeNode in selectedTreeNodes)
            {
                KeyFrameDictionary otherAnimation = null;

                // Select key frame
                if (selectedTreeNode.Tag is KeyFrameDictionary)
                {
                    otherAnimation = selectedTreeNode.Tag as KeyFrameDictionary;
                    isAnimationSelected = true;
                }
                else if (selectedTreeNode.Tag is KeyFrame
                    && selectedTreeNode.Parent != null
                    && selectedTreeNode.Parent.Tag is KeyFrameDictionary)
                {
                    otherAnimation = selectedTreeNode.Parent.Tag as KeyFrameDictionary;
                    isKeyFrameSelected = true;
                }

                // Figure out if there are mutliple animation selected.
                if (isAnimationSelected && isKeyFrameSelected)
                {
                    // Cancel animation and key frame selection  
                    args.Cancel = true;
                    break;
                }

                if (null == firstAnimation)
                {
                    // Find first animation
                    firstAnimation = otherAnimation;
                }
                else if (firstAnimation != otherAnimation)
                {
                    // Showing more than one animation 
                    args.Cancel = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Handles the <see cref="M_AnimationTreeView.BeforeLabelEdit"/> of <see cref="m_AnimationTreeView"/>.
        /// </summary>
        /// <param name="sender">The <see cref="AnimationTreeView"/>.</param>
        /// <param name="e">A <see cref="NodeLabelEditEventArgs"/> containing the event data.</param>
        private void OnTreeBeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            // The edit box gets the bare name instead of the display text with its time or length.
            // A key frame without a name starts with an empty box.
            if (e.Node.Tag is IKeyFrame)
            {
                m_AnimationTreeView.SetControlEditText(((IKeyFrame)e.Node.Tag).Name ?? string.Empty);
            }
            else if (e.Node.Tag is IKeyFrameDictionary)
            {
                m_AnimationTreeView.SetControlEditText(((IKeyFrameDictionary)e.Node.Tag).Name);
            }
        }

        /// <summary>
        /// Handles the <see cref="m_AnimationTreeView.AfterLabelEdit"/> of <see cref="m_AnimationTreeView"/>.
        /// </summary>
        /// <param name="sender">The <see cref="AnimationTreeView"/>.</param>
        /// <param name="e">A <see cref="NodeLabelEditEventArgs"/> containing the event data.</param>
        private void OnTreeAfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            // Label is null when the user cancels the edit, and there is then nothing to apply.
            if (e.Node == null || e.Label == null)
            {
                return;
            }

            // By default rejects the input from edit box.
            e.CancelEdit = true;

            string newName = e.Label;

            // The TreeView will not apply the label, so the node text is set here by hand. The
            // unchanged and rejected paths reformat it afterwards.
            e.Node.Text = e.Label;
            if (e.Node.Tag is KeyFrameDictionary)
            {
                KeyFrameDictionary animation = e.Node.Tag as KeyFrameDictionary;

                // An empty animation name is refused and the old display text restored. A key
                // frame, by contrast, accepts an empty name.
                if (string.IsNullOrEmpty(newName))
                {
                    ShowMessageBox(Strings.Messages.BlankAnimationNameMessage);
                    e.Node.Text = CreateAnimationDisplayText(animation);
                }
                else if (newName != animation.Name)
                {
                    e.Node.BeginEdit();
                    FireAnimationRenamedEvents(e.Node.Tag as KeyFrameDictionary, newName);
                    e.Node.EndEdit(true);
                }
                else
                {
                    e.Node.Text = CreateAnimationDisplayText(animation);
                }
            }
            else if (e.Node.Tag is IKeyFrame)
            {
                IKeyFrame keyFrame = e.Node.Tag as IKeyFrame;
                if (newName != keyFrame.Name)
                {
                    keyFrame.Name = newName;
                    UpdatePropertyGridForKeyFrame(keyFrame);
                    GetEventHub().Events[typeof(ContextModified)].Invoke(this,
                        new ContextModified.Arguments(
                            new ContextModified.Arguments.Values(
                                m_Context, true)));
                }
                else
                {
                    e.Node.Text = CreateKeyFrameDisplayText(keyFrame);
                }
            }
        }

        /// <summary>
        /// Method called when the create animation button is clicked.
        /// </summary>
        /// <param name="sender">The button that was clicked.</param>
        /// <param name="e">The arguments associated with the click event.</param>
        private void OnCreateAnimationButtonClick(object sender, EventArgs e)
        {
            CreateAnimation();
        }

        /// <summary>
        /// OnClick event of the previous section.
        /// </summary>
        /// <param name="sender">The main form's tool strip play button.</param>
        /// <param name="e">Empty arguments.</param>
        private void OnPreviousSegmentButtonClick(object sender, EventArgs e)
        {
            Precondition.ObjectNotNull(m_AnimationManager, "m_AnimationManager");
            // Button state can be stale when clicked. Re-evaluate and leave rather than index an
            // empty or unpopulated animation.
            if (IsAnimationSegmentMovementDisallowed())
            {
                RefreshSegmentButtons();
                return;
            }

            TimeSpan currentTime = m_AnimationManager.Player.CurrentTime;
            TimeSpan? previousSegmentTime = null;
            TimeSpan? currentSegmentTime = null;
            // Relies on Segments enumerating in ascending time. The loop stops at the first
            // segment after the play head. currentSegmentTime is then the last start at or before
            // the head, and previousSegmentTime the one before that. Example: segments at 0 s, 5
            // s, 10 s with the head at 7 s give current 5 s and previous 0 s.
            foreach (KeyValuePair<TimeSpan, string> segment in m_CurrentAnimation.Segments)
            {
                if (segment.Key > currentTime)
                {
                    break;
                }

                previousSegmentTime = currentSegmentTime;
                currentSegmentTime = segment.Key;
            }

            if (currentSegmentTime.HasValue)
            {
                if (ShouldMoveToPreviousSegment(currentTime, currentSegmentTime.Value))
                {
                    // With no earlier segment, falls back to the animation's first key frame.
                    MoveToKeyFrameTimeWhileRetainingPlayingState(previousSegmentTime ?? m_CurrentAnimation[0].Time);
                }
                else
                {
                    MoveToKeyFrameTimeWhileRetainingPlayingState(currentSegmentTime.Value);
                }
            }
            else
            {
                // The play head lies before every segment, so go to the first key frame.
                MoveToKeyFrameTimeWhileRetainingPlayingState(m_CurrentAnimation[0].Time);
            }

            RefreshSegmentButtons();
        }

        /// <summary>
        /// Checks if <see cref="PreviousAnimationSegmentToleranceMs"/> has been exceeded.
        /// </summary>
        /// <param name="currentTime">The current animation time.</param>
        /// <param name="currentSegmentTime">The current animation segment time.</param>
        /// <returns>A bool indicating whether <see cref="PreviousAnimationSegmentToleranceMs"/> was exceeded.</returns>
        private bool ShouldMoveToPreviousSegment(TimeSpan currentTime, TimeSpan currentSegmentTime)
        {
            // Standing exactly on a segment start always means go one segment further back,
            // whether playing or not.
            if (currentTime == currentSegmentTime)
            {
                return true;
            }

            // When not playing, any offset past the segment start returns to that start, however
            // small.
            if (m_AnimationManager.Player.CurrentState != PlayerState.Playing)
            {
                return false;
            }

            // Example: segment at 10,000 ms and play head at 10,600 ms gives 600, which is within
            // the tolerance, so true. At 11,500 ms the difference is 1,500, so false and the
            // caller restarts the current segment.
            return Math.Abs(currentTime.TotalMilliseconds - currentSegmentTime.TotalMilliseconds) <= PreviousAnimationSegmentToleranceMs;
        }

        /// <summary>
        /// OnClick event of the next section.
        /// </summary>
        /// <param name="sender">The main form's tool strip play button.</param>
        /// <param name="e">Empty arguments.</param>
        private void OnNextSegmentButtonClick(object sender, EventArgs e)
        {
            Precondition.ObjectNotNull(m_AnimationManager, "m_AnimationManager");
            if (IsAnimationSegmentMovementDisallowed())
            {
                RefreshSegmentButtons();
                return;
            }

            TimeSpan? targetTime = null;
            TimeSpan time = m_AnimationManager.Player.CurrentTime;
            foreach (KeyValuePair<TimeSpan, string> segment in m_CurrentAnimation.Segments)
            {
                // With a lone animation node selected, the first segment is taken regardless of
                // the play head.
                if (segment.Key > time || IsSingleAnimationNodeSelected())
                {
                    targetTime = segment.Key;
                    break;
                }
            }

            // With no segment after the play head, go to the last key frame. The animation has at
            // least one frame here because IsAnimationSegmentMovementDisallowed returned false.
            MoveToKeyFrameTimeWhileRetainingPlayingState(targetTime ?? m_CurrentAnimation[m_CurrentAnimation.Count - 1].Time);
            RefreshSegmentButtons();
        }

        /// <summary>
        /// Handles KeyDown events from the tree explorer
        /// and related controls.
        /// </summary>
        /// <param name="sender">The sender of the events.</param>
        /// <param name="e">The arguments for the event.</param>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // Set while the controls are disabled through ProcessToggleAllControls.
            if (m_IgnoreKeyboardInput)
            {
                return;
            }

            // Ctrl+N creates an animation. Delete removes the selected animation or key frames.
            // Return expands an animation or shows a single key frame in the viewport. F2 renames
            // an animation.
            if (e.KeyCode == Keys.N && e.Modifiers == Keys.Control)
            {
                CreateAnimation();
            }
            else if (e.KeyCode == Keys.Delete && m_CurrentAnimation != null)
            {
                if (IsSingleAnimationNodeSelected())
                {
                    ConfirmAndDeleteAnimation();
                }
                else if (m_SelectedKeyFrameNodes.Count > 0)
                {
                    ConfirmAndDeleteKeyFrame();
                }
            }
            else if (e.KeyCode == Keys.Return && m_CurrentAnimation != null)
            {
                if (IsSingleAnimationNodeSelected())
                {
                    m_AnimationTreeView.SelectedNode.Expand();
                }
                else if (IsSingleKeyFrameSelected())
                {
                    Invariant.ObjectNotNull(m_AnimationManager, "m_AnimationManager");
                    m_AnimationManager.InvokeUpdateViewport(
                        ((KeyFrame)m_SelectedKeyFrameNodes[0].Tag).Time);
                }
            }
            else if (e.KeyCode == Keys.F2 && IsSingleAnimationNodeSelected())
            {
                m_AnimationTreeView.SelectedNode.BeginEdit();
            }
        }

        /// <summary>
        /// Handles KeyDown events from the treeview control. This method redirects
        /// such events to <see cref="OnKeyDown"/> when they aren't
        /// specific hotkeys that must be handled by the treeview explicitly.
        /// </summary>
        /// <param name="sender">The sender of the events.</param>
        /// <param name="e">The arguments for the event.</param>
        private void OnTreeKeyDown(object sender, KeyEventArgs e)
        {
            if (m_IgnoreKeyboardInput)
            {
                return;
            }

            // The menu key opens the context menu at the selected node's lower-left corner. Key
            // frame nodes get the key frame menu.
            if (e.KeyCode == Keys.Apps)
            {
                TreeNode selectedTreeNode = m_AnimationTreeView.SelectedNode;
                if (selectedTreeNode == null)
                {
                    return;
                }

                if (selectedTreeNode.Tag is KeyFrame)
                {
                    m_KeyFrameMenuStrip.Show(m_AnimationTreeView,
                        new Point(selectedTreeNode.Bounds.Left, selectedTreeNode.Bounds.Bottom));
                }
                else
                {
                    m_AnimationMenuStrip.Show(m_AnimationTreeView,
                        new Point(selectedTreeNode.Bounds.Left, selectedTreeNode.Bounds.Bottom));
                }
            }
            else if (e.KeyCode == Keys.Q && e.Modifiers == Keys.Control)
            {
                // Ctrl+Q captures everything into the selected key frame, like the Capture > All
                // menu item.
                OnUpdateKeyFrameMenuItemClick(this, EventArgs.Empty);
            }
            else
            {
                OnKeyDown(sender, e);
            }
        }

        /// <summary>
        /// Handles click events from the tree view control.
        /// </summary>
        /// <param name="sender">The sender of the events.</param>
        /// <param name="e">The arguments for the event.</param>
        private void OnTreeMouseClick(object sender, MouseEventArgs e)
        {
            // Wired to MouseUp. A click that misses a node's label and image clears the selection.
            TreeViewHitTestInfo info = m_AnimationTreeView.HitTest(e.Location);

            if (info.Node == null || (info.Location != TreeViewHitTestLocations.Label && info.Location != TreeViewHitTestLocations.Image))
            {
                m_AnimationTreeView.ClearSelection();
                RefreshMoveUpDownButtons();
                RefreshSegmentButtons();
                return;
            }
            
            // Left clicks only refresh the buttons.
            if (MouseButtons.Left == e.Button)
            {
                RefreshMoveUpDownButtons();
                RefreshSegmentButtons();
                return;
            }

            List<TreeNode> selectedNodes = new List<TreeNode>(m_AnimationTreeView.SelectedNodes);
            // A right click on a node outside the current selection selects just that node and
            // applies it at once, so the menu acts on it. A right click inside a multi-selection
            // keeps that selection.
            if (!selectedNodes.Contains(info.Node))
            {
                m_AnimationTreeView.SelectNode(info.Node);

                // Have to activate current selection when right click menu pop up
                ApplyTreeNodeSelection();
            }

            if (info.Node.Tag is KeyFrame)
            {
                m_KeyFrameMenuStrip.Show(m_AnimationTreeView, e.Location);
                RefreshMoveUpDownButtons();
                RefreshSegmentButtons();
            }
            else
            {
                m_AnimationMenuStrip.Show(m_AnimationTreeView, e.Location);
                RefreshMoveUpDownButtons();
                RefreshSegmentButtons();
            }
        }

        /// <summary>
        /// If a key frame is double-clicked, update the viewport.
        /// </summary>
        /// <param name="sender">The sender of the events.</param>
        /// <param name="e">The arguments of the event.</param>
        private void OnNodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            Invariant.ObjectNotNull(m_AnimationManager, "m_AnimationManager");
            // Only key frame nodes respond.
            if (e.Node == null || !(e.Node.Tag is IKeyFrame))
            {
                return;
            }

            m_AnimationManager.InvokeUpdateViewport(((IKeyFrame)e.Node.Tag).Time);
        }

        /// <summary>
        /// Clear the focus from the animation tree explorer when the tool bar is clicked.
        /// </summary>
        /// <param name="sender">The sender of the events.</param>
        /// <param name="e">The arguments of the event.</param>
        private void OnToolStripClick(object sender, EventArgs e)
        {
            // Focusing the tool strip also runs OnControlGotFocus through its GotFocus wiring.
            m_ToolStrip.Focus();
        }

        /// <summary>
        /// Handles click events on the "Create Animation" menu item.
        /// </summary>
        /// <param name="sender">The sender of the events.</param>
        /// <param name="e">The arguments for the event.</param>
        private void OnCreateAnimationMenuStripClick(object sender, EventArgs e)
        {
            CreateAnimation();
        }

        /// <summary>
        /// Handles the "Show key frame command" event.
        /// </summary>
        /// <param name="sender">The sender of the events.</param>
        /// <param name="e">The arguments for the event.</param>
        private void OnKeyFrameMenuStripOpened(object sender, EventArgs e)
        {
            Dictionary<IKeyFrame, TimeSpan> frameTimes = GetCurrentFrameTimes();
            // decide whether the menu need be enabled
            bool enableDelFrame = m_SelectedKeyFrameNodes.TrueForAll(
                delegate(TreeNode node)
                {
                    // Every selected node's frame must be in the current animation, or the
                    // dictionary indexer throws.
                    return node != null && frameTimes[(KeyFrame)node.Tag] != TimeSpan.Zero;
                }
                );

            m_DeleteKeyFrameMenuItem.Enabled = m_CutKeyFrameMenuItem.Enabled = enableDelFrame;
            m_UpdateKeyFrameMenuItem.Enabled = m_UpdateWorkspaceMenuItem.Enabled = m_SelectedKeyFrameNodes.Count == 1;
            m_UpdateKeyFrameViewMenuItem.Enabled = m_SelectedPartsTransformMenuItem.Enabled =
                m_SelectedPartsVisibilityMenuItem.Enabled = 
                m_SelectedKeyFrameNodes.Count > 0 &&
                    m_Context.HierarchyRoot.Collect(NodeCollector.Selector.PartNodes &
                        NodeCollector.Selector.SelectedNodes).Count > 0;
            m_UpdateKeyFrameFlowVisibilitiesMenuItem.Enabled = m_SelectedKeyFrameNodes.Count > 0;
        }

        /// <summary>
        /// Handles the menu item click event.
        /// </summary>
        /// <param name="sender">The sender of the events.</param>
        /// <param name="e">The arguments for the event.</param>
        private void OnDuplicateAnimationMenuItemClick(object sender, EventArgs e)
        {
            EventHub hub = GetEventHub();
            // Identifies the animation by ID, so m_CurrentAnimation must be set.
            hub.Events[typeof(DuplicateAnimation)].Invoke(this,
                    new DuplicateAnimation.Arguments(
                        new DuplicateAnimation.Arguments.Values(m_CurrentAnimation.ID)));
        }

        /// <summary>
        /// Handles the menu item click event.
        /// </summary>
        /// <param name="sender">The sender of the events.</param>
        /// <param name="e">The arguments for the event.</param>
        private void OnReverseAnimationMenuItemClick(object sender, EventArgs e)
        {
            EventHub hub = GetEventHub();
            hub.Events[typeof(CreateReverseAnimation)].Invoke(this,
                    new CreateReverseAnimation.Arguments(
                        new CreateReverseAnimation.Arguments.Values(m_CurrentAnimation.ID)));
        }

        /// <summary>
        /// Updates the <see cref="IKnowledgeObjectContext.Workspace"/> at
        /// the currently selected key frame.
        /// </summary>
        /// <remarks>Records an undo point, then updates the viewport at the selected
        /// key frame and notifies that the user interface and viewport were updated.</remarks>
        private void OnUpdateWorkspaceMenuItemClick(object sender, EventArgs e)
        {
            Precondition.Check(m_SelectedKeyFrameNodes.Count == 1, "There has to be one and only one key frame selected.");
            Dictionary<IKeyFrame, TimeSpan> frameTimes = GetCurrentFrameTimes();
            TimeSpan time = frameTimes[(KeyFrame)m_SelectedKeyFrameNodes[0].Tag];

            EventHub hub = GetEventHub();
            // The undo point is recorded with the frame before the viewport changes.
            hub.Events[typeof(SetUndoBeforeAction)].Invoke(this, new SetUndoBeforeAction.Arguments(
                new SetUndoBeforeAction.Arguments.Values(UndoRedoType.UpdateWorkspaceAction,
                    new UndoableActionArgs(m_Context, new object[] { m_CurrentAnimation[time] }))));
            // Order of update matters here.
            hub.Events[typeof(UpdateViewport)].Invoke(this, new UpdateViewport.Arguments(
                new UpdateViewport.Arguments.Values(time)));
            hub.Events[typeof(RefreshUserInterface)].Invoke(this, new RefreshUserInterface.Arguments(
                new RefreshUserInterface.Arguments.Values()));
            hub.Events[typeof(ViewportUpdated)].Invoke(this, new ViewportUpdated.Arguments(
                new ViewportUpdated.Arguments.Values(time)));
        }

        /// <summary>
        /// Handles the menu item click event.
        /// </summary>
        /// <param name="sender">The sender of the events.</param>
        /// <param name="e">The arguments for the event.</param>
        private void OnUpdateKeyFrameMenuItemClick(object sender, EventArgs e)
        {
            // Does nothing unless exactly one frame of a loaded animation is selected. This
            // matters because Ctrl+Q reaches this handler without the menu state being checked.
            if (m_SelectedKeyFrameNodes.Count != 1 || !m_CurrentAnimation.IsLoaded)
            {
                return;
            }

            // The selected node may refer to a frame that is no longer in the animation.
            if (!GetCurrentFrameTimes().ContainsKey(m_SelectedKeyFrameNodes[0].Tag as IKeyFrame))
            {
                return;
            }

            ShowWaitCursorDuring(delegate()
            {
                Dictionary<IKeyFrame, TimeSpan> frameTimes = GetCurrentFrameTimes();
                TimeSpan time = frameTimes[(KeyFrame)m_SelectedKeyFrameNodes[0].Tag];

                m_AnimationManager.InvokeCreateOrUpdateKeyFrame(time);
            });
        }

        /// <summary>
        /// Handles the menu item click event.
        /// </summary>
        /// <param name="sender">The sender of the events.</param>
        /// <param name="e">The arguments for the event.</param>
        private void OnUpdateKeyFrameVisibleCalloutsMenuItemClick(object sender, EventArgs e)
        {
            PerformEngineActionForSelectedTimes(delegate(IEngine engine, List<TimeSpan> selectedTimes)
            {
                engine.UpdateVisibleCallouts(selectedTimes);
            });
        }

        /// <summary>
        /// Handles the menu item click event.
        /// </summary>
        /// <param name="sender">The sender of the events.</param>
        /// <param name="e">The arguments for the event.</param>
        private void OnUpdateKeyFrameViewMenuItemClick(object sender, EventArgs e)
        {
            PerformEngineActionForSelectedTimes(delegate(IEngine engine, List<TimeSpan> selectedTimes)
            {
                engine.UpdateKeyFrameCamera(selectedTimes);
            });
        }

        private void OnUpdateKeyFramePartTransformMenuItemClick(object sender, EventArgs e)
        {
            PerformEngineActionForSelectedTimes(delegate(IEngine engine, List<TimeSpan> selectedTimes)
            {
                engine.UpdateKeyFramePartsTransform(selectedTimes);
            });
        }

        private void OnUpdateKeyFramePartVisibilityMenuItemClick(object sender, EventArgs e)
        {
            PerformEngineActionForSelectedTimes(delegate(IEngine engine, List<TimeSpan> selectedTimes)
            {
                engine.UpdateKeyFramePartsVisibility(selectedTimes);
            });
        }

        private void OnUpdateKeyFrameFlowVisibilitiesMenuItemClick(object sender, EventArgs e)
        {
            PerformEngineActionForSelectedTimes(delegate(IEngine engine, List<TimeSpan> selectedTimes)
            {
                engine.UpdateKeyFrameFlowStateReferences(selectedTimes);
            });
        }

        /// <summary>
        /// A mechanism to execute an action on engine for selected time using the syntax:<code>
        /// engine.Action(selectedTimes);
        /// </code>
        /// Example:<code>
        /// engine.UpdateVisibleCallouts(selectedTimes);
        /// </code>
        /// </summary>
        /// <param name="engineActionForSelectedTimes">A delegate to invoke on the engine and the selected key frame times.</param>
        private void PerformEngineActionForSelectedTimes(
            EngineActionForSelectedTimes engineActionForSelectedTimes)
        {
            Precondition.ArgumentNotNull(engineActionForSelectedTimes, "engineActionForSelectedTimes");

            // Times are collected before the wait cursor appears. An empty selection fails the
            // precondition instead of calling the engine.
            List<TimeSpan> selectedKeyframes = GetSelectedKeyframes();
            Precondition.Check(selectedKeyframes.Count > 0, "Cannot update when no keyframes are selected.");
            ShowWaitCursorDuring(delegate()
            {
                engineActionForSelectedTimes(m_AnimationManager.Engine, selectedKeyframes);
            });
        }

        /// <summary>
        /// Handles the menu item click event.
        /// </summary>
        /// <param name="sender">The sender of the events.</param>
        /// <param name="e">The arguments for the event.</param>
        private void OnCopyKeyFrameMenuItemClick(object sender, EventArgs e)
        {
            EventHub hub = GetEventHub();
            hub.Events[typeof(InitializeCopyKeyFrame)].Invoke(this,
                new InitializeCopyKeyFrame.Arguments(new InitializeCopyKeyFrame.Arguments.Values()));
        }

        /// <summary>
        /// Handles the menu item click event.
        /// </summary>
        /// <param name="sender">The sender of the events.</param>
        /// <param name="e">The arguments for the event.</param>
        private void OnCutKeyFrameMenuItemClick(object sender, EventArgs e)
        {
            EventHub hub = GetEventHub();
            // The undo point captures the animation and the selected times before the cut is
            // requested.
            hub.Events[typeof(SetUndoBeforeAction)].Invoke(this, new SetUndoBeforeAction.Arguments(
                new SetUndoBeforeAction.Arguments.Values(UndoRedoType.CutKeyFrameAction,
                    new UndoableActionArgs(m_Context, new object[] { m_CurrentAnimation, GetSelectedKeyframes() }))
            ));
            hub.Events[typeof(InitializeCutKeyFrame)].Invoke(this, 
                new InitializeCutKeyFrame.Arguments(new InitializeCutKeyFrame.Arguments.Values()));
        }

        /// <summary>
        /// Handles the menu item click event.
        /// </summary>
        /// <param name="sender">The sender of the events.</param>
        /// <param name="e">The arguments for the event.</param>
        private void OnDeleteKeyFrameMenuItemClick(object sender, EventArgs e)
        {
            ConfirmAndDeleteKeyFrame();
        }

        /// <summary>
        /// Handles the menu item click event.
        /// </summary>
        /// <param name="sender">The sender of the events.</param>
        /// <param name="e">The arguments for the event.</param>
        private void OnRenameKeyFrameMenuItemClick(object sender, EventArgs e)
        {
            Precondition.ObjectNotNull(m_CurrentAnimation, "m_CurrentAnimation");
            Precondition.Check(m_SelectedKeyFrameNodes.Count > 0,
                "m_SelectedKeyFrameNodes.Count != 1");

            // Edits the node of the first selected frame.
            TreeNode keyFrameNode =
                m_KeyFrameMap[(IKeyFrame)m_SelectedKeyFrameNodes[0].Tag];
            keyFrameNode.BeginEdit();
        }

        /// <summary>
        /// Exports the animation to an avi format.
        /// </summary>
        /// <param name="sender">The sender of the events.</param>
        /// <param name="e">The arguments for the event.</param>
        private void OnExportToAviMenuItemClick(object sender, EventArgs e)
        {
            EventHub hub = GetEventHub();
            // The exporter type tells the listener which format to produce.
            hub.Events[typeof(AnimationExportRequested)].Invoke(this,
                new AnimationExportRequested.Arguments(
                    new AnimationExportRequested.Arguments.Values(typeof(AVIExporter))));
        }
        
        /// <summary>
        /// Specifies whether the "Export to AVI command" on the animation's context menu should be visible.
        /// </summary>
        /// <param name="sender">The sender of the events.</param>
        /// <param name="e">The arguments for the event.</param>
        private void OnAnimationMenuStripOpened(object sender, EventArgs e)
        {
            Precondition.ObjectNotNull(m_CurrentAnimation, "m_CurrentAnimation");
            // The separator is shown and hidden together with the export item.
            exportMenuSeparator.Visible = m_ExportMenuItem.Visible = m_AnimationManager.CanExportAvi;
        }

        /// <summary>
        /// Handles the delete animation command via menu.
        /// </summary>
        /// <param name="sender">The sender of the events.</param>
        /// <param name="e">The arguments for the event.</param>
        private void OnDeleteAnimationMenuItem(object sender, EventArgs e)
        {
            ConfirmAndDeleteAnimation();
        }

        /// <summary>
        /// Handles the menu item click event.
        /// </summary>
        /// <param name="sender">The sender of the events.</param>
        /// <param name="e">The arguments for the event.</param>
        private void OnRenameAnimationMenuItemClick(object sender, EventArgs e)
        {
            Precondition.ObjectNotNull(m_CurrentAnimation, "m_CurrentAnimation");

            TreeNode animationNode = m_AnimationMap[m_CurrentAnimation];
            Invariant.ObjectNotNull(animationNode, "animationNode");

            animationNode.BeginEdit();
        }

        /// <summary>
        /// Moves the currently selected key frame node 
        /// down.
        /// </summary>
        /// <param name="sender">The sender of the events.</param>
        /// <param name="e">The arguments for the event.</param>
        private void OnMoveDownClicked(object sender, EventArgs e)
        {
            MoveSelectedItemDown();
            // The button states follow the new position.
            RefreshMoveUpDownButtons();
            RefreshSegmentButtons();
        }

        /// <summary>
        /// Moves the currently selected key frame node up.
        /// </summary>
        /// <param name="sender">The sender of the events.</param>
        /// <param name="e">The arguments for the event.</param>
        private void OnMoveUpClicked(object sender, EventArgs e)
        {
            MoveSelectedItemUp();
            RefreshMoveUpDownButtons();
            RefreshSegmentButtons();
        }

        /// <summary>
        /// Creates the corresponding task.
        /// </summary>
        /// <param name="sender">The sender of the events.</param>
        /// <param name="e">The arguments for the event.</param>
        private void OnCreateTaskClicked(object sender, EventArgs e)
        {
            Precondition.ObjectNotNull(m_CurrentAnimation, "m_CurrentAnimation");

            TreeNode animationNode = m_AnimationMap[m_CurrentAnimation];
            Invariant.ObjectNotNull(animationNode, "animationNode");
            // Expanding first populates the current animation's nodes.
            ExpandAnimationProgrammatically(animationNode);

            m_AnimationManager.UseCurrentDelayLoadedAnimation(
                delegate()
                {
                    if (GenerateTaskFromAnimationRequested != null)
                    {
                        GenerateTaskFromAnimationRequested(this, e);
                    }
                });
        }

        /// <summary>
        /// Marks the context dirty.
        /// </summary>
        private void MakeContextDirty()
        {
            EventHub eventHub = GetEventHub();
            Invariant.ObjectNotNull(eventHub, "eventHub");
            // Marks the context modified and asks the user interface to refresh. Requires a
            // registered event hub.
            eventHub.Events[typeof(ContextModified)].Invoke(this,
                    new ContextModified.Arguments(
                        new ContextModified.Arguments.Values(m_Context, true)));
            eventHub.Events[typeof(RefreshUserInterface)].Invoke(this,
                    new RefreshUserInterface.Arguments(
                        new RefreshUserInterface.Arguments.Values()));  
        }

        /// <summary>
        /// Gets the selected keyframes.
        /// </summary>
        /// <returns>A list of currently selected keyFrame times.</returns>
        private List<TimeSpan> GetSelectedKeyframes()
        {
            Dictionary<IKeyFrame, TimeSpan> frameTimes = GetCurrentFrameTimes();
            List<TimeSpan> times = new List<TimeSpan>();

            // Times follow the order of m_SelectedKeyFrameNodes and are not sorted. Every selected
            // frame must still be in the current animation, or the dictionary indexer throws.
            foreach (TreeNode keyFrameNode in m_SelectedKeyFrameNodes)
            {
                times.Add(frameTimes[(KeyFrame)keyFrameNode.Tag]);
            }
            return times;
        }

        /// <summary>
        /// Inserts an animation node. The placement for this insertion
        /// is currently sorted. Invoking this method with a non-null
        /// animation and key frames will result in the creation of
        /// a dummy key frame node.
        /// </summary>
        /// <param name="animation">The animation to be added.</param>
        /// <returns>The newly created animation node.</returns>
        private TreeNode InsertAnimationNode(IKeyFrameDictionary animation)
        {
            Precondition.ArgumentNotNull(animation, "animation");

            TreeNode animationNode = new TreeNode(CreateAnimationDisplayText(animation));
            animationNode.Tag = animation;

            // The map entry must exist before SetAnimationIcon, which looks the node up.
            m_AnimationMap[animation] = animationNode;
            SetAnimationIcon(animation);
            // The placeholder child makes the node expandable before any key frame node exists.
            InsertDummyKeyFrameNode(animationNode);

            m_AnimationTreeView.Nodes.Add(animationNode);

            // The new node starts collapsed, like every other animation.
            CollapseAnimationTreeView();

            return animationNode;
        }

        /// <summary>
        /// Inserts a key frame node. The placement for this insertion
        /// is currently sorted.
        /// </summary>
        /// <param name="parentNode">The parent animation node</param>
        /// <param name="keyFrame">The key frame.</param>
        /// <param name="time">The time of the key frame.</param>
        /// <returns>The newly created node</returns>
        private TreeNode InsertKeyFrameNode(
            TreeNode parentNode, IKeyFrame keyFrame, TimeSpan time)
        {
            Precondition.ArgumentNotNull(parentNode, "parentNode");
            Precondition.ArgumentNotNull(keyFrame, "keyFrame");

            TreeNode keyFrameNode = new TreeNode(CreateKeyFrameDisplayText(keyFrame));
            keyFrameNode.Tag = keyFrame;
            // Mapped and parented before the icon update, which needs the map entry and returns
            // early unless the current animation is expanded.
            m_KeyFrameMap[keyFrame] = keyFrameNode;
            parentNode.Nodes.Add(keyFrameNode);
            UpdateKeyFrameNodeIcon(keyFrame);
            return keyFrameNode;
        }     

        /// <summary>
        /// Updates the icon for the associated keyframe node.
        /// </summary>
        /// <param name="keyFrame">The keyframe.</param>
        private void UpdateKeyFrameNodeIcon(IKeyFrame keyFrame)
        {
            Precondition.ArgumentNotNull(keyFrame, "keyFrame");

            // Only nodes of the expanded current animation are updated. Other frames have no node
            // to change.
            if (m_KeyFrameMap.ContainsKey(keyFrame) && IsCurrentAnimationTreeNodeExpanded())
            {
                TreeNode keyFrameNode = m_KeyFrameMap[keyFrame];

                int imageIndex = ObjectImageIndexEmpty;
                int stateImageIndex = ObjectImageIndexEmpty;

                // A named key frame is a section and gets the segment icon.
                bool hasSection = !String.IsNullOrEmpty(keyFrame.Name);
                bool hasCallout = KeyFrameContainsNonDisposedCallouts(keyFrame);
                bool hasAudio = !String.IsNullOrEmpty(keyFrame.AudioPath);

                if (hasSection)
                {
                    imageIndex = ObjectImageIndexKeyFrameSection;
                }
                else
                {
                    imageIndex = ObjectImageIndexKeyFrame;
                }

                // State icon priority: audio with callout, then audio, then callout, otherwise a
                // dash.
                if (hasAudio && hasCallout != false)
                {
                    stateImageIndex = StateImageIndexKeyFrameAudioCallout;
                }
                else if (hasAudio)
                {
                    stateImageIndex = StateImageIndexKeyFrameAudio;
                }
                else if (hasCallout)
                {
                    stateImageIndex = StateImageIndexKeyFrameCallout;
                }
                else
                {
                    stateImageIndex = StateImageIndexDash;
                }

                keyFrameNode.ImageIndex = keyFrameNode.SelectedImageIndex = imageIndex;
                keyFrameNode.StateImageIndex = stateImageIndex;
            }
        }

        /// <summary>
        /// A callout box counts only while its parent callout exists and is not disposed. Boxes
        /// orphaned by a callout deletion no longer count.
        /// </summary>
        private bool KeyFrameContainsNonDisposedCallouts(IKeyFrame keyFrame)
        {
            foreach (IGraphicDrawing drawing in keyFrame.GraphicDrawingsInZorder)
            {
                ICalloutBox box = drawing as ICalloutBox;
                if (box != null && box.ParentCallout != null && !box.ParentCallout.IsDisposed)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Inserts a dummy node for key frames. The purpose of this method
        /// is to enable lazy expansion
        /// </summary>
        /// <param name="parentNode">The parent node of this dummy node.</param>
        private void InsertDummyKeyFrameNode(TreeNode parentNode)
        {
            Precondition.ArgumentNotNull(parentNode, "parentNode");

            // The placeholder child gives a collapsed animation its expand glyph without building
            // key frame nodes. It has no Tag and is recognised only by its text.
            TreeNode childNode = new TreeNode(LoadingText);
            // Index 0 is the Empty image in both image lists, so the placeholder shows no icon.
            childNode.ImageIndex = childNode.SelectedImageIndex = StateImageIndexEmpty;

            parentNode.Nodes.Add(childNode);
        }

        /// <summary>
        /// Resets the animation manager by clearing the tree view and all related
        /// internal members.
        /// </summary>
        private void Reset()
        {
            // Clears the tree, the maps and the selection together, so no map entry outlives its
            // node.
            m_AnimationTreeView.ClearNodes();
            m_AnimationMap.Clear();
            m_KeyFrameMap.Clear();
            m_SelectedKeyFrameNodes.Clear();
            m_CurrentAnimation = null;
        }

        /// <summary>
        /// Refreshes the movement commands in the tool strip related
        /// to the currently selected animation node.
        /// </summary>
        private void RefreshMoveUpDownButtons()
        {
            // Without a manager or player, the buttons are computed as if the player were stopped.
            PlayerState playerState = PlayerState.Stoped;
            if (m_AnimationManager != null && m_AnimationManager.Player != null)
            {
                playerState = m_AnimationManager.Player.CurrentState;
            }
            RefreshMoveUpDownButtons(playerState);
        }
 
        /// <summary>
        /// Refreshes the movement commands in the tool strip related
        /// to the currently selected animation node.
        /// </summary>
        /// <param name="playerState">The current state of the player.</param>
        private void RefreshMoveUpDownButtons(PlayerState playerState)
        {
            // Reordering is blocked while playing or force-paused. The first node cannot move up
            // and the last cannot move down. The Nodes indexing is reached only when SelectedNode
            // is set, so Nodes has at least one entry.
            m_MoveDown.Enabled =
                (m_AnimationTreeView.SelectedNode != null) &&
                (m_AnimationTreeView.SelectedNode.Tag is KeyFrameDictionary) &&
                (playerState != PlayerState.Playing && playerState != PlayerState.ForcedPausePlaying) &&
                (m_AnimationTreeView.SelectedNode != m_AnimationTreeView.Nodes[m_AnimationTreeView.Nodes.Count - 1]);
            m_MoveUp.Enabled =
                (m_AnimationTreeView.SelectedNode != null) &&
                (m_AnimationTreeView.SelectedNode.Tag is KeyFrameDictionary) &&
                (playerState != PlayerState.Playing && playerState != PlayerState.ForcedPausePlaying) &&
                (m_AnimationTreeView.SelectedNode != m_AnimationTreeView.Nodes[0]);
        }

        /// <summary>
        /// Updates the property grid displayed on the right with the information
        /// from the given animation.
        /// </summary>
        /// <param name="animation">The given animation, if this is null then the property
        /// grid is set to empty.</param>
        private void UpdatePropertyGridForAnimation(KeyFrameDictionary animation)
        {
            RallaLia.PKM.Animation.UserInterface.PropertiesObject.Animation animationProps = null;

            // Null clears the grid.
            if (animation != null)
            {
                animationProps = new RallaLia.PKM.Animation.UserInterface.PropertiesObject.Animation(animation, m_Context);
            }

            GetEventHub().Events[typeof(UpdatePropertyExplorer)].Invoke(this,
                new UpdatePropertyExplorer.Arguments(
                    new UpdatePropertyExplorer.Arguments.Values(
                        animationProps, typeof(PropertiesTab))));

        }
        /// <summary>
        /// Updates the property grid displayed on the right with the information
        /// from the selected key frame.
        /// </summary>
        /// <param name="selectedKeyFrame">The selected key frame, if this is null
        /// the property grid is set to empty.</param>
        private void UpdatePropertyGridForKeyFrame(IKeyFrame selectedKeyFrame)
        {
            //Iterate  thought animation to find index
            RallaLia.PKM.Animation.UserInterface.PropertiesObject.KeyFrame selectedKeyFrameProp = null;
            // The frame's position is found by reference in m_CurrentAnimation. A frame that is
            // not in it finds no match and clears the grid. A non-null frame requires
            // m_CurrentAnimation to be set.
            if (selectedKeyFrame != null)
            {
                for (int index = 0; index < m_CurrentAnimation.Count; index++)
                {
                    if (m_CurrentAnimation[index] == selectedKeyFrame)
                    {
                        IKeyFrame keyFrame = m_CurrentAnimation[index];
                        // Passes the frame's position index and its audio duration from the
                        // engine.
                        selectedKeyFrameProp = new RallaLia.PKM.Animation.UserInterface.PropertiesObject.KeyFrame(index, keyFrame, m_AnimationManager.Engine.GetAudioDuration(keyFrame));
                    }
                }
            }

            UpdatePropertyExplorer.Arguments.Values values =
                new UpdatePropertyExplorer.Arguments.Values(selectedKeyFrameProp,
                typeof(PropertiesTab));

            UpdatePropertyExplorer.Arguments arguments =
                new UpdatePropertyExplorer.Arguments(values);

            GetEventHub().Events[typeof(UpdatePropertyExplorer)].Invoke(this, arguments);
        }

        /// <summary>
        /// Converts a <see cref="TimeSpan"/> to the format "mm:ss.f".
        /// </summary>
        /// <param name="time">The <see cref="TimeSpan"/> to be converted</param>
        /// <returns>String in the format "mm:ss.f"</returns>
        private string TimespanToString(TimeSpan time)
        {
            // Tenths are truncated by integer division, not rounded: 450 ms and 499 ms both give
            // 4.
            return string.Format(TimeFormat, time.Minutes, time.Seconds, time.Milliseconds / 100);
        }

        /// <summary>
        /// Dispatches animation key frame selected event.
        /// </summary>
        /// <param name="keyframeTimes">The keyframe times.</param>
        private void FireKeyFrameSelectedEvent(List<TimeSpan> keyframeTimes)
        {
            Precondition.ArgumentNotNull(keyframeTimes, "keyFrameNodes");

            // Both events receive one copy, separate from the caller's list.
            List<TimeSpan> arg = new List<TimeSpan>(keyframeTimes);
            EventHub eventHub = GetEventHub();
            eventHub.Events[typeof(KeyFrameNodesSelected)].Invoke(this,
                new KeyFrameNodesSelected.Arguments(
                    new KeyFrameNodesSelected.Arguments.Values(
                        arg)));
            eventHub.Events[typeof(KeyFrameIndicatorsSelected)].Invoke(this,
                new KeyFrameIndicatorsSelected.Arguments(
                    new KeyFrameIndicatorsSelected.Arguments.Values(
                        arg)));
        }

        /// <summary>
        /// Applies the actions related to current tree node selection (animation
        /// or key frame).
        /// </summary>
        private void ApplyTreeNodeSelection()
        {
            List<TimeSpan> selectedTimes = new List<TimeSpan>();
            KeyFrameDictionary selectedAnimation = null;

            // Step 1 - find what's selected
            foreach (TreeNode selectedNode in m_AnimationTreeView.SelectedNodes)
            {
                // selectedAnimation ends as the animation of the last selected node.
                // OnTreeUserSelectionChanging restricts user selections to one animation.
                if (selectedNode.Tag is KeyFrameDictionary)
                {
                    selectedAnimation = selectedNode.Tag as KeyFrameDictionary;
                }
                else if (selectedNode.Tag is KeyFrame)
                {
                    selectedAnimation = selectedNode.Parent.Tag as KeyFrameDictionary;
                    // The frame's time is found by a reference scan over the keys.
                    foreach (TimeSpan keyFrameTime in selectedAnimation.Keys)
                    {
                        if (selectedAnimation[keyFrameTime] == selectedNode.Tag)
                        {
                            selectedTimes.Add(keyFrameTime);
                            break;
                        }
                    }
                }
            }
            // Times are sorted ascending, so the grid below shows the earliest selected frame.
            selectedTimes.Sort();

            // Step 2 - act on it
            if (selectedAnimation != null && selectedAnimation != m_CurrentAnimation)
            {
                // Selectedd animation is different from the tree explorer's
                // current animation
                m_Context.PrimaryCanvas.SuspendDrawing();
                // Drawing is suspended and the display locked while switching animations. The
                // nested finally blocks undo both in reverse order even if a handler throws.
                try
                {
                    EventHub eventHub = GetEventHub();
                    if (eventHub != null)
                    {
                        eventHub.Events[typeof(LockDisplay)].Invoke(this, null);
                    }
                    try
                    {
                        // Sets m_CurrentAnimation, so the key frame lookup below uses the new
                        // animation.
                        FireSelectAnimationEvents(selectedAnimation);
                        m_AnimationTreeView.SelectNodes(
                            new TreeNode[] { m_AnimationMap[selectedAnimation] }, false);
                        m_AnimationMap[selectedAnimation].EnsureVisible();
                        m_Context.SetManipulationMode();
                    }
                    finally
                    {
                        if (eventHub != null)
                        {
                            eventHub.Events[typeof(UnlockDisplay)].Invoke(this, null);
                        }
                    }
                }
                finally
                {
                    m_Context.PrimaryCanvas.ResumeDrawing();
                }
            }

            // If key frames are selected, notify listeners and show the earliest frame. A lone
            // animation node shows the animation. Anything else, such as the placeholder, clears
            // the grid.
            if (selectedTimes.Count > 0)
            {
                FireKeyFrameSelectedEvent(selectedTimes);
                UpdatePropertyGridForKeyFrame(m_CurrentAnimation[selectedTimes[0]]);
            }
            else if (selectedAnimation != null &&
                m_AnimationTreeView.SelectedNode != null &&
                m_AnimationTreeView.SelectedNode.Tag is KeyFrameDictionary)
            {
                UpdatePropertyGridForAnimation(selectedAnimation);
            }
            else
            {
                UpdatePropertyGridForKeyFrame(null);
            }

            RefreshMoveUpDownButtons();
            RefreshSegmentButtons();
        }


        /// <summary>
        /// Fires the animation selected events from the animation tree view.
        /// </summary>
        /// <param name="animation">The currently selected animation.</param>
        private void FireSelectAnimationEvents(KeyFrameDictionary animation)
        {
            EventHub eventHub = GetEventHub();
            // The property explorer stays locked for the whole switch.
            eventHub.Events[typeof(LockPropertyExplorer)].Invoke(this, null);
            SelectAnimation.Arguments.Values selectAnimationArgumentsValues =
                new SelectAnimation.Arguments.Values(animation);

            SelectAnimation.Arguments selectAnimationArguments =
                new SelectAnimation.Arguments(selectAnimationArgumentsValues);

            eventHub.Events[typeof(SelectAnimation)].Invoke(this,
                selectAnimationArguments);

            // Set between SelectAnimation and AnimationSelected, so AnimationSelected listeners
            // see the new current animation.
            m_CurrentAnimation = animation;
            
            eventHub.Events[typeof(AnimationSelected)].Invoke(this,
                new AnimationSelected.Arguments(
                    new AnimationSelected.Arguments.Values(animation)));

            // Every animation switch is followed by an empty key frame selection.
            eventHub.Events[typeof(KeyFrameNodesSelected)].Invoke(this,
                new KeyFrameNodesSelected.Arguments(
                    new KeyFrameNodesSelected.Arguments.Values(
                        new List<TimeSpan>())));
            eventHub.Events[typeof(UnlockPropertyExplorer)].Invoke(this, null);   
        }

        /// <summary>
        /// Shows wait cusror when delegate running
        /// </summary>
        /// <param name="action">Action need to be invoked</param>
        private void ShowWaitCursorDuring(RallaLia.Extensibility.Action action)
        {
            // The default cursor is restored in finally even if the action throws.
            FireChangeMouseCursorEvent(Cursors.WaitCursor);
            try
            {
                action();
            }
            finally
            {
                FireChangeMouseCursorEvent(Cursors.Default);    
            }
        }

        /// <summary>
        /// Asks for the mouse cursor to be changed.
        /// </summary>
        /// <param name="cursor">The cursor to show.</param>
        private void FireChangeMouseCursorEvent(Cursor cursor)
        {
            EventHub eventHub = GetEventHub();
            eventHub.Events[typeof(ChangeMouseCursor)].Invoke(this,
                    new ChangeMouseCursor.Arguments(
                        new ChangeMouseCursor.Arguments.Values(cursor)));
        }

        /// <summary>
        /// Shows a message box with an OK button.
        /// </summary>
        /// <param name="message">The message shown on the message box.</param>
        private void ShowMessageBox(string message)
        {
            System.Windows.Forms.MessageBox.Show(message,
                        System.Windows.Forms.Application.ProductName,
                        System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// Compares if two tree node lists contain the same elements
        /// </summary>
        /// <param name="list1">The first list to be compared.</param>
        /// <param name="list2">The second list to be copared against.</param>
        /// <returns>Whether the two lists the same.</returns>
        private bool AreElementsSame(List<TreeNode> list1, List<TreeNode> list2)
        {
            // Each node of list2 must match an unused node of list1, and order does not matter.
            // Example: [a, b] against [b, a] is true. [a, b] against [a, a] is false, because the
            // second a finds no match left.
            if (list1.Count != list2.Count)
            {
                return false;
            }

            Dictionary<TreeNode, object> dict = new Dictionary<TreeNode, object>();
            foreach (TreeNode node in list1)
            {
                dict[node] = null;
            }

            foreach (TreeNode node in list2)
            {
                if (!dict.ContainsKey(node))
                {
                    return false;
                }
                else
                {
                    dict.Remove(node);
                }
            }
            return true;
        }

        /// <summary>
        /// Fires the animation renamed events from the animation tree view.
        /// </summary>
        /// <param name="animation"> The currently selected animation.</param>
        /// <param name="newName"> The new name of the specified animation.</param>
        private void FireAnimationRenamedEvents(KeyFrameDictionary animation, string newName)
        {
            Precondition.ArgumentNotNull(animation, "animation");
            Precondition.Argument(!string.IsNullOrEmpty(newName), "The new name is null ot empty");

            animation.Name = newName;
            UpdatePropertyGridForAnimation(animation);
            GetEventHub().Events[typeof(ContextModified)].Invoke(this,
                new ContextModified.Arguments(
                    new ContextModified.Arguments.Values(m_Context, true)));
        }
        
        /// <summary>
        /// Creates an animation.
        /// </summary>
        private void CreateAnimation()
        {
            EventHub hub = GetEventHub();
            hub.Events[typeof(Events.CreateAnimation)].Invoke(this,
                new Events.CreateAnimation.Arguments(
                    new Events.CreateAnimation.Arguments.Values(DefaultAnimationName)));

            SetAnimationOrder();
        }

        /// <summary>
        /// Gets the event hub.
        /// </summary>
        /// <returns>The event hub with a matching key.</returns>
        private EventHub GetEventHub()
        {
            // Requires RegisterForEventNotification to have run first.
            Precondition.ObjectNotNull(m_EventHubKey, "m_EventHubKey");

            EventHub hub = EventHubController.Instance[m_EventHubKey];

            Postcondition.ObjectNotNull(hub, "hub");

            return hub;
        }
        
        /// <summary>
        /// Confirms the menu item "Delete Animation."
        /// </summary>
        private void ConfirmAndDeleteAnimation()
        {
            Precondition.ObjectNotNull(m_CurrentAnimation, "m_CurrentAnimation");
            // Ask a process to confirm the deletion of selected keyframes
            EventHub hub = GetEventHub();
            // Only requests the deletion. The tree changes when AnimationDeleted arrives.
            hub.Events[typeof(InitializeDeleteAnimation)].Invoke(this,
                new InitializeDeleteAnimation.Arguments(
                    new InitializeDeleteAnimation.Arguments.Values()));
        }

        /// <summary>
        /// Confirms the menu item "Delete Key frame."
        /// </summary>
        private void ConfirmAndDeleteKeyFrame()
        {
            Precondition.ObjectNotNull(m_CurrentAnimation, "m_CurrentAnimation");

            EventHub hub = GetEventHub();
            hub.Events[typeof(InitializeDeleteKeyFrame)].Invoke(this,
                new InitializeDeleteKeyFrame.Arguments(
                    new InitializeDeleteKeyFrame.Arguments.Values()));
            m_AnimationManager.Engine.CurrentKeyFrameDictionary.IsDirty = true;
        }

        /// <summary>
        /// Gets a dictionary which maps each <see cref="IKeyFrame"/> in
        /// the currently selected animation to its timestamp.
        /// </summary>
        /// <returns>A dictionary of key frames to their times.</returns>
        private Dictionary<IKeyFrame, TimeSpan> GetCurrentFrameTimes()
        {
            Precondition.ObjectNotNull(m_CurrentAnimation, "m_CurrentAnimation");

            Dictionary<IKeyFrame, TimeSpan> frameTimes = new Dictionary<IKeyFrame, TimeSpan>();
            // Inverse of the animation's time-to-frame mapping. If one frame instance sat at two
            // times, the later key in enumeration order would win.
            foreach (TimeSpan time in m_CurrentAnimation.Keys)
            {
                IKeyFrame keyFrameItem = m_CurrentAnimation[time];
                frameTimes[keyFrameItem] = time;
            }

            return frameTimes;
        }

        /// <summary>
        /// Set tree node order
        /// </summary>
        private void SetAnimationOrder()
        {
            // Renumbers every animation from its current position, so orders stay 1..N with no
            // gaps. Every top-level node must be an animation.
            foreach (TreeNode node in m_AnimationTreeView.Nodes)
            {
                Invariant.Check(node.Tag is IKeyFrameDictionary,
                    "Node doesn't have IKeyFrameDictionary as Tag");

                ((IKeyFrameDictionary)node.Tag).Order = (node.Index + 1);
            }
        }

        /// <summary>
        /// Sets the icon for an animation._
        /// </summary>
        /// <param name="animation">The animation whose icon must be updated. </param>
        private void SetAnimationIcon(IKeyFrameDictionary animation)
        {
            Precondition.ArgumentNotNull(animation, "animation");
            // The animation must already be in the map.
            TreeNode animationNode = m_AnimationMap[animation];

            // The animation icon shows constraint use. The state icon shows audio anywhere in the
            // animation, otherwise a dash.
            bool hasAudio = animation.HasAudioForAnimation(true);
            IConstraint c = m_Context.ConstraintManager.GetRelevantAnimatedConstraint(
                m_Context.ActiveConfiguration.ID, animation.ID);

            int imageIndex = ObjectImageIndexEmpty;
            int stateImageIndex = StateImageIndexEmpty;

            if (null != c)
            {
                imageIndex = ObjectImageIndexAnimationConstraint;
            }
            else
            {
                imageIndex = ObjectImageIndexAnimation;
            }

            if (hasAudio)
            {
                stateImageIndex = StateImageIndexAnimationAudio;
            }
            else
            {
                stateImageIndex = StateImageIndexDash;
            }

            animationNode.ImageIndex = animationNode.SelectedImageIndex = imageIndex;
            animationNode.StateImageIndex = stateImageIndex;
        }

        /// <summary>
        /// Checks whether a single animation node has been selected.
        /// </summary>
        /// <returns>A <see cref="bool"/>, true if a single animation
        /// node has been selected.</returns>
        private bool IsSingleAnimationNodeSelected()
        {
            return m_AnimationTreeView.GetSelectedNodesCount() == 1 &&
                    m_AnimationTreeView.SelectedNode.Tag is KeyFrameDictionary;
        }

        /// <summary>
        /// Checks whether a new single animation node has been selected. This must be called
        /// only after the selection has been made.
        /// </summary>
        /// <returns>A <see cref="bool"/>, true if a single animation
        /// node has been selected and was not previously selected, false if otherwise.</returns>
        private bool IsNewSingleAnimationNodeSelected()
        {
            // Must run before ApplyTreeNodeSelection updates m_CurrentAnimation, so the comparison
            // is against the previously current animation.
            return IsSingleAnimationNodeSelected() &&
              !((KeyFrameDictionary)m_AnimationTreeView.SelectedNode.Tag == m_CurrentAnimation);
        }

        /// <summary>
        /// Sorts the animation tree view and ensures that
        /// the flag <see cref="m_InTreeViewSort"/> is set appropriately.
        /// </summary>
        private void SortAnimationTreeView()
        {
            m_InTreeViewSort = true;
            m_AnimationTreeView.Sort();
            m_InTreeViewSort = false;
        }
        
        /// <summary>
        /// Collapses the animation tree view and tells the animation manager
        /// that no animation is expanded.
        /// </summary>
        private void CollapseAnimationTreeView()
        {
            m_AnimationTreeView.CollapseAll();
            // The manager is told that no animation is expanded.
            m_AnimationManager.HandleAnimationExpanded(null);
        }

        /// <summary>
        /// Processes node selections to prepare for expansion by ensuring that the node expansion
        /// expands the newly selected node only.
        /// </summary>
        private void ProcessNodeSelection()
        {
            // A switch to another animation collapses everything first, so at most one animation
            // is expanded.
            if (IsNewSingleAnimationNodeSelected())
            {
                // Collapse the current animation
                CollapseAnimationTreeView();
            }

            ApplyTreeNodeSelection();
        }

        /// <summary>
        /// Performs expansion logic for the current animation.
        /// </summary>
        private void PerformExpansion()
        {
            PerformExpansion(true);
        }

        /// <summary>
        /// Performs expansion logic for the current animation.
        /// </summary>
        /// <param name="updateSelection">A value indicating whether the selection should be updated
        /// along with the given expansion.</param>
        private void PerformExpansion(bool updateSelection)
        {
            Precondition.ObjectNotNull(m_AnimationManager, "m_AnimationManager");

            EventHub eventHub = GetEventHub();
            if (eventHub != null)
            {
                eventHub.Events[typeof(LockDisplay)].Invoke(this, null);
            }

            try
            {
                // The manager is told first, then m_CurrentAnimation's node is rebuilt.
                // m_CurrentAnimation must be set.
                m_AnimationManager.HandleAnimationExpanded(m_CurrentAnimation);
                PopulateKeyFrameNodesForAnimation(m_CurrentAnimation);

                if (updateSelection)
                {
                    // The old key frame nodes were just replaced, so the stale selection list is
                    // dropped before the selection is reapplied.
                    m_SelectedKeyFrameNodes.Clear();
                    ApplyTreeNodeSelection();
                }
                
                Focus(); // ensures we have focus if we were clicked on by creating an animation
            }
            finally
            {
                if (eventHub != null)
                {
                    eventHub.Events[typeof(UnlockDisplay)].Invoke(this, null);
                }
            }
        }

        /// <summary>
        /// Handles PlaybackStarting of this Player.
        /// </summary>
        /// <param name="sender">The sender of the events.</param>
        /// <param name="unused">The arguments for the event.</param>
        private void OnPlayerPlaybackStarting(object sender, EventArgs unused)
        {
            // Playback may start on an animation whose node is collapsed. Populating it here gives
            // the play-head highlight nodes to find.
            m_AnimationManager.HandleAnimationExpanded(m_AnimationManager.Engine.CurrentKeyFrameDictionary);
            PopulateKeyFrameNodesForAnimation(m_AnimationManager.Engine.CurrentKeyFrameDictionary);
        }

        /// <summary>
        /// Populates the key frame nodes for the given animation.
        /// </summary>
        /// <param name="animation">The animation whose key frame nodes are to be populated.</param>
        private void PopulateKeyFrameNodesForAnimation(IKeyFrameDictionary animation)
        {
            Precondition.ArgumentNotNull(animation, "animation");
            Invariant.ObjectNotNull(m_AnimationMap, "m_AnimationMap");

            TreeNode animationNode = m_AnimationMap[animation];
            // Removes the placeholder or any earlier nodes, then adds one node per key frame. Map
            // entries for frames that still exist are overwritten with the new nodes.
            animationNode.Nodes.Clear();

            foreach (TimeSpan keyFrameTime in animation.Keys)
            {
                InsertKeyFrameNode(animationNode, animation[keyFrameTime], keyFrameTime);
            }
        }
   
        /// <summary>
        /// Toggles all the controls on the animation user interface.
        /// </summary>
        /// <param name="enable">whether to enable the controls.</param>
        private void ProcessToggleAllControls(bool enable)
        {
            foreach (Control c in this.Controls)
            {
                // The tool strip stays enabled. Of its items, only the create button follows the
                // flag.
                if (c != m_ToolStrip)
                {
                    c.Enabled = enable;
                }
            }
            m_CreateAnimationButton.Enabled = enable;
            // Keyboard shortcuts are ignored while the controls are disabled.
            m_IgnoreKeyboardInput = !enable;
        }

        /// <summary>
        /// Moves the selection and caret to the upcoming animation segement.
        /// </summary>
        /// <param name="keyFrameTime">The timespan time for the key frame to move to.</param>
        private void MoveToKeyFrameTimeWhileRetainingPlayingState(TimeSpan keyFrameTime)
        {
            // Every caller passes a key frame time of m_CurrentAnimation, including segment start
            // times.
            Precondition.Check(m_CurrentAnimation.Contains(keyFrameTime), "KeyFrame not in animation");

            // Callout window should not be displayed on screen when select by SegmentButton.
            m_AnimationManager.Player.EnableCalloutAcknowledgement = false;

            // Set a flag to indicate we are not playing anymore.
            bool previouslyPlaying = m_AnimationManager.Player.CurrentState == PlayerState.Playing;
            // Callout acknowledgement is restored in finally even if selection or the viewport
            // update throws. Playback resumes only after that, and only on success, so a failure
            // leaves the player paused.
            try
            {
                IKeyFrame segmentFrame = m_CurrentAnimation[keyFrameTime];
                if (previouslyPlaying)
                {
                    // Paused across the jump and resumed at the end, so the player keeps its
                    // earlier playing state.
                    m_AnimationManager.Player.Pause();
                }

                // The map indexer throws if the frame has no node. That is why segment movement
                // requires the current animation to be expanded and populated.
                m_AnimationTreeView.SelectNode(m_KeyFrameMap[segmentFrame]);
                // Pushes the new key frame selection to the timeline and property grid.
                ProcessNodeSelection();
                m_AnimationManager.InvokeUpdateViewport(keyFrameTime);
            }
            finally
            {
                m_AnimationManager.Player.EnableCalloutAcknowledgement = true;
            }

            if (previouslyPlaying)
            {
                m_AnimationManager.Player.Play();
            }
        }

        /// <summary>
        /// Updates the enabled state of the PreviousSegment and NextSegment buttons.
        /// </summary>
        private void RefreshSegmentButtons()
        {
            if (IsAnimationSegmentMovementDisallowed())
            {
                DisableSegmentButtons();
                return;
            }

            // Next is disabled at the last frame's time and Previous at the first frame's time.
            // Example: frames at 0 s and 8 s with the play head at 0 s leave Previous off and Next
            // on.
            m_NextSegmentButton.Enabled = m_AnimationManager.Player.CurrentTime != m_CurrentAnimation[m_CurrentAnimation.Count - 1].Time;
            m_PreviousSegmentButton.Enabled = m_AnimationManager.Player.CurrentTime != m_CurrentAnimation[0].Time;
        }

        /// <summary>
        /// Returns a value indicating whether moving between the segments of the current
        /// animation is disallowed, i.e. there is no current animation with key frames
        /// whose tree node is expanded and populated.
        /// </summary>
        /// <returns>A bool indicating whether segment movement is disallowed.</returns>
        private bool IsAnimationSegmentMovementDisallowed()
        {
            // The Count check comes before callers index [0] and [Count - 1]. An unpopulated node
            // has no key frame nodes to select.
            return
                m_CurrentAnimation == null ||
                m_CurrentAnimation.Count == 0 ||
                !IsCurrentAnimationTreeNodeExpanded() ||
                CurrentAnimationTreeNodeHasDummyNode();
        }

        /// <summary>
        /// Returns a bool indicating whether there's a dummy child node in the current animation's
        /// TreeNode currently shown in the UserFrame.
        /// </summary>
        /// <returns>A bool indicating whether there's a dummy child node in the current animation's
        /// TreeNode currently shown in the UserFrame.</returns>
        private bool CurrentAnimationTreeNodeHasDummyNode()
        {
            if (m_CurrentAnimation == null || !m_AnimationMap.ContainsKey(m_CurrentAnimation))
            {
                return false;
            }

            TreeNode animationNode = m_AnimationMap[m_CurrentAnimation];
            // Exactly one child carrying the placeholder text means the node has not been
            // populated yet.
            return animationNode.Nodes.Count == 1 && animationNode.FirstNode.Text == LoadingText;
        }

        /// <summary>
        /// Returns a bool indicating whether the current animation's TreeNode is expanded.
        /// </summary>
        /// <returns>A bool indicating whether the current animation's TreeNode is expanded.</returns>
        private bool IsCurrentAnimationTreeNodeExpanded()
        {
            if (m_CurrentAnimation == null || !m_AnimationMap.ContainsKey(m_CurrentAnimation))
            {
                return false;
            }

            return m_AnimationMap[m_CurrentAnimation].IsExpanded;
        }

        /// <summary>
        /// Disables the previous segment and next segment buttons.
        /// </summary>
        private void DisableSegmentButtons()
        {
            m_PreviousSegmentButton.Enabled = m_NextSegmentButton.Enabled = false;
        }

        /// <summary>
        /// Updates the node text for a given animation with the given animation's name and length.
        /// </summary>
        /// <param name="animation">A given animation</param>
        private void UpdateAnimationNodeText(IKeyFrameDictionary animation)
        {
            Precondition.ArgumentNotNull(animation, "animation");
            TreeNode treenode = m_AnimationMap[animation];
            // The text carries the animation length, so it is rebuilt whenever frames are added,
            // removed or moved.
            treenode.Text = CreateAnimationDisplayText(animation);
        }

        /// <summary>
        /// Creates display text for a given key frame.
        /// </summary>
        /// <param name="keyFrame">The key frame to create display text for.</param>
        /// <returns>The display text string.</returns>
        private string CreateKeyFrameDisplayText(IKeyFrame keyFrame)
        {
            Precondition.ArgumentNotNull(keyFrame, "keyFrame");
            return string.Format(KeyFrameNodeNameFormat,
                TimespanToString(keyFrame.Time),
                string.IsNullOrEmpty(keyFrame.Name) ? string.Empty : string.Format(KeyFrameNodeNameTrailingFormat, keyFrame.Name)
            );
        }

        /// <summary>
        /// Creates display text for a given animation.
        /// </summary>
        /// <param name="animation">The animation to create display text for.</param>
        /// <returns>The display text string.</returns>
        private string CreateAnimationDisplayText(IKeyFrameDictionary animation)
        {
            Precondition.ArgumentNotNull(animation, "animation");
            return string.Format(AnimationNodeNameFormat, animation.Name, TimespanToString(animation.Length));
        }

        /// <summary>
        /// Initializes image and state image lists for the tree view.
        /// </summary>
        private void InitializeImageLists()
        {
            m_TreeNodeImageList.Images.AddRange(m_ObjectImageArray);
            m_TreeNodeStateImageList.Images.AddRange(m_ObjectStateImageArray);
        }

        /// <summary>
        /// Dispose this and all child elements.
        /// </summary>
        /// <param name="disposing">Whether to dispose.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.m_UpdateMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_UpdateKeyFrameMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_UpdateKeyFrameViewMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.separator1 = new RallaLia.Extensibility.Producer.UserInterfaces.Separator();
            this.m_SelectedPartsTransformMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_SelectedPartsVisibilityMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.separator2 = new RallaLia.Extensibility.Producer.UserInterfaces.Separator();
            this.m_SelectedCalloutsVisibleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.separator3 = new RallaLia.Extensibility.Producer.UserInterfaces.Separator();
            this.m_UpdateKeyFrameFlowVisibilitiesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.m_TreeNodeImageList = new System.Windows.Forms.ImageList(this.components);
            this.m_AnimationMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.m_DuplicateAnimationMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_ReverseAnimationMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_CreateTaskMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_ExportMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportMenuSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.m_DeleteAnimationMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_RenameAnimationMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_ExportToAviMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_KeyFrameMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.m_UpdateWorkspaceMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.updateMenuSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.m_CopyKeyFrameMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_CutKeyFrameMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pasteMenuSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.m_DeleteKeyFrameMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_RenameKeyFrameMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_CreateAnimationMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_CreateAnimationToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.m_ToolStrip = new System.Windows.Forms.ToolStrip();
            this.m_CreateAnimationButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.m_PlayPauseToolStripButton = new RallaLia.PKM.Animation.UserInterface.Buttons.PlayPauseButton();
            this.m_StopToolStripButton = new RallaLia.PKM.Animation.UserInterface.Buttons.StopButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.m_PreviousSegmentButton = new System.Windows.Forms.ToolStripButton();
            this.m_NextSegmentButton = new System.Windows.Forms.ToolStripButton();
            this.m_MoveDown = new System.Windows.Forms.ToolStripButton();
            this.m_MoveUp = new System.Windows.Forms.ToolStripButton();
            this.m_AnimationTreeView = new RallaLia.PKM.Animation.UserInterface.Windows.TreeView.AnimationTreeView();
            this.m_TreeNodeStateImageList = new System.Windows.Forms.ImageList(this.components);
            System.Windows.Forms.ToolStripSeparator reverseAnimationMenuSeparator = new System.Windows.Forms.ToolStripSeparator();
            System.Windows.Forms.ToolStripSeparator acceptChangesMenuSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.m_AnimationMenuStrip.SuspendLayout();
            this.m_KeyFrameMenuStrip.SuspendLayout();
            this.m_ToolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // reverseAnimationMenuSeparator
            // 
            reverseAnimationMenuSeparator.Name = "reverseAnimationMenuSeparator";
            reverseAnimationMenuSeparator.Size = new System.Drawing.Size(213, 6);
            // 
            // acceptChangesMenuSeparator
            // 
            acceptChangesMenuSeparator.Name = "acceptChangesMenuSeparator";
            acceptChangesMenuSeparator.Size = new System.Drawing.Size(151, 6);
            // 
            // m_UpdateMenuItem
            // 
            this.m_UpdateMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_UpdateKeyFrameMenuItem,
            this.m_UpdateKeyFrameViewMenuItem,
            this.separator1,
            this.m_SelectedPartsTransformMenuItem,
            this.m_SelectedPartsVisibilityMenuItem,
            this.separator2,
            this.m_SelectedCalloutsVisibleToolStripMenuItem,
            this.separator3,
            this.m_UpdateKeyFrameFlowVisibilitiesMenuItem});
            this.m_UpdateMenuItem.Name = "m_UpdateMenuItem";
            this.m_UpdateMenuItem.Size = new System.Drawing.Size(124, 22);
            this.m_UpdateMenuItem.Text = "Captu&re";
            // 
            // m_UpdateKeyFrameMenuItem
            // 
            this.m_UpdateKeyFrameMenuItem.Name = "m_UpdateKeyFrameMenuItem";
            this.m_UpdateKeyFrameMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Q)));
            this.m_UpdateKeyFrameMenuItem.Size = new System.Drawing.Size(202, 22);
            this.m_UpdateKeyFrameMenuItem.Text = "&All";
            this.m_UpdateKeyFrameMenuItem.Click += new System.EventHandler(this.OnUpdateKeyFrameMenuItemClick);
            // 
            // m_UpdateKeyFrameViewMenuItem
            // 
            this.m_UpdateKeyFrameViewMenuItem.Name = "m_UpdateKeyFrameViewMenuItem";
            this.m_UpdateKeyFrameViewMenuItem.Size = new System.Drawing.Size(202, 22);
            this.m_UpdateKeyFrameViewMenuItem.Text = "&View";
            this.m_UpdateKeyFrameViewMenuItem.Click += new System.EventHandler(this.OnUpdateKeyFrameViewMenuItemClick);
            // 
            // separator1
            // 
            this.separator1.Name = "separator1";
            this.separator1.ParentMenuName = null;
            this.separator1.Size = new System.Drawing.Size(199, 6);
            // 
            // m_SelectedPartsTransformMenuItem
            // 
            this.m_SelectedPartsTransformMenuItem.Name = "m_SelectedPartsTransformMenuItem";
            this.m_SelectedPartsTransformMenuItem.Size = new System.Drawing.Size(202, 22);
            this.m_SelectedPartsTransformMenuItem.Text = "Selected Part &Position";
            this.m_SelectedPartsTransformMenuItem.Click += new System.EventHandler(this.OnUpdateKeyFramePartTransformMenuItemClick);
            // 
            // m_SelectedPartsVisibilityMenuItem
            // 
            this.m_SelectedPartsVisibilityMenuItem.Name = "m_SelectedPartsVisibilityMenuItem";
            this.m_SelectedPartsVisibilityMenuItem.Size = new System.Drawing.Size(202, 22);
            this.m_SelectedPartsVisibilityMenuItem.Text = "Selected Part Visi&bility";
            this.m_SelectedPartsVisibilityMenuItem.Click += new System.EventHandler(this.OnUpdateKeyFramePartVisibilityMenuItemClick);
            // 
            // separator2
            // 
            this.separator2.Name = "separator2";
            this.separator2.ParentMenuName = null;
            this.separator2.Size = new System.Drawing.Size(199, 6);
            // 
            // m_SelectedCalloutsVisibleToolStripMenuItem
            // 
            this.m_SelectedCalloutsVisibleToolStripMenuItem.Enabled = false;
            this.m_SelectedCalloutsVisibleToolStripMenuItem.Name = "m_SelectedCalloutsVisibleToolStripMenuItem";
            this.m_SelectedCalloutsVisibleToolStripMenuItem.Size = new System.Drawing.Size(202, 22);
            this.m_SelectedCalloutsVisibleToolStripMenuItem.Text = "Selected &Callout Visibility";
            this.m_SelectedCalloutsVisibleToolStripMenuItem.Click += new System.EventHandler(this.OnUpdateKeyFrameVisibleCalloutsMenuItemClick);
            // 
            // separator3
            // 
            this.separator3.Name = "separator3";
            this.separator3.ParentMenuName = null;
            this.separator3.Size = new System.Drawing.Size(199, 6);
            // 
            // m_UpdateKeyFrameFlowVisibilitiesMenuItem
            // 
            this.m_UpdateKeyFrameFlowVisibilitiesMenuItem.Name = "m_UpdateKeyFrameFlowVisibilitiesMenuItem";
            this.m_UpdateKeyFrameFlowVisibilitiesMenuItem.Size = new System.Drawing.Size(202, 22);
            this.m_UpdateKeyFrameFlowVisibilitiesMenuItem.Text = "&Flow Visibilities";
            this.m_UpdateKeyFrameFlowVisibilitiesMenuItem.Click += new System.EventHandler(this.OnUpdateKeyFrameFlowVisibilitiesMenuItemClick);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(213, 6);
            // 
            // m_TreeNodeImageList
            // 
            this.m_TreeNodeImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.m_TreeNodeImageList.ImageSize = new System.Drawing.Size(16, 16);
            this.m_TreeNodeImageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // m_AnimationMenuStrip
            // 
            this.m_AnimationMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_DuplicateAnimationMenuItem,
            this.m_ReverseAnimationMenuItem,
            this.toolStripSeparator3,
            this.m_CreateTaskMenuItem,
            reverseAnimationMenuSeparator,
            this.m_ExportMenuItem,
            this.exportMenuSeparator,
            this.m_DeleteAnimationMenuItem,
            this.m_RenameAnimationMenuItem});
            this.m_AnimationMenuStrip.Name = "m_AnimationMenuStrip";
            this.m_AnimationMenuStrip.Size = new System.Drawing.Size(217, 154);
            this.m_AnimationMenuStrip.Opened += new System.EventHandler(this.OnAnimationMenuStripOpened);
            // 
            // m_DuplicateAnimationMenuItem
            // 
            this.m_DuplicateAnimationMenuItem.Name = "m_DuplicateAnimationMenuItem";
            this.m_DuplicateAnimationMenuItem.Size = new System.Drawing.Size(216, 22);
            this.m_DuplicateAnimationMenuItem.Text = "Create Du&plicate";
            this.m_DuplicateAnimationMenuItem.Click += new System.EventHandler(this.OnDuplicateAnimationMenuItemClick);
            // 
            // m_ReverseAnimationMenuItem
            // 
            this.m_ReverseAnimationMenuItem.Name = "m_ReverseAnimationMenuItem";
            this.m_ReverseAnimationMenuItem.Size = new System.Drawing.Size(216, 22);
            this.m_ReverseAnimationMenuItem.Text = "Create Re&verse";
            this.m_ReverseAnimationMenuItem.Click += new System.EventHandler(this.OnReverseAnimationMenuItemClick);
            // 
            // m_CreateTaskMenuItem
            // 
            this.m_CreateTaskMenuItem.Name = "m_CreateTaskMenuItem";
            this.m_CreateTaskMenuItem.Size = new System.Drawing.Size(216, 22);
            this.m_CreateTaskMenuItem.Text = "Create Corresponding &Task";
            this.m_CreateTaskMenuItem.Click += new System.EventHandler(this.OnCreateTaskClicked);
            // 
            // m_ExportMenuItem
            // 
            this.m_ExportMenuItem.Name = "m_ExportMenuItem";
            this.m_ExportMenuItem.Size = new System.Drawing.Size(216, 22);
            this.m_ExportMenuItem.Text = "E&xport To AVI...";
            this.m_ExportMenuItem.Click += new System.EventHandler(this.OnExportToAviMenuItemClick);
            // 
            // exportMenuSeparator
            // 
            this.exportMenuSeparator.Name = "exportMenuSeparator";
            this.exportMenuSeparator.Size = new System.Drawing.Size(213, 6);
            // 
            // m_DeleteAnimationMenuItem
            // 
            this.m_DeleteAnimationMenuItem.Name = "m_DeleteAnimationMenuItem";
            this.m_DeleteAnimationMenuItem.Size = new System.Drawing.Size(216, 22);
            this.m_DeleteAnimationMenuItem.Text = "&Delete";
            this.m_DeleteAnimationMenuItem.Click += new System.EventHandler(this.OnDeleteAnimationMenuItem);
            // 
            // m_RenameAnimationMenuItem
            // 
            this.m_RenameAnimationMenuItem.Name = "m_RenameAnimationMenuItem";
            this.m_RenameAnimationMenuItem.Size = new System.Drawing.Size(216, 22);
            this.m_RenameAnimationMenuItem.Text = "&Rename";
            this.m_RenameAnimationMenuItem.Click += new System.EventHandler(this.OnRenameAnimationMenuItemClick);
            // 
            // m_ExportToAviMenuItem
            // 
            this.m_ExportToAviMenuItem.Name = "m_ExportToAviMenuItem";
            this.m_ExportToAviMenuItem.Size = new System.Drawing.Size(32, 19);
            // 
            // m_KeyFrameMenuStrip
            // 
            this.m_KeyFrameMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_UpdateWorkspaceMenuItem,
            this.m_UpdateMenuItem,
            this.updateMenuSeparator,
            this.m_CopyKeyFrameMenuItem,
            this.m_CutKeyFrameMenuItem,
            this.pasteMenuSeparator,
            this.m_DeleteKeyFrameMenuItem,
            this.m_RenameKeyFrameMenuItem});
            this.m_KeyFrameMenuStrip.Name = "m_KeyFrameMenuStrip";
            this.m_KeyFrameMenuStrip.Size = new System.Drawing.Size(125, 148);
            this.m_KeyFrameMenuStrip.Opened += new System.EventHandler(this.OnKeyFrameMenuStripOpened);
            // 
            // m_UpdateWorkspaceMenuItem
            // 
            this.m_UpdateWorkspaceMenuItem.Name = "m_UpdateWorkspaceMenuItem";
            this.m_UpdateWorkspaceMenuItem.Size = new System.Drawing.Size(124, 22);
            this.m_UpdateWorkspaceMenuItem.Text = "&Show";
            this.m_UpdateWorkspaceMenuItem.Click += new System.EventHandler(this.OnUpdateWorkspaceMenuItemClick);
            // 
            // updateMenuSeparator
            // 
            this.updateMenuSeparator.Name = "updateMenuSeparator";
            this.updateMenuSeparator.Size = new System.Drawing.Size(121, 6);
            // 
            // m_CopyKeyFrameMenuItem
            // 
            this.m_CopyKeyFrameMenuItem.Name = "m_CopyKeyFrameMenuItem";
            this.m_CopyKeyFrameMenuItem.Size = new System.Drawing.Size(124, 22);
            this.m_CopyKeyFrameMenuItem.Text = "&Copy";
            this.m_CopyKeyFrameMenuItem.Click += new System.EventHandler(this.OnCopyKeyFrameMenuItemClick);
            // 
            // m_CutKeyFrameMenuItem
            // 
            this.m_CutKeyFrameMenuItem.Name = "m_CutKeyFrameMenuItem";
            this.m_CutKeyFrameMenuItem.Size = new System.Drawing.Size(124, 22);
            this.m_CutKeyFrameMenuItem.Text = "Cu&t";
            this.m_CutKeyFrameMenuItem.Click += new System.EventHandler(this.OnCutKeyFrameMenuItemClick);
            // 
            // pasteMenuSeparator
            // 
            this.pasteMenuSeparator.Name = "pasteMenuSeparator";
            this.pasteMenuSeparator.Size = new System.Drawing.Size(121, 6);
            // 
            // m_DeleteKeyFrameMenuItem
            // 
            this.m_DeleteKeyFrameMenuItem.Name = "m_DeleteKeyFrameMenuItem";
            this.m_DeleteKeyFrameMenuItem.Size = new System.Drawing.Size(124, 22);
            this.m_DeleteKeyFrameMenuItem.Text = "&Delete";
            this.m_DeleteKeyFrameMenuItem.Click += new System.EventHandler(this.OnDeleteKeyFrameMenuItemClick);
            // 
            // m_RenameKeyFrameMenuItem
            // 
            this.m_RenameKeyFrameMenuItem.Name = "m_RenameKeyFrameMenuItem";
            this.m_RenameKeyFrameMenuItem.Size = new System.Drawing.Size(124, 22);
            this.m_RenameKeyFrameMenuItem.Text = "&Rename";
            this.m_RenameKeyFrameMenuItem.Click += new System.EventHandler(this.OnRenameKeyFrameMenuItemClick);
            // 
            // m_CreateAnimationMenuItem
            // 
            this.m_CreateAnimationMenuItem.Name = "m_CreateAnimationMenuItem";
            this.m_CreateAnimationMenuItem.Size = new System.Drawing.Size(167, 22);
            this.m_CreateAnimationMenuItem.Text = "&Create Animation";
            this.m_CreateAnimationMenuItem.Click += new System.EventHandler(this.OnCreateAnimationMenuStripClick);
            // 
            // m_ToolStrip
            // 
            this.m_ToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.m_ToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_CreateAnimationButton,
            this.toolStripSeparator1,
            this.m_PlayPauseToolStripButton,
            this.m_StopToolStripButton,
            this.toolStripSeparator2,
            this.m_PreviousSegmentButton,
            this.m_NextSegmentButton,
            this.m_MoveDown,
            this.m_MoveUp});
            this.m_ToolStrip.Location = new System.Drawing.Point(1, 1);
            this.m_ToolStrip.Name = "m_ToolStrip";
            this.m_ToolStrip.Padding = new System.Windows.Forms.Padding(0);
            this.m_ToolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.m_ToolStrip.Size = new System.Drawing.Size(238, 29);
            this.m_ToolStrip.Stretch = true;
            this.m_ToolStrip.TabIndex = 4;
            this.m_ToolStrip.Click += new System.EventHandler(this.OnToolStripClick);
            this.m_ToolStrip.GotFocus += new System.EventHandler(this.OnControlGotFocus);
            this.m_ToolStrip.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            // 
            // m_CreateAnimationButton
            // 
            this.m_CreateAnimationButton.AutoSize = false;
            this.m_CreateAnimationButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_CreateAnimationButton.Image = global::RallaLia.PKM.Animation.Properties.Resources.Animation_New;
            this.m_CreateAnimationButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_CreateAnimationButton.Name = "m_CreateAnimationButton";
            this.m_CreateAnimationButton.Size = new System.Drawing.Size(26, 26);
            this.m_CreateAnimationButton.Text = "Create Animation";
            this.m_CreateAnimationButton.ToolTipText = "Create Animation (Ctrl+N)";
            this.m_CreateAnimationButton.Click += new System.EventHandler(this.OnCreateAnimationButtonClick);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 29);
            // 
            // m_PlayPauseToolStripButton
            // 
            this.m_PlayPauseToolStripButton.AutoCheck = false;
            this.m_PlayPauseToolStripButton.CheckOnClick = true;
            this.m_PlayPauseToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_PlayPauseToolStripButton.Enabled = false;
            this.m_PlayPauseToolStripButton.Image = global::RallaLia.PKM.Animation.Properties.Resources.Play;
            this.m_PlayPauseToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_PlayPauseToolStripButton.Name = "m_PlayPauseToolStripButton";
            this.m_PlayPauseToolStripButton.PauseButtonImage = global::RallaLia.PKM.Animation.Properties.Resources.Pause;
            this.m_PlayPauseToolStripButton.PlayButtonImage = global::RallaLia.PKM.Animation.Properties.Resources.Play;
            this.m_PlayPauseToolStripButton.Size = new System.Drawing.Size(23, 26);
            this.m_PlayPauseToolStripButton.Text = "Play";
            this.m_PlayPauseToolStripButton.ToolTipText = "Play (Ctrl+P)";
            // 
            // m_StopToolStripButton
            // 
            this.m_StopToolStripButton.AutoCheck = false;
            this.m_StopToolStripButton.CheckOnClick = true;
            this.m_StopToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_StopToolStripButton.Enabled = false;
            this.m_StopToolStripButton.Image = global::RallaLia.PKM.Animation.Properties.Resources.Stop;
            this.m_StopToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_StopToolStripButton.Name = "m_StopToolStripButton";
            this.m_StopToolStripButton.Size = new System.Drawing.Size(23, 26);
            this.m_StopToolStripButton.Text = "Stop";
            this.m_StopToolStripButton.ToolTipText = "Stop (Ctrl+P)";
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 29);
            // 
            // m_PreviousSegmentButton
            // 
            this.m_PreviousSegmentButton.AutoSize = false;
            this.m_PreviousSegmentButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_PreviousSegmentButton.Image = global::RallaLia.PKM.Animation.Properties.Resources.previous_animation_segment;
            this.m_PreviousSegmentButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_PreviousSegmentButton.Name = "m_PreviousSegmentButton";
            this.m_PreviousSegmentButton.Size = new System.Drawing.Size(26, 26);
            this.m_PreviousSegmentButton.Text = "Previous Section";
            this.m_PreviousSegmentButton.Click += new System.EventHandler(this.OnPreviousSegmentButtonClick);
            // 
            // m_NextSegmentButton
            // 
            this.m_NextSegmentButton.AutoSize = false;
            this.m_NextSegmentButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_NextSegmentButton.Image = global::RallaLia.PKM.Animation.Properties.Resources.next_animation_segment;
            this.m_NextSegmentButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_NextSegmentButton.Name = "m_NextSegmentButton";
            this.m_NextSegmentButton.Size = new System.Drawing.Size(26, 26);
            this.m_NextSegmentButton.Text = "Next Section";
            this.m_NextSegmentButton.Click += new System.EventHandler(this.OnNextSegmentButtonClick);
            // 
            // m_MoveDown
            // 
            this.m_MoveDown.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.m_MoveDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_MoveDown.Enabled = false;
            this.m_MoveDown.Image = global::RallaLia.PKM.Animation.Properties.Resources.MoveDown;
            this.m_MoveDown.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_MoveDown.Name = "m_MoveDown";
            this.m_MoveDown.Size = new System.Drawing.Size(23, 26);
            this.m_MoveDown.Text = "Move Down";
            this.m_MoveDown.Click += new System.EventHandler(this.OnMoveDownClicked);
            // 
            // m_MoveUp
            // 
            this.m_MoveUp.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.m_MoveUp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_MoveUp.Enabled = false;
            this.m_MoveUp.Image = global::RallaLia.PKM.Animation.Properties.Resources.MoveUp;
            this.m_MoveUp.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_MoveUp.Name = "m_MoveUp";
            this.m_MoveUp.Size = new System.Drawing.Size(23, 26);
            this.m_MoveUp.Text = "Move Up";
            this.m_MoveUp.Click += new System.EventHandler(this.OnMoveUpClicked);
            // 
            // m_AnimationTreeView
            // 
            this.m_AnimationTreeView.CursorNode = null;
            this.m_AnimationTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_AnimationTreeView.ForceHighlightNode = null;
            this.m_AnimationTreeView.HideSelection = false;
            this.m_AnimationTreeView.ImageIndex = 0;
            this.m_AnimationTreeView.ImageList = this.m_TreeNodeImageList;
            this.m_AnimationTreeView.LabelEdit = true;
            this.m_AnimationTreeView.Location = new System.Drawing.Point(1, 30);
            this.m_AnimationTreeView.MultiSelect = true;
            this.m_AnimationTreeView.Name = "m_AnimationTreeView";
            this.m_AnimationTreeView.SelectedImageIndex = 0;
            this.m_AnimationTreeView.ShowNodeToolTips = true;
            this.m_AnimationTreeView.Size = new System.Drawing.Size(238, 336);
            this.m_AnimationTreeView.Sorted = true;
            this.m_AnimationTreeView.StateImageList = this.m_TreeNodeStateImageList;
            this.m_AnimationTreeView.TabIndex = 3;
            this.m_AnimationTreeView.UserSelectionChanging += new RallaLia.PKM.Framework.UserInterface.NodeSelectionEventHandler(this.OnTreeUserSelectionChanging);
            this.m_AnimationTreeView.BeforeLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.OnTreeBeforeLabelEdit);
            this.m_AnimationTreeView.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.OnTreeAfterLabelEdit);
            this.m_AnimationTreeView.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.OnTreeAfterCollapse);
            this.m_AnimationTreeView.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.OnTreeBeforeExpand);
            this.m_AnimationTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.OnTreeAfterSelect);
            this.m_AnimationTreeView.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.OnNodeMouseDoubleClick);
            this.m_AnimationTreeView.GotFocus += new System.EventHandler(this.OnControlGotFocus);
            this.m_AnimationTreeView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnTreeKeyDown);
            this.m_AnimationTreeView.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnTreeMouseClick);
            // 
            // m_TreeNodeStateImageList
            // 
            this.m_TreeNodeStateImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.m_TreeNodeStateImageList.ImageSize = new System.Drawing.Size(16, 16);
            this.m_TreeNodeStateImageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // AnimationTreeExplorer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_AnimationTreeView);
            this.Controls.Add(this.m_ToolStrip);
            this.Enabled = false;
            this.Name = "AnimationTreeExplorer";
            this.Padding = new System.Windows.Forms.Padding(1, 1, 1, 2);
            this.Size = new System.Drawing.Size(240, 368);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            this.m_AnimationMenuStrip.ResumeLayout(false);
            this.m_KeyFrameMenuStrip.ResumeLayout(false);
            this.m_ToolStrip.ResumeLayout(false);
            this.m_ToolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #endregion

        #region IEventAware Interface Methods

        /// <summary>
        /// Lets the event hub indicate whether the object to which
        /// this object is listening for events on is disposed.
        /// </summary>
        bool IEventAware.IsDisposed
        {
            get
            {
                // Lets the hub detect a disposed listener.
                return IsDisposed;
            }
        }

        /// <summary>
        /// Registers the event subscribers.
        /// </summary>
        /// <param name="eventHubKey">the event hub key to register the messages under</param>
        public void RegisterForEventNotification(object eventHubKey)
        {
            // Re-registration drops the old subscriptions first. Unregistering resolves the hub
            // from the old m_EventHubKey, which is replaced only afterwards.
            if (m_EventHubKey != null)
            {
                UnregisterForEventNotification(eventHubKey);
            }
            m_EventHubKey = eventHubKey;
            EventHub eventHub = EventHubController.Instance[m_EventHubKey];
            eventHub.RegisterAsListenerForEvent(typeof(KeyFrameCreated),
               new KeyFrameCreated.Delegate(OnKeyFrameCreated));
            eventHub.RegisterAsListenerForEvent(typeof(AnimationCreated),
                new AnimationCreated.Delegate(OnAnimationCreated));
            eventHub.RegisterAsListenerForEvent(typeof(AnimationsLoaded),
               new AnimationsLoaded.Delegate(OnAnimationsLoaded));
            eventHub.RegisterAsListenerForEvent(typeof(ConstraintChanged),
               new ConstraintChanged.Delegate(OnConstraintChanged));
            eventHub.RegisterAsListenerForEvent(typeof(ContextActivated),
               new ContextActivated.Delegate(OnContextActivated));
            eventHub.RegisterAsListenerForEvent(typeof(ContextClosed),
               new ContextClosed.Delegate(OnContextClosed));
            eventHub.RegisterAsListenerForEvent(typeof(ConfigurationLoaded),
              new ConfigurationLoaded.Delegate(OnConfigurationLoaded));
            eventHub.RegisterAsListenerForEvent(typeof(ConfigurationClosing),
              new ConfigurationClosing.Delegate(OnConfigurationClosing));
            eventHub.RegisterAsListenerForEvent(typeof(ContextChanged),
              new ContextChanged.Delegate(OnContextChanged));
            eventHub.RegisterAsListenerForEvent(typeof(KeyFrameIndicatorsSelected),
              new KeyFrameIndicatorsSelected.Delegate(OnKeyFrameIndicatorsSelected));
            eventHub.RegisterAsListenerForEvent(typeof(KeyFramesMoved),
              new KeyFramesMoved.Delegate(OnKeyFramesMoved));
            eventHub.RegisterAsListenerForEvent(typeof(KeyFrameDeleted),
              new KeyFrameDeleted.Delegate(OnKeyFrameDeleted));
            eventHub.RegisterAsListenerForEvent(typeof(ChangingPlayerTime),
              new ChangingPlayerTime.Delegate(OnChangingPlayerTime));
            eventHub.RegisterAsListenerForEvent(typeof(ChangePlayerState),
              new ChangePlayerState.Delegate(OnChangePlayerState));
            eventHub.RegisterAsListenerForEvent(typeof(CutKeyFrame),
              new CutKeyFrame.Delegate(OnCutKeyFrame));
            eventHub.RegisterAsListenerForEvent(typeof(KeyFramesPasted),
              new KeyFramesPasted.Delegate(OnKeyFramesPasted));
            eventHub.RegisterAsListenerForEvent(typeof(KeyFrameUpdated),
              new KeyFrameUpdated.Delegate(OnKeyFrameUpdated));
            eventHub.RegisterAsListenerForEvent(typeof(ViewportUpdated),
              new ViewportUpdated.Delegate(OnViewportUpdated));
            eventHub.RegisterAsListenerForEvent(typeof(RenameAnimation),
              new RenameAnimation.Delegate(OnRenameAnimation));
            eventHub.RegisterAsListenerForEvent(typeof(AnimationDeleted),
              new AnimationDeleted.Delegate(OnAnimationDeleted));
            eventHub.RegisterAsListenerForEvent(typeof(AnimationRenamed),
              new AnimationRenamed.Delegate(OnAnimationRenamed));
            eventHub.RegisterAsListenerForEvent(typeof(UpdatePropertiesPanel),
              new UpdatePropertiesPanel.Delegate(OnUpdatePropertiesPanel));
            eventHub.RegisterAsListenerForEvent(typeof(ToggleAllControls),
              new ToggleAllControls.Delegate(OnToggleAllControls));
            eventHub.RegisterAsListenerForEvent(typeof(AnimationSelected),
              new AnimationSelected.Delegate(OnAnimationSelected));
            eventHub.RegisterAsListenerForEvent(typeof(SelectAnimation),
              new SelectAnimation.Delegate(OnSelectAnimation));
            eventHub.RegisterAsListenerForEvent(typeof(DeleteSound),
              new DeleteSound.Delegate(OnDeleteSound));
            eventHub.RegisterAsListenerForEvent(typeof(CreateSound),
              new CreateSound.Delegate(OnCreateSound));
            eventHub.RegisterAsListenerForEvent(typeof(KeyFrameNameChanged),
              new KeyFrameNameChanged.Delegate(OnKeyFrameNameChanged));
            eventHub.RegisterAsListenerForEvent(typeof(CalloutDeleted),
              new CalloutDeleted.Delegate(OnCalloutDeleted));
            eventHub.RegisterAsListenerForEvent(typeof(CalloutSelected),
              new CalloutSelected.Delegate(CalloutSelectedHandler));

            // The play and stop buttons subscribe under the same key.
            m_PlayPauseToolStripButton.RegisterForEventNotification(m_EventHubKey);
            m_StopToolStripButton.RegisterForEventNotification(m_EventHubKey);
        }

        /// <summary>
        /// Unregisters the event subscribers.
        /// </summary>
        /// <param name="eventHubKey">the event hub key under which the messages
        /// were registered</param>
        public void UnregisterForEventNotification(object eventHubKey)
        {
            EventHub eventHub = GetEventHub();
            // New delegate instances are equal to the registered ones under .NET delegate equality
            // (same target and method).
            eventHub.UnRegisterAsListenerForEvent(typeof(KeyFrameCreated),
               new KeyFrameCreated.Delegate(OnKeyFrameCreated));
            eventHub.UnRegisterAsListenerForEvent(typeof(AnimationsLoaded),
               new AnimationsLoaded.Delegate(OnAnimationsLoaded));
            eventHub.UnRegisterAsListenerForEvent(typeof(ConstraintChanged),
               new ConstraintChanged.Delegate(OnConstraintChanged));
            eventHub.UnRegisterAsListenerForEvent(typeof(ContextActivated),
               new ContextActivated.Delegate(OnContextActivated));
            eventHub.UnRegisterAsListenerForEvent(typeof(ContextClosed),
               new ContextClosed.Delegate(OnContextClosed));
            eventHub.UnRegisterAsListenerForEvent(typeof(ConfigurationLoaded),
              new ConfigurationLoaded.Delegate(OnConfigurationLoaded));
            eventHub.UnRegisterAsListenerForEvent(typeof(ConfigurationClosing),
              new ConfigurationClosing.Delegate(OnConfigurationClosing));
            eventHub.UnRegisterAsListenerForEvent(typeof(ContextChanged),
              new ContextChanged.Delegate(OnContextChanged));
            eventHub.UnRegisterAsListenerForEvent(typeof(AnimationCreated),
                new AnimationCreated.Delegate(OnAnimationCreated));
            eventHub.UnRegisterAsListenerForEvent(typeof(KeyFrameIndicatorsSelected),
              new KeyFrameIndicatorsSelected.Delegate(OnKeyFrameIndicatorsSelected));
            eventHub.UnRegisterAsListenerForEvent(typeof(KeyFramesMoved),
              new KeyFramesMoved.Delegate(OnKeyFramesMoved));
            eventHub.UnRegisterAsListenerForEvent(typeof(ChangingPlayerTime),
              new ChangingPlayerTime.Delegate(OnChangingPlayerTime));
            eventHub.UnRegisterAsListenerForEvent(typeof(ChangePlayerState),
              new ChangePlayerState.Delegate(OnChangePlayerState));
            eventHub.UnRegisterAsListenerForEvent(typeof(KeyFrameDeleted),
              new KeyFrameDeleted.Delegate(OnKeyFrameDeleted));
            eventHub.UnRegisterAsListenerForEvent(typeof(CutKeyFrame),
              new CutKeyFrame.Delegate(OnCutKeyFrame));
            eventHub.UnRegisterAsListenerForEvent(typeof(KeyFramesPasted),
              new KeyFramesPasted.Delegate(OnKeyFramesPasted));
            eventHub.UnRegisterAsListenerForEvent(typeof(KeyFrameUpdated),
              new KeyFrameUpdated.Delegate(OnKeyFrameUpdated));
            eventHub.UnRegisterAsListenerForEvent(typeof(ViewportUpdated),
              new ViewportUpdated.Delegate(OnViewportUpdated));
            eventHub.UnRegisterAsListenerForEvent(typeof(RenameAnimation),
              new RenameAnimation.Delegate(OnRenameAnimation));
            eventHub.UnRegisterAsListenerForEvent(typeof(AnimationDeleted),
              new AnimationDeleted.Delegate(OnAnimationDeleted));
            eventHub.UnRegisterAsListenerForEvent(typeof(AnimationRenamed),
              new AnimationRenamed.Delegate(OnAnimationRenamed));
            eventHub.UnRegisterAsListenerForEvent(typeof(UpdatePropertiesPanel),
              new UpdatePropertiesPanel.Delegate(OnUpdatePropertiesPanel));
            eventHub.UnRegisterAsListenerForEvent(typeof(ToggleAllControls),
              new ToggleAllControls.Delegate(OnToggleAllControls));
            eventHub.UnRegisterAsListenerForEvent(typeof(AnimationSelected),
              new AnimationSelected.Delegate(OnAnimationSelected));
            eventHub.UnRegisterAsListenerForEvent(typeof(SelectAnimation),
              new SelectAnimation.Delegate(OnSelectAnimation));
            eventHub.UnRegisterAsListenerForEvent(typeof(DeleteSound),
              new DeleteSound.Delegate(OnDeleteSound));
            eventHub.UnRegisterAsListenerForEvent(typeof(CreateSound),
              new CreateSound.Delegate(OnCreateSound));
            eventHub.UnRegisterAsListenerForEvent(typeof(KeyFrameNameChanged),
              new KeyFrameNameChanged.Delegate(OnKeyFrameNameChanged));
            eventHub.UnRegisterAsListenerForEvent(typeof(CalloutDeleted),
              new CalloutDeleted.Delegate(OnCalloutDeleted));
            eventHub.UnRegisterAsListenerForEvent(typeof(CalloutSelected),
              new CalloutSelected.Delegate(CalloutSelectedHandler));
            m_PlayPauseToolStripButton.UnregisterForEventNotification(m_EventHubKey);
            m_StopToolStripButton.UnregisterForEventNotification(m_EventHubKey);
            // After this, GetEventHub fails until the next registration.
            m_EventHubKey = null;
        }
        #endregion
    }
}
