/*
 * Turns a flow's vertex chain into a timed loop of evenly spaced indicators. The constructor
 * builds one IndicatorEdge per consecutive pair of vertices and sums their traversal times. It
 * derives the time gap between indicators from the flow spacing and the first vertex's speed. The
 * indicator count is the total time divided by the gap, rounded up, so one full cycle is a whole
 * number of gaps and can run past the last edge. PositionIndicators gives each indicator a phase
 * offset by its index, then places it on the edge its wrapped time falls in, or hides it.
 */
using RallaLia.Extensibility.KnowledgeObject.Flows;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Flows.Core;
using RallaLia.PKM.Flows.Core.Utilities;
using System;
using System.Collections.Generic;

namespace RallaLia.PKM.Flows.Common.Visualization
{
    internal sealed class IndicatorPath
    {
        private readonly I3DPrimitivesFactory m_PrimitivesFactory;
        private readonly double m_IndicatorIntervalInMilliseconds;
        private readonly double m_TraversalTimeInMilliseconds;
        private readonly int m_IndicatorCount;
        private readonly double m_NetTraversalTimeInMilliseconds;
        private readonly double m_LimboTimeInMilliseconds;

        private readonly List<IndicatorEdge> m_Edges = new List<IndicatorEdge>();

        public IndicatorPath(
            I3DPrimitivesFactory primitivesFactory,
            IFlow flow)
        {
            Precondition.ArgumentNotNull(primitivesFactory, "primitivesFactory");
            Precondition.ArgumentNotNull(flow, "flow");

            m_PrimitivesFactory = primitivesFactory;
            // The merged style, not the raw flow style, supplies the spacing and is handed to
            // every edge.
            var flowVisualizationStyle = new FlowVisualizationStyle(FlowVisualizationStyle.Base, flow.VisualizationStyle);
            var flowVertices = new List<IFlowVertex>(flow.Vertices);
            // An empty flow leaves every field at zero and builds no edges, so IndicatorCount is
            // 0.
            if (flowVertices.Count == 0)
                return;

            var firstVertex = flowVertices[0];
            var innerFirstVertexIndicatorVisualizationStyle = new FlowVisualizationStyle(flowVisualizationStyle, firstVertex.VisualizationStyle);

            Precondition.Check(innerFirstVertexIndicatorVisualizationStyle.IndicatorSpeed.Value > 0, "The first vertex's effective indicator speed must be greater than zero. Value was: " + innerFirstVertexIndicatorVisualizationStyle.IndicatorSpeed.Value);
            // Time gap between indicators that puts them IndicatorSpacing apart at the first
            // vertex's speed. Example: spacing 200 at speed 500 gives 400 ms.
            m_IndicatorIntervalInMilliseconds = 1000 * flowVisualizationStyle.IndicatorSpacing.Value / innerFirstVertexIndicatorVisualizationStyle.IndicatorSpeed.Value;

            // n vertices give n - 1 edges; a single vertex gives none, a total time of 0 and
            // therefore a count of 0.
            for (int i = 1; i < flowVertices.Count; i++)
            {
                var startVertex = flowVertices[i - 1];
                var endVertex = flowVertices[i];
                m_Edges.Add(new IndicatorEdge(m_PrimitivesFactory, startVertex, endVertex, flowVisualizationStyle));
            }

            foreach (var edge in m_Edges)
                m_TraversalTimeInMilliseconds += edge.TraversalTimeInMilliseconds;

            // Example: edges of 600 and 400 ms total 1000 ms. With a 400 ms gap that is 2.5,
            // rounded up to 3 indicators, which gives a 1200 ms cycle with 200 ms of limbo at the
            // end of each cycle.
            var indicatorCount = m_TraversalTimeInMilliseconds / m_IndicatorIntervalInMilliseconds;
            m_IndicatorCount = (int)Math.Ceiling(indicatorCount);
            m_NetTraversalTimeInMilliseconds = m_IndicatorCount * m_IndicatorIntervalInMilliseconds;
            m_LimboTimeInMilliseconds = m_NetTraversalTimeInMilliseconds - m_TraversalTimeInMilliseconds;
        }

        public int IndicatorCount
        {
            get { return m_IndicatorCount; }
        }

        public void PositionIndicators(double elapsedMilliseconds, List<IWorkspaceObject> indicators)
        {
            Precondition.ArgumentNotNull(indicators, "indicators");

            // Adding one whole cycle makes every indicator's time positive from elapsed 0, so
            // indicators start spread along the path instead of entering one by one. Indicator i
            // lags indicator 0 by i gaps.
            var correction = elapsedMilliseconds + m_NetTraversalTimeInMilliseconds;
            for (int i = 0; i < indicators.Count; i++)
            {
                var indicator = indicators[i];
                var baseTime = i * m_IndicatorIntervalInMilliseconds;
                var indicatorElapsedMilliseconds = correction - baseTime;
                PositionIndicator(indicator, indicatorElapsedMilliseconds);
            }
        }

        private void PositionIndicator(IWorkspaceObject indicator, double indicatorElapsedMilliseconds)
        {
            // Only reachable when elapsedMilliseconds is negative enough to cancel the added
            // cycle.
            if (indicatorElapsedMilliseconds < 0)
            {
                if (indicator.Visible)
                    indicator.Visible = false;
                return;
            }

            // Wraps the time into one cycle, so the animation repeats every
            // m_NetTraversalTimeInMilliseconds.
            var netIndicatorElapsedMilliseconds = indicatorElapsedMilliseconds % m_NetTraversalTimeInMilliseconds;

            int edgeIndex = 0;
            double edgeBaseTime = 0;
            // Walks the edges until an edge's cumulative end time reaches the wrapped time; the
            // strict comparison keeps a time equal to an edge's end on that edge. In the 600/400
            // example, 700 ms lands on the second edge at 100 ms.
            while (edgeIndex < m_Edges.Count && edgeBaseTime + m_Edges[edgeIndex].TraversalTimeInMilliseconds < netIndicatorElapsedMilliseconds)
                edgeBaseTime += m_Edges[edgeIndex++].TraversalTimeInMilliseconds;

            if (edgeIndex < m_Edges.Count)
            {
                var edgeElapsedMilliseconds = netIndicatorElapsedMilliseconds - edgeBaseTime;
                m_Edges[edgeIndex].PositionIndicator(indicator, edgeElapsedMilliseconds);
            }
            else
            {
                // Times after the last edge fall in the limbo gap, e.g. 1100 ms in a 1200 ms
                // cycle, and the indicator stays hidden until it wraps.
                if (indicator.Visible)
                    indicator.Visible = false;
            }
        }
    }
}
