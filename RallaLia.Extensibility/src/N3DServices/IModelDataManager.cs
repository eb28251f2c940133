using System;
using System.CodeDom;
using System.Collections;
using System;
using System.Collections.Generic;

namespace RallaLia.Extensibility.N3DServices
{
    /// <summary>
    /// Stores model data items by string id. AddModelDataItem returns the id the item ends up
    /// under, so callers should keep the returned value rather than the one they passed. Lookups by
    /// an unknown id return null and do not throw. Implementations must be disposed.
    /// </summary>
    public interface IModelDataManager : IDisposable
    {
        /// <summary>
        /// Returns the count of data item in the model data manager.
        /// </summary>
        int ModelDataItemCount { get; }

        /// <summary>
        /// Adds a 3D data item to the model data manager.
        /// </summary>
        /// <param name="modelDataItem">The item to add.</param>
        /// <param name="id">The id assigned to the item.</param>
        /// <returns>The id assigned to the item. This is same
        /// as the one passed if id was non-empty.</returns>
        string AddModelDataItem(IModelData modelDataItem, string id);

        /// <summary>
        /// Returns true if the specified data item exists in the manager.
        /// </summary>
        /// <param name="id">The id used to uniquely identify a data item.</param>
        /// <returns>True if a data item with the specified id exists, false otherwise.</returns>
        bool ContainsModelDataItem(string id);

        /// <summary>
        /// Returns the specified data item, given its id.
        /// </summary>
        /// <param name="id">The id of the item we want to get from the manager.</param>
        /// <returns>The specified item, null if it doesn't exist.</returns>
        IModelData GetModelDataItem(string id);

        /// <summary>
        /// Returns an enumerator to iterate through the 3D Data items
        /// in the manager.
        /// </summary>
        IEnumerator GetModelDataEnumerator();

        /// <summary>
        /// Saves the contents of the manager to a knowledge folder.
        /// </summary>
        /// <param name="knowledgeFolder">The folder to add files to.</param>
        /// <param name="workspace">The scene used by the application.</param>
        /// <param name="resaveModel">True if the saving should resave the model.</param>
        void Save(IKnowledgeFolder knowledgeFolder, IWorkspace workspace, bool resaveModel);

        /// <summary>
        /// Removes the specified item from the manager, if it exists.
        /// </summary>
        /// <param name="id">The id we want to remove from the manager.</param>
        void RemoveModelDataItem(string id);

        /// <summary>
        /// Removes all items from the manager.
        /// </summary>
        void RemoveAllItems();
    }
}
