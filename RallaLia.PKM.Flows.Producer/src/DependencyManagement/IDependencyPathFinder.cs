/*
 * Returns the dependency paths to an object, each given as a sequence of graph edges.
 */
using System.Collections.Generic;

namespace RallaLia.PKM.Flows.Producer.DependencyManagement
{
	public interface IDependencyPathFinder
	{
		IEnumerable<IEnumerable<DependencyGraphEdge>> FindPathsTo(object dependency);
	}
}
