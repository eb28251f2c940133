using RallaLia.Extensibility.KnowledgeObject.Clipping;
using System.Runtime.InteropServices;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.N3DServices;

namespace RallaLia.PKM.Mobilizer.API.CrossSection
{
	/// <summary>
	/// This type represents an clipping plane.
	/// These instances are used when configuration the state of
	/// the mobilizer before or after it is loaded.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[GuidAttribute("569E3F81-5F21-4c17-887C-081B5D810E40")]
	public class ClippingPlaneProperties : IClippingPlaneProperties
	{
		/// <summary>
		/// Every instance owns its own vector. AddClippingPlane writes the components into it in
		/// place.
		/// </summary>
		private HomogenousVector m_Vector = new HomogenousVector();
		/// <summary>
		/// Constructs a <see cref="ClippingPlaneProperties"/> with a zero normal
		/// vector and a distance of zero to the origin.
		/// </summary>
		public ClippingPlaneProperties()
		{
		}

		/// <summary>
		/// The normal formular of the clipping plane.
		/// </summary>
		public HomogenousVector Vector
		{
			get { return m_Vector; }
			// X, Y and Z carry the plane normal and W the distance parameter, matching how
			// ClippingPlanes fills it.
			set { m_Vector = value; }
		}

	}
}
