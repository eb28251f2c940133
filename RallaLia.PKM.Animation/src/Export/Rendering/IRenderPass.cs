using System.Drawing;

namespace RallaLia.PKM.Animation.Export.Rendering
{
	/// <summary>
	/// One layer a <see cref="Renderer"/> draws into each exported frame, in the order added.
	/// </summary>
	public interface IRenderPass
	{
		/// <summary>Draws this layer into the frame's bitmap.</summary>
		void Render(Bitmap bitmap, Graphics graphics);

		/// <summary>Called when added to a renderer: takes what it draws from.</summary>
		void OnConnect(AnimationManager animationManager, Renderer renderer);

		/// <summary>Called when removed from the renderer: releases what OnConnect took.</summary>
		void OnDisconnect();
	}
}
