using RallaLia.Extensibility.N3D;

namespace RallaLia.Extensibility.KnowledgeObject
{
	///<summary>
	///Represents a View Reference
	///</summary>
	public interface IViewReference
	{
		/// <summary>Gets or sets the Longitude of the ViewReference.</summary>
		double Longitude { get; set; }

		/// <summary>Gets or sets the Latitude of the ViewReference.</summary>
		double Latitude { get; set; }

		/// <summary>Gets or sets the  Rotations of the ViewReference.</summary>
		double Rotation { get; set; }

		/// <summary>Gets or sets the Zoom of the ViewReference.</summary>
		double Zoom { get; set; }

		/// <summary>Gets or sets the Target of the ViewReference.</summary>
		IPoint3D Target { get; set; }
	}//IViewReference
}//namespace RallaLia.Extensibility.KnowledgeObject
