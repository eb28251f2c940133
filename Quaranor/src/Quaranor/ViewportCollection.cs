/*
 * Keeps a lazily created list of viewports inside a struct and hands out copies of it: as added,
 * sorted by the element type's default order, that order reversed, or stably ordered by descending
 * Z. Each public read creates the list if it is null, so callers never get null back. Because this
 * is a struct, its copies share one list only if the list existed before the copy was made.
 */
using System;
using System.Collections.Generic;

namespace Quaranor
{
	internal struct ViewportCollection
	{
		private List<Viewport> m_Collection;	

		public void Add(Viewport o)
		{
			if (m_Collection == null)
			{
				m_Collection = new List<Viewport>();
			}
			m_Collection.Add(o);
		}

		public void Remove(Viewport o)
		{
			List<Viewport> collection = m_Collection;
			if (collection != null)
			{
				collection.Remove(o);
			}
		}

		public List<Viewport> Sort()
		{
			if (m_Collection == null)
			{
				m_Collection = new List<Viewport>();
			}
			List<Viewport> list = new List<Viewport>();
			list.AddRange(m_Collection);
			list.Sort();
			return list;
		}

		public List<Viewport> ReverseSort()
		{
			if (m_Collection == null)
			{
				m_Collection = new List<Viewport>();
			}
			List<Viewport> list = new List<Viewport>();
			list.AddRange(m_Collection);
			list.Sort();
			list.Reverse();
			return list;
		}

		/// <summary>
		/// Insertion sort on a copy, with an element shifting left only past a strictly smaller Z,
		/// so equal Z values keep their added order. For example, Z values 1, 3, 3' come out as 3,
		/// 3', 1.
		/// </summary>
		public List<Viewport> ReverseStableSort()
		{
			if (m_Collection == null)
			{
				m_Collection = new List<Viewport>();
			}
			List<Viewport> list = new List<Viewport>();
			list.AddRange(m_Collection);
			List<Viewport> np = list;
			int j;
			int previous;
			int i;
			Viewport current;
			int count = np.Count;
			i = 1;
			if (1 < count)
			{
				do
				{
					current = np[i];
					previous = i - 1;
					j = previous;
					if (previous >= 0)
					{
						while (np[j].Z_get() < current.Z_get())
						{
							np[j + 1] = np[j];
							j = j + -1;
							if (j < 0)
							{
								break;
							}
						}
					}
					// Puts current into the gap left by the shifts; j + 1 is 0 when it moved past
					// every earlier element.
					np[j + 1] = current;
					i = i + 1;
				} while (i < count);
			}
			return list;
		}

		public List<Viewport> get_IList()
		{
			if (m_Collection == null)
			{
				m_Collection = new List<Viewport>();
			}
			List<Viewport> list = new List<Viewport>();
			list.AddRange(m_Collection);
			return list;
		}

		private void CreateCollection()
		{
			if (m_Collection == null)
			{
				m_Collection = new List<Viewport>();
			}
		}

		private List<Viewport> Clone()
		{
			List<Viewport> list = new List<Viewport>();
			list.AddRange(m_Collection);
			return list;
		}
	}
}
