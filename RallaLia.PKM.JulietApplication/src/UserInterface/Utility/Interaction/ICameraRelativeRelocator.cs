/*
 * Declares a contract that returns a 3D point for an old world point, given its old and new 2D
 * camera-relative screen points.
 */
using RallaLia.Extensibility.N3D;
using System.Drawing;

namespace RallaLia.PKM.JulietApplication.UserInterface.Utility.Interaction
{
    internal interface ICameraRelativeRelocator
    {
        IPoint3D Relocate(IPoint3D oldWorldRelativePoint3D, Point oldCameraRelativePoint2D,
                          Point newCameraRelativePoint2D);
    }
}
