/*
 * Routes mouse and keyboard input to a single active interaction tool and rebuilds that tool when
 * the context's state or render canvas changes. The constructor subscribes to ContextStateChanged
 * and ContextActivated on the hub chosen by the key. Initialize must then supply the context and
 * subscribes to its RenderCanvasChanged. Each state or canvas event runs SwitchInteractionTool,
 * which asks GetNewInteractionTool for a tool that fits the current mode and disposes the previous
 * tool. Dispose removes every subscription and disposes the tool.
 */
using System;
using System.Windows.Forms;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.Events;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.PKM.Events;
using RallaLia.Extensibility.N3D;

namespace RallaLia.PKM.Framework.Interaction
{
    public class InteractionController : IInteractionController
    {
        /// <summary>
        /// Selects the hub in EventHubController that holds this controller's subscriptions; it is
        /// set to null after Dispose unregisters, so a second Dispose skips unregistering.
        /// </summary>
        private object      m_EventHubKey = null;

        /// <summary>
        /// Null when no mode matched or after ResetTool; forwarded calls then do nothing and report
        /// false.
        /// </summary>
        private IInteractionTool    m_InteractionTool = null;

        public IInteractionTool Tool
        {
            get { return m_InteractionTool; }
        }

        /// <summary>
        /// Handed to ManipulateTool and RotateTool each time one is built.
        /// </summary>
        private bool        m_ExplicitGroupedPartsSelectionEnabled = true;

        public InteractionController(bool explicitGroupedPartsSelectionEnabled, object eventHubKey)
        {
            Precondition.ArgumentNotNull(eventHubKey, "eventHubKey");

            m_InteractionTool = null;
            m_ExplicitGroupedPartsSelectionEnabled = explicitGroupedPartsSelectionEnabled;

            m_EventHubKey = eventHubKey;

            // Listening starts here, before Initialize has assigned m_Context, so Initialize (or a
            // ContextActivated event) has to supply a context before state changes can be turned
            // into tools.
            EventHubController.Instance[m_EventHubKey].RegisterAsListenerForEvent(typeof(ContextStateChanged), new ContextStateChanged.Delegate(ContextStateChangedEventHandler));
            EventHubController.Instance[m_EventHubKey].RegisterAsListenerForEvent(typeof(ContextActivated), new ContextActivated.Delegate(OnContextActivated));
        }

        virtual public bool MouseDown(MouseState mouseState)
        {
            Precondition.ArgumentNotNull(mouseState, "mouseState");

            // Short-circuit: with no tool the event is reported as unhandled and no tool is
            // called.
            return ((m_InteractionTool != null) && m_InteractionTool.MouseDown(mouseState));
        }

        virtual public bool MouseMove(MouseState mouseState)
        {
            Precondition.ArgumentNotNull(mouseState, "mouseState");

            return ((m_InteractionTool != null) && m_InteractionTool.MouseMove(mouseState));
        }

        virtual public bool MouseUp(MouseState mouseState)
        {
            Precondition.ArgumentNotNull(mouseState, "mouseState");

            return ((m_InteractionTool != null) && m_InteractionTool.MouseUp(mouseState));
        }

        #region IDisposable Members

        virtual public void Dispose()
        {
            if (m_EventHubKey != null)
            {
                // Fresh delegates are built for removal; two delegates to the same method on the
                // same instance compare equal, which lets them match the ones registered in the
                // constructor.
                EventHubController.Instance[m_EventHubKey].UnRegisterAsListenerForEvent(typeof(ContextStateChanged), new ContextStateChanged.Delegate(ContextStateChangedEventHandler));
                EventHubController.Instance[m_EventHubKey].UnRegisterAsListenerForEvent(typeof(ContextActivated), new ContextActivated.Delegate(OnContextActivated));

                m_EventHubKey = null;
            }

            if (m_Context != null)
            {
                m_Context.RenderCanvasChanged -= OnContextRenderCanvasChanged; 
            }

            // The tool is disposed while m_Context is still set, because tools are built around
            // the context.
            ResetTool();

            m_Context = null;
        }

        #endregion

        #region IInteractionController Members

        private RallaLia.Extensibility.KnowledgeObject.IKnowledgeObjectContext m_Context = null;

        /// <summary>
        /// Builds no tool itself; the first tool appears on the next state or canvas event, so
        /// m_InteractionTool stays null until then.
        /// </summary>
        public void Initialize(RallaLia.PKM.Framework.ObjectManagement.KnowledgeObjectContext context)
        {
            Precondition.ArgumentNotNull(context, "context");

            m_Context = context;
            m_Context.RenderCanvasChanged += OnContextRenderCanvasChanged;
        }

        public bool TryFindContextMenuStrip(MouseState mouseState, out ContextMenuStrip contextMenuStrip)
        {
            Precondition.ArgumentNotNull(mouseState, "mouseState");

            if (m_InteractionTool != null)
            {
                return m_InteractionTool.TryFindContextMenuStrip(mouseState, out contextMenuStrip);
            }
            else
            {
                contextMenuStrip = null;
                return false;
            }
        }

        public void KeyDown(KeyEventArgs keyEventArgs)
        {
            if (m_InteractionTool != null)
            {
                m_InteractionTool.KeyDown(keyEventArgs);
            }
        }

        public void KeyUp(KeyEventArgs keyEventArgs)
        {
            if (m_InteractionTool != null)
            {
                m_InteractionTool.KeyUp(keyEventArgs);
            }
        }

        /// <summary>
        /// With no tool, any mouse-down may switch tools; otherwise the current tool decides.
        /// </summary>
        public bool CanMouseDownChangeInteractionTool(MouseState mouseState)
        {
            Precondition.ArgumentNotNull(mouseState, "mouseState");

            if (m_InteractionTool == null)
            {
                return true;
            }
            else
            {
                return m_InteractionTool.CanMouseDownChangeInteractionTool(mouseState);
            }
        }

        #endregion

        protected RallaLia.Extensibility.KnowledgeObject.IKnowledgeObjectContext CurrentContext { get { return m_Context; } }

        /// <summary>
        /// Checks the mode flags in a fixed order (manipulation, rotation, scaling, camera move,
        /// camera rotate, callout), and the first true flag decides; e.g. with both
        /// IsManipulationMode and IsRotationMode true, a ManipulateTool is returned. Only ScaleTool
        /// receives oldState. Returns null when no flag is set, which leaves the controller without
        /// a tool.
        /// </summary>
        protected virtual IInteractionTool GetNewInteractionTool(RallaLia.Extensibility.KnowledgeObject.KnowledgeObjectContextState oldState, bool explicitGroupedPartsSelectionEnabled)
        {
            Invariant.ObjectNotNull(m_Context, "m_Context");

            if (m_Context.IsManipulationMode)
            {
                return new ManipulateTool(m_Context, explicitGroupedPartsSelectionEnabled);
            }
            else if (m_Context.IsRotationMode)
            {
                return new RotateTool(m_Context, explicitGroupedPartsSelectionEnabled);
            }
            else if (m_Context.IsScalingMode)
            {
                return new ScaleTool(m_Context, oldState);
            }
            else if (m_Context.IsMoveCameraMode)
            {
                return new CameraMoveTool(m_Context);
            }
            else if (m_Context.IsRotateCameraMode)
            {
                return new CameraRotateTool(m_Context);
            }
            else if (m_Context.IsCalloutManipulationMode)
            {
                return new CalloutTool(m_Context);
            }

            return null; 
        }

        protected void SwitchInteractionTool(RallaLia.Extensibility.KnowledgeObject.KnowledgeObjectContextState oldState)
        {
            Precondition.ArgumentNotNull(m_Context, "m_Context");

            IInteractionTool tool = GetNewInteractionTool(oldState, m_ExplicitGroupedPartsSelectionEnabled);
            // Each successful call to GetNewInteractionTool builds a new object, so the old tool
            // is disposed whenever one existed; if both are null nothing happens.
            if ((tool != m_InteractionTool) && (m_InteractionTool != null))
            {
                this.ResetTool(); 
            }
			m_InteractionTool = tool;
        }

        protected void ResetTool()
        {
            if (m_InteractionTool != null)
            {
                m_InteractionTool.Dispose();
                m_InteractionTool = null;
            }
        }

        private void ContextStateChangedEventHandler(object sender, ContextStateChanged.Arguments arguments)
        {
            // Passes the state from before the change; only ScaleTool uses it.
            SwitchInteractionTool(arguments.ValueObject.OldState);
        }

        private void OnContextRenderCanvasChanged(object sender, EventArgs unused)
        {
            // No state transition took place, so the current state stands in as the old state.
            this.SwitchInteractionTool(m_Context.CurrentState); 
        }
        
        private void OnContextActivated(object sender, ContextActivated.Arguments args)
        {
            // The context reference changes here. The render canvas subscription moves to the
            // new context, and the tool is rebuilt on the next state or canvas
            // event.
            if (m_Context != null)
            {
                m_Context.RenderCanvasChanged -= OnContextRenderCanvasChanged;
            }
            // NewContext may be null. The current tool is not rebuilt here and keeps the context
            // it was created with until the next state or canvas event.
            m_Context = args.ValueObject.NewContext;
            if (m_Context != null)
            {
                m_Context.RenderCanvasChanged += OnContextRenderCanvasChanged;
            }
        }
    }
}
