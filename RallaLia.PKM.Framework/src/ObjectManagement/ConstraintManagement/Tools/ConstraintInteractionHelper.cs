using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.KnowledgeObject.Configuration;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.Interaction;
using RallaLia.PKM.Framework.ObjectManagement.ConstraintManagement;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.Utility;
using RallaLia.PKM.N3DServices;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;

namespace RallaLia.PKM.Framework.ObjectManagement.ConstraintManagement.Tools
{
  internal static class ConstraintInteractionHelper
  {
    #region Fields (3)

    private static readonly double MovementTolerance = 5.0E-06;

    // Between -0.9 and -1.0
    private static readonly double DotProductInOppositeDirectionTolerance = -0.9995;
    private static readonly int ToolTipDelay = 5000;

    #endregion Fields

    #region Methods (29)

    // Public Methods (6) 

    public static void HandlePhysicalConstraintMouseAction(IKnowledgeObjectContext context,
      HierarchyNodeBase[] nodes,
      IPoint3D startPosition,
      IPoint3D endPosition,
      IPoint3D worldOffset,
      IPoint3D mouseDownWorldPoint,
      IHierarchyPartNode partUnderMouse,
      IPhysicalConstraint constraint)
    {
      ActOnPhysicalConstraint(context,
        nodes,
        startPosition,
        endPosition,
        worldOffset,
        partUnderMouse,
        mouseDownWorldPoint,
        constraint);
    }

    public static bool HandleAnimatedConstraintMouseAction(IKnowledgeObjectContext context,
      IHierarchyPartNode partUnderMouse,
      IPoint3D mouseDownWorldPoint,
      IPoint3D worldOffset,
      IAnimatedConstraint constraint)
    {
      Precondition.ArgumentNotNull(partUnderMouse, "partUnderMouse");
      Precondition.ArgumentNotNull(context, "context");

      // Cloned because the world transform may be updated in place. RefreshConstraintActiveState
      // needs the before and after transforms to differ.
      var previousTransform = partUnderMouse.Part.WorldTransform.Clone();
      var result = ActOnAnimatedConstraint(context,
        mouseDownWorldPoint,
        worldOffset,
        partUnderMouse,
        constraint);
      context.ConstraintManager.RefreshConstraintActiveState(constraint,
        context.PrimaryCanvas.TargetWorkspace,
        partUnderMouse,
        previousTransform,
        partUnderMouse.Part.WorldTransform);

      // Attachments are reinterpreted after the constraint state is refreshed so they follow the
      // new part locations.
      context.ActiveAttachments.InterpretUsingCurrentLocations();

      return result;
    }

    public static bool ShowMultipleActiveConstraintsTooltip(IKnowledgeObjectContext context, Point mouseLocation)
    {
      Precondition.ArgumentNotNull(context, "context");
      Precondition.ArgumentNotNull(context.PrimaryCanvas, "PrimaryCanvas");

      var multipleContraints = context.ConstraintManager.ActiveExternalConstraints;
      // The warning appears only when more than one external constraint is active at the same
      // time. A single constraint returns false.
      if (multipleContraints.Count > 1)
      {
        var constraintTooltip = context.PrimaryCanvas.CanvasToolTip;
        Invariant.ObjectNotNull(constraintTooltip,
          "constraintTooltip");
        constraintTooltip.ToolTipIcon = ToolTipIcon.Warning;
        constraintTooltip.ToolTipTitle = Resources.Strings.StringsResources.WarningMessageTitle;

        // Show receives null if the canvas is not a RenderCanvas.
        var renderCanvas = context.PrimaryCanvas as RenderCanvas;
        constraintTooltip.Active = true;
        constraintTooltip.Show(Resources.Strings.StringsResources.ExternalConstraintsErrorString,
          renderCanvas,
          mouseLocation,
          ToolTipDelay);
        return true;
      }

      return false;
    }

    public static void ShowPartDoesNotMoveToolTip(IKnowledgeObjectContext context,
      Point mouseLocation,
      IEnumerable nodes,
      IAnimatedConstraint constraint)
    {
      Precondition.ArgumentNotNull(context, "context");
      Precondition.ArgumentNotNull(context.PrimaryCanvas, "PrimaryCanvas");

      var renderConstraintTooltip = context.ConstraintManager.ShowAnimatedConstraintTooltips;
      if (!renderConstraintTooltip)
      {
        return;
      }

      var constraintTooltip = context.PrimaryCanvas.CanvasToolTip;
      Invariant.ObjectNotNull(constraintTooltip,
        "constraintTooltip");

      constraintTooltip.Active = true;

      // A static part from a nested constraint gets a warning. Any other blocked move gets only an
      // info tooltip.
      var containsStaticPartFromNestedConstraint = constraint.ContainsStaticPartFromNestedConstraint(nodes);

      string message;
      if (containsStaticPartFromNestedConstraint)
      {
        constraintTooltip.ToolTipIcon = ToolTipIcon.Warning;
        constraintTooltip.ToolTipTitle = Resources.Strings.StringsResources.CannotMoveStaticPartInAnimatedConstraintToolTipTitle;
        message = Resources.Strings.StringsResources.CannotMoveStaticPartInAnimatedConstraintToolTipMessage;
      }
      else
      {
        constraintTooltip.ToolTipIcon = ToolTipIcon.Info;
        constraintTooltip.ToolTipTitle = Resources.Strings.StringsResources.CannotMovePartInAnimatedConstraintToolTipTitle;
        message = Resources.Strings.StringsResources.CannotMovePartInAnimatedConstraintToolTipMessage;
      }

      var renderCanvas = context.PrimaryCanvas as RenderCanvas;
      constraintTooltip.Show(message,
        renderCanvas,
        mouseLocation,
        ToolTipDelay);
    }

    /// <summary>
    /// Adds the given relative transform to the nodes and snaps a newly triggered constraint.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <param name="partUnderMouse">The part under the mouse.</param>
    /// <param name="relativeTransform">The relative transform.
    /// The relative transform must not be <see langword="null"/>.</param>
    /// <param name="nodes">A collection of nodes to move.</param>
    /// <remarks>Precondition.</remarks>
    public static void AddTransformAndTrySnapping(IKnowledgeObjectContext context,
      IHierarchyPartNode partUnderMouse,
      IMatrix4x4 relativeTransform,
      HierarchyNodeBase[] nodes)
    {
      // Only relativeTransform and nodes are checked. context and partUnderMouse are dereferenced
      // without checks.
      Precondition.ObjectNotNull(relativeTransform, "RelativeTransform is null.");
      Precondition.ObjectNotNull(nodes, "The collection of nodes is null.");

      IConstraint triggeredConstraint = null;

      var storageManager = context.ConstraintManager as ConstraintManager;

      // Constraint states are captured before the move so that a constraint switching from
      // inactive to active can be detected. Duplicate IDs in the collection would throw.
      var cachedContraintStates = new Dictionary<string, bool>();
      foreach(var i in storageManager.ExternalConstraintsInSelectedParts)
      {
        cachedContraintStates.Add(i.ID, i.Active);
      }

      // Each node is cast to HierarchyPartNode. Any non-part node in the array throws an invalid
      // cast.
      foreach(HierarchyPartNode node in nodes)
      {
        node.Part.AddWorldTransform(relativeTransform,
          true);
      }

      foreach(var constraint in storageManager.ExternalConstraintsInSelectedParts)
      {
        // Only the first newly activated constraint is snapped. Others that activated on the same
        // move are left as is.
        if (constraint.Active && constraint.Active != cachedContraintStates[constraint.ID])
        {
          triggeredConstraint = constraint;
          break;
        }
      }

      if (triggeredConstraint != null)
      {
        PerformSnapping(context,
          triggeredConstraint,
          partUnderMouse);
      }

      context.ActiveAttachments.InterpretUsingCurrentLocationsForHierarchyNodes(nodes);
    }

    internal static void ShowAnimatedConstraintAtTime(IKnowledgeObjectContext context,
      IAnimatedConstraint constraint,
      TimeSpan currentTime,
      TimeSpan newTime)
    {
      Precondition.ArgumentNotNull(context, "context");
      Precondition.ArgumentNotNull(constraint, "constraint");

      // Bounds check
      if (currentTime < TimeSpan.Zero ||
          currentTime > constraint.Animation.Length)
      {
        return;
      }
      if (newTime < TimeSpan.Zero ||
          newTime > constraint.Animation.Length)
      {
        return;
      }

      var animationManager = context.ActiveConfiguration.AnimationManager;
      var animationEngine = animationManager.Engine;
      var animationFrames = constraint.Animation;
      var animationPlayer = animationManager.Player;
      var camera = context.PrimaryViewport.ActiveCamera;

      // Cache old state
      var cachedAlwaysDelayLoading = animationManager.AlwaysDelayLoad;
      try
      {
        // Setup
        var movingBackwards = newTime < currentTime;

        // Both lookups use the current time. Direction decides which side's frame governs the
        // constraint set.
        var previousFrame = ((animationFrames.GreatestLowerBound(currentTime) as
          PKM.Framework.ObjectManagement.AnimationManagement.Engine.
          KeyFrameDictionaryEnumerator)).Value;
        var nextFrame =
          ((animationFrames.LeastUpperBound(currentTime) as
            PKM.Framework.ObjectManagement.AnimationManagement.Engine.KeyFrameDictionaryEnumerator)).Value;

        // The disable list keeps constraints that the governing frame owns, plus all animated
        // ones. Every other enabled constraint is switched off for the preview.
        var constraintsToDisable = GetConstraintsToDisable(context,
          constraint,
          movingBackwards ? previousFrame : nextFrame);
        var constraintsToEnable = GetConstraintsToEnable(previousFrame,
          nextFrame,
          movingBackwards);

        SetupConstraints(context,
          constraintsToDisable,
          constraintsToEnable);

        // These flags hold only for the duration of the preview. The finally block resets them
        // unconditionally, so the camera is unlocked even if it was locked before the call.
        animationPlayer.IsConstraintMovementEnabled = true;
        camera.Locked = true;
        animationManager.AlwaysDelayLoad = false;

        ShowInterpolatedFrame(context,
          constraint,
          animationEngine,
          newTime);
      }
      finally
      {
        // Restore state
        animationManager.AlwaysDelayLoad = cachedAlwaysDelayLoading;
        camera.Locked = false;
        animationPlayer.IsConstraintMovementEnabled = false;
      }
    }

    // Non-Public Methods (23) 

    /// <summary>
    /// Moves or rotates the constrained part of the given physical constraint.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <param name="nodes">A collection of nodes to move.</param>
    /// <param name="physicalConstraint">The physical constraint.
    /// The physical constraint must not be <see langword="null"/>.</param>
    private static void ActOnPhysicalConstraint(IKnowledgeObjectContext context,
      HierarchyNodeBase[] nodes,
      IPoint3D startPosition,
      IPoint3D endPosition,
      IPoint3D worldOffset,
      IHierarchyPartNode partUnderMouse,
      IPoint3D mouseDownWorldPoint,
      IPhysicalConstraint physicalConstraint)
    {
      Precondition.ArgumentNotNull(context,
        "context");
      Precondition.ArgumentNotNull(nodes,
        "nodes");
      Precondition.ArgumentNotNull(startPosition,
        "startPosition");
      Precondition.ArgumentNotNull(endPosition,
        "endPosition");
      Precondition.ArgumentNotNull(partUnderMouse,
        "partUnderMouse");
      Precondition.ArgumentNotNull(physicalConstraint,
        "physicalConstraint");

      var workspace = context.RenderCanvas.TargetWorkspace;
      // Both parts must be in the target workspace. Otherwise the drag is ignored and the
      // constraint is not activated.
      if (!workspace.Contains(physicalConstraint.ConstrainedPart.Part) ||
        !workspace.Contains(physicalConstraint.StaticPart.Part))
      {
        return;
      }

      physicalConstraint.Active = true;

      IMatrix4x4 relativeTransform = null;

      var tool = context.PrimaryCanvas.CurrentInteractionController.Tool;
      // For any tool other than Manipulate or Rotate, or for a Pin without an end point,
      // relativeTransform stays null and no transform is applied.
      if (tool is ManipulateTool)
      {
        Precondition.ArgumentNotNull(worldOffset,
          "worldOffset");

        relativeTransform = context.ConstraintManager.MoveNode(physicalConstraint.ConstrainedPart,
          startPosition,
          endPosition,
          worldOffset);
      }
      else if (tool is RotateTool)
      {
        var distance = (physicalConstraint as PhysicalConstraint).GetPartsProjectedDistance();
        if(physicalConstraint.Type != ConstraintType.Pin || physicalConstraint.GetEndPoint(distance) != null)
        {
          relativeTransform = context.ConstraintManager.RotateNode(physicalConstraint.ConstrainedPart,
            mouseDownWorldPoint,
            startPosition,
            endPosition);
        }  
      }

      if (relativeTransform == null)
      {
        return;
      }

      AddTransformAndTrySnapping(context,
        partUnderMouse,
        relativeTransform,
        nodes);
    }

    private static void PerformSnapping(IKnowledgeObjectContext context,
      IConstraint constraint,
      IHierarchyPartNode partUnderMouse)
    {
      Precondition.ArgumentNotNull(context,
        "context");
      Precondition.ArgumentNotNull(constraint,
        "constraint");
      Precondition.ArgumentNotNull(partUnderMouse,
        "partUnderMouse");

      if (constraint is IPhysicalConstraint)
      {
        SnapPhysicalConstraint(context,
          constraint as IPhysicalConstraint);
      }

      if (constraint is IAnimatedConstraint)
      {
        SnapAnimatedConstraint(context,
          constraint as IAnimatedConstraint);
      }
    }

    private static void SnapAnimatedConstraint(IKnowledgeObjectContext context,
      IAnimatedConstraint animatedConstraint)
    {
      Precondition.ArgumentNotNull(context,
        "context");
      Precondition.ArgumentNotNull(animatedConstraint,
        "animatedConstraint");

      var endBehavior = animatedConstraint.EndBehavior;
      var startBehavior = animatedConstraint.StartBehavior;

      // Snaps to the end that is Stay bound when the other end is Free. When both are Free, the
      // part snaps at the current time. When both are Stay, it does not snap.
      if (endBehavior == ConstraintPointBehavior.Free && startBehavior == ConstraintPointBehavior.Stay)
      {
        animatedConstraint.ShowAtTime(context,
          animatedConstraint.Animation.Length);
      }
      else if (endBehavior == ConstraintPointBehavior.Stay && startBehavior == ConstraintPointBehavior.Free)
      {
        animatedConstraint.ShowAtTime(context,
          TimeSpan.Zero);
      }
      else if (endBehavior == ConstraintPointBehavior.Free && startBehavior == ConstraintPointBehavior.Free)
      {
        animatedConstraint.ShowAtTime(context,
          animatedConstraint.CurrentTime);
      }
      // both behaviors = Stay snapping is turned off
    }

    private static void SnapPhysicalConstraint(IKnowledgeObjectContext context,
      IPhysicalConstraint constraint)
    {
      Precondition.ArgumentNotNull(context,
        "context");
      Precondition.ArgumentNotNull(constraint,
        "constraint");

      var oldWorldMatrix = constraint.ConstrainedPart.Part.WorldTransform;
      constraint.SnapPart(constraint.ConstrainedPart);
      context.ActiveAttachments.InterpretUsingCurrentLocation(constraint.ConstrainedPart.Part);

      // Computes the snap's delta as the old transform's inverse composed with the new one. The
      // same delta is then applied to the other selected parts, so the selection moves rigidly
      // with the snapped part.
      var relativeTransform = oldWorldMatrix.Inverse();
      relativeTransform.AddTransform(constraint.ConstrainedPart.Part.WorldTransform);

      var nodes = context.HierarchyRoot.Collect(NodeCollector.Selector.SelectedNodes &
        NodeCollector.Selector.PartNodes);

      // The constrained part is skipped because SnapPart has already moved it.
      foreach (IHierarchyPartNode node in nodes.Values)
      {
        if (node != constraint.ConstrainedPart)
        {
          node.Part.AddWorldTransform(relativeTransform,
            true);
        }
      }

      foreach (IHierarchyPartNode node in nodes.Values)
      {
        if (node != constraint.ConstrainedPart)
        {
          context.ActiveAttachments.InterpretUsingCurrentLocation(node.Part);
        }
      }
    }

    /// <summary>
    /// Moves the part along the animated constraint.
    /// </summary>
    /// <param name="context"></param>
    /// <param name="mouseDownWorldPoint"></param>
    /// <param name="worldOffset"></param>
    /// <param name="part"></param>
    /// <param name="constraint"></param>
    /// <returns>true if part could move, false otherwise. 
    /// If part cannot move, it is because the current time is zero, and the part cannot
    /// move horizantally.</returns>
    private static bool ActOnAnimatedConstraint(IKnowledgeObjectContext context,
      IPoint3D mouseDownWorldPoint,
      IPoint3D worldOffset,
      IHierarchyPartNode part,
      IAnimatedConstraint constraint)
    {
      Precondition.ArgumentNotNull(context,
        "context");
      Precondition.ArgumentNotNull(worldOffset,
        "worldOffset");
      Precondition.ArgumentNotNull(part,
        "part");
      Precondition.ArgumentNotNull(constraint,
        "constraint");

      // Find the keyframes: previous and next.
      var animationFrames = constraint.Animation;
      var currentTime = constraint.CurrentTime;

      IKeyFrame previousFrame; IKeyFrame nextFrame;
      FindClosestPreviousAndNextFrames(animationFrames,
        currentTime,
        true,
        out previousFrame,
        out nextFrame);

      double changes;
      int direction;

      // Matrices are looked up by part ID in both frames. A part without a node state in either
      // frame throws a key lookup failure rather than returning false.
      if (!FindPartTransformChangesBetweenFrames(part,
        mouseDownWorldPoint,
        worldOffset,
        previousFrame.NodeStates[part.ID].WorldTransformation,
        nextFrame.NodeStates[part.ID].WorldTransformation,
        out changes,
        out direction))
      {
        // If no change could be found when the time is positive, there is a possiblity that
        // the changes are just **before** the current time.
        // 
        // Example
        //   If the current time is exactly on a key frame (e.g. at t=3s), and the key frame
        //   at t=4s and the key frame at t=3s are the same, then moving the part will cause
        //   no changes in the searching operation. 
        //   We know that the part *will* move (since the mouse is being moved), but logically
        //   t=3s means right after the key frame at t=2s, which is technically different than
        //   t=3s. Therefore, we slightly decrement the current time to find the actual
        //   change delta that would occur when 'changing' the state of the constraint (i.e.
        //   moving the part).
        const double epsilon = 1;

        // At or before 1 ms there is no earlier interval to fall back to. Going back 1 ms would
        // reach zero or below, which FindClosestPreviousAndNextFrames maps to frames 0 and 1
        // again.
        if (currentTime <= TimeSpan.FromMilliseconds(epsilon))
        {
          // Still no luck; changes could not be found
          return false;
        }

        FindClosestPreviousAndNextFrames(animationFrames,
          TimeSpan.FromMilliseconds(currentTime.TotalMilliseconds - epsilon),
          true,
          out previousFrame,
          out nextFrame);

        // If still no luck, return false
        if (!FindPartTransformChangesBetweenFrames(part,
          mouseDownWorldPoint,
          worldOffset,
          previousFrame.NodeStates[part.ID].WorldTransformation,
          nextFrame.NodeStates[part.ID].WorldTransformation,
          out changes,
          out direction))
        {
          return false;
        }
      }

      // Both success paths return true only when |changes| > double.Epsilon. This makes the later
      // timeDiff / changes division finite.
      Invariant.Check(Math.Abs(changes) > double.Epsilon,
        "changes");

      // At an interior keyframe where the path reverses, a raw direction would flip with the drag.
      // The sign of the last cached delta is kept instead, so the part continues through the turn.
      direction = AdjustToHistoricalDirection((AnimatedConstraint)constraint,
        direction,
        part.ID);

      // If the vector is pointing away from the direction in which the constraint is set to
      // move, do not perform the actual movement. Otherwise, it would appear as if the part
      // is moving in the wrong direction.
      if (IsMovingAwayFromRange(constraint, worldOffset, part, direction))
      {
        // Return true because the part could be moved, but choose not to.
        return true;
      }

      // Prepare
      //
      var worldOffsetMagnitude = MathLibrary.Magnitude(worldOffset);
      var timeDiff = (nextFrame.Time - previousFrame.Time).TotalMilliseconds;

      // Calculate actual constraint time change
      var numSteps = timeDiff/changes;
      // Worked example: frames at 2000 ms and 3000 ms whose translations differ by 4 units give
      // timeDiff = 1000 and changes = 4, so numSteps = 250 ms per unit. A drag of 0.02 units then
      // becomes a delta of 5 ms. When rotation dominates, changes is an angle, so the same ratio
      // is milliseconds per angle unit.
      var delta = numSteps*worldOffsetMagnitude;
      var cachedTime = constraint.CurrentTime;

      // The sign from the direction turns the unsigned delta into a forward or backward time step.
      // This signed value is cached on the constraint further down.
      TimeSpan rawTimeDelta = TimeSpan.FromMilliseconds(direction*delta);

      // The result is an absolute time, not a delta. It is clamped to a keyframe where the part
      // stops moving, or where the step would cross an interior keyframe.
      constraint.CurrentTime = CapTimeBetweenMovableRange(part, constraint, rawTimeDelta);

      // Time may still be past either end here, because the cap lets the first and last frames be
      // overshot. Stay behaviors clamp it back. A Free end keeps the overshoot.
      StickAtEnd(constraint);
      StickAtStart(constraint);

      // Check previews for all constraints that are in active range
      context.ConstraintManager.SaveEnabledConstraints(constraint);
      try
      {
        // Must store delta before calling Show so that the constraint can retrieve
        // it when the swaying solution needs to be computed
        ((AnimatedConstraint) constraint).CachedLastDelta = rawTimeDelta;
        ShowAnimatedConstraintAtTime(context,
          constraint,
          cachedTime,
          constraint.CurrentTime);
      }
      finally
      {
        context.ConstraintManager.RestoreEnabledConstraints();
      }

      return true;
    }

    private static bool IsMovingAwayFromRange(IAnimatedConstraint constraint,
      IPoint3D worldOffset,
      IHierarchyPartNode part,
      int direction)
    {
      Precondition.ArgumentNotNull(constraint,
        "constraint");
      Precondition.ArgumentNotNull(worldOffset,
        "worldOffset");
      Precondition.ArgumentNotNull(part,
        "part");

      var frames = constraint.Animation;
      var index = frames.IndexOf(constraint.CurrentTime);

      // If the index is not in the middle, cannot tell the direction at
      // the end node, so assume part is not moving away
      if(index < 1 || index > frames.Count - 2)
      {
        return false;
      }

      var current = frames[index];
      
      var isPositiveDirection = direction > 0;
      var back = isPositiveDirection ? frames[index - 1] : frames[index + 1];
      var forward = isPositiveDirection ? frames[index + 1] : frames[index - 1];

      // Naming is shifted here. backMatrix holds the current frame, and origMatrix holds the frame
      // behind the drag direction.
      var backMatrix = current.NodeStates[part.ID].WorldTransformation;
      var origMatrix = back.NodeStates[part.ID].WorldTransformation;
      var forwardMatrix = forward.NodeStates[part.ID].WorldTransformation;

      // Only a reversal at the current keyframe, with the dot product under -0.9995, can count as
      // moving away. On a straight path the drag is always followed.
      if(!AreFrameInOppositeDirection(origMatrix, backMatrix, forwardMatrix))
      {
        // Not moving away, so just do the regular thing
        return false;
      }

      var origToBack = FindMovementVector(origMatrix.Translation, backMatrix.Translation);
      var origToBackMagnitude = MathLibrary.Magnitude(origToBack);

      // Not actually moving since origToBackMagnitude is less than some insignificant tolerance
      if (origToBackMagnitude < MovementTolerance)
      {
        return false;
      }

      double mag;
      // Projects the drag onto the back segment's axis, with mag set to the length moved. If the
      // distance left to origin plus mag exceeds the segment length, the drag points away from
      // origin, toward the reversal point.
      var backMatrixClone =
        PartLocationCalculator.TranslateAlongAxis(origMatrix.Translation,
          origToBack,
          worldOffset,
          out mag);
      var backMatrixReal = MathLibrary.CalculateWorldTransform(part.Part.WorldTransform, backMatrixClone);

      // Now compare backMatrixReal and origMatrix, and see if origMatrixClone is closer
      var origMatrixToBackMatrix = FindMovementVector(backMatrixReal.Translation, origMatrix.Translation);
      var origMatrixToBackMatrixMagnitude = MathLibrary.Magnitude(origMatrixToBackMatrix);

      return (origMatrixToBackMatrixMagnitude + mag) > origToBackMagnitude;
    }

    private static int AdjustToHistoricalDirection(AnimatedConstraint constraint,
      int currentDirection,
      string partId)
    {
      Precondition.ArgumentNotNull(constraint, "constraint");
      Precondition.ArgumentNotNull(partId, "partId");
      Precondition.ArgumentNotEmpty(partId, "partId");

      // Unable to make adjustments if there is no last delta time
      var cachedDirection = constraint.CachedLastDelta;
      // A zero cached delta means no drag step has been stored yet, so there is no history to
      // follow.
      if(cachedDirection.Equals(TimeSpan.Zero))
      {
        return currentDirection;
      }

      var frames = constraint.Animation;
      var index = frames.IndexOf(constraint.CurrentTime);

      // If the index is not in the middle, cannot tell the direction at
      // the end node, so assume part is not moving away
      if (index < 1 || index > frames.Count - 2)
      {
        return currentDirection;
      }

      var current = frames[index];

      // Forwards returns false here because, in this function,
      // this is used to determine delta1 from the cache
      var forwards = cachedDirection.TotalMilliseconds > 0;
      var back = forwards ? frames[index - 1] : frames[index + 1];
      var forward = forwards ? frames[index + 1] : frames[index - 1];

      var currentMatrix = current.NodeStates[partId].WorldTransformation;
      var backMatrix = back.NodeStates[partId].WorldTransformation;
      var forwardMatrix = forward.NodeStates[partId].WorldTransformation;

      // If the part is not moving away (the current behavior), return the current direction
      if(!AreFrameInOppositeDirection(backMatrix, currentMatrix, forwardMatrix))
      {
        return currentDirection;
      }

      // part is moving away, so figure out which direction it should be moving in
      // and return it
      return Math.Sign(cachedDirection.TotalMilliseconds);
    }

    /// <summary>
    /// Determines if the three frames are moving between each other in opposite directions (direction changed).
    /// </summary>
    /// <param name="previousFrameMatrix">The previous frame matrix.
    /// The previous frame matrix must not be <see langword="null"/>.</param>
    /// <param name="currentFrameMatrix">The current frame matrix.
    /// The current frame matrix must not be <see langword="null"/>.</param>
    /// <param name="nextFrameMatrix">The next frame matrix.
    /// The next frame matrix must not be <see langword="null"/>.</param>
    /// <returns>
    /// <see langword="true"/> if direction changed, otherwise <see langword="false"/>.
    /// </returns>
    /// <remarks>
    /// Precondition.
    /// </remarks>
    private static bool AreFrameInOppositeDirection(IMatrix4x4 previousFrameMatrix,
      IMatrix4x4 currentFrameMatrix,
      IMatrix4x4 nextFrameMatrix)
    {
      Precondition.ArgumentNotNull(previousFrameMatrix,
        "previousFrameMatrix");
      Precondition.ArgumentNotNull(currentFrameMatrix,
        "currentFrameMatrix");
      Precondition.ArgumentNotNull(nextFrameMatrix,
        "nextFrameMatrix");

      // Determine first direction
      //
      var firstDirection = FindMovementVector(previousFrameMatrix.Translation,
        currentFrameMatrix.Translation);
      // A zero-length segment, between keyframes with equal translation, normalizes to an
      // undefined vector. The dot test then gives no reliable reversal.
      firstDirection.Normalize();

      // Determine second direction
      //
      var secondDirection = FindMovementVector(currentFrameMatrix.Translation,
        nextFrameMatrix.Translation);
      secondDirection.Normalize();

      // If the frames are going back and fourth, the dot product between
      // the two direction vectors would be -1, because they are pointing
      // in opposite directions. However, sometimes potentially benign rounding
      // errors occur (and seem to orrur often) so it cannot be simply -1.
      return MathLibrary.Dot(firstDirection, secondDirection) < DotProductInOppositeDirectionTolerance;
    }

    private static TimeSpan CapTimeBetweenMovableRange(
      IHierarchyPartNode part,
      IAnimatedConstraint constraint,
      TimeSpan delta)
    {
      Precondition.ArgumentNotNull(part, "part");
      Precondition.ArgumentNotNull(constraint, "constraint");

      if (delta.Equals(TimeSpan.Zero))
      {
        return constraint.CurrentTime;
      }

      // Only triggers when currentTime + delta would underflow TimeSpan.MinValue. Resetting to
      // zero avoids an overflow exception on the addition below.
      if (constraint.CurrentTime < TimeSpan.Zero &&
        delta < TimeSpan.MinValue - constraint.CurrentTime)
      {
        constraint.CurrentTime = TimeSpan.Zero;
      }

      var frames = constraint.Animation;

      var currentTime = constraint.CurrentTime;
      var calculatedTime = currentTime + delta;
      var isMovingRight = delta > TimeSpan.Zero;

      IKeyFrame previousFrame, nextFrame;
      FindClosestPreviousAndNextFrames(frames,
        currentTime,
        isMovingRight,
        out previousFrame,
        out nextFrame);

      // If the part is static between the bracketing frames, time snaps to that interval's
      // boundary on the side it came from. A drag therefore cannot move time through a span where
      // nothing moves.
      if(!frames.DoesPartMove(part, 
        previousFrame.Time, 
        nextFrame.Time))
      {
        if(!isMovingRight)
        {
          return nextFrame.Time;
        }
      
        return previousFrame.Time;
      }

      // Crossing an interior keyframe stops on it, so each drag step stays within one interval
      // whose rate was measured. The last frame is exempt so that Free end behavior can run past
      // Length.
      if (isMovingRight &&
        calculatedTime > nextFrame.Time &&
        nextFrame.Time != frames.Length)
      {
        return nextFrame.Time;
      }
      
      // Mirror of the forward case. Frame zero is exempt so that a Free start can go below zero.
      if (!isMovingRight &&
        calculatedTime < previousFrame.Time &&
        previousFrame.Time != TimeSpan.Zero)
      {
          return previousFrame.Time;
      }

      return calculatedTime;
    }

    private static void ShowInterpolatedFrame(IKnowledgeObjectContext context,
      IAnimatedConstraint constraint,
      IEngine animationEngine,
      TimeSpan time)
    {
      Precondition.ArgumentNotNull(context,
        "context");
      Precondition.ArgumentNotNull(constraint,
        "constraint");
      Precondition.ArgumentNotNull(animationEngine,
        "animationEngine");

      var animationManager = context.ActiveConfiguration.AnimationManager;
      var animationPlayer = animationManager.Player;
      // The engine's current dictionary is swapped for this constraint's animation and restored in
      // the finally block. Player time is restored only when a dictionary had been set before.
      var cachedKeyFrames = animationEngine.CurrentKeyFrameDictionary;
      var cachedTime = animationPlayer.CurrentTime;

      animationEngine.SetKeyFrameDictionary(constraint.Animation,
        false);
      try
      {
        // This check only applies when a physical constraint parent requests a
        // PreviewAnimatedConstraint operation, which calls this with time=0.
        //
        // Anyway, it still works when the animationEngine has already been set to something.
        
        var frame = animationEngine.FindInterpolatedFrame(time.TotalMilliseconds);
        if(frame == null)
        {
          return;
        }

        var constraintParts = constraint.Parts;
        var transforms = frame.HierarchyNodeTransformations;

        // Parts outside the constraint keep their present world transform in the frame. The event
        // then moves only the constrained parts.
        foreach (IHierarchyPartNode constraintedPart in context.KnowledgeObject.AvailableParts.Values)
        {
          if (!constraintParts.Contains(constraintedPart.ID))
          {
            // A clone is stored so that later changes to the frame's table do not alias the live
            // transform.
            transforms[constraintedPart] = constraintedPart.Part.WorldTransform.Clone();
            frame.IsWorldTransformTable[constraintedPart] = true;
          }
        }

        animationPlayer.SetPlayerTime(constraint.CurrentTime,
          false);

        var hub = EventHubController.Instance[context.EventHubKey];
        Invariant.ObjectNotNull(hub,
          "hub");

        hub.Events[typeof (ChangeNodesTransforms)].Invoke(
          frame,
          new ChangeNodesTransforms.Arguments(
            new ChangeNodesTransforms.Arguments.Values(
              transforms,
              frame.IsWorldTransformTable,
              (frame as PKM.Framework.ObjectManagement.AnimationManagement.Engine.KeyFrame).LockedAssemblies)));

      }
      finally
      {
        animationEngine.SetKeyFrameDictionary(cachedKeyFrames,
          false);
        if (cachedKeyFrames != null)
        {
          animationPlayer.SetPlayerTime(cachedTime,
            false);
        }
      }
    }

    /// <summary>
    /// Sticks the given time at the end of the animation if it passes it.
    /// </summary>
    /// <param name="constraint">The constraint.
    /// The constraint must not be <see langword="null"/>.</param>
    /// <remarks>Precondition.</remarks>
    private static void StickAtEnd(IAnimatedConstraint constraint)
    {
      Precondition.ArgumentNotNull(constraint,
        "constraint");

      if(constraint.EndBehavior == ConstraintPointBehavior.Stay)
      {
        if(constraint.CurrentTime > constraint.Animation.Length)
        {
          constraint.CurrentTime = constraint.Animation.Length;
        }
      }
    }

    /// <summary>
    /// Sticks the given time to the beginning of the animation if it passes it.
    /// </summary>
    /// <param name="constraint">The constraint.
    /// The constraint must not be <see langword="null"/>.</param>
    /// <remarks>Precondition.</remarks>
    private static void StickAtStart(IAnimatedConstraint constraint)
    {
      Precondition.ArgumentNotNull(constraint,
        "constraint");

      if(constraint.StartBehavior == ConstraintPointBehavior.Stay)
      {
        if(constraint.CurrentTime < TimeSpan.Zero)
        {
          constraint.CurrentTime = TimeSpan.Zero;
        }
      }
    }

    private static void SetupConstraints(IKnowledgeObjectContext context, 
      ICollection<IConstraint> constraintsToDisable,
      IDictionary<string, bool> constraintsToEnable)
    {
      var hub = EventHubController.Instance[context.EventHubKey];
      hub.Events[typeof (DisableConstraints)].Invoke(null, new DisableConstraints.Arguments(
        new DisableConstraints.Arguments.Values(constraintsToDisable)));
      hub.Events[typeof(EnableConstraints)].Invoke(null, new EnableConstraints.Arguments(
        new EnableConstraints.Arguments.Values(constraintsToEnable)));
    }

    private static Dictionary<string, bool> GetConstraintsToEnable(
      IKeyFrame previousFrame, 
      IKeyFrame nextFrame, 
      bool movingBackwards)
    {
      Precondition.ArgumentNotNull(previousFrame, "previousFrame");
      Precondition.ArgumentNotNull(nextFrame, "nextFrame");

      // Determine which frames to use
      var frameConstraints = movingBackwards ?
                                    nextFrame.Constraints : 
                                    previousFrame.Constraints;
      
      // Grab all constraints whose values are unknown
      var retval = new Dictionary<string, bool>();
      foreach (var keyValuePair in frameConstraints)
      {
        var constraint = keyValuePair.Key;
        // Every non-animated constraint listed in the governing frame is passed with the value
        // false.
        if (!(constraint is IAnimatedConstraint))
        {
          retval.Add(constraint.ID, false);
        }        
      }

      // Enables decoupled floating physical constraints so that the correct
      // physical constraints are active during an animation.
      if (movingBackwards)
      {
        foreach (var constraint in previousFrame.ActiveConstraints)
        {
          if (constraint.Type == ConstraintType.Floating &&
            !retval.ContainsKey(constraint.ID))
          {
            retval.Add(constraint.ID, false);
          }
        }
      }

      return retval;
    }

    private static ICollection<IConstraint> GetConstraintsToDisable(
      IKnowledgeObjectContext context,
      IAnimatedConstraint constraint, 
      IKeyFrame previousFrame)
    {
      Precondition.ArgumentNotNull(context, "context");
      Precondition.ArgumentNotNull(constraint, "constraint");
      Precondition.ArgumentNotNull(previousFrame, "previousFrame");

      var constraintsToDisable = new List<IConstraint>(context.ConstraintManager.AllEnabledConstraints);
      constraintsToDisable.Remove(constraint);
      constraintsToDisable.RemoveAll(o =>
                                       previousFrame.Constraints.ContainsKey(o) ||
                                       o is IAnimatedConstraint);
      return constraintsToDisable;
    }

    /// <summary>
    /// Finds how much and in which direction the part changes between two frames.
    /// </summary>
    /// <param name="part">The part.</param>
    /// <param name="mouseDownWorldPoint">The world point where the mouse was pressed.</param>
    /// <param name="worldOffset">The world offset.</param>
    /// <param name="previousFrameMatrix">The part's world transform in the previous frame.
    /// The previous frame matrix must not be <see langword="null"/>.</param>
    /// <param name="nextFrameMatrix">The part's world transform in the next frame.
    /// The next frame matrix must not be <see langword="null"/>.</param>
    /// <param name="changes"></param>
    /// <param name="direction"></param>
    /// <returns><see langword="true"/> if changes are found, otherwise, <see langword="false"/>.</returns>
    private static bool FindPartTransformChangesBetweenFrames(IHierarchyPartNode part,
      IPoint3D mouseDownWorldPoint,
      IPoint3D worldOffset,
      IMatrix4x4 previousFrameMatrix,
      IMatrix4x4 nextFrameMatrix, out double changes, out int direction)
    {
      Precondition.ArgumentNotNull(previousFrameMatrix, "previousFrameMatrix");
      Precondition.ArgumentNotNull(nextFrameMatrix, "nextFrameMatrix");
      
      // Calculate differences between distance between part transformation and snap transformation
      double cachedAngle;
      IPoint3D cachedAxis;

      // Identical frames carry no motion to measure. A zero result makes the caller retry one
      // interval earlier.
      if(MathLibrary.IsMatrixSimilar(previousFrameMatrix, nextFrameMatrix))
      {
        changes = 0;
        direction = 0;
        return false;
      }

      ComputeRotationAxisAndAngle(previousFrameMatrix,
        nextFrameMatrix,
        out cachedAngle,
        out cachedAxis);
      
      double cachedDistance;
      AreTranslationsEqual(previousFrameMatrix,
        nextFrameMatrix,
        out cachedDistance);

      // Rotation is preferred when its angle exceeds the translation distance. This compares
      // radians with world units directly. A NaN angle, such as from no rotation, falls back to
      // translation.
      if (!double.IsNaN(cachedAngle) && cachedAngle > cachedDistance)
      {
        changes = cachedAngle;
        direction = FindRotationDirection(part, 
          worldOffset,
          mouseDownWorldPoint,
          cachedAxis);
      }
      else
      {
        changes = cachedDistance;
        direction = FindTranslationDirection(worldOffset,
          previousFrameMatrix.Translation,
          nextFrameMatrix.Translation);
      }


      // Translation smaller than double.Epsilon still counts as no change even though the matrices
      // differed.
      return Math.Abs(changes) > double.Epsilon;
    }

    /// <summary>
    /// Fills <paramref name="angle"/> and <paramref name="axis"/> with the
    /// the angle and the axis of rotation, respectively, between the two
    /// given transformation matrices.
    /// </summary>
    /// <param name="startMatrix">The first matrix.</param>
    /// <param name="endMatrix">The second matrix.</param>
    /// <param name="angle">The returned angle of rotation.</param>
    /// <param name="axis">The returned axis of rotation.</param>
    /// <remarks>Precondition.</remarks>
    private static void ComputeRotationAxisAndAngle(IMatrix4x4 startMatrix, IMatrix4x4 endMatrix,
      out double angle, out IPoint3D axis)
    {
      Precondition.ArgumentNotNull(startMatrix, "startMatrix");
      Precondition.ArgumentNotNull(endMatrix, "endMatrix");

      var relativeTransform = MathLibrary.CalculateRelativeTransform(startMatrix, endMatrix);
      
      Quaternion.ConvertToEulerAxisAndAngle(relativeTransform, out axis, out angle);
    }

    /// <summary>
    /// Finds the closest previous and next frames relative to the <paramref name="currentTime"/>.
    /// </summary>
    /// <param name="animation">The animation to search in.
    /// The animation must not be <see langword="null"/> and must not be empty.</param>
    /// <param name="currentTime">The current time to search with.</param>
    /// <param name="movingInPositiveTime"><see langword="true"/> for moving forwards, otherwise, <see langword="false"/></param>
    /// <param name="previousFrame">The previous frame.</param>
    /// <param name="nextFrame">The next frame.</param>
    /// <remarks>Precondition.
    /// Postcondition.</remarks>
    private static void FindClosestPreviousAndNextFrames(
      IKeyFrameDictionary animation,
      TimeSpan currentTime,
      bool movingInPositiveTime,
      out IKeyFrame previousFrame,
      out IKeyFrame nextFrame)
    {
      Precondition.ArgumentNotNull(animation, "animation");

      // Times at or before zero map to the first interval, and times at or past Length map to the
      // last interval. The animation therefore needs at least two keyframes, or the indexing
      // throws.
      if(currentTime <= TimeSpan.Zero)
      {
        previousFrame = animation[0];
        nextFrame = animation[1];
        return;
      }
      else if(currentTime >= animation.Length)
      {
        previousFrame = animation[animation.Count - 2];
        nextFrame = animation[animation.Count - 1];
        return;
      }

      FindPreviousAndNextFramesInternal(animation,
        currentTime,
        movingInPositiveTime,
        out previousFrame,
        out nextFrame);

      Postcondition.ObjectNotNull(previousFrame, "previousFrame");
      Postcondition.ObjectNotNull(nextFrame, "nextFrame");
    }

    private static void FindPreviousAndNextFramesInternal(
      IKeyFrameDictionary animation,
      TimeSpan currentTime,
      bool movingInPositiveTime,
      out IKeyFrame previous,
      out IKeyFrame next)
    {
      previous = null;
      next = null;

      // Going forward, an exact keyframe hit is treated as the start of the following interval.
      // Going backward, it is treated as the end of the preceding one.
      if (movingInPositiveTime)
      {
        // The enumerator is cast to its concrete type for MoveNext and MovePrevious. A different
        // implementation would make the cast null and throw on Value.
        var previousEnumerator = animation.GreatestLowerBound(currentTime) as
          PKM.Framework.ObjectManagement.AnimationManagement.Engine.KeyFrameDictionaryEnumerator;

        // Get the closest previous
        previous = previousEnumerator.Value;

        // Grab the next one, if there is a "next"
        if (previousEnumerator.MoveNext())
        {
          next = previousEnumerator.Value;
        }
      }
      else
      {
        var nextEnumerator = animation.LeastUpperBound(currentTime) as
          PKM.Framework.ObjectManagement.AnimationManagement.Engine.KeyFrameDictionaryEnumerator;

        // Get the closest next
        next = nextEnumerator.Value;

        // Go back once to try to get the previous one
        if (nextEnumerator.MovePrevious())
        {
          previous = nextEnumerator.Value;
        }
      }
    }

    /// <summary>
    /// Assumes the transform has already been added to the part.
    /// </summary>
    /// <param name="part"></param>
    /// <param name="worldOffset"></param>
    /// <param name="mouseDownWorldPoint"></param>
    /// <param name="rotationAxis"></param>
    /// <returns></returns>
    private static int FindRotationDirection(
      IHierarchyPartNode part,
      IPoint3D worldOffset,
      IPoint3D mouseDownWorldPoint,
      IPoint3D rotationAxis)
    {
      // Essentially, spin the transform back to the origin,
      // find the intersection of the offset and the plane of movemnt,
      // and check the rotation direction relative to the 'world'
      var originTransform = part.Part.WorldTransform;
      // originTransform is mutated by AddTranslation below. This assumes WorldTransform returns a
      // copy, or else the part itself moves. The inverse is taken first so it includes
      // translation.
      var originInverseTransform = originTransform.Inverse();

      // Find the original position of the world offset relative to the part origin
      var originalLocation = originInverseTransform.MultiplyPoint(mouseDownWorldPoint);

      // A view into the transform element
      var impliedTransform = originTransform.Translation.Negate();
      originTransform.AddTranslation(impliedTransform);
      var inverseLocalTransform = originTransform.Inverse();

      // Transform the world offset vector to local offset vector
      var localOffset = inverseLocalTransform.MultiplyPoint(worldOffset);

      // Two vectors projected onto the plane of movement
      var previousProjectedVector = MathLibrary.ProjectVectorOntoPlane(originalLocation, rotationAxis);
      var followingProjectedVector = MathLibrary.ProjectVectorOntoPlane(localOffset, rotationAxis);

      // If the cross product matches the constraint's rotation axis, the drag turns with the
      // forward animation (+1). Any other result, including a degenerate zero vector, gives -1.
      var implicatedAxis = MathLibrary.Cross(followingProjectedVector, previousProjectedVector);
      implicatedAxis.Normalize();

      // Determine if the "offset" needs to be adjusted
      //
      if (!ConstraintCalculator.IsEqual(implicatedAxis, rotationAxis))
      {
        return -1;
      }
      
      return 1;
    }

    /// <summary>
    /// Finds the translation direction.
    /// </summary>
    /// <param name="worldOffset">The offset vector.</param>
    /// <param name="previousPosition">The previous position.</param>
    /// <param name="nextPosition">The next position.</param>
    /// <returns></returns>
    private static int FindTranslationDirection(IPoint3D worldOffset, 
      IPoint3D previousPosition,
      IPoint3D nextPosition)
    {
      var movementVector = FindMovementVector(
        previousPosition,
        nextPosition);

      var dotProduct = worldOffset.X * movementVector.X + worldOffset.Y * movementVector.Y +
                       worldOffset.Z * movementVector.Z;
      // Returns 0 when the drag is perpendicular to the segment. The resulting zero delta leaves
      // the time unchanged.
      return Math.Sign(dotProduct);
    }

    /// <summary>
    /// Finds the the movement vector between the two positions.
    /// </summary>
    /// <param name="previousPosition">The previous position.</param>
    /// <param name="nextPoistion">The next poistion.</param>
    /// <returns></returns>
    /// <remarks>Precondition.</remarks>
    private static IPoint3D FindMovementVector(IPoint3D previousPosition, IPoint3D nextPoistion)
    {
      Precondition.ArgumentNotNull(previousPosition, "previousPosition");
      Precondition.ArgumentNotNull(nextPoistion, "nextPosition");

      var movementVector =
        N3DFactory.PrimitivesFactory.CreatePoint3D(nextPoistion.X - previousPosition.X,
          nextPoistion.Y - previousPosition.Y,
          nextPoistion.Z - previousPosition.Z);

      return movementVector;
    }


    /// <summary>
    /// Determines if the two given matrices translations are equal.
    /// </summary>
    /// <param name="startMatrix">The first matrix.</param>
    /// <param name="endMatrix">The second matrix.</param>
    /// <param name="distanceTravelled"></param>
    /// <returns>
    /// <see langword="true"/> if the two matrices have similar translations, 
    /// otherwise <see langword="false"/>.</returns>
    /// <remarks>Precondition.</remarks>
    private static bool AreTranslationsEqual(IMatrix4x4 startMatrix, 
      IMatrix4x4 endMatrix,
      out double distanceTravelled)
    {
      Precondition.ArgumentNotNull(startMatrix, "startMatrix");
      Precondition.ArgumentNotNull(endMatrix, "endMatrix");

      distanceTravelled =
        Math.Sqrt(Math.Pow(endMatrix.Translation.X - startMatrix.Translation.X, 2) +
                  Math.Pow(endMatrix.Translation.Y - startMatrix.Translation.Y, 2) +
                  Math.Pow(endMatrix.Translation.Z - startMatrix.Translation.Z, 2));
      // The bool result is unused by callers here. Only the out distance is consumed.
      return Math.Abs(distanceTravelled) <= MovementTolerance;
    }

    #endregion Methods
  }
}
