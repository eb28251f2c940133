/*
 * Exposes a Quaranor.VSpaceLoadingContext through IVSpaceLoadingContext, offering only its volume
 * geometry.
 */
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.N3DServices.N3DProxies
{
	/// <summary>
	/// Summary description for VSpaceLoadingContextProxy.
	/// </summary>
	internal class VSpaceLoadingContextProxy : ProxyBase<Quaranor.VSpaceLoadingContext>, IVSpaceLoadingContext
	{
		#region Constructors

		public VSpaceLoadingContextProxy(Quaranor.VSpaceLoadingContext context) : base(context)
		{ }

		#endregion

		#region Properties

		public IVSpace VSpaceGeometry 
		{
			get
			{
				// Each read wraps the context's geometry in a new VSpaceProxy.
				return (new VSpaceProxy(m_WrappedObject.VSpaceGeometry));
			}
		}

		#endregion

	}
}
