/*
 * Converts flow vertices to handles and back by pairing the handle of the vertex's parent flow,
 * obtained from the injected flow handle mapper, with the vertex's position in that flow's
 * Vertices enumeration. Mapping a handle back resolves the flow through the same flow mapper, then
 * walks Vertices to the stored position. The stored index points at the intended vertex only while
 * the flow's vertex order stays the same between the two calls.
 */
using System;
using RallaLia.Extensibility.KnowledgeObject.Flows;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Flows.Core.Handles
{
    public class FlowVertexHandleMapper : IHandleMapper<IFlowVertex>
    {
        private readonly IHandleMapper<IFlow> m_FlowHandleMapper;

        public FlowVertexHandleMapper(IHandleMapper<IFlow> flowHandleMapper)
        {
            Precondition.ArgumentNotNull(flowHandleMapper, "flowHandleMapper");

            m_FlowHandleMapper = flowHandleMapper;
        }

        public IHandle<IFlowVertex> Map(IFlowVertex value)
        {
            Precondition.ArgumentNotNull(value, "value");

            IHandle<IFlow> flowHandle = m_FlowHandleMapper.Map(value.Flow);
            int vertexIndex = GetFlowVertexIndex(value);

            return new FlowVertexHandle(flowHandle, vertexIndex);
        }

        public IFlowVertex Map(IHandle<IFlowVertex> handle)
        {
            Precondition.ArgumentNotNull(handle, "handle");

            // Type check.
            var flowVertexHandle = handle as FlowVertexHandle;
            // The as-cast yields null for any handle that this mapper did not create, and that
            // null is then passed to the ObjectNotNull check.
            Precondition.ObjectNotNull(flowVertexHandle, "flowVertexHandle");

            IFlow flow = m_FlowHandleMapper.Map(flowVertexHandle.FlowHandle);
            return GetFlowVertexByIndex(flow, flowVertexHandle.VertexIndex);
        }

        /// <summary>
        /// Linear scan that takes the vertex's own Flow. The == comparison on interface types is
        /// reference identity. It throws ArgumentException if the flow does not enumerate this
        /// vertex.
        /// </summary>
        private static int GetFlowVertexIndex(IFlowVertex flowVertex)
        {
            int currentIndex = 0;
            foreach (IFlowVertex vertex in flowVertex.Flow.Vertices)
            {
                if (flowVertex == vertex)
                    return currentIndex;
                ++currentIndex;
            }
            throw new ArgumentException("Vertex not found in its parent flow.");
        }

        /// <summary>
        /// Example: vertexIndex 2 returns the third enumerated vertex. A negative index or one past
        /// the end never matches, so the loop ends and the method throws.
        /// </summary>
        private static IFlowVertex GetFlowVertexByIndex(IFlow flow, int vertexIndex)
        {
            int currentIndex = 0;
            foreach (IFlowVertex vertex in flow.Vertices)
            {
                if (currentIndex++ == vertexIndex)
                    return vertex;
            }
            throw new ArgumentException("Vertex not found in its parent flow.");
        }

        /// <summary>
        /// The class is private and nested, so only this mapper can build a handle or read its
        /// FlowHandle and VertexIndex.
        /// </summary>
        private class FlowVertexHandle : IHandle<IFlowVertex>
        {
            public readonly IHandle<IFlow> FlowHandle;
            public readonly int VertexIndex;

            public FlowVertexHandle(IHandle<IFlow> flowHandle, int vertexIndex)
            {
                FlowHandle = flowHandle;
                VertexIndex = vertexIndex;
            }
        }
    }
}
