/*
 * Declares a PartId property whose get and set forward to abstract methods that subclasses
 * implement.
 */
namespace Quaranor
{
	public abstract class IPartId
	{
		public virtual short PartId
		{
			get
			{
				return PartId_get();
			}
			set
			{
				PartId_set(value);
			}
		}
		public abstract short PartId_get();
		public abstract void PartId_set(short value);

		public IPartId()
		{
		}
	}
}
