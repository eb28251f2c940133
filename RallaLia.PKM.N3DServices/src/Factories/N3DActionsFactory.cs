using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.Quaranor.Actions;
using RallaLia.PKM.N3DServices.Source.Proxies.Quaranor.Actions;

namespace RallaLia.PKM.N3DServices.Factories
{
	/// <summary>
	/// This class produces N3DServices wrappers (proxies) for the engine's voxel editing actions.
	/// </summary>
	class N3DActionsFactory : I3DActionsFactory
	{
		public IDelete CreateDelete()
		{
			return new DeleteProxy(new Quaranor.Action.Delete());
		}

		public IDraw CreateDraw()
		{
			return new DrawProxy(new Quaranor.Action.Draw());
		}
	}
}
