using System;
using System.Collections.Generic;
using System.Drawing;

namespace RallaLia.Extensibility.KnowledgeObject
{
    using RallaLia.Extensibility.KnowledgeObject.Flows.StateReferences;
	using RallaLia.Extensibility.N3D;

	///<summary>Represents a start up state with various configuration information.</summary>
	public interface IStartUpState
	{
		/// <summary>Embedded image used as background.</summary>
		IEmbeddedImage BackgroundImage { get; set; }

		/// <summary>Path of the image file used as a background.</summary>
		string BackgroundImagePath { get; set; }

		/// <summary>Gets or sets the active view.</summary>
		IViewReference ActiveView { get; set; }

    /// <summary>Solid background color.</summary>
    Color BackgroundColor { get; set; }

		/// <summary>List of enabled constraints.</summary>
		List<string> EnabledConstraints {get;}

		/// <summary>Dictionary that represents the collection of animated constraints.</summary>
		IDictionary<string, TimeSpan> AnimatedConstraints {get;}

		/// <summary>Dictionary that represents the collection of hierarchy references.</summary>
		IDictionary<string, IHierarchyReference> HierarchyReferences {get;}

		/// <summary>Gets the state reference used for the Flow(s).</summary>
		IFlowStateReferences FlowStateReferences { get; }

		/// <summary>
		/// A list of visible callout's Ids
		/// </summary>
		List<string> VisibleCalloutIds { get; }

		/// <summary>Loads this start up state data from the given context.</summary>
		/// <param name="context">Knowledge object context to use.</param>
		void LoadData(IKnowledgeObjectContext context);

		/// <summary>
		/// Loads the start up data from the current state of the specified context.
		/// </summary>
		/// <param name="context">Context that will be updated with the current
		/// state settings.</param>
		/// <param name="collapsedNodes">Collection of collapsed nodes
		///	of the current configuration hierarchy.</param>
		void SetData(IKnowledgeObjectContext context, IHierarchyNodeCollection collapsedNodes);
	}//IStartUpState
}//namespace RallaLia.Extensibility.KnowledgeObject
