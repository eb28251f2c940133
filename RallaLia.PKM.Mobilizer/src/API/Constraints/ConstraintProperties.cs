using System;
using System.Collections;

using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Mobilizer.API.Constraints
{
    /// <summary>
    /// A constraint defines a relationship between two (or even more) parts which is
    /// in accordance with the mechanical laws, e.g. motion of a upper lid is a rotation
    /// on a specific axis.
	/// This class serves to get information about a constraint which was 
	/// created by the authoring component. 
    /// </summary>
	public class ConstraintProperties
	{
		/// <summary>
		/// Wraps the given constraint without taking a copy. Setting Enabled writes through to it.
		/// </summary>
		internal ConstraintProperties(IConstraint constraint, Mobilizer parentMobilizer)
		{
			Precondition.ArgumentNotNull(constraint, "constraint");
			Precondition.ArgumentNotNull(parentMobilizer, "parentMobilizer");

			m_Constraint = constraint;
			m_Mobilizer = parentMobilizer;
		}

		/// <summary>
		/// Gets the node all other constrained parts are rotating about. 
		/// </summary>
		public API.Hierarchy.HierarchyNodeProperties ConstrainedPart
		{
			// Null for animated constraints. Every other type must implement IPhysicalConstraint,
			// or the invariant fails. A new node wrapper is created on each read.
			get
			{
				Precondition.ObjectNotNull(m_Constraint, "m_Constraint");
				Precondition.ObjectNotNull(m_Mobilizer, "m_Mobilizer");

				if (m_Constraint.Type == global::RallaLia.Extensibility.KnowledgeObject.Constraint.ConstraintType.Animated)
					return null;

				IPhysicalConstraint physicalConstraint = m_Constraint as IPhysicalConstraint;
				Invariant.ObjectNotNull(physicalConstraint, "constraint");
                return new Hierarchy.HierarchyNodeProperties(physicalConstraint.ConstrainedPart, m_Mobilizer);
			}
		}

		public ArrayList ConstrainedParts
		{
			// Never null. An animated constraint yields every moving and constrained part of its
			// animation. Any other type yields exactly its single constrained part.
			get
			{
				Precondition.ObjectNotNull(m_Constraint, "m_Constraint");
				Precondition.ObjectNotNull(m_Mobilizer, "m_Mobilizer");

				ArrayList parts = new ArrayList();

				if(m_Constraint.Type == global::RallaLia.Extensibility.KnowledgeObject.Constraint.ConstraintType.Animated)
				{
					IAnimatedConstraint animatedConstraint = m_Constraint as IAnimatedConstraint;
					Invariant.ObjectNotNull(animatedConstraint, "animatedConstraint");
					foreach (global::RallaLia.Extensibility.KnowledgeObject.Hierarchy.IHierarchyPartNode constrainedPart
						in animatedConstraint.Animation.GetMovingAndConstrainedParts())
					{
						Hierarchy.HierarchyNodeProperties newConstrainedPart = new Hierarchy.HierarchyNodeProperties(constrainedPart, m_Mobilizer);
						if (newConstrainedPart != null)
							parts.Add(newConstrainedPart);
					}
				}
				else
				{
					IPhysicalConstraint physicalConstraint = m_Constraint as IPhysicalConstraint;
					Invariant.ObjectNotNull(physicalConstraint, "constraint");
					Hierarchy.HierarchyNodeProperties node = 
						new Hierarchy.HierarchyNodeProperties(physicalConstraint.ConstrainedPart, m_Mobilizer);
					if(node != null)
						parts.Add(node);
				}
				return parts;
			}
		}

		/// <summary>
		/// Gets the node retaining static during the motion. 
		/// </summary>
		public API.Hierarchy.HierarchyNodeProperties StaticPart
		{
			// Same rules as ConstrainedPart: null for animated constraints, otherwise the static
			// part of the physical constraint.
			get
			{
				Precondition.ObjectNotNull(m_Constraint, "m_Constraint");
				Precondition.ObjectNotNull(m_Mobilizer, "m_Mobilizer");

                if (m_Constraint.Type == global::RallaLia.Extensibility.KnowledgeObject.Constraint.ConstraintType.Animated)
					return null;

				IPhysicalConstraint physicalConstraint = m_Constraint as IPhysicalConstraint;
				Invariant.ObjectNotNull(physicalConstraint, "constraint");
                return new Hierarchy.HierarchyNodeProperties(physicalConstraint.StaticPart, m_Mobilizer);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the constraint is enabled.
		/// <code lang="C#">
		/// public void PerformSomeConstraintEnabling(Mobilizer scriptingObject)
		/// {
		///    ArrayList constraints = scriptingObject.ConstraintController.Constraints;
		///    foreach(ConstraintProperties constraint in constraints)
		///    {
		///       switch(constraint.Type)
		///       {
		///          case ConstraintType.Bolt :
		///             constraint.Enabled = false;
		///             break;
		///          case ConstraintType.Hinge :
		///             constraint.Enabled = true;
		///             break;
		///       }
		///    }
		///    return;
		/// }
		/// </code>
		/// </summary>
		public bool Enabled
		{
			get
			{
				Precondition.ObjectNotNull(m_Constraint, "m_Constraint");
				return m_Constraint.Enabled;
			}
            // Applied straight to the underlying constraint, so the change affects the scene
            // immediately.
            set
            {
                Precondition.ObjectNotNull(m_Constraint, "m_Constraint");

                m_Constraint.Enabled = value;
            }

		}

		/// <summary>
		/// Gets the name.
		/// This name references the constrained physical part.
		/// </summary>
		public String Name
		{
			get
			{
				Precondition.ObjectNotNull(m_Constraint, "m_Constraint");
				return m_Constraint.Name;
			}
		}

		/// <summary>
		/// Gets the <see cref="ConstraintType"/> of the constraint.
		/// </summary>
		public ConstraintType Type
		{
			// Maps the extensibility enum onto this API's enum of the same member names. A new
			// member on the extensibility side must be added here. For an unmapped value the
			// invariant fails, and Bolt is what returns if execution continues past it.
			get
			{
				Precondition.ObjectNotNull(m_Constraint, "m_Constraint");

				ConstraintType returnType = ConstraintType.Bolt;
                switch (m_Constraint.Type)
				{
                    case global::RallaLia.Extensibility.KnowledgeObject.Constraint.ConstraintType.Animated:
						returnType = ConstraintType.Animated;
						break;
                    case global::RallaLia.Extensibility.KnowledgeObject.Constraint.ConstraintType.Bolt:
						returnType = ConstraintType.Bolt;
						break;
                    case global::RallaLia.Extensibility.KnowledgeObject.Constraint.ConstraintType.Hinge:
						returnType = ConstraintType.Hinge;
						break;
                    case global::RallaLia.Extensibility.KnowledgeObject.Constraint.ConstraintType.Movement:
						returnType = ConstraintType.Movement;
						break;
                    case global::RallaLia.Extensibility.KnowledgeObject.Constraint.ConstraintType.Custom:
						returnType = ConstraintType.Custom;
						break;
					default:
						Invariant.Check(false, "Unknown constraint type");
						break;
				}

				return returnType;
			}
		}

		private IConstraint m_Constraint;
		private Mobilizer m_Mobilizer;
	}
}
