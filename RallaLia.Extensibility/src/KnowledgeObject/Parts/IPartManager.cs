using System;
using System.Collections;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;

namespace RallaLia.Extensibility.KnowledgeObject.Parts
{
	/// <summary>
	/// Enumerable over the parts through the non-generic IEnumerable.
	/// </summary>
	public interface IPartManager : IEnumerable, IDisposable
	{
        /// <summary>
        /// Returns the EventHubKey used to signal global part events. This is useful to know when connecting to the
        /// global part events.
        /// </summary>
        object EventHubKey { get; }

		bool PartExists(string partID);
		/// <summary>
		/// Check PartExists first when a part may be absent.
		/// </summary>
		IPart GetPart(string partID);

		/// <summary>
		/// Inserts the part into the part manager
		/// </summary>
		/// <param name="part">the part to insert</param>
		/// <param name="isNewIDNeeded">the state on whether to generate a new id or not</param>
		/// <returns>the part inserted after change ids if isNewIDNeeded is true</returns>
		string InsertPart(IPart part, bool isNewIDNeeded);
        /// <summary>
        /// Returns the removed part, which the caller then owns.
        /// </summary>
        IPart RemovePart(string partID);
        void RemoveParts(IHierarchyNodeCollection parts);
        /// <summary>
        /// Sets each part's Order from the collection.
        /// </summary>
        void ApplyPartsOrder(IPartsOrderCollection partsOrder);
	}
}
