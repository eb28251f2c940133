using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Mobilizer.API
{
	/// <summary>
	/// Class wrapping the VPCMaterial. 
	/// </summary>
	public class ModelMaterial
	{
		/// <summary>
		/// May be null. Each getter checks it through a precondition, so a null material is
		/// reported only when a value is read.
		/// </summary>
		private IVPCMaterial m_Material;

		#region Public Properties
		/// <summary>
		/// This property returns the ambient constant
		/// </summary>
		public double Ambient
		{
			get
			{
				Precondition.ObjectNotNull( m_Material, "m_Material" );

				return m_Material.Ambient;
			}
		}

		/// <summary>
		/// This property returns the diffuse constant
		/// </summary>
		public double Diffuse
		{
			get
			{
				Precondition.ObjectNotNull( m_Material, "m_Material" );

				return m_Material.Diffuse;
			}
		}

		/// <summary>
		/// This property returns the specular constant
		/// </summary>
		public double Specular
		{
			get
			{
				Precondition.ObjectNotNull( m_Material, "m_Material" );

				return m_Material.Specular;
			}
		}

		/// <summary>
		/// This property returns the highlight size
		/// </summary>
		public double HighlightSize
		{
			get
			{
				Precondition.ObjectNotNull( m_Material, "m_Material" );

				return m_Material.HighlightSize;
			}
		}
		#endregion

		#region Constructors
		/// <summary>
		/// Stored as given. Getters read through to the material, so later changes to it show up
		/// here.
		/// </summary>
		internal ModelMaterial( IVPCMaterial material )
		{
			m_Material = material;
		}
		#endregion
	}
}
