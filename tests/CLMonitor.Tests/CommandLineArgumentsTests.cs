using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BelraVex.ObmeRix;
using BelraVex.ObmeRix.CLMonitoring;
using Xunit;

namespace CLMonitor.Tests
{
    /// <summary>
    /// Captured compiler command lines, split (CommandLineToArgvW, the native stand-in under Mono),
    /// classified and rebuilt as the preprocessor command line, in a folder holding main.c and a.cpp.
    /// </summary>
    public class CommandLineArgumentsTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "clm" + Guid.NewGuid().ToString("N"));
        private readonly Dictionary<string, List<string>> pch = new Dictionary<string, List<string>>();
        private string flags, pchKey;
        private List<string> includes;

        public CommandLineArgumentsTests()
        {
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "main.c"), "int main(void) { return 0; }\n");
            File.WriteAllText(Path.Combine(dir, "a.cpp"), "\n");
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        private string InDir(string name)
        {
            return dir + Path.DirectorySeparatorChar + name;
        }

        private List<CompilerArgument> Parse(CLMonitoringPreprocessor preprocessor, string commandLine, out CommandLineArguments arguments)
        {
            arguments = new CommandLineArguments(commandLine);
            Assert.True(arguments.SplitCorrect);
            var image = InDir("compiler");
            var rawPch = pch;
            return arguments.CreatePreprocessorCommandLine(preprocessor, dir, image, out flags, out includes, ref rawPch, out pchKey);
        }

        [Fact]
        public void Gcc_KeepsIncludesAndDefines_RemovesDependencyAndOutputFlags_AndPreprocessesTheSource()
        {
            var sources = Parse(CLMonitoringPreprocessor.GCC,
                "gcc -c -MD -MF main.d -I sub\\inc -isystem /usr/x \"-DNAME=a b\" -Wp,-DINNER -o main.o main.c", out var args);

            Assert.Equal("-c -Isub/inc -isystem/usr/x \"-DNAME=a b\" -DINNER -DEVBENOR_STUDIO ", flags);
            Assert.Equal(new[] { InDir("main.c") }, sources.Select(s => s.Parameter));
            Assert.Equal(new[] { InDir("sub/inc"), "/usr/x" }, includes);
            Assert.Empty(pch);

            var iFile = CommandLineArguments.GetIFIleName(sources[0].Parameter, dir);
            Assert.Equal(InDir("main.i"), iFile);
            Assert.Equal(flags + "-w -E -o " + iFile + " " + InDir("main.c") + " ",
                args.AppendCommandLineWithSourceAndPreprocessingFlags(CLMonitoringPreprocessor.GCC, flags, sources[0], iFile));
        }

        [Fact]
        public void Clang_RemovesItsOwnDependencyFlags()
        {
            var sources = Parse(CLMonitoringPreprocessor.CLANG, "clang++ -c -MT main.o -MF main.d -DY -isystem inc main.c", out _);

            Assert.Equal("-c -DY -isysteminc -DEVBENOR_STUDIO ", flags);
            Assert.Equal(new[] { InDir("main.c") }, sources.Select(s => s.Parameter));
            Assert.Equal(new[] { InDir("inc") }, includes);
        }

        [Fact]
        public void Cl_CreatesPrecompiledHeader_TakesTpSource_AndStopsAtLink()
        {
            var sources = Parse(CLMonitoringPreprocessor.CL,
                "cl /c /Ycstdafx.h /I inc /DWIN32 /D \"NAME=a b\" /EP /Fi out.i /Tp main.c a.cpp /link /out:x.exe other.c", out var args);

            Assert.Equal("/c /Ycstdafx.h /Iinc /DWIN32 \"/DNAME=a b\" /DEVBENOR_STUDIO ", flags);
            Assert.Equal(new[] { "/Tp", "" }, sources.Select(s => s.Flag));
            Assert.Equal(new[] { InDir("main.c"), InDir("a.cpp") }, sources.Select(s => s.Parameter));
            // The header's include folders are the invocation's own, plus the folders of its sources.
            Assert.Same(includes, pch["stdafx.h"]);
            Assert.Equal(new[] { InDir("inc"), dir, dir }, includes);
            Assert.Equal(flags + " /P /Tp " + InDir("main.c") + " ",
                args.AppendCommandLineWithSourceAndPreprocessingFlags(CLMonitoringPreprocessor.CL, flags, sources[0], "unused"));

            Parse(CLMonitoringPreprocessor.CL, "cl -c -Yustdafx.h a.cpp", out _);
            Assert.Equal("stdafx.h", pchKey);
        }

        [Fact]
        public void Bcc32_QuotesEachPartOfAnIncludeList_AndCreatesPrecompiledHeader()
        {
            var sources = Parse(CLMonitoringPreprocessor.BCC32,
                "bcc32 -c -H=pch.csm \"-Iinc;my dir\" -DX -n outdir -o a.obj a.cpp", out var args);

            Assert.Equal("-c \"-H=pch.csm\" -Iinc;\"my dir\" -DX -DEVBENOR_STUDIO ", flags);
            Assert.Equal(new[] { InDir("inc"), InDir("my dir"), dir }, pch["pch.csm"]);
            Assert.Equal(flags + InDir("a.cpp") + " ",
                args.AppendCommandLineWithSourceAndPreprocessingFlags(CLMonitoringPreprocessor.BCC32, flags, sources[0], "unused"));
        }

        [Fact]
        public void CommandLineWithoutArguments_DoesNotSplit_AndUnknownCompilerIsRefused()
        {
            Assert.False(new CommandLineArguments("gcc").SplitCorrect);
            Assert.Throws<ObmeRixException>(() => Parse(CLMonitoringPreprocessor.Undetermined, "cc -c main.c", out _));
        }
    }
}
