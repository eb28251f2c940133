namespace RallaLia.Extensibility.KnowledgeObject.Animations
{
	/// <summary>
	/// Represents a command which can be invoked.
	/// </summary>
	public interface ICommand
	{
		/// <summary>
		/// Invokes the command.
		/// </summary>
		void Invoke();
	}//ICommand
}//namespace RallaLia.Extensibility.KnowledgeObject.Animations
