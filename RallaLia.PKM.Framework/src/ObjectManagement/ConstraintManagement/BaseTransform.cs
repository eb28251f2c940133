/*
 * Abstract base for transforms that turn a hierarchy node and a start and end point into a
 * constrained 4x4 matrix. Subclasses supply that computation and Clone.
 */
using System;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.N3D;

namespace RallaLia.PKM.Framework.ObjectManagement.ConstraintManagement
{
    public abstract class BaseTransform : IBaseTransform, IDisposable
    {
        protected BaseTransform()
        {
        }

        #region IBaseTransform Members

        public abstract IMatrix4x4 ComputeConstrainedTransform(IHierarchyPartNode node, IPoint3D startPoint, IPoint3D endPoint);
        public abstract IBaseTransform Clone();

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Does nothing here; subclasses that hold resources override it.
        /// </summary>
        public virtual void Dispose()
        {
        }

        #endregion
    }
}
