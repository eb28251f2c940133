/*
 * Render pass that writes a snapshot of the primary canvas into the bitmap being exported.
 * OnConnect stores the canvas and creates an image sized to the renderer's target width and
 * height. Render hands that image to the canvas's snapshot call. OnDisconnect disposes the image
 * and clears both fields, so Render works only between a connect and the next disconnect.
 */
using System;
using System.Drawing;

using RallaLia.PKM.Diagnostics;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.KnowledgeObject;

namespace RallaLia.PKM.Animation.Export.Rendering
{
	public class CanvasRenderPass : IRenderPass
	{
		#region Private Member Variables
		private IRenderCanvas m_Canvas;
		private IImage m_Image;
		#endregion

		#region IRenderPass Members

		public void Render(Bitmap bitmap, Graphics graphics)
		{
			Precondition.ArgumentNotNull(bitmap, "bitmap");
			Precondition.ArgumentNotNull(graphics, "graphics");
			Precondition.ObjectNotNull(m_Canvas, "m_Canvas");

			m_Canvas.SaveSnapshotInto(m_Image, bitmap, graphics);
		}

		public void OnConnect(AnimationManager animationManager, Renderer renderer)
		{
			Precondition.ArgumentNotNull(animationManager, "animationManager");
			Precondition.ArgumentNotNull(renderer, "renderer");
			Precondition.ObjectNotNull(animationManager.KnowledgeObjectContext, "KnowledgeObjectContext");
			Precondition.ObjectNotNull(animationManager.KnowledgeObjectContext.PrimaryViewport, "PrimaryViewport");

			m_Canvas = animationManager.KnowledgeObjectContext.PrimaryCanvas;

			int width = renderer.TargetWidth;
			int height = renderer.TargetHeight;

			// The image size is fixed here; changing the renderer's target size later does not
			// resize it.
			m_Image = m_Canvas.Client.CreateImage(width, height);
		}

		public void OnDisconnect()
		{
			m_Image.Dispose();
			m_Image = null;
			m_Canvas = null;
		}
		#endregion
	}
}
