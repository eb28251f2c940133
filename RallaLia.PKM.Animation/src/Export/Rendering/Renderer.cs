using System;
using System.Collections;
using System.Drawing;

using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Animation.Export.Rendering
{
	/// <summary>
	/// A renderer.
	/// </summary>
	public class Renderer:IDisposable
	{
		#region Private Member Variables
		private ArrayList m_RenderPasses;
		private AnimationManager m_AnimationManager;
		/// <summary>
		/// Passes read this size when they are connected, so set TargetWidth and TargetHeight
		/// before adding passes.
		/// </summary>
		private Size m_RenderSize;
		#endregion

		/// <summary>
		/// Constructs a new instance of the Renderer class.
		/// </summary>
		/// <param name="animationManager">The animation manager.</param>
		/// <param name="renderSize">Specify the renderSize.</param>
		public Renderer(AnimationManager animationManager, Size renderSize)
		{
			Precondition.ArgumentNotNull(animationManager, "animationManager");

			m_RenderPasses = new ArrayList();
			m_AnimationManager = animationManager;
			m_RenderSize = renderSize;
		}

		/// <summary>
		/// Constructs a new instance of the Renderer class.
		/// </summary>
		/// <param name="animationManager">The animation manager.</param>
		public Renderer(AnimationManager animationManager)
		{
			Precondition.ArgumentNotNull(animationManager, "animationManager");

			m_RenderPasses = new ArrayList();
			m_AnimationManager = animationManager;
			// The active viewport's size is copied once here; a later viewport resize does not
			// change the render size.
			m_RenderSize = new Size(this.m_AnimationManager.KnowledgeObjectContext.ActiveViewport.Size.Width,
                                    this.m_AnimationManager.KnowledgeObjectContext.ActiveViewport.Size.Height);
		}

		#region Properties
		public int TargetWidth
		{
			get { return this.m_RenderSize.Width;}
			// m_RenderSize is a field, so setting Width changes the stored Size in place. Through
			// a property of struct type this assignment would not compile.
			set { this.m_RenderSize.Width = value;}

		}
		public int TargetHeight
		{
			get { return this.m_RenderSize.Height; }
			set { this.m_RenderSize.Height = value; }

		}
		#endregion

		#region Methods
        public void Render(System.Drawing.Bitmap bitmap, System.Drawing.Graphics graphics)
		{
			Precondition.ArgumentNotNull(bitmap, "bitmap");
			Precondition.ArgumentNotNull(graphics, "graphics");
			
			// Passes run in list order, so the insert index given to AddRenderPass decides which
			// pass draws into the bitmap first.
			foreach (IRenderPass renderPass in this.RenderPasses)
			{
				if (renderPass != null)
				{
					renderPass.Render(bitmap, graphics);
				}
			}
		}
		#endregion
		#region Render Pass Methods
		/// <summary>
		/// Adds a new IRenderPass to the renderer.
		/// </summary>
		/// <param name="index">Index into the RenderPasses array to add at</param>
		/// <param name="renderPass">The render pass to add.</param>
		public void AddRenderPass(int index, IRenderPass renderPass)
		{
			Precondition.ArgumentNotNull(renderPass, "renderPass");
			// index may equal Count, which appends at the end.
			Precondition.ArgumentRange((index >= 0) && (index <= this.m_RenderPasses.Count), "Invalid insert index");
			
			this.m_RenderPasses.Insert(index, renderPass);
			// The pass is already in the list when OnConnect runs.
			renderPass.OnConnect(this.m_AnimationManager, this);
		}

		/// <summary>
		/// Adds a new IRenderPass to the renderer.
		/// </summary>
		/// <param name="renderPass">The render pass to add.</param>
		public void AddRenderPass(IRenderPass renderPass)
		{
			Precondition.ArgumentNotNull(renderPass, "renderPass");

			this.m_RenderPasses.Add(renderPass);
			renderPass.OnConnect(this.m_AnimationManager, this);
		}

		/// <summary>
		/// Removes an IRenderPass from the renderer.
		/// </summary>
		/// <param name="index">The render pass index to remove.</param>
		public void RemoveRenderPass(int index)
		{
			Precondition.ArgumentRange((index >= 0) && (index < this.m_RenderPasses.Count), "index is out of range");

			object renderPass = this.m_RenderPasses[index];
			Precondition.ObjectNotNull(renderPass, "renderPass");
			Precondition.Check(renderPass is IRenderPass, "renderPass must be IRenderPass.");

			RemoveRenderPass((IRenderPass)renderPass);
		}

		/// <summary>
		/// Removes an IRenderPass from the renderer.
		/// </summary>
		/// <param name="renderPass">The render pass to remove.</param>
		public void RemoveRenderPass(IRenderPass renderPass)
		{
			Precondition.ArgumentNotNull(renderPass, "renderPass");

			// The pass is disconnected first so it can release what it built in OnConnect before
			// it leaves the list.
			renderPass.OnDisconnect();

			this.m_RenderPasses.Remove(renderPass);
		}

		/// <summary>
		/// Removes all IRenderPass objects from the renderer.
		/// </summary>
		public void ClearRenderPasses()
		{
			foreach (IRenderPass renderPass in this.m_RenderPasses)
			{
				renderPass.OnDisconnect();
			}
			this.m_RenderPasses.Clear();
		}

		/// <summary>
		/// The render pass collection.
		/// </summary>
		public ICollection RenderPasses { get { return this.m_RenderPasses; } }
		#endregion
		#region IDisposable Members

		/// <summary>
		/// Dispose the object
		/// </summary>
		public void Dispose()
		{
			// Disconnecting every pass lets each one release its resources, for example the canvas
			// image held by CanvasRenderPass.
			this.ClearRenderPasses();
		}

		#endregion
	}
}
