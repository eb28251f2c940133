using System.Collections;
using System.Drawing;
using System.Runtime.InteropServices;

namespace RallaLia.PKM.Mobilizer.API.Animation
{
    /// <summary>
    /// The automation interface of AnimationKeyFrameProperties: the members COM and plug-in clients reach through it.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IAnimationKeyFrameProperties
    {
        int Index { get; }
        double Time { get; }
        Image Snapshot { get; }
        ArrayList Callouts { get; }
    }
}
