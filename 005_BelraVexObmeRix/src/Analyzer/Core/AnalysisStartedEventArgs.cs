/*
 * Event arguments that carry a source file count, fixed at construction and exposed read-only to
 * handlers.
 */
using System;

namespace BelraVex.ObmeRix.Analyzer.Core
{
    internal class AnalysisStartedEventArgs : EventArgs
    {
        public int SourceFileCount { get; }

        public AnalysisStartedEventArgs(int sourceFileCount)
        {
            SourceFileCount = sourceFileCount;
        }
    }
}
