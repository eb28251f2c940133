using System.Runtime.InteropServices;

namespace RallaLia.PKM.Mobilizer.API.CrossSection
{
    /// <summary>
    /// The automation interface of ClippingPlaneProperties: the members COM and plug-in clients reach through it.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IClippingPlaneProperties
    {
        HomogenousVector Vector { get; set; }
    }
}
