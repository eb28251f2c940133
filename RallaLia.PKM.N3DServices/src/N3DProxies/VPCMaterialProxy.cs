using System;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.N3DServices.N3DProxies
{
	/// <summary>
	/// Proxy to N3DAPP class VPCMaterial.
	/// </summary>
	/// <seealso cref="Quaranor.VPCMaterial"/>
	/// <seealso cref="RallaLia.Extensibility.N3D.IVPCMaterial"/>
	///
	/// <threadsafety static="true" instance="false"/>
	internal class VPCMaterialProxy : ProxyBase<Quaranor.VPCMaterial>, IVPCMaterial
	{
		#region IVPCMaterial Members

		/// <summary>
		/// Gets or sets the ambient.
		/// </summary>
		///
		/// <value>The ambient.</value>
		public double Ambient
		{
			get
			{
				return m_WrappedObject.Ambient;
			}
			set
			{
				m_WrappedObject.Ambient = value;
			}
		}

		/// <summary>
		/// Gets or sets the diffuse.
		/// </summary>
		///
		/// <value>The diffuse.</value>
		public double Diffuse
		{
			get
			{
				return m_WrappedObject.Diffuse;
			}
			set
			{
				m_WrappedObject.Diffuse = value;
			}
		}

		/// <summary>
		/// Gets or sets the size of the highlight.
		/// </summary>
		///
		/// <value>The size of the highlight.</value>
		public double HighlightSize
		{
			get
			{
				return m_WrappedObject.HighlightSize;
			}
			set
			{
				m_WrappedObject.HighlightSize = value;
			}
		}

		/// <summary>
		/// Gets or sets the index of refraction.
		/// </summary>
		///
		/// <value>The index of refraction.</value>
		public double IndexOfRefraction
		{
			get
			{
				return m_WrappedObject.IndexOfRefraction;
			}
			set
			{
				m_WrappedObject.IndexOfRefraction = value;
			}
		}

		/// <summary>
		/// Gets or sets the specular.
		/// </summary>
		///
		/// <value>The specular.</value>
		public double Specular
		{
			get
			{
				return m_WrappedObject.Specular;
			}
			set
			{
				m_WrappedObject.Specular = value;
			}
		}

		/// <summary>
		/// Determines if this material and the passed object are equal.
		/// </summary>
		///
		/// <param name="other">The object to compare.</param>
		///
		/// <returns>True if the objects are equal, false otherwise.</returns>
		public bool Equals(IVPCMaterial other)
		{
			// Anything other than a VPCMaterialProxy, null included, fails this check instead of
			// comparing unequal.
			Precondition.Check(other is VPCMaterialProxy, UnsupportedTypeMessage);
			// The cast to object makes the call bind to Equals(object) on the engine material
			// rather than any typed overload.
			return m_WrappedObject.Equals((object)(other as VPCMaterialProxy).WrappedObject);
		}

		#endregion

		#region Explicit Conversion Operators

		/// <summary>
		/// Convert this VPCMaterial into a VPCMaterialProxy.
		/// </summary>
		///
		/// <param name="vpcMaterial"></param>
		///
		/// <returns>The value of the wrapped instance.</returns>
		public static explicit operator VPCMaterialProxy(Quaranor.VPCMaterial vpcMaterial)
		{
			return new VPCMaterialProxy(vpcMaterial);
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="VPCMaterialProxy"/> class.
		/// </summary>
		///
		/// <param name="vpcMaterial"></param>
		public VPCMaterialProxy(Quaranor.VPCMaterial vpcMaterial)
			: base(vpcMaterial)
		{
		}

		#endregion
	}
}
