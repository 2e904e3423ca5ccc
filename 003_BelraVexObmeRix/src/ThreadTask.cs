/*
 * One analyzer run of ProcessingEngine: the files it makes and reads, the item it analyzes, its
 * worker thread, and the analyzer's exit code and captured stdout/stderr. The output handlers are
 * called on thread-pool threads while the process runs; CompileStrOutput turns the captured lines
 * into strStandardOutput and strStandardError once the process has exited.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Threading;

namespace BelraVex.ObmeRix
{
    internal sealed class ThreadTask
    {
        public Thread m_Thread;
        public string m_cmdFilename;
        public string m_clcmdFilename;
        public string m_clcfgFilename;
        public string m_iFilename;
        public string m_cfgFilename;

        public int ProjectItemIndex;
        public PreprocessorEnum PreprocessedBy;
        public string fileName = string.Empty;
        public string projectName = string.Empty;
        /// <summary>Set for items that prepare their command line on the analyzer thread, else null.</summary>
        public ICppSourceFileItem projectItem;
        public string LauncherCommandLine = string.Empty;

        public int EVBENORExitCode;
        public string strStandardOutput = string.Empty;
        public string strStandardError = string.Empty;

        private readonly StringBuilder _stdOut = new StringBuilder();
        private readonly StringBuilder _stdErr = new StringBuilder();

        public void ProcessStdOut(object sendingProcess, DataReceivedEventArgs outLine)
        {
            Append(_stdOut, outLine.Data);
        }

        public void ProcessStdErr(object sendingProcess, DataReceivedEventArgs outLine)
        {
            Append(_stdErr, outLine.Data);
        }

        /// <summary>
        /// The end of a stream comes as a null line, which is not kept. Lines end in "\r\n" on every
        /// system, as ProcessAnalyzerOutput splits on '\n' and looks for markers ending in "\r".
        /// </summary>
        private static void Append(StringBuilder stream, string line)
        {
            if (line == null)
                return;
            lock (stream)
                stream.Append(line).Append("\r\n");
        }

        public void CompileStrOutput()
        {
            lock (_stdOut)
                strStandardOutput = _stdOut.ToString();
            lock (_stdErr)
                strStandardError = _stdErr.ToString();
        }
    }
}
