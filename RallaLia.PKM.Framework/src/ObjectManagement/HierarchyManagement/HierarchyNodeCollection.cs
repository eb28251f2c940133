using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeModifier;

namespace RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement
{
   /// <summary>
   /// A class for containing hierarchy nodes.
   /// </summary>
   public class HierarchyNodeCollection : DictionaryBase, IHierarchyNodeCollection, IEnumerable<KeyValuePair<string, HierarchyNodeBase>>
	{
		#region Events
		/// <summary>
		/// Raised with added true for each node added with events on, and with added false for each
		/// removed or cleared node.
		/// </summary>
		public event ChildrenModified ChildrenModification;
      #endregion

		#region Fields
		/// <summary>
		/// Separator placed between node names in ToString; none is written before the first name.
		/// </summary>
		private static readonly string CommaAndSpace = ", ";
		#endregion

		#region Constructors
		public HierarchyNodeCollection()
		{
		}
		#endregion

		#region Properties

		/// <summary>
		/// Returns the node associated with text key.
		/// </summary>
		public IHierarchyNode this[ string key ]
		{
			// A null key returns null instead of reaching the hashtable, which would throw on a
			// null key.
			get
			{
            IHierarchyNode node = null;
            if (key!=null)
            {
               node = GetByKey( key );
            }
				return node;
			}
		}

		public virtual ICollection Values
		{
			get
			{
				return InnerHashtable.Values;
			}
		}
		#endregion

		#region IHierarchyNodeCollection Members

       /// <summary>
       /// Determines whether every element in the collection matches
       /// the conditions defined by the specified predicate. 
       /// </summary>
       /// <param name="match">The predicate delegate that defines the conditions
       /// to check against the elements.</param>
       /// <returns>True if every element in the collection matches
       /// the expression defined by the specified predicate; otherwise, false.</returns>
		public bool TrueForAll( Predicate<IHierarchyNode> match )
		{
	      Precondition.ArgumentNotNull( match, "match" );
			// Returns true for an empty collection, since no node can fail the predicate.
			foreach( IHierarchyNode node in Values )
			{
				if( !match( node ) )
				{
					return false;
				}
			}
			return true;
		}

	   /// <summary>
      /// Determines whether any element in the collection matches
      /// the conditions defined by the specified predicate.
	   /// </summary>
	   /// <param name="match">The predicate delegate that defines the conditions
	   /// to check against the elements.</param>
	   /// <returns>True if any element in the collection matches
	   /// the expression defined by the specified predicate; otherwise, false.</returns>
		public bool TrueForAny( Predicate<IHierarchyNode> match )
		{
			Precondition.ArgumentNotNull( match, "match" );
			// Returns false for an empty collection.
			foreach( IHierarchyNode node in Values )
			{
				if( match( node ) )
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Add node to the collection.
		/// </summary>
		/// <param name="node">Node to add.</param>
		/// <param name="fireEvents">True to fire the children modified event.</param>
		public virtual void Add( IHierarchyNode node, bool fireEvents )
		{
			Precondition.Check( node != null, "HierarchyNodeCollection.Add: node object not valid." );
			// Keys by node ID, so adding a second node with the same ID throws and no event is
			// raised for it.
			Dictionary.Add( node.ID, node );
			if( fireEvents )
			{
				OnChildrenModified( node, true );
			}
		}

		/// <summary>
		/// Add node to the collection and fire children modified event.
		/// </summary>
		/// <param name="node">Node to add.</param>
		public virtual void Add( IHierarchyNode node )
		{
			Add( node, true );
		}

		/// <summary>
		/// Add nodes.
		/// </summary>
		/// <param name="nodes">Nodes to add.</param>
      public virtual void Add( ICollection nodes )
		{
			// A null collection is ignored; nodes whose ID is already present are skipped, so
			// duplicates never throw here.
			if( nodes != null )
			{
				// Every element must be a HierarchyNodeBase or the cast throws partway, leaving
				// earlier nodes added.
				foreach( HierarchyNodeBase node in nodes )
				{
					if( !Contains( node.ID ) )
					{
						Add( node  );
					}
				}
			}
		}

		/// <summary>
		/// Clears the elements from hierarchynode collection.
		/// </summary>
		public new void Clear()
		{
			// Nodes are copied before clearing so each can still be reported as removed
			// afterwards; the copy is made only when someone listens.
			ArrayList uiMessageStructures = null;
			if( ChildrenModification != null )
			{
				uiMessageStructures = new ArrayList( Values );
			}

			base.Clear();

			if( ChildrenModification != null )
			{
				foreach( HierarchyNodeBase node in uiMessageStructures )
				{
					OnChildrenModified( node, false );
				}
			}
		}

		/// <summary>
		/// Clone the collection
		/// </summary>
		/// <returns>Returns a clone of this collection</returns>
		public virtual IHierarchyNodeCollection Clone()
		{
			// Shallow copy: the clone holds the same node objects, and adding raises no event
			// because the new collection has no listeners.
			IHierarchyNodeCollection clone = new HierarchyNodeCollection();

			foreach( HierarchyNodeBase node in Values )
			{
				clone.Add( node  );
			}

			return clone;
		}

		/// <summary>
		/// Returns element by key
		/// </summary>
		/// <param name="key">Key of element to return</param>
		/// <returns>Element</returns>
		public virtual IHierarchyNode GetByKey( string key )
		{
			return InnerHashtable[ key ] as HierarchyNodeBase;
		}

      /// <summary>
      /// Returns the part to which the workspaceobject belong or null if no part was found.
      /// </summary>
      /// <param name="workspaceObject">Workspace object in question.</param>
      public IHierarchyPartNode GetPart( IWorkspaceObject workspaceObject )
      {
        Precondition.ArgumentNotNull( workspaceObject, "workspaceObject" );
        HierarchyPartNode hierarchyNode = null;

        // Linear scan comparing by reference; returns the first part node whose Part is this exact
        // object.
        foreach( HierarchyNodeBase node in InnerHashtable.Values )
        {
          hierarchyNode = node as HierarchyPartNode;
          if( hierarchyNode != null && hierarchyNode.Part == workspaceObject )
          {
            return hierarchyNode;
          }
        }
        return null;
      }

      /// <summary>
      /// Returns the part with the given id.
      /// </summary>
      /// <param name="partId">Id of the part.</param>
      public IHierarchyPartNode GetPart( string partId )
      {
        Precondition.ArgumentNotNull( partId, "partId" );
        Precondition.ArgumentNotEmpty( partId, "partId" );

        HierarchyPartNode hierarchyNode = null;

        // Unlike GetByKey, this only returns part nodes; a non-part node with the same ID yields
        // null.
        foreach( IHierarchyNode node in InnerHashtable.Values )
        {
          hierarchyNode = node as HierarchyPartNode;
          if( hierarchyNode != null && hierarchyNode.ID == partId )
          {
            return hierarchyNode;
          }
        }
        return null;
      }

		/// <summary>
		/// Remove node from collection.
		/// </summary>
		/// <param name="node">Node to remove.</param>
		public virtual void Remove( IHierarchyNode node )
		{
			Precondition.Check( node != null, "HierarchyNodeCollection.Remove: node object not valid." );
			// The event fires even when no node with this ID was present.
			Dictionary.Remove( node.ID );
			OnChildrenModified( node, false );
			Postcondition.Check( !Contains( node.ID ), "HierarchyNodeCollection.Remove: node object removal error." );
		}

		/// <summary>
		/// Remove nodes from collection.
		/// </summary>
		/// <param name="nodesToRemove">nodes to remove.</param>
		public virtual void Remove( IHierarchyNodeCollection nodesToRemove )
		{
			Precondition.ArgumentNotNull( nodesToRemove, "nodesToRemove" );

			// Iterating the argument's values; passing this same collection would modify it while
			// enumerating.
			foreach( IHierarchyNode node in nodesToRemove.Values )
			{
				Remove( node );
			}
		}

		/// <summary>
		/// Check if node exists in collection.
		/// </summary>
		/// <param name="node">Node to check.</param>
		/// <returns>True if node exists in collection.</returns>
		public virtual bool Contains( IHierarchyNode node )
		{
			Precondition.ArgumentNotNull( node, "node" );
			return Contains( node.ID );
		}

		/// <summary>
		/// Check if node exists in collection.
		/// </summary>
		/// <param name="id">Text key.</param>
		/// <returns>True if node exists in collection.</returns>
		public virtual bool Contains( string id )
		{
			return Dictionary.Contains( id );
		}

		/// <summary>
		/// Check if the collection passed in contains all nodes of this collection.
		/// </summary>
		/// <param name="collection">Collection to check.</param>
		/// <returns>True if all nodes in this collection are contained in the collection passed in.</returns>
		public virtual bool Contains( IHierarchyNodeCollection collection )
		{
			bool result = true;
			// Checks only that this collection's IDs are a subset of the other's; an empty
			// collection is contained in any collection.
			foreach( string id in Dictionary.Keys )
			{
				if( !collection.Contains( id ) )
				{
					result = false;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Check if collection matches collection.
		/// </summary>
		/// <param name="collection">Collection to check.</param>
		/// <returns>True if both collections have the same number of nodes and all nodes of this collection are contained in the collection passed in.</returns>
		public virtual bool Matches( IHierarchyNodeCollection collection )
		{
			// Equal counts plus the subset check mean both hold the same set of IDs.
			return( ( Count == collection.Count ) && Contains( collection ) );
		}

		/// <summary>
		/// Collect nodes in a tree. Use the NodeSelectionExpression parameter to control pruning.
		/// </summary>
		/// <param name="nodeSelectionExpression">Defines how the nodes are pruned.</param>
		/// <returns>Returns an IHierarchyNodeCollection with the collected nodes.</returns>
		public IHierarchyNodeCollection Collect( IHierarchyNodeSelector nodeSelectionExpression )
		{
			Precondition.ArgumentNotNull( nodeSelectionExpression, "nodeSelectionExpression" );

			// Each node adds itself and the nodes the selector picks; the collector may replace
			// the collection through the ref argument.
			HierarchyNodeCollection collection = new HierarchyNodeCollection( );

			foreach( HierarchyNodeBase node in Values )
			{
				HierarchyNodeCollector.AddToCollection( ref collection, node, nodeSelectionExpression );
			}

			return collection;
		}


		/// <summary>
		/// Returns a copy of the collection without the part nodes
		/// whose parts are not contained in the given workspace.
		/// </summary>
		public IHierarchyNodeCollection RemoveNodesNotInMainRenderCanvas( IFrameworkWorkspace workspace )
		{
			// Removals go to the clone so the enumeration of this collection's values is not
			// disturbed.
			IHierarchyNodeCollection clonedCollection = Clone();

			// Check if ckm contains part
			foreach( IHierarchyNode node in Values )
			{
				IHierarchyPartNode partNode = node as IHierarchyPartNode;

				// Every node here must be a part node; the check stops before partNode.Part is
				// read.
				Invariant.ObjectNotNull( partNode, "It's not a part node" );
				if( !workspace.Contains( partNode.Part ) )
				{
					clonedCollection.Remove( node );
				}
			}
			return clonedCollection;
		}

		/// <summary>
		/// Applies a node modifier function on the nodes in the collection
		/// that are selected by the given selector.
		/// </summary>
		/// <param name="modifier">Modifier to apply.</param>
		/// <param name="nodeSelectionExpression">Selects the nodes to modify.</param>
		public void Apply( IHierarchyNodeModifier modifier, IHierarchyNodeSelector nodeSelectionExpression )
		{
			List<IHierarchyNodeModifierItem> items = new List<IHierarchyNodeModifierItem>();
			items.Add( new HierarchyNodeModifierItem( modifier, nodeSelectionExpression ) );
			Apply( items );
		}

		/// <summary>
		/// Applies a node modifier function on all nodes in the collection.
		/// This modifer will be applied to all nodes in the collection.
		/// </summary>
		/// <param name="modifier">Modifier to apply.</param>
		public void Apply( IHierarchyNodeModifier modifier )
		{
			Apply( modifier, Selector.AllNodes );
		}

		/// <summary>
		/// Applies a set of hierarchy node moifier functions to nodes in this collection.
		/// </summary>
		/// <param name="args">Modifiers to apply.</param>
		public void Apply( params IHierarchyNodeModifier[] args )
		{
			List<IHierarchyNodeModifierItem> items = new List<IHierarchyNodeModifierItem>();

			// Convert array to item list
			foreach( IHierarchyNodeModifier modifier in args )
			{
				items.Add( new HierarchyNodeModifierItem( modifier, Selector.AllNodes ) );
			}

			Apply( items );
		}

		/// <summary>
		/// Applies a set of hierarchy node moifier functions to nodes in this collection.
		/// </summary>
		/// <param name="args">Pairs of modifiers and selectors.</param>
		public void Apply( params object[] args )
		{
			// Arguments come in modifier, selector pairs, so the count must be even and non-zero.
			Precondition.Argument( args.Length > 0, "Apply arguments are empty" );
			Precondition.Argument( args.Length % 2 == 0, "Apply must have an even number of arguments" );

			List<IHierarchyNodeModifierItem> items = new List<IHierarchyNodeModifierItem>();

			// Example: six arguments give three items, read from indexes 0 and 1, 2 and 3, 4 and
			// 5.
			for( int i = 0; i < args.Length; i += 2 )
			{
				IHierarchyNodeModifier modifier = args[i] as IHierarchyNodeModifier;
				IHierarchyNodeSelector selector = args[i + 1] as IHierarchyNodeSelector;

				Precondition.Argument( modifier != null, "Apply missing an IHierarchyNodeModifier argument, argument number " + (i+1) );
				Precondition.Argument( selector != null, "Apply missing an IHierarchyNodeSelector argument" + (i+2) );

				items.Add( new HierarchyNodeModifierItem( modifier, selector ) );
			}

			Apply( items );
		}


		/// <summary>
		/// Applies a set of hierarchy node moifier functions to nodes in this collection.
		/// </summary>
		/// <param name="items">Modifier items to apply.</param>
		public void Apply( List<IHierarchyNodeModifierItem> items )
		{
			Precondition.ArgumentNotNull( items, "items" );
			// An empty list is rejected rather than walking the nodes with nothing to apply.
			Precondition.Check( items.Count > 0, "Missing modifier items in collection" );

			// For each child node, run the compiled expresssion on it.
			foreach ( HierarchyNodeBase node in Values )
			{
				// Every node in the collection is passed, all items at once; the selectors decide
				// which nodes change.
				HierarchyNodeModifier.ModifyNode( node, items, null );
			}
		}
		#endregion

		#region Overrides from HierarchyNodeCollection
		/// <summary>
		/// Returns a comma separated string of the node display names in the collection.
		/// </summary>
		/// <returns>Returns a comma separated string of the node display names.</returns>
		public override string ToString()
		{
			StringBuilder builder = new StringBuilder();
			// Order follows the hashtable and is not the insertion order; an empty collection
			// yields an empty string.
			foreach( IHierarchyNode node in InnerHashtable.Values )
			{
				if (builder.Length > 0)
				{
				   builder.Append( CommaAndSpace );
				}
				builder.Append( node.Name );
			}
			return builder.ToString();
		}


      /// <summary>
      /// Called when an objects is added to the collection. Not used on purpose.
      /// </summary>
      /// <param name="key">Key of the added object.</param>
      /// <param name="value">Added object.</param>
      protected override void OnInsert( object key, object value )
      {
         base.OnInsert( key, value );
      }
      #endregion

		#region IEnumerable<KeyValuePair<string,HierarchyNodeBase>> Members

		public new IEnumerator<KeyValuePair<string, HierarchyNodeBase>> GetEnumerator()
		{
			// Wraps the dictionary enumerator so callers get typed key and node pairs instead of
			// DictionaryEntry values.
			return new NodeEnumerator( base.GetEnumerator() );
		}
		#endregion

		#region Event Raising
		private void OnChildrenModified( IHierarchyNode node, bool added )
		{
			if( ChildrenModification != null )
			{
				ChildrenModification( this, node, added );
			}
		}
		#endregion
		
		#region NodeEnumerator
		/// <summary>
		/// Implements NodeEnumerator.
		/// </summary>
		private class NodeEnumerator : IEnumerator<System.Collections.Generic.KeyValuePair<string, HierarchyNodeBase>>
		{
			#region Constructors
			public NodeEnumerator( IDictionaryEnumerator enumerator )
			{
				Precondition.ArgumentNotNull( enumerator, "enumerator is null" );
				m_Enumerator = enumerator;
			}
			#endregion

			#region	IEnumerator<KeyValuePair<string,HierarchyNodeBase>> Members
			public System.Collections.Generic.KeyValuePair<string, HierarchyNodeBase> Current
			{
				get
				{
               DictionaryEntry entry = m_Enumerator.Entry;
					// Casts throw if an entry's key is not a string or its value is not a
					// HierarchyNodeBase.
					return new System.Collections.Generic.KeyValuePair<string, HierarchyNodeBase>((string)entry.Key, (HierarchyNodeBase)m_Enumerator.Entry.Value);
				}
			}
			#endregion

			#region IDisposable Members

			public void Dispose()
			{
				
			}

		   #endregion

			#region	IEnumerator Members
			/// <summary>
			/// Return the current item in enumeration.
			/// </summary>
			/// <returns>Returns the current item in enumeration.</returns>
			object IEnumerator.Current
			{
            // Returns the underlying DictionaryEntry, not the typed pair from the generic Current.
            get { return m_Enumerator.Current; }
			}

			/// <summary>
			/// Move to the next item in enumeration.
			/// </summary>
			/// <returns>Returns false if there are no more items.</returns>
			public bool MoveNext()
			{
            return m_Enumerator.MoveNext();
			}

			/// <summary>
			/// Resets this enumeration.
			/// </summary>
			public void Reset()
			{
            m_Enumerator.Reset();
			}


		   #endregion

			#region Fields
			private IDictionaryEnumerator m_Enumerator;
			#endregion
		}
		#endregion
	}
}
