/*
 * Restricts rotation while a physical constraint is being edited. When exactly one object is
 * targeted and it is the constraint's original constrained part or its static part, the drag
 * becomes a rotation about the constraint's axis at its position, added to that part's world
 * transform. The rotation is computed from the cached mouse-down world point, the drag start and
 * end points, and a direction-and-gain factor derived from the constraint. A single other part is
 * left untouched, and zero or several targets go to the base rotate tool. Attachments are
 * re-interpreted after every step.
 */
using System;

using Quaranor.Manipulators;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.ObjectManagement.ConstraintManagement;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.Interaction;
using RallaLia.PKM.Framework.Utility;
using N3D = RallaLia.Extensibility.N3D;


namespace RallaLia.PKM.JulietApplication.UserInterface.Utility.Interaction
{
    internal class ConstraintEditRotateTool : RallaLia.PKM.Framework.Interaction.RotateTool
    {
        /// <summary>
        /// Set once in the constructor; its position, orientation and two parts drive every
        /// edit-mode rotation.
        /// </summary>
        private IPhysicalConstraint m_EditingConstraint = null;




        public ConstraintEditRotateTool(
            IKnowledgeObjectContext knowledgeObjectContext,
            bool explicitGroupedPartsSelectionEnabled,
            IPhysicalConstraint editingConstraint)
            : base(knowledgeObjectContext, explicitGroupedPartsSelectionEnabled)
        {
            Precondition.ArgumentNotNull(editingConstraint, "editingConstraint");
            m_EditingConstraint = editingConstraint;
        }




        /// <summary>
        /// Always false for this tool, independent of the constraint being edited.
        /// </summary>
        protected override bool RotateWithExternalConstraint
        {
            get { return false; }
        }




        protected override void HandleMouseRotation(N3D.IPoint3D rotationStartPoint,
                                                    N3D.IPoint3D rotationEndPoint,
                                                    N3D.IMatrix4x4 freeRotationMatrix)
        {
            Invariant.ObjectNotNull(m_EditingConstraint, "m_EditingConstraint");

            // Copied into an array so the lone target can be read by index.
            HierarchyNodeBase[] nodes = new HierarchyNodeBase[m_TargetObjects.Count];
            m_TargetObjects.CopyTo(nodes, 0);

            // Returning whenever there is one target keeps a single part that is not on the
            // constraint from being rotated by the base tool.
            if (nodes.Length == 1)
            {
                IHierarchyPartNode part = nodes.GetValue(0) as IHierarchyPartNode;
                Invariant.ObjectNotNull(part, "part");

                // Matched by reference against the constraint's original constrained part and its
                // static part.
                if ((m_EditingConstraint as PhysicalConstraint).OriginalConstrainedPart == part
                    || m_EditingConstraint.StaticPart == part)
                {
                    RotatePartInEditMode(part, rotationStartPoint, rotationEndPoint, freeRotationMatrix);
                }


                return;
            }


            base.HandleMouseRotation(rotationStartPoint, rotationEndPoint, freeRotationMatrix);
        }




        private void RotatePartInEditMode(IHierarchyPartNode part,
                                          N3D.IPoint3D rotationStartPoint,
                                          N3D.IPoint3D rotationEndPoint,
                                          N3D.IMatrix4x4 freeRotationMatrix)
        {
            // The start and end points and the part are all required before any transform is
            // computed.
            Precondition.ArgumentNotNull(rotationStartPoint, "rotationStartPoint");
            Precondition.ArgumentNotNull(rotationEndPoint, "rotationEndPoint");
            Precondition.ArgumentNotNull(freeRotationMatrix, "freeRotationMatrix");
            Precondition.ArgumentNotNull(freeRotationMatrix.IsInvertible(), "invalid free rotation matrix");
            Precondition.ArgumentNotNull(part, "part");

            // Recomputed from the constraint's orientation and position on every mouse move, then
            // passed to RotateAlongAxis along with the mouse-down world point and the drag start
            // and end points.
            double rotationDirectionAndGain = ComputeRotationDirectionAndGain(m_EditingConstraint.Orientation, m_EditingConstraint.Position);

            double resultRotationAngle;
            N3D.IMatrix4x4 partWorldRotation = PartLocationCalculator.RotateAlongAxis(
                                        m_EditingConstraint.Position, 
                                        m_EditingConstraint.Orientation, 
                                        GetCachedMouseDownWorldPoint(),
                                        rotationStartPoint,
                                        rotationEndPoint, 
                                        rotationDirectionAndGain,
                                        out resultRotationAngle);
            
            // The rotation is applied in world space to the part itself, after which its
            // attachments are re-interpreted from the new location.
            part.Part.AddWorldTransform(partWorldRotation, true);
            
            m_KnowledgeObjectContext.ActiveAttachments.InterpretUsingCurrentLocation(part.Part);
        }


    }
}
