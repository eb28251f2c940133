/*
 * Wraps one key frame and the knowledge-object context so callers can read the frame's index, its
 * time in seconds, a rendered snapshot and its visible callouts. The snapshot getter locks the
 * display and builds a KeyFrame from the context. It then applies the stored frame, captures the
 * primary canvas, and invokes and disposes the KeyFrame it built. Callouts come back as
 * CalloutProperties wrappers that share the context's event hub key.
 */
using System;
using System.Drawing;
using System.Collections;

using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Engine;
using RallaLia.PKM.Framework.ObjectManagement.CameraManagement;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Mobilizer.API.Animation
{
	public class AnimationKeyFrameProperties : IAnimationKeyFrameProperties
	{
		private int m_Index;
		private IKeyFrame m_KeyFrame;
		private IKnowledgeObjectContext m_KnowledgeObjectContext;

		public int Index
		{
			get
			{
				return m_Index;
			}
		}

		public double Time
		{
			get
			{
                Precondition.ObjectNotNull(m_KeyFrame, "m_KeyFrame");
                // Converts the frame's offset from milliseconds to seconds, e.g. 2500 ms gives
                // 2.5.
                return this.m_KeyFrame.Time.TotalMilliseconds / 1000;
			}
		}

		public Image Snapshot
		{
			get
			{
				// The display stays locked until the capture finishes, and the finally block
				// unlocks it even if a step throws.
				m_KnowledgeObjectContext.RenderCanvas.Display.LockDisplay();
				Bitmap snapshot = null;
				try
				{
					// Built from the context before the stored frame is applied, and invoked only
					// after the snapshot is taken.
					KeyFrame keyFrame = new KeyFrame(m_KnowledgeObjectContext, m_KnowledgeObjectContext.EventHubKey);
					m_KeyFrame.Invoke();
					
					CameraDataManager cameraData = m_KnowledgeObjectContext.ActiveConfiguration.CameraDataManager as CameraDataManager;
					// The image is sized to the camera's base region, not to the canvas.
					snapshot = m_KnowledgeObjectContext.PrimaryCanvas.GetSnapshot(cameraData.BaseRegionSize.Width, cameraData.BaseRegionSize.Height);
		
					keyFrame.Invoke();
					keyFrame.Dispose();
				}
				finally
				{	
					m_KnowledgeObjectContext.RenderCanvas.Display.UnlockDisplay();
				}
				
				return snapshot;
			}
		}

		public ArrayList Callouts
		{
			get
			{
				System.Collections.Generic.List< ICallout > callouts = m_KeyFrame.VisibleCallouts;
				// Presized to the visible callout count, with one wrapper added per callout in
				// list order.
				ArrayList calloutsProperties = new ArrayList( callouts.Count );
				foreach ( ICallout callout in callouts )
				{
					calloutsProperties.Add( new RallaLia.PKM.Mobilizer.API.Callout.CalloutProperties( callout, m_KnowledgeObjectContext.EventHubKey) );
				}
				return calloutsProperties;
			}
		}

		internal AnimationKeyFrameProperties(int index, IKeyFrame keyFrame, IKnowledgeObjectContext knowledgeObjectContext )
		{
			Precondition.ArgumentNotNull(keyFrame, "keyFrame");
			Precondition.ArgumentNotNull(knowledgeObjectContext, "knowledgeObjectContext");

			m_Index = index;
			m_KeyFrame = keyFrame;
			m_KnowledgeObjectContext = knowledgeObjectContext;
		}
	}
}
