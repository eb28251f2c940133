//-------------------------------------------------------------------------------------------
// <summary>
// Note:- Handles creation, updation of constraints.
// </summary>
//-------------------------------------------------------------------------------------------

#region Using Directives
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.KnowledgeObject.Configuration;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Parts;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events;
using RallaLia.PKM.Framework.ObjectManagement.ConstraintManagement.Tools;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.Resources.Strings;
using RallaLia.PKM.Framework.Utility;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;
using PartNodeSelection = System.Collections.Generic.Dictionary<RallaLia.Extensibility.KnowledgeObject.Hierarchy.IHierarchyPartNode, bool>;
#endregion Using Directives

namespace RallaLia.PKM.Framework.ObjectManagement.ConstraintManagement
{
   /// <summary>
   /// This class is responsible for manipulating the objects derived from the Constraint base class.
   /// The objects derived from the Constraint base class
   /// would require manipulation in terms of creation, deletion, property changes and setting up
   /// relation with involved entities.
   /// </summary>
   public class ConstraintManager : BaseDataManager, IConstraintManager
   {
      #region Constraint XML

      #region Constants

      /// <summary>
      /// Type name that is used by data reference manager to track
      /// constraint data references.
      /// </summary>
      public static readonly string DataReferenceType = "constraint";

      public static readonly string ConstraintXmlName = "constraint";
      public static readonly string SchemaLocation = "RallaLia.PKM.Framework.Resources.Schemas.Constraint.constraint.xsd";
      internal static readonly string ConstraintNamespace = "constraint";
      internal static readonly string ConstraintNamespaceUri = "urn:rallalia:pkm:constraint";
      internal static readonly string ConstraintLocation = @".\constraint.zmd";

      #endregion Constants

      #endregion

      #region Private Fields

      /// <summary>
      /// Used to hold model constraints (constraints defined by the user
      //// in the attachment mode) associated with the current subassembly operation.
      /// </summary>
      private List<IConstraint> m_AvailableConstraints = new List<IConstraint>();

      /// <summary>
      /// Visibility of constraints.
      /// </summary>
      private bool m_ConstraintsVisible = true;

      /// <summary>
      /// Used to hold model constraints that were removed globally (in workspace)
      /// </summary>
      private List<IConstraint> m_GlobalHiddenConstraints = new List<IConstraint>();

      private PartCollider m_PartCollider;

      /// <summary>
      /// Used to hold model constraints associated with active (selected) parts
      /// </summary>
      private List<IConstraint> m_ExternalConstraints = new List<IConstraint>();

      /// <summary>
      /// Used to hold model constraints that are removed.
      /// </summary>
      private List<IConstraint> m_RemovedConstraints = new List<IConstraint>();

      /// <summary>
      /// Used to indicate whether the animation player is in play mode.
      /// </summary>
      private bool m_AnimationPlaying;

      /// <summary>
      /// Used to cache the state of the enabled constraints.
      /// </summary>
      private readonly Stack<Dictionary<string, IConstraint>> m_CachedEnabledConstraints =
         new Stack<Dictionary<string, IConstraint>>();

      /// <summary>
      /// Used to separate the task names in the error message shown when attempting to delete a joint that is used in a task.
      /// </summary>
      private static readonly string Comma = ",";

      /// <summary>
      /// Used to format the task names in the list with double quotes.
      /// </summary>
      private static readonly string TaskNameFormatting = @"""{0}""";

      #endregion

      #region Public Properties

      #region IConstraintManager Members

      /// <summary>
      /// Maintains the available Constraint instances.
      /// </summary>
      public IEnumerable<IConstraint> AvailableConstraints
      {
         get
         {
            Invariant.ObjectNotNull(m_AvailableConstraints, "m_AvailableConstraints");

            // Allow scripts to view disabled constraints, for example to
            // convert disabled constraints to enabled, etc.
            foreach (IConstraint item in m_AvailableConstraints)
            {
               // Disabled constraints are yielded too. Use EnabledConstraintIDs or
               // AllEnabledConstraints to get only the enabled ones.
               yield return item;
            }
         }
      }

      public IEnumerable<string> EnabledConstraintIDs
      {
         get
         {
            Invariant.ObjectNotNull(m_AvailableConstraints, "m_AvailableConstraints");

            foreach (IConstraint item in m_AvailableConstraints)
            {
               if (item.Enabled)
               {
                  yield return item.ID;
               }
            }
         }
      }

      /// <summary>
      /// The list of enabled constraints.
      /// </summary>
      public IList<IConstraint> AllEnabledConstraints
      {
         get
         {
            Invariant.ObjectNotNull(m_AvailableConstraints, "m_AvailableConstraints");


            // Returns a new list on each call, so callers can modify it without affecting the
            // manager.
            return m_AvailableConstraints.FindAll(delegate (IConstraint constraint) {
                                                                                       return constraint.Enabled;
            });
         }
      }

      /// <summary>
      /// Gets or sets the visibility of constraints.
      /// </summary>
      public bool ConstraintsVisible
      {
         get { return m_ConstraintsVisible; }
         set
         {
            // Showing again restores only constraints that were hidden by a global hide and are
            // still enabled. Constraints that were disabled while hidden stay invisible.
            if (value && !m_ConstraintsVisible)
            {
               foreach (IConstraint constraint in m_GlobalHiddenConstraints)
               {
                  if (constraint.Enabled)
                  {
                     constraint.Visible = true;
                  }
               }

               m_GlobalHiddenConstraints.Clear();

               EventHubController.Instance[EventHubKey].Events[typeof(InvalidateRegion)].Invoke(
                  this, InvalidateRegion.InvalidateAll);
            }
            else if (!value && m_ConstraintsVisible)
            {
               // A global hide must not start while an earlier hidden set is still recorded, or
               // that set would be merged and restored incorrectly.
               Precondition.Check(m_GlobalHiddenConstraints.Count == 0,
                                  "Visualization is already disabled");

               foreach (IConstraint constraint in AvailableConstraints)
               {
                  if (constraint.Visible)
                  {
                     m_GlobalHiddenConstraints.Add(constraint);
                     constraint.Visible = false;
                  }
               }

               EventHubController.Instance[EventHubKey].Events[typeof(InvalidateRegion)].Invoke(
                  this, InvalidateRegion.InvalidateAll);
            }

            // The flag is assigned last, so the checks above compare against the old state.
            // Setting the same value twice does nothing.
            m_ConstraintsVisible = value;
         }
      }

      /// <summary>
      /// Constraints that can actually be seen (visible and in the available
      /// constraints list).
      /// </summary>
      /// <remarks>The definitions are confusing and overlapping!</remarks>
      public IList<IConstraint> VisibleConstraints
      {
         get
         {
            List<IConstraint> visibleConstraints =
               new List<IConstraint>();

            foreach (IConstraint constraint in AvailableConstraints)
            {
               if (constraint.Visible)
               {
                  visibleConstraints.Add(constraint);
               }
            }

            return visibleConstraints;
         }
      }

      /// <seealso cref="IConstraintManager.ExternalConstraintsInSelectedParts"/>
      public ReadOnlyCollection<IConstraint> ExternalConstraintsInSelectedParts
      {
         // This wraps the live list, so it reflects later changes until UpdateExternalConstraints
         // replaces the list.
         get { return m_ExternalConstraints.AsReadOnly(); }
      }

      /// <summary>
      /// Used to hold model constraints that are removed.
      /// </summary>
      /// <remarks>This is used when deleting a joint after it has been successfully created.
      /// </remarks>
      internal ICollection<IConstraint> RemovedConstraints
      {
         get
         {
            return m_RemovedConstraints;
         }
      }

      #endregion

      #region ISubAssemblyManager Members

      /// <summary>
      /// Gets whether or not the constraint manager has constraints.
      /// </summary>
      public bool HasConstraints
      {
         get { return m_AvailableConstraints.Count > 0; }
      }

      /// <summary>
      /// Gets the external constraints in selection that are usable in the
      /// current workspace.
      /// </summary>
      public ReadOnlyCollection<IConstraint> ActiveExternalConstraints
      {
         get
         {
            List<IConstraint> activeConstraints = new
               List<IConstraint>();

            foreach (IConstraint constraint in ExternalConstraintsInSelectedParts)
            {
               if (constraint.Active)
               {
                  activeConstraints.Add(constraint);
               }
            }

            return activeConstraints.AsReadOnly();
         }
      }

      /// <summary>
      /// Gets whether or not there are active external constraints.
      /// </summary>
      public bool HasActiveExternalConstraints
      {
         get
         {
            foreach (IConstraint item in ExternalConstraintsInSelectedParts)
            {
               if (item.Active)
               {
                  return true;
               }
            }

            return false;
         }
      }

      #endregion

      ///<summary>
      /// Gets or sets whether or not to show animated constraint tooltips
      /// </summary>
      public bool ShowAnimatedConstraintTooltips
      {
         get;
         set;
      }

      #endregion Public Properties

      #region Constructor
      /// <summary>
      /// Constructs a ConstraintManager object.
      /// </summary>
      public ConstraintManager(object eventHubKey, KnowledgeObjectContext context, PartCollider customCollider) : base(eventHubKey, context)
      {
         Precondition.ArgumentNotNull(eventHubKey, "eventHubKey");
         Precondition.ArgumentNotNull(customCollider, "customCollider");
         RegisterForEventNotification(eventHubKey);
         m_PartCollider = customCollider;
      }

      public ConstraintManager(object eventHubKey, KnowledgeObjectContext context) : this(eventHubKey, context, new PartCollider(eventHubKey))
      {
      }
      #endregion

      #region IDisposable Implementation

      /// <summary>
      /// Method that is responsible for disposing this object.
      /// </summary>
      public override void Dispose()
      {
         base.Dispose();

         if (m_AvailableConstraints != null)
         {
            foreach (IConstraint constraint in m_AvailableConstraints)
            {
               // Constraints are disposed here but their EnabledChanged handlers are not unhooked.
               constraint.Dispose();
            }

            m_AvailableConstraints.Clear();
            m_AvailableConstraints = null;
         }

         if (m_PartCollider != null)
         {
            m_PartCollider.Dispose();
            m_PartCollider = null;
         }

         if (m_RemovedConstraints != null)
         {
            m_RemovedConstraints.Clear();
            m_RemovedConstraints = null;
         }

         if (m_GlobalHiddenConstraints != null)
         {
            m_GlobalHiddenConstraints.Clear();
            m_GlobalHiddenConstraints = null;
         }

         if (m_ExternalConstraints != null)
         {
            m_ExternalConstraints.Clear();
            m_ExternalConstraints = null;
         }

         m_KnowledgeObjectContext = null;
      }

      #endregion

      #region Constraint Manipulation Methods

      /// <summary>
      /// Method accepts the string arguments in order to create joints
      /// </summary>
      /// <param name="type"></param>
      /// <param name="classA"></param>
      /// <param name="classB"></param>
      public void CreateConstraint(ConstraintType type, string classA, string classB)
      {
         throw new NotImplementedException("CreateConstraint(string classA, string classB) is not implemented.");
      }

      /// <summary>
      /// Constraint of a given type and having a the specified name
      /// is instantiated.
      /// </summary>
      /// <param name="name">Name of the constraint</param>
      /// <param name="type">Type of the constraint</param>
      /// <param name="constrainedPart">Part to be constrained (moved).</param>
      public IPhysicalConstraint CreateConstraint(string name, ConstraintType type,
                                                  IHierarchyPartNode constrainedPart)
      {
         // The new constraint is not put into the available list. Only the Added event is fired,
         // and adding it is left to the event's listeners or a later AddConstraint call.
         IPhysicalConstraint constraint = CreateConstraintInternal(name, type, constrainedPart);

         FireConstraintChangedEvent(
            ConstraintChanged.Action.Added,
            new List<IConstraint>(new IPhysicalConstraint[] { constraint }));

         return constraint;
      }

      /// <summary>
      /// Help function used to add a single constraint to the manager.
      /// </summary>
      /// <seealso cref="IConstraintManager.AddConstraint(IConstraint)"/>
      public void AddConstraint(IConstraint constraint)
      {
         Precondition.ArgumentNotNull(constraint, "constraint");

         // Appending does not check for duplicates. Adding the same constraint twice lists it
         // twice and hooks EnabledChanged twice.
         m_AvailableConstraints.Add(constraint);

         constraint.EnabledChanged += OnConstraintEnabledChanged;

         FireConstraintChangedEvent(
            ConstraintChanged.Action.Added,
            new List<IConstraint>(new IConstraint[] { constraint }));
      }

      /// <summary>
      /// Help function used to add a collection of constraints to the manager.
      /// </summary>
      public void AddConstraints(IEnumerable<IConstraint> constraints)
      {
         AddConstraints(constraints, true);
      }

      /// <summary>
      /// Help function used to add a collection of constraints to the manager.
      /// </summary>
      internal void AddConstraints(IEnumerable<IConstraint> constraints, bool fireEvents)
      {
         Precondition.ArgumentNotNull(constraints, "constraints");

         foreach (IConstraint constraint in constraints)
         {
            m_AvailableConstraints.Add(constraint);
            constraint.EnabledChanged += OnConstraintEnabledChanged;
         }

         if (fireEvents)
         {
            // The same enumerable is passed to listeners. A lazy sequence would be enumerated
            // again by them.
            FireConstraintChangedEvent(
               ConstraintChanged.Action.Added,
               constraints);
         }
      }

      /// <summary>
      /// Help function used to remove a collection of constraints from the manager.
      /// </summary>
      public void RemoveConstraints(IEnumerable<IConstraint> constraints)
      {
         Precondition.ArgumentNotNull(constraints, "constraints");

         foreach (IConstraint constraint in constraints)
         {
            RemoveConstraintInternal(constraint);
         }

         // The event carries the caller's enumerable after removal, so every constraint in it has
         // already been disposed.
         FireConstraintChangedEvent(
             ConstraintChanged.Action.Removed,
             constraints);
      }

      /// <summary>
      /// Help function used to remove a single constraint from the manager.
      /// </summary>
      /// <seealso cref="IConstraintManager.RemoveConstraint(IConstraint)"/>
      public void RemoveConstraint(IConstraint constraint)
      {
         RemoveConstraintInternal(constraint);

         FireConstraintChangedEvent(
            ConstraintChanged.Action.Removed,
            new List<IConstraint>(new IConstraint[] { constraint }));
      }

      /// <summary>
      /// Removes a specific constraint from the current list of model
      //// constraints.
      /// </summary>
      /// <param name="classA">GUID of the constraint owner</param>
      /// <param name="classB">GUID of the constrainee</param>
      public void RemoveConstraint(string classA, string classB)
      {
         throw new NotImplementedException("RemoveConstraint(string classA, string classB) is not implemented.");
      }

      /// <summary>
      /// Used to clear out the current list of model constraints.
      /// </summary>
      public void ClearConstraints()
      {
         Invariant.ObjectNotNull(
            m_AvailableConstraints, "The collection of available constraints is null");

         Invariant.ObjectNotNull(
             m_ExternalConstraints, "The collection of external constraints is null");

         Invariant.ObjectNotNull(
             m_GlobalHiddenConstraints, "The collection of hidden constraints is null");

         Invariant.ObjectNotNull(
           m_RemovedConstraints, "The collection of removed constraints is null");

         foreach (IConstraint item in m_AvailableConstraints)
         {
            // Clearing disposes every available constraint without firing ConstraintChanged or
            // unhooking EnabledChanged.
            item.Dispose();
         }

         m_AvailableConstraints.Clear();
         m_ExternalConstraints.Clear();
         m_GlobalHiddenConstraints.Clear();
         m_RemovedConstraints.Clear();
      }

      /// <summary>
      /// Returns a value indicating whether a constraint is a part of the
      //// internal table with model constraints.
      /// </summary>
      public bool ConstraintExists(IConstraint constraint)
      {
         Precondition.ArgumentNotNull(constraint, "constraint");

         return m_AvailableConstraints.Contains(constraint);
      }

      /// <summary>
      /// Returns a value indicating whether a constraint is a part of the
      //// internal table with model constraints.
      /// </summary>
      /// <param name="classA">GUID of the constraint owner</param>
      /// <param name="classB">GUID of the constrainee</param>
      public bool ConstraintExists(string classA, string classB)
      {
         throw new NotImplementedException("ConstraintExists(string classA, string classB) is not implemented.");
      }

      /// <summary>
      /// Returns a value indicating whether a constraint with a certain name
      /// is a part of the
      //// internal table with model constraints.
      /// </summary>
      /// <param name="name">Name of the constraint</param>
      public bool ConstraintNameExists(string name)
      {
         Precondition.ArgumentNotNull(name, "name");
         Precondition.ArgumentNotEmpty(name, "name");
         Invariant.ObjectNotNull(m_AvailableConstraints, "m_AvailableConstraints");

         return m_AvailableConstraints.Exists(item => item.Name.Equals(name));
      }

      /// <summary>
      /// Retrieves the constraint of the specified unique ID, or null if a constraint
      //// with that ID could not be found.
      /// </summary>
      /// <param name="id">Unique ID of the plane to find</param>
      /// <returns>The Constraint</returns>
      public IConstraint GetConstraintByID(string id)
      {
         Precondition.ArgumentNotNull(id, "id");
         Precondition.ArgumentNotEmpty(id, "id");
         Invariant.ObjectNotNull(m_AvailableConstraints, "m_AvailableConstraints");

         return m_AvailableConstraints.Find(item => item.ID.Equals(id));
      }

      /// <summary>
      /// Searches for a model constraint by name.
      /// </summary>
      /// <param name="name">Name of the constraint</param>
      /// <returns>Found constraint</returns>
      public IConstraint GetConstraintByName(string name)
      {
         Precondition.ArgumentNotNull(name, "name");
         Precondition.ArgumentNotEmpty(name, "name");
         Invariant.ObjectNotNull(m_AvailableConstraints, "m_AvailableConstraints");

         return m_AvailableConstraints.Find(item => item.Name.Equals(name));
      }

      #endregion

      #region IConstraintManager Implementation

      /// <seealso cref="IConstraintManager.ConstraintWithSamePartAndStartPosition"/>
      public bool ConstraintWithSamePartAndStartPosition(IHierarchyPartNode partA,
         IHierarchyPartNode partB, IMatrix4x4 startMatrix)
      {
         Precondition.ArgumentNotNull(partA, "partA");
         Precondition.ArgumentNotNull(partB, "partB");
         Precondition.ArgumentNotNull(startMatrix, "startMatrix");

         Invariant.ObjectNotNull(
            m_AvailableConstraints, "m_AvailableConstraints");

         foreach (IConstraint constraint in m_AvailableConstraints)
         {
            if (constraint is IPhysicalConstraint)
            {
               // This is a direct cast to the concrete class. Any other IPhysicalConstraint
               // implementation throws here.
               PhysicalConstraint physicalConstraint = (PhysicalConstraint)constraint;
               IHierarchyPartNode partConstraint = physicalConstraint.ConstrainedPart;
               IHierarchyPartNode staticPart = physicalConstraint.StaticPart;
               IMatrix4x4 matrix = physicalConstraint.ConstrainedPartToStaticPartRelativeTransform;

               // Either orientation of the pair counts, so A moving on B matches B moving on A.
               if (partConstraint == partA && staticPart == partB ||
                   partConstraint == partB && staticPart == partA)
               {
                  if (MathLibrary.IsMatrixSimilar(matrix, startMatrix))
                  {
                     return true;
                  }
               }
            }
         }
         return false;
      }
      #region Move Node

      /// <seealso cref="IConstraintManager.MoveNode"/>
      public IMatrix4x4 MoveNode(IHierarchyPartNode part, IPoint3D startPosition, IPoint3D endPosition, IPoint3D worldOffset)
      {
         Precondition.ArgumentNotNull(part, "part");

         IPhysicalConstraint constraint =
            part.Part.ActiveConstraint as IPhysicalConstraint;

         // The part must have a physical constraint as its active constraint before a drag move.
         Invariant.ObjectNotNull(constraint, "constraint");

         return (constraint).ComputeTranslationForPart(part, startPosition, endPosition, worldOffset);
      }


      /// <summary>
      /// Moves a node in the hierarchy for a specified distance.
      /// </summary>
      /// <param name="part">Part node to move</param>
      /// <param name="amount">Distance to move node</param>
      /// <returns>Applied transformation.</returns>
      public IMatrix4x4 MoveNode(IHierarchyPartNode part, double amount)
      {
         Precondition.ArgumentNotNull(part, "part");

         // This overload has no null check. A part without an active PhysicalConstraint causes a
         // null reference.
         return (part.Part.ActiveConstraint as PhysicalConstraint).ComputeTranslationForPart(part, amount);
      }

      /// <summary>
      /// Moves a node in the hierarchy using a force vector
      /// </summary>
      /// <param name="part"></param>
      /// <param name="forceVector"></param>
      /// <returns></returns>
      public IMatrix4x4 MoveNode(IHierarchyPartNode part, IPoint3D forceVector)
      {
         Precondition.ArgumentNotNull(part, "part");
         Precondition.ArgumentNotNull(forceVector, "forceVector");

         return (part.Part.ActiveConstraint as PhysicalConstraint).ComputeTranslationForPart(part, forceVector);
      }

      ///<summary>
      ///Implements IConstraintManager.MoveAnimatedNode()
      /// </summary>
      public void MoveAnimatedNode(IHierarchyPartNode part, IPoint3D forceVector)
      {
         Precondition.ArgumentNotNull(part, "part");
         Precondition.ArgumentNotNull(forceVector, "forceVector");

         // Handle the animated constraint mouse action
         ConstraintInteractionHelper.HandleAnimatedConstraintMouseAction(
            m_KnowledgeObjectContext, part, part.Part.Location, forceVector, part.Part.ActiveConstraint as  IAnimatedConstraint);
      }

      #endregion

      #region Rotate Node

      /// <seealso cref="IConstraintManager.RotateNode"/>
      public IMatrix4x4 RotateNode(IHierarchyPartNode part,
         IPoint3D mouseDownWorldPoint, IPoint3D rotationStartPoint,
         IPoint3D rotationEndPoint)
      {
         Precondition.ArgumentNotNull(part, "part");

         IPhysicalConstraint physicalConstraint =
            part.Part.ActiveConstraint as IPhysicalConstraint;

         Invariant.ObjectNotNull(physicalConstraint, "constraint");

         // The gain has to be set on the constraint before ComputeRotationForPart runs, because
         // the rotation it computes depends on the gain.
         double gain = ComputeRotationDirectionAndGain(physicalConstraint.Orientation);
         (physicalConstraint as PhysicalConstraint).Gain = gain;
         return physicalConstraint.ComputeRotationForPart(part,
            mouseDownWorldPoint, rotationStartPoint, rotationEndPoint);
      }

      /// <summary>
      /// Rotates a node in the hierarchy for a specified angle around the node axis.
      /// </summary>
      /// <param name="part">Part node to rotate</param>
      /// <param name="rotationAngle">Rotation angle expressed in degrees</param>
      /// <param name="respectRotationBoundary">If the part has revolute constraint, whether to respect revolute boundary or not</param>
      /// <returns>Applied transformation</returns>
      public IMatrix4x4 RotateNode(IHierarchyPartNode part, double rotationAngle, bool respectRotationBoundary = false)
      {
         Precondition.ArgumentNotNull(part, "part");

         PhysicalConstraint physicalConstraint =
            part.Part.ActiveConstraint as PhysicalConstraint;
         // Without the boundary flag, the rotation is not capped at the revolute limits.
         if (!respectRotationBoundary)
         {
            return physicalConstraint.ComputeRotationForPart(part, rotationAngle);
         }
         return physicalConstraint.ComputeRotationForPartWithCap(part, rotationAngle);
      }

      #endregion

      #region Find Remaining Constraints

      ///<summary>
      /// Finds Candidate Constraints from Children of the configuration which are of the same classification as the part that
      /// should be a child of the new configuration, that satisfies all the criteria
      /// <param name="sourcePart"></param>
      /// 
      ///</summary>
      internal List<IConstraint> FindUnoccupiedTypedConstraints(IHierarchyPartNode sourcePart)
      {
         List<IConstraint> constraints = new List<IConstraint>();

         /* Get the strongly typed constraint and see if its constrainedpart or static is same as the part at the beginning */
         IPart part = sourcePart.Part;
         if (part.IsClassified &&
             m_KnowledgeObjectContext.PrimaryCanvas.TargetWorkspace.Contains(part))
         {
            ICollection<IPart> children = m_KnowledgeObjectContext.PartClassifications.GetParts(part.Classification);
            foreach (IPart child in children)
            {
               IHierarchyPartNode originalConstrainedPartOfChild = child.AssociatedHierarchyNode;

               // Only inactive physical constraints still tied to the child's own hierarchy node
               // are candidates, meaning joints that are free to be taken over.
               constraints.AddRange(child.AssociatedConstraints.FindAll(constraint => constraint is PhysicalConstraint &&
                  !constraint.Active &&
                  (constraint as PhysicalConstraint).
                  OriginalConstrainedPart == originalConstrainedPartOfChild));
            }
            /* check if any constraints exist with original constrained part ~ source part and active==false*/
         }
         return constraints;
      }

      #endregion

      #region Constraint Controlling Methods

      /// <summary>
      /// Updates the external constraints in selected parts collection
      /// </summary>
      /// <param name="selectedParts">List of current selected parts</param>
      internal void UpdateExternalConstraints(IList<IHierarchyPartNode> selectedParts)
      {
         Invariant.ObjectNotNull(m_ExternalConstraints, "m_ExternalConstraints");

         m_ExternalConstraints.Clear();
         // The list is replaced with a new one, so earlier ReadOnlyCollection wrappers from
         // ExternalConstraintsInSelectedParts keep showing the old, now cleared, list.
         m_ExternalConstraints = FindExternalConstraintsInSelectionInternal(selectedParts);
      }

      internal void UpdateExternalConstraints()
      {
         Invariant.ObjectNotNull(m_KnowledgeObjectContext, "m_KnowledgeObjectContext");

         ICollection nodeValues = m_KnowledgeObjectContext.HierarchyRoot.Collect(
            NodeCollector.Selector.SelectedNodes & NodeCollector.Selector.PartNodes).Values;

         List<IHierarchyPartNode> parts = new List<IHierarchyPartNode>(nodeValues.Count);

         foreach (IHierarchyNode currentNode in nodeValues)
         {
            IHierarchyPartNode part = currentNode as IHierarchyPartNode;
            // The collector is asked only for part nodes, so any other node type breaks the
            // invariant.
            Invariant.ObjectNotNull(part, "part");

            parts.Add(part);
         }

         UpdateExternalConstraints(parts);
      }
      #endregion

      #region Enable/Disable Constraint Handling Methods

      /// <seealso cref="IConstraintManager.BeginAttachMode"/>
      public void BeginAttachMode()
      {
         m_PartCollider.BeginAttachMode();
      }

      /// <seealso cref="IConstraintManager.EndAttachMode"/>
      public void EndAttachMode()
      {
         m_PartCollider.EndAttachMode();
      }

      /// <summary>
      /// Suspends constraint handling for the current workspace.
      /// </summary>
      /// <remarks>Constraint handling will be resumed by setting an active part.</remarks>
      public void SuspendConstraintHandling()
      {
         m_PartCollider.Enabled = false;
      }

      public void ResumeConstraintHandling()
      {
         m_PartCollider.Enabled = true;

         // Constraint handling will not be updated when the primary viewport is not
         // the active viewport, e.g. from animation playback
         if (m_KnowledgeObjectContext.IsPrimaryViewportActive)
         {
            UpdateExternalConstraints();
         }
      }
      #endregion

      /// <summary>
      /// Sets the original constrained part for the temporary constraint,
      /// and reset to the inital state.
      /// </summary>
      /// <param name="part">Part node to reset (original constrained part in the constraint)</param>
      public void ResetTypedConstraint(IHierarchyPartNode part)
      {
         Invariant.ObjectNotNull(m_AvailableConstraints, "m_AvailableConstraints");
         m_AvailableConstraints.ForEach(delegate(IConstraint constraint)
            {
               if (!(constraint is PhysicalConstraint))
               {
                  return;
               }
               PhysicalConstraint typedConstraint = constraint as PhysicalConstraint;
               Invariant.ObjectNotNull(typedConstraint, "typedConstraint");

               // Not the temporary constraint, or is the temporary constraint but
               // very first time to re-attach
               if (typedConstraint.ConstrainedPart != part ||
                  typedConstraint.OriginalConstrainedPart == part)
               {
                  return;
               }

               typedConstraint.ConstrainedPart = typedConstraint.OriginalConstrainedPart;
               typedConstraint.Active = false;

               return;
            });
      }

      public void SetConstraintVisibility(IList<IConstraint> constraintsToSet, bool visibility)
      {
         Precondition.ArgumentNotNull(
            constraintsToSet, "constraintsToSet");

         foreach (IConstraint constraint in constraintsToSet)
         {
            constraint.Visible = visibility;
         }
      }

      /// <summary>
      /// Finds external constraints related to animated parts
      /// </summary>
      /// <param name="parts"></param>
      /// <returns></returns>
      internal IList<IConstraint> FindExternalConstraintsInParts(IList<IHierarchyPartNode> parts)
      {
         return FindExternalConstraintsInSelectionInternal(parts);
      }

      #region Constraint Edit Methods

      /// <seealso cref="IConstraintManager.EditConstraint"/>
      public void EditConstraint(IConstraint originalConstraint, IConstraint newConstraint)
      {
         Precondition.ArgumentNotNull(originalConstraint, "originalConstraint");
         Precondition.ArgumentNotNull(newConstraint, "newConstraint");

         originalConstraint.Replace(newConstraint);

         FireConstraintChangedEvent(
            ConstraintChanged.Action.Changed,
            new List<IConstraint>(new IConstraint[] { originalConstraint }));
      }
      #endregion

      #region IConstraintManager Members

      /// <summary>
      /// Refreshes the active state of the constraints, only in the active viewport.
      /// </summary>
      /// <param name="constraints">Collection of constraints to process</param>
      public void RefreshConstraintsActiveState(IEnumerable<IConstraint> constraints)
      {
         Invariant.ObjectNotNull(m_PartCollider, "m_PartCollider");
         m_PartCollider.RefreshConstraintsActiveState(constraints);
      }

      public void RefreshConstraintActiveState(IAnimatedConstraint constraint,
         IFrameworkWorkspace workspace, IHierarchyPartNode part,
         IMatrix4x4 beforeTransform, IMatrix4x4 afterTransform)
      {
         Invariant.ObjectNotNull(m_PartCollider, "m_PartCollider");
         m_PartCollider.RefreshConstraintActiveState(
            constraint, workspace, part, beforeTransform, afterTransform);
      }

      #endregion

      #region IConstraintManager Members

      /// <summary>
      /// Retrieves the relevant animated constraint from the overall constraint manager cache, using the config id
      /// to identify the relevant configuration, and a specific animation id.  If the constraint could not be found, null is
      /// returned.
      /// </summary>
      /// <returns>
      /// The animated constraint, or null if not found.
      /// </returns>
      public IConstraint GetRelevantAnimatedConstraint(string configurationId, string animationId)
      {
         return GetAnimatedConstraintFromConfigurationWithAnimationId(configurationId, animationId);
      }

      /// <summary>
      /// Retrieves all animated constraints associated with the provided configuration id, and enumerates over them.
      /// </summary>
      /// <param name="configId">
      /// The configuration id for which the animated constraints can be retrieved.
      /// </param>
      /// <returns>
      /// A collection of animated constraints found on the configuration.
      /// </returns>
      public IEnumerable<IConstraint> GetAnimatedConstraintsWithConfigId(string configId)
      {
         Precondition.ArgumentNotNull(configId, "configId");
         Precondition.ArgumentNotEmpty(configId, "configId");

         foreach (IConstraint item in m_AvailableConstraints)
         {
            if (item is IAnimatedConstraint)
            {
               IAnimatedConstraint constraint = item as IAnimatedConstraint;
               if (constraint.ConfigurationId.Equals(configId))
               {
                  yield return constraint;
               }
            }
         }
      }

      /// <seealso cref="IConstraintManager.RemoveAnimatedConstraintsFromConfigurationWithAnimationId"/>
      public void RemoveAnimatedConstraintsFromConfigurationWithAnimationId(string configurationId, string animationId)
      {
         Precondition.ArgumentNotNull(animationId, "animationId");
         Precondition.ArgumentNotEmpty(animationId, "animationId");

         /* 
       * Retreive the animated constraint associated with the animation.  The id of
       * the animated constraint and the id of the animation will be identical.
       */
         IAnimatedConstraint constraint = GetAnimatedConstraintFromConfigurationWithAnimationId(
            configurationId, animationId);
         // No matching animated constraint is not an error. Nothing is removed and no event is
         // fired.
         if (constraint == null)
         {
            return;
         }

         // Remove the constraint from the constraint manager
         RemoveConstraintInternal(constraint);

         // Dispatch the constraint changed event to listeners
         FireConstraintChangedEvent(ConstraintChanged.Action.Removed,
                           new List<IConstraint>(new IAnimatedConstraint[] { constraint }));
      }


      /// <seealso cref="IConstraintManager.RemoveAnimatedConstraintsWithConfigId"/>
      public void RemoveAnimatedConstraintsWithConfigId(string configurationId)
      {
         Precondition.ArgumentNotNull(configurationId, "configurationId");
         Precondition.ArgumentNotEmpty(configurationId, "configurationId");

         // Retrieve the constraint(s) associated with the configuration
         List<IConstraint> passedInCollection = new List<IConstraint>();
         // The list is copied first because RemoveConstraintInternal changes
         // m_AvailableConstraints, and removing while enumerating the lazy query would throw.
         List<IConstraint> constraints = new List<IConstraint>(GetAnimatedConstraintsWithConfigId(configurationId));

         foreach (IConstraint constraint in constraints)
         {
            passedInCollection.Add(constraint);
            RemoveConstraintInternal(constraint);
         }

         // Dispatch the constraint changed event to listeners
         FireConstraintChangedEvent(ConstraintChanged.Action.Removed, passedInCollection);
      }
      #endregion

      /// <summary>
      /// Handles the removal of constraints and related error message, i.e. checks if the constraints to be deleted are being used in any task,
      /// and if so a error message is displayed along with the referencing task and activity names.
      /// </summary>
      /// <param name="constraintsToCheck"></param>
      public bool CheckAndShowConstraintsInUseErrorMessage(IEnumerable<IConstraint> constraintsToCheck)
      {
         return CheckAndShowConstraintsInUseErrorMessageInternal(constraintsToCheck);
      }

      /// <summary>
      /// Refreshes the active state of all animated constraints associated to a given node collection
      /// </summary>
      /// <param name="nodes">
      /// The node collection to process.
      /// </param>
      public void RefreshAnimatedConstraintsActiveState(IHierarchyNodeCollection nodes)
      {
         Precondition.ArgumentNotNull(nodes, "nodes");

         // Get the animated constraints associated with the passed-in nodes
         Dictionary<string, IAnimatedConstraint> animatedConstraints =
                 new Dictionary<string, IAnimatedConstraint>();

         foreach (IHierarchyNode currentNode in nodes.Values)
         {
            if (currentNode is IHierarchyPartNode)
            {
               IHierarchyPartNode part = currentNode as IHierarchyPartNode;

               foreach (IConstraint constraint in part.Part.AssociatedConstraints)
               {
                  // The same animated constraint can be attached to several of the nodes. Keying
                  // by ID processes it once.
                  if (!(constraint is IAnimatedConstraint) ||
                      animatedConstraints.ContainsKey(constraint.ID))
                  {
                     continue;
                  }

                  animatedConstraints.Add(constraint.ID,
                     constraint as IAnimatedConstraint);
               }
            }
         }

         // Update the active states of the constraints in the current workspace
         foreach (IAnimatedConstraint animConstraint in animatedConstraints.Values)
         {
            // Every collected constraint is deactivated first. Only enabled ones are then
            // re-evaluated by the collider, so disabled ones stay inactive.
            animConstraint.Active = false;
            if (animConstraint.Enabled)
            {
               m_PartCollider.RefreshConstraintActiveState(
                  animConstraint, m_KnowledgeObjectContext.PrimaryCanvas.TargetWorkspace);
            }
         }
      }

      /// <summary>
      /// Sets the specified constraints to the corresponding time and positions for the constraints in the workspace.
      /// </summary>
      /// <param name="constraints"> The constraints mapped to the time that the workspace will be set to relative max workspace </param>
      public void SetConstraintsToTime(Dictionary<string, TimeSpan> constraints)
      {
         Precondition.ArgumentNotNull(constraints, "constraints");

         // Set all the specific constraints
         foreach (KeyValuePair<string, TimeSpan> item in constraints)
         {
            IAnimatedConstraint constraint =
               GetConstraintByID(item.Key) as IAnimatedConstraint;

            if (constraint != null)
            {
               // The constraint is activated before ShowAtTime. IDs that are unknown or not
               // animated are skipped silently.
               constraint.Active = true;
               constraint.ShowAtTime(m_KnowledgeObjectContext, item.Value);
            }
         }
      }

      /// <summary>
      /// Returns the active animated constraints from the current workspace.
      /// </summary>
      /// <returns>
      /// A Dictionary containing the IDs of the constraints mapped to the current time of the constraints in the most recent workspace.
      /// </returns>
      public Dictionary<string, TimeSpan> GetActiveAnimatedConstraints()
      {
         Dictionary<string, TimeSpan> activeConstraints =
            new Dictionary<string, TimeSpan>();

         foreach (IConstraint item in AllEnabledConstraints)
         {
            if (item is IAnimatedConstraint)
            {
               IAnimatedConstraint constraint = item as IAnimatedConstraint;
               if (constraint.Active)
               {
                  // Note: Caching references to IConstraint objects is unadvisable, 
                  // so we do it this way (like this.EnabledConstraintIDs).
                  activeConstraints.Add(constraint.ID, constraint.CurrentTime);
               }
            }
         }

         return activeConstraints;
      }

      /// <summary>
      /// Caches the enabled constraint list from the constraint manager, and then emptys them.
      /// </summary>
      /// <param name="changingState"> This is the initial constraint state which is in the process of changing.  It is used
      /// to determine what is separated and what is not in an assembly. </param>
      public void SaveEnabledConstraints(IConstraint changingState)
      {
         Precondition.ArgumentNotNull(changingState, "changingState");

         Dictionary<string, IConstraint> enabledConstraints = new Dictionary<string, IConstraint>();
         // The changing constraint goes in first, so it is restored as enabled even if it is not
         // enabled at the time of saving. The enabled constraints then overwrite by ID, so a
         // duplicate ID ends up as one entry.
         enabledConstraints[changingState.ID] = changingState;

         foreach (IConstraint item in AllEnabledConstraints)
         {
            enabledConstraints[item.ID] = item;
         }

         // Saves nest as a stack, so each restore undoes the most recent save.
         m_CachedEnabledConstraints.Push(enabledConstraints);
      }

      /// <summary>
      /// Restores all enabled constraints in the constraint manager, setting all others to disabled.
      /// </summary>
      public void RestoreEnabledConstraints()
      {
         // A restore with no matching save does nothing and leaves the Enabled states unchanged.
         if (m_CachedEnabledConstraints.Count == 0)
         {
            return;
         }

         IDictionary<string, IConstraint> constraints = m_CachedEnabledConstraints.Pop();
         foreach (IConstraint constraint in m_AvailableConstraints)
         {
            // Every available constraint whose ID is missing from the snapshot is disabled. That
            // includes constraints added after the save.
            constraint.Enabled = constraints.ContainsKey(constraint.ID);
         }
      }

      /// <summary>
      /// Registers event listeners.
      /// </summary>
      protected override void OnRegisterEvents(EventHub eventHub)
      {
         base.OnRegisterEvents(eventHub);

         eventHub.RegisterAsListenerForEvent(typeof(ConfigurationLoaded),
            new ConfigurationLoaded.Delegate(OnConfigurationLoaded));

         eventHub.RegisterAsListenerForEvent(typeof(PartsInserted),
            new PartsInserted.Delegate(OnPartsInserted));
         eventHub.RegisterAsListenerForEvent(typeof(PartsDeleted),
            new PartsDeleted.Delegate(OnPartsDeleted));

         eventHub.RegisterAsListenerForEvent(typeof(NodeSelectionUpdated),
            new NodeSelectionUpdated.Delegate(OnNodeSelectionUpdated));

         eventHub.RegisterAsListenerForEvent(typeof(EnableConstraints),
            new EnableConstraints.Delegate(OnEnableConstraints));

         eventHub.RegisterAsListenerForEvent(typeof(DisableConstraints),
            new DisableConstraints.Delegate(OnDisableConstraints));

         eventHub.RegisterAsListenerForEvent(typeof(PlayerStateChanged),
            new PlayerStateChanged.Delegate(OnPlayerStateChanged));

         eventHub.RegisterAsListenerForEvent(typeof(ShowAnimatedConstraints),
            new ShowAnimatedConstraints.Delegate(OnShowAnimatedConstraints));

         eventHub.RegisterAsListenerForEvent(typeof(DefaultAttachmentChanged),
            new DefaultAttachmentChanged.Delegate(OnDefaultAttachmentChanged));
      }

      /// <summary>
      /// Unregisters event listeners.
      /// </summary>
      protected override void OnUnregisterEvents(EventHub eventHub)
      {
         base.OnUnregisterEvents(eventHub);

         eventHub.UnRegisterAsListenerForEvent(typeof(ConfigurationLoaded),
            new ConfigurationLoaded.Delegate(OnConfigurationLoaded));

         eventHub.UnRegisterAsListenerForEvent(typeof(PartsInserted),
            new PartsInserted.Delegate(OnPartsInserted));
         eventHub.UnRegisterAsListenerForEvent(typeof(PartsDeleted),
            new PartsDeleted.Delegate(OnPartsDeleted));

         eventHub.UnRegisterAsListenerForEvent(typeof(NodeSelectionUpdated),
            new NodeSelectionUpdated.Delegate(OnNodeSelectionUpdated));

         eventHub.UnRegisterAsListenerForEvent(typeof(EnableConstraints),
            new EnableConstraints.Delegate(OnEnableConstraints));

         eventHub.UnRegisterAsListenerForEvent(typeof(DisableConstraints),
            new DisableConstraints.Delegate(OnDisableConstraints));

         eventHub.UnRegisterAsListenerForEvent(typeof(PlayerStateChanged),
            new PlayerStateChanged.Delegate(OnPlayerStateChanged));

         eventHub.UnRegisterAsListenerForEvent(typeof(ShowAnimatedConstraints),
            new ShowAnimatedConstraints.Delegate(OnShowAnimatedConstraints));

         eventHub.UnRegisterAsListenerForEvent(typeof(DefaultAttachmentChanged),
            new DefaultAttachmentChanged.Delegate(OnDefaultAttachmentChanged));
      }

      /// <summary>
      /// Used to respond to <see cref="ConfigurationLoaded"/> events.
      /// </summary>
      /// <param name="sender">The event sender</param>
      /// <param name="args">Contextual arguments about the event</param>
      private void OnConfigurationLoaded(object sender, ConfigurationLoaded.Arguments args)
      {
         Precondition.ArgumentNotNull(args, "args");

         // The context is replaced on every configuration load, and the handler is hooked on that
         // configuration's animation manager.
         m_KnowledgeObjectContext = args.ValueObject.Context;

         m_KnowledgeObjectContext.ActiveConfiguration.AnimationManager.AnimationModified +=
            OnAnimationModified;
      }

      /// <summary>
      /// Used to respond to <see cref="PartsInserted"/> events.
      /// </summary>
      /// <param name="sender">The event sender</param>
      /// <param name="args">Contextual arguments about the event</param>
      private void OnPartsInserted(object sender, PartsInserted.Arguments args)
      {
         foreach (IHierarchyPartNode insertedPart in args.ValueObject.InsertedNodes.Keys)
         {
            // Walks the list backwards because AddConstraint raises ConstraintChanged, and a
            // listener can change the associated constraints while the loop runs.
            for (int i = insertedPart.Part.AssociatedConstraints.Count - 1; i >= 0; i--)
            {
               IConstraint constraint = insertedPart.Part.AssociatedConstraints[i];
               if (constraint is PhysicalConstraint)
               {
                  PhysicalConstraint physicalConstraint = constraint as PhysicalConstraint;
                  IHierarchyNodeCollection constraintPartNodeIds =
                     m_KnowledgeObjectContext.KnowledgeObject.AvailableParts;

                  // A physical constraint is registered only when both its static part and its
                  // original constrained part are in the model, and only once.
                  if ((constraintPartNodeIds.Contains(
                     physicalConstraint.StaticPart.ID)) &&
                     (constraintPartNodeIds.Contains(
                     physicalConstraint.OriginalConstrainedPart.ID)) &&
                     (!ConstraintExists(constraint)))
                  {
                     AddConstraint(constraint);
                  }
               }
            }
         }
      }

      /// <summary>
      /// Used to respond to <see cref="PartsDeleted"/> events.
      /// </summary>
      /// <param name="sender">The event sender</param>
      /// <param name="args">Contextual arguments about the event</param>
      private void OnPartsDeleted(object sender, PartsDeleted.Arguments args)
      {
         foreach (IHierarchyPartNode deletedPart in args.ValueObject.DeletedNodes.Values)
         {
            // Walks the list backwards because RemoveConstraint disposes the constraint and raises
            // an event, either of which can shrink this list.
            for (int i = deletedPart.Part.AssociatedConstraints.Count - 1; i >= 0; i--)
            {
               IConstraint deletedConstraint = deletedPart.Part.AssociatedConstraints[i];

               // Another deleted part may share this constraint and may already have removed it.
               // The check avoids the "does not belong" precondition failure.
               if (ConstraintExists(deletedConstraint))
               {
                  RemoveConstraint(deletedConstraint);
               }
            }
         }
      }

      /// <summary>
      /// Used to respond to <see cref="EnableConstraints"/> events.
      /// </summary>
      /// <param name="sender">The event sender</param>
      /// <param name="args">Contextual arguments about the event</param>
      private void OnEnableConstraints(object sender, EnableConstraints.Arguments args)
      {
         foreach (string key in args.ValueObject.ConstraintsToEnable.Keys)
         {
            IConstraint constraint = GetConstraintByID(key);
            if (constraint != null && !constraint.Enabled)
            {
               constraint.Enabled = true;

               // Set status of the constraint if not animating.
               if (!m_AnimationPlaying && !constraint.Active)
               {
                  constraint.Active = args.ValueObject.ConstraintsToEnable[key];
               }
            }
         }
      }

      /// <summary>
      /// Used to respond to <see cref="DisableConstraints"/> events.
      /// </summary>
      /// <param name="sender">The event sender</param>
      /// <param name="args">Contextual arguments about the event</param>
      private void OnDisableConstraints(object sender, DisableConstraints.Arguments args)
      {
         ICollection<IConstraint> constraintsToDisable = args.ValueObject.ConstraintsToDisable;
         Invariant.ObjectNotNull(
            constraintsToDisable, "constraintsToDisable");

         foreach (IConstraint constraintToDisable in constraintsToDisable)
         {
            if (constraintToDisable.Enabled)
            {
               constraintToDisable.Enabled = false;
            }
         }
      }

      #endregion

      #region Private Methods

      /// <summary>
      /// Create a constraint of the specified type.
      /// </summary>
      /// <param name="name">Name of the constraint</param>
      /// <param name="type">Type of constraint</param>
      /// <param name="constrainedPart">Part constrained by the constraint</param>
      /// <returns>Instantiated constraint</returns>
      private IPhysicalConstraint CreateConstraintInternal(string name, ConstraintType type, IHierarchyPartNode constrainedPart)
      {
         Precondition.ArgumentNotNull(name, "name");
         Precondition.ArgumentNotEmpty(name, "name");
         Precondition.ArgumentNotNull(constrainedPart, "constrainedPart");
         Invariant.ObjectNotNull(m_AvailableConstraints, "m_ModelConstraints");

         // Determine the longest dimension of the model
         int longestModelDimension = m_KnowledgeObjectContext.KnowledgeObject.CalculateLongestModelDimension();

         // Define a new constraint using the specified parameters and return
         IPhysicalConstraint constraint = new PhysicalConstraint(Guid.NewGuid().ToString(),
            name, type, constrainedPart, null, m_KnowledgeObjectContext, longestModelDimension);

         // Add constraint to global hidden constraints list and hide it
         if (!m_ConstraintsVisible && constraint.Visible)
         {
            m_GlobalHiddenConstraints.Add(constraint);
            constraint.Visible = false;
         }

         return constraint;
      }

      /// <summary>
      /// Internal function to remove a constraint from 
      /// various containers in <see cref="ConstraintManager"/>.
      /// </summary>
      private void RemoveConstraintInternal(IConstraint constraint)
      {
         Precondition.ArgumentNotNull(constraint, "constraint");
         // Removing a constraint that the manager does not hold fails the precondition. Callers
         // that cannot be sure check ConstraintExists first, as OnPartsDeleted does.
         Precondition.Argument(ConstraintExists(constraint),
            "The constraint does not belong to the system.");

         // Hiding and unhooking happen before disposal, so no EnabledChanged handler runs on a
         // disposed constraint.
         constraint.Visible = false;

         constraint.EnabledChanged -= OnConstraintEnabledChanged;

         m_AvailableConstraints.Remove(constraint);
         m_GlobalHiddenConstraints.Remove(constraint);
         m_ExternalConstraints.Remove(constraint);
         // The constraint stays in the removed list even after it is disposed, so
         // RemovedConstraints holds disposed instances.
         m_RemovedConstraints.Add(constraint);

         constraint.Dispose();
      }

      /// <summary>
      /// A common function used to fire the constraint changed event.
      /// </summary>
      private void FireConstraintChangedEvent(ConstraintChanged.Action action,
         IEnumerable<IConstraint> constraints)
      {
         // Get the event hub we need to dispatch on
         EventHub eventHub = EventHubController.Instance[EventHubKey];
         Invariant.ObjectNotNull(eventHub,
            "event hub in ConstraintManager");

         // Fire the event
         eventHub.Events[typeof(ConstraintChanged)].Invoke(this,
            new ConstraintChanged.Arguments(new ConstraintChanged.Arguments.Values(
               action, constraints)));
      }

      /// <summary>
      /// Computes the rotation direction and gain of a node during the rotation.
      /// </summary>
      /// <param name="guideDirection"> Unit vector which defines rotation axis </param>
      /// <returns> The computed gain </returns>
      private double ComputeRotationDirectionAndGain(IPoint3D guideDirection)
      {
         // Get the difference between the rot. axis vector and the
         //camera dir (normalization of camera direction is not
         //required since unit vectors are being used).
         IPoint3D direction = m_KnowledgeObjectContext.ActiveViewport.ActiveCamera.Direction;
         double dotProduct = 
            System.Math.Abs(guideDirection.X * direction.X +
                            guideDirection.Y * direction.Y +
                            guideDirection.Z * direction.Z);

         // Floating-point rounding can push the dot product of two unit vectors slightly above 1,
         // and Asin returns NaN for any input above 1.
         if (dotProduct > 1)
         {
            dotProduct = 1;
         }

         double angle;
         double gain = 1;
         // Asin of the clamped absolute dot product gives the angle in degrees between the
         // rotation axis and the camera's view plane. It is 0 when the axis lies in the view plane
         // and 90 when the axis points along the view direction.
         angle = System.Math.Asin(dotProduct) * 180 / System.Math.PI;

         // Gain as been computed using a t90 from
         // 2nd order polynomial equation taht consistes of
         // gainty = gainty/100 * (a*t90*t90 + b*t90 + c).
         // a = -0.005, b = -0.062, and c = 49.265
         const int RotationLimit = 89;
         // At 89 degrees or more the gain stays at 1. Below that the polynomial gives about 49.3
         // at 0 degrees, about 34.6 at 45 degrees and about 4.1 at 88 degrees.
         if (angle < RotationLimit)
         {
            gain = -0.005 * angle * angle - 0.062 * angle + 49.265;
         }

         // Return the gain.
         return gain;
      }

      /// <summary>
      /// Used to respond to <see cref="NodeSelectionUpdated"/> events.
      /// </summary>
      /// <param name="sender">The event sender</param>
      /// <param name="args">Contextual arguments about the event</param>
      private void OnNodeSelectionUpdated(object sender, NodeSelectionUpdated.Arguments args)
      {
         // Selection changes outside the primary viewport leave the external constraints as they
         // are.
         if (m_KnowledgeObjectContext.IsPrimaryViewportActive)
         {
            UpdateExternalConstraints();
         }
      }

      /// <summary>
      /// Method that would return a set of constraints (owned by selected children) 
      /// that
      /// belong to nodes that are not selected.
      /// </summary> 
      private List<IConstraint> FindExternalConstraintsInSelectionInternal(
         ICollection<IHierarchyPartNode> selectedPartsCollection)
      {
         Precondition.ArgumentNotNull(selectedPartsCollection, "selectedPartsCollection");

         // The selection is copied into a dictionary so membership tests are hash lookups rather
         // than list scans. Duplicate nodes in the input would throw on Add.
         PartNodeSelection selectedParts = new PartNodeSelection();

         // Initialize the P2n dictionary.
         foreach (IHierarchyPartNode item in selectedPartsCollection)
         {
            selectedParts.Add(item, true);
         }

         // Container to hold external constraints
         List<IConstraint> result = new List<IConstraint>();

         // For the list of active parts do:
         foreach (IHierarchyPartNode part in selectedPartsCollection)
         {
            // Get constraint that moves the primary part.
            IConstraint activeConstraint = part.Part.ActiveConstraint;

            //if AC belongs to the list of m_AvailableConstraints do:
            if (activeConstraint != null &&
                !result.Contains(activeConstraint) &&
                m_AvailableConstraints.Contains(activeConstraint))
            {
               //if AC is a physical constraint do:
               if (activeConstraint is IPhysicalConstraint)
               {
                  IPhysicalConstraint physicalConstraint =
                     activeConstraint as IPhysicalConstraint;

                  // Get child part of the constraint and see if it is part of the
                  // active parts
                  if (selectedParts.ContainsKey(
                     physicalConstraint.ConstrainedPart) &&
                      // Since child part is in the list of active parts...
                      !selectedParts.ContainsKey(physicalConstraint.StaticPart))
                  // ...check if parent part is there too.
                  {
                     // The default module for a physical constraint 
                     // belongs in the user's selection, so
                     // add the constraint to the list of 
                     // external constraints.

                     // NOTE: Order matters here.
                     result.Add(activeConstraint);
                  }
               }
               else if (activeConstraint is IAnimatedConstraint)
               {
                  IAnimatedConstraint animatedConstraint =
                     activeConstraint as IAnimatedConstraint;

                  // An animated constraint counts as external when any of its parts is in the
                  // selection.
                  if (AreAnimatedPartsSelected(selectedParts, animatedConstraint))
                  {
                     result.Add(animatedConstraint);
                  }
               }
            }

            // Find all constraints that are relevant by examining the parts in the selection
            result.AddRange(

               // Get from parts that are expected.
               part.Part.AssociatedConstraints.FindAll(
               delegate(IConstraint constraint)
               {
                  // Skip constraints that were already found.
                  if (result.Contains(constraint))
                  {
                     return false;
                  }

                  if (constraint.Enabled &&
                      constraint != activeConstraint &&
                      m_AvailableConstraints.Contains(constraint))
                  {
                     if (constraint is IPhysicalConstraint)
                     {
                        IPhysicalConstraint physicalConstraint = constraint as IPhysicalConstraint;

                        if (selectedParts.ContainsKey(physicalConstraint.ConstrainedPart) &&
                            !selectedParts.ContainsKey(physicalConstraint.StaticPart) &&
                            // Confirm that the part is the constrained part
                            physicalConstraint.ConstrainedPart == part)
                        {
                           return true;
                        }
                     }
                     else if (constraint is IAnimatedConstraint)
                     {
                        IAnimatedConstraint animatedConstraint = constraint as IAnimatedConstraint;
                        if (AreAnimatedPartsSelected(selectedParts, animatedConstraint))
                        {
                           return true;
                        }
                     }
                  }

                  return false;
               }
               ));
         }

         // For all removed parts see if there are any constraints that are originally moving it.
         foreach (IHierarchyPartNode associatedPart in selectedPartsCollection)
         {
            // Adds inactive constraints from same-classification parts whose original constrained
            // part they still refer to. This applies only to classified parts in the target
            // workspace.
            List<IConstraint> knownConstraints = FindUnoccupiedTypedConstraints(associatedPart);
            result.AddRange(knownConstraints.FindAll(constraint =>
               !result.Contains(constraint) && constraint.Enabled && !result.Contains(constraint) &&
               m_AvailableConstraints.Contains(constraint) &&
               (constraint is IPhysicalConstraint
               ? !selectedParts.ContainsKey(
                  (constraint as IPhysicalConstraint).StaticPart)
               : (constraint is IAnimatedConstraint &&
                  AreAnimatedPartsSelected(selectedParts, (constraint as IAnimatedConstraint)))
               )
               ));
         }

         // Return all constraints that have been discovered.
         return result;
      }

      /// <summary>
      /// Determines if any animated parts of an animated constraint are found in the list of selected parts.
      /// </summary>
      private static bool AreAnimatedPartsSelected(IDictionary<IHierarchyPartNode, bool> selectedParts, 
         IAnimatedConstraint animatedConstraint)
      {
         Precondition.ArgumentNotNull(selectedParts, "selectedParts");
         Precondition.ArgumentNotNull(animatedConstraint, "animatedConstraint");

         return animatedConstraint.IsTrueForAnyPart(selectedParts.ContainsKey);
      }

      /// <summary>
      /// Used to store the Play State for the active configuration
      /// </summary>
      private void OnPlayerStateChanged(object sender, PlayerStateChanged.Arguments args)
      {
         m_AnimationPlaying = args.ValueObject.NewState == PlayerState.Playing;
      }

      /// <summary>
      /// Event handler for an enabled state change
      /// </summary>
      private void OnConstraintEnabledChanged(object sender, RallaLia.Extensibility.Events.EventArgs<bool> args)
      {
         // The sender must be the constraint itself, since this handler is hooked only onto
         // constraints in AddConstraint and AddConstraints.
         IConstraint constraint = sender as IConstraint;
         Invariant.ObjectNotNull(constraint, "constraint");

         if (args.Value)
         {
            // Upon enabling constraint, refresh the active state of this constraint.
            List<IConstraint> constraints = new List<IConstraint>() { constraint };
            RefreshConstraintsActiveState(constraints);
         }
         else
         {
            // deactivate constraint
            constraint.Active = false;

            // Flag animated constraint to be at the starting point
            if (constraint is IAnimatedConstraint)
            {
               (constraint as IAnimatedConstraint).CurrentTime = TimeSpan.MinValue;
            }
         }
         
         // Remove the constraint from the collection of external constraints
         if (m_ExternalConstraints.Contains(constraint))
         {
            m_ExternalConstraints.Remove(constraint);
         }
      }

      /// <summary>
      /// Event that is used to handle the <see cref="ShowAnimatedConstraints"/> Event.
      /// </summary>
      private void OnShowAnimatedConstraints(object sender, ShowAnimatedConstraints.Arguments args)
      {
         foreach (KeyValuePair<string, TimeSpan> item in args.ValueObject.ConstraintsAndTime)
         {
            IAnimatedConstraint constraint =
               GetConstraintByID(item.Key) as IAnimatedConstraint;

            if (constraint != null)
            {
               TimeSpan setTime = item.Value;

               IFrameworkWorkspace currentWorkspace =
                  m_KnowledgeObjectContext.PrimaryCanvas.TargetWorkspace;
               // A time outside 0 to the animation length, or parts that are not all in the
               // current workspace, deactivates the constraint instead of showing it.
               if (setTime < TimeSpan.Zero || setTime > constraint.Animation.Length ||
                   !currentWorkspace.ContainsRange(constraint.Parts))
               {
                  constraint.Active = false;
                  continue;
               }

               constraint.Active = true;
               constraint.ShowAtTime(m_KnowledgeObjectContext, setTime);
            }
         }
      }

      /// <summary>
      /// Event that would invalidate the state of an animated constraint whose animation is
      /// modified after it has been created.
      /// </summary>
      private void OnAnimationModified(object sender, RallaLia.Extensibility.Events.EventArgs<string> args)
      {
         string configId = m_KnowledgeObjectContext.ActiveConfiguration.ID;
         IAnimationManager animationManager = m_KnowledgeObjectContext.ActiveConfiguration.AnimationManager;
         string animationId = args.Value;
         Invariant.Check(!string.IsNullOrEmpty(animationId),
            "Invalid animation ID");

         // Update all animated constraints that depend on the modified animation
         foreach (IConstraint constraint in m_AvailableConstraints)
         {
            if (!(constraint is IAnimatedConstraint))
            {
               continue;
            }

            // Replace the animation of the constraint with a fresh copy of the modified animation
            IAnimatedConstraint animationConstraint = constraint as IAnimatedConstraint;
            // The configuration ID is matched as well, because the same animation ID can exist in
            // other configurations.
            if (animationConstraint.Animation.ID.Equals(animationId) &&
                animationConstraint.ConfigurationId.Equals(configId))
            {
               // Each matching constraint gets its own clone of the modified key frames, so it
               // does not share the manager's instance. Eager loading makes the frames available
               // right away.
               IKeyFrameDictionary updatedAnimation = (IKeyFrameDictionary)
                                                      ((ICloneable)
                                                       animationManager.KeyFrameDictionaries[animationId]).
                                                         Clone();
               updatedAnimation.LoadingPreference = AnimationLoadingOption.EagerLoad;
               animationConstraint.Animation = updatedAnimation;
            }
         }
      }

      /// <summary>
      /// Retrieves an animated constraint associated with a configuration using both the configuration id,
      /// and the animation id.
      /// </summary>
      /// <returns>
      /// A constraint if one is found, otherwise null is returned.
      /// </returns>
      private IAnimatedConstraint GetAnimatedConstraintFromConfigurationWithAnimationId(
         string configurationId, string animationId)
      {
         /* Precondition checking, invariants are not checked here due to it being an internal 
          * operation.
          */
         Precondition.ArgumentNotNull(animationId, "animationId");
         Precondition.ArgumentNotEmpty(animationId, "animationId");

         // Iterate over the constraint list, finding the animated constraint we are looking for,
         // using both the configId as well as the animationId to retrieve only those constraints 
         // that meet both criteria
         foreach (IConstraint constraint in m_AvailableConstraints)
         {
            if (constraint is IAnimatedConstraint)
            {
               IAnimatedConstraint animatedConstraint = constraint as IAnimatedConstraint;
               if (animatedConstraint.ConfigurationId.Equals(configurationId) &&
                   animatedConstraint.Animation.ID.Equals(animationId))
               {
                  return animatedConstraint;
               }
            }
         }

         return null;
      }

      /// <summary>
      /// Common method that checks and handles existence of task
      /// associated with the target constraints.
      /// </summary>
      /// <returns>
      /// Returns true if any task with constraints in use exists, otherwise
      /// returns false.
      /// </returns>
      private bool CheckAndShowConstraintsInUseErrorMessageInternal(IEnumerable<IConstraint> constraintsToCheck)
      {
         Precondition.ArgumentNotNull(constraintsToCheck, "constraintsToCheck");

         // Task names are wrapped in quotes and joined with commas for the message. For example,
         // tasks A and B become "A","B".
         List<string> taskResult = new List<string>(m_KnowledgeObjectContext.ActiveConfiguration.TaskDataManager.
                                     RetrieveTasksWithConstraintsInUse(constraintsToCheck));
         if (taskResult.Count == 0)
         {
            return false;
         }

         //format task names by adding double quotes
         for (int i= 0; i < taskResult.Count; i++)
         {
            taskResult[i] = string.Format(TaskNameFormatting, taskResult[i]);
         }

         

         string errorMessage = String.Format(StringsResources.ErrorCannotDeleteConstraintInUse,
                                             string.Join(Comma, taskResult.ToArray()));

         // The message box blocks until the user closes it. The return value is true whenever at
         // least one task uses one of the constraints.
         MessageBox.Show(errorMessage, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
         return true;
      }

      /// <summary>
      /// Handles the <see cref="DefaultAttachmentChanged"/> event.
      /// </summary>
      private void OnDefaultAttachmentChanged(object sender, DefaultAttachmentChanged.Arguments arguments)
      {
         Precondition.ArgumentNotNull(arguments.ValueObject.ChildToParent, "ConstraintsManager.OnDefaultAttachmentChanged:ChildToParent");

         // With the new attachment, the animated constraints need to know if the sense of the attachment is reversed (if the 
         // active node that was just selected is the child of the target part, not the parent).
         foreach (IConstraint constraint in m_AvailableConstraints)
         {
            // Animations update which nodes they affect, based on whether the new attachment runs
            // from child to parent.
            if (constraint is IAnimatedConstraint)
               (constraint as IAnimatedConstraint).Animation.UpdateAffectedNodes(arguments.ValueObject.ChildToParent);
         }
      }
      #endregion Private Methods

      /// <summary>
      /// This method prepares transform collection based on version to be loaded.
      /// </summary>
      /// <param name="versionToBeLoaded"> Version to be loaded</param>
      /// <returns> The collection of prepared transforms </returns>
      internal static ArrayList PrepareTransformCollections(Version versionToBeLoaded)
      {
         return new ArrayList();
      }
   }
}
