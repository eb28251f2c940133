using System;
using System.Drawing;
using RallaLia.Extensibility.Events;
using RallaLia.Extensibility.KnowledgeObject.Flows;
using RallaLia.PKM.Flows.Core.Utilities;

namespace RallaLia.PKM.Flows.Core
{
	/// <summary>
	/// Represents the visualization style of a flow.
	/// </summary>
	public sealed class FlowVisualizationStyle : Modifiable, IFlowVisualizationStyle
	{
		#region Fields

		/// <summary>
		/// Represents the ambient flow visualization style that serves as the fallback flow visualization style if a given flow visualization style could not be resolved.
		/// </summary>
		public static readonly IFlowVisualizationStyle Base = BaseFlowVisualizationStyle.Instance;

		private Nullable<Color> m_IndicatorColor;
		private Nullable<double> m_IndicatorScale;
		private Nullable<double> m_IndicatorSpacing;
		private Nullable<double> m_IndicatorSpeed;

		private EventHandler<EventArgs<Nullable<Color>, Nullable<Color>>> m_IndicatorColorChanged;
		private EventHandler<EventArgs<Nullable<double>, Nullable<double>>> m_IndicatorScaleChanged;
		private EventHandler<EventArgs<Nullable<double>, Nullable<double>>> m_IndicatorSpacingChanged;
		private EventHandler<EventArgs<Nullable<double>, Nullable<double>>> m_IndicatorSpeedChanged;

		#endregion Fields

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="Flows.Core.FlowVisualizationStyle"/> class.
		/// </summary>
		public FlowVisualizationStyle()
		{ }

		/// <summary>
		/// Initializes a new instance of the <see cref="Flows.Core.FlowVisualizationStyle"/> class with the specified merge flow visualization styles.
		/// </summary>
		/// <param name="sourceFlowVisualizationStyles">The flow visualization styles that should be merged.</param>
		public FlowVisualizationStyle(params IFlowVisualizationStyle[] sourceFlowVisualizationStyles)
		{
			// Values are assigned through the property setters, so merging notifies the same way
			// as direct assignment.
			Merge(sourceFlowVisualizationStyles);
		}

		#endregion Constructors

		#region Methods

		/// <summary>
		/// Blends two flow visualization styles and uses the specified fallback flow visualization style for undefined properties.
		/// </summary>
		/// <param name="style1">The first flow visualization style that should be blended.</param>
		/// <param name="style2">The second flow visualization style that should be blended.</param>
		/// <param name="fallbackStyle">The flow visualization style used as fallback for undefined source properties.</param>
		/// <returns>The blended flow visualization style.</returns>
		public static IFlowVisualizationStyle Blend(IFlowVisualizationStyle style1, IFlowVisualizationStyle style2, IFlowVisualizationStyle fallbackStyle)
		{
		    // The result is a new style; none of the inputs are changed.
		    var blendedFlowVisualizationStyle = new FlowVisualizationStyle();

		    // Reading .Value cannot throw because every Base property is set. All three styles are
		    // dereferenced, so none may be null. A property stays unset in the result only when
		    // both style1 and style2 leave it unset.
		    blendedFlowVisualizationStyle.IndicatorColor    = Blend(style1.IndicatorColor   , style2.IndicatorColor   , fallbackStyle.IndicatorColor   , Base.IndicatorColor.Value   );
		    blendedFlowVisualizationStyle.IndicatorScale    = Blend(style1.IndicatorScale   , style2.IndicatorScale   , fallbackStyle.IndicatorScale   , Base.IndicatorScale.Value   );
		    blendedFlowVisualizationStyle.IndicatorSpacing  = Blend(style1.IndicatorSpacing , style2.IndicatorSpacing , fallbackStyle.IndicatorSpacing , Base.IndicatorSpacing.Value );
		    blendedFlowVisualizationStyle.IndicatorSpeed    = Blend(style1.IndicatorSpeed   , style2.IndicatorSpeed   , fallbackStyle.IndicatorSpeed   , Base.IndicatorSpeed.Value   );

			return blendedFlowVisualizationStyle;
		}

		/// <summary>
		/// Applies the styles in array order, so a later style wins for each property it sets. A
		/// null array or a null element throws NullReferenceException.
		/// </summary>
		private void Merge(params IFlowVisualizationStyle[] flowVisualizationStyles)
		{
			foreach ( var flowVisualizationStyle in flowVisualizationStyles )
			{
				Merge(flowVisualizationStyle);
			}
		}

		/// <summary>
		/// Only set properties are copied; unset ones keep the current value, unlike ReplaceWith.
		/// </summary>
		private void Merge(IFlowVisualizationStyle flowVisualizationStyle)
		{
		    var flowVisualizationStyleIndicatorColor = flowVisualizationStyle.IndicatorColor;
			if ( flowVisualizationStyleIndicatorColor.HasValue )
			{
				IndicatorColor = flowVisualizationStyleIndicatorColor;
			}

		    var flowVisualizationStyleIndicatorScale = flowVisualizationStyle.IndicatorScale;
			if ( flowVisualizationStyleIndicatorScale.HasValue )
			{
				IndicatorScale = flowVisualizationStyleIndicatorScale;
			}

		    var flowVisualizationStyleIndicatorSpacing = flowVisualizationStyle.IndicatorSpacing;
			if ( flowVisualizationStyleIndicatorSpacing.HasValue )
			{
				IndicatorSpacing = flowVisualizationStyleIndicatorSpacing;
			}

		    var flowVisualizationStyleIndicatorSpeed = flowVisualizationStyle.IndicatorSpeed;
		    if ( flowVisualizationStyleIndicatorSpeed.HasValue )
			{
				IndicatorSpeed = flowVisualizationStyleIndicatorSpeed;
			}
		}

		/// <summary>
		/// Both unset stays unset, so the fallback and base never make an undefined pair defined.
		/// Equal inputs are returned as they are. Otherwise an unset side takes the fallback, then
		/// the base color, and the two sides are averaged.
		/// </summary>
		private static Nullable<Color> Blend(Nullable<Color> color1, Nullable<Color> color2, Nullable<Color> fallbackColor, Color baseColor)
		{
			if ( color1 == null && color2 == null )
			{
				return null;
			}
			// Nullable equality uses Color equality, which also compares the name: Color.Red and
			// Color.FromArgb(255, 0, 0) differ here and go on to be averaged.
			if ( color1 == color2 )
			{
				return color1;
			}

		    // At most one side can be unset here, since the both-unset case has already returned.
		    var firstColor  = color1 ?? fallbackColor ?? baseColor;
			var secondColor = color2 ?? fallbackColor ?? baseColor;

			return Mixer.Average(firstColor, secondColor);
		}

		/// <summary>
		/// Same rules as the color overload. Example: 10 and unset, with no fallback, is averaged
		/// against the base 25; 10 and 10 returns 10 without averaging.
		/// </summary>
		private static Nullable<double> Blend(Nullable<double> double1, Nullable<double> double2, Nullable<double> fallbackDouble, double baseDouble)
		{
			if ( double1 == null && double2 == null )
			{
				return null;
			}
			if ( double1 == double2 )
			{
				return double1;
			}

		    var firstDouble  = double1 ?? fallbackDouble ?? baseDouble;
			var secondDouble = double2 ?? fallbackDouble ?? baseDouble;

			return Mixer.Average(firstDouble, secondDouble);
		}

		#endregion Methods

		#region Properties

		/// <summary>
		/// Gets or sets the indicator color of the flow visualization style.
		/// </summary>
		/// <value>
		/// The indicator color of the flow visualization style.
		/// </value>
		public Nullable<Color> IndicatorColor
		{
			get { return m_IndicatorColor; }
			// Each setter passes its own handler field to SetAndRaiseWithModified; a new property
			// needs its own field and event for this.
			set { SetAndRaiseWithModified(value, ref m_IndicatorColor, m_IndicatorColorChanged); }
		}

		/// <summary>
		/// Gets or sets the indicator scale of the flow visualization style.
		/// </summary>
		/// <value>
		/// The indicator scale of the flow visualization style.
		/// </value>
		public Nullable<double> IndicatorScale
		{
			get { return m_IndicatorScale; }
			set { SetAndRaiseWithModified(value, ref m_IndicatorScale, m_IndicatorScaleChanged); }
		}

		/// <summary>
		/// Gets or sets the indicator spacing of the flow visualization style.
		/// </summary>
		/// <value>
		/// The indicator spacing of the flow visualization style.
		/// </value>
		public Nullable<double> IndicatorSpacing
		{
			get { return m_IndicatorSpacing; }
			set { SetAndRaiseWithModified(value, ref m_IndicatorSpacing, m_IndicatorSpacingChanged); }
		}

		/// <summary>
		/// Gets or sets the indicator speed of the flow visualization style.
		/// </summary>
		/// <value>
		/// The indicator speed of the flow visualization style.
		/// </value>
		public Nullable<double> IndicatorSpeed
		{
			get { return m_IndicatorSpeed; }
			set { SetAndRaiseWithModified(value, ref m_IndicatorSpeed, m_IndicatorSpeedChanged); }
		}

		#endregion Properties

		#region Methods

		/// <summary>
		/// Replaces all settings of the flow visualization style with the settings of the given flow visualization style.
		/// </summary>
		/// <param name="flowVisualizationStyle">The flow visualization style that the settings should be taken from.</param>
		public void ReplaceWith(IFlowVisualizationStyle flowVisualizationStyle)
		{
			// Unset source values are copied too, so this clears any property the source leaves
			// unset.
			IndicatorColor      = flowVisualizationStyle.IndicatorColor;
			IndicatorScale      = flowVisualizationStyle.IndicatorScale;
			IndicatorSpacing    = flowVisualizationStyle.IndicatorSpacing;
			IndicatorSpeed      = flowVisualizationStyle.IndicatorSpeed;
		}

		#endregion Methods

		#region Events

		/// <summary>
		/// Occurs when the indicator color of the flow visualization style has been changed.
		/// </summary>
		public event EventHandler<EventArgs<Nullable<Color>, Nullable<Color>>> IndicatorColorChanged
		{
			add    { m_IndicatorColorChanged += value; }
			remove { m_IndicatorColorChanged -= value; }
		}

		/// <summary>
		/// Occurs when the indicator scale of the flow visualization style has been changed.
		/// </summary>
		public event EventHandler<EventArgs<Nullable<double>, Nullable<double>>> IndicatorScaleChanged
		{
			add    { m_IndicatorScaleChanged += value; }
			remove { m_IndicatorScaleChanged -= value; }
		}

		/// <summary>
		/// Occurs when the indicator spacing of the flow visualization style has been changed.
		/// </summary>
		public event EventHandler<EventArgs<Nullable<double>, Nullable<double>>> IndicatorSpacingChanged
		{
			add    { m_IndicatorSpacingChanged += value; }
			remove { m_IndicatorSpacingChanged -= value; }
		}

		/// <summary>
		/// Occurs when the indicator speed of the flow visualization style has been changed.
		/// </summary>
		public event EventHandler<EventArgs<Nullable<double>, Nullable<double>>> IndicatorSpeedChanged
		{
			add    { m_IndicatorSpeedChanged += value; }
			remove { m_IndicatorSpeedChanged -= value; }
		}

		#endregion Events

		#region Nested Types

		/// <summary>
		/// Fixed defaults exposed as Base. Every setter and ReplaceWith throw
		/// NotSupportedException, so the values never change and Blend can rely on all four being
		/// set.
		/// </summary>
		private class BaseFlowVisualizationStyle : IFlowVisualizationStyle
		{
			public static readonly IFlowVisualizationStyle Instance = new BaseFlowVisualizationStyle();

			private const string SetterNotSupportedExceptionMessage = "The properties of the base flow visualization style are not settable.";
			private const string MethodNotSupportedExceptionMessage = "The methods of the base flow visualization style are not callable.";

			/// <summary>
			/// These must stay non-null, because Blend reads the Base values with .Value.
			/// </summary>
			private readonly Nullable<Color> m_IndicatorColor   = Color.Red;
			private readonly Nullable<double> m_IndicatorScale   = 25d;
			private readonly Nullable<double> m_IndicatorSpacing = 50d;
			private readonly Nullable<double> m_IndicatorSpeed   = 25d;

			private EventHandler m_Modified;

			private EventHandler<EventArgs<Nullable<Color>, Nullable<Color>>> m_IndicatorColorChanged;
			private EventHandler<EventArgs<Nullable<double>, Nullable<double>>> m_IndicatorScaleChanged;
			private EventHandler<EventArgs<Nullable<double>, Nullable<double>>> m_IndicatorSpacingChanged;
			private EventHandler<EventArgs<Nullable<double>, Nullable<double>>> m_IndicatorSpeedChanged;

		    private BaseFlowVisualizationStyle()
		    {}

			public event EventHandler Modified
		    {
		        add    { m_Modified += value; }
		        remove { m_Modified -= value; }
		    }

			public Nullable<Color> IndicatorColor
			{
				get { return m_IndicatorColor; }
				set { throw new NotSupportedException(SetterNotSupportedExceptionMessage); }
			}

			public Nullable<double> IndicatorScale
			{
				get { return m_IndicatorScale; }
				set { throw new NotSupportedException(SetterNotSupportedExceptionMessage); }
			}

			public Nullable<double> IndicatorSpacing
			{
				get { return m_IndicatorSpacing; }
				set { throw new NotSupportedException(SetterNotSupportedExceptionMessage); }
			}

			public Nullable<double> IndicatorSpeed
			{
				get { return m_IndicatorSpeed; }
				set { throw new NotSupportedException(SetterNotSupportedExceptionMessage); }
			}

			public void ReplaceWith(IFlowVisualizationStyle flowVisualizationStyle)
			{
				throw new NotSupportedException(MethodNotSupportedExceptionMessage);
			}

			public event EventHandler<EventArgs<Nullable<Color>, Nullable<Color>>> IndicatorColorChanged
			{
				add    { m_IndicatorColorChanged += value; }
				remove { m_IndicatorColorChanged -= value; }
			}

			public event EventHandler<EventArgs<Nullable<double>, Nullable<double>>> IndicatorScaleChanged
			{
				add    { m_IndicatorScaleChanged += value; }
				remove { m_IndicatorScaleChanged -= value; }
			}

			public event EventHandler<EventArgs<Nullable<double>, Nullable<double>>> IndicatorSpacingChanged
			{
				add    { m_IndicatorSpacingChanged += value; }
				remove { m_IndicatorSpacingChanged -= value; }
			}

			public event EventHandler<EventArgs<Nullable<double>, Nullable<double>>> IndicatorSpeedChanged
			{
				add    { m_IndicatorSpeedChanged += value; }
				remove { m_IndicatorSpeedChanged -= value; }
			}

			private void RaiseModified()
			{
				Event.Raise(this, m_Modified);
			}

			private void RaiseIndicatorColorChanged(Nullable<Color> oldIndicatorColor, Nullable<Color> newIndicatorColor)
			{
				Event.Raise(this, m_IndicatorColorChanged, oldIndicatorColor, newIndicatorColor);
			}

			private void RaiseIndicatorScaleChanged(Nullable<double> oldIndicatorScale, Nullable<double> newIndicatorScale)
			{
				Event.Raise(this, m_IndicatorScaleChanged, oldIndicatorScale, newIndicatorScale);
			}

			private void RaiseIndicatorSpacingChanged(Nullable<double> oldIndicatorSpacing, Nullable<double> newIndicatorSpacing)
			{
				Event.Raise(this, m_IndicatorSpacingChanged, oldIndicatorSpacing, newIndicatorSpacing);
			}

			private void RaiseIndicatorSpeedChanged(Nullable<double> oldIndicatorSpeed, Nullable<double> newIndicatorSpeed)
			{
				Event.Raise(this, m_IndicatorSpeedChanged, oldIndicatorSpeed, newIndicatorSpeed);
			}
		}

		#endregion Nested Types
	}
}
