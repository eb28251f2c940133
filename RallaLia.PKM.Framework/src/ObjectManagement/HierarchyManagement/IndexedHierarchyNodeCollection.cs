using System;
using System.Collections;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement
{
	/// <summary>
	/// Keeps a positional ArrayList alongside the keyed HierarchyNodeCollection base, so nodes can
	/// be reached by index and enumerated in list order through Values. Add, AddIndexed, Insert,
	/// Remove, RemoveAt, the indexer setter and clear update both stores to keep them in step.
	/// Reverse changes only the list order.
	/// </summary>
	internal class IndexedHierarchyNodeCollection : HierarchyNodeCollection
	{
		#region Data members
		
		private ArrayList	m_InnerList;

		#endregion data members

		#region Constructor and Destructor 

		public IndexedHierarchyNodeCollection()
			: base()
		{
			m_InnerList = new ArrayList();
		}

		#endregion Constructor and Destructor 

		#region Methods

		public override void Add(IHierarchyNode node)
		{
			InnerList.Add(node);
			base.Add(node);
		}

		public virtual int AddIndexed(IHierarchyNode node)
		{
			// ArrayList.Add returns the position of the new element, which equals the list count
			// before the add.
			int index = InnerList.Add(node);
			base.Add(node);

			return index;
		}

		public override void Remove(IHierarchyNode node)
		{
			InnerList.Remove(node);
			base.Remove(node);
		}

		public override ICollection Values
		{
			get { return InnerList; }
		}

		protected override void OnClear()
		{
			InnerList.Clear();
			base.OnClear ();
		}

        protected IList InnerList
        {
            get { return m_InnerList; }
        }

        public virtual void RemoveAt(int index)
		{
			// The node is read before removal because the base collection needs the object, not
			// the index.
			HierarchyNodeBase node = InnerList[index] as HierarchyNodeBase;
			InnerList.RemoveAt(index);
			base.Remove( node );
		}

		public virtual void Insert(int index, IHierarchyNode node)
		{
			InnerList.Insert(index, node);
			base.Add( node );
		}
    
		public int IndexOf(IHierarchyNode node)
		{
			return InnerList.IndexOf(node);
		}

		public virtual void Reverse()
		{
			m_InnerList.Reverse();
        }

		public HierarchyNodeBase this[int index]
		{
			get
			{
				return InnerList[index] as HierarchyNodeBase;
			}

			set
			{
				Precondition.Check(value != null, "IndexedHierarchyNodeCollection.Remove: node object not valid.");

				// For an index at or past the end, the old-node step is skipped, and the list
				// assignment below throws ArgumentOutOfRangeException before the base is touched.
				if (InnerList.Count > index)
				{
					HierarchyNodeBase oldNode = InnerList[index] as HierarchyNodeBase;
					if (Contains(oldNode.ID) == true)
					{
						base.Remove(oldNode);
					}
				}
				InnerList[index] = value;
				base.Add(value);
			}
		}

		#endregion  Methods

	}
}
