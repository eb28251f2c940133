using System;
using System.Drawing;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.N3DServices;
using IMatrix4x4 = RallaLia.Extensibility.N3D.IMatrix4x4;

namespace RallaLia.PKM.JulietApplication.UserInterface.Utility.Constraints
{
    /// <summary>
    /// Base of the constraint gizmos drawn over the canvas with GDI+. It keeps the camera and
    /// object transforms and the screen size they are drawn for, and the transform from the
    /// camera's space (in pixels) to the pixels of that screen.
    /// </summary>
    internal abstract class Gizmo
    {
        protected IMatrix4x4 m_CameraTransform = N3DFactory.PrimitivesFactory.CreateMatrix4x4();

        protected IMatrix4x4 m_ObjectTransform = N3DFactory.PrimitivesFactory.CreateMatrix4x4();

        protected IMatrix4x4 m_ScreenDeviceTransform = N3DFactory.PrimitivesFactory.CreateMatrix4x4();

        private Size m_ScreenSize;

        /// <summary>Raised when a transform or the screen size changed.</summary>
        public event EventHandler TransformUpdated;

        /// <summary>The camera's transformation; a copy is kept.</summary>
        public IMatrix4x4 CameraTransform
        {
            get { return m_CameraTransform.Clone(); }
            set
            {
                Precondition.ArgumentNotNull(value, "value");
                if (!MatrixEquals(m_CameraTransform, value))
                {
                    m_CameraTransform = value.Clone();
                    OnTransformsUpdated(EventArgs.Empty);
                }
            }
        }

        /// <summary>Where the gizmo sits in the world; a copy is kept.</summary>
        public IMatrix4x4 ObjectTransform
        {
            get { return m_ObjectTransform.Clone(); }
            set
            {
                Precondition.ArgumentNotNull(value, "value");
                if (!MatrixEquals(m_ObjectTransform, value))
                {
                    m_ObjectTransform = value.Clone();
                    OnTransformsUpdated(EventArgs.Empty);
                }
            }
        }

        /// <summary>The size in pixels of the canvas the gizmo is drawn on.</summary>
        public Size ScreenSize
        {
            get { return m_ScreenSize; }
            set
            {
                if (m_ScreenSize != value)
                {
                    m_ScreenSize = value;
                    // Camera units are pixels around the centre of the canvas: x' = w / 2 + x,
                    // y' = h / 2 - y (the camera's y points up, the screen's down).
                    IMatrix4x4 screen = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
                    screen.AddScaling(N3DFactory.PrimitivesFactory.CreatePoint3D(1.0, -1.0, 1.0));
                    screen.AddTranslation(N3DFactory.PrimitivesFactory.CreatePoint3D(value.Width / 2.0, value.Height / 2.0, 0.0));
                    m_ScreenDeviceTransform = screen;
                    OnTransformsUpdated(EventArgs.Empty);
                }
            }
        }

        public abstract void Paint(Graphics graphics);

        protected virtual void OnTransformsUpdated(EventArgs args)
        {
            EventHandler handler = TransformUpdated;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        /// <summary>True when both matrices hold the same sixteen values.</summary>
        protected static bool MatrixEquals(IMatrix4x4 first, IMatrix4x4 second)
        {
            if (ReferenceEquals(first, second))
            {
                return true;
            }
            if (first == null || second == null)
            {
                return false;
            }
            for (int row = 0; row < 4; row++)
            {
                for (int col = 0; col < 4; col++)
                {
                    if (first.Get(row, col) != second.Get(row, col))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
