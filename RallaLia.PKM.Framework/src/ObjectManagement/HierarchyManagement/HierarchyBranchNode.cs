using System;
using System.Collections.Generic;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Parts;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Utility;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeModifier;
using RallaLia.PKM.N3DServices;

namespace RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement
{
  /// <summary>
  /// An implementation of the IHierarchyBranchNode interface.
  /// </summary>
  public class HierarchyBranchNode : HierarchyNodeBase, IHierarchyBranchNode
  {
    #region Constants

    /// <summary>
    /// The layer attribute of a part node.
    /// </summary>
    private const string LAYER_ATTRIBUTE = "LAYERS";

    /// <summary>
    /// The message box message to indicate an unexpected error.
    /// </summary>
    private const string SYSTEM_UNEXPECTED_ERROR = "An unexpected error has occurred. Contact support@helpdesk.example.";

    /// <summary>
    /// Min point of viewport camera can't be more than (this * Max point).
    /// </summary>
    private const double VPC_MIN_POINT_SCALE_FACTOR = 0.5d;
    
    #endregion


    #region Private Members

    /// <summary>
    /// The details of this branch node.
    /// </summary>
    private IPartDetails m_Details;

    /// <summary>
    /// The knowledge object context this node belongs to.
    /// </summary>
    private IKnowledgeObjectContext m_KnowledgeObjectContext;

    /// <summary>
    /// The children of this branch node.
    /// </summary>
    private IHierarchyNodeCollection m_Children = new HierarchyNodeCollection();

    /// <summary>
    /// The type of tool tip shown for a locked assembly.
    /// </summary>
    private LockedAssemblyToolTipTypes m_ToolTipType = LockedAssemblyToolTipTypes.DisplayAssemblyMetadata;

    #endregion


    #region IHierarchyBranchNode Interface implementation
    
    /// <summary>
    /// See IHierarchyBranchNode.DescendantModified.
    /// </summary>
    /// <remarks>
    /// Anyone => Listens to the event.
    /// HierarchyBranchNode => Sends the event.
    /// </remarks>
    public event DescendantModifiedEventHandler DescendantModified;

    /// <summary>
    /// See IHierarchyBranchNode.ToolTipType.
    /// </summary>
    /// <exception cref="ObjectDisposedException">Object is disposed</exception>
    public LockedAssemblyToolTipTypes ToolTipType
    {
      get 
      { 
        if (m_IsDisposed)
          throw new ObjectDisposedException(string.Empty);

        return this.m_ToolTipType;
      }

      set
      {
        if (m_IsDisposed)
          throw new ObjectDisposedException(string.Empty);

        this.m_ToolTipType = value;
      }
    }
    
    /// <summary>
    /// See IHierarchyBranchNode.KnowledgeObjectContext.
    /// </summary>
    public IKnowledgeObjectContext KnowledgeObjectContext
    {
      get
      {
        if (m_IsDisposed)
          throw new ObjectDisposedException(string.Empty);

        return this.m_KnowledgeObjectContext;
      }
    }
    
    /// <summary>
    /// See IHierarchyBranchNode.ChangeContext.
    /// </summary>
    /// <exception cref="ObjectDisposedException">Object is disposed</exception>
    public void ChangeContext(KnowledgeObjectContext context)
    {
      if (m_IsDisposed)
        throw new ObjectDisposedException(string.Empty);

      // The stored context is replaced as is. The parameter is the concrete type, but it is held
      // as the interface.
      this.m_KnowledgeObjectContext = context;
    }

    /// <summary>
    /// Turns the highlight of the descendant parts on/off.
    /// </summary>
    /// <param name="highlight">Param which state to set the highlight.</param>
    /// <exception cref="ObjectDisposedException">Object is disposed</exception>
    public void SetBranchHighlight(bool highlight)
    {
      if (m_IsDisposed)
        throw new ObjectDisposedException(string.Empty);

      // Every node the selector yields is cast to HierarchyPartNode. Highlight goes straight to
      // each part, and branch nodes keep no highlight state.
      foreach (HierarchyPartNode partNode in Enumerate(Selector.PartNodes))
      {
        // turn the highlight of the part on/off
        partNode.Part.Highlighted = highlight;
      }
    }



    /// <summary>
    /// See IHierarchyBranchNode.Details.
    /// </summary>
    /// <exception cref="ObjectDisposedException">Object is disposed</exception>
    public override IPartDetails Details
    {
      get
      {
        if (m_IsDisposed)
          throw new ObjectDisposedException(string.Empty);

        return this.m_Details;
      }
    }

    /// <summary>
    /// See IHierarchyBranchNode.Name
    /// </summary>
    /// <exception cref="ObjectDisposedException">Object is disposed</exception>
    public override string Name
    {
      get
      {
        if (m_IsDisposed)
          throw new ObjectDisposedException(string.Empty);

        return this.m_Details.Name;
      }

      set
      {
        if (m_IsDisposed)
          throw new ObjectDisposedException(string.Empty);

        string currentName = this.m_Details.Name;
        // The current name must not be null here, because the comparison below calls Equals on it.
        Precondition.ArgumentNotNull(currentName, "HierarchyBranchNode.Name");

        // if the names are different
        if (!currentName.Equals(value))
        {
          this.m_Details.Name = value;
          // The rename event fires only when the name really changes. Setting the same name again
          // raises nothing.
          OnNodeNameChanged();
        }
      }
    }

    /// <summary>
    /// See IHierarchyBranchNode.DescendantNodesLocked.
    /// </summary>
    /// <exception cref="ObjectDisposedException">Object is disposed</exception>
    public override bool DescendantNodesLocked
    {
      get
      {
        if (m_IsDisposed)
          throw new ObjectDisposedException(string.Empty);

        return base.DescendantNodesLocked;
      }
      set
      {
        if (m_IsDisposed)
          throw new ObjectDisposedException(string.Empty);

        base.DescendantNodesLocked = value;
      }
    }

    /// <summary>
    /// See IHierarchyBranchNode.Children.
    /// </summary>
    /// <exception cref="ObjectDisposedException">Object is disposed</exception>
    public IHierarchyNodeCollection Children
    {
      get 
      {
        if (m_IsDisposed)
          throw new ObjectDisposedException(string.Empty);

        return this.m_Children;
      }
    }

    /// <summary>
    /// See IHierarchyBranchNode.HasChildren
    /// </summary>
    /// <exception cref="ObjectDisposedException">Object is disposed</exception>
    public bool HasChildren
    {
      get 
      {
        if (m_IsDisposed)
          throw new ObjectDisposedException(string.Empty);

        // Only direct children are counted, not deeper descendants.
        return (this.m_Children.Count > 0);
      }
    }

    /// <summary>
    /// See IHierarchyBranchNode.Attached.
    /// </summary>
    /// <exception cref="ObjectDisposedException">Object is disposed</exception>
    public override bool Attached
    {
      get 
      {
        if (m_IsDisposed)
          throw new ObjectDisposedException(string.Empty);

        // The branch is attached only when every direct child is. A child branch answers for its
        // own subtree. A branch with no children reports attached.
        foreach (IHierarchyNode childNode in m_Children.Values)
        {
          if (childNode.Attached == false)
            return false;
        }

        return true;
      }
    }

    /// <summary>
    /// See IHierarchyBranchNode.BoundingBox.
    /// </summary>
    /// <exception cref="ObjectDisposedException">Object is disposed</exception>
    public override ICubeInt3D BoundingBox
    {
      get 
      {
        if (m_IsDisposed)
          throw new ObjectDisposedException(string.Empty);

        return CalculateBoundingBox();
      }
    }

    /// <summary>
    /// See IHierarchyBranchNode.WorldBoundingBox.
    /// </summary>
    /// <exception cref="ObjectDisposedException">Object is disposed</exception>
    public override ICube3D WorldBoundingBox
    {
      get 
      {
        if (m_IsDisposed)
          throw new ObjectDisposedException(string.Empty);

        return CalculateWorldBoundingBox();
      }
    }

    /// <summary>
    /// See IHierarchyBranchNode.WorldHomeBoundingBox.
    /// </summary>
    /// <exception cref="ObjectDisposedException">Object is disposed</exception>
    public override ICube3D WorldHomeBoundingBox
    {
      get
      {
        if (m_IsDisposed)
          throw new ObjectDisposedException(string.Empty);

        return CalculateWorldHomeBoundingBox();
      }
    }

    /// <summary>
    /// See IHierarchyBranchNode.Visible.
    /// </summary>
    public override bool Visible
    {
      get
      {
        if (m_IsDisposed)
          throw new ObjectDisposedException(string.Empty);

        // Visibility is never stored on a branch. It is derived from the descendant part nodes on
        // each read, so it always reflects the parts' current state.
        IHierarchyNodeCollection partNodes = this.Collect(Selector.PartNodes);

        // if the node doesn't have children return the lock states
        if (partNodes.Count == 0)
        {
          // if the node doesn't have children and its parent node is locked, return the lock states
          if (Parent != null && Parent.IsLocked)
            return Parent.LockedAssemblyRoot.Visible;
          // if the node doesn't have children and its parent node is a root node for a locked assembly below it
          else if (Parent != null && Parent.IsRootOfLockedAssembly && !(Parent.Visible))
            // return false because it is hidden
            return false;
          else // else the node doesn't have children - nor it is a part of a locked assembly - return the lock states
            return true;
        }

        // The group is visible only if every part node is visible. One hidden part makes the whole
        // branch read as hidden, even when the rest are shown.
        foreach (IHierarchyNode partNode in partNodes.Values)
        {
          // if any node is not visible, then the collection is not visible
          if (partNode.Visible == false)
            return false;
        }

        // all the children are visible
        return true;
      }

      set
      {
        if (m_IsDisposed)
          throw new ObjectDisposedException(string.Empty);

        // The setter does not cache the value. It pushes show or hide down to the parts, and the
        // getter reads them back. So after setting true, the getter still returns false if a part
        // below refuses to show.
        this.Apply(value ? NodeModifier.Modifier.ShowParts : NodeModifier.Modifier.HideParts);
      }
    }

    /// <summary>
    /// See IHierarchyBranchNode.VoxelCount.
    /// </summary>
    /// <exception cref="ObjectDisposedException">Object is disposed</exception>
    public override int VoxelCount
    {
      get 
      {
        if (m_IsDisposed)
          throw new ObjectDisposedException(string.Empty);

        return CalculateVoxelCount();
      }
    }

    #endregion


    #region Construction and Finalization

    /// <summary>
    /// See IHierarchyBranchNode(...).
    /// </summary>
    /// <exception cref="PreconditionException">m_Children was not created</exception>
    public HierarchyBranchNode(string id, string name, IHierarchyBranchNode parent, bool grouped, object eventHubKey, IKnowledgeObjectContext knowledgeObjectContext)
      : base(id, parent, eventHubKey)
    {
      // The children collection is created by its field initializer. This check only guards that
      // the initializer ran.
      Precondition.Check((m_Children != null), "Invalid type");

      // The handler is attached before any child can be added. That way the first child added
      // already gets wired for forwarding.
      this.m_Children.ChildrenModification += new ChildrenModified(ChildrenModificationHandler);

      // The grouped flag is written through the base property. The overridden setter has a
      // disposed check, which a constructor does not need.
      base.DescendantNodesLocked = grouped;

      this.m_Details = new PartDetails(name);
      this.m_KnowledgeObjectContext = knowledgeObjectContext;
    }

    /// <summary>
    /// See IHierarchyNodeBase.Dispose.
    /// </summary>
    /// <exception cref="ObjectDisposedException">Object is disposed</exception>
    public override void Dispose()
    {
      // Dispose may run only once. A second call throws, like every other member after disposal.
      if (m_IsDisposed)
        throw new ObjectDisposedException(string.Empty);

      if (this.m_Children != null)
      {
        // The collection is cleared before it is dropped, so each child removal goes through the
        // children modification path while this node can still handle it.
        this.m_Children.Clear();
        this.m_Children = null;
      }

      this.m_Details = null;
      this.m_KnowledgeObjectContext = null;

      // Base disposal runs last, after the branch's own references are released.
      base.Dispose();
    }
    
    #endregion


    #region IHierarchyBranchNode Collection and Modification functions

    /// <summary>
    /// See IHierarchyBranchNode.Collect.
    /// </summary>
    /// <exception cref="ObjectDisposedException">Object is disposed</exception>
    public IHierarchyNodeCollection Collect(IHierarchyNodeSelector nodeSelectionExpression)
    {
      if (m_IsDisposed)
        throw new ObjectDisposedException(string.Empty);

      // Collection is left to the collector with this node as the starting point. What the
      // selector matches decides whether this node itself is included.
      return HierarchyNodeCollector.CollectNodes(nodeSelectionExpression, this);
    }

    /// <summary>
    /// See IHierarchyBranchNode.Apply.
    /// </summary>
    /// <exception cref="ObjectDisposedException">Object is disposed</exception>
    public void Apply(IHierarchyNodeModifier modifier)
    {
      if (m_IsDisposed)
        throw new ObjectDisposedException(string.Empty);

      // All Apply overloads hand this node to the modifier as the subtree root.
      HierarchyNodeModifier.Modify(this, modifier);
    }

    /// <summary>
    /// See IHierarchyBranchNode.Apply.
    /// </summary>
    /// <exception cref="ObjectDisposedException">Object is disposed</exception>
    public void Apply(IHierarchyNodeModifier modifier, IHierarchyNodeSelector nodeSelectionExpression)
    {
      if (m_IsDisposed)
        throw new ObjectDisposedException(string.Empty);

      HierarchyNodeModifier.Modify(this, modifier, nodeSelectionExpression);
    }

    /// <summary>
    /// See IHierarchyBranchNode.Apply.
    /// </summary>
    /// <exception cref="ObjectDisposedException">Object is disposed</exception>
    public void Apply(params IHierarchyNodeModifier[] args)
    {
      if (m_IsDisposed)
        throw new ObjectDisposedException(string.Empty);

      HierarchyNodeModifier.Modify(this, args);
    }

    /// <summary>
    /// See IHierarchyBranchNode.Apply.
    /// </summary>
    /// <exception cref="ObjectDisposedException">Object is disposed</exception>
    public void Apply(params object[] args)
    {
      if (m_IsDisposed)
        throw new ObjectDisposedException(string.Empty);

      HierarchyNodeModifier.Modify(this, args);
    }

    /// <summary>
    /// See IHierarchyBranchNode.Apply.
    /// </summary>
    /// <exception cref="ObjectDisposedException">Object is disposed</exception>
    public void Apply(List<IHierarchyNodeModifierItem> items)
    {
      if (m_IsDisposed)
        throw new ObjectDisposedException(string.Empty);

      HierarchyNodeModifier.Modify(this, items);
    }

    /// <summary>
    /// See IHierarchyBranchNode.Enumerate.
    /// </summary>
    /// <exception cref="ObjectDisposedException">Object is disposed</exception>
    public System.Collections.IEnumerable Enumerate(IHierarchyNodeSelector nodeSelectionExpression)
    {
      if (m_IsDisposed)
        throw new ObjectDisposedException(string.Empty);

      return new HierarchyNodeEnumerator(nodeSelectionExpression, this);
    }

    /// <summary>
    /// See IHierarchyBranchNode.ReturnToHome.
    /// </summary>
    /// <exception cref="ObjectDisposedException">Object is disposed</exception>
    public override void ReturnToHome()
    {
      if (m_IsDisposed)
        throw new ObjectDisposedException(string.Empty);

      // Rendering is frozen while all parts below are attached back to their home positions. Each
      // part move is then not redrawn one by one. Every lock sent here is matched by the unlock
      // below.
      FireLockDisplayEvent();

      // Home means re-attaching every descendant part node through the active configuration's
      // hierarchy data manager. Branch nodes themselves hold no position.
      KnowledgeObjectContext.ActiveConfiguration.HierarchyDataManager.AttachParts(this.Collect(Selector.PartNodes));

      FireUnlockDisplayEvent();
    }
    #endregion


    #region Misc internal functions
    /// <summary>
    /// Hides the callouts in all the descendants.
    /// </summary>
    /// <exception cref="ObjectDisposedException">Object is disposed</exception>
    private void HideDescendantCallouts()
    {
      if (m_IsDisposed)
        throw new ObjectDisposedException(string.Empty);

      // Without a hub for this node's key, nothing is hidden and nothing is raised.
      EventHub currentHub = EventHubController.Instance[this.EventHubKey];
      if (currentHub != null)
      {
        // go over just the descendants
        foreach (IHierarchyNode node in Enumerate(Selector.DescendantNodesOnly))
        {
          // go over each callout
          foreach (PKM.Framework.ObjectManagement.CalloutManagement.Callout callout in node.Details.Callouts)
          {
            // hide the callout
            Dictionary<ICallout, bool> dict = new Dictionary<ICallout, bool>();
            // Each callout gets its own one-entry map and its own event. Subscribers therefore see
            // one visibility change per callout, set to hidden.
            dict.Add(callout, false);
            currentHub.Events[typeof(Events.ChangeCalloutVisibility)].Invoke(this, new Events.ChangeCalloutVisibility.Arguments(new Events.ChangeCalloutVisibility.Arguments.Values(dict)));
          }
        }
      }
    }

    /// <summary>
    /// Hides the callouts in the assembly level.
    /// </summary>
    /// <exception cref="ObjectDisposedException">Object is disposed</exception>
    private void HideCurrentCallouts()
    {
      if (m_IsDisposed)
        throw new ObjectDisposedException(string.Empty);

      // go over each callout
      EventHub currentHub = EventHubController.Instance[this.EventHubKey];
      if (currentHub != null)
      {
        foreach (PKM.Framework.ObjectManagement.CalloutManagement.Callout callout in this.Details.Callouts)
        {
          // hide the callout
          Dictionary<ICallout, bool> dict = new Dictionary<ICallout, bool>();
          dict.Add(callout, false);
          // This hides only callouts held by this node's own details. Callouts of descendants are
          // left alone.
          currentHub.Events[typeof(Events.ChangeCalloutVisibility)].Invoke(this, new Events.ChangeCalloutVisibility.Arguments(new Events.ChangeCalloutVisibility.Arguments.Values(dict)));
        }
      }
    }
    
    #endregion


    #region Get or Cache Trigger functions (overriding)

    /// <summary>
    /// See IKnowledgeBranchNode.BeginNodeSetup.
    /// </summary>
    /// <exception cref="ObjectDisposedException">Object is disposed</exception>
    public override void BeginNodeSetup()
    {
      if (m_IsDisposed)
        throw new ObjectDisposedException(string.Empty);

      // This node starts setup before its children, so a parent is always in setup mode before any
      // node below it.
      base.BeginNodeSetup();

      foreach (IHierarchyNode childNode in this.m_Children.Values)
      {
        childNode.BeginNodeSetup();
      }
    }

    /// <summary>
    /// See IKnowledgeBranchNode.EndNodeSetup.
    /// </summary>
    /// <exception cref="ObjectDisposedException">Object is disposed</exception>
    public override void EndNodeSetup()
    {
      if (m_IsDisposed)
        throw new ObjectDisposedException(string.Empty);

      // End of setup also runs parent first and then the children, in the same order as begin.
      base.EndNodeSetup();

      foreach (IHierarchyNode childNode in this.m_Children.Values)
      {
        childNode.EndNodeSetup();
      }
    }

    #endregion

    
    #region Send/Receive trigger functions

    /// <summary>
    /// Handles the notifying of descendant modifications.
    /// </summary>
    /// <param name="parentNode">The parent node.</param>
    /// <param name="childNode">The child node.</param>
    /// <param name="added">Indicating whether or not they were added/removed.</param>
    /// <exception cref="ObjectDisposedException">Object is disposed</exception>
    protected internal virtual void OnDescendantModified(IHierarchyBranchNode parentNode, IHierarchyNode childNode, bool added)
    {
      if (m_IsDisposed)
        throw new ObjectDisposedException(string.Empty);

      // notify anyone interested
      if (DescendantModified != null)
        DescendantModified(this, parentNode, childNode, added);
    }

    /// <summary>
    /// The children modification event handler.
    /// </summary>
    /// <remarks>
    /// This function will create the necessary connections that we need
    /// on the nodes when they are added into this branch node.
    /// </remarks>
    /// <exception cref="ObjectDisposedException">Object is disposed</exception>
    private void ChildrenModificationHandler(object sender, IHierarchyNode node, bool added)
    {
      if (m_IsDisposed)
        throw new ObjectDisposedException(string.Empty);

      // if the child is a branch node
      if (node is HierarchyBranchNode)
      {
        // Each child branch is subscribed when it is added, so changes deep in the tree bubble up
        // one level at a time. Removing the child unsubscribes it. A detached branch then no
        // longer reports through this node.
        HierarchyBranchNode branch = node as HierarchyBranchNode;

        // check whether it was added
        if (added)
          branch.DescendantModified += new DescendantModifiedEventHandler(DescendantModifiedHandler);

        else  // it was removed
          branch.DescendantModified -= new DescendantModifiedEventHandler(DescendantModifiedHandler);
      }

      // notify subscribers
      OnDescendantModified(this, node, added);
    }


    /// <summary>
    /// The descendant children modification event handler.
    /// </summary>
    /// <remarks>
    /// This function is in charge of checking whether there is a
    /// loop between the hierarchy of parent-child and if so, discard
    /// the modification.
    /// </remarks>
    /// <exception cref="ObjectDisposedException">Object is disposed</exception>
    private void DescendantModifiedHandler(object sender, IHierarchyBranchNode parentNode, IHierarchyNode childNode, bool added)
    {
      // A change forwarded from a child branch is passed further up only when this node's parent
      // chain has no loop. Otherwise the same event could bounce around a cycle without end.
      if (m_IsDisposed)
        throw new ObjectDisposedException(string.Empty);

      // make sure this is not a circular loop
      if (!IsAncestorLineCircular())
      {
        // publish the modification
        OnDescendantModified(parentNode, childNode, added);
      }
    }

    /// <summary>
    /// Checks whether the ancestor line is circular.
    /// </summary>
    /// <remarks>
    /// This function will verify whether this node (we start here)
    /// and all its ancestors don't have any repeated ID's. It will
    /// stop immediately upon detection of a repetition and return
    /// true if the ancestor line is circular else false.
    /// </remarks>
    private bool IsAncestorLineCircular()
    {
      // IDs already seen on the way up from this node are kept here. Meeting an ID a second time
      // means the parent chain loops back on itself. Without this check, the walk up the chain
      // would never end.
      IHierarchyNodeCollection nodeCollection = new HierarchyNodeCollection();
      IHierarchyBranchNode currentParent = this;
      while (currentParent != null)
      {
        // check for duplicates
        if (nodeCollection.Contains(currentParent.ID))
          return true;

        // since it is not circular - its a root if parent is null
        if (currentParent.IsRoot)
          return false;

        // add it in for checking
        nodeCollection.Add(currentParent);

        // move up to the next ancestor
        currentParent = currentParent.Parent;
      }
      // not needed just in case
      return false;
    }
    
    #endregion


    #region Fire Trigger functions

    /// <summary>
    /// Notifies every subscriber that the management of the event has
    /// been set before undergoing an undoable action and is necessary
    /// to handle the undo/redo properly.
    /// </summary>
    /// <param name="undoActionType">The will-be action to be set in the undo/redo.</param>
    /// <param name="undoableActionArguments">The list of things that need to be modified when un/redoing the action.</param>
    /// <exception cref="PreconditionException">undoableActionArguments cannot be null.</exception>
    private void NotifyBeforeAction(UndoRedo.UndoRedoType undoActionType, UndoRedo.UndoableActionArgs undoableActionArguments)
    {
      // The arguments must be present before anything is sent. With no hub, the notice is silently
      // dropped.
      Precondition.Check(undoableActionArguments != null, "HierarchyBranchNode.NotifyBeforeAction: arguments cannot be null.");

      // get the hub
      EventHub currentHub = EventHubController.Instance[this.EventHubKey];

      if (currentHub != null)
      {
        // build the activation arguments
        Events.SetUndoBeforeAction.Arguments.Values set = new Events.SetUndoBeforeAction.Arguments.Values(undoActionType, undoableActionArguments);
        Events.SetUndoBeforeAction.Arguments arguments = new Events.SetUndoBeforeAction.Arguments(set);

        // trigger the event
        currentHub.Events[typeof(Events.SetUndoBeforeAction)].Invoke(this, arguments);
      }
    }

    /// <summary>
    /// Notifies every subscriber that the management of the event has
    /// been set after undergoing an undoable action and is necessary
    /// to handle the undo/redo properly.
    /// </summary>
    /// <param name="undoActionType">The set action to be set in the undo/redo.</param>
    /// <param name="undoableActionArguments">The list of things that need to be modified when un/redoing the action.</param>
    /// <exception cref="PreconditionException">undoableActionArguments cannot be null.</exception>
    private void NotifyAfterAction(UndoRedo.UndoRedoType undoActionType, UndoRedo.UndoableActionArgs undoableActionArguments)
    {
      Precondition.Check(undoableActionArguments != null, "HierarchyBranchNode.NotifyAfterAction: arguments cannot be null.");

      // get the hub
      EventHub currentHub = EventHubController.Instance[this.EventHubKey];

      if (currentHub != null)
      {
        // build the activation arguments
        Events.SetUndoAfterAction.Arguments.Values set = new Events.SetUndoAfterAction.Arguments.Values(undoActionType, undoableActionArguments);
        Events.SetUndoAfterAction.Arguments arguments = new Events.SetUndoAfterAction.Arguments(set);

        // trigger the event
        currentHub.Events[typeof(Events.SetUndoAfterAction)].Invoke(this, arguments);
      }
    }

    /// <summary>
    /// Function to notifies every subscriber that the rendering
    /// must be frozen; typically started before and after a set
    /// expensive hierarchy operations.
    /// </summary>
    protected void FireLockDisplayEvent()
    {
      // get the hub
      EventHub currentHub = EventHubController.Instance[this.EventHubKey];

      // The lock is sent with no arguments. If no hub is registered for this key, nothing is
      // frozen.
      if (currentHub != null)
      {
        // trigger the event
        currentHub.Events[typeof(Events.LockDisplay)].Invoke(this, null);
      }
    }

    /// <summary>
    /// Function to notifies every subscriber that the rendering
    /// must be unfrozen; typically started before and after a set
    /// expansive hierarchy operations.
    /// </summary>
    protected void FireUnlockDisplayEvent()
    {
      // get the hub
      EventHub currentHub = EventHubController.Instance[this.EventHubKey];

      // The unlock is also sent without arguments. It does nothing when the hub is missing, just
      // like the lock.
      if (currentHub != null)
      {
        // trigger the event
        currentHub.Events[typeof(Events.UnlockDisplay)].Invoke(this, null);
      }
    }

    /// <summary>
    /// Notifies every subscriber that the knowledge object context
    /// has been changed to either modified state.
    /// </summary>
    /// <param name="currentContext">The knowledge object context.</param>
    /// <param name="modified">True if it was modified from last save; else false.</param>
    /// <exception cref="PreconditionException">currentContext cannot be null.</exception>
    private void FireContextModifiedEvent(IKnowledgeObjectContext currentContext, bool modified)
    {
      // The context is checked even when no hub exists to receive the event.
      Precondition.Check(currentContext != null, "HierarchyBranchNode.FireContextModifiedEvent: context cannot be null.");

      // get the hub
      EventHub currentHub = EventHubController.Instance[this.EventHubKey];

      if (currentHub != null)
      {
        // trigger the event
        currentHub.Events[typeof(Events.ContextModified)].Invoke(this, new Events.ContextModified.Arguments(new Events.ContextModified.Arguments.Values(currentContext, modified)));
      }
    }
    #endregion

    
    #region Helper methods

    /// <summary>
    /// Displays the error message to the user.
    /// </summary>
    /// <param name="errorMessage">The error to be displayed.</param>
    /// <exception cref="PreconditionException">errorMessage cannot be null.</exception>
    private void DisplayErrorMessage(string errorMessage)
    {
      Precondition.Check(errorMessage != null, "HierarchyBranchNode.DisplayErrorMessage: message cannot be null.");

      // The application's product name is used as the dialog caption.
      System.Windows.Forms.MessageBox.Show(errorMessage, System.Windows.Forms.Application.ProductName,
        System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
    }

    /// <summary>
    /// Calculates the local bounding box containing all the lowest
    /// level descendant parts.
    /// </summary>
    /// <exception cref="ObjectDisposedException">Object is disposed</exception>
    private ICubeInt3D CalculateBoundingBox()
    {
      // Only part nodes add boxes. Branches in between add nothing of their own, and the result is
      // rebuilt on every call.
      List<ICubeInt3D> cubeList = new List<ICubeInt3D>();

      // go over each part node
      foreach (IHierarchyNode node in this.Enumerate(Selector.PartNodes))
      {
        cubeList.Add(node.BoundingBox);
      }

      // if a cube is found
      if (cubeList.Count > 0)
      {
        // With no parts below, there is no box, and null is returned instead of an empty cube.
        // Callers must handle null for empty groups.
        return Cube.CreateEncompassingCube(cubeList);
      }
      else 
        return null;
    }

    /// <summary>
    /// Calculates the world bounding box containing all the lowest
    /// level descendant parts.
    /// </summary>
    /// <exception cref="ObjectDisposedException">Object is disposed</exception>
    private ICube3D CalculateWorldBoundingBox()
    {
      List<ICube3D> cubeList = new List<ICube3D>();

      // go over each part node
      foreach (IHierarchyNode node in this.Enumerate(Selector.PartNodes))
      {
        cubeList.Add(node.WorldBoundingBox);
      }

      // if a cube is found
      if (cubeList.Count > 0)
      {
        // The world box is null under the same rule when the group holds no parts.
        return Cube.CreateEncompassingCube(cubeList);
      }
      else
        return null;
    }

    /// <summary>
    /// Calculates the world home bounding box containing all the lowest
    /// level descendant parts.
    /// </summary>
    /// <exception cref="ObjectDisposedException">Object is disposed</exception>
    private ICube3D CalculateWorldHomeBoundingBox()
    {
      List<ICube3D> cubeList = new List<ICube3D>();

      // go over each part node
      foreach (IHierarchyNode node in this.Enumerate(Selector.PartNodes))
      {
        cubeList.Add(node.WorldHomeBoundingBox);
      }

      // if a cube is found
      if (cubeList.Count > 0)
      {
        // The home box is null under the same rule. It encloses where the parts sit at home, not
        // where they are now.
        return Cube.CreateEncompassingCube(cubeList);
      }
      else
        return null;
    }

    /// <summary>
    /// Calculates the number of voxels within all the descendant parts.
    /// </summary>
    /// <exception cref="ObjectDisposedException">Object is disposed</exception>
    private int CalculateVoxelCount()
    {
      // The count is the plain sum over part nodes, so an empty group gives 0. Every selected node
      // is cast to HierarchyPartNode, so the selector must yield only that type.
      int originalValue = 0;

      // go over each part node
      foreach (HierarchyPartNode node in this.Enumerate(Selector.PartNodes))
      {
        originalValue += node.VoxelCount;
      }

      return originalValue;
    }

    /// <summary>
    /// Computes the minimum value that may be bounding box start from
    /// a collection of part re-positions.
    /// </summary>
    /// <param name="partDescriptors">The collection of part re-positions.</param>
    private IPointInt3D ComputeMinimumBoundingBoxPoint(System.Collections.ICollection partDescriptors)
    {
      // The search starts from the largest int value on each axis, so any real part corner
      // replaces it. With an empty collection, that start point of Int32.MaxValue on every axis is
      // returned as is.
      IPointInt3D absoluteMinimumPoint = N3DFactory.PrimitivesFactory.CreatePointInt3D(Int32.MaxValue, Int32.MaxValue, Int32.MaxValue);
      
      // go over each part descriptor
      foreach (IPartDescriptor partDescriptor in partDescriptors)
      {
        // change the values accordingly to the min bounding box
        absoluteMinimumPoint.Set(Math.Min(absoluteMinimumPoint.X, partDescriptor.BoundingBox.MinPoint.X),
          Math.Min(absoluteMinimumPoint.Y, partDescriptor.BoundingBox.MinPoint.Y), Math.Min(absoluteMinimumPoint.Z, partDescriptor.BoundingBox.MinPoint.Z));
      }

      return absoluteMinimumPoint;
    }

    /// <summary>
    /// Gets the mid point of the box.
    /// </summary>
    /// <param name="box">The box to get the mid point from.</param>
    private IPoint3D GetMidPoint(ICubeInt3D box)
    {
      // The sum is turned to double before halving, so odd extents keep their half. For example, X
      // from 0 to 5 gives 2.5 rather than 2.
      return N3DFactory.PrimitivesFactory.CreatePoint3D((double)(box.MaxPoint.X + box.MinPoint.X) / 2, (double)(box.MaxPoint.Y + box.MinPoint.Y) / 2, (double)(box.MaxPoint.Z + box.MinPoint.Z) / 2);
    }
    #endregion
  }
}
