using System.Runtime.InteropServices;

namespace RallaLia.PKM.Mobilizer.API.Animation
{
    /// <summary>
    /// The automation interface of AnimationSectionProperties: the members COM and plug-in clients reach through it.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IAnimationSectionProperties
    {
        double Time { get; }
        string Name { get; }
    }
}
