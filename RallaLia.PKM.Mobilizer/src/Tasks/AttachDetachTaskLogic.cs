/*
 * Tracks, for one attach or detach task step, which of the step's parts still await the required
 * operation, and raises events as workspace actions move parts toward or away from that goal. The
 * constructor fills a map from part ID to a pending flag, with every flag set to true. The three
 * notification methods flip these flags and report each success or undo through
 * TaskStepOperationSucceeded or TaskStepOperationUnsucceeded. Only a success re-checks the step,
 * and once no flag is true TaskStepCompleted fires. IsPartRelatedToStep gates every notification,
 * so unrelated parts change nothing.
 */
using System;
using System.Collections.Generic;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Parts;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.Extensibility.Plugins.Tasks;
using RallaLia.PKM.Mobilizer.Parts;
using RallaLia.Viewer.Extensibility.Tasks;

namespace RallaLia.PKM.Mobilizer.Tasks
{
    /// <summary>
    /// Attach/Detach task logic
    /// </summary>
    internal class AttachDetachTaskLogic : IDisposable
    {
        #region Datamembers
        private AttachDetachStep m_Step;
        private IKnowledgeObjectContext m_Context;
        /// <summary>
        /// Keyed by part ID, or for a locked node by the ID of the part built from its locked
        /// assembly root. True means the step's operation on that part is still pending, and false
        /// means it is done.
        /// </summary>
        private Dictionary<string, bool> m_StepPartNodes = new Dictionary<string, bool>();
        #endregion

        #region Constructor & destructor
        public AttachDetachTaskLogic(ITaskStep step, IKnowledgeObjectContext context)
        {
            Precondition.ArgumentNotNull(step, "step");
            Precondition.ArgumentNotNull(context, "context");
            Invariant.Check(step is AttachDetachStep, "Unsupported step type");

            m_Step = step as AttachDetachStep;

            m_Context = context;

            // Populating must come before AdjustTaskState, which reads the map. An empty map
            // counts as complete, but no handler can be subscribed during construction, so
            // TaskStepCompleted has no listener here.
            PopulateStepNodes();
            AdjustTaskState();
        }
        #endregion

        #region Events
        public event EventHandler TaskStepCompleted;
        public event TaskStepOperationSucceededHandler TaskStepOperationSucceeded;
        public event TaskStepOperationUnsucceededHandler TaskStepOperationUnsucceeded;
        #endregion

        #region Helpers
        /// <summary>
        /// For a Detach step, binning a tracked part marks it done; a change from pending reports
        /// success and re-checks completion. For an Attach step the flag becomes pending again, and
        /// a part that had been attached is reported as unsucceeded.
        /// </summary>
        public void PartPutInBin(ITaskPart part)
        {
            if (IsPartRelatedToStep(((Part)part).UnderlyingNode))
            {
                if (m_StepPartNodes.ContainsKey(part.ID))
                {
                    bool previousValue = m_StepPartNodes[part.ID];
                    bool newValue = m_Step.ActionType != StepType.Detach;
                    m_StepPartNodes[part.ID] = newValue;

                    if (newValue && !previousValue)
                    {
                        OnOperationUnsucceeded(part);
                    }
                    else if (!newValue)
                    {
                        if (previousValue)
                        {
                            OnOperationSucceeded(part);
                            this.AdjustTaskState();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Reverts a completed part to pending whatever the step type and reports it as
        /// unsucceeded. A part that is already pending raises no event, and completion is not
        /// re-checked because a revert only moves away from it.
        /// </summary>
        public void PartDetachedInWorkspace(ITaskPart part)
        {
            var points = ((Part)part).UnderlyingNode;
            if (IsPartRelatedToStep(points) && m_StepPartNodes.ContainsKey(part.ID))
            {
                bool previousValue = m_StepPartNodes[part.ID];
                if (!previousValue)
                {
                    m_StepPartNodes[part.ID] = true;
                    OnOperationUnsucceeded(part);
                }
            }
        }
        /// <summary>
        /// Mirror of PartPutInBin: attaching completes a part of an Attach step and reopens a part
        /// of a Detach step.
        /// </summary>
        public void PartAttached(ITaskPart part)
        {
            if (IsPartRelatedToStep(((Part)part).UnderlyingNode))
            {
                if (m_StepPartNodes.ContainsKey(part.ID))
                {
                    bool previousValue = m_StepPartNodes[part.ID];
                    bool newValue = m_Step.ActionType != StepType.Attach;
                    m_StepPartNodes[part.ID] = newValue;

                    if (newValue && !previousValue)
                    {
                        OnOperationUnsucceeded(part);
                    }
                    else if (!newValue)
                    {
                        if (previousValue)
                        {
                            OnOperationSucceeded(part);
                            // Example: an Attach step with {A:true, B:true}. Attaching A gives
                            // {A:false, B:true}, which is not complete; attaching B then leaves no
                            // true value, and TaskStepCompleted fires.
                            AdjustTaskState();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Collects candidate IDs for the node and returns true if any of them is tracked for the
        /// step's action. Branch and locked nodes map to the ID of the part created from their
        /// locked assembly root, matching how PopulateStepNodes keys locked parts. For an Attach
        /// step, a classified part stands for every unlocked part in its classification. The
        /// callers still require part.ID itself to be a key before changing anything.
        /// </summary>
        public bool IsPartRelatedToStep(IHierarchyNode part)
        {
            IList<string> ids = new List<string>();
            if (part is IHierarchyBranchNode || part.IsLocked)
            {
                ids.Add(RallaLia.PKM.Mobilizer.Parts.Part.Create(part.LockedAssemblyRoot).ID);
            }
            else if (m_Step.ActionType == StepType.Attach
                && ((IHierarchyPartNode)part).Part.IsClassified)
            {
                foreach (IPart item in m_Context.PartClassifications.GetParts(((IHierarchyPartNode)part).Part.Classification))
                {
                    if (!item.AssociatedHierarchyNode.IsLocked)
                    {
                        ids.Add(item.ID);
                    }
                }
            }
            else
            {
                ids.Add(part.ID);
            }
            foreach (string id in ids)
            {
                if ((m_Step.ActionType == StepType.Attach && ShouldAttachPart(id)) || (m_Step.ActionType == StepType.Detach && ShouldDetachPart(id)))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            if (m_StepPartNodes != null)
            {
                m_StepPartNodes.Clear();
                m_StepPartNodes = null;
            }
            this.m_Step = null;
            this.m_Context = null;
        }

        #endregion

        #region Methods
        /// <summary>
        /// Both helpers return true only when the step's action matches and the ID is tracked.
        /// </summary>
        private bool ShouldAttachPart(string partID)
        {
            if (m_Step != null
                && m_Step.ActionType == StepType.Attach && m_StepPartNodes.ContainsKey(partID))
            {
                return true;
            }

            return false;
        }
        private bool ShouldDetachPart(string partID)
        {
            if (m_Step != null
                && m_Step.ActionType == StepType.Detach && m_StepPartNodes.ContainsKey(partID))
            {
                return true;
            }

            return false;
        }
        private void OnStepCompleted()
        {
            Precondition.ObjectNotNull(m_Step, "m_Step");

            if (TaskStepCompleted != null)
            {
                TaskStepCompleted(this, EventArgs.Empty);
            }
        }
        private void OnOperationSucceeded(ITaskPart part)
        {
            Precondition.ArgumentNotNull(part, "part");
            if (TaskStepOperationSucceeded != null)
            {
                TaskStepOperationSucceeded(part);
            }
        }
        private void OnOperationUnsucceeded(ITaskPart part)
        {
            Precondition.ArgumentNotNull(part, "part");
            if (TaskStepOperationUnsucceeded != null)
            {
                TaskStepOperationUnsucceeded(part);
            }
        }
        private void AdjustTaskState()
        {
            Precondition.ObjectNotNull(m_Step, "m_Step");
            Precondition.ObjectNotNull(m_StepPartNodes, "m_StepPartNodes");

            if (IsActiveStepCompleted())
            {
                OnStepCompleted();
            }
        }
        /// <summary>
        /// True when no flag is pending, so an empty map counts as complete.
        /// </summary>
        private bool IsActiveStepCompleted()
        {
            foreach (bool status in m_StepPartNodes.Values)
            {
                if (status)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Duplicate keys are skipped, so nodes that resolve to the same ID share one entry.
        /// </summary>
        private void PopulateStepNodes()
        {
            m_StepPartNodes.Clear();
            foreach (IHierarchyNode step in m_Step.Parts.Values)
            {
                string id = step.ID;

                if (step.IsLocked)
                    id = RallaLia.PKM.Mobilizer.Parts.Part.Create(step.LockedAssemblyRoot).ID;

                if (!m_StepPartNodes.ContainsKey(id))
                {
                    m_StepPartNodes.Add(id, true);
                }
            }
        }
        #endregion
    }
}
