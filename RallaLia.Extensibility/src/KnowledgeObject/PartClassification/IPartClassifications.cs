using System.Collections.Generic;
using RallaLia.Extensibility.KnowledgeObject.Parts;

namespace RallaLia.Extensibility.KnowledgeObject.PartClassification
{
	/// <summary>
	/// Represents the part classifications for the knowledge object
	/// </summary>
	public interface IPartClassifications
	{
		/// <summary>
		/// Registers a part with the part classifications
		/// </summary>
		/// <param name="part"></param>
		void RegisterPart(IPart part);

		/// <summary>
		/// Unregisters a part from the part classifications
		/// </summary>
		/// <param name="part">The part to unregister</param>
		void UnregisterPart(IPart part);

		/// <summary>
		/// Clears all parts
		/// </summary>
		void Clear();

		/// <summary>
		/// Links a classification to a part
		/// </summary>
		/// <param name="part"></param>
		/// <param name="classification"></param>
		void SetClassification(IPart part, string classification);

		/// <summary>
		/// Resets all classification for the given part to the default
		/// </summary>
		/// <param name="part"></param>
		void ResetClassification(IPart part);

		/// <summary>
		/// Gets all the parts given a part classification type
		/// </summary>
		/// <param name="classification"></param>
		/// <returns></returns>
		ICollection<IPart> GetParts(string classification);
	}
}
