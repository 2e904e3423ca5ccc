/*
 * Defines the table names used to match plogs with tabs in the plog window, and the analyzer mode
 * flags.
 */
namespace BelraVex.ObmeRix.CommonTypes
{
  using System;

  /// <summary>
  /// Identifiers used for matching the plogs with
  /// tabs in the plog window.
  /// </summary>
  public static class DataTableNames
  {
    public const string MetaTableName = "Solution_Path";
    public const string MessageTableName = "EVBENOR-Studio_Analysis_Log";
  }

  /// <summary>
  /// Various operation modes of the EVBENOR-Studio analyzer core
  /// </summary>
  [Flags]
  public enum AnalyzerMode
  {
    /// <summary>
    /// Each mode is a separate bit, so modes combine with a bitwise or; for example, GA | OP is
    /// 0x04 | 0x08 = 0x0C.
    /// </summary>
    Viva64 = 0x01,
    VivaMP = 0x02,
    GA = 0x04,
    OP = 0x08,
    CS = 0x10
  }
}
