using System;
using System.Collections;

using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;

namespace RallaLia.PKM.Mobilizer.UserInterface.Explorers
{
	/// <summary>
	/// Non-part nodes sort before part nodes. Within each group, nodes sort by name, and ties are
	/// broken by ID so equal names still get a fixed order.
	/// </summary>
	internal class TreeSortComparer : IComparer
	{
		public int Compare( object object1, object object2 )
		{
			Precondition.Check( ( object1 is HierarchyNodeBase ), "object1 is not a valid node compare object." );
			Precondition.Check( ( object2 is HierarchyNodeBase ), "object2 is not a valid node compare object." );

			int comparisonResult = 0;

			HierarchyNodeBase node1 = object1 as HierarchyNodeBase;
			HierarchyNodeBase node2 = object2 as HierarchyNodeBase;

			bool node1IsPart = IsPartNode( node1 );
			bool node2IsPart = IsPartNode( node2 );

			// If both nodes are parts, compare by their names since that
			// is what's visible in the task explorer.  If neither node is
			// a part, we'll also compare by name.  If only one of the
			// two nodes is a part, we'll order them such that the part is
			// closer to the bottom of the list.
			bool bothNodesAreParts = node1IsPart && node2IsPart;
			bool neitherNodesAreParts = !node1IsPart && !node2IsPart;
			if ( bothNodesAreParts || neitherNodesAreParts )
			{
				comparisonResult = node1.Name.CompareTo( node2.Name );
			}
			else
			{
				// In a mixed pair the part always goes last, so folder "Zeta" sorts before part
				// "Alpha".
				comparisonResult = ( node1IsPart ) ? 1 : -1;
			}

			// If we don't have any order preference yet at this point, let's
			// order by the ID.
			if ( comparisonResult == 0 )
			{
				comparisonResult = node1.ID.CompareTo( node2.ID );
			}

			return comparisonResult;
		}

		/// <summary>
		/// A branch whose descendant nodes are locked sorts with the parts, not with the other
		/// branches.
		/// </summary>
		private bool IsPartNode( HierarchyNodeBase node )
		{
			Precondition.ArgumentNotNull( node, "node to check for part status in IsPartNode" );
			return
				( node as HierarchyPartNode ) != null ||
				( ( node as HierarchyBranchNode ) != null &&
				( node as HierarchyBranchNode ).DescendantNodesLocked
				);
		}
	}
}
