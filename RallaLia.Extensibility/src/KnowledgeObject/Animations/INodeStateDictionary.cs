namespace RallaLia.Extensibility.KnowledgeObject.Animations
{
	/// <summary>
	/// The interface to define the dictionary object used for the state of node in the animation.
	/// </summary>
	public interface INodeStateDictionary
	{
        /// <summary>
        /// Keys are node IDs, as in INodeState.ID.
        /// </summary>
        void Add(string key, INodeState state);

        string[] AllKeys { get; }

        /// <summary>
        /// Values in the same order as AllKeys.
        /// </summary>
        System.Array AllValues { get; }

        int Count { get; }

        void Clear();

        bool HasKeys { get; }

        /// <summary>
        /// Removes either by position or by node ID key.
        /// </summary>
        void Remove(int index);
        void Remove(string key);

        INodeState this[int index] { get; }
        /// <summary>
        /// Only the string indexer can replace a state.
        /// </summary>
        INodeState this[string key] { get; set; }
	}
}
