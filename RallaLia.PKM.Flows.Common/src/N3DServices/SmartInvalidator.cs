/*
 * Collects workspace objects whose appearance changed and later turns them into one screen
 * rectangle to repaint. PendInvalidation adds an object to a pending set and raises
 * HasPendingInvalidations only when that set goes from empty to one entry. TakeInvalidationRegion
 * then unions each pending object's previous and current bounding rectangles, clipped to the given
 * size, and empties the set, so the next pend raises the event again. Previous rectangles are
 * remembered per object name across takes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Flows.Core.Utilities;

namespace RallaLia.PKM.Flows.Common.N3DServices
{
    internal sealed class SmartInvalidator
    {
        public event EventHandler HasPendingInvalidations;

        public void PendInvalidation(IWorkspaceObject workspaceObject)
        {
            Precondition.ArgumentNotNull(workspaceObject, "workspaceObject");

            int previousInvalidationCount = m_InvalidationList.Count;

            // The dictionary acts as a set: pending the same object twice leaves one entry, and
            // the count check below stays false.
            m_InvalidationList[workspaceObject] = workspaceObject;

            if (previousInvalidationCount == 0 && m_InvalidationList.Count == 1)
            {
                Event.Raise(this, HasPendingInvalidations);
            }
        }

        public Rectangle TakeInvalidationRegion(IFrameworkWorkspace workspace, System.Drawing.Size size)
        {
            Precondition.ArgumentNotNull(workspace, "workspace");

            if (m_InvalidationList.Count == 0)
            {
                return Rectangle.Empty;
            }

            int minLeft = int.MaxValue;
            int minTop = int.MaxValue;
            int maxRight = int.MinValue;
            int maxBottom = int.MinValue;

            // Both where each object was at the last take and where it is now are added, so the
            // repaint covers the area it left and the one it entered. Example: last
            // (10,10)-(50,50), now (40,40)-(80,80), size 100×100 gives a region at (10,10) of
            // 70×70.
            foreach (IWorkspaceObject workspaceObject in m_InvalidationList.Values)
            {
                string name = workspaceObject.Name;
                IRect2D lastBoundingRectangle;
                if (m_LastBoundingRectangleByWorkspaceObjectName.TryGetValue(name, out lastBoundingRectangle))
                {
                    Add(lastBoundingRectangle, ref minLeft, ref minTop, ref maxRight, ref maxBottom, size);
                }

                IRect2D boundingRectangle = workspace.GetBoundingRectangle(workspaceObject);
                Add(boundingRectangle, ref minLeft, ref minTop, ref maxRight, ref maxBottom, size);
                // Stored so that the next take knows this position as the old one.
                m_LastBoundingRectangleByWorkspaceObjectName[name] = boundingRectangle;
            }

            m_InvalidationList.Clear();

            return new Rectangle(minLeft, minTop, maxRight - minLeft, maxBottom - minTop);
        }

        private static void Add(IRect2D boundingRectangle,
                                ref int minLeft, ref int minTop, ref int maxRight, ref int maxBottom,
                                System.Drawing.Size size)
        {
            // Rectangles lying entirely outside 0..size are ignored; partly visible ones are
            // clamped, e.g. a left edge at -20 gives minLeft 0.
            if (boundingRectangle.Left > size.Width || boundingRectangle.Top > size.Height ||
                boundingRectangle.Right < 0 || boundingRectangle.Bottom < 0)
            {
                return;
            }

            if (minLeft > boundingRectangle.Left)
            {
                minLeft = Math.Max(0, boundingRectangle.Left);
            }

            if (minTop > boundingRectangle.Top)
            {
                minTop = Math.Max(0, boundingRectangle.Top);
            }

            if (maxRight < boundingRectangle.Right)
            {
                maxRight = Math.Min(size.Width, boundingRectangle.Right);
            }

            if (maxBottom < boundingRectangle.Bottom)
            {
                maxBottom = Math.Min(size.Height, boundingRectangle.Bottom);
            }
        }

        private readonly Dictionary<IWorkspaceObject, IWorkspaceObject> m_InvalidationList = new Dictionary<IWorkspaceObject, IWorkspaceObject>();
        private readonly Dictionary<string, IRect2D> m_LastBoundingRectangleByWorkspaceObjectName = new Dictionary<string, IRect2D>();
    }
}
