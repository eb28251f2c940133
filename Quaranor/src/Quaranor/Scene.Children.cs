using System.Collections.Generic;

namespace Quaranor
{
	/// <summary>
	/// The members a scene is filled through: its direct children.
	/// </summary>
	public partial class Scene
	{
		/// <summary>
		/// Makes o a child of this scene, placed relative to it.
		/// </summary>
		public void Insert(Transformable o)
		{
			o.Parent = this;
			o.IsRelative = true;
		}

		/// <summary>
		/// Detaches o when it is a child of this scene; it keeps its place in the world.
		/// </summary>
		public void Erase(Transformable o)
		{
			if (Contains(o))
			{
				o.IsRelative = false;
				o.Parent = null;
			}
		}

		/// <summary>
		/// Whether o is a direct child of this scene.
		/// </summary>
		public bool Contains(Transformable o)
		{
			return o != null && o.Parent == this;
		}
	}

	/// <summary>
	/// Scenes gathered during a walk, handed out as a copied list.
	/// </summary>
	internal struct SceneCollection
	{
		private List<Scene> m_Collection;

		public void Add(Scene o)
		{
			if (m_Collection == null)
			{
				m_Collection = new List<Scene>();
			}
			m_Collection.Add(o);
		}

		public List<Scene> get_IList()
		{
			return (m_Collection == null) ? new List<Scene>() : new List<Scene>(m_Collection);
		}
	}
}
