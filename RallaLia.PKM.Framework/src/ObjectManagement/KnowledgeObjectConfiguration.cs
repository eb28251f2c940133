/*
 * Builds one configuration of a knowledge object context. It creates a workspace tied to the
 * context's active viewport and primary canvas, then a set of data managers that share the same
 * event hub key and parent context, and exposes them through properties. Events go out through the
 * event hub found under the configuration's key: ConfigurationClosing on request, and
 * ContextModified whenever the flow manager reports a change. Dispose unregisters from the hub,
 * disposes and clears every manager and the workspace, and only then raises the Disposed event.
 */
using System;
using System.Windows.Forms;
using Mvp.Xml.Common.XPath;

using RallaLia.Extensibility.N3DServices;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Snapshot;
using RallaLia.Extensibility.KnowledgeObject.Flows;
using RallaLia.Extensibility.KnowledgeObject.Configuration;

using RallaLia.PKM.Sound;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.N3DServices;
using RallaLia.PKM.Framework.FileManagement;
using RallaLia.PKM.Framework.DataTransport;
using RallaLia.PKM.AssemblyManagement;

using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.ObjectManagement.ClippingManagement;
using RallaLia.PKM.Framework.ObjectManagement.CalloutManagement;
using RallaLia.PKM.Framework.ObjectManagement.GuideManagement;
using RallaLia.PKM.Framework.ObjectManagement.CameraManagement;
using RallaLia.PKM.Framework.ObjectManagement.StartUpManagement;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement;
using RallaLia.PKM.Framework.ObjectManagement.TaskManagement;
using RallaLia.PKM.Framework.ObjectManagement.GraphicDrawingManagement;
using RallaLia.PKM.Framework.ObjectManagement.SnapshotManagement;
using RallaLia.PKM.Framework.ObjectManagement.LabelManagement;

using RallaLia.PKM.Flows.Core;


namespace RallaLia.PKM.Framework.ObjectManagement
{
	/// <summary>
	/// Every manager field is set in the constructor and cleared in Dispose, so property getters
	/// return null after disposal, except the two getters guarded by Invariant checks, which fail
	/// instead.
	/// </summary>
	public class KnowledgeObjectConfiguration : SimpleEventAwareBase, IIdentifiable, IKnowledgeObjectConfiguration
	{		
		/// <summary>
		/// This event is called when the KnowledgeObjectConfiguration is disposed.
		/// </summary>
		public event EventHandler Disposed;
        /// <summary>
        /// Starts as Guid.Empty, but every constructor path rejects an empty ID, so a constructed
        /// instance never keeps this value.
        /// </summary>
        private Guid m_ID = Guid.Empty;
		private string m_Name = string.Empty;
        private IFrameworkWorkspace m_FrameworkWorkspace;
        private IKnowledgeObjectContext m_ParentContext;
        private IGuideIndicator m_GuideIndicator;
	    private HierarchyDataManager m_HierarchyDataManager;
	    private CalloutDataManager m_CalloutDataManager;
        private OutlineDrawingCollection  m_DrawingManager;
		private ClippingDataManager m_ClippingDataManager;
		private CameraDataManager m_CameraDataManager;
		private StartUpDataManager m_StartUpDataManager;
		private TaskDataManager m_TaskDataManager;
        private GuideManager m_GuideManager;
        private AnimationManager m_AnimationManager;
		private SnapshotManager m_SnapshotManager;
		private IExcludedNodesManager m_ExcludedNodesManager;
		/// <summary>
		/// Created with the object and subscribed to in the constructor; unlike the other managers
		/// it is not cleared or disposed in Dispose.
		/// </summary>
		private readonly IFlowManager m_FlowManager = new FlowManager();


		/// <summary>
		/// Exposes the Guid as text in its default hyphenated 36-character form, not the Guid
		/// itself.
		/// </summary>
		public string ID
		{
			get
			{
				return m_ID.ToString();
			}
		}


        /// <summary>
        /// Name property.
        /// </summary>
        public string Name
        {
            get
            {
                return m_Name;
            }
            set
            {
				m_Name = value;
            }
        }
        
        public IFrameworkWorkspace Workspace
        {
            get
            {
				return m_FrameworkWorkspace;
            }
        }

        public IHierarchyDataManager HierarchyDataManager
        {
            get
            {
                return m_HierarchyDataManager;
            }
        }

        public ITaskDataManager TaskDataManager
        {
            get
            {
                return m_TaskDataManager;
            }
        }

        public IAnimationManager AnimationManager
        {
            get
            {
                return m_AnimationManager;
            }
        }

        public IGuideManager GuideManager
        {
            get
            {
                return m_GuideManager;
            }
        }

        public IGuideIndicator GuideIndicator
        {
            get
            {
                return m_GuideIndicator;
            }
            // Null is rejected here, so the indicator can only go back to null through Dispose.
            set
            {
                Precondition.ArgumentNotNull(value, "GuideIndicator");
                m_GuideIndicator = value;
            }
        }

        public ICalloutDataManager CalloutDataManager
        {
            get
            {
                return m_CalloutDataManager;
            }
        }

        public IClippingDataManager ClippingDataManager
        {
            get
            {
                return m_ClippingDataManager;
            }
        }

        public IKnowledgeObjectContext ParentContext
        {
            get
            {
                return m_ParentContext;
            }
        }

		public ICameraDataManager CameraDataManager
		{
			get
			{
				return m_CameraDataManager;
			}
		}

        public IOutlineDrawingCollection DrawingManager
        {
            get
            {
                return m_DrawingManager;
            }
        }

        public ISnapshotManager SnapshotManager
        {
            get
            {
                return m_SnapshotManager;
            }
        }

		public IStartUpDataManager StartUpDataManager
		{
			get
			{
				return m_StartUpDataManager;
			}
		}

		public IExcludedNodesManager ExcludedNodesManager
		{
			get
			{
				// Fails instead of returning null, so reading this after Dispose (which clears the
				// field) is reported instead of passing null on.
				Invariant.ObjectNotNull(m_ExcludedNodesManager, "m_ExcludedPartsManager");

				return m_ExcludedNodesManager;
			}
		}

		/// <summary>
		/// Typed as the interface, which is why Dispose has to test it for IDisposable before
		/// disposing it.
		/// </summary>
		private ILabelDataManager m_LabelDataManager;
		public ILabelDataManager LabelDataManager
		{
			get
			{
				Invariant.ObjectNotNull(m_LabelDataManager, "m_LabelDataManager");
				return m_LabelDataManager;
			}
		}


		public IFlowManager FlowManager
		{
			get
			{
				return m_FlowManager;
			}
		}



        /// <summary>
        /// Makes ConfigurationClosing fire at most once per instance, however many times
        /// NotifyClosing is called.
        /// </summary>
        private bool m_RaisedConfigurationClosing = false;
        public void NotifyClosing()
        {
            if (m_RaisedConfigurationClosing)
                return;

            EventHub eventHub = GetEventHub();
            IEvent bundle = eventHub.Events[typeof(ConfigurationClosing)];
            bundle.Invoke(this, new ConfigurationClosing.Arguments
                 (new ConfigurationClosing.Arguments.Values(this)));

            // The flag is set only after the event has been invoked, so if a handler throws, a
            // later call raises the event again.
            m_RaisedConfigurationClosing = true;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="knowledgeObjectConfigurationName"></param>
		/// <param name="eventHubKey"></param>
		/// <param name="context"></param>
        /// <param name="fileFinder"></param>
        public KnowledgeObjectConfiguration(string knowledgeObjectConfigurationName, object eventHubKey, KnowledgeObjectContext context, FileFinder fileFinder)
			:
            this(knowledgeObjectConfigurationName, Guid.NewGuid(), eventHubKey, context, fileFinder)
		{
            // Null here means no guide indicator has been assigned yet; the indicator is hidden
            // only if one exists.
            if (!ReferenceEquals(m_GuideIndicator, null))
            {
                m_GuideIndicator.Visible = false;
            }
		}

        /// <summary>
        /// Supplies a fresh ExcludedNodesManager, so callers only pass their own when they want to
        /// share or replace it.
        /// </summary>
        public KnowledgeObjectConfiguration(string knowledgeObjectConfigurationName, Guid knowledgeObjectConfigurationID, object eventHubKey, IKnowledgeObjectContext context, FileFinder fileFinder)
            :
            this(knowledgeObjectConfigurationName, knowledgeObjectConfigurationID, eventHubKey, context, fileFinder, new ExcludedNodesManager())
        {
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="knowledgeObjectConfigurationName"></param>
        /// <param name="eventHubKey"></param>
        /// <param name="excludedPartsManager"></param>
        /// <param name="context"></param>
        public KnowledgeObjectConfiguration(string knowledgeObjectConfigurationName, Guid knowledgeObjectConfigurationID, object eventHubKey, IKnowledgeObjectContext context, FileFinder fileFinder, IExcludedNodesManager excludedPartsManager)
        {
            // Each check runs before any field is set, so a rejected call leaves no partly built
            // workspace or managers behind.
            Precondition.Check
				(knowledgeObjectConfigurationName != null && knowledgeObjectConfigurationName.Length > 0, 
                "KnowledgeObjectConfiguration: configuration name cannot be null or empty.");

            Precondition.Check
                (knowledgeObjectConfigurationID.Equals(Guid.Empty) == false,
                "KnowledgeObjectConfiguration: configuration id cannot be empty.");

            Precondition.Check
				(!ReferenceEquals(eventHubKey, null),
				"KnowledgeObjectConfiguration: event hub key cannot be null.");

            Precondition.Check
				(!ReferenceEquals(context, null),
				"KnowledgeObjectConfiguration: context cannot be null.");

            Precondition.ArgumentNotNull(fileFinder, "fileFinder");
			Precondition.ArgumentNotNull(excludedPartsManager, "excludedPartsManager");


            m_ID = knowledgeObjectConfigurationID;
			m_Name = knowledgeObjectConfigurationName;

            // 1.framework workspace
            m_FrameworkWorkspace = new FrameworkWorkspace(context, context.Client, context.ActiveViewport.RenderViewport);
            m_ParentContext = context;
            // The context's primary canvas is pointed at this configuration's workspace, so
            // constructing a configuration retargets the shared canvas.
            m_ParentContext.PrimaryCanvas.TargetWorkspace = m_FrameworkWorkspace;

			// Treat the hierarchy manager as owned: any existing one is disposed before it is
			// replaced.
			if (!ReferenceEquals(m_HierarchyDataManager, null))
			{
				m_HierarchyDataManager.Dispose();
			}

            // 2.hierarchy data manager
            m_HierarchyDataManager = new HierarchyDataManager(eventHubKey, m_ParentContext); 
            // 3.callout data manager
            m_CalloutDataManager = new CalloutDataManager(eventHubKey, m_ParentContext);
            // 4.graphic drawing data manager
            m_DrawingManager = new OutlineDrawingCollection(eventHubKey, m_ParentContext);
            // 5.clipping data manager
            m_ClippingDataManager = new ClippingDataManager(eventHubKey, m_ParentContext);
            // 6.camera data manager
            m_CameraDataManager = new CameraDataManager(eventHubKey, m_ParentContext);
            // 7.startup configuration data manager
            m_StartUpDataManager = new StartUpDataManager(eventHubKey, m_ParentContext);
            // 8.task data manager
            m_TaskDataManager = new TaskDataManager(eventHubKey, m_ParentContext);
		    // 9.label data manager
		    m_LabelDataManager = new LabelDataManager(eventHubKey, m_ParentContext);
            // 10.animation manager
            m_AnimationManager = new AnimationManager(eventHubKey, m_ParentContext, fileFinder);
            // 11.snapshot manager
            m_SnapshotManager  = new SnapshotManager(m_ParentContext);
            // 12.guide manager
            m_GuideManager = new GuideManager(eventHubKey, m_ParentContext);
			// 13.excluded parts manager
			m_ExcludedNodesManager = excludedPartsManager;

			// A change in any flow becomes a ContextModified event for the parent context; see
			// HandleFlowManagerModified.
			m_FlowManager.Modified += HandleFlowManagerModified;

			// Registration comes last, after every manager exists, because OnUnregisterEvents
			// later uses those managers without null checks.
			this.RegisterForEventNotification(eventHubKey);
        }

		public override void Dispose()
		{
			// Runs while the managers are still set; OnUnregisterEvents dereferences them directly
			// and would throw on a null field once they are cleared below.
			this.UnregisterForEventNotification(base.EventHubKey);

			if (!ReferenceEquals(m_HierarchyDataManager, null))
			{
				m_HierarchyDataManager.Dispose();
				m_HierarchyDataManager = null;
			}
			if (!ReferenceEquals(m_AnimationManager, null))
			{
				m_AnimationManager.Dispose();
				m_AnimationManager = null;
			}
			if (!ReferenceEquals(m_CalloutDataManager, null))
			{
				m_CalloutDataManager.Dispose();
				m_CalloutDataManager = null;
			}
			if (!ReferenceEquals(m_ClippingDataManager, null))
			{
				m_ClippingDataManager.Dispose();
				m_ClippingDataManager = null;
			}
			if (!ReferenceEquals(m_GuideManager, null))
			{
				m_GuideManager.Dispose();
				m_GuideManager = null;
			}
			if (!ReferenceEquals(m_GuideIndicator, null))
			{
				m_GuideIndicator.Dispose();
				m_GuideIndicator = null;
			}
			if (!ReferenceEquals(m_CameraDataManager, null))
			{
				m_CameraDataManager.Dispose();
				m_CameraDataManager = null;
			}
			if (!ReferenceEquals(m_StartUpDataManager, null))
			{
				m_StartUpDataManager.Dispose();
				m_StartUpDataManager = null;
			}
			if (!ReferenceEquals(m_TaskDataManager, null))
			{
				m_TaskDataManager.Dispose();
				m_TaskDataManager = null;
			}
			if (!ReferenceEquals(m_LabelDataManager, null))
			{
				// ILabelDataManager is not known to be IDisposable, so the cast decides whether
				// there is anything to dispose; the field is cleared either way.
				IDisposable labelDataManager = m_LabelDataManager as IDisposable;
				if (!ReferenceEquals(labelDataManager, null))
				{
					labelDataManager.Dispose();
				}
				m_LabelDataManager = null;
			}
			if (!ReferenceEquals(m_FrameworkWorkspace, null))
			{
				// The workspace is cleared of its contents before being disposed; the drawing
				// collection below is handled the same way.
				m_FrameworkWorkspace.Clear();
				m_FrameworkWorkspace.Dispose();
				m_FrameworkWorkspace = null;
			}
			if (!ReferenceEquals(m_DrawingManager, null))
			{
				m_DrawingManager.Clear();
				m_DrawingManager.Dispose();
				m_DrawingManager = null;
			}
			if (!ReferenceEquals(m_SnapshotManager, null))
			{
				m_SnapshotManager.Dispose();
				m_SnapshotManager = null;
			}
			// This manager may have come from the caller through the constructor, yet it is
			// disposed here like the managers this class created.
			if (!ReferenceEquals(m_ExcludedNodesManager, null))
			{
				m_ExcludedNodesManager.Dispose();
				m_ExcludedNodesManager = null;
			}

			// Disposed之前需要移除监听
			base.Dispose();

			// Raised after base.Dispose, so handlers see the configuration already unregistered
			// and stripped of its managers, though ParentContext is still readable.
			if (!ReferenceEquals(Disposed, null))
			{
				Disposed(this, EventArgs.Empty);
				// Dropping the handlers stops a repeated Dispose from raising the event again and
				// releases references to subscribers.
				this.Disposed = null;
			}

			// Cleared last so that Disposed handlers can still reach the parent context.
			m_ParentContext = null;
		}

		protected override void OnRegisterEvents(EventHub eventHub)
		{
			base.OnRegisterEvents(eventHub);
		}

		/// <summary>
		/// Besides the base unregistration, this unregisters the hierarchy, callout, clipping,
		/// guide, camera, startup and task managers from the same key; the drawing, label,
		/// animation, snapshot and excluded-node managers are not unregistered here.
		/// </summary>
		protected override void OnUnregisterEvents(EventHub eventHub)
		{
			base.OnUnregisterEvents(eventHub);

            this.m_HierarchyDataManager.UnregisterForEventNotification(this.EventHubKey);
            this.m_CalloutDataManager.UnregisterForEventNotification(this.EventHubKey);
            this.m_ClippingDataManager.UnregisterForEventNotification(this.EventHubKey);
            this.m_GuideManager.UnregisterForEventNotification(this.EventHubKey);
            this.m_CameraDataManager.UnregisterForEventNotification(this.EventHubKey);
            this.m_StartUpDataManager.UnregisterForEventNotification(this.EventHubKey);
            this.m_TaskDataManager.UnregisterForEventNotification(this.EventHubKey);
		}


		/// <summary>
		/// Marks the parent context as modified by passing true with it, so listeners on the hub
		/// learn the context changed and not just a flow.
		/// </summary>
		private void HandleFlowManagerModified(object sender, EventArgs e)
		{
			EventHub eventHub = GetEventHub();

			eventHub.Events[typeof(ContextModified)].Invoke(this, new ContextModified.Arguments
				(new ContextModified.Arguments.Values(this.m_ParentContext, true)));
		}

		/// <summary>
		/// Resolves the hub for this object's key from the EventHubController singleton; both
		/// NotifyClosing and the flow handler go through here, so a missing key or a key without a
		/// hub fails the checks instead of giving a null reference further on.
		/// </summary>
		private EventHub GetEventHub()
		{
			object eventHubKey = this.EventHubKey;

			Precondition.ObjectNotNull(eventHubKey, "eventHubKey");

			EventHub eventHub = EventHubController.Instance[eventHubKey];

			Postcondition.ObjectNotNull(eventHub, "eventHub");

			return eventHub;
		}


		
	}
}
