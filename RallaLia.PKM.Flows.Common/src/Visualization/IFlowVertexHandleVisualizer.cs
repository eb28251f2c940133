/*
 * Resolves a visualized vertex handle's pixel cube to its flow vertex through a Try-style lookup.
 */
using RallaLia.Extensibility.KnowledgeObject.Flows;
using RallaLia.Extensibility.N3D;

namespace RallaLia.PKM.Flows.Common.Visualization
{
    public interface IFlowVertexHandleVisualizer
    {
        bool TryGetFlowVertex(IVPixelCube visualizedVertexHandleVpc, out IFlowVertex flowVertex);
    }
}
