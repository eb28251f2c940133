using System;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.N3DServices.N3DProxies
{
	/// <summary>
	/// Proxy to N3DAPP class Vector4.
	/// </summary>
	/// <seealso cref="Quaranor.Vector4"/>
	/// <seealso cref="RallaLia.Extensibility.N3D.IVector4"/>
	///
	/// <threadsafety static="true" instance="false"/>
	internal class Vector4Proxy : ProxyBase<Quaranor.Vector4>, IVector4
	{
		#region IVector4 Members

		/// <summary>
		/// Gets the w.
		/// </summary>
		///
		/// <value>The w.</value>
		public double W
		{
			get
			{
				return m_WrappedObject.W;
			}
		}

		/// <summary>
		/// Gets the x co-ordinate.
		/// </summary>
		///
		/// <value>The x co-ordinate.</value>
		public double X
		{
			get
			{
				return m_WrappedObject.X;
			}
		}

		/// <summary>
		/// Gets the y co-ordinate.
		/// </summary>
		///
		/// <value>The y co-ordinate.</value>
		public double Y
		{
			get
			{
				return m_WrappedObject.Y;
			}
		}

		/// <summary>
		/// Gets the z co-ordinate.
		/// </summary>
		///
		/// <value>The z co-ordinate.</value>
		public double Z
		{
			get
			{
				return m_WrappedObject.Z;
			}
		}

		/// <summary>
		/// Determines if this instance is equal to the passed Vector4.
		/// </summary>
		///
		/// <param name="other">The other vector.</param>
		///
		/// <returns>True if the two vectors are equal, false otherwise.</returns>
		public bool Equals(IVector4 other)
		{
			// Comparing with anything other than a Vector4Proxy, including null, fails this check
			// rather than returning false.
			Precondition.Check(other is Vector4Proxy, UnsupportedTypeMessage);

			return m_WrappedObject.Equals((other as Vector4Proxy).WrappedObject);
		}

		/// <summary>
		/// Gets the specified value of this vector.
		/// </summary>
		///
		/// <param name="col"></param>
		///
		/// <returns>The value.</returns>
		public double Get(int col)
		{
			// The index is passed to the engine unchecked, so any range rule belongs to the
			// engine's Get.
			return m_WrappedObject.Get(col);
		}

		/// <summary>
		/// Returns the result of multiplying this vector by the passed Matrix4x4.
		/// </summary>
		///
		/// <param name="m">The matrix.</param>
		///
		/// <returns>The value of the calculation.</returns>
		public IVector4 Multiply(IMatrix4x4 m)
		{
			Precondition.Check(m is Matrix4x4Proxy, UnsupportedTypeMessage);

			// The product comes back wrapped in a new proxy, and this vector's own values are left
			// unchanged.
			return new Vector4Proxy(m_WrappedObject.Multiply((m as Matrix4x4Proxy).WrappedObject));
		}

		/// <summary>
		/// Sets the values of this vector.
		/// </summary>
		///
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="z"></param>
		/// <param name="w"></param>
		public void Set(double x, double y, double z, double w)
		{
			m_WrappedObject.Set(x, y, z, w);
		}

		/// <summary>
		/// Returns the length of this vector.
		/// </summary>
		///
		/// <returns>The length.</returns>
		public double Length()
		{
			return m_WrappedObject.Length();
		}

		#endregion

		#region Explicit Conversion Operators

		/// <summary>
		/// Convert this Vector4 to a Vector4Proxy.
		/// </summary>
		///
		/// <param name="vector"></param>
		///
		/// <returns>The value of the wrapped instance.</returns>
		public static explicit operator Vector4Proxy(Quaranor.Vector4 vector)
		{
			return new Vector4Proxy(vector);
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="Vector4Proxy"/> class.
		/// </summary>
		///
		/// <param name="vector"></param>
		public Vector4Proxy(Quaranor.Vector4 vector)
			: base(vector)
		{
		}

		#endregion
	}
}
