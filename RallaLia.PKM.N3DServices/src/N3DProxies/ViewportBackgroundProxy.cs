using System;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.N3DServices.N3DProxies
{
	/// <summary>
	/// Proxy to N3DAPP class ViewportBackground.
	/// </summary>
	/// <seealso cref="Quaranor.ViewportBackground"/>
	/// <seealso cref="RallaLia.Extensibility.N3D.IViewportBackground"/>
	///
	/// <threadsafety static="true" instance="false"/>
	internal class ViewportBackgroundProxy : ProxyBase<Quaranor.ViewportBackgroundBase>, IViewportBackground
	{
		#region IViewportBackground Members

		/// <summary>
		/// Disposes this object.
		/// </summary>
		public void Dispose()
		{
			if (m_WrappedObject != null)
			{
				// Disposing here disposes the engine background; a viewport still holding it keeps
				// a disposed object.
				m_WrappedObject.Dispose();
			}
		}

		#endregion

		#region Explicit Conversion Operators

		/// <summary>
		/// Convert this ViewportBackground into a ViewportBackgroundProxy.
		/// </summary>
		///
		/// <param name="vbb"></param>
		///
		/// <returns>The value of the wrapped instance.</returns>
		public static explicit operator ViewportBackgroundProxy(Quaranor.ViewportBackgroundBase vbb)
		{
			return new ViewportBackgroundProxy(vbb);
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ViewportBackgroundProxy"/> class.
		/// </summary>
		///
		/// <param name="vbb"></param>
		public ViewportBackgroundProxy(Quaranor.ViewportBackgroundBase vbb)
			: base(vbb)
		{
		}

		#endregion
	}
}
