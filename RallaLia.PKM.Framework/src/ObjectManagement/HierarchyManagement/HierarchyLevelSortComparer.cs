/*
 * Orders hierarchy nodes by ascending Level through the non-generic IComparer interface.
 */
using System;
using System.Collections;

using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement
{
	/// <summary>
	/// HierarchyLevelSortComparer. Sorts hierarchy nodes according
	/// to their level.
	/// </summary>
	public class HierarchyLevelSortComparer : IComparer
	{
		#region IComparer Members

		/// <summary>
		/// Returns negative, zero or positive as lhs.Level is below, equal to or above rhs.Level;
		/// for example, levels 2 and 5 give a negative result.
		/// </summary>
		public int Compare( object lhs, object rhs )
		{
			// An is test is false for null, so a null argument also fails these checks.
			Precondition.Check( lhs is HierarchyNodeBase, "HierarchyLevelSortComparer.Compare: wrong type for lhs." );
			Precondition.Check( rhs is HierarchyNodeBase, "HierarchyLevelSortComparer.Compare: wrong type for rhs." );

			HierarchyNodeBase first = lhs as HierarchyNodeBase;
			HierarchyNodeBase second = rhs as HierarchyNodeBase;

			return first.Level.CompareTo( second.Level );
		}

		#endregion
	}
}
