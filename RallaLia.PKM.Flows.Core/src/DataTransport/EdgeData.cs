using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Flows.Core.DataTransport
{
    /// <summary>
    /// Defines persistent information regarding an <see cref="IFlowEdge"/>.
    /// </summary>
    public sealed class EdgeData
    {
        /// <summary>
        /// Never null: the default constructor supplies an empty style and the setter rejects null,
        /// so mappers and writers can fill or read it without checks.
        /// </summary>
        private FlowVisualizationStyleData m_VisualizationStyleData;
        /// <summary>
        /// Initializes a new <see cref="EdgeData"/>.
        /// </summary>
        public EdgeData() : this(new FlowVisualizationStyleData()) { }
        /// <summary>
        /// Gets or sets the end location of the represented flow vertex.
        /// </summary>
        private Point3DData m_EndLocation = new Point3DData();
        /// <summary>
        /// Initializes a new <see cref="EdgeData"/>.
        /// </summary>
        /// <param name="visualizationStyleData">Additional data describing the visualization of the flow edge.</param>
        private EdgeData(FlowVisualizationStyleData visualizationStyleData)
        {
            m_VisualizationStyleData = visualizationStyleData;
        }

        /// <summary>
        /// Gets or sets the end location of the represented flow vertex.
        /// </summary>
        public Point3DData EndLocation
        {
            get => m_EndLocation;
            set
            {
                // Null is rejected because the writer and mapper read X, Y and Z from this value
                // without checking.
                Precondition.ArgumentNotNull(value, nameof(value));

                m_EndLocation = value;
            }
        }

        /// <summary>
        /// Gets or sets additional data describing the visualization of the flow edge.
        /// </summary>
        public FlowVisualizationStyleData VisualizationStyleData
        {
            get => m_VisualizationStyleData;
            set
            {
                // Mapping and writing both dereference this style directly, so a null here would
                // fail later and far from the cause.
                Precondition.ArgumentNotNull(value, nameof(value));

                m_VisualizationStyleData = value;
            }
        }
    }
}
