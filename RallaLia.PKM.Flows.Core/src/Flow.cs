/*
 * Holds a flow's vertices in order and funnels every change into one Modified event.
 * HandleModified is subscribed to the flow's own style and to each vertex while it is in the list,
 * so moving or restyling a vertex also marks the flow modified. Every addition passes through
 * Insert, which checks the vertex, subscribes to it and raises VertexAdded; Delete drops that
 * subscription between VertexDeleting and VertexDeleted. InsertVertexBeside derives a new vertex's
 * location from its neighbours, and TransitionIndicatorColors spreads a colour gradient over
 * vertices in flow order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using RallaLia.Extensibility.Events;
using RallaLia.Extensibility.KnowledgeObject.Flows;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Flows.Core.Utilities;

namespace RallaLia.PKM.Flows.Core
{
    /// <summary>
    /// A named path through the model: an ordered list of vertices, each consecutive pair forming
    /// an edge, with a style that its vertices fall back on. Renaming, restyling and changes to the
    /// vertices mark it modified; showing or hiding it does not.
    /// </summary>
    public sealed class Flow : Modifiable, IFlow
    {
        /// <summary>
        /// Fixed at construction; the one-argument constructor supplies a fresh Guid, so only the
        /// two-argument one can give a flow a known id.
        /// </summary>
        private readonly Guid m_Id;
        /// <summary>
        /// Order matters: vertex i and vertex i+1 form an edge, so n vertices give n-1 edges.
        /// </summary>
        private readonly List<IFlowVertex> m_Vertices = new List<IFlowVertex>();
        private readonly FlowVisualizationStyle m_VisualizationStyle = new FlowVisualizationStyle();
        private string m_Name;
        private bool m_Visible = true;
        /// <summary>
        /// Starts false, while Visible starts true.
        /// </summary>
        private bool m_IsPathVisible;

        public Flow(string name) : this(Guid.NewGuid(), name)
        {
        }

        public Flow(Guid id, string name)
        {
            Precondition.ArgumentNotNull(name, "name");
            m_Id = id;
            m_Name = name;
            // Restyling the flow reaches HandleModified this way and so raises the flow's
            // Modified.
            m_VisualizationStyle.Modified += HandleModified;
        }

        #region Miscellaneous

        /// <summary>
        /// True while some vertex is not yet selected.
        /// </summary>
        public bool CanSelectAllVertices
        {
            // Exists on an empty list is false, so a flow without vertices never offers
            // select-all.
            get { return m_Vertices.Exists(vertex => !vertex.IsSelected); }
        }

        public bool HasOneOrMoreEdges
        {
            get { return m_Vertices.Count >= 2; }
        }

        public Guid Id
        {
            get { return m_Id; }
        }

        public bool IsPathVisible
        {
            get { return m_IsPathVisible; }
            // Raises IsPathVisibleChanged with the new value only when it differs, and never
            // Modified.
            set { SetAndRaise(value, ref m_IsPathVisible, IsPathVisibleChanged); }
        }

        public string Name
        {
            get { return m_Name; }
            set
            {
                // Saved flows need a name (FlowData refuses an empty one), so it is refused here.
                Precondition.ArgumentNotNull(value, "value");
                Precondition.ArgumentNotEmpty(value, "value");
                // Renamed carries (old name, new name) and is followed by Modified; assigning the
                // current name does nothing.
                SetAndRaiseWithModified(value, ref m_Name, Renamed);
            }
        }

        public bool Visible
        {
            get { return m_Visible; }
            set { SetAndRaise(value, ref m_Visible, VisibleChanged); }
        }

        #endregion

        #region Collection

        public IEnumerable<IFlowVertex> Vertices
        {
            // A read-only wrapper over the live list, so callers see later inserts and deletes but
            // cannot make them except through Insert and Delete.
            get { return m_Vertices.AsReadOnly(); }
        }

        public void AppendVertex(IPoint3D location)
        {
            // The vertex is made with this flow as its parent, which is what Insert's ownership
            // check requires.
            AppendVertex(new FlowVertex(this, location));
        }

        public void AppendVertex(IFlowVertex flowVertex)
        {
            // Inserting at index Count appends, so appended vertices get the same checks,
            // subscription and events as inserted ones.
            Insert(m_Vertices.Count, flowVertex);
        }

        public void Delete(IFlowVertex flowVertex)
        {
            Precondition.ArgumentNotNull(flowVertex, "flowVertex");
            Precondition.Argument(m_Vertices.Contains(flowVertex), "The vertex must belong to this flow.");
            // Raised before removal, so handlers still find the vertex in Vertices; VertexDeleted
            // afterwards carries no vertex.
            Event.Raise(this, VertexDeleting, flowVertex);
            m_Vertices.Remove(flowVertex);
            // Without this, later moves of the removed vertex would still mark this flow modified.
            flowVertex.Modified -= HandleModified;
            Event.Raise(this, VertexDeleted);
            OnModified();
        }

        public void Insert(int index, IFlowVertex flowVertex)
        {
            Precondition.ArgumentNotNull(flowVertex, "flowVertex");
            // A vertex built for another flow is refused, which is why copies go through a vertex
            // duplicator given the new parent.
            Precondition.Argument(flowVertex.Flow == this, "The vertex must have been made for this flow.");
            // Index equal to Count is allowed and means append.
            Precondition.ArgumentRange(index >= 0 && index <= m_Vertices.Count, "index");
            m_Vertices.Insert(index, flowVertex);
            flowVertex.Modified += HandleModified;
            Event.Raise(this, VertexAdded, flowVertex);
            OnModified();
        }

        /// <summary>
        /// The new vertex goes halfway along the edge to the next vertex; after the last vertex it
        /// goes half the last edge further on.
        /// </summary>
        public void InsertVertexAfter(IFlowVertex flowVertex, I3DPrimitivesFactory primitivesFactory)
        {
            InsertVertexBeside(flowVertex, +1, primitivesFactory);
        }

        /// <summary>
        /// The new vertex goes halfway along the edge from the previous vertex; before the first
        /// vertex it goes half the first edge back.
        /// </summary>
        public void InsertVertexBefore(IFlowVertex flowVertex, I3DPrimitivesFactory primitivesFactory)
        {
            InsertVertexBeside(flowVertex, -1, primitivesFactory);
        }

        public void SelectAllVertices()
        {
            // Loops over a snapshot, so an IsSelectedChanged handler that adds or deletes vertices
            // does not break the enumeration.
            foreach (IFlowVertex vertex in m_Vertices.ToArray())
            {
                vertex.IsSelected = true;
            }
        }

        public void TransitionAllVerticesIndicatorColors(Color startColor, Color endColor)
        {
            TransitionIndicatorColors(m_Vertices, startColor, endColor);
        }

        public void TransitionSelectedVerticesIndicatorColors(Color startColor, Color endColor)
        {
            // FindAll keeps flow order, so the first selected vertex gets the start colour even if
            // earlier vertices are unselected.
            TransitionIndicatorColors(m_Vertices.FindAll(vertex => vertex.IsSelected), startColor, endColor);
        }

        #endregion

        #region Events

        public event EventHandler<EventArgs<bool>> IsPathVisibleChanged;
        public event EventHandler<EventArgs<string, string>> Renamed;
        public event EventHandler<EventArgs<IFlowVertex>> VertexAdded;
        public event EventHandler<EventArgs<IFlowVertex>> VertexDeleting;
        public event EventHandler VertexDeleted;
        public event EventHandler<EventArgs<bool>> VisibleChanged;

        #endregion

        #region Dependent Objects

        public IFlowVisualizationStyle VisualizationStyle
        {
            get { return m_VisualizationStyle; }
        }

        #endregion

        private void InsertVertexBeside(IFlowVertex flowVertex, int direction, I3DPrimitivesFactory primitivesFactory)
        {
            Precondition.ArgumentNotNull(flowVertex, "flowVertex");
            Precondition.ArgumentNotNull(primitivesFactory, "primitivesFactory");
            // Both branches below read a second vertex, so a flow needs at least two.
            Precondition.Check(HasOneOrMoreEdges, "A vertex can only be inserted into a flow with at least one edge.");
            int index = m_Vertices.IndexOf(flowVertex);
            Precondition.Argument(index >= 0, "The vertex must belong to this flow.");

            IPoint3D anchor = flowVertex.Location;
            int neighbourIndex = index + direction;
            IPoint3D location;
            // Neighbour on the requested side exists: take the midpoint, e.g. anchor (0,0,0) and
            // neighbour (4,2,0) give (2,1,0).
            if (neighbourIndex >= 0 && neighbourIndex < m_Vertices.Count)
            {
                IPoint3D neighbour = m_Vertices[neighbourIndex].Location;
                location = primitivesFactory.CreatePoint3D((anchor.X + neighbour.X) / 2, (anchor.Y + neighbour.Y) / 2, (anchor.Z + neighbour.Z) / 2);
            }
            else
            {
                // At the end of the list the vertex on the other side is used to extend the edge
                // half its length outward, e.g. last vertex (4,0,0) after (2,0,0) gives (5,0,0).
                IPoint3D previous = m_Vertices[index - direction].Location;
                location = primitivesFactory.CreatePoint3D(anchor.X + (anchor.X - previous.X) / 2, anchor.Y + (anchor.Y - previous.Y) / 2, anchor.Z + (anchor.Z - previous.Z) / 2);
            }
            // After inserts at index+1; before inserts at index, which pushes the anchor one place
            // on.
            Insert(direction > 0 ? index + 1 : index, new FlowVertex(this, location));
        }

        /// <summary>
        /// The first vertex gets the start colour, the last the end colour, and those between a
        /// colour evenly in between, alpha included.
        /// </summary>
        private static void TransitionIndicatorColors(IList<IFlowVertex> vertices, Color startColor, Color endColor)
        {
            int count = vertices.Count;
            for (int i = 0; i < count; i++)
            {
                // t runs from 0 to 1 across the list; a single vertex takes t=0 to avoid dividing
                // by zero, and an empty list skips the loop.
                double t = (count == 1) ? 0d : (double)i / (count - 1);
                vertices[i].VisualizationStyle.IndicatorColor = Color.FromArgb(
                    Interpolate(startColor.A, endColor.A, t),
                    Interpolate(startColor.R, endColor.R, t),
                    Interpolate(startColor.G, endColor.G, t),
                    Interpolate(startColor.B, endColor.B, t));
            }
        }

        private static int Interpolate(byte start, byte end, double t)
        {
            // Example: start 0, end 255, t=0.5 gives 127.5, rounded away from zero to 128. With t
            // in [0,1] the result stays within 0 to 255.
            return (int)Math.Round(start + (end - start) * t, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Shared by the flow's style and every vertex in the list, so any of them marks the flow
        /// modified.
        /// </summary>
        private void HandleModified(object sender, EventArgs e)
        {
            OnModified();
        }
    }
}
