using System.Xml.Serialization;

namespace RallaLia.Extensibility.KnowledgeObject
{
	/// <summary> Defines the Pen Dash Stype </summary>
	public enum OutlineDashStyle
	{
		/// <summary> Invisible </summary>
		[XmlEnum(Name="None")]
		None = -0x8000,

		/// <summary> Dashes with double the dash length</summary>
		[XmlEnum(Name="LongDash")]
		LongDash = -0x7fff,

		/// <summary> No dash</summary>
		[XmlEnum(Name="Solid")]
		Solid = 0x0,

		/// <summary> Dashes with world-unit length of one</summary>
		[XmlEnum(Name="Dot")]
		Dot = 0x2,

		/// <summary> Dashes with world-unit lengths of one true.</summary>
		[XmlEnum(Name="Dash")]
		Dash = 0x1,

		/// <summary> Dash-dot</summary>
		[XmlEnum(Name="DashDot")]
		DashDot = 0x3,

		/// <summary> No style given (the default of the callout file classes)</summary>
		NULL = 0x4,
	}//OutlineDashStyle
}//namespace RallaLia.Extensibility.KnowledgeObject
