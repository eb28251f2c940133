namespace RallaLia.Extensibility
{
	/// <summary>
	/// Shows the program's help.
	/// </summary>
	public interface IHelpManager
	{
		/// <summary>Opens the help at the topic (an anchor); an empty topic opens its start page.</summary>
		void ProcessHelpRequest(string topic);
	}
}
