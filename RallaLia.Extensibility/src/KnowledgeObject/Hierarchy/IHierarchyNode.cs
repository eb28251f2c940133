/*
 * Declares the members shared by hierarchy nodes: name, parent link, lock and visibility state, an
 * integer bounding box, world bounding boxes and level. BeginNodeSetup and EndNodeSetup form a
 * pair of calls, and NodeBeingSet exposes the setup state.
 */
using System;
using RallaLia.Extensibility.KnowledgeObject.Parts;
using RallaLia.Extensibility.N3D;

namespace RallaLia.Extensibility.KnowledgeObject.Hierarchy
{
	public interface IHierarchyNode : IDisposable
	{
		IPartDetails Details { get; }
		string Name { get; set; }
		IHierarchyBranchNode Parent { get; set; }
		bool IsRoot { get; }
		bool IsDisposed { get; }
		bool Attached { get; }
		string ID { get; }
		bool DescendantNodesLocked { get; set; }
		bool IsLocked { get; }
		IHierarchyBranchNode LockedAssemblyRoot { get; }
		bool IsRootOfLockedAssembly { get; }
		ICubeInt3D BoundingBox { get; }
		ICube3D WorldBoundingBox { get; }
		ICube3D WorldHomeBoundingBox { get; }
		int Level { get; }
		bool Visible { get; set; }
		int VoxelCount { get; }
		bool Selected { get; set; }
		bool NodeBeingSet { get; }

		bool IsDescendantOf(IHierarchyBranchNode node);

		void ReturnToHome();
		void BeginNodeSetup();
		void EndNodeSetup();
		IHierarchyBranchNode GetRootNode();
	}
}
