/*
 * Holds the plugin's full and short version strings as compile-time constants.
 */
namespace BelraVex.ObmeRix
{
  /// <summary>
  /// Version of the plugin.
  /// </summary>
  internal static class VersionInfo
  {
    public const string Current = "6.0.15162.1";
    public const string ShortCurrent = "6.0";
  }
}
