/*
 * Where the programs and the user's data live, the product name and version, a named mutex that
 * serialises work on a shared file across processes, and the conversion of file/folder masks
 * (* and ?) to regular expressions. All programs (the IDE package, Standalone, CLMonitor, the C#
 * analyzer) are installed side by side, so GetModuleDirectory is also where they find each other.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;

namespace BelraVex.ObmeRix.CommonTypes
{
    public static class EnvironmentUtils
    {
        public const string EVBENORVersion = "6.0.15162.1";

        private const string AppName = "EVBENOR-Studio";

        /// <summary>
        /// Visual Studio versions (registry version numbers) whose C++ compilers are supported,
        /// oldest first.
        /// </summary>
        public static readonly string[] SupportedMSVC = { "8.0", "9.0", "10.0", "11.0", "12.0", "14.0" };

        /// <summary>
        /// Product name: the C++ analyzer's process name, the name of the user's data folder and
        /// the caption of message boxes.
        /// </summary>
        public static string GetAppName()
        {
            return AppName;
        }

        /// <summary>
        /// The user's EVBENOR-Studio folder in the roaming application data folder (Settings.xml,
        /// the licence file, statistics, traces). Callers create it when they need it.
        /// </summary>
        public static string GetCurrentUserEVBENORDataFolder()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), AppName);
        }

        /// <summary>Folder of the running program's binaries.</summary>
        public static string GetModuleDirectory()
        {
            return Path.GetDirectoryName(typeof(EnvironmentUtils).Assembly.Location);
        }

        /// <summary>The C++ analyzer EVBENOR-Studio.exe beside the programs.</summary>
        public static string GetObmeRixExePath()
        {
            return Path.Combine(GetModuleDirectory(), AppName + ".exe");
        }

        /// <summary>
        /// The product's key under HKEY_CURRENT_USER, in the full form Registry.GetValue and
        /// Registry.SetValue take.
        /// </summary>
        public static string GetUserLevelRegistryPath()
        {
            return @"HKEY_CURRENT_USER\Software\BelraVex\" + AppName;
        }

        /// <summary>
        /// Runs operation while holding the named mutex mutexName, so that processes working on the
        /// same file (the name is derived from its path) take turns. A mutex left abandoned by a
        /// process that died is taken over.
        /// </summary>
        public static void ExecuteSynchronousOperationThroughMutex(Action operation, string mutexName)
        {
            using (Mutex mutex = new Mutex(false, AppName + "_" + mutexName))
            {
                try
                {
                    mutex.WaitOne();
                }
                catch (AbandonedMutexException)
                {
                    // The mutex is now owned by this thread.
                }

                try
                {
                    operation();
                }
                finally
                {
                    mutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Turns a mask with * and ? into an anchored regular expression; every other character is
        /// literal, and a path separator (\ or /) matches either separator. For example
        /// "*\boost\*" becomes "^.*[\\/]boost[\\/].*$" and "*.tlh" becomes "^.*\.tlh$".
        /// </summary>
        public static string ConvertPathMasksToRegexMask(string mask)
        {
            StringBuilder regex = new StringBuilder("^");
            foreach (char c in mask)
            {
                switch (c)
                {
                    case '*':
                        regex.Append(".*");
                        break;
                    case '?':
                        regex.Append('.');
                        break;
                    case '\\':
                    case '/':
                        regex.Append(@"[\\/]");
                        break;
                    default:
                        regex.Append(System.Text.RegularExpressions.Regex.Escape(c.ToString()));
                        break;
                }
            }
            return regex.Append('$').ToString();
        }
    }
}
