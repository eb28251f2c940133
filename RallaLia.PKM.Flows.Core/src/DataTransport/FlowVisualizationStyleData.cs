using System.Drawing;

namespace RallaLia.PKM.Flows.Core.DataTransport
{
    /// <summary>
    /// Contains additional information regarding the visualization of an instance that implements <see cref="IFlowVisualizationStyle"/>. 
    /// </summary>
    public sealed class FlowVisualizationStyleData
    {
        /// <summary>
        /// Gets or sets the color of indicators.
        /// </summary>
        public Color? IndicatorColor { get; set; }

        /// <summary>
        /// Gets or sets the scale of indicators. 
        /// </summary>
        public double? IndicatorScale { get; set; }

        /// <summary>
        /// Gets or sets the spacing between indicators.
        /// </summary>
        public double? IndicatorSpacing { get; set; }

        /// <summary>
        /// Gets or sets the speed of indicators.
        /// </summary>
        public double? IndicatorSpeed { get; set; }
    }
}
