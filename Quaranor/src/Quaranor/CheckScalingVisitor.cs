/*
 * Holds a list of pixel cubes and three camera scale factors, one per axis, all given at
 * construction, and follows the same empty disposal pattern as the other visitor.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Quaranor
{
    public class CheckScalingVisitor : TransformableVisitor, IVisitorMarker, IDisposable
    {
        IList m_Vpcs;

        double m_CamScaleX;
        double m_CamScaleY;
        double m_CamScaleZ;

        public CheckScalingVisitor(IList vpcs, double CamScaleX, double CamScaleY, double CamScaleZ)
        {
            m_Vpcs = vpcs;

            m_CamScaleX = CamScaleX;
            m_CamScaleY = CamScaleY;
            m_CamScaleZ = CamScaleZ;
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
