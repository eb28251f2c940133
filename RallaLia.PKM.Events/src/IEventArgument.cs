namespace RallaLia.PKM.Events
{
	/// <summary>
	/// Represents the argument passed with an event.
	/// </summary>
	public interface IEventArgument
	{
		/// <summary>
		/// Typed as object, so any value can be carried; listeners must cast it.
		/// </summary>
		object ValueObject
		{
			get;
		}
	}
}
