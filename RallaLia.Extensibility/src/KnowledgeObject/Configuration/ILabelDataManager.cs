using System;
using System.Collections.Generic;

namespace RallaLia.Extensibility.KnowledgeObject.Configuration
{
	/// <summary>
	/// Labels are identified by name.
	/// </summary>
	public interface ILabelDataManager : IBaseDataManager, IDisposable
	{
		void AddLabel(string name);

		void RemoveLabel(string name);

        // rename the label - used where you choose to edit a label name.
        void RenameLabel(string oldName, string newName);

		/// <summary>
		/// True if the name is not yet in use.
		/// </summary>
		bool IsLabelAvailable(string name);

        ILabelProperties GetLabelProperties(string name);

        /// <summary>
        /// sortByOrder sorts by label order rather than storage order.
        /// </summary>
        IEnumerable<string> GetAllLabelNames(bool sortByOrder);

        IEnumerable<string> GetVisibleLabelNames(bool sortByOrder);
	}
}
