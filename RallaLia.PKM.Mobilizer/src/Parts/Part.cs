/*
 * Wraps a hierarchy node for task plug-ins, passing reads and writes of its name, parent,
 * visibility and state straight to that node. Instances come only from Create, which rejects a
 * null node, and two wrappers are equal when they hold the same node object.
 */
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Parts;
using RallaLia.PKM.Diagnostics;
using RallaLia.Viewer.Extensibility.Tasks;

namespace RallaLia.PKM.Mobilizer.Parts
{
	/// <summary>
	/// A hierarchy node as task plug-ins see it.
	/// </summary>
	internal class Part : ITaskPart
	{
		/// <summary>
		/// Never null, because the private constructor is reached only through Create.
		/// </summary>
		private readonly IHierarchyNode m_Node;

		private Part(IHierarchyNode node)
		{
			m_Node = node;
		}

		public static Part Create(IHierarchyNode node)
		{
			Precondition.ArgumentNotNull(node, "node");
			return new Part(node);
		}

		/// <summary>
		/// The hierarchy node this part stands for.
		/// </summary>
		public IHierarchyNode UnderlyingNode
		{
			get { return m_Node; }
		}

		public bool Attached { get { return m_Node.Attached; } }

		public IPartDetails Details { get { return m_Node.Details; } }

		/// <summary>
		/// Highlights a part node, or every part under a branch.
		/// </summary>
		public bool Highlight
		{
			set
			{
				// Any node that is not a part node is cast to a branch node, so a node of neither
				// kind makes the cast throw.
				IHierarchyPartNode partNode = m_Node as IHierarchyPartNode;
				if (partNode != null)
				{
					partNode.Highlighted = value;
				}
				else
				{
					((IHierarchyBranchNode)m_Node).SetBranchHighlight(value);
				}
			}
		}

		public string ID { get { return m_Node.ID; } }

		public bool IsDescendantOf(IHierarchyBranchNode node)
		{
			return m_Node.IsDescendantOf(node);
		}

		public string Name
		{
			get { return m_Node.Name; }
			set { m_Node.Name = value; }
		}

		public IHierarchyBranchNode Parent
		{
			get { return m_Node.Parent; }
			set { m_Node.Parent = value; }
		}

		public void ReturnToHome()
		{
			m_Node.ReturnToHome();
		}

		public bool Visible
		{
			get { return m_Node.Visible; }
			set { m_Node.Visible = value; }
		}

		public override bool Equals(object obj)
		{
			Part other = obj as Part;
			// Separate wrappers that Create made for one node compare equal.
			return other != null && ReferenceEquals(other.m_Node, m_Node);
		}

		public override int GetHashCode()
		{
			// The same node object always gives the same hash, which keeps this consistent with
			// Equals.
			return m_Node.GetHashCode();
		}
	}
}
