namespace RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement
{


// Using Declarations		
	using System;
	using RallaLia.PKM.Events;
	using RallaLia.PKM.Diagnostics;
	using RallaLia.PKM.Framework.Events;
	using RallaLia.Extensibility.KnowledgeObject;
	using RallaLia.Extensibility.KnowledgeObject.Parts;
	using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
	using RallaLia.Extensibility.N3D;
		

	
	/// <summary>
	/// A base class for hierarchy nodes.
	/// </summary>
	public abstract class HierarchyNodeBase : SimpleEventAwareBase, IHierarchyNode
	{
	
	
	//##############################################
	// Constructors
	//##############################################

		/// <summary>
		/// Creates an empty hierarchy node.
		/// </summary>
		protected HierarchyNodeBase()
		{
		}

		/// <summary>
		/// Creates a hierarchy node with an ID and a parent, and registers it
		/// for event notification.
		/// </summary>
		/// <param name="id">The ID of the node.</param>
		/// <param name="parent">The parent node.</param>
		/// <param name="eventHubKey">The key of the event hub.</param>
		protected HierarchyNodeBase(string id, IHierarchyBranchNode parent, object eventHubKey)
		{
			// The parent is stored as given, without the checks the Parent setter makes. A null
			// parent here creates a root.
			m_ID = id;
			m_Parent = parent;
			RegisterForEventNotification(eventHubKey);
		}
	
	
	//##############################################
	// Public Static Methods
	//##############################################
		
		/// <summary>
		/// A static method to test if a node is attached.
		/// </summary>
		/// <param name="node">
		/// The test node.
		/// </param>
		public static bool IsNodeAttached(IHierarchyNode node)
		{	
			
			// These static helpers take a node so they can be passed as predicates. The node must
			// not be null, and a disposed node throws from Attached.
			return node.Attached;
		}
		
		/// <summary>
		/// A static method to test if a node is detached.
		/// </summary>
		/// <param name="node">
		/// The test node.
		/// </param>
		public static bool IsNodeDetached(IHierarchyNode node)
		{	
		
			return !node.Attached;
		}
		
		/// <summary>
		/// A static method to test if a node is visible.
		/// </summary>
		/// <param name="node">
		/// The test node.
		/// </param>
		public static bool IsNodeVisible(IHierarchyNode node)
		{	
			
			return node.Visible;
		}
		
		/// <summary>
		/// A static method to test if a node is invisible.
		/// </summary>
		/// <param name="node">
		/// The test node.
		/// </param>
		public static bool IsNodeInvisible(IHierarchyNode node)
		{	
			
			return !node.Visible;
		}
		
		
		
	//##############################################
	// Public Fields
	//##############################################

		public abstract IPartDetails Details {get;}
		/// <summary>
		/// Text name of this hierarchy node.
		/// </summary>
		public abstract string Name {get;set;}
		public abstract ICubeInt3D BoundingBox {get;}
		public abstract ICube3D WorldBoundingBox {get;}
		public abstract ICube3D WorldHomeBoundingBox {get;}
		public abstract bool Visible {get;set;}
		
	
		/// <summary>
		/// The parent node of the current node.
		/// </summary>
		public virtual IHierarchyBranchNode Parent
		{
			get
			{
				if (m_IsDisposed)
					throw new System.ObjectDisposedException(string.Empty);
				return m_Parent;
			}

			set
			{
				if (m_IsDisposed)
					throw new System.ObjectDisposedException(string.Empty);
				// The setter never accepts null, so a node becomes a root only by being built with
				// a null parent.
				Precondition.Check(value != null, "HierarchyNodeBase.Parent: The node's parent cannot be set to null.");
				// Only branch nodes can have descendants. Making a branch the child of one of its
				// own descendants would create a cycle, and then Level, IsLocked and GetRootNode
				// would never reach a null parent.
				Precondition.Check(!(this is HierarchyBranchNode) || !value.IsDescendantOf(this as HierarchyBranchNode), 
					"HierarchyNodeBase.Parent: The Parent node cannot be a descendant of the current node.");
				Precondition.Check(!this.Equals(value), "HierarchyNodeBase.Parent: The Parent node cannot be a equal to the current node.");
				
				m_Parent = value;
								
				Postcondition.Check(m_Parent == value, "HierarchyNodeBase.Parent: The parent is not set correctly.");
			}
		}
		private IHierarchyBranchNode m_Parent;

		/// <summary>
		/// A flag for indicating whether this node is root, i.e. this node 
		/// is without parent
		/// </summary>
		public bool IsRoot
		{
			get
			{
				if (m_IsDisposed)
					throw new System.ObjectDisposedException(string.Empty);
				return Parent == null;				
			}
		}
		
		/// <summary>
		/// A exception free property to determine whether the hierarachy node is
		/// attached. This property is overridden in derived classes that are
		/// detachable.
		/// </summary>
		public virtual bool Attached
		{
			get 
			{
				if (m_IsDisposed)
					throw new System.ObjectDisposedException(string.Empty);
				// Detachable subclasses override this property. The base class always reports a
				// node as attached.
				return true; // nodes are attached by default.
			}
		}
		
		
		/// <summary>
		/// The ID of the hierarchy node.
		/// </summary>
		public virtual string ID
		{
			get 
			{
				if (m_IsDisposed)
					throw new System.ObjectDisposedException(string.Empty);
				return m_ID;
			}
		}
		private string m_ID = string.Empty;
		

		/// <summary>
		/// A flag to indicate that the displaying of descendant nodes is 
		/// locked.
		/// </summary>
		public virtual bool DescendantNodesLocked
		{
			get
			{
				if (m_IsDisposed)
					throw new System.ObjectDisposedException(string.Empty);
				return m_DescendantNodesLocked;
			}

			set
			{
				if (m_IsDisposed)
					throw new System.ObjectDisposedException(string.Empty);
				m_DescendantNodesLocked = value;
			}
		}
		private bool m_DescendantNodesLocked;

		/// <summary>
		/// A flag for indicating whether the current node is locked by one of its 
		/// ancestors.
		/// </summary>
		public bool IsLocked
		{
			get
			{
				if (m_IsDisposed)
					throw new System.ObjectDisposedException(string.Empty);
				bool isLocked = false;

				// The walk starts at Parent, so a node's own DescendantNodesLocked flag never
				// makes it locked. Only an ancestor's flag does.
				for (IHierarchyNode current = Parent; 
							 current != null; 
							 current = current.Parent) 
				{
					if (current.DescendantNodesLocked)
					{
						isLocked = true;
						break;
					}
				}

				return isLocked;
			}
		}

		/// <summary>
		/// The top most ancestor node of the current node that is locked. 
		/// If the current node is not part of a locked assembly, null 
		/// is returned.
		/// </summary>
		public IHierarchyBranchNode LockedAssemblyRoot
		{
			get
			{
				if (m_IsDisposed)
					throw new System.ObjectDisposedException(string.Empty);
				// A branch node checks its own lock flag as well as those of its ancestors. A leaf
				// has no flag of its own that matters here, so it starts at its parent.
				IHierarchyBranchNode current = this as IHierarchyBranchNode;
				if (current == null)
					current = Parent;

				IHierarchyBranchNode rootNode = null;
				// The walk does not stop at the first locked node. It keeps the last one it finds,
				// which is the topmost. For example, with A (locked) above B (locked) above a
				// leaf, the result is A, not B.
				for (; current != null; current = current.Parent) 
				{
					if (current.DescendantNodesLocked)
						rootNode = current;
				}
				Postcondition.Check(rootNode == null || rootNode.DescendantNodesLocked, "The locked assembly root is not locked.");
				return rootNode;
			}
		}

		/// <summary>
		/// A boolean flag that indicates whether the current node is the top most
		/// one (root) in a chain of consecutive parent-child nodes that are locked.
		/// </summary>
		public bool IsRootOfLockedAssembly
		{
			get
			{
				if (m_IsDisposed)
					throw new System.ObjectDisposedException(string.Empty);
				// A node is the root of a locked assembly when it locks its own descendants and no
				// ancestor locks it. For example, with A (locked) above B (locked), A is the root
				// and B is not, because B is locked by A.
				return DescendantNodesLocked && !IsLocked;
			}
		}
		
		/// <summary>
		/// The hierarchy level of this node in the whole hierarchy tree.
		/// </summary>
		public virtual int Level
		{
			get
			{	
				if (m_IsDisposed)
					throw new System.ObjectDisposedException(string.Empty);
			
				// The level is computed recursively up the parent chain. A root is 0, its child is
				// 1, and a grandchild is 2. The cost grows with depth on every call.
				if (m_Parent != null)
					return m_Parent.Level + 1;
				else
					return 0;
			}
		}

		/// <summary>
		/// Attribute for indicating whether the current node is selected
		/// </summary>
		public virtual bool Selected
		{
			get
			{
				if (m_IsDisposed)
					throw new System.ObjectDisposedException(string.Empty);
				return m_Selected;
			}

			set
			{
				if (m_IsDisposed)
					throw new System.ObjectDisposedException(string.Empty);
				m_Selected = value;
			}
		}
		private bool m_Selected;

		
		/// <summary>
		/// The total number of occupied voxels in this hierarchy node.
		/// </summary>
		/// It will always return 0
		/// if the current node is not a leaf.
		public virtual int VoxelCount
		{
			get
			{
				if (m_IsDisposed)
					throw new System.ObjectDisposedException(string.Empty);
				// The base class always returns 0. Only subclasses that override this report
				// voxels.
				return 0;
			}
		}


	//##############################################
	// Public (Overridden) Methods
	//##############################################

		/// <summary>
		/// Disposal of the hierarachy node
		/// </summary>
		public override void Dispose()
		{
			// A second call to Dispose throws instead of being ignored.
			if (m_IsDisposed)
				throw new System.ObjectDisposedException(string.Empty);
				
			// A node built with the parameterless constructor has not registered through this
			// class.
			if (EventHubKey != null)
			{
				UnregisterForEventNotification(EventHubKey);
			}				
				
			// Clearing the parent releases the reference to the tree. After the flag is set, every
			// guarded member throws.
			m_Parent = null;
			m_IsDisposed = true;
		}
		
	
	//##############################################
	// Public (Virtual) Methods
	//##############################################
	
		/// <summary>
		/// Determines if the current node is a descendant of the specific
		/// branch node.
		/// </summary>
		/// <param name="node">
		/// The branch node to be check the relationship to the current node.
		/// </param>
		/// <returns>
		/// <b>True</b> if the current node is a descendant of the <b>node</b>.
		/// </returns>
		public virtual bool IsDescendantOf(IHierarchyBranchNode node)
		{
			if (m_IsDisposed)
				throw new System.ObjectDisposedException(string.Empty);
			Precondition.Check(node != null, "HierarchyNodeBase.IsDescendantOf: The branch node cannot be null.");
			
			// Determine whether the node in question is an ancestor of myself.
			bool isAncestor = false;
			// Only ancestors are compared, so a node is never counted as a descendant of itself.
			for (IHierarchyBranchNode ancestor = Parent as HierarchyBranchNode; ancestor != null;
					ancestor = ancestor.Parent)
			{
				if (ancestor == node)
				{
					isAncestor = true;
					break;
				}
			}
			return isAncestor;
		}



		/// <summary>
		/// Sets up a flag for indicating that the node is being setup.
		/// </summary>
		public virtual void BeginNodeSetup()
		{
			if (m_IsDisposed)
				throw new System.ObjectDisposedException(string.Empty);
			// This flag only records that setup is in progress. Calls are not counted, so one
			// EndNodeSetup clears it regardless of how many BeginNodeSetup calls came before.
			m_NodeBeingSet = true;
		}

		/// <summary>
		/// Resets the flag for indicating that the node is being setup.
		/// </summary>
		public virtual void EndNodeSetup()
		{
			if (m_IsDisposed)
				throw new System.ObjectDisposedException(string.Empty);
			m_NodeBeingSet = false;
		}


		/// <summary>
		/// Return to the home assembly orientation.		
		/// </summary>
		public virtual void ReturnToHome()
		{
		
		}
		

	//##############################################
	// Protected Methods
	//##############################################

		/// <summary>
		/// Notifies listeners that the name of the node is changed.
		/// </summary>
		protected void OnNodeNameChanged()
		{
			// The hub may not exist for this key. In that case the name change is not reported to
			// anyone.
			EventHub eventHub = EventHubController.Instance[EventHubKey];

			if (eventHub != null)
			{
				// The node itself is both the sender and the value carried in the arguments.
				eventHub.Events[typeof(NodeNameChanged)].Invoke
					(this, new NodeNameChanged.Arguments(new NodeNameChanged.Arguments.Values(this)));
			}
		}



		/// <summary>
		/// Finds the root node of the part block hierarchy tree.
		/// </summary>
		/// <returns>
		/// Retruns the hierarchy tree's root node
		/// </returns>
		public IHierarchyBranchNode GetRootNode()
		{
			IHierarchyNode currentNode = this;
			// This loop ends only at a node whose parent is null, so it relies on the parent chain
			// being free of cycles, which the Parent setter checks. Unlike the other members, it
			// does not check for disposal.
			while (currentNode.Parent != null)
			{
				currentNode = currentNode.Parent;
			}
			
			// The root is expected to be a branch node. A lone leaf with no parent fails this
			// check.
			Postcondition.Check(currentNode is HierarchyBranchNode, "HierarchyNodeBase.GetRootNode(): Hierarchy root node has a wrong type.");
			
		
			return (HierarchyBranchNode)currentNode;
		}

	
		/// <summary>
		/// A flag for indicating whether the hierarchy node
		/// is being set.
		/// </summary>
		public bool NodeBeingSet
		{
			get
			{
				// This property does not check for disposal and can still be read after Dispose.
				return m_NodeBeingSet;
			}
		}
		protected bool m_NodeBeingSet;
		
	}

}
