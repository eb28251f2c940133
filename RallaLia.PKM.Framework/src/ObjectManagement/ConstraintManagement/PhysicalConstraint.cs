using System;
using System.Collections.Generic;
using System.Drawing;
using RallaLia.Extensibility.Events;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Flows.Core;
using RallaLia.PKM.Framework.ObjectManagement.ConstraintManagement.Transforms;
using RallaLia.PKM.Framework.ObjectManagement.GuideManagement;
using RallaLia.PKM.Framework.Utility;
using RallaLia.PKM.N3DServices;
using RallaLia.PKM.UserInterface.Controls.PropertyGridControl;

namespace RallaLia.PKM.Framework.ObjectManagement.ConstraintManagement
{
    /// <summary>
    /// This class will hold the connection between two parts, the defined activation range, and deactivation range 
    /// as well as a list of points and transforms that will take place in a particular range of the distance between the two parts.
    /// </summary>
    public class PhysicalConstraint : IPhysicalConstraint
    {
        #region Member Variables

        private event EventHandler m_PositionChanged;
        private event EventHandler m_OrientationChanged;
        private event EventHandler<EventArgs<bool>> m_EnabledChanged;
        private event EventHandler m_StaticPartChanged;

        //The ID of this object.
        private readonly string m_ID;

        //The name of the Constraint
        private string m_Name = String.Empty;

        //True if this constraint is the selected constraint.
        private bool m_Active;

        private bool m_Enabled;

        //ConstraintTransforms.
        private SequentialTransforms m_ConstraintTransforms;

        //Constrained Part.
        private IHierarchyPartNode m_ConstrainedPart;

        //Static Part.
        private IHierarchyPartNode m_StaticPart;

        //The Guide data for this constraint.
        private IGuide m_GuideData;

        //Visual representation of this constraint.
        private ConstraintIndicator m_VisualizedGuide;

        //Transformation matrix for the part that is constrained
        private IMatrix4x4 m_ConstrainedPartToStaticPartTransform = N3DFactory.PrimitivesFactory.CreateMatrix4x4();

        //Constraint type.
        private ConstraintType m_Type = ConstraintType.Custom;

        //The position of the constraint.
        private IPoint3D m_GuidePosition;

        //Indicates the direction of the constraint.
        private int m_RotateDirection;

        //Gain of Constraint movement.
        private double m_Gain;

        //Original Configuration Constrained Part.
        private IHierarchyPartNode m_OriginalConstrainedPart;

        //Live orientation of Constraint
        private IPoint3D m_LiveOrientation;

        /// <summary>
        /// This is the baseline distance from the constrained part to its point on the guide line,
        /// which the hinge snap test compares against.
        /// </summary>
        private double m_ConstrainedPartDistanceFromLine;
        /// <summary>
        /// This is the guide placement relative to the static part, recomputed each time the line
        /// moves or the static part changes.
        /// </summary>
        private IMatrix4x4 m_RelativeMatrixFromStaticPart;
        private int m_LongestModelDimension;

        /// <summary>
        /// This tolerance is in the same units as DistanceBetweenParts. Matching end points by
        /// distance and the range test both allow this much on either side.
        /// </summary>
        internal static readonly double PointTolearnce = 0.05;
        /// <summary>
        /// This is the share of the projected rectangle that must overlap for the start-position
        /// snap in SnapPart.
        /// </summary>
        internal static readonly double ActivationRatio = 0.775;
        /// <summary>
        /// Used by the hinge snap test against both a screen-pixel gap and a world-unit distance
        /// error.
        /// </summary>
        private static readonly double HingeActivationDistance = 5.0;

        //Some delegates for the generic find methods we need
        private static Predicate<IBaseTransform> m_BTFinderLinearTransform = delegate(IBaseTransform transform)
                                                                                {
                                                                                    return transform is ILinearTransform;
                                                                                };

        private static Predicate<IBaseTransform> m_BTFinderRotationTransform = delegate(IBaseTransform transform)
                                                                                    {
                                                                                        return
                                                                                            transform is IRotationTransform;
                                                                                    };

        #endregion

        #region Events

        /// <summary>
        /// Will be triggered when the position of the constraint changes.
        /// </summary>
        [Browsable(Browsable.BrowsableType.PropertyGridVisible)]
        [PropertyGridSection("default")]
        [PropertyGridLocalizedCategory("behavior")]
        [PropertyGridLocalizedDescription("description_position")]
        [PropertyGridLocalizedName("name_position")]
        public event EventHandler PositionChanged
        {
            add { m_PositionChanged += value; }
            remove { m_PositionChanged -= value; }
        }

        /// <summary>
        /// Will be triggered when te orientation of the constraint changes.
        /// </summary>
        [Browsable(Browsable.BrowsableType.PropertyGridVisible)]
        [PropertyGridSection("default")]
        [PropertyGridLocalizedCategory("behavior")]
        [PropertyGridLocalizedDescription("description_orientation")]
        [PropertyGridLocalizedName("name_orientation")]
        public event EventHandler OrientationChanged
        {
            add { m_OrientationChanged += value; }
            remove { m_OrientationChanged -= value; }
        }

        /// <summary>
        /// Event is fired when the enabled flag modified.
        /// </summary>
        [Browsable(Browsable.BrowsableType.PropertyGridVisible)]
        [PropertyGridSection("default")]
        [PropertyGridLocalizedCategory("behavior")]
        [PropertyGridLocalizedDescription("description_enabled")]
        [PropertyGridLocalizedName("name_enabled")]
        public event EventHandler<EventArgs<bool>> EnabledChanged
        {
            add { m_EnabledChanged += value; }
            remove { m_EnabledChanged -= value; }
        }

        /// <summary>
        /// Event is fired when static part is changed.
        /// </summary>
        public event EventHandler StaticPartChanged
        {
            add { m_StaticPartChanged += value; }
            remove { m_StaticPartChanged -= value; }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the value indicating whether this object is selected.
        /// </summary>
        public bool Active
        {
            get { return m_Active; }
            set
            {
                // The parts are updated on every set, even when the value is unchanged.
                m_Active = value;
                UpdatePartsActiveConstraint(value);
            }
        }

        /// <summary>
        /// Gets or sets the value indicating whether the constraint is enabled.
        /// </summary>
        public bool Enabled
        {
            get { return m_Enabled; }
            set
            {
                // Setting the same value raises no event. EnabledChanged carries the new value.
                if (m_Enabled == value)
                {
                    return;
                }

                m_Enabled = value;
                OnEnabledChanged();
            }
        }

        /// <summary>
        /// Gets or sets the value indicating whether the constraint visualization is visible.
        /// </summary>
        public bool Visible
        {
            get
            {
                Invariant.ObjectNotNull(m_VisualizedGuide, "m_VisualizedGuide");
                return m_VisualizedGuide.Visible;
            }
            set
            {
                Invariant.ObjectNotNull(m_VisualizedGuide, "m_VisualizedGuide");
                if (m_VisualizedGuide.Visible != value)
                {
                    m_VisualizedGuide.Visible = value; 
                }
            }
        }

        /// <summary>
        /// Gets or sets the name of the constraint.
        /// </summary>
        public string Name
        {
            get { return m_Name; }
            set
            {
                Precondition.ArgumentNotNull(value, "value");
                Precondition.ArgumentNotEmpty(value, "value");
                m_Name = value;
            }
        }

        /// <summary>
        /// Gets the ID of the constraint.
        /// </summary>
        public string ID
        {
            get { return m_ID; }
        }

        /// <summary>
        /// Gets or sets the constrained part.
        /// </summary>
        public IHierarchyPartNode ConstrainedPart
        {
            get
            {
                Invariant.ObjectNotNull(m_ConstrainedPart, "m_ConstrainedPart");
                return m_ConstrainedPart;
            }
            internal set
            {
                Precondition.ArgumentNotNull(value, "ConstrainedPart.value");
                // Only the current part changes. OriginalConstrainedPart and the parts'
                // AssociatedConstraints lists are left as they are.
                m_ConstrainedPart = value;
            }
        }

        /// <summary>
        /// Gets or sets the static part.
        /// </summary>
        public IHierarchyPartNode StaticPart
        {
            // This may be null after the public constructor or UpdateStaticPartData(null). No
            // invariant guards it.
            get { return m_StaticPart; }
        }

        /// <summary>
        /// Gets the point to transform table.
        /// </summary>
        public ReadOnlySequentialTransforms PointToTransformTable
        {
            get
            {
                Invariant.ObjectNotNull(m_ConstraintTransforms, "m_ConstraintTransforms");
                return m_ConstraintTransforms;
            }
        }

        /// <summary>
        /// Gets the transformation matrix for the constrained part.
        /// </summary>
        internal IMatrix4x4 ConstrainedPartToStaticPartRelativeTransform
        {
            get
            {
                Invariant.ObjectNotNull(m_ConstrainedPartToStaticPartTransform, 
                                        "m_ConstrainedPartToPartBTransform");
                // This is a new matrix built from the stored one, so callers can change it without
                // altering the captured start state.
                IMatrix4x4 matrix = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
                matrix.AddTransform(m_ConstrainedPartToStaticPartTransform);
                return matrix;
            }
        }

        /// <summary>
        /// Gets or sets the position of the constraint.
        /// </summary>
        public IPoint3D Position
        {
            [Trace(DiagnosticLevel.Main)]
            get
            {
                Invariant.ObjectNotNull(m_GuideData, "m_GuideData");
                return N3DFactory.PrimitivesFactory.CreatePoint3D(m_GuideData.TargetX, m_GuideData.TargetY,
                                                                  m_GuideData.TargetZ);
            }

            [Trace(DiagnosticLevel.Main)]
            set
            {
                Precondition.ArgumentNotNull(value, "new constraint position");

                Invariant.ObjectNotNull(m_GuideData, "m_GuideData");

                m_GuideData.TargetX = value.X;
                m_GuideData.TargetY = value.Y;
                m_GuideData.TargetZ = value.Z;

                // The order matters. Position now reads the new target, the indicator is updated
                // before its Transformation is read, and the hinge baseline uses the moved line.
                // StaticPart must be set here, since it is used without a check.
                m_GuidePosition = Position.Subtract(StaticPart.Part.WorldTransform.Translation);
                m_VisualizedGuide.Update(m_GuideData);

                EnsureScaledRelativeToParts();

                // The baseline is taken from the constrained part's current pose, not its
                // start-state pose.
                UpdateInitialDistance(m_ConstrainedPart.Part.WorldTransform);
                m_RelativeMatrixFromStaticPart =
                    ConstraintCalculator.FindAToBRelativeTransform(m_StaticPart.Part.WorldTransform,
                                                                   m_VisualizedGuide.Transformation);
                OnPositionChanged();
            }
        }

        /// <summary>
        /// Gets or sets the orientation of the constraint.
        /// </summary>
        public IPoint3D Orientation
        {
            [Trace(DiagnosticLevel.Main)]
            get
            {
                Invariant.ObjectNotNull(m_GuideData, "m_GuideData");

                return N3DFactory.PrimitivesFactory.CreatePoint3D(m_LiveOrientation.X,
                                                                  m_LiveOrientation.Y, m_LiveOrientation.Z);
            }

            [Trace(DiagnosticLevel.Main)]
            set
            {
                Precondition.ArgumentNotNull(value, "new constraint orientation");

                Invariant.ObjectNotNull(m_GuideData, "m_GuideData");
                Invariant.ObjectNotNull(m_VisualizedGuide, "m_VisualizedGuide");

                m_GuideData.GuideVector = value;

                m_LiveOrientation =
                    N3DFactory.PrimitivesFactory.CreatePoint3D(m_GuideData.GuideVector.X, m_GuideData.GuideVector.Y,
                                                               m_GuideData.GuideVector.Z);

                // A copy of the indicator placement from before the update. Its difference from
                // the new placement is the rotation applied to the stored end points.
                IMatrix4x4 origVPC = m_VisualizedGuide.Transformation.Clone();

                //Update the visualized constraint
                m_VisualizedGuide.Update(m_GuideData);

                EnsureScaledRelativeToParts();

                AdjustEndPointsDueToRotation(MathLibrary.CalculateRelativeTransform(origVPC,
                                                                                    m_VisualizedGuide.Transformation));
                m_RelativeMatrixFromStaticPart =
                    ConstraintCalculator.FindAToBRelativeTransform(m_StaticPart.Part.WorldTransform,
                                                                   m_VisualizedGuide.Transformation);
                OnOrientationChanged();
            }
        }

        /// <summary>
        /// Gets the indicator of the constraint.
        /// </summary>
        public ConstraintIndicator Indicator
        {
            get
            {
                Invariant.ObjectNotNull(m_VisualizedGuide, "m_VisualizedGuide");
                return m_VisualizedGuide;
            }
        }

        /// <summary>
        /// Gets or sets the relative position from constrained part.
        /// </summary>
        internal IPoint3D RelativePositionFromConstrainedPart
        {
            get
            {
            Invariant.ObjectNotNull(m_GuidePosition, "m_GuidePosition");
            // Returns a copy of the guide's offset from the static part's world translation, so
            // the cached value cannot be changed from outside.
            return N3DFactory.PrimitivesFactory.CreatePoint3D(m_GuidePosition.X, m_GuidePosition.Y, m_GuidePosition.Z);
            }
        }

        internal int RotateDirection
        {
            set { m_RotateDirection = value; }
        }

        internal double Gain
        {
            set { m_Gain = value; }
        }

        /// <summary>
        /// Gets the contraint type.
        /// </summary>
        public ConstraintType Type
        {
            get { return m_Type; }
        }

        /// <summary>
        /// Gets the line that is defined by this constraint.
        /// </summary>
        internal IGuide LineProperties
        {
            get
            {
                Invariant.ObjectNotNull(m_GuideData, "m_GuideData");
                return m_GuideData;
            }
        }

        /// <summary>
        /// Gets the configured constrained part.
        /// </summary>
        public IHierarchyPartNode OriginalConstrainedPart
        {
            get
            {
                Invariant.ObjectNotNull(m_OriginalConstrainedPart, "m_OriginalConstrainedPart");
                return m_OriginalConstrainedPart;
            }
        }

        /// <summary>
        /// Returns the relative transform to the static part.
        /// </summary>
        internal IMatrix4x4 RelativeMatrixFromStaticPart
        {
            // This is a clone, so callers cannot change the stored guide placement.
            get { return m_RelativeMatrixFromStaticPart.Clone(); }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="PhysicalConstraint"/> class.
        /// </summary>
        /// <param name="id">The ID.</param>
        /// <param name="name">The name.</param>
        /// <param name="type">The type.</param>
        /// <param name="constrainedPart">The constrained part.</param>
        /// <param name="staticPart">The static part.</param>
        /// <param name="context">The context.</param>
        public PhysicalConstraint(string id, string name, ConstraintType type, IHierarchyPartNode constrainedPart,
                                  IHierarchyPartNode staticPart, IKnowledgeObjectContext context, int longestModelDimension)
        {
            Precondition.ArgumentNotNull(id, "id");
            Precondition.ArgumentNotEmpty(id, "id");
            Precondition.ArgumentNotNull(name, "name");
            Precondition.ArgumentNotEmpty(name, "name");
            Precondition.ArgumentNotNull(constrainedPart, "constrainedPart");
            Precondition.ArgumentNotNull(context, "context");

            m_ID = id;

            // staticPart is not checked here. null is accepted, and UpdateStaticPartData then
            // leaves the constraint without a static part.
            Initialize(this, name, type, constrainedPart, staticPart, context, longestModelDimension);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PhysicalConstraint"/> class.
        /// </summary>
        /// <param name="id">The ID.</param>
        /// <param name="name">The name.</param>
        /// <param name="type">The type.</param>
        /// <param name="constrainedPart">The constrained part.</param>
        /// <param name="staticPart">The static part.</param>
        /// <param name="constrainedPartToStaticPartTransform">Transformation matrix for the part constrained.</param>
        /// <param name="guideRelativePositionFromConstrainedPart">Position of the guide relative to constrained part.
        /// </param>
        /// <param name="guideOrientation">The guide orientation.</param>
        /// <param name="relativeMatrixFromStaticPart">Relative transformation matrix</param>
        /// <param name="context">The context.</param>
        internal PhysicalConstraint(string id, string name, ConstraintType type,
                                    IHierarchyPartNode constrainedPart, IHierarchyPartNode staticPart,
                                    IMatrix4x4 constrainedPartToStaticPartTransform,
                                    IPoint3D guideRelativePositionFromConstrainedPart,
                                    IPoint3D guideOrientation, IMatrix4x4 relativeMatrixFromStaticPart, 
                                    IKnowledgeObjectContext context, int longestModelDimension)
        {
            Precondition.ArgumentNotNull(id, "id");
            Precondition.ArgumentNotEmpty(id, "id");
            Precondition.ArgumentNotNull(name, "name");
            Precondition.ArgumentNotEmpty(name, "name");
            Precondition.ArgumentNotNull(constrainedPart, "constrainedPart");
            Precondition.ArgumentNotNull(staticPart, "staticPart");
            Precondition.ArgumentNotNull(constrainedPartToStaticPartTransform, "constrainedPartToStaticPartTransform");
            Precondition.ArgumentNotNull(guideRelativePositionFromConstrainedPart,
                                         "guideRelativePositionFromConstrainedPart");
            Precondition.ArgumentNotNull(guideOrientation, "guideOrientation");
            Precondition.ArgumentNotNull(context, "context");

            m_ID = id;
            m_Name = name;
            m_Type = type;

            //Set the constrained part
            m_ConstrainedPart = m_OriginalConstrainedPart = constrainedPart;
            m_OriginalConstrainedPart.Part.AssociatedConstraints.Add(this);

            //Set the Static Part
            m_StaticPart = staticPart;
            m_StaticPart.Part.AssociatedConstraints.Add(this);

            m_ConstrainedPartToStaticPartTransform = constrainedPartToStaticPartTransform;

            m_ConstraintTransforms = new SequentialTransforms();

            //Create the guide data
            m_GuidePosition = guideRelativePositionFromConstrainedPart;
            // The world target is the static part's current translation plus the stored offset.
            IPoint3D partBWorldLoc =
                N3DFactory.PrimitivesFactory.CreatePoint3D(m_StaticPart.Part.WorldTransform.Translation.X,
                                                           m_StaticPart.Part.WorldTransform.Translation.Y,
                                                           m_StaticPart.Part.WorldTransform.Translation.Z);
            partBWorldLoc.Add(m_GuidePosition);
            // The guide object comes from the constrained part's X alignment, but its target and
            // vector are overwritten at once.
            m_GuideData = Guide.CreateNodeAlignedGuide(m_ConstrainedPart, AxisAlignment.X);
            m_GuideData.TargetX = partBWorldLoc.X;
            m_GuideData.TargetY = partBWorldLoc.Y;
            m_GuideData.TargetZ = partBWorldLoc.Z;
            m_GuideData.GuideVector = guideOrientation;

            m_LiveOrientation = N3DFactory.PrimitivesFactory.CreatePoint3D(m_GuideData.GuideVector.X,
                                                                           m_GuideData.GuideVector.Y,
                                                                           m_GuideData.GuideVector.Z);
            m_VisualizedGuide = new ConstraintIndicator(this, context, longestModelDimension);

            //Update the visualized constraint
            m_VisualizedGuide.Update(m_GuideData);

            //Takes the Static Part and the relative transformation matrix and figures out the location of the constraint relative to the world based
            IMatrix4x4 staticPartToWorldTransform = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
            // The stored relative matrix is re-applied to the static part's current world
            // transform. This gives the pose the guide should take.
            staticPartToWorldTransform.AddTransform(relativeMatrixFromStaticPart);
            staticPartToWorldTransform.AddTransform(m_StaticPart.Part.WorldTransform);

            IMatrix4x4 matrixFromVpcToStaticPart = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
            // This is the move from the indicator's current placement to that pose, applied below
            // through MoveConstraintLine.
            matrixFromVpcToStaticPart.AddTransform(m_VisualizedGuide.Transformation.Inverse());
            matrixFromVpcToStaticPart.AddTransform(staticPartToWorldTransform);

            MoveConstraintLine(matrixFromVpcToStaticPart);

            m_RelativeMatrixFromStaticPart = relativeMatrixFromStaticPart.Clone();
            m_LongestModelDimension = longestModelDimension;

            // Unlike the Position setter, this baseline comes from the start-state pose, not the
            // part's current pose.
            InitializeInitialDistance();

            EnsureScaledRelativeToParts();
        }

        #endregion

        #region IConstraint Members

        /// <summary>
        /// Clones this instance considering actives.
        /// </summary>
        /// <returns>Clone of this instance.</returns>
        public IConstraint Clone()
        {
            Invariant.ObjectNotNull(m_StaticPart, "m_StaticPart");
            IKnowledgeObjectContext context = m_VisualizedGuide.Context;
            // The clone gets a fresh ID and is built on the original constrained part, not on the
            // current one.
            PhysicalConstraint target = new PhysicalConstraint(Guid.NewGuid().ToString(), m_Name, m_Type,
                                                               m_OriginalConstrainedPart, m_StaticPart, context, m_LongestModelDimension);
            // This writes the field, not the Active property, so the parts' ActiveConstraint keeps
            // pointing at whatever it did before.
            target.m_Active = m_Active;
            ReplaceDetails(this, target);
            return target;
        }

        /// <summary>
        /// Replaces the data of the specified source to this instance.
        /// </summary>
        /// <param name="source">Source.</param>
        public void Replace(IConstraint source)
        {
            Precondition.ArgumentNotNull(source, "source");
            Precondition.Check(source is PhysicalConstraint,
                               "Cannot replace a physical constraint with a non-physical constraint");

            PhysicalConstraint physicalConstraint = source as PhysicalConstraint;

            // Initialize clears this instance first, which unregisters it from its old parts and
            // disposes its table, indicator and guide.
            Initialize(this, physicalConstraint.m_Name, physicalConstraint.m_Type,
                       physicalConstraint.m_OriginalConstrainedPart, physicalConstraint.m_StaticPart, 
                       physicalConstraint.m_VisualizedGuide.Context, physicalConstraint.m_LongestModelDimension);
            ReplaceDetails(physicalConstraint, this);
            // Unlike Clone, this goes through the property, so both parts' ActiveConstraint are
            // updated.
            Active = physicalConstraint.m_Active;
        }

        #endregion

        #region IDisposable Implementation

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // Handlers are dropped after Clear, so subscribers are no longer referenced from this
            // instance.
            Clear();
            //unreg events
            m_EnabledChanged = null;
            m_PositionChanged = null;
            m_OrientationChanged = null;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Snaps the part per both's per current position and contraints.
        /// </summary>
        /// <param name="partToSnap">The HN of part to snap.</param>
        public void SnapPart(IHierarchyPartNode partToSnap)
        {
            Precondition.ArgumentNotNull(partToSnap, "partToSnap");
            Invariant.ObjectNotNull(m_ConstrainedPart, "m_ConstrainedPart");
            Invariant.ObjectNotNull(m_StaticPart, "m_StaticPart");
            Precondition.Argument(partToSnap == m_ConstrainedPart || partToSnap == m_StaticPart,
                                  "The part to snap does not belong to the constraint.");

            // When no snap point is found, the part snaps to the start-state relative transform.
            SnapPart(partToSnap, FindSnapPoint(partToSnap));
        }

        /// <summary>
        /// Snaps the part per both's per current position and contraints. (Only if there is a point near the part)
        /// </summary>
        /// <param name="partToSnap">The HN of part to snap.</param>
        /// <param name="initialPositionFirst">If true, do not snap using point, use initial position snapping first.</param>
        public void SnapPart(IHierarchyPartNode partToSnap, bool initialPositionFirst)
        {
            Precondition.ArgumentNotNull(partToSnap, "partToSnap");
            Invariant.ObjectNotNull(m_ConstrainedPart, "m_ConstrainedPart");
            Invariant.ObjectNotNull(m_StaticPart, "m_StaticPart");
            Precondition.Argument(partToSnap == m_ConstrainedPart || partToSnap == m_StaticPart,
                                  "The part to snap does not belong to the constraint.");

            // On this path the constrained part is the one moved, even when partToSnap is the
            // static part.
            if(initialPositionFirst && IsWithinStartPositionRange(partToSnap, PhysicalConstraint.ActivationRatio))
            {
                SnapConstrainedPartToInitialPosition();
            }
            else
            {
                SnapPart(partToSnap);
            }
        }

        /// <summary>
        /// Snaps the part to initial position.
        /// </summary>
        public void SnapConstrainedPartToInitialPosition()
        {
            Invariant.ObjectNotNull(m_ConstrainedPart, "m_ConstrainedPart");
            Invariant.ObjectNotNull(m_StaticPart, "m_StaticPart");
            Invariant.ObjectNotNull(m_ConstrainedPartToStaticPartTransform, "m_ConstrainedPartToPartBTransform");
            

            IMatrix4x4 constrainedPartStaticPartRelativeTransform = m_ConstrainedPartToStaticPartTransform;

            IMatrix4x4 constrainedPartWorldPosition = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
            // The inverse of the start-state relative transform, followed by the static part's
            // current world transform, gives the constrained part's start pose.
            constrainedPartWorldPosition.AddTransform(constrainedPartStaticPartRelativeTransform.Inverse());
            constrainedPartWorldPosition.AddTransform(m_StaticPart.Part.WorldTransform);

            m_ConstrainedPart.Part.SetWorldTransform(constrainedPartWorldPosition, true);
        }

        /// <summary>
        /// Captures the initial position.
        /// </summary>
        public void CaptureStartState()
        {
            Invariant.ObjectNotNull(m_OriginalConstrainedPart, "m_OriginalConstrainedPart");
            Invariant.ObjectNotNull(m_StaticPart, "m_StaticPart");
            // This records the current poses as the start state that
            // SnapConstrainedPartToInitialPosition, ShowAtDistance and ShowAtAngle return to.
            m_ConstrainedPartToStaticPartTransform =
                ConstraintCalculator.FindAToBRelativeTransform(m_OriginalConstrainedPart.Part.WorldTransform,
                                                               m_StaticPart.Part.WorldTransform);

            UpdateGuideVisualization();
        }

        /// <summary>
        /// Captures the end point.
        /// </summary>
        /// <param name="endPointName">Name of the end point.</param>
        public void CaptureEndPoint(string endPointName)
        {
            Precondition.ArgumentNotNull(endPointName, "endPointName");
            Precondition.ArgumentNotEmpty(endPointName, "endPointName");
            Invariant.ObjectNotNull(m_OriginalConstrainedPart, "m_OriginalConstrainedPart");
            Invariant.ObjectNotNull(m_StaticPart, "m_StaticPart");
            CaptureState(endPointName);
        }

        public void RemoveEndPoint(string endPointName)
        {
            Precondition.ArgumentNotNull(endPointName, "endPointName");
            Precondition.ArgumentNotEmpty(endPointName, "endPointName");

            // An unknown name is a no-op, not an error.
            if(!m_ConstraintTransforms.Contains(endPointName))
            {
                return;
            }

            IList<IConstraintPoint> storedCPList = GetAllEndPoints();
            IEnumerable<IBaseTransform> transforms = GetTransformsAtPoint(GetEndPoint(endPointName));

            foreach (IBaseTransform transformToRemove in transforms)
            {
                m_ConstraintTransforms.RemoveTransform(transformToRemove);
            }

            // Before the removal a snapshot of all points was taken. Any point other than the
            // named one that is no longer in the table afterwards is re-added with a null
            // transform, so only the named point's entries are lost.
            foreach (IConstraintPoint point in storedCPList)
            {
                if(point.Name != endPointName && !m_ConstraintTransforms.Contains(point.Name))
                {
                    m_ConstraintTransforms.AddTransform(point, null);
                }
            }
        }

        /// <summary>
        /// Updates the constrained parts.
        /// </summary>
        /// <param name="nodeToUpdate">The node to update.</param>
        /// <param name="newNode">The new node.</param>
        public void UpdateConstrainedParts(IHierarchyPartNode nodeToUpdate, IHierarchyPartNode newNode)
        {
            Precondition.ArgumentNotNull(nodeToUpdate, "node to update");
            Precondition.ArgumentNotNull(newNode, "new node");
            Precondition.Check(nodeToUpdate.Equals(m_StaticPart) || nodeToUpdate.Equals(m_ConstrainedPart),
                               "part to update does not exist inside this constraint.");

            // When both nodes match, the static-part branch wins.
            if (m_StaticPart.Equals(nodeToUpdate))
            {
                // The guide line is moved by the change from the old to the new static part's
                // world transform. It keeps its place relative to the static part.
                IMatrix4x4 transform = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
                transform.AddTransform(m_StaticPart.Part.WorldTransform.Inverse());
                transform.AddTransform(newNode.Part.WorldTransform);

                m_StaticPart.Part.AssociatedConstraints.Remove(this);
                m_StaticPart = newNode;
                // Every occurrence of the old name is replaced. String.Replace throws if
                // nodeToUpdate.Name is null or empty.
                m_Name = m_Name.Replace(nodeToUpdate.Name, newNode.Name);
                m_StaticPart.Part.AssociatedConstraints.Add(this);

                MoveConstraintLine(transform);
            }
            else
            {
                // Swapping the constrained part does not move the guide line. The current and the
                // original constrained part both become newNode.
                m_OriginalConstrainedPart.Part.AssociatedConstraints.Remove(this);
                m_OriginalConstrainedPart = newNode;
                m_ConstrainedPart = newNode;
                m_Name = m_Name.Replace(nodeToUpdate.Name, newNode.Name);
                m_OriginalConstrainedPart.Part.AssociatedConstraints.Add(this);
            }

            m_RelativeMatrixFromStaticPart =
                ConstraintCalculator.FindAToBRelativeTransform(m_StaticPart.Part.WorldTransform,
                                                               m_VisualizedGuide.Transformation);
        }

        /// <summary>
        /// Gets the parts projected distance.
        /// </summary>
        /// <returns>Parts projected distance.</returns>
        public double GetPartsProjectedDistance()
        {
            return GetPartsProjectedDistance(ConstrainedPart.Part.WorldTransform.Translation,
                                                       m_StaticPart.Part.WorldTransform.Translation);
        }

        /// <summary>
        /// Gets the parts projected distance.
        /// </summary>
        /// <param name="partALocation">The part A location.</param>
        /// <param name="partBLocation">The part B location.</param>
        /// <returns>Parts projected distance.</returns>
        public double GetPartsProjectedDistance(IPoint3D partALocation, IPoint3D partBLocation)
        {
            Precondition.ArgumentNotNull(partALocation, "partALocation");
            Precondition.ArgumentNotNull(partBLocation, "partBLocation");

            double partAOffsetOnGuide = ComputePartCenterOffsetOnGuide(partALocation);

            double partBOffsetOnGuide = ComputePartCenterOffsetOnGuide(partBLocation);

            // This is a signed distance along the guide. The shared line start cancels, leaving (A
            // − B)·orientation. Example: A (12,3,0), B (4,-1,0), orientation (1,0,0) gives 8;
            // swapping A and B gives −8.
            return partAOffsetOnGuide - partBOffsetOnGuide;
        }
        
        /// <summary>
        /// Adds the transform to constraint table.
        /// </summary>
        /// <param name="point">Constraint point.</param>
        /// <param name="transform">Transform.</param>
        public void AddTransform(IConstraintPoint point, IBaseTransform transform)
        {
            Precondition.ArgumentNotNull(point, "point");
            Invariant.ObjectNotNull(m_ConstraintTransforms, "m_ConstraintTransforms");
            
            m_ConstraintTransforms.AddTransform(point, transform);
        }

        /// <summary>
        /// Removes the transform from ht constraint table.
        /// </summary>
        /// <param name="transform">Transform to remove.</param>
        public void RemoveTransform(IBaseTransform transform)
        {
            Precondition.ArgumentNotNull(transform, "transform");
            Invariant.ObjectNotNull(m_ConstraintTransforms, "m_ConstraintTransforms");
        
            m_ConstraintTransforms.RemoveTransform(transform);

            Postcondition.Check(!m_ConstraintTransforms.Contains(transform), "The transform was not added properly.");
        }

        internal void UpdateGuideVisualization()
        {
            Invariant.ObjectNotNull(m_GuideData, "m_GuideData");
            Invariant.ObjectNotNull(m_VisualizedGuide, "m_VisualizedGuide");
            // Only the cached offset from the static part is refreshed; the indicator is not
            // redrawn here.
            m_GuidePosition = Position.Subtract(
                StaticPart.Part.WorldTransform.Translation);
        }

        /// <summary>
        /// Aligns the constraint.
        /// </summary>
        /// <param name="part">The part.</param>
        /// <param name="alignment">The alignment.</param>
        public void AlignConstraint(PartAlignment part, AxisAlignment alignment)
        {
            IHierarchyPartNode node = part == PartAlignment.ConstrainedPart
                                          ? m_OriginalConstrainedPart
                                          : m_StaticPart;

            // A new guide object replaces the current one. Unlike the Orientation setter, no
            // OrientationChanged event is raised here.
            m_GuideData = Guide.CreateNodeAlignedGuide(node, alignment);
            m_LiveOrientation =
                N3DFactory.PrimitivesFactory.CreatePoint3D(m_GuideData.GuideVector.X, m_GuideData.GuideVector.Y,
                                                           m_GuideData.GuideVector.Z);

            m_GuidePosition = Position.Subtract(StaticPart.Part.WorldTransform.Translation);

            IMatrix4x4 origVPC = m_VisualizedGuide.Transformation.Clone();

            //Update the visualized constraint
            m_VisualizedGuide.Update(m_GuideData);

            EnsureScaledRelativeToParts();

            AdjustEndPointsDueToRotation(MathLibrary.CalculateRelativeTransform(origVPC,
                                                                                m_VisualizedGuide.Transformation));
            m_RelativeMatrixFromStaticPart =
                ConstraintCalculator.FindAToBRelativeTransform(m_StaticPart.Part.WorldTransform,
                                                               m_VisualizedGuide.Transformation);
        }

        public void Translate(IPoint3D delta)
        {
            Precondition.ArgumentNotNull(delta, "delta");

            IPoint3D worldTranslation = N3DFactory.PrimitivesFactory.CreatePoint3D(
                m_GuideData.TargetX + delta.X, m_GuideData.TargetY + delta.Y, m_GuideData.TargetZ + delta.Z);

            // Going through the Position setter keeps the offset, scaling, hinge baseline and
            // relative matrix in step, and raises PositionChanged.
            Position = worldTranslation;
        }

        public void Rotate(IPoint3D axis, double degree)
        {
            Precondition.ArgumentNotNull(axis, "axis");

            IMatrix4x4 rotationMatrix = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
            rotationMatrix.AddRotation(axis, degree);

            Rotate(rotationMatrix);
        }

        public void Rotate(IMatrix4x4 rotationMatrix)
        {
            Precondition.ArgumentNotNull(rotationMatrix, "rotationMatrix");

            IVector4 resultVector =
                N3DFactory.PrimitivesFactory.CreateVector4(m_LiveOrientation.X, m_LiveOrientation.Y,
                                                           m_LiveOrientation.Z, 1.0);

            IMatrix4x4 deltaRotationMatrix = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
            deltaRotationMatrix.AddTransform(rotationMatrix);
            // The orientation is a direction sent with w = 1.0. Without cancelling the
            // translation, the matrix's translation would be added to it.
            deltaRotationMatrix.AddTranslation(rotationMatrix.Translation.Negate());

            IVector4 newLineVector = deltaRotationMatrix.Multiply(resultVector);

            // Going through the Orientation setter realigns the indicator, adjusts the end points
            // and raises OrientationChanged.
            Orientation = N3DFactory.PrimitivesFactory.CreatePoint3D(newLineVector.X, newLineVector.Y, newLineVector.Z);
        }

        /// <summary>
        /// Gets the end point.
        /// </summary>
        /// <param name="endPointName">Name of the end point.</param>
        /// <returns>Constraint point.</returns>
        public IConstraintPoint GetEndPoint(string endPointName)
        {
            Precondition.ArgumentNotNull(endPointName, "endPointName");
            Precondition.ArgumentNotEmpty(endPointName, "endPointName");
            Invariant.ObjectNotNull(m_ConstraintTransforms, "m_ConstraintTransforms");
            foreach(IPointTransformPair pair in m_ConstraintTransforms)
            {
                if(pair.Point.Name == endPointName)
                {
                    return pair.Point;
                }
            }
            return null;
        }
        /// <summary>
        /// Gets the end point.
        /// </summary>
        /// <param name="distance">The distance.</param>
        /// <returns>Constraint Point.</returns>
        public IConstraintPoint GetEndPoint(double distance)
        {
            Invariant.ObjectNotNull(m_ConstraintTransforms, "m_ConstraintTransforms");
            foreach (IPointTransformPair pair in m_ConstraintTransforms)
            {
                double constraintDistance = pair.Point.DistanceBetweenParts;
                // The first point in table order within ±PointTolearnce wins. Example: a stored
                // 10.0 matches 10.04 but not 10.06.
                if(Math.Abs(constraintDistance - distance) <= PhysicalConstraint.PointTolearnce)
                {
                    return pair.Point;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets all end points.
        /// </summary>
        /// <returns>List of constraint points.</returns>
        public List<IConstraintPoint> GetAllEndPoints()
        {
            Invariant.ObjectNotNull(m_ConstraintTransforms, "m_ConstraintTransforms");
            List<IConstraintPoint> list = new List<IConstraintPoint>();

            foreach(IPointTransformPair pair in m_ConstraintTransforms)
            {
                // Points in several pairs are listed once, in table order. FindSnapPoint relies on
                // the order of the first two.
                if(!list.Contains(pair.Point))
                {
                    list.Add(pair.Point);
                }
            }

            return list;
        }

        /// <summary>
        /// Computes the constrained transformation for the part that was clicked.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="startPosition">The previous position of the mouse.</param>
        /// <param name="endPosition">The new position of the mouse.</param>
        /// <param name="worldOffset">World offset.</param>
        /// <returns>The transformation matrix.</returns>
        public IMatrix4x4 ComputeTranslationForPart(IHierarchyPartNode node, IPoint3D startPosition,
                                                    IPoint3D endPosition, IPoint3D worldOffset)
        {
            Precondition.ArgumentNotNull(node, "node");
            Precondition.ArgumentNotNull(startPosition, "startPosition");
            Precondition.ArgumentNotNull(endPosition, "endPosition");
            Precondition.ArgumentNotNull(worldOffset, "worldOffset");
            // Find the distance between the two endpoints per this transform
            double distanceValue = GetPartsProjectedDistance();
            List<IBaseTransform> transformList = PointToTransformTable.GetTransformInEffect(distanceValue);
            // List.Find returns the first linear transform in effect, so any later ones in the
            // list are ignored.
            IBaseTransform transform = transformList.Find(m_BTFinderLinearTransform);
            IMatrix4x4 targetMatrix = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
            if(transform != null)
            {
                ILinearTransform linearTransform = transform as ILinearTransform;
                targetMatrix = linearTransform.ComputeConstrainedTransform(node, startPosition, endPosition);
            }
            else
            {
                IConstraintPoint constraintPoint = GetEndPoint(distanceValue);
                // With no linear transform in effect, the part moves freely unless it sits on a
                // Limited point. In that case the new matrix is returned with nothing added. This
                // overload never returns null.
                if(constraintPoint == null ||
                   constraintPoint.Behavior == ConstraintPointBehavior.Unlimited)
                {
                    targetMatrix.AddTranslation(worldOffset);
                }
            }

            return targetMatrix;
        }

        /// <summary>
        /// Computes the distance translation for specified hierarchy part node.
        /// </summary>
        /// <param name="node">Hierarchy part node to compute distance translation for.</param>
        /// <param name="amount">Amount of translation.</param>
        /// <returns>Distance translation matrix for specified hierarchy part node.</returns>
        public IMatrix4x4 ComputeTranslationForPart(IHierarchyPartNode node, double amount)
        {
            Precondition.ArgumentNotNull(node, "node");
            // Returns null when no linear transform is in effect at the current distance, so
            // callers must check for it.
            ILinearTransform transform = FindLinearTransform();
            if(transform == null)
            {
                return null;
            }
            // apply distance translation
            return transform.ComputeConstrainedTransform(node, amount);
        }

        /// <summary>
        /// Computes the distance translation for specified hierarchy part node.
        /// </summary>
        /// <param name="node">Hierarchy part node to compute distance translation for.</param>
        /// <param name="forceVector">Force vector of the part.</param>
        /// <returns>Distance translation matrix for specified hierarchy part node.</returns>
        public IMatrix4x4 ComputeTranslationForPart(IHierarchyPartNode node, IPoint3D forceVector)
        {
            Precondition.ArgumentNotNull(node, "node");

            ILinearTransform transform = FindLinearTransform();
            if(transform == null)
            {
                return null;
            }

            // apply distance translation
            return transform.ComputeConstrainedTransform(node, forceVector);
        }

        /// <summary>
        /// Computes the rotation for part.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="mouseDownWorldPoint">Mouse down world point.</param>
        /// <param name="startPoint">The start point.</param>
        /// <param name="endPoint">The end point.</param>
        /// <returns></returns>
        public IMatrix4x4 ComputeRotationForPart(IHierarchyPartNode node, IPoint3D mouseDownWorldPoint, IPoint3D startPoint, IPoint3D endPoint)
        {
            Precondition.ArgumentNotNull(node, "node");
            Precondition.ArgumentNotNull(startPoint, "startPosition");
            Precondition.ArgumentNotNull(endPoint, "endPosition");
            
            // Find the distance between the two endpoints per this transform
            double distanceValue = GetPartsProjectedDistance();
            List<IBaseTransform> transformList = PointToTransformTable.GetTransformInEffect(distanceValue);
            IBaseTransform transform = transformList.Find(m_BTFinderRotationTransform);
            IMatrix4x4 targetMatrix = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
            if (transform != null)
            {
                (transform as RotationTransform).Gain = m_Gain;
                (transform as RotationTransform).MouseDownWorldPoint = mouseDownWorldPoint;
                targetMatrix = transform.ComputeConstrainedTransform(node, startPoint, endPoint);
            }
            return targetMatrix;
        }

        /// <summary>
        /// Computes the rotation for part.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="rotationAngle">Rotation angle.</param>
        /// <returns>Rotation matrix.</returns>
        internal IMatrix4x4 ComputeRotationForPart(IHierarchyPartNode node, double rotationAngle)
        {
            Precondition.ArgumentNotNull(node, "node");
            IRotationTransform transform = FindRotationTransform();

            // Returns null when no rotation transform is in effect at the current distance.
            if(transform == null)
            {
                return null;
            }

            // apply rotation
            return transform.ComputeConstrainedTransform(node, rotationAngle);
        }

        /// <summary>
        /// Computes the rotation for part with cap.
        /// </summary>
        /// <param name="node">Hierarchy part node to compute rotation for.</param>
        /// <param name="rotationAngle">Rotation angle.</param>
        /// <returns>Rotation matrix.</returns>
        internal IMatrix4x4 ComputeRotationForPartWithCap(IHierarchyPartNode node, double rotationAngle)
        {
            Precondition.ArgumentNotNull(node, "node");

            IRotationTransform transform = FindRotationTransform();
            // Returns null when no rotation transform is in effect at the current distance.
            if(transform == null)
            {
                return null;
            }
            // apply rotation
            return transform.ComputeConstrainedTransformWithCap(node, rotationAngle);
        }

        /// <summary>
        /// Determines whether part is within end points range.
        /// </summary>
        /// <returns><c>true</c> if part is within end points range; otherwise, <c>false</c>.</returns>
        internal bool IsWithinEndPointsRange()
        {
            double currentDistance = GetPartsProjectedDistance();
            double minValue = Double.MaxValue;
            // Find minimum value
            foreach(IPointTransformPair pair in PointToTransformTable)
            {
                double lowValue = pair.Point.DistanceBetweenParts;
                if(lowValue < minValue)
                    minValue = lowValue;
            }
            foreach(IPointTransformPair pair in PointToTransformTable)
            {
                double maxValue = pair.Point.DistanceBetweenParts;
                // Together the two loops accept any distance from the smallest stored distance
                // minus PointTolearnce up to the largest plus PointTolearnce. Example: points at 0
                // and 20 accept −0.04 and 20.03 but reject 20.1. An empty table gives false.
                if((Math.Abs(currentDistance - minValue) <= PhysicalConstraint.PointTolearnce || 
                    currentDistance > minValue) && 
                    (Math.Abs(currentDistance - maxValue) <= PhysicalConstraint.PointTolearnce ||
                    currentDistance < maxValue))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Sets the relative position of the postion relative from static part's
        /// worldtransform.
        /// </summary>
        internal void SetRelativePosition()
        {
            Invariant.ObjectNotNull(m_GuideData, "m_GuideData");
            Invariant.ObjectNotNull(m_ConstrainedPart, "m_ConstrainedPart");
            Invariant.ObjectNotNull(m_VisualizedGuide, "m_VisualizedGuide");

            IPoint3D staticPartLocation = N3DFactory.PrimitivesFactory.CreatePoint3D(
                m_StaticPart.Part.WorldTransform.Translation.X, m_StaticPart.Part.WorldTransform.Translation.Y,
                m_StaticPart.Part.WorldTransform.Translation.Z);
            staticPartLocation.Add(m_GuidePosition);

            // This moves the guide back to the static part's current translation plus the cached
            // offset, if the static part has moved. It then re-reads the target from the
            // indicator.
            if(!Position.Equals(staticPartLocation))
            {
                //Create the guide position matrix
                IPoint3D delta = staticPartLocation.Subtract(Position);
                m_VisualizedGuide.AddTranslation(delta);

                m_GuideData.TargetX = m_VisualizedGuide.Transformation.Translation.X;
                m_GuideData.TargetY = m_VisualizedGuide.Transformation.Translation.Y;
                m_GuideData.TargetZ = m_VisualizedGuide.Transformation.Translation.Z;

                m_GuidePosition = Position.Subtract(StaticPart.Part.WorldTransform.Translation);
            }
        }

        /// <summary>
        /// Computes the part's offset on the constraint.
        /// </summary>
        /// <param name="partMatrix">Part matrix of the part to calculate the offset for.</param>
        /// <returns>Offset of the part on the constraint.</returns>
        public double ComputePartCenterOffsetOnGuide(IMatrix4x4 partMatrix)
        {
            Precondition.ArgumentNotNull(partMatrix, "partMatrix");
            // Project on guide matrix.
            return ComputePartCenterOffsetOnGuide(partMatrix.Translation);
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Updates the static part data.
        /// </summary>
        /// <param name="staticPart">The static part.</param>
        public void UpdateStaticPartData(IHierarchyPartNode staticPart)
        {
            // Changing the static part discards every end point and transform, because each point
            // stored matrices of the old static part. Passing null detaches the constraint and
            // leaves no table at all, so later table access fails the ObjectNotNull invariants.
            if(m_StaticPart != null)
            {
                // Remove old static part
                m_StaticPart.Part.AssociatedConstraints.Remove(this);

                // Remove transforms
                Invariant.ObjectNotNull(m_ConstraintTransforms, "m_ConstraintTransforms");
                m_ConstraintTransforms.Dispose();
                m_ConstraintTransforms = null;
            }
            m_StaticPart = staticPart;
            if(m_StaticPart != null)
            {
                // Add static part
                IPoint3D partBWorldLoc =
                    N3DFactory.PrimitivesFactory.CreatePoint3D(m_GuideData.TargetX, m_GuideData.TargetY,
                                                               m_GuideData.TargetZ);
                // The offset is recomputed from the guide's current world target. The guide stays
                // where it is in the world, and only the part it is measured from changes.
                m_GuidePosition = partBWorldLoc.Subtract(m_StaticPart.Part.WorldTransform.Translation);

                m_StaticPart.Part.AssociatedConstraints.Add(this);

                m_ConstraintTransforms = new SequentialTransforms();

                // The current poses become the new start state. This needs m_ConstrainedPart and
                // m_VisualizedGuide to be set already.
                CaptureStartState();
                UpdateInitialDistance(m_ConstrainedPart.Part.WorldTransform);
                m_RelativeMatrixFromStaticPart =
                    ConstraintCalculator.FindAToBRelativeTransform(m_StaticPart.Part.WorldTransform,
                                                                   m_VisualizedGuide.Transformation);
            }

            EnsureScaledRelativeToParts();

            // This is raised even when staticPart is null.
            OnStaticPartChanged();
        }

        /// <summary>
        /// Finds the snap point.
        /// </summary>
        /// <param name="partToSnap">The part to snap.</param>
        /// <returns>Constraint Point.</returns>
        internal IConstraintPoint FindSnapPoint(IHierarchyPartNode partToSnap)
        {
            Precondition.ArgumentNotNull(partToSnap, "partToSnap");
            IConstraintPoint snapEndPoint = null;
            IList<IConstraintPoint> constraintPoints = GetAllEndPoints();
            Invariant.Check(constraintPoints.Count > 0, "At least the first boundary point should be in the list.");
            // With a single point, or when the first two points in table order are both Limited,
            // no point is chosen. The caller then falls back to the start-state relative
            // transform.
            if (constraintPoints.Count > 1)
            {
                bool areLimited = (constraintPoints[0].Behavior == ConstraintPointBehavior.Limited &&
                                   constraintPoints[1].Behavior == ConstraintPointBehavior.Limited);
                if(! areLimited)
                {
                    double minDiffConstrained = -1.0;
                    double minDiffStatic = -1.0;
                    foreach(IConstraintPoint point in constraintPoints)
                    {
                        if(point.Behavior == ConstraintPointBehavior.Unlimited)
                        {
                            //Calculate the change in position for both constrained and static part
                            // from the current to the expected for each endpoint
                            double constrainedPartDiffInMagnitude =
                                GetPositionDifferenceInMagnitude(m_ConstrainedPart.Part.WorldTransform.Translation,
                                                                 point.ConstrainedPartMatrix.Translation);
                            double staticPartDiffInMagnitude =
                                GetPositionDifferenceInMagnitude(m_StaticPart.Part.WorldTransform.Translation,
                                                                 point.StaticPartMatrix.Translation);

                            //set the correct end point (min of the combination of changes)
                            if((minDiffConstrained == -1.0 && minDiffStatic == -1.0) ||
                               (constrainedPartDiffInMagnitude <= minDiffConstrained &&
                                staticPartDiffInMagnitude <= minDiffStatic))
                            {
                                minDiffConstrained = constrainedPartDiffInMagnitude;
                                minDiffStatic = staticPartDiffInMagnitude;
                                snapEndPoint = point;
                            }

                        }
                    }
                }
            }
            return snapEndPoint;
        }

        /// <summary>
        /// Determines whether is within snapping region.
        /// </summary>
        /// <param name="movingPart">The moving part node.</param>
        /// <param name="areaRatio">The area ratio tolerance.</param>
        /// <returns><c>true</c> if is within snapping region; otherwise, <c>false</c>.</returns>
        internal bool IsWithinSnappingRegion(IHierarchyPartNode movingPart, double areaRatio)
        {
            Precondition.ArgumentNotNull(movingPart, "movingPart");

            IList<IConstraintPoint> constraintPoints = GetAllEndPoints();

            foreach(IConstraintPoint point in constraintPoints)
            {
                // When the static part moves, every end point is tested. When the constrained part
                // moves, only Unlimited points are tested. After that come the hinge test and the
                // start-position test.
                if( movingPart == m_StaticPart ||
                    point.Behavior == ConstraintPointBehavior.Unlimited)
                {
                    if(IsWithinEndPointPosition(movingPart, point, areaRatio))
                    {
                        return true;
                    }
                }
            }

            // for hinge snapping
            if(m_Type == ConstraintType.Hinge && IsInHingeSnapRegion())
            {
                return true;
            }

            return IsWithinStartPositionRange(movingPart, areaRatio);
        }

        /// <summary>
        /// Relatively moves constraint line.
        /// </summary>
        /// <param name="relativeMatrix">The matrix.</param>
        internal void MoveConstraintLine(IMatrix4x4 relativeMatrix)
        {
            Precondition.ArgumentNotNull(relativeMatrix, "relativeMatrix");
            Invariant.ObjectNotNull(m_VisualizedGuide, "m_VisualizedGuide");
            m_VisualizedGuide.VPC.AddTransform(relativeMatrix);
            m_GuideData.TargetX = m_VisualizedGuide.VPC.Location.X;
            m_GuideData.TargetY = m_VisualizedGuide.VPC.Location.Y;
            m_GuideData.TargetZ = m_VisualizedGuide.VPC.Location.Z;

            IMatrix4x4 resultMatrix = relativeMatrix.Clone();
            // Only the rotation part may turn the direction vector, so the translation is
            // cancelled first.
            resultMatrix.AddTranslation(resultMatrix.Translation.Negate());

            IPoint3D newLiveOrientation = resultMatrix.MultiplyPoint(Orientation);

            m_LiveOrientation = newLiveOrientation;
        }

        /// <summary>
        /// Computes the angle traversed by constrained part for the specified endpoint.
        /// </summary>
        /// <param name="comparisonMatrix">The comparison matrix to compare.</param>
        /// <param name="endPoint">The end point.</param>
        /// <returns>Angle traversed by constrained part for the specified endpoint.</returns>
        public double GetAngleTraversedByConstrainedPart(IMatrix4x4 comparisonMatrix, IConstraintPoint endPoint)
        {
            Precondition.ArgumentNotNull(comparisonMatrix, "comparisonMatrix");
            Precondition.ArgumentNotNull(endPoint, "endPoint");
            Invariant.ObjectNotNull(m_StaticPart, "m_StaticPart");
            IMatrix4x4 constrainedPartStaticPartRelativeTransform = endPoint.ConstrainedPartToStaticPartMatrix;

            IMatrix4x4 constrainedPartToWorld = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
            // The constrained part's pose at this end point is rebuilt against where the static
            // part is now, not where it was when captured.
            constrainedPartToWorld.AddTransform(constrainedPartStaticPartRelativeTransform.Inverse());
            constrainedPartToWorld.AddTransform(m_StaticPart.Part.WorldTransform);

            return ConstraintCalculator.FindRelativeAngleBetweenParts(comparisonMatrix, constrainedPartToWorld, this);
        }

        /// <summary>
        /// Shows the preview of the constraint for the specified value.
        /// </summary>
        /// <param name="distance">The distance.</param>
        public void ShowAtDistance(double distance)
        {
            // Other constraint types return without moving anything.
            if (Type != ConstraintType.Slider && Type != ConstraintType.All)
            {
                return;
            }

            // The preview starts from the start state, so distance is absolute. Example: a start
            // distance of 4 and a request of 10 move the part 6 along Orientation.
            SnapConstrainedPartToInitialPosition();

            double currentDistance = GetPartsProjectedDistance();

            IMatrix4x4 delta = PartLocationCalculator.TranslateAlongAxis(Orientation, distance - currentDistance);
            ConstrainedPart.Part.AddWorldTransform(delta, true);
        }

        /// <summary>
        /// Shows the preview of the constraint for the specified value.
        /// </summary>
        /// <param name="angle">The angle.</param>
        public void ShowAtAngle(double angle)
        {   
            if (Type != ConstraintType.Hinge)
            {
                return;
            }

            // The angle is measured from the start-state pose about the guide line through
            // Position, not added to the current angle.
            SnapConstrainedPartToInitialPosition();

            IMatrix4x4 delta = PartLocationCalculator.RotateAlongAxis(Position, Orientation, angle);
            ConstrainedPart.Part.AddWorldTransform(delta, true);
        }

        /// <summary>
        /// Determines whether the moving part is within a end point position area.
        /// </summary>
        /// <param name="movingPart">The moving part.</param>
        /// <param name="endPoint">The end point.</param>
        /// <param name="areaRatio">The area ratio.</param>
        /// <returns>
        /// 	<c>true</c> if the moving part is within the end point position; otherwise, <c>false</c>.
        /// </returns>
        public bool IsWithinEndPointPosition(IHierarchyPartNode movingPart, IConstraintPoint endPoint, double areaRatio)
        {
            // The end point's captured relative transform stands in for the start-state transform
            // that IsWithinStartPositionRange uses.
            IMatrix4x4 partAToBRelativeMatrix = ConstraintCalculator.FindAToBRelativeTransform(
                endPoint.ConstrainedPartMatrix,
                endPoint.StaticPartMatrix);

            return IsWithinRelativeMatrixPosition(movingPart, partAToBRelativeMatrix, areaRatio);
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Raises the <see>PositionChanged</see> event.
        /// </summary>
        protected virtual void OnPositionChanged()
        {
            // The handler is copied first so that an unsubscribe between the null test and the
            // call cannot leave a null delegate to invoke.
            EventHandler handler = m_PositionChanged;
            if(handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raises the <see>OrientationChanged</see> event.
        /// </summary>
        protected virtual void OnOrientationChanged()
        {
            EventHandler handler = m_OrientationChanged;
            if(handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raises the <see cref="EnabledChanged"/> event.
        /// </summary>
        protected virtual void OnEnabledChanged()
        {
            EventHandler<EventArgs<bool>> handler = m_EnabledChanged;
            if (handler != null)
            {
                handler(this, new EventArgs<bool>(Enabled));
            }
        }

        /// <summary>
        /// Raises the <see>StaticPartChanged</see> event.
        /// </summary>
        protected virtual void OnStaticPartChanged()
        {
            EventHandler handler = m_StaticPartChanged;
            if(handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Captures the state.
        /// </summary>
        /// <param name="pointName">Point name to capture the state for.</param>
        private void CaptureState(string pointName)
        {
            Precondition.ArgumentNotNull(pointName, "pointName");
            Precondition.ArgumentNotEmpty(pointName, "pointName");
            Invariant.ObjectNotNull(m_ConstraintTransforms, "m_ConstraintTransforms");
            double constrainedPartOffset =
                ComputePartCenterOffsetOnGuide(m_OriginalConstrainedPart.Part.WorldTransform.Translation);

            double staticPartOffset =
                ComputePartCenterOffsetOnGuide(m_StaticPart.Part.WorldTransform.Translation);

            IMatrix4x4 constrainedPartMatrix = m_OriginalConstrainedPart.Part.WorldTransform;

            /* Need to reset the constrained part pos from an original small rotate/move.
             * This caused difficulties on highly small assemblies. */
            if (m_Type == ConstraintType.Custom)
            {
                // Example: start-state offset 2 and current offset 7 give offsetDelta 5. The
                // start-state pose is moved 5 times Orientation along the guide, and the current
                // pose's sideways drift and rotation are dropped.
                constrainedPartMatrix = GetConstrainedPartTransformAtInitialPosition();
                double intialPartOffset = ComputePartCenterOffsetOnGuide(constrainedPartMatrix.Translation);
                double offsetDelta = constrainedPartOffset - intialPartOffset;

                IPoint3D translation =
                    N3DFactory.PrimitivesFactory.CreatePoint3D(
                        constrainedPartMatrix.Translation.X + (Orientation.X * offsetDelta),
                        constrainedPartMatrix.Translation.Y + (Orientation.Y * offsetDelta),
                        constrainedPartMatrix.Translation.Z + (Orientation.Z * offsetDelta));

                // The translation is first cancelled and then set to the shifted position. The
                // rotation part of the start-state pose is kept.
                constrainedPartMatrix.AddTranslation(constrainedPartMatrix.Translation.Negate());
                constrainedPartMatrix.AddTranslation(translation);
            }

            // An existing point of this name is updated in place. A new name becomes a point with
            // a null transform.
            IConstraintPoint point = GetEndPoint(pointName);
            if(point != null)
            {
                // The distance always comes from the actual current offsets, even when the Custom
                // branch replaced the stored matrix.
                point.DistanceBetweenParts = constrainedPartOffset - staticPartOffset;
                point.ConstrainedPartMatrix = constrainedPartMatrix;
                point.StaticPartMatrix = m_StaticPart.Part.WorldTransform;
            }
            else
            {
                ConstraintPoint newPoint = new ConstraintPoint(pointName, constrainedPartOffset - staticPartOffset,
                                    constrainedPartMatrix,
                                    m_StaticPart.Part.WorldTransform);

                m_ConstraintTransforms.AddTransform(newPoint, null);
            }
        }

        private IMatrix4x4 GetConstrainedPartTransformAtInitialPosition()
        {
            Invariant.ObjectNotNull(m_ConstrainedPartToStaticPartTransform, "m_ConstrainedPartToStaticPartTransform");
            Invariant.ObjectNotNull(m_StaticPart, "m_StaticPart");

            IMatrix4x4 constrainedPartInitial = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
            constrainedPartInitial.AddTransform(m_ConstrainedPartToStaticPartTransform.Inverse());
            constrainedPartInitial.AddTransform(m_StaticPart.Part.WorldTransform);

            return constrainedPartInitial;
        }

        /// <summary>
        /// Computes the part's offset on the constraint.
        /// </summary>
        /// <param name="referencePartLocation">The reference part location.</param>
        /// <returns>Offset of the part on the constraint.</returns>
        private double ComputePartCenterOffsetOnGuide(IPoint3D referencePartLocation)
        {
            Precondition.ArgumentNotNull(referencePartLocation, "referencePart");
            Invariant.ObjectNotNull(m_ConstraintTransforms, "m_ConstraintTransforms");
            Invariant.ObjectNotNull(m_GuideData, "m_GuideData");

            // Offsets are measured from the point FindConstraintLineEndPoint returns for the live
            // orientation, Position and LineLength.
            IPoint3D lineStartPosition = ConstraintCalculator.FindConstraintLineEndPoint(
                m_LiveOrientation,
                Position,
                m_VisualizedGuide.LineLength);

            //Calculate the distance between at line's endpoint and partPosition.
            IPoint3D pointDelta = N3DFactory.PrimitivesFactory.CreatePoint3D(
                referencePartLocation.X - lineStartPosition.X,
                referencePartLocation.Y - lineStartPosition.Y,
                referencePartLocation.Z - lineStartPosition.Z);

            //Return the dot product of the calculated vector and the vector along the line
            double partCenterOffsetOnGuide = pointDelta.X*m_LiveOrientation.X +
                                             pointDelta.Y*m_LiveOrientation.Y +
                                             pointDelta.Z*m_LiveOrientation.Z;

            return partCenterOffsetOnGuide;
        }

        private double GetPositionDifferenceInMagnitude(IPoint3D partPosition, IPoint3D supposedPartPosition)
        {
            Precondition.ArgumentNotNull(partPosition, "partPosition");
            Precondition.ArgumentNotNull(supposedPartPosition, "supposedPartPosition");

            // Euclidean distance. Example: (0,0,0) to (3,4,0) gives 5.
            double result = Math.Sqrt(Math.Pow(partPosition.X - supposedPartPosition.X, 2) +
                                      Math.Pow(partPosition.Y - supposedPartPosition.Y, 2) +
                                      Math.Pow(partPosition.Z - supposedPartPosition.Z, 2));
            return result;
        }

        /// <summary>
        /// Adjust end points movements occured from a definite/fulfilled rotation.
        /// </summary>
        /// <param name="deltaTransform">Rotational transform.</param>
        private void AdjustEndPointsDueToRotation(IMatrix4x4 deltaTransform)
        {
            Precondition.ArgumentNotNull(deltaTransform, "deltaTransform");
            Precondition.Argument(deltaTransform.IsInvertible(), "invalid delta transform");

            // This is the constrained part's start-state world pose, the same formula as
            // GetConstrainedPartTransformAtInitialPosition.
            IMatrix4x4 matrixForConstrainedLocation =
                MathLibrary.CalculateWorldTransform(StaticPart.Part.WorldTransform,
                                                    m_ConstrainedPartToStaticPartTransform.Inverse());
            foreach(IConstraintPoint point in GetAllEndPoints())
            {
                // Each point's offset from the start-state position is rotated by deltaTransform
                // and re-applied to the start-state pose. The point's own rotation is not carried
                // over. Its distance is then re-projected onto the new guide against its stored
                // static matrix.
                IMatrix4x4 constrainedPartMatrix = point.ConstrainedPartMatrix;

                IPoint3D relativeTranslation =
                    deltaTransform.MultiplyPoint(
                        constrainedPartMatrix.Translation.Subtract(matrixForConstrainedLocation.Translation));

                IMatrix4x4 newMatrix = matrixForConstrainedLocation.Clone();
                newMatrix.AddTranslation(relativeTranslation);

                point.ConstrainedPartMatrix = newMatrix;
                point.DistanceBetweenParts =
                    GetPartsProjectedDistance(newMatrix.Translation, point.StaticPartMatrix.Translation);
            }

            // The hinge baseline is refreshed from the current pose because the line has moved.
            UpdateInitialDistance(ConstrainedPart.Part.WorldTransform);
        }

        /// <summary>
        /// Determines whether is within relative martix position.
        /// </summary>
        /// <param name="movingPart">The moving part.</param>
        /// <param name="partAToBRelativeMatrix">The relative matrix from part A to part B.</param>
        /// <param name="areaRatio">The area ratio.</param>
        /// <returns>
        /// 	<c>true</c> if it is within martix position; otherwise, <c>false</c>.
        /// </returns>
        private bool IsWithinRelativeMatrixPosition(IHierarchyPartNode movingPart, IMatrix4x4 partAToBRelativeMatrix, double areaRatio)
        {
            Precondition.ArgumentNotNull(movingPart, "movingPart");
            Precondition.ArgumentNotNull(partAToBRelativeMatrix, "partAToBRelativeMatrix");

            // The part that does not move is the reference. For the constrained part the relative
            // matrix is inverted, the same way SnapPart does it.
            IHierarchyPartNode staticPart = ConstrainedPart;
            IMatrix4x4 relativeMatrix = partAToBRelativeMatrix;
            if(ConstrainedPart == movingPart)
            {
                staticPart = m_StaticPart;
                relativeMatrix = relativeMatrix.Inverse();
            }

            IMatrix4x4 currentWorldTransform = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
            // A copy is taken because the part's own transform is overwritten below and must be
            // put back.
            currentWorldTransform.AddTransform(movingPart.Part.WorldTransform);

            IRect2D currentBoundingRect = FindPartProjectedRectangle(movingPart);

            IMatrix4x4 newWorldTransform = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
            newWorldTransform.AddTransform(relativeMatrix);
            newWorldTransform.AddTransform(staticPart.Part.WorldTransform);

            // The part is moved only for the measurement, to the pose it would take under the
            // relative matrix. Here false is passed, where the other SetWorldTransform calls in
            // this class pass true.
            movingPart.Part.SetWorldTransform(newWorldTransform, false);

            IRect2D arachedBoundingRect = FindPartProjectedRectangle(movingPart);

            // This restores the pose captured above before comparing, so to callers the part never
            // moved.
            movingPart.Part.SetWorldTransform(currentWorldTransform, false);

            return CompareWithAreaRatio(currentBoundingRect, arachedBoundingRect, areaRatio);
        }

        /// <summary>
        /// Determines whether specified moving part is within start position range.
        /// </summary>
        /// <param name="movingPart">The moving part.</param>
        /// <param name="areaRatio">The area ratio.</param>
        /// <returns>
        ///   <c>true</c> if it is within the start position range; otherwise, <c>false</c>.
        /// </returns>
        private bool IsWithinStartPositionRange(IHierarchyPartNode movingPart, double areaRatio)
        {
            return IsWithinRelativeMatrixPosition(movingPart, m_ConstrainedPartToStaticPartTransform, areaRatio);
        }

        /// <summary>
        /// Matching is by reference, and pairs with a null transform contribute null entries.
        /// </summary>
        private IEnumerable<IBaseTransform> GetTransformsAtPoint(IConstraintPoint endPoint)
        {
            Precondition.ArgumentNotNull(endPoint, "endPoint");
            List<IBaseTransform> transforms = new List<IBaseTransform>();
            foreach(IPointTransformPair pair in PointToTransformTable)
            {
                if(pair.Point == endPoint)
                {
                    transforms.Add(pair.Transform);
                }
            }
            return transforms;
        }

        /// <summary>
        /// Finds the part's projected rectangle on the viewport.
        /// </summary>
        private IRect2D FindPartProjectedRectangle(IHierarchyPartNode part)
        {
            Precondition.ArgumentNotNull(part, "part");

            return m_VisualizedGuide.Context.PrimaryCanvas.ActiveViewport.RenderViewport.GetBoundingRectangle(part.Part);
        }

        private bool CompareWithAreaRatio(IRect2D currentBoundingRect,
                                          IRect2D attachedBoundingRect, double areaRatio)
        {
            Precondition.ArgumentNotNull(currentBoundingRect, "currentBoundingRect");
            Precondition.ArgumentNotNull(attachedBoundingRect, "attachedBoundingRect");

            //Get the intersect region rectangle between initial rectangle and attached rectangle
            IRect2D intersectBoundingRect =
                currentBoundingRect.Intersection(attachedBoundingRect);

            // This is the overlap as a share of the would-be rectangle, and it must be strictly
            // greater than the ratio. Example: 100x50 = 5000, overlap 80x50 = 4000, 0.8 > 0.775
            // gives true. For a zero-area rectangle, 0/0 gives NaN in double division, so the
            // result is false rather than an exception.
            double totalArea = attachedBoundingRect.Width*attachedBoundingRect.Height;
            double intersectArea = intersectBoundingRect.Width * intersectBoundingRect.Height;

            return intersectArea / totalArea > areaRatio;
        }
   
        private bool IsInHingeSnapRegion()
        {
            Invariant.Check(m_Type == ConstraintType.Hinge, "Invalid constraint type");
            Invariant.ObjectNotNull(m_ConstrainedPart, "m_ConstrainedPart");

            IKnowledgeObjectContext context = m_VisualizedGuide.Context;

            // This compares where the part's current pose and its start-state pose project onto
            // the guide, both mapped to screen coordinates.
            IPoint3D initialRotationOffset = ConstraintCalculator.FindPartOffsetOnConstraintInWorldPoint(
                this, 
                m_ConstrainedPart.Part.WorldTransform);

            Point initialRotationScreen = CoordinateConverter.WorldToScreen(initialRotationOffset,
                                        context.PrimaryCanvas.ActiveViewport.RenderViewport.ActiveCamera,
                                        context.PrimaryViewport.Size);

            IMatrix4x4 constrainedPartInitial = GetConstrainedPartTransformAtInitialPosition();
            IPoint3D initialWorldOffset = ConstraintCalculator.FindPartOffsetOnConstraintInWorldPoint(
                this, 
                constrainedPartInitial);

            Point initialScreen = CoordinateConverter.WorldToScreen(initialWorldOffset,
                                        context.PrimaryCanvas.ActiveViewport.RenderViewport.ActiveCamera,
                                        context.PrimaryViewport.Size);

            // Buffer orientation is within HingeActivationDistance and 
            // is approximately on constraint line
            double initialOffset = Math.Sqrt(
                Math.Pow((double)(initialScreen.X - initialRotationScreen.X), 2) +
                Math.Pow((double)(initialScreen.Y - initialRotationScreen.Y), 2));
            // The screen gap is in pixels; example: (100,200) against (103,204) gives 5, which
            // still passes. positionError is in world units: the change in the part's distance
            // from the line against the stored baseline.
            double positionError = Math.Abs(ComputeConstrainedPartDistanceFromLine(m_ConstrainedPart.Part.WorldTransform) - m_ConstrainedPartDistanceFromLine);
            // Both tests use the same HingeActivationDistance, once in pixels and once in world
            // units.
            return initialOffset <= PhysicalConstraint.HingeActivationDistance && 
                positionError <= PhysicalConstraint.HingeActivationDistance;
        }

        private double ComputeConstrainedPartDistanceFromLine(IMatrix4x4 constrainedPartTransform)
        {
            Invariant.ObjectNotNull(m_ConstrainedPart, "m_ConstrainedPart");

            IPoint3D hingePoint = ConstraintCalculator.FindPartOffsetOnConstraintInWorldPoint(this, constrainedPartTransform);
            IPoint3D constrainedPartLocation = constrainedPartTransform.Translation;
            return Math.Sqrt(
                Math.Pow(hingePoint.X - constrainedPartLocation.X, 2) +
                Math.Pow(hingePoint.Y - constrainedPartLocation.Y, 2) +
                Math.Pow(hingePoint.Z - constrainedPartLocation.Z, 2));
        }

        private void UpdateInitialDistance(IMatrix4x4 constrainedPartTransform)
        {
            Precondition.ArgumentNotNull(constrainedPartTransform, "constrainedPartTransform");
            m_ConstrainedPartDistanceFromLine = ComputeConstrainedPartDistanceFromLine(constrainedPartTransform);
        }

        private void InitializeInitialDistance()
        {
            IMatrix4x4 constrainedPartInitial = GetConstrainedPartTransformAtInitialPosition();
            UpdateInitialDistance(constrainedPartInitial);
        }

        private void EnsureScaledRelativeToParts()
        {
            // The null check must come first, because the Visible getter asserts that
            // m_VisualizedGuide is not null. Nothing is scaled while the indicator is hidden.
            if(m_VisualizedGuide == null || !this.Visible)
            {
                return;
            }

            double scaleFactorSoFar = FindSmallestScaleOfPart(m_ConstrainedPart);
            
            if(m_StaticPart != null)
            {
                scaleFactorSoFar = Math.Min(FindSmallestScaleOfPart(m_StaticPart), scaleFactorSoFar);
            }

            // X and Z take the smallest axis scale of either part, and Y stays 1.0. Example:
            // scales (2,0.5,1) and (0.8,1,1) give 0.5.
            m_VisualizedGuide.VPC.AddScaling(N3DFactory.PrimitivesFactory.CreatePoint3D(
                scaleFactorSoFar, 1.0, scaleFactorSoFar));
        }

        private double FindSmallestScaleOfPart(IHierarchyPartNode part)
        {
            Precondition.ArgumentNotNull(part, "part");
            Precondition.ArgumentNotNull(part.Part, "part.Part");

            IPoint3D localPartScaling = part.Part.LocalScale;

            return Math.Min(Math.Min(localPartScaling.X, localPartScaling.Y), localPartScaling.Z);
        }

        /// <summary>
        /// Snaps the motion to a point.
        /// </summary>
        /// <param name="part">The part to be snapped.</param>
        /// <param name="point">The point to be snapped to.</param>
        private void SnapPart(IHierarchyPartNode part, IConstraintPoint point)
        {
            Precondition.ArgumentNotNull(part, "part");
            Invariant.ObjectNotNull(m_ConstrainedPart, "m_ConstrainedPart");
            Invariant.ObjectNotNull(m_StaticPart, "m_StaticPart");

            IMatrix4x4 partRelativeTransform = m_ConstrainedPartToStaticPartTransform;

            if(point != null)
            {
                partRelativeTransform = ConstraintCalculator.FindAToBRelativeTransform(point.ConstrainedPartMatrix,
                                                                                point.StaticPartMatrix);
            }

            IMatrix4x4 partToWorld = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
            // This is symmetric. The constrained part is placed by the inverse transform on the
            // static part, and the static part by the transform itself on the constrained part.
            partToWorld.AddTransform(
                part == m_ConstrainedPart ? partRelativeTransform.Inverse() : partRelativeTransform);
            partToWorld.AddTransform(part == m_ConstrainedPart ? m_StaticPart.Part.WorldTransform : m_ConstrainedPart.Part.WorldTransform);

            part.Part.SetWorldTransform(partToWorld, true);
        }

        private void UpdatePartsActiveConstraint(bool active)
        {
            // Activating claims both parts unconditionally. Deactivating clears only the parts
            // still pointing here, so a constraint that took over later keeps its claim. Both
            // parts must be set.
            if (active)
            {
                m_ConstrainedPart.Part.ActiveConstraint = this;
                m_StaticPart.Part.ActiveConstraint = this;
            }
            else
            {
                if (m_ConstrainedPart.Part.ActiveConstraint == this)
                {
                    m_ConstrainedPart.Part.ActiveConstraint = null;
                }
                if (m_StaticPart.Part.ActiveConstraint == this)
                {
                    m_StaticPart.Part.ActiveConstraint = null;
                }
            }
        }

        /// <summary>
        /// Clears this instance.
        /// </summary>
        private void Clear()
        {
            // Every step is null-guarded, so repeated calls do nothing. The ID, name, type,
            // Enabled and Gain survive for Initialize to reuse.
            if (m_ConstraintTransforms != null)
            {
                m_ConstraintTransforms.Dispose();
                m_ConstraintTransforms = null;
            }
            if (m_VisualizedGuide != null)
            {
                m_VisualizedGuide.Dispose();
                m_VisualizedGuide = null;
            }
            if (m_GuideData != null)
            {
                m_GuideData.Dispose();
                m_GuideData = null;
            }
            if (m_OriginalConstrainedPart != null)
            {
                // This unregisters from the original constrained part and releases the active
                // claim on both the current and the original constrained part.
                m_OriginalConstrainedPart.Part.AssociatedConstraints.Remove(this);
                if (m_ConstrainedPart.Part.ActiveConstraint == this)
                {
                    m_ConstrainedPart.Part.ActiveConstraint = null;
                }
                if (m_OriginalConstrainedPart.Part.ActiveConstraint == this)
                {
                    m_OriginalConstrainedPart.Part.ActiveConstraint = null;
                }
            }
            if (m_StaticPart != null)
            {
                m_StaticPart.Part.AssociatedConstraints.Remove(this);
                if (m_StaticPart.Part.ActiveConstraint == this)
                {
                    m_StaticPart.Part.ActiveConstraint = null;
                }
            }

            m_OriginalConstrainedPart = null;
            m_ConstrainedPart = null;
            m_StaticPart = null;
            m_GuidePosition = null;
            m_LiveOrientation = null;
            m_ConstrainedPartToStaticPartTransform = null;
            m_RelativeMatrixFromStaticPart = null;
        }

        /// <summary>
        /// Finds the linear transform.
        /// </summary>
        /// <returns>Linear transform.</returns>
        private ILinearTransform FindLinearTransform()
        {
            // Get distance value
            double distanceValue = GetPartsProjectedDistance();
            // Get the transforms in effect
            List<IBaseTransform> transformList = PointToTransformTable.GetTransformInEffect(distanceValue);
            // Search for an appropriate linear transform
            return transformList.Find(m_BTFinderLinearTransform) as ILinearTransform;
        }

        /// <summary>
        /// Finds the rotation transform.
        /// </summary>
        /// <returns>Rotation transform.</returns>
        private IRotationTransform FindRotationTransform()
        {
            // Get distance value
            double distanceValue = GetPartsProjectedDistance();
            // Get the transforms in effect
            List<IBaseTransform> transformList = PointToTransformTable.GetTransformInEffect(distanceValue);
            // Search for an appropriate rotation transform
            return transformList.Find(m_BTFinderRotationTransform) as IRotationTransform;
        }

        /// <summary>
        /// This is shared by the public constructor and Replace. Clear runs first and releases the
        /// old table, indicator, guide and part registrations this instance held. It also nulls
        /// m_StaticPart, so the UpdateStaticPartData call at the end never disposes the table
        /// created below.
        /// </summary>
        private static void Initialize(PhysicalConstraint target, string name, ConstraintType type,
                                       IHierarchyPartNode constrainedPart, IHierarchyPartNode staticPart,
                                       IKnowledgeObjectContext context, int longestModelDimension)
        {
            target.Clear();

            target.m_Name = name;
            target.m_Type = type;

            //Set the constrained part
            target.m_ConstrainedPart = target.m_OriginalConstrainedPart = constrainedPart;
            target.m_OriginalConstrainedPart.Part.AssociatedConstraints.Add(target);

            // This table survives only when staticPart is null. When a static part is given,
            // UpdateStaticPartData installs a fresh table of its own.
            target.m_ConstraintTransforms = new SequentialTransforms();

            //Create the guide data
            target.m_GuideData = Guide.CreateNodeAlignedGuide(target.m_ConstrainedPart, AxisAlignment.X);
            target.m_LiveOrientation = N3DFactory.PrimitivesFactory.CreatePoint3D(target.m_GuideData.GuideVector.X,
                                                                           target.m_GuideData.GuideVector.Y,
                                                                           target.m_GuideData.GuideVector.Z);
            target.m_LongestModelDimension = longestModelDimension;
            // The indicator must exist before UpdateStaticPartData runs, because that path reads
            // its Transformation and its Visible state.
            target.m_VisualizedGuide = new ConstraintIndicator(target, context, target.m_LongestModelDimension);

            //Update the visualized constraint
            target.m_VisualizedGuide.Update(target.m_GuideData);

            //Set the Static Part
            target.UpdateStaticPartData(staticPart);
        }

        /// <summary>
        /// Makes target a deep copy of source's point and transform table. Each distinct point and
        /// each non-null transform is cloned once, and the clones are relinked so that target
        /// shares no point objects with source.
        /// </summary>
        private static void ReplaceDetails(PhysicalConstraint source, PhysicalConstraint target)
        {
            // Replace constraint transform
            List<IConstraintPoint> pointList = source.GetAllEndPoints();
            // These are for connecting pairs
            Dictionary<IConstraintPoint, IConstraintPoint> pointMap =
                new Dictionary<IConstraintPoint, IConstraintPoint>();
            Dictionary<IBaseTransform, IBaseTransform> transformMap =
                new Dictionary<IBaseTransform, IBaseTransform>();

            // Add constraints
            foreach(IConstraintPoint point in pointList)
            {
                IConstraintPoint newPoint = point.Clone();
                if(!pointMap.ContainsKey(point))
                {
                    pointMap.Add(point, newPoint);
                }

                // Get transforms for the point
                IEnumerable<IBaseTransform> transformList = source.GetTransformsAtPoint(point);
                // Add transforms for the point in target
                foreach(IBaseTransform transform in transformList)
                {
                    if(transform != null)
                    {
                        IBaseTransform newTransform = transform.Clone();
                        if(!transformMap.ContainsKey(transform))
                        {
                            transformMap.Add(transform, newTransform);
                        }
                    }
                }
            }
            // Replace in source transform, change link to cloned point
            foreach(IBaseTransform transform in transformMap.Keys)
            {
                // Only translation, bolt-effect and rotation transforms get their point links
                // redirected to the cloned points. Any other transform type keeps whatever links
                // its Clone produced. If a transform links a point that is not in source's table,
                // the pointMap lookup throws KeyNotFoundException.
                TranslationTransform translateTransform = transform as TranslationTransform;
                BoltEffectTransform boltTransform = transform as BoltEffectTransform;
                RotationTransform rotTransform = transform as RotationTransform;
                if(translateTransform != null)
                {
                    // Find corresponding point and set as start point
                    IConstraintPoint foundPoint = pointMap[translateTransform.StartPoint];
                    (transformMap[transform] as TranslationTransform).StartPoint = foundPoint;
                    // Find corresponding point and set as end point
                    foundPoint = pointMap[translateTransform.EndPoint];
                    (transformMap[transform] as TranslationTransform).EndPoint = foundPoint;
                }
                else if(boltTransform != null)
                {
                    // Find corresponding point and set as start point
                    IConstraintPoint foundPoint = pointMap[boltTransform.StartPoint];
                    (transformMap[transform] as BoltEffectTransform).StartPoint = foundPoint;
                    // Find corresponding point and set as end point
                    foundPoint = pointMap[boltTransform.EndPoint];
                    (transformMap[transform] as BoltEffectTransform).EndPoint = foundPoint;
                }
                else if(rotTransform != null)
                {
                    // Find corresponding point and set as rotation point
                    IConstraintPoint foundPoint = pointMap[rotTransform.RotationPoint];
                    (transformMap[transform] as RotationTransform).RotationPoint = foundPoint;
                }
            }
            // Add in target
            foreach(IConstraintPoint point in pointList)
            {
                IEnumerable<IBaseTransform> transformList = source.GetTransformsAtPoint(point);
                // Add transforms for the corresponding clone point in target
                foreach(IBaseTransform transform in transformList)
                {
                    // Pairs are added in source's table order. A pair whose transform is null,
                    // which is a bare end point, is added again with a null transform.
                    target.m_ConstraintTransforms.AddTransform(pointMap[point], transform == null ? null : transformMap[transform]);
                }
            }

            // These fields are written directly, so neither EnabledChanged nor any other event is
            // raised. Active is not copied here; Clone and Replace each set it themselves.
            target.m_Enabled = source.m_Enabled;
            target.m_Gain = source.m_Gain;
            target.m_GuideData.GuideVector = source.m_GuideData.GuideVector;
            target.m_LiveOrientation = source.m_LiveOrientation;
            target.m_GuideData.TargetX = source.m_GuideData.TargetX;
            target.m_GuideData.TargetY = source.m_GuideData.TargetY;
            target.m_GuideData.TargetZ = source.m_GuideData.TargetZ;
            target.m_GuidePosition = source.m_GuidePosition;
            target.m_ConstrainedPartToStaticPartTransform = source.m_ConstrainedPartToStaticPartTransform.Clone();
            target.m_RotateDirection = source.m_RotateDirection;
            target.m_Type = source.m_Type;
            // This copies the indicator placement, so target's guide sits where source's does and
            // not at the X-aligned default that Initialize gave it.
            target.m_VisualizedGuide.Transformation = source.m_VisualizedGuide.Transformation;
            target.m_VisualizedGuide.Visible = source.m_VisualizedGuide.Visible;
            target.m_ConstrainedPartDistanceFromLine = source.m_ConstrainedPartDistanceFromLine;
            target.m_RelativeMatrixFromStaticPart = source.m_RelativeMatrixFromStaticPart.Clone();
        }
        #endregion
    }
}
