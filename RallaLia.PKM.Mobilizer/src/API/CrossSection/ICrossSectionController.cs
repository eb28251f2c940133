using System.Runtime.InteropServices;

namespace RallaLia.PKM.Mobilizer.API.CrossSection
{
    /// <summary>
    /// The automation interface of CrossSectionController: the members COM and plug-in clients reach through it.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ICrossSectionController
    {
        int ClippingPlaneCount { get; }
        IClippingPlaneProperties[] ClippingPlanes { get; }
        void Clear();
        void Add(IClippingPlaneProperties clippingPlane);
        void AddClippingPlane(double x, double y, double z, double w);
        IClippingPlaneProperties GetClippingPlaneProperties(int index);
    }
}
