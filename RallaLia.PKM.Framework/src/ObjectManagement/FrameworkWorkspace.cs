/*
 * Joins a 3D N3D workspace, which holds the scene and the VPixelCube list, with the attachment
 * bookkeeping for parts. The constructor builds a chain: one part classification set feeds the
 * attachment registry. The registry then feeds the attach relationships and the active
 * attachments, and the relationships feed the primary attach relationships. Inserting or removing
 * a workspace object goes to the N3D workspace first, then optionally to the registry, and then
 * raises WorkspaceObjectMembershipChanged. VPixelCube inserts and removes touch only the N3D
 * workspace and raise nothing. Dispose releases each collaborator and sets its field to null.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.PartClassification;
using RallaLia.Extensibility.KnowledgeObject.Attachments;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Parts;

using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;

using RallaLia.PKM.Diagnostics;

using RallaLia.PKM.Framework.ObjectManagement.Attachments;
using RallaLia.PKM.Framework.ObjectManagement.PartClassification;
using RallaLia.PKM.N3DServices;
using IViewport = RallaLia.Extensibility.N3D.IViewport;

namespace RallaLia.PKM.Framework.ObjectManagement
{
    public class FrameworkWorkspace: IFrameworkWorkspace
    {
        /// <summary>
        /// Raised after each Insert or Remove of an IWorkspaceObject, with this workspace as sender
        /// and empty arguments. It is not raised by VPixelCube calls, Clear or
        /// ReinitializeWorksapce.
        /// </summary>
        public event EventHandler WorkspaceObjectMembershipChanged;

        private IPartClassifications m_PartClassifications;
        public IPartClassifications PartClassifications
        {
            get { return m_PartClassifications; }
        }

        /// <summary>
        /// Kept private: callers reach attachment state only through the relationship and active
        /// attachment objects built on it, and through Insert and Remove.
        /// </summary>
        private FrameworkAttachmentRegistry m_AttachmentRegistry;

        private IAttachRelationships m_AttachRelationships;
        public IAttachRelationships AttachRelationships
        {
            get { return m_AttachRelationships; }
        }

        private IPrimaryAttachRelationships m_PrimaryAttachRelationships;
        public IPrimaryAttachRelationships PrimaryAttachRelationships
        {
            get { return m_PrimaryAttachRelationships; }
        }

        private IActiveAttachments m_ActiveAttachments;
        public IActiveAttachments ActiveAttachments
        {
            get { return m_ActiveAttachments; }
        }

        /// <summary>
        /// Target of every scene, selection and bounding query below; replaced by
        /// ReinitializeWorksapce and set to null by Dispose.
        /// </summary>
        private Workspace m_N3DWorkspace;
        public IScene Pixel3Scene
        {
            get { return m_N3DWorkspace.Pixel3Scene; }
        }

        public System.Collections.IList VPixelCubes
        {
            get { return m_N3DWorkspace.VPixelCubes; }
        }


        /// <summary>
        /// context goes only to ActiveAttachments and is not checked here; client and viewport go
        /// to the N3D workspace. The construction order follows the dependencies: each object is
        /// created after the ones it is given.
        /// </summary>
        public FrameworkWorkspace(IKnowledgeObjectContext context, IClient client, IViewport viewport)
        {
            Precondition.ArgumentNotNull(client, "client");
            Precondition.ArgumentNotNull(viewport, "viewport");

            this.m_PartClassifications = new RallaLia.PKM.Framework.ObjectManagement.PartClassification.PartClassifications();
            this.m_AttachmentRegistry = new FrameworkAttachmentRegistry(m_PartClassifications);
            this.m_AttachRelationships = new AttachRelationships(m_AttachmentRegistry);
            this.m_PrimaryAttachRelationships = new PrimaryAttachRelationships(m_AttachRelationships);
            this.m_ActiveAttachments = new ActiveAttachments(m_AttachmentRegistry, context);
            this.m_N3DWorkspace = new Workspace(client, viewport);
        }

        /// <summary>
        /// Each field is checked for null and set to null after release, so a second call skips
        /// everything. The relationship and active attachment fields are typed by interface, so
        /// they are cast to IDisposable to release them.
        /// </summary>
        public void Dispose()
        {
            if (this.m_PartClassifications != null)
            {
                this.m_PartClassifications.Clear();
                this.m_PartClassifications = null;
            }
            if (this.m_AttachmentRegistry != null)
            {
                this.m_AttachmentRegistry.Dispose();
                this.m_AttachmentRegistry = null;
            }
            if (this.m_AttachRelationships != null)
            {
                ((IDisposable)this.m_AttachRelationships).Dispose();
                this.m_AttachRelationships = null;
            }
            if (this.m_PrimaryAttachRelationships != null)
            {
                ((IDisposable)this.m_PrimaryAttachRelationships).Dispose();
                this.m_PrimaryAttachRelationships = null;
            }
            if (this.m_ActiveAttachments != null)
            {
                ((IDisposable)this.m_ActiveAttachments).Dispose();
                this.m_ActiveAttachments = null;
            }
            if (this.m_N3DWorkspace != null)
            {
                this.m_N3DWorkspace.Dispose();
                this.m_N3DWorkspace = null;
            }
        }


        #region IWorkspace Members

        public void Insert(IVPixelCube vpc)
        {
            Precondition.ArgumentNotNull(vpc, "vpc");
            this.m_N3DWorkspace.Insert(vpc);
        }

        /// <summary>
        /// Attachment info is registered by default only when the object is an IPart; other
        /// workspace objects are added to the scene alone.
        /// </summary>
        public void Insert(IWorkspaceObject workspaceObject)
        {
            Precondition.ArgumentNotNull(workspaceObject, "workspaceObject");
            Insert(workspaceObject, workspaceObject is IPart);
        }

        /// <summary>
        /// The object is placed in the N3D workspace before it is registered, and the event fires
        /// last so handlers see both updates.
        /// </summary>
        public void Insert(IWorkspaceObject workspaceObject, bool addAttachmentInfo)
        {
            Precondition.ArgumentNotNull(workspaceObject, "workspaceObject");

            this.m_N3DWorkspace.Insert(workspaceObject);

            if (addAttachmentInfo)
            {
                this.m_AttachmentRegistry.RegisterWorkspaceObject(workspaceObject);
            }

            RaiseWorkspaceObjectMembershipChanged();
        }

        public void Remove(IVPixelCube vpc)
        {
            Precondition.ArgumentNotNull(vpc, "vpc");
            m_N3DWorkspace.Remove(vpc);
        }

        /// <summary>
        /// Unlike the one-argument Insert, this always asks the registry to unregister, whatever
        /// the object's type.
        /// </summary>
        public void Remove(IWorkspaceObject workspaceObject)
        {
            Precondition.ArgumentNotNull(workspaceObject, "workspaceObject");
            Remove(workspaceObject, true);
        }

        public void Remove(IWorkspaceObject workspaceObject, bool removeAttachmentInfo)
        {
            Precondition.ArgumentNotNull(workspaceObject, "workspaceObject");

            this.m_N3DWorkspace.Remove(workspaceObject);

            if (removeAttachmentInfo)
            {
                this.m_AttachmentRegistry.UnregisterWorkspaceObject(workspaceObject);
            }

            RaiseWorkspaceObjectMembershipChanged();
        }

        public bool Contains(IWorkspaceObject workspaceObject)
        {
            return this.m_N3DWorkspace.Contains(workspaceObject);
        }

        /// <summary>
        /// Stops at the first object not contained; an empty list returns true.
        /// </summary>
        public bool ContainsRange(IList<IWorkspaceObject> workspaceObjects)
        {
            Precondition.ArgumentNotNull(workspaceObjects, "workspaceObjects");
            foreach (IWorkspaceObject obj in workspaceObjects)
            {
                if (!Contains(obj))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Only IHierarchyPartNode entries are checked, by their Part; other node kinds are
        /// skipped, so a collection with no part nodes returns true.
        /// </summary>
        public bool ContainsRange(IHierarchyNodeCollection nodes)
        {
            Precondition.ArgumentNotNull(nodes, "nodes");

            foreach (IHierarchyNode node in nodes.Values)
            {
                IHierarchyPartNode partNode = node as IHierarchyPartNode;

                if (partNode != null && Contains(partNode.Part) == false)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Empties only the N3D workspace; the attachment registry is left as is and no membership
        /// event is raised.
        /// </summary>
        public void Clear()
        {
            this.m_N3DWorkspace.Clear();
        }

        public IWorkspaceObject SelectWorkspaceObject(Point screenLocation)
        {
            Precondition.ArgumentNotNull(screenLocation, "screenLocation");
            // After Dispose the field is null, and this overload reports that as
            // ObjectDisposedException.
            if (this.m_N3DWorkspace == null)
            {
                throw new ObjectDisposedException("m_N3DWorkspace");
            }
            return this.m_N3DWorkspace.SelectWorkspaceObject(screenLocation);
        }

        /// <summary>
        /// pointOnWorkspaceObject is filled by the N3D workspace's hit test at the same screen
        /// location.
        /// </summary>
        public IWorkspaceObject SelectWorkspaceObject(Point screenLocation, out IPoint3D pointOnWorkspaceObject)
        {
            Precondition.ArgumentNotNull(screenLocation, "screenLocation");
            return this.m_N3DWorkspace.SelectWorkspaceObject(screenLocation, out pointOnWorkspaceObject);
        }

        public IRect2D GetBoundingRectangle(IWorkspaceObject workspaceObject)
        {
            Precondition.ArgumentNotNull(workspaceObject, "workspaceObject");
            return this.m_N3DWorkspace.GetBoundingRectangle(workspaceObject);
        }

        /// <summary>
        /// Requires a live N3D workspace, because the replacement is built from the current one
        /// together with the new client and viewport; the attachment objects are kept.
        /// </summary>
        public void ReinitializeWorksapce(IClient client, IViewport viewport)
        {
            Invariant.ObjectNotNull(m_N3DWorkspace, "m_N3DWorkspace");
            Precondition.ArgumentNotNull(client, "client");
            Precondition.ArgumentNotNull(viewport, "viewport");
            this.m_N3DWorkspace = new Workspace(m_N3DWorkspace, client, viewport);
        }

        #endregion

        #region Workspace object event handling methods

        private void RaiseWorkspaceObjectMembershipChanged()
        {
            // Copying the delegate to a local keeps the null check and the call on the same
            // handler list even if a handler unsubscribes in between.
            EventHandler handler = this.WorkspaceObjectMembershipChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        #endregion
    }
}
