/*
 * Full and short version strings; ShortCurrent is the major.minor part of Current.
 */
namespace BelraVex.ObmeRix
{
    internal static class VersionInfo
    {
        public const string Current		 = "6.0.15162.1";
        public const string ShortCurrent = "6.0";
    }
}
