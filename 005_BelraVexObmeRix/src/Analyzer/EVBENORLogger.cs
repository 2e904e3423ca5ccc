/*
 * Writes log text to standard output and standard error. Every write goes through one lock, so
 * messages from concurrent threads do not interleave.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace BelraVex.ObmeRix.Analyzer
{
    public static class EVBENORLogger
    {
        #region PublicMethods
        private static object _sendMessageLogger = new object();
        public static void LogInfo(string format, params object[] arg)
        {
            lock (_sendMessageLogger)
            {
                Console.WriteLine(format, arg);
            }
        }
        
        public static void LogError(string format, params object[] arg)
        {
            lock (_sendMessageLogger)
            {
                Console.Error.WriteLine(format, arg);
            }
        }

        /// <summary>
        /// Builds one text from the optional prefix and, for the exception and then each inner
        /// exception, its message and stack trace with blank lines between them, and writes it in
        /// one call.
        /// </summary>
        public static void LogError(Exception ex, string additionMassage = "")
        {
            lock(_sendMessageLogger)
            {
                var exception = ex;
                bool isInnerException = false;
                string separator = $"{Environment.NewLine}{Environment.NewLine}";
                string strExceptionMesssage = string.IsNullOrWhiteSpace(additionMassage) ? string.Empty : additionMassage + Environment.NewLine;
                do
                {
                    // Every entry after the first is headed "Inner Exception:".
                    if (isInnerException)
                        strExceptionMesssage += $"Inner Exception: {Environment.NewLine}{separator}";

                    strExceptionMesssage += $"Exception message: {Environment.NewLine}" + exception.Message + separator;
                    strExceptionMesssage += "Stack: " + exception.StackTrace + separator;
                    exception = exception.InnerException;
                    isInnerException = true;
                }
                while (exception != null);

                Console.Error.WriteLine(strExceptionMesssage);

                // Only the top exception is checked. Each of its loader exceptions is logged the
                // same way, and the recursive call takes the lock again on the same thread, which
                // a Monitor lock allows.
                var ex1 = ex as ReflectionTypeLoadException;

                if (ex1?.LoaderExceptions != null)
                {
                    foreach(var iex in ex1.LoaderExceptions)
                    {
                        LogError(iex);
                    }
                }
            }
        }
        #endregion
    }
}
