/*
 * Declares duplicating a flow vertex, given the source vertex and the new parent flow.
 */
namespace RallaLia.PKM.Flows.Core {
    using RallaLia.Extensibility.KnowledgeObject.Flows;

    public interface IFlowVertexDuplicator {
        #region Methods
        // Instance Methods

        IFlowVertex Duplicate(IFlowVertex sourceVertex, IFlow newParentFlow);
        #endregion // Methods
    }
}
