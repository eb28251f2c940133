/*
 * Keeps a list of Transformable objects inside a struct and creates the list only on the first
 * Add, so a default instance starts with none. Remove, Count, Contains and Clear treat that
 * missing list as empty, while Get indexes it directly.
 */
using System;
using System.Collections.Generic;

namespace Quaranor
{
	internal struct TransformableCollection
	{
		private List<Transformable> m_Collection;

		public void Add(Transformable o)
		{
			if(m_Collection == null)
			{
				m_Collection = new List<Transformable>();
			}
			m_Collection.Add(o);
		}
		
		public void Remove(Transformable o)
		{
			if(m_Collection != null) 
			{
				m_Collection.Remove(o);
			}
		}
		
		public int Count()
		{
			if(m_Collection != null)
			{
				return m_Collection.Count;
			}
			return 0;
		}
		
		public bool Contains(Transformable o)
		{
			bool collectionContainsO = false;
			if(m_Collection != null)
			{
				collectionContainsO = m_Collection.Contains(o);
			}
			return collectionContainsO;
		}
		
		/// <summary>
		/// Unlike the other members, this indexes the list with no null check, so at least one Add
		/// must come first and index must lie in 0..Count()-1.
		/// </summary>
		public Transformable Get(int index)
		{
			return m_Collection[index];
		}

		public void Clear()
		{
			if(m_Collection != null)
			{
				m_Collection.Clear();
			}
		}

		private void CreateCollection() 
		{
		  if (m_Collection == null) 
		  {
		    m_Collection = new List<Transformable>();
		  }
		}
	}
}
