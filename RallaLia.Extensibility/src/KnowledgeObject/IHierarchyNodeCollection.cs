using System;
using System.Collections;

using RallaLia.Extensibility.N3DServices;

namespace RallaLia.Extensibility.KnowledgeObject
{
	using RallaLia.Extensibility.KnowledgeObject.Hierarchy;

	/// <summary>
	/// Represents a collection of hierarchical nodes.
	/// </summary>
	public interface IHierarchyNodeCollection: IDictionary, IHierarchyNodeApply, IHierarchyNodeCollect
	{
		/// <summary>Occurs when a child node is added to the collection.</summary>
		event ChildrenModified ChildrenModification;

		/// <summary>
		/// Discards nodes from this collection that are not available in the main render canvas.
		/// </summary>
		/// <param name="workspace">The workspace to use in the evaluation of
		/// the nodes contains in this collection.</param>
		/// <returns>
		/// The collection of nodes that were permitted.
		/// </returns>
		IHierarchyNodeCollection RemoveNodesNotInMainRenderCanvas(IFrameworkWorkspace workspace);

		/// <summary>Adds multiple nodes to the collection.</summary>
		/// <param name="nodes">Nodes to be added.</param>
		void Add(ICollection nodes);

		/// <summary>Adds a single node to the collection.</summary>
		/// <param name="node">Node to be added.</param>
		void Add(IHierarchyNode node);

		/// <summary>
		/// Adds a single node to the collection, with the option of silently
		/// firing event to listeners - if any - on each object added.
		/// </summary>
		/// <param name="node">Node to be added.</param>
		/// <param name="fireEvents">True to fire events, false to silently
		/// add.</param>
		void Add(IHierarchyNode node, bool fireEvents);

		/// <summary>Clones this node collection.</summary>
		/// <returns>A clone of this instance.</returns>
		IHierarchyNodeCollection Clone();

		/// <summary>Indicates if this collection contains a node by Id.</summary>
		/// <param name="id">Identifier to look for.</param>
		/// <returns>True if it does contain, false otherwise.</returns>
		bool Contains(string id);

		/// <summary>
		/// Indicates if this node collection matches another collection (even if
		/// the positiona matter).
		/// </summary>
		/// <param name="collection">Other collection to verify.</param>
		bool Matches(IHierarchyNodeCollection collection);

		/// <overloads>Gets a node.</overloads>
		/// <summary>
		/// Gets a node from the collection.
		/// </summary>
		/// <param name="key">Key of the node to get.</param>
		/// <returns>
		/// the node whose key matches the one specified.
		/// </returns>
		IHierarchyNode GetByKey(string key);

		/// <summary>Gets a part specified by its workspace object.</summary>
		/// <param name="workspaceObject">Workspace object to ubse.</param>
		/// <returns>A hierarchy part node.</returns>
		IHierarchyPartNode GetPart(IWorkspaceObject workspaceObject);

		/// <summary>Gets a part specified by its identifier.</summary>
		/// <param name="partId">Id of the part to get.</param>
		/// <returns>A hierarchy part node.</returns>
		IHierarchyPartNode GetPart(string partId);

		/// <summary>Removes a node from the collection.</summary>
		/// <param name="node">Node to be removed.</param>
		void Remove(IHierarchyNode node);

		/// <summary>Removes a collection of nodes.</summary>
		/// <param name="nodesToRemove">Collection of nodes to remove.</param>
		void Remove(IHierarchyNodeCollection nodesToRemove);

		/// <summary>Indexer of nodes by key.</summary>
		new IHierarchyNode this[string key] { get; }

		/// <summary>
		/// Indicates whether there's at least one node in the collection that
		/// satisfies the condition defined by the specified predicate.
		/// </summary>
		/// <param name="predicate">Predicate that represents the condition.</param>
		/// <returns>True if a node that satisfies the predicate exists,
		/// false otherwise.</returns>
		bool TrueForAny(Predicate<IHierarchyNode> predicate);

	}//IHierarchyNodeCollection
}//namespace RallaLia.Extensibility.KnowledgeObject
