/*
 * Collects VPixelCube references in a list that is created on first Add or read, so a
 * default(PixelCubeCollection) works without setup. get_IList hands back a new list holding the
 * same items, so a caller changing that list leaves the stored one untouched.
 */
using System.Collections.Generic;
using System.Security;
using Utilities;

namespace Quaranor
{
	internal struct PixelCubeCollection
	{
		private List<VPixelCube> m_Collection;

		[SecuritySafeCritical]
		public void Add(VPixelCube o)
		{
			if (this.m_Collection == null)
			{
				this.m_Collection = new List<VPixelCube>();
			}
			this.m_Collection.Add(o);
		}

		[SecuritySafeCritical]
		public List<VPixelCube> get_IList()
		{
			if (this.m_Collection == null)
			{
				this.m_Collection = new List<VPixelCube>();
			}
			List<VPixelCube> list = new List<VPixelCube>();
			list.AddRange(this.m_Collection);
			return list;
		}

		[SecuritySafeCritical]
		private void CreateCollection()
		{
			if (this.m_Collection == null)
			{
				this.m_Collection = new List<VPixelCube>();
			}
		}

		[SecuritySafeCritical]
		private List<VPixelCube> Clone()
		{
			List<VPixelCube> list = new List<VPixelCube>();
			list.AddRange(this.m_Collection);
			return list;
		}
	}
}
