/*
 * Compiler family found during monitoring; Undetermined, with value 0, is the default.
 */
using System;

namespace BelraVex.ObmeRix
{
    [Serializable]

    public enum CLMonitoringPreprocessor
    {
        Undetermined,
        CL, 
        GCC, 
        CLANG, 
        BCC32,
    }
}
