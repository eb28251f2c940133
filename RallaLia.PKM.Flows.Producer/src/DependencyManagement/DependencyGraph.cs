/*
 * Builds a graph of nodes from arbitrary objects, using projectors keyed by the type each one
 * accepts, and lists every edge path from one object to another. Project picks a projector for the
 * value's runtime type, takes the name and direct dependencies from it, and turns those
 * dependencies into edges by projecting each one in turn. MapDirectDependencies is an iterator, so
 * child nodes are projected only when its sequence is enumerated. FindPathsBetween walks the nodes
 * depth first. Its two stacks hold the current path and are shared across all levels of the
 * recursion, so each push has a matching pop.
 */
using System.Collections.Generic;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Flows.Producer.DependencyManagement {

	public sealed class DependencyGraph {

		/// <summary>
		/// Starts with one entry per projector and also caches concrete runtime types once a
		/// projector has been matched to them.
		/// </summary>
		readonly Dictionary<System.Type, IDependencyProjector> m_ProjectorsByType = new Dictionary<System.Type, IDependencyProjector>();

		public DependencyGraph(IEnumerable<IDependencyProjector> dependencyProjectors) {
			Precondition.ArgumentNotNull(dependencyProjectors, "dependencyProjectors");
			foreach (var dependencyProjector in dependencyProjectors) {
				// Dictionary.Add throws if two projectors report the same AcceptedType.
				m_ProjectorsByType.Add(dependencyProjector.AcceptedType, dependencyProjector);
			}
			Precondition.Argument(m_ProjectorsByType.Count > 0, "The set of dependency graph node projectors must not be empty.");
		}

		public DependencyGraphNode Project(object value) {
			Precondition.ArgumentNotNull(value, "value");
			var dependencyProjector = GetDependencyProjector(value.GetType());
			var name = dependencyProjector.GetName(value);
			var namedDependencies = dependencyProjector.GetDirectDependencies(value);
			return new DependencyGraphNode(name, value, MapDirectDependencies(namedDependencies));
		}

		public IEnumerable<IEnumerable<DependencyGraphEdge>> FindPathsBetween(object dependent, object dependency) {
			return FindPathsBetween(Project(dependent), Project(dependency), new Stack<DependencyGraphNode>(), new Stack<DependencyGraphEdge>());
		}

		private IDependencyProjector GetDependencyProjector(System.Type typeOfValue) {
			IDependencyProjector value;
			// Exact type match first, so a projector for a concrete type wins over one for an
			// interface it implements.
			if (m_ProjectorsByType.TryGetValue(typeOfValue, out value)) {
				return value;
			}
			// Otherwise the first assignable projector in dictionary enumeration order is used and
			// cached under the concrete type. It returns right after Add, because going on with
			// the loop over a dictionary that has been modified would throw.
			foreach (var dependencyProjector in m_ProjectorsByType.Values) {
				if (dependencyProjector.AcceptedType.IsAssignableFrom(typeOfValue)) {
					value = dependencyProjector;
					m_ProjectorsByType.Add(typeOfValue, value);
					return value;
				}
			}
			throw new System.InvalidOperationException("Project called with unsupported type of value: " + typeOfValue);
		}

		private IEnumerable<DependencyGraphEdge> MapDirectDependencies(IEnumerable<object> dependencies) {
			foreach (var dependency in dependencies) {
				var namedDependency = dependency as NamedDependency;
				if (namedDependency != null) {
					// A named dependency with no target and a plain null entry both produce no
					// edge.
					if (namedDependency.Dependency == null) {
						continue;
					}
					yield return new DependencyGraphEdge(namedDependency.Name, Project(namedDependency.Dependency));
				}
				else if (dependency != null) {
					yield return new DependencyGraphEdge(Project(dependency));
				}
			}
		}

		private IEnumerable<IEnumerable<DependencyGraphEdge>> FindPathsBetween(DependencyGraphNode dependent, DependencyGraphNode dependency, Stack<DependencyGraphNode> nodeStack, Stack<DependencyGraphEdge> edgeStack) {
			// Skips a node already on the current path, so cycles end instead of recursing
			// forever; Contains relies on the node's Equals.
			if (!nodeStack.Contains(dependent)) {
				nodeStack.Push(dependent);
				foreach (var edge in dependent.OutboundEdges) {
					edgeStack.Push(edge);
					// A match is still explored further, so longer paths that go through the
					// target are found as well.
					if (edge.Dependency == dependency) {
						var edges = new DependencyGraphEdge[edgeStack.Count];
						var index = edgeStack.Count - 1;
						// A stack enumerates from the top, so the index counts down to put the
						// first edge first. For example, with e1, e2 and e3 pushed, the
						// enumeration gives e3, e2, e1 into indexes 2, 1, 0, and the result is
						// [e1, e2, e3].
						foreach (var edgeInStack in edgeStack) {
							edges[index--] = edgeInStack;
						}
						yield return edges;
					}
					foreach (var edges in FindPathsBetween(edge.Dependency, dependency, nodeStack, edgeStack)) {
						yield return edges;
					}
					edgeStack.Pop();
				}
				nodeStack.Pop();
			}
		}
	}

	public sealed class DependencyGraphEdge {

		readonly string m_Name;
		readonly DependencyGraphNode m_DependencyGraphNode;

		/// <summary>
		/// Edges built with this constructor have a null Name.
		/// </summary>
		public DependencyGraphEdge(DependencyGraphNode dependencyGraphNode) {
			Precondition.ArgumentNotNull(dependencyGraphNode, "dependencyGraphNode");
			m_DependencyGraphNode = dependencyGraphNode;
		}

		public DependencyGraphEdge(string name, DependencyGraphNode dependencyGraphNode) {
			Precondition.ArgumentNotNull(name, "name");
			Precondition.ArgumentNotNull(dependencyGraphNode, "dependencyGraphNode");
			m_Name = name;
			m_DependencyGraphNode = dependencyGraphNode;
		}

		public string Name {
			get { return m_Name; }
		}

		public DependencyGraphNode Dependency {
			get { return m_DependencyGraphNode; }
		}
	}
}
