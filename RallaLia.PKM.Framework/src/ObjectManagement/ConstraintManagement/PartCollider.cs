/*
 * Listens on an event hub for part moves, selection changes, context creation and constraint
 * edits, and on each part move decides which physical and animated constraints to switch on or
 * off. A move first shifts the indicators of physical constraints whose static part moved. It then
 * gathers candidate constraints for the selected parts plus the moving part, builds an activation
 * list and a deactivation list, and applies both. The knowledge-object context comes from the
 * ContextCreated event and must be set before any other handler or public refresh runs, because
 * most paths read it. Attach mode, set by callers or switched on for a single move, activates
 * every candidate together and lets physical constraints snap to their static part.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Sound;
using RallaLia.PKM.N3DServices;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.Utility;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using MathUtility = RallaLia.PKM.Framework.Utility.MathLibrary;
using System.Collections;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.N3DServices;
using RallaLia.Extensibility.KnowledgeObject.Parts;
using RallaLia.Extensibility.KnowledgeObject.Attachments;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using TimeSpan = System.TimeSpan;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;
using IViewport = RallaLia.Extensibility.N3D.IViewport;

namespace RallaLia.PKM.Framework.ObjectManagement.ConstraintManagement
{
    /// <summary>
    /// Uses the inherited EventHubKey both to register its listeners and to look up the hub that
    /// receives the display lock, unlock and invalidation events raised here.
    /// </summary>
    public class PartCollider : SimpleEventAwareBase
    {
        /// <summary>
        /// Candidate dictionaries use reference identity, so one constraint object counts once
        /// whatever its own Equals does.
        /// </summary>
        private static readonly IEqualityComparer<IConstraint> s_ConstraintReferenceEqualityComparer = ReferenceEqualityComparer<IConstraint>.Default;
        private IKnowledgeObjectContext m_Context;
		/// <summary>
		/// Used by IsPartWithinConstraintRange: two distances from the constraint axis count as
		/// equal when they differ by at most this amount, so 2.000004 matches 2.0 but 2.00002 does
		/// not.
		/// </summary>
		private static readonly double AxisDistanceTolerance = .00001;
		/// <summary>
		/// Set by BeginAttachMode and EndAttachMode, and also forced on for the length of one move
		/// in OnHierarchyNodeMoved when the moving part is found to be attached.
		/// </summary>
		private bool m_IsAttachMode;
		/// <summary>
		/// Cache keyed by animated constraint ID, true when at least one of its parts is outside
		/// m_MainWorkspace. Entries are added lazily, removed one by one on ConstraintChanged, and
		/// all cleared when the main workspace's membership changes.
		/// </summary>
		private readonly Dictionary<string, bool> m_IsMainWorkspacePartMissingByAnimatedConstraintID = new Dictionary<string, bool>();
		/// <summary>
		/// The workspace whose membership event is currently subscribed;
		/// CannotBeActiveDueToPartsInMainWorkspace swaps it when the primary canvas target changes.
		/// </summary>
		private IFrameworkWorkspace m_MainWorkspace;

		/// <summary>
		/// When false, moves still update indicators, but OnHierarchyNodeMoved returns before any
		/// activation or deactivation.
		/// </summary>
		public bool Enabled { get; set; }

        /// <summary>
        /// Snapshot of selected part nodes, replaced whole on every NodeSelectionUpdated. It is
        /// enumerated as a dictionary's values and looked up by part ID; it starts empty until the
        /// first selection event.
        /// </summary>
        private IHierarchyNodeCollection m_SelectedParts = new HierarchyNodeCollection();
        

        /// <summary>
        /// Enabled starts true. Listeners are registered here, while m_Context stays null until a
        /// ContextCreated event is delivered.
        /// </summary>
        public PartCollider(object eventHubKey)
        {
			Enabled = true;
            Precondition.ArgumentNotNull(eventHubKey, "eventHubKey");
            RegisterForEventNotification(eventHubKey);
        }

         /// <summary>
         /// Drops the context reference after the base class has disposed.
         /// </summary>
         public override void Dispose()
        {
            base.Dispose();
            m_Context = null;
        }

        /// <summary>
        /// While on, ActivateAndDeactivateConstraints activates every remaining candidate instead
        /// of one, and physical constraints may also activate through their static part's snapping
        /// region.
        /// </summary>
        public void BeginAttachMode()
        {
            m_IsAttachMode = true;
        }

        public void EndAttachMode()
        {
            m_IsAttachMode = false;
        }

        /// <summary>
        /// Re-evaluates the given constraints against the primary canvas's target workspace without
        /// any move. Constraints that are neither physical nor animated are skipped. The context
        /// must already be set.
        /// </summary>
        public void RefreshConstraintsActiveState(IEnumerable<IConstraint> constraints)
        {
            Precondition.ArgumentNotNull(constraints, "constraints");
            Invariant.ObjectNotNull(m_Context, "m_Context");

			IFrameworkWorkspace mainWorkspace = m_Context.PrimaryCanvas.TargetWorkspace;
            foreach (IConstraint constraint in constraints)
            {
				// Physical constraints go to the private overload taking an IWorkspace; animated
				// ones go to the public two-argument overload.
				if (constraint is IPhysicalConstraint)
					RefreshConstraintActiveState(constraint as IPhysicalConstraint, mainWorkspace);
				else if (constraint is IAnimatedConstraint)
					RefreshConstraintActiveState(constraint as IAnimatedConstraint, mainWorkspace);
            }
        }

        /// <summary>
        /// Listens for part moves, selection changes, context creation and constraint changes; all
        /// four handlers are instance methods of this object.
        /// </summary>
        protected override void OnRegisterEvents(EventHub eventHub)
        {
            base.OnRegisterEvents(eventHub);

            eventHub.RegisterAsListenerForEvent(
                typeof(HierarchyNodeMoved),
                new HierarchyNodeMoved.Delegate(OnHierarchyNodeMoved));

            eventHub.RegisterAsListenerForEvent(
                typeof(NodeSelectionUpdated),
                new NodeSelectionUpdated.Delegate(OnNodeSelectionUpdated));

            eventHub.RegisterAsListenerForEvent(
                typeof(ContextCreated),
                new ContextCreated.Delegate(OnContextCreated));

            eventHub.RegisterAsListenerForEvent(
                typeof(ConstraintChanged),
                new ConstraintChanged.Delegate(OnConstraintChanged));
        }

        /// <summary>
        /// Removes listeners for the same four event types that OnRegisterEvents adds.
        /// </summary>
        protected override void OnUnregisterEvents(EventHub eventHub)
        {
            base.OnUnregisterEvents(eventHub);

            eventHub.UnRegisterAsListenerForEvent(
                typeof(HierarchyNodeMoved),
                new HierarchyNodeMoved.Delegate(OnHierarchyNodeMoved));

            eventHub.UnRegisterAsListenerForEvent(
                typeof(ContextCreated),
                new ContextCreated.Delegate(OnContextCreated));

            eventHub.UnRegisterAsListenerForEvent(
                typeof(NodeSelectionUpdated), 
                new NodeSelectionUpdated.Delegate(OnNodeSelectionUpdated));

            eventHub.UnRegisterAsListenerForEvent(
                typeof(ConstraintChanged),
                new ConstraintChanged.Delegate(OnConstraintChanged));
        }

        /// <summary>
        /// Overridable enabled test used by both the activation and deactivation passes; the base
        /// version returns the constraint's own Enabled flag.
        /// </summary>
        protected virtual bool IsConstraintEnabled(IConstraint constraint)
        {
            Precondition.ArgumentNotNull(constraint, "constraint");
            return constraint.Enabled;
        }
        /// <summary>
        /// Overridable repaint request that raises InvalidateRegion on this object's hub with the
        /// given screen region.
        /// </summary>
        protected virtual void InvalidateConstraintRegion(IConstraint constraint, IRect2D region)
        {
            Precondition.ArgumentNotNull(constraint, "constraint");
            Precondition.ArgumentNotNull(region, "region");

            EventHub hub = EventHubController.Instance[EventHubKey];
            Invariant.ObjectNotNull(hub, "hub");
            hub.Events[typeof(InvalidateRegion)].Invoke(this, new InvalidateRegion.Arguments(region));
        }

        /// <summary>
        /// Moves a physical constraint's indicator line by relativeMatrix. For a visible constraint
        /// it unions the indicator's bounding rectangle before and after the move, so both the old
        /// and the new position are repainted, all inside a display lock. Hidden constraints only
        /// move the line. A constraint that is not a PhysicalConstraint fails the precondition.
        /// </summary>
        private void RefreshIndicator(IConstraint constraint, IMatrix4x4 relativeMatrix)
        {
            Precondition.ArgumentNotNull(constraint, "constraint");
            Precondition.Check(constraint is PhysicalConstraint, "invalid constraint type");
            Precondition.ArgumentNotNull(relativeMatrix, "relativeMatrix");

            if (constraint.Visible)
            {
                LockDisplay();
                IViewport viewport = m_Context.PrimaryViewport.RenderViewport;

                PhysicalConstraint physicalConstraint = (PhysicalConstraint)constraint;

                // Captured before MoveConstraintLine so the area the indicator leaves is
                // invalidated too.
                IRect2D viewRectangle = viewport.GetBoundingRectangle(physicalConstraint.Indicator);
                physicalConstraint.MoveConstraintLine(relativeMatrix);
                viewRectangle.Union(viewport.GetBoundingRectangle(physicalConstraint.Indicator));

                InvalidateConstraintRegion(constraint, viewRectangle);
                UnlockDisplay();
            }
            else
            {
                PhysicalConstraint physicalConstraint = (PhysicalConstraint)constraint;

                physicalConstraint.MoveConstraintLine(relativeMatrix);
            }
        }

        /// <summary>
        /// Handles each node move: updates indicators, then works out which constraints to activate
        /// and deactivate for the selected parts plus the moving part.
        /// </summary>
        private void OnHierarchyNodeMoved(object sender, HierarchyNodeMoved.Arguments args)
        {
            // With no constraints at all, even the indicator update is skipped.
            if(!m_Context.ConstraintManager.HasConstraints)
                return;

			List<IConstraint> constraintsToActivate = new List<IConstraint>();
			IHierarchyPartNode movingPart = args.ValueObject.Node as IHierarchyPartNode;

			// Runs before the Enabled and viewport checks, so indicators follow a moved static
			// part even when activation is off.
			UpdateConstraintIndicators(movingPart,
				args.ValueObject.OldTransformation, args.ValueObject.NewTransformation);

            // Activation logic runs only when enabled, with the primary viewport active, and when
            // the moved node is a part node.
            if(!Enabled || !m_Context.IsPrimaryViewportActive || !(args.ValueObject.Node is IHierarchyPartNode))
                return;

			// The selection is read through IDictionary to enumerate its values. The moving part
			// is appended when it is not already selected, so a dragged unselected part is still
			// checked.
			ICollection selectedParts = ((IDictionary)m_SelectedParts).Values;
			List<IHierarchyPartNode> partsToCheck = new List<IHierarchyPartNode>(selectedParts.Count + 1);
			foreach (IHierarchyPartNode part in selectedParts)
				partsToCheck.Add(part);
			if (!partsToCheck.Contains(movingPart))
				partsToCheck.Add(movingPart);

			// No candidate constraints means nothing to activate or deactivate.
			IList<IConstraint> constraintsToCheck = FindConstraintsToCheck(partsToCheck);
			if (constraintsToCheck.Count == 0)
				return;

			// Records whether attach mode was switched on here, so the finally block resets only
			// that case and leaves a mode set through BeginAttachMode untouched.
			bool movingPartIsBeingAttached = false;
			try
			{
				IHierarchyPartNode attacheToPart = GetAttachedToPart(movingPart);
				// Attach mode is forced for this move when the part has an active attachment, the
				// parent it is attached to is not among the parts being checked, and IsAttached
				// finds the part at an attach position.
				if (!m_IsAttachMode && attacheToPart != null && !partsToCheck.Contains(attacheToPart) && IsAttached(movingPart))
				{
					movingPartIsBeingAttached = true;
					m_IsAttachMode = true;
				}

				if (m_IsAttachMode)
				{
					// Active physical constraints on the moving part are switched off first,
					// because CheckForConstraintsToActivate only considers inactive ones; this
					// lets them be evaluated again.
					DeactivateActiveExternalConstraintsForPart(constraintsToCheck, movingPart);
				}

				// The activation list is built first because the animated branch of the
				// deactivation pass consults it.
				constraintsToActivate = CheckForConstraintsToActivate(partsToCheck, constraintsToCheck, movingPart,
						args.ValueObject.OldTransformation, args.ValueObject.NewTransformation);

				List<IConstraint> constraintsToDelctivate = CheckForConstraintsToDeactivate(constraintsToCheck, constraintsToActivate);

				ActivateAndDeactivateConstraints(constraintsToActivate, constraintsToDelctivate, movingPart);
			}
			finally
			{
				if (movingPartIsBeingAttached)
				{
					m_IsAttachMode = false;
				}
			}
		}

		/// <summary>
		/// Returns the hierarchy node of the parent this part is actively attached to, or null when
		/// it has no active attachment. The parent is cast to Part to reach its node.
		/// </summary>
		private IHierarchyPartNode GetAttachedToPart(IHierarchyPartNode part)
		{
			Precondition.ArgumentNotNull(part, "part");
			Invariant.ObjectNotNull(m_Context, "m_Context");

			IActiveAttachment attachment = m_Context.ActiveAttachments.GetAttachment(part.Part);
			if (attachment == null)
				return null;

			return (attachment.Parent as Part).AssociatedHierarchyNode;
		}

        private void OnContextCreated(object sender, ContextCreated.Arguments args)
        {
            m_Context = args.ValueObject.KnowledgeObjectContext;
        }

		/// <summary>
		/// Switches off each active PhysicalConstraint whose current or original constrained part
		/// is the given part; other constraint types and inactive ones are left as they are.
		/// </summary>
		private void DeactivateActiveExternalConstraintsForPart(IEnumerable<IConstraint> constraintsToCheck,
			IHierarchyPartNode part)
		{
			Precondition.ArgumentNotNull(constraintsToCheck, "constraintsToCheck");
			Precondition.ArgumentNotNull(part, "part");

			foreach (IConstraint constraint in constraintsToCheck)
			{
				if (constraint.Active)
				{
					PhysicalConstraint physicalConstraint = constraint as PhysicalConstraint;
					if (physicalConstraint != null)
					{
						if (physicalConstraint.ConstrainedPart == part
							|| physicalConstraint.OriginalConstrainedPart == part)
						{
							constraint.Active = false;
						}
					}
				}
			}
		}

		/// <summary>
		/// Raises LockDisplay with null sender and arguments; RefreshIndicator pairs it with
		/// UnlockDisplay.
		/// </summary>
		private void LockDisplay()
		{			
			EventHub hub = EventHubController.Instance[EventHubKey];
			Invariant.ObjectNotNull(hub, "hub");
			hub.Events[typeof(LockDisplay)].Invoke(null, null);
		}

		private void UnlockDisplay()
		{
			EventHub hub = EventHubController.Instance[EventHubKey];
			Invariant.ObjectNotNull(hub, "hub");
			hub.Events[typeof(UnlockDisplay)].Invoke(null, null);
		}

		/// <summary>
		/// Considers only constraints that are enabled and not yet active. Physical constraints are
		/// tested against every part being checked; animated constraints are tested against the
		/// moving part's before and after transforms.
		/// </summary>
		private List<IConstraint> CheckForConstraintsToActivate(IEnumerable<IHierarchyPartNode> selectedParts,
			IEnumerable<IConstraint> constraintsToCheck, IHierarchyPartNode movingPart,
			IMatrix4x4 beforeTransform, IMatrix4x4 afterTransform)
		{
			Precondition.ArgumentNotNull(constraintsToCheck, "constraintsToCheck");
			Precondition.ArgumentNotNull(selectedParts, "selectedParts");
			Precondition.ArgumentNotNull(movingPart, "movingPart");
			Precondition.ArgumentNotNull(beforeTransform, "beforeTransform");
			Precondition.ArgumentNotNull(afterTransform, "afterTransform");

			List<IConstraint> constraintsToActivate = new List<IConstraint>();

			foreach (IConstraint constraint in constraintsToCheck)
			{
				if (IsConstraintEnabled(constraint) && !constraint.Active)
				{
					if (constraint is IPhysicalConstraint)
						RetrieveConstraintsToActivate(selectedParts, constraintsToActivate, constraint as IPhysicalConstraint);
					else if (constraint is IAnimatedConstraint)
						RetrieveConstraintsToActivate(constraintsToActivate, movingPart, constraint as IAnimatedConstraint,
							beforeTransform, afterTransform);
				}
			}

			return constraintsToActivate;
		}

		/// <summary>
		/// Tries each part that is either the constraint's original constrained part or shares its
		/// classification, setting it as ConstrainedPart and testing the snapping region at
		/// ActivationRatio. A miss restores the original part. A hit adds the constraint and stops,
		/// provided both parts are in the active workspace; a hit outside the workspace keeps the
		/// swap and moves on.
		/// </summary>
		private void RetrieveConstraintsToActivate(IEnumerable<IHierarchyPartNode> selectedParts, ICollection<IConstraint> constraintsToActivate,
			IPhysicalConstraint physicalConstraint)
		{
			Precondition.ArgumentNotNull(selectedParts, "selectedParts");
			Precondition.ArgumentNotNull(constraintsToActivate, "constraintsToActivate");
			Precondition.ArgumentNotNull(physicalConstraint, "physicalConstraint");

			PhysicalConstraint physicalConstraintReal = physicalConstraint as PhysicalConstraint;
			bool isSameClassification;
			bool isWithinSnappingRegion;

			IFrameworkWorkspace activeWorkspace = m_Context.PrimaryCanvas.TargetWorkspace;

			foreach (IHierarchyPartNode currentPart in selectedParts)
			{
				// A classification match requires both parts to be classified with equal
				// classifications; an unclassified part can match only by being the original
				// constrained part.
				isSameClassification = (currentPart.Part.IsClassified
					&& physicalConstraintReal.OriginalConstrainedPart.Part.IsClassified
					&& currentPart.Part.Classification.Equals(physicalConstraintReal.OriginalConstrainedPart.Part.Classification));

				if (isSameClassification || currentPart == physicalConstraintReal.OriginalConstrainedPart)
				{
					physicalConstraintReal.ConstrainedPart = currentPart;
					isWithinSnappingRegion = physicalConstraintReal.IsWithinSnappingRegion(
						currentPart, PhysicalConstraint.ActivationRatio);
					if (isWithinSnappingRegion == false)
						physicalConstraintReal.ConstrainedPart = physicalConstraintReal.OriginalConstrainedPart;
					else if (activeWorkspace.Contains(physicalConstraintReal.ConstrainedPart.Part) &&
							activeWorkspace.Contains(physicalConstraintReal.StaticPart.Part))
					{
						constraintsToActivate.Add(physicalConstraintReal);
						break;
					}
				}
			}

			// Outside attach mode the result stands. In attach mode a constraint not yet added is
			// still added when its static part lies within the snapping region.
			if (!m_IsAttachMode)
				return;

			if (!constraintsToActivate.Contains(physicalConstraintReal))
			{
				if (physicalConstraintReal.IsWithinSnappingRegion(physicalConstraintReal.StaticPart, PhysicalConstraint.ActivationRatio))
					constraintsToActivate.Add(physicalConstraintReal);
			}
		}

		/// <summary>
		/// Tests every enabled candidate, active or not. Physical constraints are judged on their
		/// own geometry; animated ones also consult the activation list.
		/// </summary>
		private List<IConstraint> CheckForConstraintsToDeactivate(IEnumerable<IConstraint> constraintsToCheck,
			ICollection<IConstraint> constraintsToActivate)
		{
			Precondition.ArgumentNotNull(constraintsToCheck, "constraintsToCheck");
			
			List<IConstraint> constraintsToDeactivate = new List<IConstraint>();

			foreach (IConstraint constraint in constraintsToCheck)
			{
                if (IsConstraintEnabled(constraint))
                {
                    if (constraint is IPhysicalConstraint)
                        RetrieveConstraintsToDeactivate(constraintsToDeactivate, constraint as IPhysicalConstraint);
                    else if (constraint is IAnimatedConstraint)
                        RetrieveConstraintsToDeactivate(constraintsToActivate, constraintsToDeactivate, constraint as IAnimatedConstraint);
                }
			}

			return constraintsToDeactivate;
		}

		/// <summary>
		/// Marks a physical constraint for deactivation when either part is outside the active
		/// workspace, when a planar one's constrained part leaves the snapping region, or when
		/// another type is outside its end points range. A constraint can be added by more than one
		/// of these tests.
		/// </summary>
		private void RetrieveConstraintsToDeactivate(ICollection<IConstraint> constraintsToDeactivate,
			IPhysicalConstraint physicalConstraint)
		{
			Precondition.ArgumentNotNull(constraintsToDeactivate, "constraintsToDeactivate");
			Precondition.ArgumentNotNull(physicalConstraint, "physicalConstraint");

			PhysicalConstraint physicalConstraintReal = physicalConstraint as PhysicalConstraint;

			IFrameworkWorkspace activeWorkspace = m_Context.PrimaryCanvas.TargetWorkspace;

			if (!activeWorkspace.Contains(physicalConstraintReal.ConstrainedPart.Part) ||
					!activeWorkspace.Contains(physicalConstraintReal.StaticPart.Part))
			{
				constraintsToDeactivate.Add(physicalConstraintReal);
			}

			if (physicalConstraintReal.Type == ConstraintType.Planar)
			{
				// Check if the constrained part is within the snapping region
				if (!physicalConstraintReal.IsWithinSnappingRegion(physicalConstraintReal.ConstrainedPart, PhysicalConstraint.ActivationRatio))
					constraintsToDeactivate.Add(physicalConstraintReal);
			}
			else
			{
				if (!physicalConstraintReal.IsWithinEndPointsRange())
					constraintsToDeactivate.Add(physicalConstraintReal);
			}
			// Outside attach mode, a constraint not already listed is also deactivated when its
			// static part is selected but its constrained part is not, meaning only the static
			// side is among the moved selection.
			if (!m_IsAttachMode && !constraintsToDeactivate.Contains(physicalConstraintReal) &&
				m_SelectedParts.Contains(physicalConstraintReal.StaticPart.ID) &&
				!m_SelectedParts.Contains(physicalConstraintReal.ConstrainedPart.ID))
			{
				constraintsToDeactivate.Add(physicalConstraintReal);
			}
		}

		/// <summary>
		/// Returns without adding when any of the constraint's parts is outside the target
		/// workspace. Otherwise the constraint is added only when this move carries the part into
		/// its start or end pose, which also sets CurrentTime.
		/// </summary>
		private void RetrieveConstraintsToActivate(ICollection<IConstraint> constraintsToActivate, IHierarchyPartNode part,
			IAnimatedConstraint animatedConstraint, IMatrix4x4 beforeTransform, IMatrix4x4 afterTransform)
		{
			Precondition.ArgumentNotNull(constraintsToActivate, "constraintsToActivate");
			Precondition.ArgumentNotNull(part, "part");
			Precondition.ArgumentNotNull(animatedConstraint, "animatedConstraint");
			Precondition.ArgumentNotNull(beforeTransform, "beforeTransform");
			Precondition.ArgumentNotNull(afterTransform, "afterTransform");
			Invariant.ObjectNotNull(m_Context, "m_Context");

			foreach (IHierarchyPartNode currentPart in animatedConstraint.Parts.Values)
			{
				if (m_Context.PrimaryCanvas.TargetWorkspace.Contains(currentPart.Part) == false)
					return;
			}

			if (CheckShouldActivateAndUpdateCurrentTime(animatedConstraint, part, beforeTransform, afterTransform))
			{
				constraintsToActivate.Add(animatedConstraint);
			}
		}

		/// <summary>
		/// An animated constraint is deactivated when its CurrentTime lies outside 0 to Length and
		/// it was not just chosen for activation, or when any of its parts is missing from the main
		/// workspace.
		/// </summary>
		private void RetrieveConstraintsToDeactivate(ICollection<IConstraint> constraintsToActivate,
			ICollection<IConstraint> constraintsToDeactivate, IAnimatedConstraint animatedConstraint)
		{
			Precondition.ArgumentNotNull(constraintsToActivate, "constraintsToActivate");
			Precondition.ArgumentNotNull(constraintsToDeactivate, "constraintsToDeactivate");
			Precondition.ArgumentNotNull(animatedConstraint, "animatedConstraint");
			Invariant.ObjectNotNull(m_Context, "m_Context");

			if ((IsWithinTimeRange(animatedConstraint) == false
				&& constraintsToActivate.Contains(animatedConstraint) == false)
				|| CannotBeActiveDueToPartsInMainWorkspace(animatedConstraint))
			{
                constraintsToDeactivate.Add(animatedConstraint);
			}
		}

		/// <summary>
		/// Moves the membership subscription to the primary canvas's current target workspace when
		/// it has changed, then returns the cached answer for this constraint or computes and
		/// stores it. A null or empty ID fails the precondition.
		/// </summary>
		private bool CannotBeActiveDueToPartsInMainWorkspace(IAnimatedConstraint animatedConstraint)
		{
			IFrameworkWorkspace mainWorkspace = m_Context.PrimaryCanvas.TargetWorkspace;
			if (mainWorkspace != m_MainWorkspace)
			{
				if (m_MainWorkspace != null)
					m_MainWorkspace.WorkspaceObjectMembershipChanged -= HandleMainWorkspaceWorkspaceObjectMembershipChanged;
				m_MainWorkspace = mainWorkspace;
				if (m_MainWorkspace != null)
					m_MainWorkspace.WorkspaceObjectMembershipChanged += HandleMainWorkspaceWorkspaceObjectMembershipChanged;
			}

			string animatedConstraintID = animatedConstraint.ID;
			Precondition.Check(!string.IsNullOrEmpty(animatedConstraintID), "animatedConstraintID");
			bool value;
			if (!m_IsMainWorkspacePartMissingByAnimatedConstraintID.TryGetValue(animatedConstraintID, out value))
			{
				// Computed against m_MainWorkspace, which the lines above have just set to the
				// current target.
				value = animatedConstraint.IsTrueForAnyPart(hierarchyPartNode => !m_MainWorkspace.Contains(hierarchyPartNode.Part));
				m_IsMainWorkspacePartMissingByAnimatedConstraintID.Add(animatedConstraintID, value);
			}
			return value;
		}

		/// <summary>
		/// Any membership change may add or remove a part of any animated constraint, so every
		/// cached answer is dropped.
		/// </summary>
		private void HandleMainWorkspaceWorkspaceObjectMembershipChanged(object sender, EventArgs e)
		{
			m_IsMainWorkspacePartMissingByAnimatedConstraintID.Clear();
		}

		/// <summary>
		/// Only the Changed action matters. For each animated constraint in it, the cached
		/// workspace answer is removed so the next lookup recomputes it; a null ID fails the check.
		/// </summary>
		private void OnConstraintChanged(object sender, ConstraintChanged.Arguments arguments)
		{
			Precondition.ArgumentNotNull(arguments, "arguments");

			ConstraintChanged.Arguments.Values valueObject = arguments.ValueObject;
			Precondition.ArgumentNotNull(valueObject, "valueObject");

			if (valueObject.Action != ConstraintChanged.Action.Changed)
				return;

			foreach (IConstraint constraint in valueObject.Constraints)
			{
				if (constraint is IAnimatedConstraint)
				{
					string constraintID = constraint.ID;
					Precondition.ObjectNotNull(constraintID, "constraintID");
					m_IsMainWorkspacePartMissingByAnimatedConstraintID.Remove(constraintID);
				}
			}
		}

		/// <summary>
		/// Activation happens only when there are candidates and no external constraint in the
		/// selected parts is already active. Candidates also marked for deactivation are removed
		/// from both lists and so left unchanged. Attach mode activates all remaining candidates;
		/// otherwise one is chosen. Deactivations are applied in every case.
		/// </summary>
		private void ActivateAndDeactivateConstraints(List<IConstraint> constraintsToActivate,
			List<IConstraint> constraintsToDeactivate, IHierarchyPartNode part)
		{
			Precondition.ArgumentNotNull(constraintsToActivate, "constraintsToActivate");
			Precondition.ArgumentNotNull(constraintsToDeactivate, "constraintsToDeactivate");
			
			// For example, if one external constraint is already active the count is 1, nothing
			// new is activated, but the deactivation list still runs below.
			int externalActiveConstraintsInSelectedParts = FindNumberOfActiveExternalConstraints();
			if (constraintsToActivate.Count > 0 && externalActiveConstraintsInSelectedParts == 0)
			{
				// The predicate also removes from the other list: activate [C1, C2] with
				// deactivate [C2, C3] leaves activate [C1] and deactivate [C3].
				constraintsToActivate.RemoveAll(delegate(IConstraint constraint)
				{
					if (constraintsToDeactivate.Contains(constraint))
					{
						constraintsToDeactivate.Remove(constraint);
						return true;
					}
					return false;
				});

				if (constraintsToActivate.Count > 0)
				{
					if (m_IsAttachMode)
					{
						foreach (IConstraint constraint in constraintsToActivate)
						{
							constraint.Active = true;
						}
					}
					else
					{
						// A single candidate is used directly without scoring.
						IConstraint constraint = constraintsToActivate[0];
						if (constraintsToActivate.Count > 1)
						{
							// With several candidates the one chosen is the one with the smallest
							// offset, since the comparison keeps the smaller magnitude starting
							// from double.MaxValue; non-physical candidates are skipped and never
							// win, so the result can be null.
							constraint = FindClosestConstraint(constraintsToActivate);
						}
						if (constraint != null)
						{
							constraint.Active = true;
						}
					}
				}
			}

			// Runs after any activation, whichever branch was taken.
			constraintsToDeactivate.ForEach(delegate(IConstraint constraint)
			{
				constraint.Active = false;
			});
        }

		/// <summary>
		/// Counts active constraints among the manager's external constraints in the selected
		/// parts; the manager is cast to the concrete ConstraintManager.
		/// </summary>
		private int FindNumberOfActiveExternalConstraints()
		{
			Invariant.ObjectNotNull(m_Context, "m_Context");

			ConstraintManager manager = m_Context.ConstraintManager as ConstraintManager;
			int totalActive = 0;
			foreach (IConstraint constraint in manager.ExternalConstraintsInSelectedParts)
			{
				if (constraint.Active)
					totalActive++;
			}
			return totalActive;
		}
		
		/// <summary>
		/// Scores each PhysicalConstraint by the distance between the constrained part's world
		/// position and the position got by composing the static part's world transform with a
		/// relative matrix. That matrix is the inverse of the stored constrained-to-static
		/// transform, or, when FindSnapPoint returns a point, the parts' current relation. Ties
		/// keep the earlier candidate because the comparison is strict: scores 3.0, 1.5, 1.5 pick
		/// the second.
		/// </summary>
		private IConstraint FindClosestConstraint(List<IConstraint> constraintsToActivate)
		{
			Precondition.ArgumentNotNull(constraintsToActivate, "constraintsToActivate");

			IConstraint constraintToActivate = null;
			double offset = double.MaxValue;

			constraintsToActivate.ForEach(delegate(IConstraint constraint)
			{
				if (!(constraint is PhysicalConstraint))
					return;

				PhysicalConstraint physicalConstraint = constraint as PhysicalConstraint;
				IMatrix4x4 relativeMatrix = physicalConstraint.ConstrainedPartToStaticPartRelativeTransform.Inverse();
				IConstraintPoint closestSnapPoint = physicalConstraint.FindSnapPoint(
								physicalConstraint.ConstrainedPart);
				if (closestSnapPoint != null)
				{
					relativeMatrix = physicalConstraint.StaticPart.Part.WorldTransform.Inverse();
					relativeMatrix.AddTransform(physicalConstraint.ConstrainedPart.Part.WorldTransform);
				}
				IMatrix4x4 worldTransform = physicalConstraint.StaticPart.Part.WorldTransform;
				worldTransform.AddTransform(relativeMatrix);
				IPoint3D worldTranslate = physicalConstraint.ConstrainedPart.Part.WorldTransform.Translation;
				IPoint3D finalVector = N3DFactory.PrimitivesFactory.CreatePoint3D(
					worldTranslate.X - worldTransform.Translation.X,
					worldTranslate.Y - worldTransform.Translation.Y,
					worldTranslate.Z - worldTransform.Translation.Z);
				// Euclidean length of the offset, so an offset of (3, 4, 0) scores 5.
				double vectorMagnitude = Math.Sqrt(Math.Pow(finalVector.X, 2) + Math.Pow(finalVector.Y, 2) + Math.Pow(finalVector.Z, 2));
				if (vectorMagnitude < offset)
				{
					offset = vectorMagnitude;
					constraintToActivate = constraint;
				}
			});

			return constraintToActivate;
        }

        /// <summary>
        /// Starts from the manager's external constraints in the selected parts, then collects
        /// enabled constraints tied to each given part plus enabled unoccupied typed constraints
        /// for it. Of those, it adds a physical one whose constrained or static part is unselected,
        /// and an animated one with any selected part.
        /// </summary>
        private IList<IConstraint> FindConstraintsToCheck(IEnumerable<IHierarchyPartNode> selectedParts)
        {
			Invariant.ObjectNotNull(m_Context, "m_Context");

			ConstraintManager manager = m_Context.ConstraintManager as ConstraintManager;

			ReadOnlyCollection<IConstraint> externalConstraintsInSelectedParts = manager.ExternalConstraintsInSelectedParts;
			Dictionary<IConstraint, bool> externalConstraints = new Dictionary<IConstraint, bool>(
					externalConstraintsInSelectedParts.Count, s_ConstraintReferenceEqualityComparer);
			foreach (IConstraint constraint in externalConstraintsInSelectedParts)
				externalConstraints.Add(constraint, true);

			Dictionary<IConstraint, bool> constraintsToCheck = new Dictionary<IConstraint, bool>(s_ConstraintReferenceEqualityComparer);
			foreach (IHierarchyPartNode part in selectedParts)
			{
				IList<IConstraint> partConstraints = part.Part.AssociatedConstraints;
				foreach (IConstraint partConstraint in partConstraints)
				{
					// Indexer assignment instead of Add, so a constraint reached from several
					// parts is kept once.
					if (partConstraint.Enabled)
						constraintsToCheck[partConstraint] = true;
				}

				IList<IConstraint> typedConstraints = manager.FindUnoccupiedTypedConstraints(part);
				foreach (IConstraint typedConstraint in typedConstraints)
				{
					if (typedConstraint.Enabled)
						constraintsToCheck[typedConstraint] = true;
				}
			}

			foreach (IConstraint constraint in constraintsToCheck.Keys)
			{
				if (!externalConstraints.ContainsKey(constraint))
				{
					if (constraint is IPhysicalConstraint)
					{
						IPhysicalConstraint physicalConstraint = constraint as IPhysicalConstraint;
						if (!physicalConstraint.ConstrainedPart.Selected
							|| !physicalConstraint.StaticPart.Selected)
						{
							externalConstraints.Add(constraint, true);
						}
					}
					else if (constraint is IAnimatedConstraint)
					{
						IAnimatedConstraint animatedConstraint = (IAnimatedConstraint)constraint;
						if (animatedConstraint.IsTrueForAnyPart(delegate(IHierarchyPartNode o) { return o.Selected; }))
						{
							externalConstraints.Add(constraint, true);
						}
					}
				}
			}

			List<IConstraint> constraintsToReturn = new List<IConstraint>();
			foreach (IConstraint value in externalConstraints.Keys)
			{
				constraintsToReturn.Add(value);
			}
			return constraintsToReturn;
		}

        /// <summary>
        /// Replaces the selection snapshot with the part nodes collected from the hierarchy root
        /// using the combined selector.
        /// </summary>
        private void OnNodeSelectionUpdated(object sender, NodeSelectionUpdated.Arguments args)
        {
		    m_SelectedParts = m_Context.HierarchyRoot.Collect(
			    NodeCollector.Selector.PartNodes & NodeCollector.Selector.SelectedNodes);
        }

		/// <summary>
		/// Shifts the indicator of each physical constraint whose static part is the moving part by
		/// the move's delta, the inverse of the old transform composed with the new one. The delta
		/// is computed once on the first match and shared; a move of +10 in X gives a delta
		/// translating +10 in X.
		/// </summary>
		private void UpdateConstraintIndicators(IHierarchyPartNode movingPart,
			IMatrix4x4 oldTransformation, IMatrix4x4 newTransformation)
		{
			IMatrix4x4 relativeMatrix = null;
			foreach (IConstraint constraint in m_Context.ConstraintManager.AvailableConstraints)
			{
				if (constraint is IPhysicalConstraint && ((IPhysicalConstraint)constraint).StaticPart == movingPart)
				{
					if (relativeMatrix == null)
					{
						relativeMatrix = oldTransformation.Inverse();
						relativeMatrix.AddTransform(newTransformation);
					}

					RefreshIndicator(constraint, relativeMatrix);
				}
			}
		}

		/// <summary>
		/// With no snap-to node, a part counts as attached when its world transform is similar to
		/// its home location. Otherwise its attach relationships are checked, looked up by
		/// classification when it is classified and as a child otherwise.
		/// </summary>
		private bool IsAttached(IHierarchyPartNode part)
		{
			Precondition.ArgumentNotNull(part, "part");

			IHierarchyPartNode snapToNode = part.Part.GetSnapToNode();
			if (snapToNode == null)
			{
				return MathUtility.IsMatrixSimilar(part.Part.WorldTransform, part.Part.WorldHomeLocation);
			}

			if (part.Part.IsClassified)
			{
				return IsAttachedInRelationships(part, m_Context.AttachRelationships.GetAttachRelationships(part.Part.Classification));
			}

			return IsAttachedInRelationships(part, m_Context.AttachRelationships.GetAttachRelationshipsForChild(part.Part));
		}

		/// <summary>
		/// True at the first relationship whose parent world transform composed with the relative
		/// child transform is similar to the part's world transform; false for an empty sequence.
		/// </summary>
		private bool IsAttachedInRelationships(IHierarchyPartNode part, IEnumerable<IAttachRelationship> relationships)
		{
			Precondition.ArgumentNotNull(part, "part");
			Precondition.ArgumentNotNull(relationships, "relationships");

			IMatrix4x4 partMatrix = part.Part.WorldTransform;
			foreach (IAttachRelationship relationship in relationships)
			{
				IMatrix4x4 expectedWorldTransform = MathUtility.CalculateWorldTransform(relationship.Parent.WorldTransform, relationship.RelativeChildTransform);
				if (MathUtility.IsMatrixSimilar(expectedWorldTransform, partMatrix))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Forces the constraint inactive when either part is outside the workspace. An enabled,
		/// inactive one gets an activation attempt; an active one is left as it is.
		/// </summary>
		private void RefreshConstraintActiveState(IPhysicalConstraint constraint, IWorkspace workspace)
		{
			Precondition.ArgumentNotNull(constraint, "constraint");
			Precondition.ArgumentNotNull(workspace, "workspace");

			if (workspace.Contains(constraint.ConstrainedPart.Part) == false ||
				workspace.Contains(constraint.StaticPart.Part) == false)
			{
				constraint.Active = false;
				return;
			}

			if (constraint.Enabled && constraint.Active == false)
			{
				CheckAndActivatePhysicalConstraint(constraint, workspace);
			}
		}

		/// <summary>
		/// Tries the original constrained part, then every other part of the same classification,
		/// as ConstrainedPart. A candidate passes inside the snapping region; otherwise by lying in
		/// an Axial or Binary range; otherwise by sitting near any end point. The first pass with
		/// both parts in the workspace activates and keeps that candidate.
		/// </summary>
		private void CheckAndActivatePhysicalConstraint(IPhysicalConstraint physicalConstraint, IWorkspace workspace)
		{
			PhysicalConstraint physicalConstraintReal = physicalConstraint as PhysicalConstraint;

			ICollection<IPart> classifiedParts = new List<IPart>();
			IHierarchyPartNode originalPart = physicalConstraintReal.OriginalConstrainedPart;
			if (originalPart.Part.IsClassified)
			{
				classifiedParts = m_Context.PartClassifications.GetParts(originalPart.Part.Classification);
			}
			List<IHierarchyPartNode> nodesToCheck = new List<IHierarchyPartNode>() { originalPart };
			foreach (IPart part in classifiedParts)
			{
				if (part.AssociatedHierarchyNode != originalPart)
				{
					nodesToCheck.Add(part.AssociatedHierarchyNode);
				}
			}

			// Saved because the loop overwrites ConstrainedPart; restored below when no candidate
			// activates.
			IHierarchyPartNode originalConstrainedPart = physicalConstraintReal.ConstrainedPart;
			
			double snapRatio = PhysicalConstraint.ActivationRatio;

			for (int i = 0; i < nodesToCheck.Count; i++)
			{
				IHierarchyPartNode currentPart = nodesToCheck[i];
				physicalConstraintReal.ConstrainedPart = currentPart;

				if (!physicalConstraintReal.IsWithinSnappingRegion(physicalConstraintReal.ConstrainedPart, snapRatio))
				{
					bool isWithinEndPointRestrainedRange = false;
					List<IConstraintPoint> endPoints = physicalConstraintReal.GetAllEndPoints();

					// The range test needs at least two end points and applies only to Axial and
					// Binary types.
					if (endPoints.Count > 1)
					{
						if (physicalConstraintReal.Type == ConstraintType.Axial ||
							physicalConstraintReal.Type == ConstraintType.Binary)
						{
							// The first end point serves as the outer bound and the last as the
							// inner one.
							IConstraintPoint outerPoint = endPoints[0];
							IConstraintPoint innerPoint = endPoints[endPoints.Count - 1];

							isWithinEndPointRestrainedRange = IsPartWithinConstraintRange(physicalConstraintReal, outerPoint, innerPoint, currentPart.Part)
								&& physicalConstraintReal.IsWithinEndPointsRange();
						}
					}
					
					bool isWithinEndPointToleranceRange = false;
					if (!isWithinEndPointRestrainedRange)
					{
						foreach (IConstraintPoint endPoint in endPoints)
						{
							if (physicalConstraintReal.IsWithinEndPointPosition(physicalConstraintReal.ConstrainedPart, endPoint, snapRatio))
							{
                                isWithinEndPointToleranceRange = true;
								break;
							}
						}
                        // Failing the range test and every end point test moves on to the next
                        // candidate.
                        if (!isWithinEndPointToleranceRange)
                            continue;
					}
				}

				if (workspace.Contains(physicalConstraintReal.ConstrainedPart.Part) &&
						workspace.Contains(physicalConstraintReal.StaticPart.Part))
				{
					physicalConstraint.Active = true;
					return;
				}
			}

			// reset the ConstrainedPart
			physicalConstraintReal.ConstrainedPart = originalConstrainedPart;
		}

		/// <summary>
		/// For an Axial or Binary constraint, finds where the constrained part would sit at the
		/// inner end point, given the static part's current world transform. If that spot lies on
		/// the constraint line, the moving part must lie on it too. Otherwise both distances from
		/// the line must agree within AxisDistanceTolerance. Equal end point positions return
		/// false.
		/// </summary>
		private static bool IsPartWithinConstraintRange(IPhysicalConstraint constraint, IConstraintPoint outerPoint,
			IConstraintPoint innerPoint, IWorkspaceObject movingPart)
		{
			Precondition.ArgumentNotNull(outerPoint, "outerPoint");
			Precondition.ArgumentNotNull(innerPoint, "innerPoint");
			Precondition.ArgumentNotNull(movingPart, "movingPart");
			Precondition.Argument((constraint.Type == ConstraintType.Axial || constraint.Type == ConstraintType.Binary),
				"Unsupported constraint type for finding part in range.");

			
			IPoint3D outerConstrainedMatrixLocation = outerPoint.ConstrainedPartMatrix.Translation;
			IPoint3D innerConstrainedMatrixLocation = innerPoint.ConstrainedPartMatrix.Translation;

			if (innerConstrainedMatrixLocation.Equals(outerConstrainedMatrixLocation))
				return false;

			IPoint3D movingPartVector = movingPart.WorldTransform.Translation;

			IMatrix4x4 relativeMatrix = MathUtility.CalculateRelativeTransform(innerPoint.StaticPartMatrix, innerPoint.ConstrainedPartMatrix);
			IMatrix4x4 worldMatrix = MathUtility.CalculateWorldTransform(constraint.StaticPart.Part.WorldTransform, relativeMatrix);
			IPoint3D staticPartNewVector = worldMatrix.Translation;
			if (ConstraintCalculator.IsPartOnConstraintLine(constraint, staticPartNewVector))
			{
				return ConstraintCalculator.IsPartOnConstraintLine(constraint, movingPartVector);
			}

			// Not on the axial line, the actual offset from the axial line should be the same
			IPoint3D staticPartPoint = ConstraintCalculator.GetPartVector(constraint, worldMatrix);
			double staticPartDistance = MathLibrary.Magnitude(staticPartPoint);

			IPoint3D movingPartPoint = ConstraintCalculator.GetPartVector(constraint, movingPart.WorldTransform);
			double movingPartDistance = MathLibrary.Magnitude(movingPartPoint);

			return Math.Abs(movingPartDistance - staticPartDistance) <= PartCollider.AxisDistanceTolerance;
		}

		private double PointDistanceFromVector(IPoint3D point, IPoint3D lineA, IPoint3D lineB)
		{
			Precondition.ArgumentNotNull(point, "point");
			Precondition.ArgumentNotNull(lineA, "lineA");
			Precondition.ArgumentNotNull(lineB, "lineB");

			if (lineA.Equals(lineB))
				throw new ArgumentException("The vector end points cannot be the same.");

			Vector lineVector = new Vector(lineB.X - lineA.X, lineB.Y - lineA.Y, lineB.Z - lineA.Z);
			Vector pointVector = new Vector(point.X - lineA.X, point.Y - lineA.Y, point.Z - lineA.Z);

			pointVector = Vector.Normalize(pointVector);

			Vector crossProduct = Vector.Cross(lineVector, pointVector);

			double crossMagnitude = Vector.Magnitude(crossProduct);
			double lineMagnitude = Vector.Magnitude(lineVector);

			return crossMagnitude / lineMagnitude;
		}

		/// <summary>
		/// Re-evaluation without a move. A disabled constraint is untouched, and a missing part
		/// forces it inactive. An inactive one activates when all parts match their start pose or
		/// all match their end pose, and is shown at that time; an active one stays active only
		/// while CurrentTime is in range.
		/// </summary>
		public void RefreshConstraintActiveState(IAnimatedConstraint constraint, IFrameworkWorkspace workspace)
		{
			Precondition.ArgumentNotNull(constraint, "constraint");
			Precondition.ArgumentNotNull(workspace, "workspace");

			if (!constraint.Enabled)
			{
				return;
			}

			if (!workspace.ContainsRange(constraint.Parts))
			{
				constraint.Active = false;
				return;
			}

			if (!constraint.Active)
			{
				bool atStart, atEnd;
				// When both poses match, the start wins both here and in the called method, which
				// also sets CurrentTime.
				constraint.Active = ShouldActivateAnimatedConstraint(m_Context.PrimaryCanvas, constraint, out atStart, out atEnd);
				if (atStart == true)
				{
					constraint.ShowAtTime(m_Context, TimeSpan.Zero);
				}
				else if (atEnd == true)
				{
					constraint.ShowAtTime(m_Context, constraint.Animation.Length);
				}
			}
			else
			{
				constraint.Active = IsWithinTimeRange(constraint);
			}
		}

		/// <summary>
		/// Move-driven variant: checks only the given part's workspace membership, and activates
		/// only when this move carries that part into its start or end pose.
		/// </summary>
		public void RefreshConstraintActiveState(IAnimatedConstraint constraint, IFrameworkWorkspace workspace,
			IHierarchyPartNode part, IMatrix4x4 beforeTransform, IMatrix4x4 afterTransform)
		{
			Precondition.ArgumentNotNull(constraint, "constraint");
			Precondition.ArgumentNotNull(workspace, "workspace");
			Precondition.ArgumentNotNull(part, "part");
			Precondition.ArgumentNotNull(beforeTransform, "beforeTransform");
			Precondition.ArgumentNotNull(afterTransform, "afterTransform");

			if (!constraint.Enabled)
			{
				return;
			}

			if (workspace.Contains(part.Part) == false)
			{
				constraint.Active = false;
				return;
			}

			if (!constraint.Active)
			{
				constraint.Active = CheckShouldActivateAndUpdateCurrentTime(constraint, part, beforeTransform, afterTransform);
			}
			else
			{
				constraint.Active = IsWithinTimeRange(constraint);
			}
		}

		/// <summary>
		/// Inclusive at both ends: CurrentTime of zero or exactly Length counts; a negative time or
		/// one beyond Length does not.
		/// </summary>
		private static bool IsWithinTimeRange(IAnimatedConstraint constraint)
		{
			Precondition.ArgumentNotNull(constraint, "constraint");
			return (constraint.CurrentTime >= TimeSpan.Zero
				&& constraint.CurrentTime <= constraint.Animation.Length);
		}

		/// <summary>
		/// Tests the part's pose before and after the move against its start and end transforms and
		/// activates only on a false-to-true change; a part that stays at a pose does not activate.
		/// The flags from the after test set the time, with the end winning: dragging into the end
		/// pose sets CurrentTime to Length.
		/// </summary>
		private bool CheckShouldActivateAndUpdateCurrentTime(IAnimatedConstraint constraint, IHierarchyPartNode part,
			IMatrix4x4 beforeTransform, IMatrix4x4 afterTransform)
		{
			Precondition.ArgumentNotNull(constraint, "constraint");
			Precondition.ArgumentNotNull(part, "part");
			Precondition.ArgumentNotNull(beforeTransform, "beforeTransform");
			Precondition.ArgumentNotNull(afterTransform, "afterTransform");

			bool atStart, atEnd;
			bool beforeResult = ShouldActivateAnimatedConstraint(m_Context.PrimaryCanvas,
				part, beforeTransform, constraint.GetPartStartTransform(part), constraint.GetPartEndTransform(part),
				out atStart, out atEnd);
			bool afterResult = ShouldActivateAnimatedConstraint(m_Context.PrimaryCanvas,
				part, afterTransform, constraint.GetPartStartTransform(part), constraint.GetPartEndTransform(part),
				out atStart, out atEnd);
			
			bool result = (beforeResult == false && afterResult == true);
			if (result)
			{
				constraint.CurrentTime = (atEnd ? constraint.Animation.Length : TimeSpan.Zero);
			}
			return result;
		}

		/// <summary>
		/// Every part must individually match its start or end pose, and the flags are combined
		/// with AND, so the result is true only when all parts are at start or all are at end.
		/// Parts at start and at end respectively give false. An empty Parts collection yields true
		/// with CurrentTime at zero.
		/// </summary>
		internal static bool ShouldActivateAnimatedConstraint(IRenderCanvas canvas, IAnimatedConstraint constraint,
			out bool atStart, out bool atEnd)
		{
			Precondition.ArgumentNotNull(canvas, "canvas");
			Precondition.ArgumentNotNull(constraint, "constraint");

			atEnd = atStart = true;

			foreach (IHierarchyPartNode part in constraint.Parts.Values)
			{
				bool myatStart, myatEnd;
				if (ShouldActivateAnimatedConstraint(canvas, part, part.Part.WorldTransform,
					constraint.GetPartStartTransform(part), constraint.GetPartEndTransform(part),
					out myatStart, out myatEnd) == false)
				{
					atEnd = atStart = false;
					return false;
				}
				atStart &= myatStart;
				atEnd &= myatEnd;
			}

			if (atStart)
				constraint.CurrentTime = TimeSpan.Zero;
			else if (atEnd)
				constraint.CurrentTime = constraint.Animation.Length;

			return (atStart || atEnd);
		}

		/// <summary>
		/// Temporarily places the part at the current, start and end transforms, projects each onto
		/// the canvas, and compares the current rectangle with the start and end ones by area
		/// ratio. A part outside the canvas's workspace gives false for both without being moved.
		/// </summary>
		internal static bool ShouldActivateAnimatedConstraint(IRenderCanvas canvas, IHierarchyPartNode part,
			IMatrix4x4 currentTransform, IMatrix4x4 startTransform, IMatrix4x4 endTransform,
			out bool atStart, out bool atEnd)
		{
			Precondition.ArgumentNotNull(canvas, "canvas");
			Precondition.ArgumentNotNull(part, "part");
			Precondition.ArgumentNotNull(currentTransform, "currentTransform");
			Precondition.ArgumentNotNull(startTransform, "startTransform");
			Precondition.ArgumentNotNull(endTransform, "endTransform");

			if (canvas.TargetWorkspace.Contains(part.Part) == false)
			{
				return atStart = atEnd = false;
			}

			// The real part is moved during the test, so its transform is saved and restored in
			// the finally block even if a projection throws.
			IMatrix4x4 worldTransform = part.Part.WorldTransform;
			try
			{
				// Set the transform for the current part to the current time.
				part.Part.SetWorldTransform(currentTransform, false);
				IRect2D currentRectangle = ConstraintCalculator.FindPartProjectedRectangle(canvas, part);

				// Set the transform for the current part to the start time.
                IMatrix4x4 startWorldTransform = startTransform;
				part.Part.SetWorldTransform(startWorldTransform, false);
				IRect2D startRectangle = ConstraintCalculator.FindPartProjectedRectangle(canvas, part);

				// Set the transform for the current part to the end time.
                IMatrix4x4 endWorldTransform = endTransform;
				part.Part.SetWorldTransform(endWorldTransform, false);
				IRect2D endRectangle = ConstraintCalculator.FindPartProjectedRectangle(canvas, part);

				// Both flags can be true when the start and end projections both match the current
				// one.
				atStart = ConstraintCalculator.CompareWithAreaRatio(currentRectangle, startRectangle);
				atEnd = ConstraintCalculator.CompareWithAreaRatio(currentRectangle, endRectangle);

				return atStart || atEnd;
			}
			finally
			{
				part.Part.SetWorldTransform(worldTransform, false);
			}
		}
	}
}
