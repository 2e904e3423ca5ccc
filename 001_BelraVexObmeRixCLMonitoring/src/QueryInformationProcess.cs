/*
 * Reads other processes for the compiler monitor: the ids of the running processes, and for one
 * process its current folder, command line, image path and environment. This build reads them
 * from /proc; the process handle that GetProcessInformation hands out, and its callers pass on,
 * is the process id.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace BelraVex.ObmeRix.CLMonitoring
{
    public static class QueryInformationProcess
    {
        /// <summary>
        /// True for a 32-bit process on a 64-bit system, which cannot read 64-bit processes.
        /// </summary>
        public static bool IsCurrentProcessWow64()
        {
            return Environment.Is64BitOperatingSystem && !Environment.Is64BitProcess;
        }

        /// <summary>
        /// A child between fork and exec still runs its parent's image; it is listed only once it
        /// runs its own program, as Windows lists a new process with its image.
        /// </summary>
        public static uint[] GetProcessIds()
        {
            List<uint> ids = new List<uint>();
            foreach (string dir in Directory.EnumerateDirectories("/proc"))
            {
                uint pid;
                if (uint.TryParse(Path.GetFileName(dir), out pid) && !IsForkedNotExecuted(pid))
                    ids.Add(pid);
            }
            return ids.ToArray();
        }

        /// <summary>
        /// True, once, for a process that was read before it ran exec (a shell's last command), so
        /// that it is read again with its new image in the same pass.
        /// </summary>
        public static bool HasExecutedSinceRead(uint pid)
        {
            string readImage;
            return readImages.TryGetValue(pid, out readImage) && readImage != ReadLink("/proc/" + pid + "/exe")
                && readImages.TryRemove(pid, out readImage);
        }

        /// <summary>The image each process ran when its command line was read.</summary>
        private static readonly ConcurrentDictionary<uint, string> readImages = new ConcurrentDictionary<uint, string>();

        /// <summary>
        /// The kernel's PF_FORKNOEXEC flag (0x40) in the flags field of /proc/PID/stat, the seventh
        /// after "(name)": set by fork, cleared by exec.
        /// </summary>
        private static bool IsForkedNotExecuted(uint pid)
        {
            try
            {
                string stat = Encoding.UTF8.GetString(ReadProcFile("/proc/" + pid + "/stat"));
                return (uint.Parse(stat.Substring(stat.LastIndexOf(')') + 2).Split(' ')[6]) & 0x40) != 0;
            }
            catch (IOException)
            {
                return false;
            }
        }

        /// <summary>
        /// False when the process has exited or can't be read (kernel threads, other users).
        /// TargetIsWow64 is set for a 32-bit image (ELF class byte 1) on a 64-bit system.
        /// </summary>
        public static bool GetProcessInformation(uint ProcessID, TraceSource Logger, out bool TargetIsWow64, out IntPtr ProcessHandle)
        {
            TargetIsWow64 = false;
            ProcessHandle = IntPtr.Zero;
            try
            {
                byte[] elfHeader = new byte[5];
                using (FileStream image = File.OpenRead("/proc/" + ProcessID + "/exe"))
                {
                    if (image.Read(elfHeader, 0, elfHeader.Length) < elfHeader.Length)
                        return false;
                }
                TargetIsWow64 = Environment.Is64BitOperatingSystem && elfHeader[4] == 1;
                ProcessHandle = new IntPtr(ProcessID);
                return true;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                return false;
            }
            catch (Exception ex)
            {
                Logger.TraceEvent(TraceEventType.Error, 0, ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// The command line comes back as one line, quoted so that CommandLineToArgvW splits it
        /// into the same arguments. The image is the path the process was started by (its first
        /// argument, looked up in its PATH as the shell did), as Windows keeps it, so a compiler
        /// started through a link such as /usr/bin/gcc keeps its name; failing that, the file the
        /// process runs. Whatever can't be read stays null.
        /// </summary>
        public static void GetProcessEnvironmentInformation(IntPtr ProcessHandle, bool TargetIsWow64,
            out string CurDir, out string commandLine, out string imageLine, out byte[] EnvironmentAsArray,
            ref StringDictionary environmentVariables, TraceSource Logger)
        {
            CurDir = commandLine = imageLine = null;
            EnvironmentAsArray = null;
            string procDir = "/proc/" + ProcessHandle.ToInt64() + "/";
            try
            {
                CurDir = ReadLink(procDir + "cwd");
                string[] args = SplitAtNulls(ReadProcFile(procDir + "cmdline"));
                if (args.Length > 0)
                    commandLine = string.Join(" ", args.Select(QuoteArgument));
                readImages[(uint)ProcessHandle.ToInt64()] = ReadLink(procDir + "exe");

                EnvironmentAsArray = ReadProcFile(procDir + "environ");
                foreach (string variable in SplitAtNulls(EnvironmentAsArray))
                {
                    int equalsAt = variable.IndexOf('=');
                    if (equalsAt > 0 && !environmentVariables.ContainsKey(variable.Substring(0, equalsAt)))
                        environmentVariables.Add(variable.Substring(0, equalsAt), variable.Substring(equalsAt + 1));
                }

                if (args.Length > 0 && CurDir != null)
                    imageLine = FindStartedImage(args[0], CurDir, environmentVariables["PATH"]);
                if (imageLine == null)
                    imageLine = ReadLink(procDir + "exe");
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
            }
            catch (Exception ex)
            {
                Logger.TraceEvent(TraceEventType.Error, 0, ex.ToString());
            }
        }

        private static string FindStartedImage(string program, string currentDirectory, string searchPath)
        {
            IEnumerable<string> candidates = program.Contains('/')
                ? new[] { Path.Combine(currentDirectory, program) }
                : (searchPath ?? string.Empty).Split(':').Where(dir => dir.Length > 0).Select(dir => Path.Combine(dir, program));
            return candidates.FirstOrDefault(File.Exists);
        }

        private static string[] SplitAtNulls(byte[] block)
        {
            return Encoding.UTF8.GetString(block).Split(new[] { '\0' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Quotes as CommandLineToArgvW reads: backslashes count as escapes only before a quote.
        /// </summary>
        private static string QuoteArgument(string argument)
        {
            if (argument.Length > 0 && argument.IndexOfAny(new[] { ' ', '\t', '"' }) < 0)
                return argument;

            StringBuilder quoted = new StringBuilder("\"");
            int backslashes = 0;
            foreach (char c in argument)
            {
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }
                quoted.Append('\\', c == '"' ? backslashes * 2 + 1 : backslashes).Append(c);
                backslashes = 0;
            }
            return quoted.Append('\\', backslashes * 2).Append('"').ToString();
        }

        /// <summary>
        /// Reads through libc: a process that exits meanwhile fails the read with ESRCH, which
        /// Mono's file classes would print a warning about.
        /// </summary>
        private static byte[] ReadProcFile(string path)
        {
            int fd = NativeMethods.open(path, 0);
            if (fd < 0)
                throw new IOException("Cannot open " + path);
            try
            {
                MemoryStream content = new MemoryStream();
                byte[] buffer = new byte[4096];
                long count;
                while ((count = NativeMethods.read(fd, buffer, new IntPtr(buffer.Length)).ToInt64()) > 0)
                    content.Write(buffer, 0, (int)count);
                if (count < 0)
                    throw new IOException("Cannot read " + path);
                return content.ToArray();
            }
            finally
            {
                NativeMethods.close(fd);
            }
        }

        private static string ReadLink(string path)
        {
            byte[] target = new byte[4096];
            int length = NativeMethods.readlink(path, target, target.Length);
            return length > 0 ? Encoding.UTF8.GetString(target, 0, length) : null;
        }

        private static class NativeMethods
        {
            [DllImport("libc", SetLastError = true)]
            internal static extern int readlink(string path, byte[] buffer, int bufferSize);

            [DllImport("libc", SetLastError = true)]
            internal static extern int open(string path, int flags);

            [DllImport("libc", SetLastError = true)]
            internal static extern IntPtr read(int fd, byte[] buffer, IntPtr count);

            [DllImport("libc")]
            internal static extern int close(int fd);
        }
    }
}
