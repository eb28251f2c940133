/*
 * Adapts the engine's Delete and Draw actions to the IDelete and IDraw interfaces. Each Do checks
 * that its selection and pixel cube are this assembly's proxy types, unwraps them and passes them
 * to the wrapped engine action.
 */
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.Quaranor.Actions;
using RallaLia.Extensibility.Quaranor.Selections;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.N3DServices.N3DProxies;
using RallaLia.PKM.N3DServices.Source.Proxies.Quaranor.Selections;

namespace RallaLia.PKM.N3DServices.Source.Proxies.Quaranor.Actions
{
	/// <summary>
	/// Clears the voxels of a selection in a pixel cube.
	/// </summary>
	internal class DeleteProxy : ProxyBase<global::Quaranor.Action.Delete>, IDelete
	{
		public void Do(ISelectionBase selection, IVPixelCube destVpc)
		{
			Precondition.Check(selection is SelectionBaseProxy, UnsupportedTypeMessage);
			Precondition.Check(destVpc is VPixelCubeProxy, UnsupportedTypeMessage);
			// Delete needs no colour, so only the unwrapped selection and destination cube reach
			// the engine.
			m_WrappedObject.Do((selection as SelectionBaseProxy).WrappedObject, (destVpc as VPixelCubeProxy).WrappedObject);
		}

		public DeleteProxy(global::Quaranor.Action.Delete delete) : base(delete) { }
	}

	/// <summary>
	/// Fills the voxels of a selection in a pixel cube with one opaque colour.
	/// </summary>
	internal class DrawProxy : ProxyBase<global::Quaranor.Action.Draw>, IDraw
	{
		public void Do(ISelectionBase selection, IVPixelCube destVpc, int red, int green, int blue)
		{
			Precondition.Check(selection is SelectionBaseProxy, UnsupportedTypeMessage);
			Precondition.Check(destVpc is VPixelCubeProxy, UnsupportedTypeMessage);
			// The three int channels go straight into the engine's Color constructor. No range
			// check or alpha value is applied here.
			m_WrappedObject.Do((selection as SelectionBaseProxy).WrappedObject, (destVpc as VPixelCubeProxy).WrappedObject,
				new global::Quaranor.Color(red, green, blue));
		}

		public DrawProxy(global::Quaranor.Action.Draw draw) : base(draw) { }
	}
}
