using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework;
using RallaLia.PKM.Framework.DataTransport;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.FileManagement;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.DataTransport;
using RallaLia.PKM.Framework.ObjectManagement.ConstraintManagement;
using RallaLia.PKM.Framework.ObjectManagement.ConstraintManagement.Transforms;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.Resources;
using RallaLia.PKM.Framework.Utility;
using RallaLia.PKM.N3DServices;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;

namespace RallaLia.PKM.JulietApplication.UserInterface.Utility.Constraints
{
    /// <summary>
    /// Utility class for constraints
    /// </summary>
    class ConstraintUtility
    {
        public ConstraintUtility(object sender, IKnowledgeObjectContext context, IPhysicalConstraint constraint)
        {
            Precondition.ArgumentNotNull(sender, "sender");
            Precondition.ArgumentNotNull(constraint, "constraint");
            Precondition.ArgumentNotNull(context, "context");
            Precondition.Check(context is KnowledgeObjectContext, "invalid context");
            m_Constraint = constraint;
            m_Context = context;
            m_EventFiringManager = new EventFiringManager(sender, ((KnowledgeObjectContext)context).EventHubKey);
        }

        /// <summary>
        /// Gets the constraint being worked.
        /// </summary>
        public IPhysicalConstraint Constraint
        {
            get
            {
                return m_Constraint;
            }
        }

        /// <summary>
        /// Gets the context of the constraint.
        /// </summary>
        public IKnowledgeObjectContext Context
        {
            get
            {
                return m_Context;
            }
        }

        /// <summary>
        /// Create a node axis aligned line with the constraint
        /// </summary>
        /// <param name="partAlignment">The part to align the node to</param>
        /// <param name="axisAlignment">The axis to align the node to</param>
        public void CreateNodeAxisAlignedLine(PartAlignment partAlignment, AxisAlignment axisAlignment)
        {
            // Determine if nothing needs to be done
            if ((FindPartAlignment(m_Constraint) != partAlignment) || !IsAlignedWithAxis(m_Constraint, axisAlignment, FindTargetPart(partAlignment)))
            {
                // The display is locked across the change and the full invalidation so the view
                // redraws once, after the constraint has moved.
                m_EventFiringManager.LockDisplay();
                m_Constraint.AlignConstraint(partAlignment, axisAlignment);
                m_EventFiringManager.InvalidateRegion(InvalidateRegion.InvalidateAll);
                m_EventFiringManager.UnlockDisplay();
            }
        }

        /// <summary>
        /// Translates the constraint.
        /// </summary>
        /// <param name="offset">The amount to translate.</param>
        public void TranslateConstraint(IPoint3D offset)
        {
            m_EventFiringManager.LockDisplay();
            // The matrix keeps only the rotation and scale of the constrained part's world
            // transform: the translation is negated after it is added, so a local offset becomes a
            // world offset without being shifted by the part's position.
            IMatrix4x4 matrix = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
            matrix.AddTransform((m_Constraint as PhysicalConstraint).OriginalConstrainedPart.Part.WorldTransform);
            // The translation must be cancelled here because the result is used as a direction,
            // not a position; without this step every offset would also carry the part's world
            // position.
            matrix.AddTranslation(matrix.Translation.Negate());
            IPoint3D worldOffset = matrix.MultiplyPoint(offset);

            m_Constraint.Translate(worldOffset);
            m_EventFiringManager.InvalidateRegion(Framework.Events.InvalidateRegion.InvalidateAll);
            m_EventFiringManager.UnlockDisplay();
        }

        /// <summary>
        /// Rotates the constraint a given degree.
        /// </summary>
        /// <param name="axis">The axis to rotate.</param>
        /// <param name="degree">The number of degrees to rotate.</param>
        public void RotateConstraint(IPoint3D axis, double degree)
        {
            m_EventFiringManager.LockDisplay();
            IMatrix4x4 matrix = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
            // As in TranslateConstraint, the axis is taken from the constrained part's local frame
            // into world space, with translation removed so the direction is not shifted by the
            // part's position.
            matrix.AddTransform((m_Constraint as PhysicalConstraint).OriginalConstrainedPart.Part.WorldTransform);
            matrix.AddTranslation(matrix.Translation.Negate());
            // The axis is not normalized here, so a scaled part transform passes a scaled axis to
            // Rotate.
            IPoint3D worldAxis = matrix.MultiplyPoint(axis);

            m_Constraint.Rotate(worldAxis, degree);
            m_EventFiringManager.InvalidateRegion(InvalidateRegion.InvalidateAll);
            m_EventFiringManager.UnlockDisplay();
        }

        /// <summary>
        /// Updates the max angle at the end point.
        /// </summary>
        /// <param name="endPointName">Name of the end point.</param>
        /// <param name="newValue">The new value to use.</param>
        public void UpdateMaxAngleAtEndPoint(string endPointName, double newValue)
        {
            Precondition.ArgumentNotNull(endPointName, "endPointName");
            Precondition.ArgumentNotEmpty(endPointName, "endPointName");
            RotationTransform rotation = FindRotationAtEndPoint(endPointName);
            // A missing rotation is ignored here, unlike SetStopAngleAtEndPoint, which treats it
            // as an invariant failure.
            if (rotation != null)
            {
                if (rotation.StopAngle != newValue)
                {
                    rotation.StopAngle = newValue;
                }
            }
        }

        /// <summary>
        /// Updates the min angle at the end point.
        /// </summary>
        /// <param name="endPointName">Name of the end point.</param>
        /// <param name="newValue">The new value to use.</param>
        public void UpdateMinAngleAtEndPoint(string endPointName, double newValue)
        {
            Precondition.ArgumentNotNull(endPointName, "endPointName");
            Precondition.ArgumentNotEmpty(endPointName, "endPointName");
            RotationTransform rotation = FindRotationAtEndPoint(endPointName);
            if (rotation != null)
            {
                if (rotation.StartAngle != newValue)
                {
                    rotation.StartAngle = newValue;
                }
            }
        }

        #region Node and Axis Aligned Line internal methods

        /// <summary>
        /// Determines the part being referenced by the constraint
        /// </summary>
        /// <param name="constraint">The constraint being worked</param>
        /// <returns>The PartAlignment being used</returns>
        public PartAlignment FindPartAlignment(IPhysicalConstraint constraint)
        {
            // The original constrained part is tested first, so when both parts share the same
            // pivot the result is OriginalConstrainedPart.
            if (ConstraintCalculator.IsEqual(constraint.Position, (constraint as PhysicalConstraint).OriginalConstrainedPart.Part.PivotPoint))
            {
                return PartAlignment.OriginalConstrainedPart;
            }
            else if (constraint.StaticPart != null && ConstraintCalculator.IsEqual(constraint.Position, constraint.StaticPart.Part.PivotPoint))
            {
                return PartAlignment.StaticPart;
            }
            else //Not Aligned
            {
                return PartAlignment.NotAligned;
            }
        }

        /// <summary>
        /// Determines if the constraint is aligned with axis.
        /// </summary>
        /// <param name="constraint">The constraint being worked.</param>
        /// <param name="axis">The axis to check.</param>
        /// <param name="targetPart">The target part.</param>
        /// <returns><b>True</b> if the constraint is aligned.</returns>
        public bool IsAlignedWithAxis(IPhysicalConstraint constraint, AxisAlignment axis, IHierarchyPartNode targetPart)
        {
            // The point starts as zero on every component and one component is set to 1; for any
            // axis value other than X, Y or Z it stays at zero and is compared as such.
            IPoint3D newOrientation = KnowledgeObjectContext.N3DFactory.PrimitivesFactory.CreatePoint3D();
            switch (axis)
            {
                case AxisAlignment.X_Axis:
                    newOrientation.X = 1;
                    break;
                case AxisAlignment.Y_Axis:
                    newOrientation.Y = 1;
                    break;
                case AxisAlignment.Z_Axis:
                    newOrientation.Z = 1;
                    break;
                default:
                    break;
            }

            IMatrix4x4 matrix;
            matrix = KnowledgeObjectContext.N3DFactory.PrimitivesFactory.CreateMatrix4x4();
            matrix.AddTransform(targetPart.Part.WorldTransform);
            // Removing the world translation leaves only rotation and scale, so the unit axis
            // becomes the part's axis direction in world space, which is then compared with the
            // constraint orientation.
            matrix.AddTranslation(targetPart.Part.WorldTransform.Translation.Negate());
            newOrientation = matrix.MultiplyPoint(newOrientation);
            // The comparison is per component within VectorComponentTolerance, so a direction
            // pointing the opposite way, or one that differs only by scale, is not treated as
            // aligned.
            return IsEqual(newOrientation, constraint.Orientation);
        }

        #endregion

        #region Transforms internal methods

        /// <summary>
        /// Gets the end point transforms for the given end point.
        /// </summary>
        /// <returns>A list of end point transforms for the given end point.</returns>
        private List<IBaseTransform> GetTransformsAtPoint(string pointName)
        {
            Precondition.ArgumentNotNull(pointName, "pointName");
            Precondition.ArgumentNotEmpty(pointName, "pointName");
            List<IBaseTransform> returnList = new List<IBaseTransform>();
            // Every pair whose point name matches is collected, so one end point can return
            // several transforms of different kinds.
            foreach (IPointTransformPair pointToTransform in (m_Constraint as PhysicalConstraint).PointToTransformTable)
            {
                if (pointToTransform.Point.Name == pointName)
                {
                    returnList.Add(pointToTransform.Transform);
                }
            }
            return returnList;
        }

        /// <summary>
        /// Determines if all the components of two vectors are close enough to be considered the same.
        /// </summary>
        /// <param name="vectorOne">The first vector to check.</param>
        /// <param name="vectorTwo">The second vector to check.</param>
        /// <returns><b>True</b> if the vectors are close enough to be considered the same.</returns>
        private static bool IsEqual(IPoint3D vectorOne, IPoint3D vectorTwo)
        {
            Precondition.ArgumentNotNull(vectorOne, "vectorOne");
            Precondition.ArgumentNotNull(vectorTwo, "vectorTwo");
            // Each component is checked on its own against 0.0005, so two vectors whose X values
            // differ by 0.0004 and whose other components match are equal, while a difference of
            // 0.0006 in any one component makes them unequal.
            if ((Math.Abs(vectorOne.X - vectorTwo.X) <= VectorComponentTolerance) &&
                (Math.Abs(vectorOne.Y - vectorTwo.Y) <= VectorComponentTolerance) &&
                (Math.Abs(vectorOne.Z - vectorTwo.Z) <= VectorComponentTolerance))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Finds the target part.
        /// </summary>
        /// <param name="partAlignment">The part alignment.</param>
        /// <returns>The target part.</returns>
        private IHierarchyPartNode FindTargetPart(PartAlignment partAlignment)
        {
            switch (partAlignment)
            {
                case PartAlignment.OriginalConstrainedPart:
                    return (m_Constraint as PhysicalConstraint).OriginalConstrainedPart;
                case PartAlignment.StaticPart:
                    return m_Constraint.StaticPart;
                // Any other alignment, including NotAligned, yields null; IsAlignedWithAxis reads
                // the part's transform without a null check.
                default:
                    return null;
            }
        }
        #endregion

        #region Static
        /// <summary>
        /// Gets the animations for a constraint.
        /// </summary>
        /// <param name="context">The IKnowledgeObjectContext</param>
        /// <param name="fileFinder">The FileFinder</param>
        /// <param name="configurationId">The configuration ID</param>
        /// <returns>A dictionary of animation names and animation ids.</returns>
        public static IDictionary<string, string> GetAnimations(IKnowledgeObjectContext context, FileFinder fileFinder, string configurationId)
        {
            Precondition.ArgumentNotNull(context, "context");
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");
            Precondition.ArgumentNotNull(configurationId, "configuarationId");
            Precondition.ArgumentNotEmpty(configurationId, "configuarationId");

            IKnowledgeObjectConfiguration configuration = context.ActiveConfiguration;
            IDictionary<string, string> dictionary = new Dictionary<string, string>();
            // For the active configuration the animations come from memory; any other
            // configuration is loaded from files, which changes the configuration held by the file
            // finder.
            if (configuration.ID == configurationId)
            {
                foreach (IKeyFrameDictionary dictionaryInfo in configuration.AnimationManager.KeyFrameDictionaries.Values)
                {
                    // Keys are animation IDs and values are names; a repeated ID would make Add
                    // throw.
                    dictionary.Add(dictionaryInfo.ID, dictionaryInfo.Name);
                }
                return dictionary;
            }

            fileFinder.SetConfiguration(ConfigurationsListDataLoader.GetConfigurationProperties(fileFinder, configurationId));
            dictionary = AnimationDataLoader.GetAnimationNamesAndIds(context, fileFinder);
            return dictionary;
        }

        /// <summary>
        /// Determines if the constraint tools should be enabled.
        /// </summary>
        /// <param name="hierarchyRootNode">The hierarchy root node.</param>
        /// <param name="constraintInEdit">The constraint being edited.</param>
        /// <param name="selectionOnePartVisible">Found out of there is a visible part.</param>
        /// <param name="selectedExactlyOnePart">Found out of there is exactly one part selected.</param>
        public static void ShouldEnableConstraintTools(IHierarchyBranchNode hierarchyRootNode, IConstraint constraintInEdit, out bool selectionOnePartVisible, out bool selectedExactlyOnePart)
        {
            selectionOnePartVisible = true;  // Default to allowing editing (assume control for one part)
            selectedExactlyOnePart = false; //Default to not allowing constraint editing
            // Only nodes that are both selected and parts are counted.
            IHierarchyNodeCollection nameNodes = hierarchyRootNode.Collect(
                NodeCollector.Selector.SelectedNodes & NodeCollector.Selector.PartNodes);
            if (nameNodes.Count == 1)  //Only one node selected
            {
                ArrayList checkNodeList = new ArrayList(nameNodes.Values);
                IHierarchyPartNode part = checkNodeList[0] as IHierarchyPartNode;
                Invariant.ObjectNotNull(part, "part");
                bool allow = constraintInEdit != null;  // Ok to display detail control when in edit of a constraint.
                // When a constraint is being edited, this becomes false even if the one selected
                // part is visible.
                selectionOnePartVisible &= part.Visible && !allow;
                selectedExactlyOnePart = true;
            }
            else
            {
                // With zero or several parts selected, both outputs end as false.
                selectionOnePartVisible = false;
            }
        }
        #endregion

        /// <summary>
        /// Sets the start angle at end point.
        /// </summary>
        /// <param name="pointName">The point name.</param>
        /// <param name="angle">The angle.</param>
        public void SetStartAngleAtEndPoint(string pointName, double angle)
        {
            RotationTransform rotation = FindRotationAtEndPoint(pointName);
            Invariant.ObjectNotNull(rotation, "rotation");
            if (rotation.StartAngle != angle)
            {
                rotation.StartAngle = angle;
            }
        }

        /// <summary>
        /// Sets the stop angle at end point.
        /// </summary>
        /// <param name="pointName">The point name.</param>
        /// <param name="angle">The angle.</param>
        public void SetStopAngleAtEndPoint(string pointName, double angle)
        {
            RotationTransform rotation = FindRotationAtEndPoint(pointName);
            Invariant.ObjectNotNull(rotation, "rotation");
            if (rotation.StopAngle != angle)
            {
                rotation.StopAngle = angle;
            }
        }

        /// <summary>
        /// Capture start angle at end point.
        /// </summary>
        /// <param name="pointName">The point name.</param>
        /// <returns>The angle.</returns>
        public double CaptureStartAngleAtEndPoint(string pointName)
        {
            RotationTransform rotation = FindRotationAtEndPoint(pointName);
            Invariant.ObjectNotNull(rotation, "rotation");
            // The angle is measured from the constrained part's current world transform, so
            // capturing records wherever the part has been turned to at this moment.
            double newAngle = (m_Constraint as PhysicalConstraint).GetAngleTraversedByConstrainedPart((m_Constraint as PhysicalConstraint).OriginalConstrainedPart.Part.WorldTransform, m_Constraint.GetEndPoint(pointName));
            if (rotation.StartAngle != newAngle)
            {
                rotation.StartAngle = newAngle;
            }

            return newAngle;
        }

        /// <summary>
        /// Capture stop angle at end point.
        /// </summary>
        /// <param name="pointName">The point name.</param>
        /// <returns>The angle.</returns>
        public double CaptureStopAngleAtEndPoint(string pointName)
        {
            RotationTransform rotation = FindRotationAtEndPoint(pointName);
            Invariant.ObjectNotNull(rotation, "rotation");
            double newAngle = (m_Constraint as PhysicalConstraint).GetAngleTraversedByConstrainedPart((m_Constraint as PhysicalConstraint).OriginalConstrainedPart.Part.WorldTransform, m_Constraint.GetEndPoint(pointName));
            if (rotation.StopAngle != newAngle)
            {
                rotation.StopAngle = newAngle;
            }

            return newAngle;
        }

        /// <summary>
        /// Finds the rotation at a given end point.
        /// </summary>
        /// <param name="endPointName">Name of the end point.</param>
        /// <returns>The RotationTransform for the endpoint or null if the the transform does not        /// exist at the end point.</returns>
        public RotationTransform FindRotationAtEndPoint(string endPointName)
        {
            Precondition.ArgumentNotNull(endPointName, "endPointName");
            Precondition.ArgumentNotEmpty(endPointName, "endPointName");
            List<IBaseTransform> transforms = GetTransformsAtPoint(endPointName);
            // Only the first rotation found at the point is returned; null means the point has no
            // rotation, which the Update methods accept and the Set and Capture methods reject.
            IBaseTransform target = transforms.Find(delegate(IBaseTransform transform) { return transform is RotationTransform; });
            return target as RotationTransform;
        }

        /// <summary>
        /// Finds the translation at a given end point.
        /// </summary>
        /// <param name="endPointName">Name of the end point.</param>
        /// <returns>The TranslationTransform for the endpoint or null if the the transform does not        /// exist at the end point.</returns>
        public TranslationTransform FindTranslationAtEndPoint(string endPointName)
        {
            Precondition.ArgumentNotNull(endPointName, "endPointName");
            Precondition.ArgumentNotEmpty(endPointName, "endPointName");
            List<IBaseTransform> transforms = GetTransformsAtPoint(endPointName);
            IBaseTransform target = transforms.Find(delegate(IBaseTransform transform) { return transform is TranslationTransform; });
            return target as TranslationTransform;
        }

        /// <summary>
        /// Finds the bolt effect at a given end point.
        /// </summary>
        /// <param name="endPointName">Name of the end point.</param>
        /// <returns>The BoltEffectTransform for the endpoint or null if the the transform does not        /// exist at the end point.</returns>
        public BoltEffectTransform FindBoltEffectAtEndPoint(string endPointName)
        {
            Precondition.ArgumentNotNull(endPointName, "endPointName");
            Precondition.ArgumentNotEmpty(endPointName, "endPointName");
            List<IBaseTransform> transforms = GetTransformsAtPoint(endPointName);
            IBaseTransform target = transforms.Find(delegate(IBaseTransform transform) { return transform is BoltEffectTransform; });
            return target as BoltEffectTransform;
        }

        /// <summary>
        /// Adds a rotation at a given end point.
        /// </summary>
        /// <param name="endPointName">Name of the end point.</param>
        public void AddRotationAtEndPoint(string endPointName)
        {
            Precondition.ArgumentNotNull(endPointName, "endPointName");
            Precondition.ArgumentNotEmpty(endPointName, "endPointName");
            Invariant.ObjectNotNull(m_Constraint, "constraint");
            IConstraintPoint endPoint = m_Constraint.GetEndPoint(endPointName);
            Invariant.ObjectNotNull(endPoint, "endPoint");
            RotationTransform rotation = new RotationTransform(endPoint);
            m_Constraint.AddTransform(endPoint, rotation);
        }

        /// <summary>
        /// Updates all the points to have a translational transforms up to the greater distance.
        /// </summary>
        public void AddPureTranslationalTransform()
        {
            IConstraintPoint endPointOne = m_Constraint.GetEndPoint(InnerBoundaryName);
            IConstraintPoint endPointTwo = m_Constraint.GetEndPoint(OuterBoundaryName);
            Invariant.ObjectNotNull(endPointOne, "endPointOne");
            Invariant.ObjectNotNull(endPointTwo, "endPointTwo");
            IConstraintPoint from = endPointOne;
            IConstraintPoint to = endPointTwo;
            // The end point with the smaller distance between parts becomes the start, so the
            // translation always runs from the nearer to the farther boundary; on equal distances
            // the inner boundary stays the start.
            if (endPointTwo.DistanceBetweenParts < endPointOne.DistanceBetweenParts)
            {
                from = endPointTwo;
                to = endPointOne;
            }
            TranslationTransform trans = new TranslationTransform(from, to, m_Context.ActiveViewport.ActiveCamera);
            // The same transform instance is attached to both end points, so editing it through
            // either point changes both.
            m_Constraint.AddTransform(endPointOne, trans);
            m_Constraint.AddTransform(endPointTwo, trans);
        }

        /// <summary>
        /// Adds a bolt translational transform to the constraint.
        /// </summary>
        public void AddBoltTranslationTransform()
        {
            IConstraintPoint endPointOne = m_Constraint.GetEndPoint(InnerBoundaryName);
            IConstraintPoint endPointTwo = m_Constraint.GetEndPoint(OuterBoundaryName);

            //get a user defined user translation transform
            TranslationTransform userDefinedTranslation = FindTranslationAtEndPoint(InnerBoundaryName);
            if (userDefinedTranslation == null)
            {
                userDefinedTranslation = FindTranslationAtEndPoint(OuterBoundaryName);
            }

            IConstraintPoint from = endPointOne;
            IConstraintPoint to = endPointTwo;

            if (userDefinedTranslation != null)
            {
                // The plain translation is removed before the bolt transform is added so the two
                // do not both act on the end points.
                m_Constraint.RemoveTransform(userDefinedTranslation);
                from = userDefinedTranslation.StartPoint;
                to = userDefinedTranslation.EndPoint;
            }
            else if (endPointTwo.DistanceBetweenParts < endPointOne.DistanceBetweenParts)
            {
                from = endPointTwo;
                to = endPointOne;
            }
            // New bolt effects always use a right hand thread and a factor of 1.0.
            BoltEffectTransform boltTransform = new BoltEffectTransform(from, to, BoltThreadType.RightHanded, m_Context.ActiveViewport.ActiveCamera, 1.0);
            // The outer boundary matrix is computed before the transform is attached to either end
            // point.
            boltTransform.UpdateOuterBoundaryMatrix(m_Constraint);
            m_Constraint.AddTransform(endPointOne, boltTransform);
            m_Constraint.AddTransform(endPointTwo, boltTransform);
        }

        #region Constraint Part Logic

        /// <summary>
        /// Updates the static part referenced by the constraint.
        /// </summary>
        public void UpdateStaticPart()
        {
            Invariant.ObjectNotNull(m_Context, "m_Context");
            Invariant.ObjectNotNull(m_Constraint, "m_Constraint");
            ArrayList checkNodeList = new ArrayList(m_Context.HierarchyRoot.Collect(
                NodeCollector.Selector.SelectedNodes & NodeCollector.Selector.PartNodes).Values);
            // Exactly one selected part node is required; the caller is expected to enable this
            // only when ShouldEnableConstraintTools reports one part selected.
            Invariant.Check(checkNodeList.Count == 1, "Invalid number of parts");
            IHierarchyPartNode part = checkNodeList[0] as IHierarchyPartNode;
            Invariant.ObjectNotNull(part, "part");

            // Choosing the part that is already static does nothing and shows no message.
            if (m_Constraint.StaticPart != null && m_Constraint.StaticPart == part)
            {
                return;
            }

            if (part.Visible == false)
            {
                DisplayError(JulietApplication.Resources.Strings.ConstraintsStrings.ErrorCannotUseInvisiblePartAsStaticPart);
                return;
            }

            // If constraint's child part is same as this new parent, bail out.
            if ((m_Constraint as PhysicalConstraint).OriginalConstrainedPart == part)
            {
                DisplayError(JulietApplication.Resources.Strings.ConstraintsStrings.ErrorConstraintPartIsTheSameAsStaticPart);
                return;
            }

            //If there are other constraints with the same parts and the same relative transform
            if (CheckConstraintWithSamePartsAndRelativeTransform((m_Constraint as PhysicalConstraint).OriginalConstrainedPart, part))
            {
                DisplayError(JulietApplication.Resources.Strings.ConstraintsStrings.ErrorCannotCreateWithDuplicatedRelativeTransformError);
                return;
            }

            // The static part is replaced before the inner boundary is captured, so the captured
            // end point reflects the new static part.
            m_Constraint.UpdateStaticPartData(part);
            m_Constraint.CaptureEndPoint(InnerBoundaryName);
        }

        #endregion

        #region Helper functions

        /// <summary>
        /// Updates the default name for a constraint.
        /// </summary>
        /// <param name="originalName">The original constraint name.</param>
        /// <param name="isEditing"><b>True</b> if editing the constraint.</param>
        public void UpdateDefaultName(string originalName, bool isEditing)
        {
            Precondition.ArgumentNotNull(originalName, "originalName");
            Precondition.ArgumentNotEmpty(originalName, "originalName");
            Invariant.ObjectNotNull(m_Constraint, "m_Constraint");
            if (!isEditing)
            {
                // The original name is a format string whose first placeholder takes the
                // constrained part name and the second the static part name; the static part must
                // already be set. When editing, the name is left unchanged.
                m_Constraint.Name = UpdateConstraintName(
                    string.Format(
                        originalName,
                        (m_Constraint as PhysicalConstraint).OriginalConstrainedPart.Name,
                        m_Constraint.StaticPart.Name));
            }
        }

        private bool CheckConstraintWithSamePartsAndRelativeTransform(IHierarchyPartNode partA, IHierarchyPartNode partB)
        {
            Precondition.ArgumentNotNull(partA, "partA");
            Precondition.ArgumentNotNull(partB, "partB");
            IMatrix4x4 matrix = m_Context.N3DFactory.PrimitivesFactory.CreateMatrix4x4();
            matrix.AddTransform(partA.Part.WorldTransform.Inverse());
            matrix.AddTransform(partB.Part.WorldTransform);
            return (m_Context.ConstraintManager as ConstraintManager).ConstraintWithSamePartAndStartPosition(partA, partB, matrix);
        }

        private void DisplayError(string message)
        {
            System.Windows.Forms.MessageBox.Show(
                message,
                System.Windows.Forms.Application.ProductName,
                System.Windows.Forms.MessageBoxButtons.OK,
                System.Windows.Forms.MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// Makes the proposed constraint name unique by appending a number when needed.
        /// </summary>
        /// <param name="name">The proposed name.</param>
        /// <returns>The new name.</returns>
        private string UpdateConstraintName(string name)
        {
            Precondition.ArgumentNotNull(name, "name");
            Precondition.ArgumentNotEmpty(name, "name");

            // The first try formats with an empty suffix and trims the trailing space, so "Hinge"
            // stays "Hinge"; if that exists, "Hinge 1", then "Hinge 2" and so on are tried until a
            // free name is found.
            string constraintName = string.Format(DefaultConstraintName, name, string.Empty);
            constraintName = constraintName.Trim();

            int suffix = 1;
            while (m_Context.ConstraintManager.ConstraintNameExists(constraintName))
            {
                constraintName = string.Format(DefaultConstraintName, name, suffix.ToString());
                suffix++;
            }
            return constraintName;
        }

        #endregion

        #region Variables
        /// <summary>
        /// Constraint inner boundary name.
        /// </summary>
        public readonly static string InnerBoundaryName = "InnerBoundary";

        /// <summary>
        /// Constraint outer boundary name.
        /// </summary>
        public readonly static string OuterBoundaryName = "OuterBoundary";

        /// <summary>
        /// The tolerance applies to each vector component on its own, not to the distance between
        /// the vectors.
        /// </summary>
        private readonly static double VectorComponentTolerance = 0.0005;

        private readonly static string DefaultConstraintName = "{0} {1}";
        private IPhysicalConstraint m_Constraint;
        private IKnowledgeObjectContext m_Context;
        private EventFiringManager m_EventFiringManager;
        #endregion
    }
}
