/*
 * Holds a material's five lighting constants as doubles: ambient, diffuse, specular, highlight
 * size and index of refraction. Each property's getter forwards to a public _get method that
 * returns the backing field, and Equals compares all five fields.
 */
namespace Quaranor
{
	public partial struct VPCMaterial
	{
		private double m_Ambient;
		public double Ambient
		{
			get { return Ambient_get(); }
			set { Ambient_set(value); }
		}

		public double Ambient_get()
		{
			return m_Ambient; 
		}

		private double m_DiffuseConstant_k;
		public double Diffuse
		{
			get { return Diffuse_get(); }
			set { Diffuse_set(value); }
		}

		public double Diffuse_get()
		{
			return m_DiffuseConstant_k; 
		}

		private double m_SpecularConstant_k;
		public double Specular
		{
			get { return Specular_get(); }
			set { Specular_set(value); }
		}

		public double Specular_get()
		{
			return m_SpecularConstant_k; 
		}

		/// <summary>
		/// Backs HighlightSize, even though the field and property names differ.
		/// </summary>
		private double m_SpecularConstant_n;
		public double HighlightSize
		{
			get { return HighlightSize_get(); }
			set { HighlightSize_set(value); }
		}

		public double HighlightSize_get()
		{
			return m_SpecularConstant_n;
		}

		private double m_IndexOfRefraction;
		public double IndexOfRefraction
		{
			get { return IndexOfRefraction_get();}
			set { IndexOfRefraction_set(value); }
		}

		public double IndexOfRefraction_get()
		{
			return m_IndexOfRefraction; 
		}

		/// <summary>
		/// Uses exact == on each double, so values that differ only by rounding count as unequal,
		/// and a NaN in any field makes the result false. This is an overload taking a ref, not an
		/// override of object.Equals.
		/// </summary>
		public bool Equals(ref VPCMaterial other)
		{
			return (other.m_Ambient == m_Ambient && other.m_DiffuseConstant_k == m_DiffuseConstant_k && other.m_SpecularConstant_k == m_SpecularConstant_k && other.m_SpecularConstant_n == m_SpecularConstant_n && other.m_IndexOfRefraction == m_IndexOfRefraction); 
		}
	}
}
