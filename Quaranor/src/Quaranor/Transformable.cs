/*
 * Places an object in a parent–child hierarchy through named transform traits, of which one is
 * current and holds the parent link, the relative flag and the stored matrix. A per-axis scaling
 * factor is kept outside the stored matrix: the world getter applies it, and the world setter
 * divides it out first. When the current trait is relative and has a parent, the world matrix is
 * the parent's world matrix times the stored one, so the setter multiplies by the parent's
 * inverse. SetNewParent keeps each parent's child list in step with the links. WorldScale is
 * cached and rebuilt when marked dirty or when the object is parented relatively.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Quaranor
{
    public abstract partial class Transformable : ISerializable, IDisposable
    {
        string m_ID;

        /// <summary>
        /// Transformables that have this Transformable object assigned as their parent.
        /// </summary>
        TransformableCollection m_Transformables;

        /// <summary>
        /// The different transformations are stored in a dictionary of objects with cans be assigned to a single Transformable object.
        /// </summary>
        Dictionary<string, TransformableTrait> m_Transforms;

        /// <summary>
        /// Here we store the object that currently is assigned to this Transformable.
        /// </summary>
        TransformableTrait m_CurrentTransform;

        string m_CurrentTransformId;

        /// <summary>
        /// Should be set true every time we change the transform matrix of the current transform.
        /// </summary>
        bool m_DirtyScalingInTransform;

        /// <summary>
        /// Is updated by the WorldScale getter when the m_DirtyScalingInTransform field is set true.
        /// </summary>
        Point3D m_ScalingInTransform;

        /// <summary>
        /// The scaling factor is stored separate from the transformation. If you call the Transformationmatrix getter the scale is multiplied elementwise to the transformation.
        /// </summary>
        DoubleVector3 m_ScalingFactor;

        /// <summary>
        /// These public properties only forward to the internal _get/_set methods below, which hold
        /// the logic.
        /// </summary>
        public bool IsRelative
        {
            get { return IsRelative_get(); }
            set { IsRelative_set(value); }
        }


        public Transformable Parent
        {
            get { return Parent_get(); }
            set { Parent_set(value); }
        }


        public Matrix4x4 TransformationMatrix
        {
            get { return TransformationMatrix_get(); }
            set { TransformationMatrix_set(value); }
        }

        public Matrix4x4 TransformationMatrixLocal
        {
            get { return TransformationMatrixLocal_get(); }
            set { TransformationMatrixLocal_set(value); }
        }

        public string CurrentTransformId
        {
            get { return CurrentTransformId_get(); }
        }

        public int TransformCount
        {
            get { return TransformCount_get(); }
        }

        public Point3D LocalScale
        {
            get { return LocalScale_get(); }
            set { LocalScale_set(value); }
        }


        public Point3D WorldScale
        {
            get { return WorldScale_get(); }
        }


        public string Id
        {
            get { return Id_get(); }
            set { Id_set(value); }
        }


        internal abstract DoubleVector3 GetScalingMaximum();

        /// <summary>
        /// Returns false when the id is absent; m_CurrentTransform is not touched even if the
        /// removed trait is the current one.
        /// </summary>
        public bool RemoveTransformTrait(string id)
        {
            return m_Transforms.Remove(id);
        }

        public void NewTransformTrait(string id)
        {
            AddTransformTrait(id, m_CurrentTransform);
        }

        public bool HasTransformTrait(string id)
        {
            return m_Transforms.ContainsKey(id);
        }

        /// <summary>
        /// A relative child with a parent passes the scaling up to that parent, recursing until it
        /// reaches an ancestor that is not relative; otherwise it edits its own world matrix.
        /// </summary>
        public void AddScaling(Point3D scale)
        {
            if (m_CurrentTransform.IsRelative_get() && m_CurrentTransform.Parent_get() != null)
            {
                m_CurrentTransform.Parent_get().AddScaling(scale);
            }
            else
            {
                // The read-modify-write goes through the property, so the setter divides out
                // m_ScalingFactor, re-expresses the matrix relative to the parent when needed, and
                // marks the cached world scale dirty.
                Matrix4x4 tmp = TransformationMatrix;
                tmp.AddScaling(scale);
                TransformationMatrix = tmp;
            }

        }

        /// <summary>
        /// Follows the same routing as AddScaling: relative children move their parent instead of
        /// themselves.
        /// </summary>
        public void AddTranslation(Point3D delta)
        {
            if (m_CurrentTransform.IsRelative_get() && m_CurrentTransform.Parent_get() != null)
            {
                m_CurrentTransform.Parent_get().AddTranslation(delta);
            }
            else
            {
                Matrix4x4 tmp = TransformationMatrix;
                tmp.AddTranslation(delta);
                TransformationMatrix = tmp;
            }
        }


        /// <summary>
        /// Each pass reads index 0, so the loop advances only if setting Parent to null takes that
        /// child out of this list. IsRelative is cleared first, so each child's stored matrix
        /// becomes its world matrix while the parent link still exists.
        /// </summary>
        public void Clear()
        {
            int count = m_Transformables.Count();
            if (0 < count)
            {
                int i = count;
                do
                {
                    Transformable objectToClear = m_Transformables.Get(0);
                    objectToClear.IsRelative = false;
                    objectToClear.Parent = null;
                    i--;
                }
                while (i != 0); 
            }
        }


        /// <summary>
        /// Swaps in-place only the transform (all states saved)
        /// </summary>
        internal void SwapTransforms(TransformableTrait newTransform)
        {
            // Clearing the flag while the old parent is still set converts the stored matrix to
            // world form before the parent is detached.
            IsRelative_set(false);
            Parent_set(null);

            Parent_set(newTransform.Parent_get());

            // The new trait's matrix and flag are copied as stored, with no conversion, so a
            // relative matrix stays relative to the newly assigned parent.
            Matrix4x4 tmp = newTransform.TransformationMatrix_get();

            m_CurrentTransform.TransformationMatrix_set(tmp);

            m_CurrentTransform.IsRelative_set(newTransform.IsRelative_get());
        }

        /// <summary>
        /// Returns the inverse of the parent's world matrix times this object's stored matrix. For
        /// example, a parent world translation of (10,0,0) and a stored translation of (15,0,0)
        /// give (5,0,0). The parent's world matrix includes the parent's scaling factor, while the
        /// stored matrix excludes this object's own.
        /// </summary>
        internal Matrix4x4 CalculateRelativeTransform(Transformable parent)
        {
            Matrix4x4 tmp = m_CurrentTransform.TransformationMatrix_get();
            Matrix4x4 parentWorldMatrix = parent.TransformationMatrix;
            Matrix4x4 parentWorldMatrixInverse = parentWorldMatrix.Inverse();

            tmp = VectorOps.Multiply(ref parentWorldMatrixInverse, ref tmp);

            return tmp;
        }

        /// <summary>
        /// Take ownership of the parents object, without changing the children.
        /// </summary>
        /// <param name="newParent">
        /// Parent is the node of the parent object of this Transformable.
        /// </param>
        internal void SetNewParent(Transformable newParent)
        {
            //if the object has a parent already, the child is removed. 
            if (m_CurrentTransform.Parent_get() != null)
            {
                // The child is taken off the old parent's list before the link changes, so it is
                // never listed under two parents.
                m_CurrentTransform.Parent_get().m_Transformables.Remove(this);
            }
            //Assign the new parent to our internal parent variable. 
            m_CurrentTransform.Parent_set(newParent);
            //We must assign this to the list of childrens inside parent. 
            if ((null != newParent))
            {
                // This guard keeps a child listed at most once under its parent.
                if ((!(m_CurrentTransform.Parent_get().m_Transformables.Contains(this))))
                {
                    m_CurrentTransform.Parent_get().m_Transformables.Add(this);
                }
            }
        }

        /// <summary>
        /// Delegates to SetNewParent and returns true in every case.
        /// </summary>
        internal bool SetNewParentWithCycleCheck(Transformable newParent)
        {
            SetNewParent(newParent);

            return true;
        }

        internal Transformable GetTransformable(int index)
        {
            return m_Transformables.Get(index);
        }

        internal int GetTransformablesCount()
        {
            return m_Transformables.Count();
        }

        /// <summary>
        /// Returns the Dictionary struct enumerator boxed as ValueType; callers must unbox it to
        /// Dictionary&lt;string, TransformableTrait&gt;.Enumerator to iterate.
        /// </summary>
        internal ValueType GetTransformTraitsEnumerator()
        {
            return m_Transforms.GetEnumerator();
        }

        internal bool IsRelative_get()
        {
            return m_CurrentTransform.IsRelative_get();
        }

        /// <summary>
        /// Does nothing when the flag already has this value. When turning on with a parent, the
        /// stored matrix is rewritten relative to the parent. In every other case it becomes the
        /// current world matrix with the scaling divided out; without a parent this leaves the
        /// stored matrix unchanged apart from rounding.
        /// </summary>
        internal void IsRelative_set(bool value)
        {
            if ((m_CurrentTransform.IsRelative_get() != value))
            {
                // When first time setting to relative
                // We must cal the Relative Transform
                if ((null != m_CurrentTransform.Parent_get())
                            && value)
                {
                    Matrix4x4 relativeTransform = CalculateRelativeTransform(m_CurrentTransform.Parent_get());
                    m_CurrentTransform.TransformationMatrix_set(relativeTransform);
                }
                else
                {
                    Matrix4x4 worldMatrix = TransformationMatrix_get();
                    worldMatrix = VectorOps.MultScaleMatrixRight(ref worldMatrix,
                        1.0 / m_ScalingFactor.X, 1.0 / m_ScalingFactor.Y, 1.0 / m_ScalingFactor.Z);
                    m_CurrentTransform.TransformationMatrix_set(worldMatrix);
                }
                // The flag is flipped only after the conversion, because the world-matrix read
                // above must still use the old flag.
                m_CurrentTransform.IsRelative_set(value);
            }
        }

        internal Transformable Parent_get()
        {
            return m_CurrentTransform.Parent_get();
        }

        internal int TransformCount_get()
        {
            return m_Transforms.Count;
        }

        internal string CurrentTransformId_get()
        {
            return m_CurrentTransformId;
        }

        /// <summary>
        /// For a relative child, the parent's world matrix is fetched recursively, so a chain of
        /// relative ancestors is composed all the way to the first absolute one. m_ScalingFactor is
        /// applied last, after the parent product.
        /// </summary>
        internal Matrix4x4 TransformationMatrix_get()
        {
            if (m_CurrentTransform.IsRelative_get()
                && m_CurrentTransform.Parent_get() != null)
            {
                // Get the parent matrix.
                Matrix4x4 transMatrix = m_CurrentTransform.TransformationMatrix_get();
                Matrix4x4 tmp = m_CurrentTransform.Parent_get().TransformationMatrix_get();

                Matrix4x4 parentMatrix = VectorOps.Multiply(ref tmp, ref transMatrix);

                return VectorOps.MultScaleMatrixRight(ref parentMatrix,
                    m_ScalingFactor.X,
                    m_ScalingFactor.Y,
                    m_ScalingFactor.Z
                    );
            }
            else
            {
                Matrix4x4 transformationMatrices = m_CurrentTransform.TransformationMatrix_get();
                return VectorOps.MultScaleMatrixRight(ref transformationMatrices,
                    m_ScalingFactor.X,
                    m_ScalingFactor.Y,
                    m_ScalingFactor.Z
                    );
            }
        }

        /// <summary>
        /// Does the inverse of the getter in reverse order: it divides out the scaling and then
        /// multiplies by the inverse of the parent's world matrix. Assigning the getter's result
        /// back therefore leaves the stored matrix unchanged apart from rounding. A zero scaling
        /// component makes 1.0/x infinite.
        /// </summary>
        internal void TransformationMatrix_set(Matrix4x4 value)
        {
            value = VectorOps.MultScaleMatrixRight(ref value,
                1.0 / m_ScalingFactor.X, 1.0 / m_ScalingFactor.Y, 1.0 / m_ScalingFactor.Z);
            if (m_CurrentTransform.IsRelative_get()
                && m_CurrentTransform.Parent_get() != null)
            {
                // Get the parent matrix.
                Matrix4x4 tmp = m_CurrentTransform.Parent_get().TransformationMatrix_get();
                Matrix4x4 parentWorldMatrixInverse = tmp.Inverse();

                value = VectorOps.Multiply(ref parentWorldMatrixInverse, ref value);
            }

            m_CurrentTransform.TransformationMatrix_set(value);

            m_DirtyScalingInTransform = true;
        }

        internal Matrix4x4 TransformationMatrixLocal_get()
        {
            return m_CurrentTransform.TransformationMatrix_get();
        }

        /// <summary>
        /// Unlike the world setter, this stores the matrix as given, with no scaling removal or
        /// parent conversion, but it still marks the cached world scale dirty.
        /// </summary>
        internal void TransformationMatrixLocal_set(Matrix4x4 value)
        {
            m_CurrentTransform.TransformationMatrix_set(value);

            m_DirtyScalingInTransform = true;
        }

        /// <summary>
        /// A relative child recomputes on every call, because a change to its parent's matrix does
        /// not set this object's dirty flag.
        /// </summary>
        internal Point3D WorldScale_get()
        {
            // Only get the scale if it is dirty:
            if (m_DirtyScalingInTransform || (m_CurrentTransform.IsRelative_get()
                && m_CurrentTransform.Parent_get() != null))
            {
                m_DirtyScalingInTransform = false;
                Matrix4x4 transformation = TransformationMatrix_get();
                m_ScalingInTransform = transformation.Scale_get();
            }
            return m_ScalingInTransform;
        }

        /// <summary>
        /// Reports only the separate m_ScalingFactor, not any scaling contained in the stored
        /// matrix.
        /// </summary>
        internal Point3D LocalScale_get()
        {
            return new Point3D(m_ScalingFactor.X, m_ScalingFactor.Y, m_ScalingFactor.Z);
        }

        internal string Id_get()
        {
            return m_ID;
        }

        internal void Id_set(String value)
        {
            m_ID = value;
        }

        internal abstract bool Accept(TransformableVisitor visitor);
        /// <summary>
        /// The child list is emptied only on explicit disposal; the children's own parent links are
        /// not reset here.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                ReleaseTransformables();
            }
        }
        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
        void ReleaseTransformables()
        {
            m_Transformables.Clear();
        }
    }
}
