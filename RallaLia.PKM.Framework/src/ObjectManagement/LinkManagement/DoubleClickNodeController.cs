using System.Drawing;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.ObjectManagement.LinkManagement
{
    /// <summary>
    /// This class is a message controller that handles when the user double-clicks on the active 3D viewport,
    /// and publishes the event to all listening subscribers.
    /// </summary>
    public class DoubleClickNodeController : KnowledgeObjectContextController
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DoubleClickNodeController"/> class.
        /// </summary>
        /// <param name="scene">The current scene this works at.</param>
        public DoubleClickNodeController(IKnowledgeObjectContext scene)
            : base(scene)
        {
        }

        /// <summary>
        /// Finds the part under the given screen location and publishes
        /// a double-click event for it.
        /// </summary>
        /// <param name="screenLocation">Screen point that was double-clicked.</param>
        public void PartDoubleClicked(Point screenLocation)
        {
            // Point is a value type, so this check never fails on its own; the real guards are the
            // null checks below.
            Precondition.ArgumentNotNull(screenLocation, "screenLocation");

            // Every object walked in the body must exist; if any is missing the double-click is
            // ignored and no event is published.
            if (m_KnowledgeObjectContext != null && 
                m_KnowledgeObjectContext.ActiveConfiguration != null &&
                m_KnowledgeObjectContext.ActiveConfiguration.HierarchyDataManager != null &&
                m_KnowledgeObjectContext.HierarchyRoot != null)
            {
                // The cast to the concrete context class is needed for EventHubKey; a context of
                // another type gives null here and the access throws.
                EventHub hub = EventHubController.Instance[(this.KnowledgeObjectContext as KnowledgeObjectContext).EventHubKey];
                // No hub registered for this context means nobody listens, so the click is
                // dropped.
                if (hub != null)
                {
                    IViewport viewport = m_KnowledgeObjectContext.ActiveViewport;
                    IWorkspaceObject workspaceObject;
                    // hide the VPCs temporily because these VPCs are not a part of any PA
                    viewport.HideOverscaledVPCs();
                    // The finally guarantees the hidden VPCs are shown again even when picking
                    // throws.
                    try
                    {
                        // Picking runs while the oversized VPCs are hidden so the hit lands on a
                        // real part, not on them.
                        workspaceObject = m_KnowledgeObjectContext.ActiveConfiguration.Workspace.SelectWorkspaceObject(screenLocation);
                    }
                    finally
                    {
                        viewport.ShowOverscaledVPCs();
                    }
                    // A click on empty space selects nothing and publishes nothing.
                    if (workspaceObject != null)
                    {
                        // Only workspace objects that map to a hierarchy part raise the event.
                        IHierarchyPartNode node = m_KnowledgeObjectContext.KnowledgeObject.AvailableParts.GetPart(workspaceObject);
                        if (node != null)
                        {
                           
                            DoubleClickPart.Arguments.Values values = new DoubleClickPart.Arguments.Values(m_KnowledgeObjectContext, node);
                            DoubleClickPart.Arguments arguments = new DoubleClickPart.Arguments(values);

                            // Subscribers run synchronously on the calling thread, with this
                            // controller as sender.
                            hub.Events[typeof(DoubleClickPart)].Invoke(this, arguments);
                        }
                    }
                }
            }

        }

        #region IDispose implementation

        /// <summary>
        /// Releases the reference to the knowledge object context.
        /// </summary>
        public void Dispose()
        {
            // After this call the guard in PartDoubleClicked sees a null context and does nothing.
            m_KnowledgeObjectContext = null;
        }
        #endregion
    }
}
