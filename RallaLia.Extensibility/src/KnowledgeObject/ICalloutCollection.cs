using System.Collections.Generic;

namespace RallaLia.Extensibility.KnowledgeObject
{
	/// <summary>
	/// A collection of callouts, keyed by their identifiers.
	/// </summary>
	public interface ICalloutCollection : IEnumerable<ICallout>
	{
		int Count {get;}

		ICallout this[int index] {get;}

		/// <summary>The callouts that show an image.</summary>
		IEnumerable<IHasImage> CalloutsWithImage {get;}

		void Add(ICallout newCallout);

		void Remove(string calloutID);

		/// <summary>Gets the callout with the given identifier, or null.</summary>
		ICallout Get(string calloutID);

		bool Contains(string calloutID);

		void Clear();
	}
}
