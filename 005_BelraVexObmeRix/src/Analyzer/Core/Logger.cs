/*
 * Declares the delegate signatures for the analysis-start, unit-executed and project-parsed
 * events, plus the outcome codes of one analysis run.
 */
using System;
using System.Runtime.CompilerServices;

namespace BelraVex.ObmeRix.Analyzer.Core
{
    internal delegate void AnalysisStarted(object sender, AnalysisStartedEventArgs e);

    internal delegate void AnalysisUnitExecuted(object sender, AnalysisExecutedEventArgs e);

    internal delegate void ProjectParsed(object sender, EventArgs e);

    /// <summary>
    /// These numbers differ from ExitCodes (IncorrectLicense is 4 here and 6 there), so a value
    /// cannot be cast from one enum to the other.
    /// </summary>
    internal enum AnalysisRunState
    {
        Success = 0,
        IncorectExtension = 1,
        FilesFail = 2,
        IncorentConfiguration = 3,
        IncorrectLicense = 4,
        Diff = 5,
        InvalidSolution = 6
    }

}
