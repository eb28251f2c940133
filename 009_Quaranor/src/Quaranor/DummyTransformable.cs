namespace Quaranor 
{
	/// <summary>
	/// An empty Transformable with no behaviour of its own beyond the base class.
	/// </summary>
	public class DummyTransformable : Transformable
	{
		public DummyTransformable()
		{
		}
	}
}
