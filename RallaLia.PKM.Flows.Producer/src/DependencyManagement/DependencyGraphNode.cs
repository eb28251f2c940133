using System.Collections.Generic;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Flows.Producer.DependencyManagement {

	/// <summary>
	/// A projected value with its display name and the edges to what it depends on. Nodes are
	/// projected anew on each visit, so two nodes are equal (also by ==) when their values are.
	/// </summary>
	public sealed class DependencyGraphNode {

		readonly string m_Name;
		readonly object m_Value;
		readonly IEnumerable<DependencyGraphEdge> m_OutboundEdges;

		public DependencyGraphNode(string name, object value, IEnumerable<DependencyGraphEdge> outboundEdges) {
			Precondition.ArgumentNotNull(value, "value");
			Precondition.ArgumentNotNull(outboundEdges, "outboundEdges");
			m_Name = name;
			m_Value = value;
			m_OutboundEdges = outboundEdges;
		}

		public string Name {
			get { return m_Name; }
		}

		public object Value {
			get { return m_Value; }
		}

		public IEnumerable<DependencyGraphEdge> OutboundEdges {
			get { return m_OutboundEdges; }
		}

		public override bool Equals(object obj) {
			var other = obj as DependencyGraphNode;
			return (other != null) && m_Value.Equals(other.m_Value);
		}

		public override int GetHashCode() {
			return m_Value.GetHashCode();
		}

		public static bool operator ==(DependencyGraphNode left, DependencyGraphNode right) {
			return ReferenceEquals(left, null) ? ReferenceEquals(right, null) : left.Equals(right);
		}

		public static bool operator !=(DependencyGraphNode left, DependencyGraphNode right) {
			return !(left == right);
		}
	}
}
