/*
 * Event arguments that expose one analysis unit, set once by the constructor and read-only
 * afterwards.
 */
using System;

namespace BelraVex.ObmeRix.Analyzer.Core
{
    internal class AnalysisExecutedEventArgs : EventArgs
    {
        public BaseAnalysisUnit AnalysisUnit { get; }

        public AnalysisExecutedEventArgs(BaseAnalysisUnit analysisUnit)
        {
            AnalysisUnit = analysisUnit;
        }
    }
}
