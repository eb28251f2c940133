namespace RallaLia.PKM.Flows.Core.DataTransport
{
    /// <summary>
    /// Base class for <see cref="FlowData"/> instance parser and writer classes.
    /// </summary>
    public abstract class FlowDataPersistenceBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FlowDataPersistenceBase"/> class.
        /// </summary>
        protected FlowDataPersistenceBase()
        {
        }

        /// <summary>
        /// Gets the name of the 'Flows' element.
        /// </summary>
        protected static readonly string FlowsElementName = "Flows";

        /// <summary>
        /// Gets the name of the 'Flow' element.
        /// </summary>
        protected static readonly string FlowElementName = "Flow";

        /// <summary>
        /// Gets the name of the 'id' attribute.
        /// </summary>
        protected static readonly string FlowIDAttributeName = "id";

        /// <summary>
        /// Gets the name of the 'name' attribute.
        /// </summary>
        protected static readonly string FlowNameAttributeName = "name";

        /// <summary>
        /// Gets the name of the 'Edges' element.
        /// </summary>
        protected static readonly string EdgesElementName = "Edges";

        /// <summary>
        /// Gets the name of the 'Edge' element.
        /// </summary>
        protected static readonly string EdgeElementName = "Edge";

        /// <summary>
        /// Gets the name of the 'x' attribute.
        /// </summary>
        protected static readonly string PointXAttributeName = "x";

        /// <summary>
        /// Gets the name of the 'y' attribute.
        /// </summary>
        protected static readonly string PointYAttributeName = "y";

        /// <summary>
        /// Gets the name of the 'z' attribute.
        /// </summary>
        protected static readonly string PointZAttributeName = "z";

        /// <summary>
        /// Gets the name of the 'EndLocation' element.
        /// </summary>
        protected static readonly string EdgeEndLocationElementName = "EndLocation";

        /// <summary>
        /// Gets the name of the 'VisualizationStyle' element.
        /// </summary>
        protected static readonly string VisualizationStyleElementName = "VisualizationStyle";

        /// <summary>
        /// Gets the name of the 'IndicatorStyle' element.
        /// </summary>
        protected static readonly string IndicatorStyleElementName = "IndicatorStyle";

        /// <summary>
        /// Gets the name of the 'Color' element.
        /// </summary>
        protected static readonly string ColorElementName = "Color";

        /// <summary>
        /// Gets the name of 'r' attribute.
        /// </summary>
        protected static readonly string ColorRAttributeName = "r";

        /// <summary>
        /// Gets the name of 'g' attribute.
        /// </summary>
        protected static readonly string ColorGAttributeName = "g";

        /// <summary>
        /// Gets the name of 'b' attribute.
        /// </summary>
        protected static readonly string ColorBAttributeName = "b";

        /// <summary>
        /// Gets the name of 'scale' attribute.
        /// </summary>
        protected static readonly string IndicatorScaleAttributeName = "scale";

        /// <summary>
        /// Gets the name of 'spacing' attribute.
        /// </summary>
        protected static readonly string IndicatorSpacingAttributeName = "spacing";

        /// <summary>
        /// Gets the name of 'speed' attribute.
        /// </summary>
        protected static readonly string IndicatorSpeedAttributeName = "speed";
    }
}
