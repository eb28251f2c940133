using System.Collections;

namespace RallaLia.Extensibility.KnowledgeObject
{
	///<summary>
	/// Represents a collection of viewports.
	/// </summary>
	public interface IViewportCollection: IList
	{
		///<summary>
		/// Adds the passed viewport to the collection.
		///</summary>
		///<param name="value">Viewport to add.</param>
		///<returns>The position into which the viewport was inserted.</returns>
		int Add(IViewport value);

		///<summary>
		/// Determines if the collection contains the
		/// specified viewport.
		///</summary>
		///<param name="value">The viewport to locate in the collection.</param>
		///<returns>true if the viewport is contained in the collection; otherwise, false.</returns>
		bool Contains(IViewport value);

		///<summary>
		/// Gets a viewport by its id.
		/// </summary>
		/// <param name="id">Id of the viewport to get.</param>
		/// <returns>A viewport instance with the specified id, of found,
		/// null otherwise.</returns>
		IViewport GetByID(string id);

		///<summary>
		/// Determines the index of a specific item in the collection.
		///</summary>
		///<param name="value">The item to locate in the collection.</param>
		///<returns>The index of value if found in the list; otherwise, -1.</returns>
		int IndexOf(IViewport value);

		///<summary>
		/// Inserts a viewport to the collection.
		///</summary>
		///<param name="index">The zero-based index at which value should be inserted.</param>
		///<param name="value">The viewport to insert into the list.</param>
		void Insert(int index, IViewport value);

		///<summary>
		/// Removes the specified viewport.
		///</summary>
		///<param name="value">The viewport to remove from the list.</param>
		///<exception cref="System.InvalidOperationException">value is not found in the List.</exception>
		void Remove(IViewport value);
	}//IViewportCollection
}//namespace RallaLia.Extensibility.KnowledgeObject
