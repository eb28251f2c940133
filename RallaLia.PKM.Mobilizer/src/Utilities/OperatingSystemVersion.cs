/*
 * Operating-system values: Unknown is 0, then Win2000 and WinXP.
 */
namespace RallaLia.PKM.Mobilizer.Utilities
{
    internal enum OperatingSystemVersion
    {
        Unknown,
        Win2000,
        WinXP
    }
}
