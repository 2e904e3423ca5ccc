/*
 * Collects the enumerations used by option settings and the results window. They cover the help
 * language, the choice to save on close, the trace level, the analysis timeout and the window of
 * file modification times. They also cover message level filters, the preprocessor found by
 * compiler monitoring, theme color slots and global command identifiers. In several of them the
 * numeric value is the quantity itself: seconds for timeouts, days for modification windows and a
 * level number for depth filters.
 */
namespace BelraVex.ObmeRix
{
  using System;

  #region IntegratedHelpLanguage
  /// <summary>
  /// Language for integrated help pages
  /// </summary>
  public enum IntegratedHelpLanguage
  {
    English, Russian
  }
  #endregion

  #region SaveModifiedLogStates
  /// <summary>
  /// Behaviour when tool window is being closed with Yes/No/Ask dialog
  /// </summary>
  public enum SaveModifiedLogStates
  {
    Ask_Always,
    Yes,
    No
  }
  #endregion

  #region TraceMode
  /// <summary>
  /// Trace mode that was selected for the plugin
  /// </summary>
  public enum TraceMode
  {
    Off = 0,
    Information = 1,
    Verbose = 2
  }
  #endregion

  #region AnalysisTimeout
  /// <summary>
  /// Analysis timeout.
  /// </summary>
  // The units are in seconds.
  public enum AnalysisTimeout
  {
    /// <summary>
    /// Values are in seconds; for example, After_30_minutes is 30 * 60 = 1800.
    /// </summary>
    After_10_minutes = 10 * 60,
    After_30_minutes = 30 * 60,
    After_60_minutes = 60 * 60,
    /// <summary>
    /// No_timeout is still a count of seconds, 999999, which is about eleven and a half days, so it
    /// works in the same arithmetic as the other members.
    /// </summary>
    No_timeout = 999999
  }
  #endregion

  #region FileModifIntervals
  /// <summary>
  /// Timeframe to look at in the modification time stamps for project modification checks
  /// </summary>
  public enum FileModifIntervals
  {
    /// <summary>
    /// Zero means no time limit; every other value is the number of days to look back, for example
    /// 7 for In_last_7_days.
    /// </summary>
    Check_All_Files = 0,
    In_last_day = 1,
    In_last_2_days = 2,
    In_last_3_days = 3,
    In_last_4_days = 4,
    In_last_5_days = 5,
    In_last_6_days = 6,
    In_last_7_days = 7,
    In_last_30_days = 30
  }
  #endregion

  #region IncrementalDepthLevels
  /// <summary>
  /// Levels of messages to show
  /// </summary>
  public enum IncrementalDepthLevels
  {
    /// <summary>
    /// Zero keeps the current filter; values 1 to 3 give the highest message level that is shown.
    /// </summary>
    Preserve_Current_Levels = 0,
    Show_Level1_Only = 1,
    Show_Level1_and_Level2 = 2,
    Show_All_Levels = 3
  }
  #endregion

  #region CLMonitoringPreprocessor
  // Preprocessor for CL monitoring detection
  [Serializable]
  public enum CLMonitoringPreprocessor
  {
    /// <summary>
    /// Undetermined comes first and so is the default value 0; the Serializable attribute lets
    /// values of this enum be serialized.
    /// </summary>
    Undetermined,
    CL,
    GCC,
    CLANG,
    BCC32
  }   
  #endregion
  
  #region EVBENORColorIndexes
  /// <summary>
  /// Members are numbered implicitly from 0 in order, so inserting a member shifts the index of
  /// every member after it.
  /// </summary>
  public enum EVBENORColorIndexes
  {
    GridHeaderBackground,
    GridHeaderText,
    GridBackground,
    GridText,
    GridLink,
    ToolStripPressedButtonBackground,
    ToolStripPressedButtonText,
    ToolStripPressedButtonBorder,
    ToolStripUnPressedButtonText,
    ToolStripBackgroundGradientBegin,
    ToolStripBackgroundGradientMiddle,
    ToolStripBackgroundGradientEnd,
    ToolStripSeparatorHighlight,
    ToolStripSeparatorBackground,
    SearchFieldUnfocusedBackground,
    SearchFieldBackground,
    SearchFieldText,
    ToolWindowBackgroundCommon,
    PropertyGridBorder,
    PropertyGridTextBold,
    PropertyGridText,
    PropertyComboBoxBackground,
    PropertyComboBoxText,
    MenuBackgroundGradientBegin,
    MenuBackgroundGradientEnd,
    MenuSubmenuGlyph,
    MenuSeparatorBackground,
    MenuText,
    MenuMouseOverColorMain,
    MenuMouseOverColor1,
    MenuMouseOverColor2
  }
  #endregion

  #region ObmeRixGLobalCommands
  public enum ObmeRixGLobalCommands
  {
    AnalyzerOutputNavigateToNext,
    AnalyzerOutputNavigateToPrevious
  }
  #endregion
}
