using System.Collections.Generic;

namespace Quaranor
{
	/// <summary>
	/// Construction, parenting, scale and visiting of a transformable.
	/// </summary>
	public abstract partial class Transformable
	{
		/// <summary>
		/// Starts with a unique id, an absolute identity transform, no parent, no children and a
		/// scale of 1. The starting transform is current but not one of the listed (named) traits.
		/// </summary>
		protected Transformable()
		{
			m_ID = System.Guid.NewGuid().ToString();
			m_Transforms = new Dictionary<string, TransformableTrait>();
			m_CurrentTransform = new TransformableTrait(null, new Matrix4x4(Identity.identity), false);
			m_ScalingFactor = new DoubleVector3(1.0, 1.0, 1.0);
			m_ScalingInTransform = new Point3D(1.0, 1.0, 1.0);
			m_DirtyScalingInTransform = true;
		}

		/// <summary>
		/// Stores a copy of trait under id, replacing one stored before under the same id.
		/// </summary>
		public void AddTransformTrait(string id, TransformableTrait trait)
		{
			m_Transforms[id] = trait;
		}

		/// <summary>
		/// Id of the transform trait at index (in the order they were added).
		/// </summary>
		public string TransformId(int index)
		{
			int i = 0;
			foreach (string id in m_Transforms.Keys)
			{
				if (i++ == index)
				{
					return id;
				}
			}
			throw new System.ArgumentOutOfRangeException("index");
		}

		/// <summary>
		/// The trait stored under id; for the current one, its present state.
		/// </summary>
		public TransformableTrait TransformTrait(string id)
		{
			return (id == m_CurrentTransformId) ? m_CurrentTransform : m_Transforms[id];
		}

		/// <summary>
		/// Makes the trait stored under id the current one; the state of the one left is stored
		/// under its id first.
		/// </summary>
		public void SetTransformById(string id)
		{
			TransformableTrait next = m_Transforms[id];
			if (m_CurrentTransformId != null && m_Transforms.ContainsKey(m_CurrentTransformId))
			{
				m_Transforms[m_CurrentTransformId] = m_CurrentTransform;
			}
			SwapTransforms(next);
			m_CurrentTransformId = id;
			m_DirtyScalingInTransform = true;
		}

		/// <summary>
		/// Moves this object under newParent (or detaches it for null); the stored matrix is kept.
		/// </summary>
		internal void Parent_set(Transformable newParent)
		{
			SetNewParentWithCycleCheck(newParent);
		}

		internal void LocalScale_set(Point3D value)
		{
			m_ScalingFactor = new DoubleVector3(value.X_get(), value.Y_get(), value.Z_get());
			m_DirtyScalingInTransform = true;
		}

		/// <summary>
		/// Lets visitor process this object and then its children, depth first; a visitor that
		/// returns false ends the whole walk.
		/// </summary>
		public bool accept(TransformableVisitor visitor)
		{
			if (!Accept(visitor))
			{
				return false;
			}
			int count = m_Transformables.Count();
			for (int i = 0; i < count; i++)
			{
				if (!m_Transformables.Get(i).accept(visitor))
				{
					return false;
				}
			}
			return true;
		}
	}

	/// <summary>
	/// Base of the visitors that walk a transformable hierarchy. By default a pixel cube is passed
	/// over and the walk goes on.
	/// </summary>
	public abstract class TransformableVisitor : IVisitorContract
	{
		public virtual bool Process(VPixelCube vpc)
		{
			return true;
		}
	}

	/// <summary>
	/// A visitor that processes pixel cubes.
	/// </summary>
	public interface IVisitorContract
	{
		bool Process(VPixelCube vpc);
	}

	/// <summary>
	/// Marks the visitors whose own Process is called for pixel cubes.
	/// </summary>
	public interface IVisitorMarker : IVisitorContract
	{
	}

	/// <summary>
	/// A visitor that processes scenes too.
	/// </summary>
	public interface SceneVisitor
	{
		bool Process(Scene scene);
	}
}
