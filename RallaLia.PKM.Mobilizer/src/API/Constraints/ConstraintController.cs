using System;
using System.Collections;
using System.Runtime.InteropServices;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.PKM.Diagnostics;
using IConstraintManager=RallaLia.Extensibility.KnowledgeObject.IConstraintManager;

namespace RallaLia.PKM.Mobilizer.API.Constraints
{
	/// <summary>
	/// Manages the assembly constraints of the viewer component. 
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[GuidAttribute("BA69F577-7085-42ed-825F-9091BF36C894")]
	public class ConstraintController : IConstraintController
	{
		#region Properties

        /// <summary>
        /// Gets a list containing all constraint objects. The <see cref="ArrayList"/> holds constraints of the
        /// types <see cref="ConstraintProperties" />.
		/// </summary>
		public ArrayList Constraints
		{
			// A new list of new wrappers is built on every read, so wrappers from two reads are
			// different objects. Null means there is no knowledge object context, which is
			// different from an empty list.
			get
			{
				Precondition.ObjectNotNull(m_Mobilizer, "m_Mobilizer");

				if (this.ConstraintManager != null)
				{
					ArrayList constraintList = new ArrayList();
					foreach (IConstraint constraint in this.ConstraintManager.AvailableConstraints)
					{
						constraintList.Add(new ConstraintProperties(constraint, m_Mobilizer));
					}

					return constraintList;
				}

				return null;
			}
		}

		/// <summary>
		/// Serves to obtain the total number of assembly constraints
		/// in the current scene.
		/// </summary>
		public int ConstraintCount
		{
			// -1 means no constraint manager, as opposed to 0 for a scene without constraints.
			// Each access to Constraints rebuilds the list, and this getter reads it twice.
			get
			{
				if(Constraints != null)
					return Constraints.Count;
				return -1;
			}
		}

		#endregion

		/// <summary>
		/// Use this procedure to acquire a single constraint by its name.
		/// </summary>
		/// <param name="name">
		/// The name of the constraint to return.
		/// </param>
		/// <returns>
		/// Returns the constraint specified by the parameter <paramref name="name"/>.
		/// If the constraint specified could not be found the return value should be
		/// null.
		/// </returns>
		public ConstraintProperties GetConstraint(String name)
		{
			Precondition.ObjectNotNull(m_Mobilizer, "m_Mobilizer");

			// A null or empty name returns null without a lookup.
			if (this.ConstraintManager != null && name != null && name != String.Empty)
			{
				IConstraint constraint = this.ConstraintManager.GetConstraintByName(name);
				// Any kind of constraint is returned, as Constraints lists them all.
				if (constraint != null)
				{
					return new ConstraintProperties(constraint, m_Mobilizer);
				}
			}

			return null;
		}

		/// <summary>
		/// Gets the instance of <see cref="IConstraintManager"/> retrieved from the Viewer component.
		/// </summary>
		private IConstraintManager ConstraintManager
		{
			// Null when the mobilizer has no knowledge object context yet.
			get
			{
				Invariant.ObjectNotNull(m_Mobilizer, "m_Mobilizer");

				if(m_Mobilizer.KnowledgeObjectContext != null)
					return m_Mobilizer.KnowledgeObjectContext.ConstraintManager;
				return null;
			}
		}

		internal ConstraintController(Mobilizer parentMobilizer)
		{
			Precondition.ArgumentNotNull(parentMobilizer, "parentMobilizer");

			m_Mobilizer = parentMobilizer;

		}

		private Mobilizer m_Mobilizer;

	}
}
