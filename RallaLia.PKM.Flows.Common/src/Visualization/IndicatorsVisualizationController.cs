/*
 * Drives the moving indicators for one flow from a shared visualization clock. It acquires a time
 * from the source and listens to both its elapsed changes and flow modifications. On every tick it
 * resizes its set of pooled indicator objects to the current path's count and repositions them. A
 * flow modification only rebuilds the IndicatorPath, so the new count and positions appear on the
 * next tick. Dispose detaches both handlers, releases the time and returns every indicator to the
 * pool.
 */
using RallaLia.Extensibility.Events;
using RallaLia.Extensibility.KnowledgeObject.Flows;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Flows.Common.Visualization.Time;
using RallaLia.PKM.Diagnostics;
using System;
using System.Collections.Generic;

namespace RallaLia.PKM.Flows.Common.Visualization
{
    internal sealed class IndicatorsVisualizationController : IHaveNonInteractiveWorkspaceObjects, IDisposable
    {
        public IndicatorsVisualizationController(
            I3DFactory factory,
            IFlow flow,
            WorkspaceObjectPool indicatorPool,
            VisualizationTimeSource visualizationTimeSource)
        {
            Precondition.ArgumentNotNull(factory, "factory");
            Precondition.ArgumentNotNull(flow, "flow");
            Precondition.ArgumentNotNull(indicatorPool, "indicatorPool");
            Precondition.ArgumentNotNull(visualizationTimeSource, "visualizationTimeSource");

            m_3DFactory = factory;
            m_Flow = flow;
            m_IndicatorPool = indicatorPool;
            m_VisualizationTimeSource = visualizationTimeSource;

            // This Acquire is paired with the Release in Dispose.
            m_VisualizationTime = m_VisualizationTimeSource.Acquire();
            m_VisualizationTime.ElapsedChanged += HandleElapsedChanged;
            ((IModifiable)m_Flow).Modified += HandleFlowModified;
            // The path must exist before UpdateForDisplay reads m_IndicatorPath; this first
            // placement uses an elapsed time of 0.
            UpdateIndicatorPath(flow);
            UpdateForDisplay();
        }

        public IEnumerable<IWorkspaceObject> GetNonInteractiveWorkspaceObjects()
        {
            // Returns the live list, which later ticks grow or shrink.
            return m_Indicators;
        }

        public void Dispose()
        {
            ((IModifiable)m_Flow).Modified -= HandleFlowModified;
            m_VisualizationTime.ElapsedChanged -= HandleElapsedChanged;
            m_VisualizationTimeSource.Release(m_VisualizationTime);
            foreach (var indicator in m_Indicators)
                m_IndicatorPool.Return(indicator);
        }

        private void HandleFlowModified(object sender, EventArgs e)
        {
            // Rebuilds from the event sender rather than m_Flow and leaves the indicators where
            // they are until the next elapsed change.
            UpdateIndicatorPath((IFlow)sender);
        }

        private void UpdateIndicatorPath(IFlow flow)
        {
            m_IndicatorPath = new IndicatorPath(m_3DFactory.PrimitivesFactory, flow);
        }

        private void HandleElapsedChanged(object sender, EventArgs<TimeSpan> e)
        {
            m_ElapsedMilliseconds = e.Value.TotalMilliseconds;
            UpdateForDisplay();
        }

        private void UpdateForDisplay()
        {
            EnsureAppropriateSetOfIndicators();
            PositionIndicators();
        }

        private void EnsureAppropriateSetOfIndicators()
        {
            var desiredIndicatorCount = m_IndicatorPath.IndicatorCount;
            // Grows and shrinks only at the end of the list, so indicators at lower indices keep
            // their objects and their phase offsets.
            while (m_Indicators.Count < desiredIndicatorCount)
            {
                var indicator = m_IndicatorPool.Borrow();
                m_Indicators.Add(indicator);
            }
            while (m_Indicators.Count > desiredIndicatorCount)
            {
                var lastIndex = m_Indicators.Count - 1;
                var indicator = m_Indicators[lastIndex];
                m_Indicators.RemoveAt(lastIndex);
                m_IndicatorPool.Return(indicator);
            }
        }

        private void PositionIndicators()
        {
            // Each indicator's list index is its phase slot in IndicatorPath.
            m_IndicatorPath.PositionIndicators(m_ElapsedMilliseconds, m_Indicators);
        }

        private readonly I3DFactory m_3DFactory;
        private readonly IFlow m_Flow;
        private readonly WorkspaceObjectPool m_IndicatorPool;
        private readonly VisualizationTimeSource m_VisualizationTimeSource;
        private readonly IVisualizationTime m_VisualizationTime;

        private IndicatorPath m_IndicatorPath;
        private double m_ElapsedMilliseconds;
        private readonly List<IWorkspaceObject> m_Indicators = new List<IWorkspaceObject>();
    }
}
