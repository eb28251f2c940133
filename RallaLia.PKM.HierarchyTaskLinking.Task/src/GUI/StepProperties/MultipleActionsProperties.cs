/*
 * Edits the ordered actions of one task step for one action sequence, shown as a tree whose nodes
 * carry ActionTag or AttemptTag objects. When multiple attempts are allowed, each root node is a
 * failure attempt holding an ActionCollection and the action nodes sit beneath it; otherwise the
 * root nodes are the actions themselves. Editor plugins implementing IStepActionPropertiesUI are
 * activated once and kept by action name, and selecting a node docks that editor's control, or the
 * shared attempt editor, into the right-hand panel. An empty list is replaced by a grey
 * placeholder node and a read-only flag that blocks selection and validation. Actions then
 * rebuilds fresh collections from the tree each time it is read.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.Extensibility.Plugins.Tasks;
using RallaLia.Extensibility.Producer;
using RallaLia.Extensibility.Producer.Tasks;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.Extensibility.Plugins.Tasks;
using RallaLia.PKM.UserInterface.Controls;
using RallaLia.Extensibility.Plugins;

namespace RallaLia.PKM.HierarchyTaskLinking.Task.GUI.StepProperties
{
    internal partial class MultipleActionsProperties : UserControl
    {
        #region Class
        /// <summary>
        /// Filled by GetAttemptName with a 1-based position, so the second root node reads "2.
        /// Failure Attempt".
        /// </summary>
        static readonly string AttemptNameFormat = "{0}. Failure Attempt";
        /// <summary>
        /// Filled with the sequence's ToString() to label the placeholder node shown when the list
        /// is empty.
        /// </summary>
        static readonly string NoActionTextFormat = "--- No {0} Actions ---";
        #endregion

        #region Public Properties

        /// <summary>
        /// Rebuilt from the tree on every read, so callers get new collections each time; null
        /// while only the placeholder node is shown.
        /// </summary>
        public List<ITaskAction> Actions
        {
            get
            {
                return GetActions();
            }
        }

        #endregion

        #region Private Readonly Fields

        private readonly ITaskStep m_Step;
        private readonly IProducerHost  m_Host;
        private readonly ActionSequence m_ActionSequence;
        private readonly bool m_AllowMultipleAttempts;
        private readonly NoActionsAddedProperties m_NoActionSelectedProperties;
        /// <summary>
        /// Keyed by each editor's action name; the same name is the image key in m_ActionsImageList
        /// and the lookup used for every ActionTag, so the three must agree.
        /// </summary>
        private readonly Dictionary<String, IStepActionPropertiesUI> m_UIDictionary = new Dictionary<string, IStepActionPropertiesUI>();
        /// <summary>
        /// One instance is shared by all attempt nodes; its Collection is repointed at the selected
        /// attempt's collection on each selection.
        /// </summary>
        private readonly AttemptProperties m_AttemptProperties = new AttemptProperties();
        #endregion
        
        #region Private Fields

        /// <summary>
        /// True while the grey placeholder is the only node; selection is cancelled, validation
        /// passes and GetActions returns null.
        /// </summary>
        private bool m_ActionListReadOnly;

        #endregion

        #region Constructors

        public MultipleActionsProperties()
        {
            InitializeComponent();

            // Both minimums are applied after InitializeComponent, so the splitter cannot squeeze
            // either side below these widths.
            m_SplitContainer.Panel1MinSize = 224;
            m_SplitContainer.Panel2MinSize = 223;
        }

        /// <summary>
        /// Steps run in a fixed order: editors and their icons must be loaded before the selector
        /// and tree are filled, because both look names up in m_UIDictionary and the image list.
        /// </summary>
        public MultipleActionsProperties(ITaskStep step, IEnumerable<ITaskAction> actions, IProducerHost host, ActionSequence actionSequence, bool allowMultipleAttempts) : this()
        {
            Precondition.ArgumentNotNull(step, "step");
            Precondition.ArgumentNotNull(actions, "actions");
            Precondition.ArgumentNotNull(host, "host");

            m_Step = step;
            m_ActionSequence = actionSequence;
            m_AllowMultipleAttempts = allowMultipleAttempts;
            m_Host = host;

            m_NoActionSelectedProperties = new NoActionsAddedProperties(actionSequence);

            // Docks the no-action editor into the still-empty panel so something is shown before
            // any node is selected.
            AddPropertiesControl(m_NoActionSelectedProperties);
            ActivateActionPropertiesUI();

            // Registered under the same key that AttemptTag.GetIconKey returns, so attempt nodes
            // find their icon.
            m_ActionsImageList.Images.Add(AttemptTag.ActionAttemptIconKey, m_AttemptProperties.Icon);

            PopulateActionSelector();
            // Setting index 0 needs at least one editor in the selector and gives a selection
            // before the per-sequence default is applied.
            m_ActionTypeSelector.SelectedIndex = 0;
            PopulateActionList(actions);
            SetDefaultSelectedActionType();

            // The attempt button is shown and enabled only in attempt mode.
            m_AddAttemptButton.Enabled = m_AddAttemptButton.Visible = m_AllowMultipleAttempts;

            // In attempt mode the two add buttons trade places, attempt on the left and action on
            // the right, and their anchors are swapped to match the new sides.
            if (m_AllowMultipleAttempts)
            {
                m_AddAttemptButton.Location = new Point(4, 46);
                m_AddActionButton.Location = new Point(133, 46);

                m_AddAttemptButton.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                m_AddActionButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Uses the sequence passed in, not the one given to the constructor. For OnFailure every
        /// root node must be an attempt node and its children must validate; any other sequence
        /// validates the root nodes directly.
        /// </summary>
        public bool ValidateActionProperties(ActionSequence actionType)
        {
            if (m_ActionListReadOnly)
            {
                return true;
            }

            if (actionType != ActionSequence.OnFailure)
            {
                return ValidateActionItems(m_ActionList.Nodes, actionType);
            }
            else
            {
                foreach (TreeNode node in m_ActionList.Nodes)
                {
                    if (!(node.Tag is AttemptTag))
                    {
                        return false;
                    }

                    if (!ValidateActionItems(node.Nodes, actionType))
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Each tagged action is loaded into its shared editor before asking it to validate, so
        /// afterwards that editor points at the last action checked; the first failure stops the
        /// loop.
        /// </summary>
        private bool ValidateActionItems(TreeNodeCollection nodes, ActionSequence actionSequence)
        {
            foreach (TreeNode node in nodes)
            {
                var item = node.Tag as ActionTag;

                Invariant.ObjectNotNull(item, "item");

                if (item.Action != null)
                {
                    IStepActionPropertiesUI iUI = m_UIDictionary[item.Action.Name];

                    iUI.Action = item.Action;

                    if (!iUI.ValidateAction(m_Step, actionSequence))
                    {
                        return false;
                    }
                }
            }

            return true;
        }
        
        /// <summary>
        /// Activates every plugin type implementing IStepActionPropertiesUI and keeps only those
        /// that accept this step and sequence. Two accepted editors with the same action name make
        /// Dictionary.Add throw.
        /// </summary>
        private void ActivateActionPropertiesUI()
        {
            Precondition.ObjectNotNull(m_Host, "m_Host");

            m_UIDictionary.Clear();

            IProducerPluginLoader loader = m_Host.PluginLoader;
            List<Type> availablePluginTypes = loader.FindPlugins(typeof(IStepActionPropertiesUI), true);
            IStepActionPropertiesUI actionPropertiesUI;

            foreach (Type type in availablePluginTypes)
            {
                actionPropertiesUI = (IStepActionPropertiesUI)loader.Activate(type);

                if (actionPropertiesUI != null && actionPropertiesUI.ValidateAction(m_Step, m_ActionSequence))
                {
                    actionPropertiesUI.Initialize(m_Step);
                    // Lets an editor report a change of action type for the node being edited;
                    // handled by OnActionTypeModified.
                    actionPropertiesUI.TypeModified += OnActionTypeModified;
                    m_UIDictionary.Add(actionPropertiesUI.Action.Name, actionPropertiesUI);

                    if (actionPropertiesUI.Icon != null)
                    {
                        m_ActionsImageList.Images.Add(actionPropertiesUI.Action.Name, actionPropertiesUI.Icon);
                    }
                }
            }
        }

        /// <summary>
        /// Sorts editors by Order, fills the selector in that order, and hands every editor the
        /// full sorted name list.
        /// </summary>
        private void PopulateActionSelector()
        {
            var actionPropertiesUIs = new List<IStepActionPropertiesUI>(m_UIDictionary.Values);
            actionPropertiesUIs.Sort(delegate(IStepActionPropertiesUI x, IStepActionPropertiesUI y)
            {
                return x.Order.CompareTo(y.Order);
            });

            List<String> actionNames = new List<string>(actionPropertiesUIs.Count);

            foreach (IStepActionPropertiesUI ui in actionPropertiesUIs)
            {
                actionNames.Add(ui.Action.Name);
            }

            foreach (IStepActionPropertiesUI ui in actionPropertiesUIs)
            {
                m_ActionTypeSelector.Items.Add(ui.Action.Name);
                ui.SetPossibleActionNames(actionNames);
            }
        }

        /// <summary>
        /// Sequences not named here keep the first selector entry chosen in the constructor.
        /// </summary>
        private void SetDefaultSelectedActionType()
        {
            switch (m_ActionSequence)
            {
                case ActionSequence.BeforePrimaryAction:
                case ActionSequence.PrimaryAction:
                    m_ActionTypeSelector.SelectedItem = PlayAnimationAction.ActionName;
                    break;
                case ActionSequence.OnFailure:
                    m_ActionTypeSelector.SelectedItem = ShowCalloutAction.ActionName;
                    break;
            }
        }

        /// <summary>
        /// Replaces the selected node's action with a new instance from the editor for the new
        /// type, then renames the node, refreshes its icon and shows that editor. The panel is
        /// cleared first, so on an early return it stays empty and disabled.
        /// </summary>
        private void OnActionTypeModified(object sender, RallaLia.Extensibility.Events.EventArgs<string> e)
        {
            ClearPropertiesControl();

            string actionName = e.Value;

            if (String.IsNullOrEmpty(actionName) || !m_UIDictionary.ContainsKey(actionName) || m_ActionList.SelectedNode == null)
            {
                return;
            }

            Invariant.Check((m_ActionList.SelectedNode.Tag is ActionTag), "Invalid type");

            var actionItem = (ActionTag) m_ActionList.SelectedNode.Tag;

            Invariant.ObjectNotNull(actionItem, "selectedItem");

            var stepActionUI = m_UIDictionary[actionName];
            var action = stepActionUI.NewActionInstance;

            // A new ActionTag is created because the tag's Action has a private setter.
            m_ActionList.SelectedNode.Tag = new ActionTag(action);
            m_ActionList.SelectedNode.Text = actionName;
            
            UpdateNodeIcon(m_ActionList.SelectedNode);

            stepActionUI.Action = action;
            AddPropertiesControl(stepActionUI.GetPropertiesControl());
        }
        
        private void UpdateNodeIcon(TreeNode node)
        {
            Precondition.Check(node.Tag is ActionListItem, "Invalid tag type");
            var listItem = node.Tag as ActionListItem;

            // Both keys are set to the same value so the icon does not change when the node is
            // selected.
            node.ImageKey = node.SelectedImageKey = listItem.GetIconKey();
        }

        /// <summary>
        /// Selects the first node when any exist; otherwise inserts the placeholder and sets the
        /// read-only state.
        /// </summary>
        private void PopulateActionList(IEnumerable<ITaskAction> actions)
        {
            m_ActionList.BeginUpdate();
            PopulateActionList(actions, m_ActionList.Nodes);

            if (m_ActionList.Nodes.Count > 0)
            {
                m_ActionList.SelectedNode = m_ActionList.Nodes[0];
            }
            else
            {
                SetActionListEnabledState(false);
            }

            m_ActionList.EndUpdate();
        }

        /// <summary>
        /// Recursive: in attempt mode each ActionCollection becomes an attempt node with its
        /// actions beneath it, while outside attempt mode its actions are flattened into the
        /// current collection.
        /// </summary>
        private void PopulateActionList(IEnumerable<ITaskAction> actions, TreeNodeCollection nodeCollection)
        {
            foreach (ITaskAction action in actions)
            {
                var node = new TreeNode();

                if (action is ActionCollection)
                {
                    ActionCollection collection = action as ActionCollection;

                    if (m_AllowMultipleAttempts)
                    {
                        // Numbered from the root count at that moment, so with two root nodes
                        // already present the new one reads "3. Failure Attempt".
                        node.Text = GetAttemptName(m_ActionList.Nodes.Count + 1);
                        // A fresh collection copies only ResetToStartState. The children live as
                        // tree nodes and are added into a fresh copy of this collection by GetActions.
                        var newCollection = new ActionCollection(m_Step);
                        newCollection.ResetToStartState = collection.ResetToStartState;
                        node.Tag = new AttemptTag(newCollection);
                        PopulateActionList(collection, node.Nodes);
                        node.Expand();

                        UpdateNodeIcon(node);
                        nodeCollection.Add(node);
                    }
                    else
                    {
                        PopulateActionList(collection, nodeCollection);
                    }
                }
                else
                {
                    // The tree stores what Clone() returns rather than the passed instance.
                    ITaskAction newAction = action != null ? action.Clone() : null;
                    var tag = new ActionTag(newAction);

                    node.Text = tag.ToString();
                    node.Tag = tag;
                    
                    UpdateNodeIcon(node);
                    nodeCollection.Add(node);
                }
            }
        }

        private void OnUpButtonClicked(object sender, EventArgs e)
        {
            Precondition.ObjectNotNull(m_ActionList, "m_ActionList");

            TreeNode node = m_ActionList.SelectedNode;

            // Moves only among siblings, so an action stays inside its attempt; the node is
            // reselected after the move.
            if (node != null && node.PrevNode != null)
            {
                MoveItemToIndex(node.PrevNode.Index, node);
                m_ActionList.SelectedNode = node;
            }
        }

        private void OnDownButtonClicked(object sender, EventArgs e)
        {
            Precondition.ObjectNotNull(m_ActionList, "m_ActionList");

            TreeNode node = m_ActionList.SelectedNode;

            if (node != null && node.NextNode != null)
            {
                MoveItemToIndex(node.NextNode.Index, node);
                m_ActionList.SelectedNode = node;
            }
        }

        /// <summary>
        /// Removes and reinserts within the same sibling collection. Moving index 2 up:
        /// PrevNode.Index is 1, removal shifts nothing below it, insert at 1. Moving index 1 down:
        /// NextNode.Index is 2, removal shifts it to 1, insert at 2 lands after it.
        /// </summary>
        private void MoveItemToIndex(int index, TreeNode node)
        {
            Precondition.ArgumentNotNull(node, "node");
            Precondition.ObjectNotNull(m_ActionList, "m_ActionList");

            TreeNode parent = node.Parent;
            TreeNodeCollection collection = parent != null ? parent.Nodes : m_ActionList.Nodes;

            // Checked against the count before removal, which both callers satisfy because they
            // pass an existing sibling's index.
            Precondition.ArgumentRange(index >= 0 && index < collection.Count, "index");

            m_ActionList.BeginUpdate();
            node.Remove();
            collection.Insert(index, node);

            // Only attempt nodes carry numbers in their text, so only their moves require
            // renumbering.
            if (node.Tag is AttemptTag)
            {
                UpdateAttemptItemNumbers();
            }

            m_ActionList.EndUpdate();
        }

        /// <summary>
        /// Renumbers root nodes from their current 1-based positions after a move or removal.
        /// </summary>
        private void UpdateAttemptItemNumbers()
        {
            foreach (TreeNode node in m_ActionList.Nodes)
            {
                node.Text = GetAttemptName(node.Index + 1);
            }
        }

        /// <summary>
        /// Adds a new attempt holding one action of the selected type and selects that action so
        /// its editor opens.
        /// </summary>
        private void OnAddAttemptButtonClick(object sender, EventArgs e)
        {
            Precondition.Check(m_AllowMultipleAttempts, "m_AllowMultipleAttempts");

            lock (this)
            {
                string actionTypeName = (string) m_ActionTypeSelector.SelectedItem;
                Invariant.Check(m_UIDictionary.ContainsKey(actionTypeName), "Selector not populated");

                // The placeholder is removed before numbering, otherwise the new attempt would
                // count it and be numbered one too high.
                if (m_ActionListReadOnly)
                {
                    SetActionListEnabledState(true);
                }

                var node = CreateActionTreeNode(actionTypeName);
                var attemptNode = CreateAttemptTreeNode();

                attemptNode.Nodes.Add(node);
                m_ActionList.Nodes.Add(attemptNode);
                m_ActionList.SelectedNode = node;
                m_ActionTypeSelector.Focus();
            }
        }

        private string GetAttemptName(int index)
        {
            return String.Format(AttemptNameFormat, index);
        }

        /// <summary>
        /// In attempt mode the new action goes into a new attempt when nothing is selected, into
        /// the selected attempt, or into the attempt containing the selected action.
        /// </summary>
        private void OnAddActionButtonClicked(object sender, EventArgs e)
        {
            lock (this)
            {
                string actionTypeName = (string) m_ActionTypeSelector.SelectedItem;
                Invariant.Check(m_UIDictionary.ContainsKey(actionTypeName), "Selector not populated");

                if (m_ActionListReadOnly)
                {
                    SetActionListEnabledState(true);
                }

                var node = CreateActionTreeNode(actionTypeName);

                if (m_AllowMultipleAttempts)
                {
                    if (m_ActionList.SelectedNode == null)
                    {
                        var attemptNode = CreateAttemptTreeNode();
                        attemptNode.Nodes.Add(node);
                        m_ActionList.Nodes.Add(attemptNode);
                    }
                    else if (m_ActionList.SelectedNode.Tag is AttemptTag)
                    {
                        m_ActionList.SelectedNode.Nodes.Add(node);
                    }
                    else
                    {
                        m_ActionList.SelectedNode.Parent.Nodes.Add(node);
                    }
                }
                else
                {
                    Invariant.Check(!m_AllowMultipleAttempts, "Adding non-child action node when multiple attempts are allowed");
                    m_ActionList.Nodes.Add(node);
                }

                m_ActionList.SelectedNode = node;
                m_ActionTypeSelector.Focus();
            }
        }
        
        /// <summary>
        /// Selects the node at the same index, or the last one if the removed node was last:
        /// removing index 2 of three leaves two and selects index 1. Emptying the root list shows
        /// the placeholder.
        /// </summary>
        private void OnRemoveActionButtonClicked(object sender, EventArgs e)
        {
            lock (this)
            {
                Invariant.ObjectNotNull(m_ActionList.SelectedNode, "SelectedNode");

                TreeNode selectedNode = m_ActionList.SelectedNode;
                TreeNode parent = selectedNode.Parent;
                int index = selectedNode.Index;
                selectedNode.Remove();

                if(selectedNode.Tag is AttemptTag)
                {
                    UpdateAttemptItemNumbers();
                }

                // An attempt left without children gets a NoAction node so it always holds at
                // least one action; this needs a NoAction editor in m_UIDictionary.
                if (parent != null && parent.Nodes.Count == 0)
                {
                    var noFailureAction = new NoAction(m_Step);
                    Invariant.Check(m_UIDictionary.ContainsKey(noFailureAction.Name), "NoFailureAction UI missing.");

                    var tag = new ActionTag(noFailureAction);
                    var node = new TreeNode(tag.ToString());
                    node.Tag = tag;
                    UpdateNodeIcon(node);

                    parent.Nodes.Add(node);
                }

                TreeNodeCollection nodes = parent != null ? parent.Nodes : m_ActionList.Nodes;

                if (nodes.Count == 0)
                {
                    m_ActionList.SelectedNode = null;
                    SetActionListEnabledState(false);
                }
                else
                {
                    m_ActionList.SelectedNode = nodes[Math.Min(index, nodes.Count - 1)];
                }

                // Called directly so the buttons and panel are refreshed even though the selection
                // was set in code.
                OnActionListSelection(this, new TreeViewEventArgs(m_ActionList.SelectedNode));
            }
        }

        /// <summary>
        /// Refreshes buttons, clears the panel and docks the editor for the selected node. The
        /// shared editor for an action's name is repointed at this node's action before its control
        /// is shown.
        /// </summary>
        private void OnActionListSelection(object sender, TreeViewEventArgs e)
        {
            UpdateButtonEnabledStatus();
            ClearPropertiesControl();

            TreeNode selectedNode = m_ActionList.SelectedNode;

            if (selectedNode == null)
            {
                AddPropertiesControl(m_NoActionSelectedProperties);
                return;
            }

            if (selectedNode.Tag is ActionTag)
            {
                ActionTag tag = (ActionTag)m_ActionList.SelectedNode.Tag;
                IStepActionPropertiesUI iUI = m_UIDictionary[tag.Action.Name];

                iUI.Action = tag.Action;
                AddPropertiesControl(iUI.GetPropertiesControl());
            }
            else if (selectedNode.Tag is AttemptTag)
            {
                var attemptTag = selectedNode.Tag as AttemptTag;
                m_AttemptProperties.Collection = attemptTag.Attempt;
                AddPropertiesControl(m_AttemptProperties);
            }
        }

        /// <summary>
        /// Cancels every selection while the placeholder is shown, so it can never become the
        /// edited node.
        /// </summary>
        private void OnActionListBeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            e.Cancel = m_ActionListReadOnly;
        }

        private void UpdateButtonEnabledStatus()
        {
            m_RemoveActionButton.Enabled = m_ActionList.SelectedNode != null;
            // Up and Down are enabled only when a sibling exists in that direction.
            m_UpButton.Enabled = m_ActionList.SelectedNode != null && m_ActionList.SelectedNode.PrevNode != null;
            m_DownButton.Enabled = m_ActionList.SelectedNode != null && m_ActionList.SelectedNode.NextNode != null;
        }

        /// <summary>
        /// Passing true requires exactly the placeholder as the only root node and removes it;
        /// passing false requires an empty list and adds the grey placeholder. The image list is
        /// detached while the placeholder shows so it has no icon.
        /// </summary>
        private void SetActionListEnabledState(bool state)
        {
            if (state)
            {
                Invariant.Check(m_ActionList.Nodes.Count == 1, "Action list is missing no actions node");
                m_ActionList.Nodes.RemoveAt(0);
                m_ActionList.ImageList = m_ActionsImageList;
            }
            else
            {
                Invariant.Check(m_ActionList.Nodes.Count == 0, "Action list is not empty");
                var node = new TreeNode();
                node.Text = String.Format(NoActionTextFormat, m_ActionSequence.ToString());
                node.ForeColor = SystemColors.GrayText;
                m_ActionList.ImageList = null;
                m_ActionList.Nodes.Add(node);
            }

            m_ActionListReadOnly = !state;
        }

        private TreeNode CreateAttemptTreeNode()
        {
            var tag = new AttemptTag(new ActionCollection(m_Step));
            // Numbered from the current root count, so callers must remove the placeholder first.
            var node = new TreeNode(GetAttemptName(m_ActionList.Nodes.Count + 1));
            node.Tag = tag;
            UpdateNodeIcon(node);

            return node;
        }

        private TreeNode CreateActionTreeNode(string actionName)
        {
            var tag = new ActionTag(m_UIDictionary[actionName].NewActionInstance);
            var node = new TreeNode(tag.ToString());
            node.Tag = tag;
            UpdateNodeIcon(node);

            return node;
        }

        /// <summary>
        /// Docks Controls[0], which is the added control only because callers clear the panel
        /// beforehand.
        /// </summary>
        private void AddPropertiesControl(Control propertyControl)
        {
            m_PropertiesPanel.Controls.Add(propertyControl);
            m_PropertiesPanel.Controls[0].Dock = DockStyle.Fill;
            m_PropertiesPanel.Enabled = true;
        }

        private void ClearPropertiesControl()
        {
            // Controls.Clear detaches the children without disposing them, so the same editor
            // controls can be docked again.
            m_PropertiesPanel.Controls.Clear();
            m_PropertiesPanel.Enabled = false;
        }

        /// <summary>
        /// Each call builds new ActionCollection objects from the tagged actions in the tree.
        /// </summary>
        private List<ITaskAction> GetActions()
        {
            if (m_ActionListReadOnly)
            {
                return null;
            }

            var actions = new List<ITaskAction>();

            // Outside attempt mode all root actions go into one collection, returned as the list's
            // single element.
            if (!m_AllowMultipleAttempts)
            {
                var collection = new ActionCollection(m_Step);
                PopulateActionCollection(m_ActionList.Nodes, collection);
                actions.Add(collection);

                return actions;
            }
            
            // In attempt mode each root node yields a fresh collection, which also carries the
            // settings edited through m_AttemptProperties on its AttemptTag's collection.
            foreach (TreeNode node in m_ActionList.Nodes)
            {
                Invariant.Check(node.Tag is AttemptTag, "Invalid node type");
                ActionCollection attempt = (node.Tag as AttemptTag).Attempt;
                // Only ResetToStartState is carried over from the attempt's collection; the
                // actions come from the child nodes.
                var collection = new ActionCollection(m_Step);
                collection.ResetToStartState = attempt.ResetToStartState;
                PopulateActionCollection(node.Nodes, collection);
                actions.Add(collection);
            }
            
            return actions;
        }

        /// <summary>
        /// Every node must carry an ActionTag; actions are added in tree order.
        /// </summary>
        private void PopulateActionCollection(TreeNodeCollection nodes, ActionCollection collection)
        {
            foreach (TreeNode node in nodes)
            {
                Invariant.Check(node.Tag is ActionTag, "Invalid node type");
                collection.Add((node.Tag as ActionTag).Action);
            }
        }

        /// <summary>
        /// Collapse is always cancelled so attempt children stay visible; the plus/minus glyphs are
        /// also hidden.
        /// </summary>
        private void OnActionListBeforeCollapse(object sender, TreeViewCancelEventArgs e)
        {
            e.Cancel = true;
        }

        /// <summary>
        /// Draws a handle over the splitter bar on each paint of the split container.
        /// </summary>
        private void OnSplitContainerPaint(object sender, PaintEventArgs e)
        {
            Rectangle bounds = m_SplitContainer.SplitterRectangle;
            VisibleSplitter.DrawSplitterHandle(e.Graphics, bounds, VisibleSplitter.SplitterDirection.Vertical);
        }

        #endregion

        #region Nested Classes

        /// <summary>
        /// Common base of node tags, giving UpdateNodeIcon the image key for a node.
        /// </summary>
        private abstract class ActionListItem
        {
            public abstract string GetIconKey();
        }

        /// <summary>
        /// Wraps one attempt's collection; its icon key matches the image the constructor
        /// registers.
        /// </summary>
        private class AttemptTag : ActionListItem
        {
            internal static readonly string ActionAttemptIconKey = "Attempt";

            public ActionCollection Attempt { get; private set; }

            public override string GetIconKey()
            {
                return ActionAttemptIconKey;
            }

            public AttemptTag(ActionCollection attempt)
            {
                Precondition.ArgumentNotNull(attempt, "attempt");
                Attempt = attempt;
            }
        }

        /// <summary>
        /// Wraps one action; its icon key is the action name, the same key
        /// ActivateActionPropertiesUI uses for the editor's image.
        /// </summary>
        private class ActionTag : ActionListItem
        {
            public ITaskAction Action { get; private set; }

            public override string GetIconKey()
            {
                return Action.Name;
            }

            /// <summary>
            /// Falls back to ActionType when the action has an empty or null name.
            /// </summary>
            public override string ToString()
            {
                if (!String.IsNullOrEmpty(Action.Name))
                {
                    return Action.Name;
                }

                return Action.ActionType;
            }

            public ActionTag(ITaskAction action)
            {
                Precondition.ArgumentNotNull(action, "action");
                Action = action;
            }
        }
        #endregion

    }
}
