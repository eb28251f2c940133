using System;
using System.Collections.Generic;

using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Flows.Core.DataTransport
{
    /// <summary>
    /// Defines persistent information regarding an <see cref="IFlow"/>.
    /// </summary>
    public sealed class FlowData
    {
        private readonly Guid m_Id;
        private readonly string m_Name;
        private FlowVisualizationStyleData m_VisualizationStyleData;
        /// <summary>
        /// Read-only reference: callers add or remove edges through this list but can never replace
        /// it, so it is never null. Order is kept and becomes the vertex order when mapped back to
        /// a flow.
        /// </summary>
        private readonly IList<EdgeData> m_EdgeDatas = new List<EdgeData>();

        /// <summary>
        /// Initializes a new <see cref="FlowData"/>.
        /// </summary>
        /// <param name="id">An identifier that uniquely identifies the flow.</param>
        /// <param name="name">The name of the flow.</param>
        public FlowData(Guid id, string name) : this(id, name, new FlowVisualizationStyleData()) { }

        /// <summary>
        /// Initializes a new <see cref="FlowData"/>.
        /// </summary>
        /// <param name="id">An identifier that uniquely identifies the flow.</param>
        /// <param name="name">The name of the flow.</param>
        /// <param name="visualizationStyleData">Additional data describing the visualization of the flow.</param>
        public FlowData(Guid id, string name, FlowVisualizationStyleData visualizationStyleData)
        {
            // A null or empty name is rejected here, so a parsed document whose flow lacks a name
            // attribute fails at this point.
            Precondition.ArgumentNotNull(name, nameof(name));
            Precondition.ArgumentNotEmpty(name, nameof(name));
            Precondition.ArgumentNotNull(visualizationStyleData, nameof(visualizationStyleData));

            // The id and name are fixed at construction; only the style and the edge list can
            // change afterwards.
            m_Id = id;
            m_Name = name;
            m_VisualizationStyleData = visualizationStyleData;
        }

        /// <summary>
        /// Gets an identifier that uniquely identifies the flow.
        /// </summary>
        public Guid Id => m_Id;

        /// <summary>
        /// Gets the collection of <see cref="EdgeData"/> instances that represent the data of existing <see cref="IFlowEdge"/>s within the flow.
        /// </summary>
        public IList<EdgeData> EdgeDatas => m_EdgeDatas;

        /// <summary>
        /// Gets the name of the flow.
        /// </summary>
        public string Name => m_Name;

        /// <summary>
        /// Gets or sets additional data describing the visualization of the flow.
        /// </summary>
        public FlowVisualizationStyleData VisualizationStyleData
        {
            get => m_VisualizationStyleData;
            set
            {
                // Kept non-null so the writer and mapper can use the flow style without checks.
                Precondition.ArgumentNotNull(value, nameof(value));

                m_VisualizationStyleData = value;
            }
        }
    }
}
