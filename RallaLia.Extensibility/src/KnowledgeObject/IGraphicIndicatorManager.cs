using System;
using System.Drawing;

namespace RallaLia.Extensibility.KnowledgeObject
{
	/// <summary>Represents a manager of graphic indicators.</summary>
	public interface IGraphicIndicatorManager: IDisposable
	{
		/// <summary>Gets the currently active graphic indicator.</summary>
		IGraphicIndicator ActiveGraphicIndicator {get;}

		/// <summary>Gets or sets the current drawing tool.</summary>
		GraphicIndicatorDrawingToolState CurrentDrawingTool {get; set;}

		/// <summary>Gets or sets the current drawing color</summary>
		Color CurrentColor {get;set;}

		/// <summary>Set the scaling of all the object</summary>
		/// <param name="scale">Ratio used for scaling</param>
		void Scale(double scale);
	}//IGraphicIndicatorManager
}//namespace RallaLia.Extensibility.KnowledgeObject
