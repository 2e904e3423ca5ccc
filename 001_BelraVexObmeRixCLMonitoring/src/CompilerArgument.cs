/*
 * Holds one parsed compiler argument as an immutable record: its kind, whether it is dropped from
 * the preprocessing command, its flag text, its value and its compiler family.
 */
using System;

namespace BelraVex.ObmeRix.CLMonitoring
{
    public class CompilerArgument
    {
        public readonly ArgumentIdentity Identify;

        public readonly bool RemoveForPreprocessing;

        public readonly string Flag;

        public readonly string Parameter;

        public readonly CLMonitoringPreprocessor Preprocessor;

        public CompilerArgument(CLMonitoringPreprocessor preprocessor, ArgumentIdentity identify, bool removeForPreprocessing, string flag, string parameter)
        {
            Identify = identify;
            RemoveForPreprocessing = removeForPreprocessing;
            Flag = flag;
            // For GCC include flags, backslashes in the value become forward slashes: 'src\inc'
            // becomes 'src/inc'.
            Parameter = preprocessor == CLMonitoringPreprocessor.GCC
                && identify == ArgumentIdentity.IncludeFlag
                    ? parameter.Replace('\\', '/')
                    : parameter;

            Preprocessor = preprocessor;
        }

        /// <summary>
        /// Flag-only form; Parameter is the empty string.
        /// </summary>
        public CompilerArgument(CLMonitoringPreprocessor preprocessor, ArgumentIdentity identify, bool removeForPreprocessing, string flag)
            : this(preprocessor, identify, removeForPreprocessing, flag, string.Empty)
        {
        }
    }
}
