/*
 * Declares three opaque value types whose byte sizes are set by StructLayout Size rather than by
 * their fields, so managed code only passes them whole.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
[UnsafeValueType]
internal struct tagRECT
{
    /// <summary>
    /// The only field; the remaining bytes up to Size have no managed name.
    /// </summary>
    private int _alignment;
}

[StructLayout(LayoutKind.Sequential, Size = 56)]
[UnsafeValueType]
[NativeCppClass]
internal struct tagTEXTMETRICA
{
    private int _alignment;
}

[StructLayout(LayoutKind.Sequential, Size = 60)]
[NativeCppClass]
internal struct tagTEXTMETRICW
{
    private int _alignment;
}
