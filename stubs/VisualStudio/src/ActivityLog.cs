// Stands in for Visual Studio: the activity log (SVsActivityLog, IVsActivityLog).
using System;

namespace DevEnv
{
    /// <summary>Writes the log's entries to the standard error stream.</summary>
    public class ActivityLog
    {
        public int LogEntry(uint actType, string pszSource, string pszDescription)
        {
            Console.Error.WriteLine("ActivityLog {0} {1}: {2}", actType, pszSource, pszDescription);
            return 0;
        }
    }
}
