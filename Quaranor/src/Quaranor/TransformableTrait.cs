/*
 * Bundles a Transformable parent, a Matrix4x4 transformation and a relative flag into one value
 * type. Each public property forwards to an internal getter or setter that reads or writes the
 * matching field, so code inside the assembly can call those methods directly.
 */
using System.Windows.Forms;
using Utilities;

namespace Quaranor
{
	public struct TransformableTrait : ISerializable
	{
		private Transformable m_Parent;
		private Matrix4x4 m_TransformationMatrix;
		private bool m_IsRelative;

		/// <summary>
		/// Stores all three arguments as given, with no checks; a default instance instead leaves
		/// every field at its type's default value.
		/// </summary>
		public TransformableTrait(Transformable parent,Matrix4x4 transform,bool IsRelative)
		{
			m_Parent = parent;
			m_TransformationMatrix = transform;
			m_IsRelative = IsRelative;
		}
		public Transformable Parent
		{
			get
			{
			  return Parent_get();
			}
			set
			{
				Parent_set(value);
			}
		}
		public Matrix4x4 TransformationMatrix
		{
			get
			{
				return TransformationMatrix_get();
			}
			set
			{
				TransformationMatrix_set(value);
			}
		}
		public bool IsRelative
		{
			get
			{
				return IsRelative_get();
			}
			set
			{
				IsRelative_set(value);
			}
		}
		internal Transformable Parent_get()
		{
			return m_Parent;
		}
		internal void Parent_set(Transformable p)
		{
			m_Parent = p;
		}
		internal Matrix4x4 TransformationMatrix_get()
		{
			return m_TransformationMatrix;
		}
		internal void TransformationMatrix_set(Matrix4x4 m)
		{
			m_TransformationMatrix = m;
		}
		internal bool IsRelative_get()
		{
			return m_IsRelative;
		}
		internal void IsRelative_set(bool IsRelative)
		{
			m_IsRelative = IsRelative;
		}
	}
}
