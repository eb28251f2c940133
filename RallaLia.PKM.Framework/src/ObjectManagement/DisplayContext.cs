/*
 * Connects a render canvas to a knowledge object context. It owns a RenderManager that draws on
 * the canvas, a collection of viewports, and a KOContextTag that tracks whether its context is
 * currently the active one. All of them listen on one event hub, whose key this object holds.
 * RegisterForEventNotification moves the render manager and every viewport to a new key. Dispose
 * unregisters, disposes the owned objects and drains the viewports. After disposal most members
 * throw ObjectDisposedException, and a second Dispose call throws too.
 */
using System;
using RallaLia.Extensibility.N3D;
using System.Drawing;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Events;
using RallaLia.PKM.N3DServices;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Sound;
using RallaLia.PKM.Framework.Events;
using RallaLia.Extensibility;
using RallaLia.PKM.UserInterface.Controls;
using IViewport = RallaLia.Extensibility.KnowledgeObject.IViewport;

namespace RallaLia.PKM.Framework.ObjectManagement
{
    public class DisplayContext : IIdentifiable, IEventAware, IDisplayContext, IDisposable
    {
        #region Data members
        #region Static

        /// <summary>
        /// Rectangle spanning the full int range of screen points, used by Invalidate to mark the
        /// whole display for redraw.
        /// </summary>
        static readonly IRect2D s_All = N3DFactory.PrimitivesFactory.CreateRect2D(
                                                  N3DFactory.PrimitivesFactory.CreateScreenPoint(int.MinValue, int.MinValue),
                                                  N3DFactory.PrimitivesFactory.CreateScreenPoint(int.MaxValue, int.MaxValue));

        #endregion

        /// <summary>
        /// A new GUID string for each instance, readable through ID until disposal.
        /// </summary>
        private string m_ID = Guid.NewGuid().ToString();
        private RenderManager m_RenderManager;
        private ViewportCollection m_Viewports;
        private object m_EventHubKey;
        private IClient m_Client;
        private KOContextTag m_KOContextTag;
        private bool m_IsDisposed = false;
        
        #endregion

        /// <summary>
        /// knowledgeObjectContext, control and client must be non-null. eventHubKey is not checked
        /// and is handed to the tag, the render manager and the registration below.
        /// </summary>
        public DisplayContext(IKnowledgeObjectContext knowledgeObjectContext, RenderCanvas control, IClient client, object eventHubKey)
        {
            Precondition.Check(knowledgeObjectContext != null, "Constructor parameter validation for DisplayContext failed.");
            Precondition.Check(control != null, "Constructor parameter validation for DisplayContext failed.");
            Precondition.Check(client != null, "Constructor parameter validation for DisplayContext failed.");

            m_Viewports = new ViewportCollection();
            m_KOContextTag = new KOContextTag(knowledgeObjectContext, eventHubKey);
            m_RenderManager = new RenderManager(control, client, eventHubKey, m_KOContextTag);
            m_Client = client;

            // This must come after the render manager and viewport collection are created, because
            // registration checks both. The stored key is still null here, so no earlier
            // registration is undone.
            RegisterForEventNotification(eventHubKey);
        }

        #region IIdentifiable Members

        public string ID
        {
            get 
            {
                if (m_IsDisposed)
                    throw new ObjectDisposedException(string.Empty);

                return m_ID;
            }
        }

        #endregion

        #region IDisplayContext Members
        #region IEventAware Members

        public object EventHubKey
        {
            get
            {
                if (m_IsDisposed)
                    throw new ObjectDisposedException(string.Empty);
                
                return m_EventHubKey;
            }
        }

        #endregion

        public bool IsDisplayLocked()
        {
            if (m_IsDisposed)
                throw new ObjectDisposedException(string.Empty);
           
            return m_RenderManager.IsDisplayLocked();
        }

        public void LockDisplay()
        {
            if (m_IsDisposed)
                throw new ObjectDisposedException(string.Empty);
            
            m_RenderManager.LockDisplay();
        }

        public void UnlockDisplay()
        {
            if (m_IsDisposed)
                throw new ObjectDisposedException(string.Empty);
            
            m_RenderManager.UnlockDisplay();
        }

        public void Invalidate()
        {
            if (m_IsDisposed)
                throw new ObjectDisposedException(string.Empty);
            
            m_RenderManager.InvalidateRegion(s_All);
        }

        public void InvalidateRegion(Rectangle region)
        {
            if (m_IsDisposed)
                throw new ObjectDisposedException(string.Empty);
           
            // Copies the System.Drawing rectangle field by field (X, Y, Width, Height) into the
            // renderer's rectangle type.
            IRect2D nativeRegion = N3DFactory.PrimitivesFactory.CreateRect2D(region.X, region.Y, region.Width, region.Height);
            m_RenderManager.InvalidateRegion(nativeRegion);
        }

        public IViewportCollection Viewports
        {
            get
            {
                if (m_IsDisposed)
                    throw new ObjectDisposedException(string.Empty);
                
                return m_Viewports;
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Unregistering comes first, while the render manager and viewports still exist, because
        /// UnregisterForEventNotification checks both. m_IsDisposed is set only at the end, so the
        /// EventHubKey and Viewports getters used along the way do not throw.
        /// </summary>
        public void Dispose()
        {
            if (m_IsDisposed)
                throw new ObjectDisposedException(string.Empty);
            
            UnregisterForEventNotification(this.EventHubKey);

            if (m_RenderManager != null)
            {
                m_RenderManager.Dispose();
                m_RenderManager = null;
            }

            if (m_KOContextTag != null)
            {
                m_KOContextTag.Dispose();
                m_KOContextTag = null;
            }

            m_Client = null;

            // Viewports are taken from the end one at a time; each is removed before it is
            // disposed, and null entries are only removed.
            while (this.Viewports.Count > 0)
            {
                IViewport view = (IViewport)this.Viewports[this.Viewports.Count - 1];
                this.Viewports.RemoveAt(this.Viewports.Count - 1);

                if (view != null)
                    view.Dispose();
            }

            m_Viewports = null;

            m_IsDisposed = true;
        }

        #endregion
        #endregion

        internal RenderManager RenderManager
        {
            get 
            { 
                if (m_IsDisposed)
                    throw new ObjectDisposedException(string.Empty);
                
                return m_RenderManager; 
            }
        }

        /// <summary>
        /// The only property that can still be read after disposal.
        /// </summary>
        public bool IsDisposed
        {
            get { return m_IsDisposed; }
        }

        /// <summary>
        /// When switching keys, an existing registration is undone first, which also clears the
        /// stored key. The new key is then stored, and the render manager and every viewport
        /// register with it. The foreach casts each item, so the collection must hold only Viewport
        /// instances.
        /// </summary>
        public void RegisterForEventNotification(object eventHubKey)
        {
            Precondition.Check(this.m_RenderManager != null, "DisplayContext's RenderManager not initialized.");
            Precondition.Check(this.m_Viewports != null, "DisplayContext's Viewport collection not initialized.");

            if (this.EventHubKey != null)
            {
                UnregisterForEventNotification(this.EventHubKey);
            }

            m_EventHubKey = eventHubKey;

            this.m_RenderManager.RegisterForEventNotification(eventHubKey);
            foreach (Viewport viewport in this.Viewports)
            {
                viewport.RegisterForEventNotification(eventHubKey);
            }
        }

        /// <summary>
        /// The given key, not the stored one, is passed on to the render manager and viewports. The
        /// stored key is then cleared, and the postcondition confirms it is null.
        /// </summary>
        public void UnregisterForEventNotification(object eventHubKey)
        {
         
            Precondition.Check(this.m_RenderManager != null, "DisplayContext's RenderManager not initialized.");
            Precondition.Check(this.m_Viewports != null, "DisplayContext's Viewport collection not initialized.");

            this.m_RenderManager.UnregisterForEventNotification(eventHubKey);
            foreach (Viewport viewport in this.Viewports)
            {
                viewport.UnregisterForEventNotification(eventHubKey);
            }

            m_EventHubKey = null;

            Postcondition.Check(this.EventHubKey == null, "EventHubKey is not null");
        }

        public IViewport CreateAndAddViewport(IRect2D size)
        {
            // The new viewport gets the client and the current hub key, so viewports created
            // before registration get a null key. After disposal, reading EventHubKey here throws.
            IViewport viewport = new Viewport(this.m_Client, size, this.EventHubKey);
            m_Viewports.Add(viewport);
            return viewport;
        }

        #region Inner Type - KOContextTag

        /// <summary>
        /// Tracks whether its own context is the active one by remembering the last context
        /// announced by a ContextActivated event. Active compares the two contexts by reference.
        /// </summary>
        public class KOContextTag : SimpleEventAwareBase
        {
            public KOContextTag(IKnowledgeObjectContext knowledgeObjectContext, object eventHubKey)
            {
                // The listener is registered before m_Context is set. The initial active context
                // comes from IsActive at construction.
                RegisterForEventNotification(eventHubKey);

                m_Context = knowledgeObjectContext;

                if (m_Context.IsActive)
                {
                    m_ActiveKnowledgeObjectContext = knowledgeObjectContext;
                }
            }

            public bool Active
            {
                get { return this.m_Context == this.m_ActiveKnowledgeObjectContext; }
            }

            public IKnowledgeObjectContext Context
            {
                get { return m_Context; }
            }

            #region Data members

            private IKnowledgeObjectContext m_Context;
            private IKnowledgeObjectContext m_ActiveKnowledgeObjectContext;

            #endregion

            #region SimpleEventAwareBase Members

            public override void Dispose()
            {
                base.Dispose();
                this.m_ActiveKnowledgeObjectContext = this.m_Context = null;
            }


            protected override void OnRegisterEvents(EventHub eventHub)
            {
                base.OnRegisterEvents(eventHub);

                eventHub.RegisterAsListenerForEvent(typeof(ContextActivated), new ContextActivated.Delegate(OnContextActivated));
            }

            protected override void OnUnregisterEvents(EventHub eventHub)
            {
                base.OnUnregisterEvents(eventHub);

                // A new delegate for the same instance and method compares equal to the registered
                // one under delegate equality.
                eventHub.UnRegisterAsListenerForEvent(typeof(ContextActivated), new ContextActivated.Delegate(OnContextActivated));
            }

            private void OnContextActivated(object sender, ContextActivated.Arguments arguments)
            {
                // Every activation replaces the remembered context, so Active becomes false when
                // another context is activated and true again when this one is.
                m_ActiveKnowledgeObjectContext = arguments.ValueObject.NewContext;
            }

            #endregion
        }

        #endregion
    }
}
