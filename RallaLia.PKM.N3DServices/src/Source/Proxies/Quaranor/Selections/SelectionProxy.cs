using System;
using RallaLia.Extensibility.Quaranor.Selections;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.N3DServices.N3DProxies;
using Quaranor.Selection;

namespace RallaLia.PKM.N3DServices.Source.Proxies.Quaranor.Selections
{
    /// <summary>
    /// Common base for native selection shapes; disposing resets the native selection.
    /// </summary>
    internal abstract class SelectionBaseProxy : ProxyBase<SelectionBase>, ISelectionBase
    {
        #region Implementation of IDisposable

        /// <summary>
        /// Dispose calls Reset on the wrapped selection and keeps the reference, so the proxy can
        /// still be used afterwards.
        /// </summary>
        public void Dispose()
        {
            m_WrappedObject.Reset();
        }

        #endregion

        #region Constructor
        protected SelectionBaseProxy(SelectionBase selectionBase) : base(selectionBase)
        {
        }
        #endregion
    }

    /// <summary>
    /// Typed layer so each shape proxy reads its own native type without casting at each use.
    /// </summary>
    abstract internal class SelectionBaseProxy<T> : SelectionBaseProxy where T : SelectionBase
    {
        protected SelectionBaseProxy(T selectionBase) : base(selectionBase)
        {
        }

        /// <summary>
        /// Hides the base WrappedObject with a casted view; the constructor only accepts T, so the
        /// cast holds.
        /// </summary>
        protected new T WrappedObject { get { return (T)base.WrappedObject; } }
    }

    /// <summary>
    /// Class to marshal between managed and native Selection.Cone
    /// </summary>
    internal sealed class ConeProxy : SelectionBaseProxy<Cone>, ICone
    {
        #region explicit type conversions
        /// <summary>
        /// Explicit cast operator
        /// </summary>
        public static explicit operator ConeProxy(Cone cone)
        {
            return new ConeProxy(cone);
        }
        #endregion

        /// <summary>
        /// The native cone is required as T, so the typed WrappedObject cast in the base never
        /// fails.
        /// </summary>
        public ConeProxy(Cone cone)
            : base(cone)
        {
        }
    }

    /// <summary>
    /// Class to marshal between managed and native Selection.Cylinder
    /// </summary>
    internal sealed class CylinderProxy : SelectionBaseProxy<Cylinder>, ICylinder
    {
        #region explicit type conversions
        /// <summary>
        /// Explicit cast operator
        /// </summary>
        public static explicit operator CylinderProxy(Cylinder cylinder)
        {
            return new CylinderProxy(cylinder);
        }
        #endregion

        /// <summary>
        /// Like the other shapes, only wraps the native object; disposing resets it.
        /// </summary>
        public CylinderProxy(Cylinder cylinder)
            : base(cylinder)
        {
        }
    }

    /// <summary>
    /// Class to marshal between managed and native Selection.SolidCylinder
    /// </summary>
    internal sealed class SolidCylinderProxy : SelectionBaseProxy<SolidCylinder>, ISolidCylinder
    {
        #region explicit type conversions
        /// <summary>
        /// Explicit cast operator
        /// </summary>
        public static explicit operator SolidCylinderProxy(SolidCylinder solidCylinder)
        {
            return new SolidCylinderProxy(solidCylinder);
        }
        #endregion

        /// <summary>
        /// Wraps a native solid cylinder; Dispose resets it through the shared base.
        /// </summary>
        public SolidCylinderProxy(SolidCylinder solidCylinder)
            : base(solidCylinder)
        {
        }
    }

    /// <summary>
    /// Class to marshal between managed and native Selection.SolidSphere
    /// </summary>
    internal sealed class SolidSphereProxy : SelectionBaseProxy<SolidSphere>, ISolidSphere
    {
        #region explicit type conversions
        /// <summary>
        /// Explicit cast operator
        /// </summary>
        public static explicit operator SolidSphereProxy(SolidSphere solidSphere)
        {
            return new SolidSphereProxy(solidSphere);
        }
        #endregion

        /// <summary>
        /// Wraps a native solid sphere; Dispose resets it through the shared base.
        /// </summary>
        public SolidSphereProxy(SolidSphere solidSphere)
            : base(solidSphere)
        {
        }
    }
}
