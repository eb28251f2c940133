using System;
using System.Collections.Generic;
using System.Drawing;

using RallaLia.Extensibility.Events;

namespace RallaLia.PKM.Flows.Producer
{
	/// <summary>
	/// Palette for a flow's indicators, covering a spacing value for the whole flow and color,
	/// scale and speed in two scopes: all vertices and selected vertices. Values go in through
	/// write-only properties, and each edit comes back as an event carrying the new value. The
	/// transition events carry two colors each. Visible is the only property that can be read, and
	/// it has its own change event.
	/// </summary>
	public interface IFlowPaletteView
	{
		String FlowName { set; }

		/// <summary>
		/// Nullable, so the view can be given no spacing value at all.
		/// </summary>
		Double? FlowIndicatorSpacing { set; }

		IEnumerable<Color> AllVerticesIndicatorColors { set; }

		IEnumerable<Double> AllVerticesIndicatorScales { set; }

		IEnumerable<Double> AllVerticesIndicatorSpeeds { set; }

		IEnumerable<Color> SelectedVerticesIndicatorColors { set; }

		IEnumerable<Double> SelectedVerticesIndicatorScales { set; }

		IEnumerable<Double> SelectedVerticesIndicatorSpeeds { set; }

		Int32 ApplicableVertexCount { set; }

		Boolean Visible { get; set; }

		event EventHandler<EventArgs<Double>> FlowIndicatorSpacingChanged;

		event EventHandler<EventArgs<Color>> AllVerticesIndicatorColorChanged;

		event EventHandler<EventArgs<Double>> AllVerticesIndicatorScaleChanged;

		event EventHandler<EventArgs<Double>> AllVerticesIndicatorSpeedChanged;

		event EventHandler<EventArgs<Color, Color>> TransitionAllVerticesIndicatorColorsRequested;

		event EventHandler<EventArgs<Color>> SelectedVerticesIndicatorColorChanged;

		event EventHandler<EventArgs<Double>> SelectedVerticesIndicatorScaleChanged;

		event EventHandler<EventArgs<Double>> SelectedVerticesIndicatorSpeedChanged;

		event EventHandler<EventArgs<Color, Color>> TransitionSelectedVerticesIndicatorColorsRequested;

		event EventHandler<EventArgs<Boolean>> VisibleChanged;
	}
}
