/*
 * Helpers that find a flow's vertex by position or a position by vertex, and that reorder a subset
 * of vertices to match the order in which the flow's Vertices sequence lists them.
 */
using System;
using System.Collections.Generic;
using RallaLia.Extensibility.KnowledgeObject.Flows;

namespace RallaLia.PKM.Flows.Producer.Extensions
{
    public static class FlowExtensions
    {
        public static int GetFlowVertexIndex(this IFlow self, IFlowVertex flowVertex)
        {
            // Vertices is copied into a new list on every call, and IndexOf returns -1 for a
            // vertex that is not in the flow.
            var vertices = new List<IFlowVertex>(self.Vertices);
            return vertices.IndexOf(flowVertex);
        }

        public static IFlowVertex GetFlowVertex(this IFlow self, int flowVertexIndex)
        {
            var vertices = new List<IFlowVertex>(self.Vertices);
            // An index below zero or past the last vertex throws ArgumentOutOfRangeException.
            return vertices[flowVertexIndex];
        }

        public static IEnumerable<IFlowVertex> SortIntoPathOrder(this IFlow self, IEnumerable<IFlowVertex> flowVertices)
        {
            // Used as a set; because this is an iterator, Add throws on a duplicate or null input
            // vertex only once enumeration starts.
            var vertices = new Dictionary<IFlowVertex, IFlowVertex>();

            foreach (var flowVertex in flowVertices)
            {
                vertices.Add(flowVertex, flowVertex);
            }

            // For example, a flow A,B,C,D with input D,B yields B and then D, and input vertices
            // that are not in the flow are dropped.
            foreach (var flowVertex in self.Vertices)
            {
                if (vertices.ContainsKey(flowVertex))
                {
                    yield return flowVertex;
                }
            }
        }
    }
}
