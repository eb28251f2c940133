/*
 * Holds the lighting constants of the material: the constructor fills four of them and sets the
 * index of refraction to 1, and each setter stores its value unchecked.
 */
namespace Quaranor
{
	public partial struct VPCMaterial
	{
		/// <summary>
		/// Material with the given lighting constants and an index of refraction of 1.
		/// </summary>
		public VPCMaterial(double ambient, double diffuse, double specular, double highlightSize)
		{
			m_Ambient = ambient;
			m_DiffuseConstant_k = diffuse;
			m_SpecularConstant_k = specular;
			// highlightSize is kept in m_SpecularConstant_n, the field HighlightSize_set writes.
			m_SpecularConstant_n = highlightSize;
			m_IndexOfRefraction = 1.0;
		}

		public void Ambient_set(double value)
		{
			m_Ambient = value;
		}

		public void Diffuse_set(double value)
		{
			m_DiffuseConstant_k = value;
		}

		public void Specular_set(double value)
		{
			m_SpecularConstant_k = value;
		}

		public void HighlightSize_set(double value)
		{
			m_SpecularConstant_n = value;
		}

		public void IndexOfRefraction_set(double value)
		{
			m_IndexOfRefraction = value;
		}
	}
}
