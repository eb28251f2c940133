using System;
using RallaLia.Extensibility.N3D;

namespace RallaLia.Extensibility.KnowledgeObject
{
	///<summary>Represents an guide indicator.</summary>
	public interface IGuideIndicator: IDisposable
	{
		/// <summary>Adds the rotation over an axis.</summary>
		/// <param name="axis">Axis over which the rotation will be added.</param>
		/// <param name="angle">Rotational angle to be added.</param>
		void AddRotation(IPoint3D axis, double angle);

		/// <summary>Adds the scaling over the current transfromation.</summary>
		/// <param name="scaleFactor">Scale factor to be added.</param>
		void AddScaling(double scaleFactor);

		/// <summary>Adds the translation over the current transformation.</summary>
		/// <param name="delta">Translation vector to be added.</param>
		void AddTranslation(IPoint3D delta);

		/// <summary>Gets or sets the identifier of this indicator.</summary>
		string ID {get; set;}

		/// <summary>
		/// Gets or sets the transformation matrix of the guide indicator.
		/// </summary>
		IMatrix4x4 Transformation {get;set;}

		/// <summary>Updates the current indicator to show the specified guide.</summary>
		/// <param name="guide">Guide for the indicator to represent.</param>
		void Update(IGuide guide);

		/// <summary>
		/// Gets or sets whether the indicator is visible or not.
		/// </summary>
		bool Visible {get;set;}

		/// <summary>Gets a the voxel position and color of the guide.</summary>
		IVPixelCube VPC {get;}

	}//IGuideIndicator
}//namespace RallaLia.Extensibility.KnowledgeObject
