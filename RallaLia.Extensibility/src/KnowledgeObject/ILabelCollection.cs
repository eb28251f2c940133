namespace RallaLia.Extensibility.KnowledgeObject
{
	/// <summary>
	/// Represents a collection of labels.
	/// </summary>
	public interface ILabelCollection
	{
		/// <summary>Adds a label to the collection.</summary>
		/// <param name="labelName">Name of the label.</param>
		/// <param name="labelValue">Value of the label.</param>
		void Add(string labelName, string labelValue);

		/// <summary>
		/// Evaluates if the passed label is contained in the collection.
		/// </summary>
		/// <param name="labelName">Label to evaluate.</param>
		/// <returns>True if label found, false otherwise.</returns>
		bool ContainsLabel(string labelName);

		/// <summary>
		/// Gets a label value.
		/// </summary>
		/// <param name="labelName">Name of the label to get.</param>
		/// <returns>The value of the label.</returns>
		string GetByLabelName(string labelName);

		/// <summary>Retrieves all the label names in this collection.</summary>
		string[] GetLabelNames();

		/// <summary>Removes a label from the collection.</summary>
		/// <param name="labelName">Name of the label.</param>
		void Remove(string labelName);

		/// <summary>Sets the specified label to the specified label value.</summary>
		/// <param name="labelName">Name of the label.</param>
		/// <param name="labelValue">Value of the label.</param>
		void SetByLabelName(string labelName, string labelValue);
	}//ILabelCollection
}//namespace RallaLia.Extensibility.KnowledgeObject
