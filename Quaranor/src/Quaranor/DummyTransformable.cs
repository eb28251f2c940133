/*
 * A placeholder transformable: zero scaling maximum, and it accepts every visitor without visiting
 * anything.
 */
namespace Quaranor 
{
	public class DummyTransformable : Transformable
	{
		public DummyTransformable()
		{
		}

		internal override DoubleVector3 GetScalingMaximum()
		{
			return new DoubleVector3(0.0, 0.0, 0.0);
		}

		internal override bool Accept(TransformableVisitor visitor)
		{
			return true;
		}
	}
}
