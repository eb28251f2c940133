/*
 * Declares the abstract base for selections and three attribute selections that hold a color, a
 * normal or an intensity value together with a VSpace. SelectionBase declares operations such as
 * Reset, Advance, PointsToData, Resize and Draw for subclasses to implement, and builds a
 * PointInt3D from the raw record returned by PositionInternal. Each attribute class can be built
 * empty or through a constructor that calls its Set method, and it disposes itself through
 * base.Dispose if that call throws. Set stores the value and then passes the VSpace to the
 * one-argument Set overload.
 */
using System.Runtime.ExceptionServices;


using Quaranor;

namespace Quaranor.Selection
{
     public abstract class SelectionBase
    {
        /// <summary>
        /// Shared across all instances; dontCollectMe and the Color and Intensity Set methods each
        /// overwrite it with the calling instance's m_DontCollectMeSource.
        /// </summary>
        internal static ulong s_DontCollectMeTarget;
        
        internal ulong m_DontCollectMeSource;
        
        public abstract void Reset();
        
        public abstract void Advance();
        
        public abstract bool PointsToData();
        
        public abstract bool Resize(double factor);
        
        internal abstract void Draw(VSpace vspace, int red, int green, int blue, bool deletevoxels);
        
        internal abstract void DrawNoOverwrite(VSpace vspace, int red, int green, int blue, bool deletevoxels);
        
        internal abstract unsafe Quaranor.Internal.PositionRecord* PositionInternal();
        
        public virtual PointInt3D Position()
        {
            unsafe
            {
                // PositionInternal returns a pointer to an unmanaged position record, and the
                // PointInt3D is built from it.
                return new PointInt3D(PositionInternal());
            }
        }
        
        internal void dontCollectMe()
        {
            {
                // Copies this instance's field into the static, so this instance is read at this
                // point.
                s_DontCollectMeTarget = m_DontCollectMeSource;
            }
        }
        
        static SelectionBase() { }
    }
    
    public abstract class NoVSpaceSelectionBase : SelectionBase {}
    
    /// <summary>
    /// This class shares its name with Quaranor.Color, so code in this namespace must qualify the
    /// latter, as Set does.
    /// </summary>
    public class Color : AttributeSelectionBase
    {
        private ushort m_Color;
        
        public Color(int red, int green, int blue, VSpace vspace)
        {
            // Stays false if Set throws, so the finally block disposes the half-built object; the
            // exception still propagates to the caller.
            bool superctorCalled = false;
            
            try
            {
                Set(red, green, blue, vspace);
                
                superctorCalled = true;
            }
            finally
            {
                if (!superctorCalled)
                {
                    {
                        base.Dispose(true);
                    }
                }
            }
        }
        
        public Color()
        {
        }
        
        private void OnDispose()
        {
            
        }
        
        private void OnFinalize()
        {
        }
        
        internal void Finalizer(bool isDisposing)
        {
            
        }
        
        public void Set(int red, int green, int blue, VSpace vspace)
        {
            {
                s_DontCollectMeTarget = m_DontCollectMeSource;
                
                // The packed value is cast to ushort, so only its low 16 bits are kept.
                m_Color = (ushort)Quaranor.Color.Pack(red, green, blue);
                
                Set(vspace);
            }
        }
        
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool A_0)
        {
            // Disposing calls OnDispose and finalizing calls OnFinalize; the base Dispose runs in
            // finally either way, so it is reached even if the hook throws.
            if (A_0)
            {
                try
                {
                    OnDispose();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                try
                {
                    OnFinalize();
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }
    }
    
    public partial class Normal : AttributeSelectionBase
    {
        private ushort m_Normal;
        
        public Normal(float dx, float dy, float dz, VSpace vspace)
        {
            // Same pattern as Color: a throwing Set leaves this false, and the object is disposed
            // before the exception leaves the constructor.
            bool superctorCalled = false;
            
            try
            {
                Set(dx, dy, dz, vspace);
                
                superctorCalled = true;
            }
            finally
            {
                if (!superctorCalled)
                {
                    {
                        base.Dispose(true);
                    }
                }
            }
        }
        
        public Normal()
        {
        }
        
        private void OnDispose()
        {
            
        }
        
        private void OnFinalize()
        {
        }
        
        internal void Finalizer(bool isDisposing)
        {
            
        }
        
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool A_0)
        {
            if (A_0)
            {
                try
                {
                    OnDispose();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                try
                {
                    OnFinalize();
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }
    }
    
    public class Intensity : AttributeSelectionBase
    {
        private byte m_Intensity;
        
        public Intensity(byte intensity, VSpace vspace)
        {
            // A throwing Set leaves this false, so the finally block disposes the object.
            bool superctorCalled = false;
            
            try
            {
                Set(intensity, vspace);
                
                superctorCalled = true;
            }
            finally
            {
                if (!superctorCalled)
                {
                    {
                        base.Dispose(true);
                    }
                }
            }
        }
        
        public Intensity()
        {
        }
        
        private void OnDispose()
        {
            
        }
        
        private void OnFinalize()
        {
        }
        
        internal void Finalizer(bool isDisposing)
        {
            
        }
        
        public void Set(byte intensity, VSpace vspace)
        {
            {
                s_DontCollectMeTarget = m_DontCollectMeSource;
                
                // The byte is stored as given, covering the full 0 to 255 range with no scaling.
                m_Intensity = intensity;
                
                Set(vspace);
            }
        }
        
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool A_0)
        {
            if (A_0)
            {
                try
                {
                    OnDispose();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                try
                {
                    OnFinalize();
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }
    }
}
