using System;
using System.Collections.Generic;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;

namespace RallaLia.PKM.Framework.Selection
{
    /// <summary>
    /// Shared part of the viewer's and the Producer's selection controllers: batching of selection
    /// updates (SelectionChanged and the hub's NodeSelectionUpdated once the outermost update
    /// ends), the selection style, and the growing of a selection by the parts attached to it. Once registered with an event hub it
    /// follows the context that hub activates.
    /// </summary>
    public abstract class SelectionControllerBase : SimpleEventAwareBase, IDisposable
    {
        private int m_UpdateDepth;
        private bool m_RaisingNodeSelectionUpdated;
        private SelectionStyle m_SelectionStyle = SelectionStyle.Normal;

        public event EventHandler SelectionChanged;
        public event EventHandler SelectionStyleChanged;
        public event EventHandler SelectionCompleted;

        /// <summary>
        /// The context whose hierarchy is selected in: the one last activated on the event hub, or
        /// the one the program sets.
        /// </summary>
        public IKnowledgeObjectContext KnowledgeObjectContext { get; set; }

        /// <summary>
        /// While set, ending an update raises no SelectionChanged nor NodeSelectionUpdated.
        /// </summary>
        public bool SilentMode { get; set; }

        public SelectionStyle SelectionStyle
        {
            get { return m_SelectionStyle; }
            set
            {
                if (m_SelectionStyle == value)
                    return;
                m_SelectionStyle = value;
                if (SelectionStyleChanged != null)
                    SelectionStyleChanged(this, EventArgs.Empty);
            }
        }

        public void BeginSelectionUpdate()
        {
            m_UpdateDepth++;
        }

        public virtual void EndSelectionUpdate()
        {
            if (m_UpdateDepth > 0)
                m_UpdateDepth--;

            if (m_UpdateDepth > 0 || SilentMode)
                return;

            if (SelectionChanged != null)
                SelectionChanged(this, EventArgs.Empty);

            // The hub's listeners hear of the new selection as at start-up: with the hierarchy's
            // root, from which they read it. A selection changed by one of them while they hear
            // it raises no second round.
            IKnowledgeObjectContext context = KnowledgeObjectContext;
            if (context == null || context.HierarchyRoot == null || m_RaisingNodeSelectionUpdated)
                return;
            EventHub eventHub = EventHubController.Instance[EventHubKey];
            if (eventHub == null)
                return;
            m_RaisingNodeSelectionUpdated = true;
            try
            {
                eventHub.Events[typeof(NodeSelectionUpdated)].Invoke(this, new NodeSelectionUpdated.Arguments(new NodeSelectionUpdated.Arguments.Values(context.HierarchyRoot)));
            }
            finally
            {
                m_RaisingNodeSelectionUpdated = false;
            }
        }

        public void CompleteSelection()
        {
            if (SelectionCompleted != null)
                SelectionCompleted(this, EventArgs.Empty);
        }

        /// <summary>
        /// The parts attached (directly or through other attached parts) to the given parts and not
        /// among them.
        /// </summary>
        public IList<IHierarchyPartNode> ExtendSelectionWithAttachedParts(IEnumerable<IHierarchyPartNode> parts)
        {
            Precondition.ArgumentNotNull(parts, "parts");
            List<IHierarchyPartNode> result = new List<IHierarchyPartNode>();
            IKnowledgeObjectContext context = KnowledgeObjectContext;
            if (context == null || context.PrimaryAttachRelationships == null)
                return result;

            HashSet<IHierarchyPartNode> known = new HashSet<IHierarchyPartNode>(parts);
            foreach (IHierarchyPartNode part in new List<IHierarchyPartNode>(known))
            {
                foreach (IWorkspaceObject attached in context.PrimaryAttachRelationships.GetAttachedNodes(part.Part, true))
                {
                    Part attachedPart = attached as Part;
                    IHierarchyPartNode node = attachedPart == null ? null : attachedPart.AssociatedHierarchyNode;
                    if (node != null && known.Add(node))
                        result.Add(node);
                }
            }
            return result;
        }

        /// <summary>
        /// The parts attached to the selected parts and not yet among them; selected too when
        /// select is set.
        /// </summary>
        public IList<IHierarchyPartNode> ExtendCurrentSelection(IEnumerable<IHierarchyPartNode> selectedParts, bool select)
        {
            IList<IHierarchyPartNode> extension = ExtendSelectionWithAttachedParts(selectedParts);
            if (select && extension.Count > 0)
            {
                BeginSelectionUpdate();
                foreach (IHierarchyPartNode node in extension)
                    node.Selected = true;
                EndSelectionUpdate();
            }
            return extension;
        }

        public override void Dispose()
        {
            if (IsDisposed)
                return;

            SelectionChanged = null;
            SelectionStyleChanged = null;
            SelectionCompleted = null;
            KnowledgeObjectContext = null;
            base.Dispose();
        }

        protected override void OnRegisterEvents(EventHub eventHub)
        {
            base.OnRegisterEvents(eventHub);
            eventHub.RegisterAsListenerForEvent(typeof(ContextActivated), new ContextActivated.Delegate(OnContextActivated));
        }

        protected override void OnUnregisterEvents(EventHub eventHub)
        {
            base.OnUnregisterEvents(eventHub);
            eventHub.UnRegisterAsListenerForEvent(typeof(ContextActivated), new ContextActivated.Delegate(OnContextActivated));
        }

        private void OnContextActivated(object sender, ContextActivated.Arguments arguments)
        {
            KnowledgeObjectContext = arguments.ValueObject.NewContext;
        }
    }
}
