/*
 * Restricts dragging while a physical constraint is being edited. When exactly one object is
 * targeted and it is the constraint's original constrained part or its static part, the drag
 * becomes a translation computed from the constraint's position and orientation and added to that
 * part's world transform. A single target that is neither of those parts is not moved at all,
 * while zero or several targets fall through to the base manipulate tool. After each move, the
 * active attachments are re-interpreted from the part's new location.
 */
using System;

using Quaranor.Manipulators;

using RallaLia.Extensibility;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.ObjectManagement.ConstraintManagement;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.Interaction;
using RallaLia.PKM.Framework.Utility;
using RallaLia.PKM.SCORM;
using N3D = RallaLia.Extensibility.N3D;


namespace RallaLia.PKM.JulietApplication.UserInterface.Utility.Interaction
{
    internal class ConstraintEditManipulateTool : ManipulateTool
    {
        /// <summary>
        /// Set once by the constructor and never null afterwards; it supplies the axis and the two
        /// parts that may be moved.
        /// </summary>
        private IPhysicalConstraint m_EditingConstraint = null;

        /// <summary>
        /// Initializes a new instance of ConstraintEditManipulateTool
        /// </summary>
        /// <param name="knowledgeObjectContext">The knowledge object context</param>
        /// <param name="explicitGroupedPartsSelectionEnabled">Flag that specifies if a manipulate tool should be associated to explicitly selected grouped parts.</param>
        /// <param name="editingConstraint">The constraint being edited</param>
        public ConstraintEditManipulateTool(
            IKnowledgeObjectContext knowledgeObjectContext, 
            bool explicitGroupedPartsSelectionEnabled,
            IPhysicalConstraint editingConstraint)
            : base(knowledgeObjectContext, explicitGroupedPartsSelectionEnabled)
        {
            Precondition.ArgumentNotNull(editingConstraint, "editingConstraint");
            m_EditingConstraint = editingConstraint;
        }




        /// <summary>
        /// Fixed to false for this tool, whatever constraint is being edited.
        /// </summary>
        protected override bool MoveWithExternalConstraint
        {
            get { return false; }
        }



        protected override void HandleMouseMovement(N3D.IPoint3D worldOffset)
        {
            Invariant.ObjectNotNull(m_EditingConstraint, "m_EditingConstraint");

            // The target collection is copied to an array so its single element can be read by
            // index.
            HierarchyNodeBase[] nodes = new HierarchyNodeBase[m_TargetObjects.Count];
            m_TargetObjects.CopyTo(nodes, 0);

            // This branch always returns, so a single unrelated part is ignored instead of being
            // handed to the base tool.
            if (nodes.Length == 1)
            {
                IHierarchyPartNode part = nodes.GetValue(0) as IHierarchyPartNode;
                Invariant.ObjectNotNull(part, "part");

                // The part is matched by reference against both ends of the constraint.
                if((m_EditingConstraint as PhysicalConstraint).OriginalConstrainedPart == part
                    || m_EditingConstraint.StaticPart == part) 
                {
                    MovePartInEditMode(part, worldOffset);
                }


                return;
            }
           

            base.HandleMouseMovement(worldOffset);
        }




        private void MovePartInEditMode(IHierarchyPartNode part, N3D.IPoint3D worldOffset)
        {
            Precondition.ArgumentNotNull(worldOffset, "worldOffset");
            Precondition.ArgumentNotNull(part, "part");
            
            double resultTranslationAlongAxis;
            // The translation matrix is derived from the constraint's position and orientation
            // together with the raw world drag offset.
            N3D.IMatrix4x4 partWorldTranslation = PartLocationCalculator.TranslateAlongAxis(
                                        m_EditingConstraint.Position, 
                                        m_EditingConstraint.Orientation, 
                                        worldOffset, 
                                        out resultTranslationAlongAxis);
            
                part.Part.AddWorldTransform(partWorldTranslation, true);
            
                // Re-interpreting attachments after each incremental move keeps them in step with
                // the part's new location.
                m_KnowledgeObjectContext.ActiveAttachments.InterpretUsingCurrentLocation(part.Part);
        }

    }
}
