/*
 * Fits a camera to a bounding box by setting its zoom from the box diagonal and the viewport's
 * smaller pixel dimension, then centering its target on the box.
 */
using System;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Camera;
using RallaLia.Extensibility.N3D;
using ICamera = RallaLia.Extensibility.KnowledgeObject.Camera.ICamera;
using IViewport = RallaLia.Extensibility.KnowledgeObject.IViewport;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.N3DServices;

namespace RallaLia.PKM.Mobilizer.API.Camera
{
	internal static class CameraZoomer
	{
		public static void ZoomToBoundingBox(ICube3D boxToZoomTo, IViewport viewport, ICamera camera)
		{
			Precondition.ArgumentNotNull(boxToZoomTo, "boxToZoomTo");
			Precondition.ArgumentNotNull(viewport, "viewport");
			Precondition.ArgumentNotNull(camera, "camera");

			int smallestPixelDimensionInViewport = Math.Min(viewport.Size.Width, viewport.Size.Height);
			IVector4 deltaVector = N3DFactory.PrimitivesFactory.CreateVector4(boxToZoomTo.Width, boxToZoomTo.Height, boxToZoomTo.Depth, 0.0);
			double unzoomedViewportSize = deltaVector.Length();

			// The vector has w = 0, so its length is the box diagonal. For example, a 400x300
			// viewport and a 3x4x12 box give diagonal 13 and zoom 100 * 300 / 13, about 2307.7; a
			// box of zero size divides by 0.0 and yields infinity.
			camera.Zoom = 100 * smallestPixelDimensionInViewport / unzoomedViewportSize;
			camera.Target = N3DFactory.PrimitivesFactory.CreatePoint3D(
			  boxToZoomTo.MinPoint.X + boxToZoomTo.Width / 2.0,
			  boxToZoomTo.MinPoint.Y + boxToZoomTo.Height / 2.0,
			  boxToZoomTo.MinPoint.Z + boxToZoomTo.Depth / 2.0);

		}
	}
}
