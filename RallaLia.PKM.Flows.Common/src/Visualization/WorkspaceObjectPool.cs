/*
 * Recycles workspace objects so each is inserted into the workspace once and then reused. Borrow
 * pops an idle object from a stack or, when none is idle, builds a new one with the builder, hides
 * it and inserts it, unwrapping IWrappedWorkspaceObject instances so the inner object is what the
 * workspace receives. Return hides the object and pushes it back for the next Borrow.
 */
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Flows.Common.N3DServices;
using RallaLia.PKM.Flows.Common.Visualization.WorkspaceObjectBuilders;
using System.Collections.Generic;

namespace RallaLia.PKM.Flows.Common.Visualization
{
    internal sealed class WorkspaceObjectPool
    {
        private readonly IWorkspace m_Workspace;
        private readonly IWorkspaceObjectBuilder m_Builder;
        private readonly I3DFactory m_Factory;
        /// <summary>
        /// Holds only returned, hidden objects; borrowed ones are not tracked, and the pool never
        /// removes them from the workspace or disposes them.
        /// </summary>
        private readonly Stack<IWorkspaceObject> m_Objects = new Stack<IWorkspaceObject>();

        public WorkspaceObjectPool(IWorkspace workspace, IWorkspaceObjectBuilder builder, I3DFactory factory)
        {
            Precondition.ArgumentNotNull(workspace, "workspace");
            Precondition.ArgumentNotNull(builder, "builder");
            Precondition.ArgumentNotNull(factory, "factory");

            m_Workspace = workspace;
            m_Builder = builder;
            m_Factory = factory;
        }

        public IWorkspaceObject Borrow()
        {
            if (m_Objects.Count == 0)
            {
                //build the workspace object that will be available for borrow
                var borrowable = m_Builder.Build(m_Factory);
                borrowable.Visible = false;

                //extract that wrapped WorkspaceObject and insert it into the workspace
                var workspaceObject = borrowable is IWrappedWorkspaceObject ? ((IWrappedWorkspaceObject)borrowable).WrappedWorkspaceObject : borrowable;
                // Only newly built objects are inserted; popped ones were inserted when first
                // built, so they are not inserted again.
                m_Workspace.Insert(workspaceObject);

                return borrowable;
            }
            else
            {
                return m_Objects.Pop();
            }
        }

        public void Return(IWorkspaceObject workspaceObject)
        {
            Precondition.ArgumentNotNull(workspaceObject, "workspaceObject");

            // Hiding here means a borrower must set Visible itself, as
            // VertexVisualizationController does after positioning its handle.
            workspaceObject.Visible = false;
            m_Objects.Push(workspaceObject);
        }
    }
}
