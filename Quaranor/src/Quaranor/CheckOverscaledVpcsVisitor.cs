/*
 * Gathers the pixel cubes whose space geometry has been written to and whose world-sized diagonal,
 * multiplied by the scale factor given at construction, would exceed a fixed maximum output size.
 * Process is called once per cube and returns true for each one. GetOverscaledVpcsCollection then
 * exposes the cubes collected so far.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace Quaranor
{
    public class CheckOverscaledVpcsVisitor 
    : TransformableVisitor, IVisitorMarker, IDisposable
    {
        private double m_scaleFactor;
        private PixelCubeCollection m_overscaledVpcs;

        public CheckOverscaledVpcsVisitor(double scaleFactor)
        {
            m_scaleFactor = scaleFactor;
        }

        public virtual bool Process(VPixelCube vpc)
        {
            // Only cubes whose geometry was written to are measured; all others are skipped.
            if (vpc.VSpaceGeometry_get().IsWrittenTo_get())
            {
                double maxScale, diagonal, width, height, depth;
                Point3D worldScale;
                CubeInt3D size;
                double maxOutputSize = 32767; // Max output size.

                size = vpc.VSpaceGeometry_get().Size_get();
                worldScale = vpc.WorldScale_get();

                width = (size.Width_get() * worldScale.X_get());
                height = (size.Height_get() * worldScale.Y_get());
                depth = (size.Depth_get() * worldScale.Z_get());
                // Example: size 100×100×100 with world scale 1 on each axis gives a diagonal of
                // about 173.2 and a maxScale of about 189.2, so a scale factor of 200 flags the
                // cube.
                diagonal = Math.Sqrt((((height * height) 
                            + (width * width)) 
                            + (depth * depth)));
                // A zero diagonal occurs only when every scaled edge is zero; maxScale then
                // becomes the output limit itself instead of a division by zero.
                if (diagonal != 0)
                {
                    maxScale = (maxOutputSize / diagonal);
                }
                else
                {
                    maxScale = maxOutputSize;
                }
                if ((m_scaleFactor > maxScale))
                {
                    m_overscaledVpcs.Add(vpc);
                }
            }
            return true;
        }

        public IList GetOverscaledVpcsCollection()
        {
            return m_overscaledVpcs.get_IList();
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
