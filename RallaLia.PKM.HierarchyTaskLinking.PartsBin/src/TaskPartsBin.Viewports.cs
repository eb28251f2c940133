using System.Collections.Generic;
using System.Drawing;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.Interaction;
using RallaLia.PKM.Framework.ObjectManagement;

namespace RallaLia.PKM.HierarchyTaskLinking.PartsBin.GUI
{
    /// <summary>
    /// The bin's own 3D view and the moves of parts between it and the main view.
    /// </summary>
    internal partial class TaskPartsBin
    {
        /// <summary>
        /// Gives the bin's canvas a viewport of its own over the document, with the document's
        /// selection and a mouse-tool controller of its own.
        /// </summary>
        private void InitializeRenderCanvas()
        {
            Precondition.ObjectNotNull(m_Context, "m_Context");

            InteractionController interactionController =
                new InteractionController(PartsBinRenderCanvas.ExplicitGroupedPartsSelectionEnabled, EventHubKey);
            PartsBinRenderCanvas.InitializeViewport(m_Context, m_Context.SelectionController, interactionController, EventHubKey);
            interactionController.Initialize((KnowledgeObjectContext)m_Context);
        } // InitializeRenderCanvas()

        /// <summary>
        /// Redraws both the main view and the bin.
        /// </summary>
        private void InvalidateViewports()
        {
            if (m_MainCanvas != null && m_MainCanvas.Display != null)
            {
                m_MainCanvas.Display.Invalidate();
            }
            if (PartsBinCanvas != null && PartsBinCanvas.Display != null)
            {
                PartsBinCanvas.Display.Invalidate();
            }
        } // InvalidateViewports()

        /// <summary>
        /// Moves the given parts out of the main view into the bin, where they keep their world
        /// positions.
        /// </summary>
        private void InsertSelectedPartsToBinViewport(Point mousePoint, IHierarchyNodeCollection nodes)
        {
            Precondition.ArgumentNotNull(nodes, "nodes");

            foreach (IHierarchyNode node in nodes.Values)
            {
                IHierarchyPartNode part = node as IHierarchyPartNode;
                if (part != null)
                {
                    InsertPartToViewport(part, part.Part.WorldTransform.Clone());
                }
            }
        } // InsertSelectedPartsToBinViewport(Point mousePoint, IHierarchyNodeCollection nodes)

        /// <summary>
        /// Moves the given parts of the bin back into the main view, and records them (with the
        /// transform they had in the bin) as the parts removed from the bin.
        /// </summary>
        private void InsertSelectedPartsToMainViewport(IHierarchyNodeCollection nodes, Point mousePoint)
        {
            Precondition.ArgumentNotNull(nodes, "nodes");

            m_NodesRemoved = new Dictionary<IHierarchyPartNode, IMatrix4x4>();
            foreach (IHierarchyNode node in nodes.Values)
            {
                IHierarchyPartNode part = node as IHierarchyPartNode;
                if (part != null && m_Parts.Contains(part))
                {
                    IMatrix4x4 transform = part.Part.WorldTransform.Clone();
                    m_NodesRemoved.Add(part, transform);
                    RemovePartFromViewport(part, transform);
                    m_Parts.Remove(part);
                }
            }
        } // InsertSelectedPartsToMainViewport(IHierarchyNodeCollection nodes, Point mousePoint)
    } // class TaskPartsBin
}
