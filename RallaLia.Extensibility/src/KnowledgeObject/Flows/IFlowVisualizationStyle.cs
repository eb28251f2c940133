/*
 * Declares indicator settings: color, scale, spacing and speed, each of a nullable type. Each
 * setting has a change event carrying two values of the same nullable type, and ReplaceWith takes
 * another style as its source.
 */
using System;
using System.Drawing;
using RallaLia.Extensibility.Events;

namespace RallaLia.Extensibility.KnowledgeObject.Flows
{
    public interface IFlowVisualizationStyle : IModifiable
    {
        #region Miscellaneous
        Color? IndicatorColor { get; set; }
        double? IndicatorScale { get; set; }
        double? IndicatorSpacing { get; set; }
        double? IndicatorSpeed { get; set; }
        void ReplaceWith(IFlowVisualizationStyle flowVisualizationStyle);
        #endregion

        #region Events
        event EventHandler<EventArgs<Color?, Color?>> IndicatorColorChanged;
        event EventHandler<EventArgs<double?, double?>> IndicatorScaleChanged;
        event EventHandler<EventArgs<double?, double?>> IndicatorSpacingChanged;
        event EventHandler<EventArgs<double?, double?>> IndicatorSpeedChanged;
        #endregion
    }
}
