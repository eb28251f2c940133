using System;
using System.Xml;
using System.Drawing;

using RallaLia.Extensibility.N3D;

namespace RallaLia.Extensibility.KnowledgeObject
{
	/// <summary>
	/// A drawing that is laid over the render canvas and can be cleared in whole or by circle,
	/// cloned, and saved both into images and into XML. It is disposable, so an owner that drops
	/// one should dispose it. Save writes either into a destination rectangle or at a destination
	/// origin, taking the source area cut out of the indicator in both cases. DrawnOn reports
	/// whether the drawing is currently on the screen.
	/// </summary>
	public interface IGraphicIndicator: IDisposable
	{
		///<summary>Clears the drawing object</summary>
		void Clear();

		///<summary>Clear the area contained in a circle</summary>
		///<param name="center">Center of the circle</param>
		///<param name="radius">Radius of the circle</param>
		void ClearCircle(Point center, int radius);

		/// <summary>Clones the drawing instance.</summary>
		/// <returns>A clone of the drawing instance.</returns>
		object Clone();

		///<summary>Draw a line on the screen</summary>
		///<param name="startPoint">Starting point of the line</param>
		///<param name="endPoint">End point of the line</param>
		///<param name="pen">Pen to draw the line</param>
		void DrawLine(System.Drawing.Point startPoint, System.Drawing.Point endPoint, System.Drawing.Pen pen);

		/// <summary>Gets or sets whether the drawing is on the screen or not.</summary>
		bool DrawnOn {get; set;}

		/// <summary>
		/// Saves the part of the indicator that is echoed within the passed
		/// area into the passed image.
		/// </summary>
		/// <param name="destImage">Destination image.</param>
		/// <param name="destArea">Destination area within the image.</param>
		/// <param name="srcArea">Source area to be cut out of the indicator.</param>
		void Save(IImage destImage, IRect2D destArea, IRect2D srcArea);

		/// <summary>
		/// Saves the part of the indicator that is echoed within the mask
		/// area (partially) into the passed image
		/// </summary>
		/// <param name="destImage">Destination image.</param>
		/// <param name="destOrigin">Destination origin of the source image
		/// within the destination image.</param>
		/// <param name="srcArea">Source area to be cut out of the indicator.</param>
		void Save(IImage destImage, IScreenPoint destOrigin, IRect2D srcArea);

		/// <summary>Saves the drawing indicator in the specified XML element.</summary>
        /// <param name="element">XML element where the drawing will be saved</param>
        void Save(XmlElement element);

        /// <summary>Gets a snapshot of the drawing.</summary>
        Bitmap Snapshot {get;}

		/// <summary>Gets or sets the size of the snapshot.</summary>
		IRect2D SnapshotSize {get;set;}
	}//IGraphicIndicator
}//namespace RallaLia.Extensibility.KnowledgeObject
