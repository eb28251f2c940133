using System;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;

namespace RallaLia.Extensibility.KnowledgeObject.Animations
{
	/// <summary>
	/// The interface to define the state of node in the animation hierarchy.
	/// </summary>
	public interface INodeState : IDisposable
	{
		/// <summary>
		/// Box clipping this node, kept with its transforms and visibility.
		/// </summary>
		ICubeInt3D ClippingCube { get; set; }

		/// <summary>
		/// Gets or sets the hierarchy node.
		/// </summary>
		/// <value>The hierarchy node.</value>
		IHierarchyNode HierarchyNode { get; set; }

		/// <summary>
		/// Gets or sets the id.
		/// </summary>
		/// <value>The id.</value>
		string ID { get; set; }

		/// <summary>
		/// Gets the relative transformation.
		/// </summary>
		/// <value>The relative transformation.</value>
		IMatrix4x4 RelativeTransformation { get; }

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="INodeState"/> is visible.
		/// </summary>
		/// <value><c>true</c> if visible; otherwise, <c>false</c>.</value>
		bool Visible { get; set; }

		/// <summary>
		/// Gets the world transformation.
		/// </summary>
		/// <value>The world transformation.</value>
		IMatrix4x4 WorldTransformation { get; }

		/// <summary>
		/// World and relative transforms are set together so they cannot disagree; the getters have
		/// no setters.
		/// </summary>
		void SetTransform(IMatrix4x4 worldTransform, IMatrix4x4 relativeTransform);

        /// <summary>
        /// Returns a separate state so frames can change their copies on their own.
        /// </summary>
        INodeState Clone();
	}
}
