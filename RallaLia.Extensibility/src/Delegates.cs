namespace RallaLia.Extensibility
{
	/// <summary>A method taking no argument and returning nothing.</summary>
	public delegate void Action();

	/// <summary>A method taking no argument and returning a value.</summary>
	public delegate T Func<T>();
}
