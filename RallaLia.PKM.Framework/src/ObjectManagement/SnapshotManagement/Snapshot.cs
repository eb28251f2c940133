/*
 * Captures and restores a view state: a key frame of scene commands plus the active viewport's
 * background color and an optional background image. Construction and Update read the current
 * state from the manager's context viewport. Invoke pushes the stored background back into the
 * viewport and then replays the key frame. Clone builds a new snapshot under the same manager and
 * copies this one's content into it, and Dispose releases the key frame and image that this
 * snapshot holds before the base cleanup runs.
 */
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.KnowledgeObject.Snapshot;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Engine;
using System.Drawing;
using System.Drawing.Imaging;

namespace RallaLia.PKM.Framework.ObjectManagement.SnapshotManagement
{	
	public class Snapshot : SnapshotBase, ISnapshot
	{
		#region Fields
		private Color m_BackgroundColor = Color.Empty;
        private KeyFrame m_KeyFrame;
        private IEmbeddedImage m_BackgroundImage; 
		#endregion // Fields

		#region Properties
        public IKeyFrame KeyFrameData
        {
            get
            {
                return m_KeyFrame;
            }
            set
            {
                // Only the concrete KeyFrame type is accepted, because Dispose, CopyFrom and
                // Update work on the KeyFrame field directly; any other IKeyFrame fails the check.
                Precondition.ArgumentNotNull(value, "KeyFrameData");
                Precondition.Check(value is KeyFrame, "invalid keyframe");
                m_KeyFrame = value as KeyFrame;
            }
        }
        
        public Color BackgroundColor
		{
			get
			{
				return m_BackgroundColor;
			}
			set
			{
                m_BackgroundColor = value;
            }
		}

        public IEmbeddedImage BackgroundImage
        {
            get
            {
                return m_BackgroundImage;
            }
            set
            {
                m_BackgroundImage = value;
            }
        }
        #endregion // Properties

        #region Construction
        /// <summary>
        /// InitializeSnapshotContent dereferences Manager, so Manager must already be non-null once
        /// the base constructor has run.
        /// </summary>
        public Snapshot(ISnapshotFolder parentFolder, string name) : base(parentFolder)
        {
            Precondition.ArgumentNotNull(parentFolder, "parentFolder");
            Precondition.ArgumentNotNull(name, "name");
            
            Name = name;
            InitializeSnapshotContent();
        }

        public Snapshot(ISnapshotFolder parentFolder) : this(parentFolder, "Snapshot")
        {
        }

        /// <summary>
        /// This constructor assigns no name; Clone sets the name afterwards.
        /// </summary>
        public Snapshot(ISnapshotManager snapshotManager) : base(snapshotManager)
        {
            InitializeSnapshotContent();    
        }
        #endregion // Construction

        #region Destructors
        public override void Dispose()
        {
            if (m_KeyFrame != null)
            {
                m_KeyFrame.Dispose();
                m_KeyFrame = null;
            }

            if (m_BackgroundImage != null)
            {
                m_BackgroundImage.Dispose();
                m_BackgroundImage = null;
            }

            base.Dispose();
        }
        #endregion // Destructors

        #region Private Methods
        private void InitializeSnapshotContent()
        {
            // These are hard casts, so a manager or context of another implementation throws
            // InvalidCastException here.
            SnapshotManager mgr = (SnapshotManager)Manager;
            KnowledgeObjectContext context = (KnowledgeObjectContext)mgr.Context;
            m_KeyFrame = new KeyFrame(context, context.EventHubKey);
            m_KeyFrame.UseWorldTransformsForAll();

            m_BackgroundColor = context.ActiveViewport.GetColorBackground();
            IEmbeddedImage background = context.ActiveViewport.GetImageBackground();
            if(background != null)
            {
                // The cloned image, not the viewport's own instance, is stored, and this
                // snapshot's Dispose is what later releases it.
                m_BackgroundImage = background.Clone();            
            }
        } 
        #endregion // Private Methods

        #region ISnapshot Interface
        public void Invoke()
        {
            Precondition.ArgumentNotNull(m_KeyFrame, "m_KeyFrame");
            SnapshotManager mgr = Manager as SnapshotManager;
            
            // Set background property in viewport
            mgr.Context.ActiveViewport.SetNewColorBackGround(m_BackgroundColor);
            if (m_BackgroundImage != null)
            {
                mgr.Context.ActiveViewport.SetBackground(m_BackgroundImage);
            }
            m_KeyFrame.Invoke();
        }

        public void Update()
        {
            Precondition.Check(Manager != null, "SnapshotManager can not be null.");

            // Refreshes the same state that InitializeSnapshotContent captures, but rebuilds the
            // existing KeyFrame object instead of creating a new one.
            m_KeyFrame.BuildCommandsFromCurrentState();
            m_KeyFrame.UseWorldTransformsForAll();

            SnapshotManager snapshotManager = Manager as SnapshotManager;
            m_BackgroundColor = snapshotManager.Context.ActiveViewport.GetColorBackground();

            IEmbeddedImage backgroundImage = snapshotManager.Context.ActiveViewport.GetImageBackground();
            if (backgroundImage != null)
            {
                m_BackgroundImage = backgroundImage.Clone();
            }
        }

        public void CopyContentFrom(ISnapshot sourceISnapshot)
        {
            // Because of the as-cast, a source of another ISnapshot type yields null and the next
            // line throws NullReferenceException.
            Snapshot source = sourceISnapshot as Snapshot;
            m_BackgroundColor = source.m_BackgroundColor;
            m_KeyFrame.CopyFrom(source.m_KeyFrame);
            if (source.m_BackgroundImage != null)
            {
                m_BackgroundImage = source.m_BackgroundImage.Clone();
            }
        }

        public ISnapshot Clone()
        {
            // The new snapshot first captures the current viewport in its constructor;
            // CopyContentFrom then overwrites the color and key frame with this snapshot's values.
            Snapshot clone = new Snapshot(Manager);
            clone.Name = Name;
            clone.CopyContentFrom(this);
            
            return clone;
        }
        #endregion // ISnapshot Interface
	}
}
