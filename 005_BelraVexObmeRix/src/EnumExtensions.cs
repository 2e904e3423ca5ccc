/*
 * Declares the command-line exit codes and the enums behind analysis settings: preprocessor, help
 * language, log saving, file-age filter, timeout, depth levels and tracing.
 */
using System;

namespace BelraVex.ObmeRix
{
	/// <summary>
	/// Inside this namespace, the name Action resolves to this delegate rather than to
	/// System.Action.
	/// </summary>
	public delegate void Action();

	internal enum ExitCodes
	{
		Success = 0,
		GeneralExeption = 1,
		IncorectArguments = 2,
		FileNotFound = 3,
		AnalysisFail = 4,
		FilesFail = 5,
		IncorrectLicense = 6,
		AnalysisDiff = 7,
		IncorrectExtension = 8
	}

	public enum PreprocessorEnum
	{
		VisualCPP = 0,
		Clang = 1,
		VisualCPPAfterClang = 2,
		BorlandCpp = 3,
		gcc = 5
	}

	public enum IntegratedHelpLanguage
	{
		English,
		Russian
	}

	public enum SaveModifiedLogStates
	{
		Ask_Always,
		Yes,
		No
	}

	public enum PreprocessorEnumStandalone
	{
		VisualCPP = 0,
		Clang = 1,
		BorlandCpp = 3,
		gcc = 5
	}

	public enum FileModifIntervals
	{
		/// <summary>
		/// Each value equals its number of days, so 0 means no age filter at all.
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

	public enum PreprocessorOptions
	{
		VisualCPP,
		Clang,
		VisualCPPAfterClang
	}

	public enum AnalysisTimeout
	{
		/// <summary>
		/// Values are seconds, for example 600 = 10 × 60.
		/// </summary>
		After_10_minutes = 600,
		After_30_minutes = 1800,
		After_60_minutes = 3600,
		No_timeout = 999999
	}

	public enum IncrementalDepthLevels
	{
		Preserve_Current_Levels = 0,
		Show_Level1_Only = 1,
		Show_Level1_and_Level2 = 2,
		Show_All_Levels = 3
	}

	public enum TraceMode
	{
		Off,
		Information,
		Verbose
	}
}
