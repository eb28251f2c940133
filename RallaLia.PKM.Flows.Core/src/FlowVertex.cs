/*
 * Holds one vertex's location, selection state and style, and relays its style's Modified event as
 * its own. Its parent flow is fixed at construction and is what Flow.Insert checks before taking
 * the vertex, after which the flow subscribes to this vertex's Modified event.
 */
using System;
using RallaLia.Extensibility.Events;
using RallaLia.Extensibility.KnowledgeObject.Flows;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Flows.Core
{
    /// <summary>
    /// One point of a flow. Moving it or restyling it marks it modified; selecting it does not,
    /// since the selection is not saved.
    /// </summary>
    public sealed class FlowVertex : Modifiable, IFlowVertex
    {
        /// <summary>
        /// Set once; a vertex cannot move to another flow, only be duplicated into one.
        /// </summary>
        private readonly IFlow m_Flow;
        private readonly FlowVisualizationStyle m_VisualizationStyle = new FlowVisualizationStyle();
        private IPoint3D m_Location;
        private bool m_IsSelected;

        public FlowVertex(IFlow flow, IPoint3D location)
        {
            Precondition.ArgumentNotNull(flow, "flow");
            Precondition.ArgumentNotNull(location, "location");
            m_Flow = flow;
            m_Location = location;
            // Relays style changes as this vertex's Modified, which its flow relays further while
            // the vertex is in its list.
            m_VisualizationStyle.Modified += (sender, e) => OnModified();
        }

        public IFlow Flow
        {
            get { return m_Flow; }
        }

        public bool IsSelected
        {
            get { return m_IsSelected; }
            // Raises IsSelectedChanged with the new value only when it differs, and never
            // Modified.
            set { SetAndRaise(value, ref m_IsSelected, IsSelectedChanged); }
        }

        public IPoint3D Location
        {
            get { return m_Location; }
            set
            {
                Precondition.ArgumentNotNull(value, "value");
                // A point equal by the default equality comparer changes nothing; otherwise
                // LocationChanged gets (old, new) and then Modified is raised.
                SetAndRaiseWithModified(value, ref m_Location, LocationChanged);
            }
        }

        public IFlowVisualizationStyle VisualizationStyle
        {
            get { return m_VisualizationStyle; }
        }

        public event EventHandler<EventArgs<bool>> IsSelectedChanged;

        public event EventHandler<EventArgs<IPoint3D, IPoint3D>> LocationChanged;
    }
}
