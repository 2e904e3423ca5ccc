using System;
using System.Collections.Generic;

namespace BelraVex.ObmeRix.CLMonitoring
{
    /// <summary>
    /// The result of one monitoring session: one entry per captured source file, and the include
    /// folders of each precompiled header created meanwhile.
    /// </summary>
    public class MonitoringCompletedEventArgs : EventArgs
    {
        public readonly List<PreprocessedFileInfo> PreprocessingList;

        public readonly Dictionary<string, List<string>> PrecompiledHeaderIncludes;

        public MonitoringCompletedEventArgs(List<PreprocessedFileInfo> preprocessingList, Dictionary<string, List<string>> precompiledHeaderIncludes)
        {
            PreprocessingList = preprocessingList;
            PrecompiledHeaderIncludes = precompiledHeaderIncludes;
        }
    }
}
