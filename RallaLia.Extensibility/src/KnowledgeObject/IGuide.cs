using System;
using RallaLia.Extensibility.N3D;

namespace RallaLia.Extensibility.KnowledgeObject
{
	///<summary>Represents a interactive transformation guide.</summary>
	///<remarks>
	///  <para>The interactive transformation guide is the tool that is displayed while
	///  performing a transformation in the render canvas allowing the use to visually
	///  perform animations or model manipulations like transformations.</para>
	///</remarks>
	public interface IGuide: IDisposable
	{
		/// <summary>Gets or sets the guide vector of the guide.</summary>
		IPoint3D GuideVector{get;set;}

		/// <summary>Gets or sets the guide identifier.</summary>
		string ID{get;set;}

		/// <summary>Gets the rotation of the guide in the X axis.</summary>
		double XRotation {get;}

		/// <summary>Gets the rotation of the guide in the Y axis.</summary>
		double YRotation {get;}

		/// <summary>Gets or sets the target X of the guide.</summary>
		double TargetX{get;set;}

		/// <summary>Gets or sets the target Y of the guide.</summary>
		double TargetY{get;set;}

		/// <summary>Gets or sets the target Z of the target.</summary>
		double TargetZ{get;set;}

	}//IGuide
}//namespace RallaLia.Extensibility.KnowledgeObject
