using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using BelraVex.ObmeRix;
using BelraVex.ObmeRix.CommonTypes;
using BelraVex.ObmeRix.UI.DynamicErrorList;
using Xunit;

namespace Core.Tests
{
    /// <summary>
    /// ProcessingEngine.ProcessFiles on a Standalone item: the .cfg, the C++ analyzer (bin/EVBENOR-Studio.exe, the
    /// stand-in) and its output lines parsed into the error list.
    /// </summary>
    public class ProcessFilesTests
    {
        // The IDE side: an open project group that never shuts down, no theme colours; the rest does nothing.
        private sealed class OpenGroupPlugin : RealProxy
        {
            public OpenGroupPlugin() : base(typeof(IObmeRixPlugin)) { }
            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                Type type = ((MethodInfo)call.MethodBase).ReturnType;
                object value = call.MethodName == "IsProjectGroupOpen" ? true
                    : type == typeof(Hashtable) ? new Hashtable()
                    : type == typeof(string) ? string.Empty
                    : type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
                return new ReturnMessage(value, null, 0, null, call);
            }
        }

        [Fact]
        public void PreprocessedFileIsAnalyzedAndItsFindingsListed()
        {
            string folder = Path.Combine(Path.GetTempPath(), "ProcessFilesTests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string source = Path.Combine(folder, "same.c");
            string[] lines = { "int same(int a, int b)", "{", "    if (a == a)", "        return b;", "    return 0;", "}" };
            File.WriteAllLines(source, lines);
            // Preprocessed from the folder above, as `gcc -E name/same.c -o name/same.i` writes it: a relative marker.
            File.WriteAllLines(Path.ChangeExtension(source, ".i"), new[] { "# 1 \"" + Path.GetFileName(folder) + "/same.c\"" }.Concat(lines));

            IObmeRixPlugin oldPlugin = ProcessingEngine.PluginInstance;
            ProcessingEngine.PluginInstance = (IObmeRixPlugin)new OpenGroupPlugin().GetTransparentProxy();
            ProcessingEngine.Instance.RunFromCommandLine = true; // notices are logged, not shown
            try
            {
                var list = DynamicErrorListControl.Instance ?? new DynamicErrorListControl();
                list.Plog.ClearDataTables();
                var item = new StandaloneProjectItem
                {
                    SourcefileName = source,
                    PreprocessedFilename = Path.ChangeExtension(source, ".i"),
                    Language = "C",
                    Platfrom = "Win32",
                    SystemInclRoot = new List<string>(),
                    Preprocessor = PreprocessorEnum.VisualCPP
                };

                ProcessingEngine.Instance.ProcessFiles(new List<IProcessableItem> { item }, false, true, false, false);

                ErrorInfo found = Assert.Single(list.Plog.GetMessages(false));
                Assert.Equal("V501", found.ErrorCode);
                Assert.Equal(3, found.LineNumber);
                Assert.Equal(ErrorInfo.GetHashCodeEVBENOR(lines[2]), found.CodeCurrent);
                // While trial clicks remain, the .cfg carries the file's trial code and the finding shows as it is.
                bool trial = list.TrialClicksRemaining <= 0;
                Assert.Equal(trial, found.TrialMode);
                Assert.Equal(trial ? "TRIAL RESTRICTION" : source.Replace('/', '\\'), found.FileName);
            }
            finally
            {
                ProcessingEngine.Instance.RunFromCommandLine = false;
                ProcessingEngine.PluginInstance = oldPlugin;
                Directory.Delete(folder, true);
            }
        }
    }
}
