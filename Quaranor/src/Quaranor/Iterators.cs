/*
 * IteratorAdapter takes one enumerator from the collection when constructed and forwards Current,
 * MoveNext and Reset to it. PolylinePartList creates its list on the first Add and treats a
 * missing list as empty.
 */
namespace Quaranor {
using System;
using System.Collections;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Collections.Generic;

//Следующие два класса необходимы как обёртки, чтобы привести
//процедуры к типизированному by-value формату, необходимемуму для использования
//в мире C++
[StructLayout(LayoutKind.Sequential)]
internal struct IteratorAdapter {

	/// <summary>
	/// Only the constructor sets this, so an adapter made with default(IteratorAdapter) holds null
	/// here and its members would throw.
	/// </summary>
	private IEnumerator mEnumerator;
	
	public IteratorAdapter(IEnumerable c) {
		#region cs source
		mEnumerator = c.GetEnumerator();

		#endregion
	}
	
	public object Current { get {
		#region cs source
		return mEnumerator.Current;

		#endregion
	} }
	
	[return: MarshalAs(UnmanagedType.U1)]
	public bool MoveNext() {
		#region cs source
		return mEnumerator.MoveNext();

		#endregion
	}
	
	public void Reset() {
		#region cs source
		mEnumerator.Reset();

		#endregion
	}
	
}

[StructLayout(LayoutKind.Sequential)]
internal struct PolylinePartList {

	/// <summary>
	/// Stays null until the first Add. Because the struct holds only the reference, copies made
	/// after that share one list, while a copy made earlier creates its own list.
	/// </summary>
	private List<PolylinePart> m_Collection;

	public void Add(PolylinePart o) {
		#region cs source
		if (m_Collection == null) {
			m_Collection = new List<PolylinePart>();
		}
		m_Collection.Add(o);

		#endregion
	}
	
	public Int32 Count() {
		#region cs source
		List<PolylinePart> coll = m_Collection;
		// A list that was never created counts as empty, so a fresh value gives 0 without
		// allocating.
		if (coll != null) return coll.Count;
		else return 0;

		#endregion
	}

    public void Clear() {
		#region cs source
		List<PolylinePart> coll = m_Collection;
		if (coll != null) coll.Clear();

		#endregion
	}

	private void CreateCollection() {
		#region cs source
		if (m_Collection == null) m_Collection = new List<PolylinePart>();

		#endregion
	}

		}
}
