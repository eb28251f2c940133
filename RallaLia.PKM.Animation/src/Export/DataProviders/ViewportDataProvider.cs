using System;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Animation.Export.DataProviders
{
	/// <summary>
	/// What an exporter reads from and sets on the active viewport: the size frames start from and
	/// the render quality (the context's camera filter).
	/// </summary>
	public class ViewportDataProvider : IDisposable
	{
		private AnimationManager m_AnimationManager;

		public ViewportDataProvider(AnimationManager animationManager)
		{
			Precondition.ArgumentNotNull(animationManager, "animationManager");
			Precondition.ObjectNotNull(animationManager.KnowledgeObjectContext, "KnowledgeObjectContext");
			m_AnimationManager = animationManager;
		}

		public int BaseRegionWidth
		{
			get { return m_AnimationManager.KnowledgeObjectContext.ActiveViewport.Size.Width; }
		}

		public int BaseRegionHeight
		{
			get { return m_AnimationManager.KnowledgeObjectContext.ActiveViewport.Size.Height; }
		}

		public CameraFilterType RenderQuality
		{
			get { return m_AnimationManager.KnowledgeObjectContext.Filter; }
			set { m_AnimationManager.KnowledgeObjectContext.Filter = value; }
		}

		public void Dispose()
		{
			m_AnimationManager = null;
		}
	}
}
