/*
 * Theme values: Classic plus three Windows XP color variants.
 */
namespace RallaLia.PKM.Mobilizer.Utilities
{
    internal enum ThemeType
    {
        Classic,
        WinXP_Blue,
        WinXP_Green,
        WinXP_Silver
    }
}
