/*
 * Holds registry key paths for three Visual Studio versions, all under the Wow6432Node branch
 * where 64-bit Windows keeps the keys of 32-bit programs.
 */
namespace BelraVex.ObmeRix.CommonTypes
{
    public class DevenvRegPaths
    {
        public const string VisualStudio2005 =
             @"HKEY_LOCAL_MACHINE\Software\Wow6432Node\Microsoft\VisualStudio\8.0";
        public const string VisualStudio2008 =
             @"HKEY_LOCAL_MACHINE\Software\Wow6432Node\Microsoft\VisualStudio\9.0";
        public const string VisualStudio2010 =
             @"HKEY_LOCAL_MACHINE\Software\Wow6432Node\Microsoft\VisualStudio\10.0";
    }
}
