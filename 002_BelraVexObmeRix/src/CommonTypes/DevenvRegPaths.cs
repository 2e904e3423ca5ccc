/*
 * Holds full registry key paths, under the 32-bit Wow6432Node view of the local machine hive, for
 * each named Visual Studio release.
 */
namespace BelraVex.ObmeRix.CommonTypes
{
  public class DevenvRegPaths
  {
    public const string VisualStudio2005 = @"HKEY_LOCAL_MACHINE\Software\Wow6432Node\Microsoft\VisualStudio\8.0";
    public const string VisualStudio2008 = @"HKEY_LOCAL_MACHINE\Software\Wow6432Node\Microsoft\VisualStudio\9.0";
    public const string VisualStudio2010 = @"HKEY_LOCAL_MACHINE\Software\Wow6432Node\Microsoft\VisualStudio\10.0";
  }
}
