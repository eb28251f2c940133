using System.Collections;

namespace RallaLia.Extensibility.KnowledgeObject.Animations
{
	/// <summary>
	/// The interface to define the animation frame.
	/// </summary>
    public interface IFrame
    {
        /// <summary>
        /// Commands run in list order by Invoke, so later commands win over earlier ones on the
        /// same node.
        /// </summary>
        IList Commands { get; }

        /// <summary>
        /// Dispose all commands referenced in this frame.
        /// </summary>
        void Dispose();

        /// <summary>
        /// Transforms keyed by node; read with IsWorldTransformTable to know whether each is world
        /// or relative.
        /// </summary>
        Hashtable HierarchyNodeTransformations { get; }

        /// <summary>
		/// Invoke all commands referenced in this frame.
		/// </summary>
		void Invoke();

        /// <summary>
        /// A table of boolean values indicating whether or not a node is WorldTransformations.
        /// Key: node ID; Value: bool
        /// </summary>
        Hashtable IsWorldTransformTable { get; }
    }
}
