/*
 * Declares clipping data handling: the clipped parts, the world clip sets, per-node and
 * whole-world clipping updates, and interpolation between two lists of clip plane sets.
 */
using System;
using System.Collections;
using RallaLia.Extensibility.KnowledgeObject.Clipping;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;

namespace RallaLia.Extensibility.KnowledgeObject.Configuration
{
    public interface IClippingDataManager : IDisposable
    {
		IHierarchyNodeCollection ClippedParts { get; }

		/// <summary>
		/// tweenPoint is a double that places the result between the starting and ending lists;
		/// both inputs and the result are untyped ArrayLists.
		/// </summary>
		ArrayList InterpolateClipping(ArrayList startingClipPlanesSets,
	        ArrayList endingClipPlanesSets, double tweenPoint);

		void SetWorldClippingForNode(IHierarchyPartNode node);

		void UpdateWorldClipping();

		ArrayList WorldClipsSets { get; }
    }
}
