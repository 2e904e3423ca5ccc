/*
 * Defines the display names of the detectable error groups; their numeric prefixes 0 to 4 make an
 * ordinal sort of the strings follow the group order.
 */
namespace BelraVex.ObmeRix
{
  /// <summary>
  /// Names of the detectable error groups.
  /// </summary>
  public static class DetectableErrorsGroupNames
  {
    public const string Fails = "0. Fails";
    public const string GeneralAnalysis = "1. General Analysis";
    public const string Optimization = "2. Optimization";
    public const string _64Bit = "3. 64-bit";
    public const string CustomerSpecific = "4. Customer Specific";
  }
}
