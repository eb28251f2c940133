/*
 * Template for undoable attachment changes: subclasses name the parts they affect and make the
 * change, and this base records and restores the parts' attachment state around that change.
 * Commit takes each affected part's attachment parent, location and relative transform from the
 * context's ActiveAttachments, then calls Apply. Rollback first calls the subclass's Restore, then
 * reattaches or detaches each recorded part and resets its transform. Commit and Rollback must
 * alternate, starting with Commit, as m_Committed enforces through CanCommit and CanRollback.
 * RaiseDefaultAttachmentChanged lets subclasses announce new default parents on the context's
 * event hub.
 */
using System.Collections.Generic;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Attachments;
using RallaLia.Extensibility.KnowledgeObject.Parts;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;
using RallaLia.Extensibility.Producer.UndoActions;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;

namespace RallaLia.PKM.JulietApplication.UndoRedo.Attachments
{
    /// <summary>
    /// Base of the undoable attach actions: before Commit changes anything it records, for each
    /// part it touches, whether and where the part was attached and its relative transform;
    /// Rollback puts every part back as recorded.
    /// </summary>
    internal abstract class AttachmentStateAction : IAtomicAction
    {
        /// <summary>
        /// Recorded state of one part. Parent and Location are both null when the part had no
        /// active attachment.
        /// </summary>
        private sealed class PartState
        {
            public IWorkspaceObject Parent;
            public string Location;
            public IMatrix4x4 RelativeTransform;
        }

        /// <summary>
        /// Keyed by part. It is filled anew on every Commit and read by Rollback.
        /// </summary>
        private readonly Dictionary<IPart, PartState> m_States = new Dictionary<IPart, PartState>();
        /// <summary>
        /// False before the first Commit and after each Rollback, true after a Commit.
        /// </summary>
        private bool m_Committed;

        protected AttachmentStateAction(IKnowledgeObjectContext context)
        {
            Precondition.ArgumentNotNull(context, "context");
            Context = context;
        }

        protected IKnowledgeObjectContext Context { get; private set; }

        public abstract string Description { get; }

        public bool CanCommit
        {
            get { return !m_Committed; }
        }

        public bool CanRollback
        {
            get { return m_Committed; }
        }

        public void Commit()
        {
            Precondition.Check(CanCommit, "Cannot commit the action.");

            // Clearing drops the record of an earlier commit, so a redo after an undo records the
            // state current at the redo.
            m_States.Clear();
            foreach (IPart part in AffectedParts())
            {
                // Null entries come from subclasses that cast with "as". A part listed twice is
                // recorded once, with its state at the first sighting.
                if (part != null && !m_States.ContainsKey(part))
                {
                    IActiveAttachment attachment = Context.ActiveAttachments.GetAttachment(part);
                    m_States.Add(part, new PartState
                    {
                        Parent = attachment != null ? attachment.Parent : null,
                        Location = attachment != null ? attachment.Location : null,
                        RelativeTransform = part.RelativeTransform.Clone()
                    });
                }
            }
            // Apply runs only after every state is recorded, so the record holds the parts as they
            // were before the change. m_Committed is set only if Apply returns without throwing.
            Apply();
            m_Committed = true;
        }

        public void Rollback()
        {
            Precondition.Check(CanRollback, "Cannot rollback the action.");

            // Restore runs before the per-part loop, so the recorded attachments and transforms
            // are set last and override whatever Restore changed for those parts.
            Restore();
            foreach (KeyValuePair<IPart, PartState> entry in m_States)
            {
                // A recorded parent means the part was attached, so it is attached again to that
                // parent and location. With no recorded parent, a part that is now attached is
                // detached, and one that is not attached is left alone.
                if (entry.Value.Parent != null)
                {
                    Context.ActiveAttachments.Attach(entry.Key, entry.Value.Parent, entry.Value.Location);
                }
                else if (Context.ActiveAttachments.IsAttached(entry.Key))
                {
                    Context.ActiveAttachments.DetachChild(entry.Key);
                }
                // The transform is set after the attachment, so the recorded relative transform is
                // the one that remains.
                entry.Key.RelativeTransform = entry.Value.RelativeTransform.Clone();
            }
            m_Committed = false;
        }

        /// <summary>The parts whose attachment the action may change.</summary>
        protected abstract IEnumerable<IPart> AffectedParts();

        /// <summary>Makes the change.</summary>
        protected abstract void Apply();

        /// <summary>Undoes what Apply changed beyond the parts' attachments (none by default).</summary>
        protected virtual void Restore()
        {
        }

        /// <summary>Tells the listeners (the parts tree) the parts' new default parents.</summary>
        protected void RaiseDefaultAttachmentChanged(IDictionary<IWorkspaceObject, IWorkspaceObject> childToParent)
        {
            // The context is cast to IEventAware to get its hub key, and a context that does not
            // implement it throws InvalidCastException here. With no hub for the key, no event is
            // raised.
            EventHub hub = EventHubController.Instance[((IEventAware)Context).EventHubKey];
            if (hub != null)
            {
                hub.Events[typeof(DefaultAttachmentChanged)].Invoke(this,
                    new DefaultAttachmentChanged.Arguments(new DefaultAttachmentChanged.Arguments.Values(childToParent)));
            }
        }
    }
}
