using System;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.N3DServices.N3DProxies
{
	/// <summary>
	/// Proxy to N3DAPP class TransparentBackground.
	/// </summary>
	/// <seealso cref="Quaranor.TransparentBackground"/>
	/// <seealso cref="RallaLia.Extensibility.N3D.ITransparentBackground"/>
	///
	/// <threadsafety static="true" instance="false"/>
	internal class TransparentBackgroundProxy : ProxyBase<Quaranor.TransparentBackground>, ITransparentBackground
	{
		#region IViewportBackground Members

		/// <summary>
		/// Disposes this object.
		/// </summary>
		public void Dispose()
		{
			// The cast selects the base class Dispose, so the call goes through
			// ViewportBackgroundBase whatever the derived type declares.
			if (m_WrappedObject != null)
			{
				((Quaranor.ViewportBackgroundBase)m_WrappedObject).Dispose();
			}
		}

		#endregion

		#region Explicit Conversion Operators

		/// <summary>
		/// Convert this TransparentBackground into a TransparentBackgroundProxy.
		/// </summary>
		///
		/// <param name="background"></param>
		///
		/// <returns>The value of the wrapped instance.</returns>
		public static explicit operator TransparentBackgroundProxy(Quaranor.TransparentBackground background)
		{
			return new TransparentBackgroundProxy(background);
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="TransparentBackgroundProxy"/> class.
		/// </summary>
		///
		/// <param name="background"></param>
		public TransparentBackgroundProxy(Quaranor.TransparentBackground background)
			: base(background)
		{
		}

		#endregion
	}
}
