/*
 * Splits a recorded compiler command line with the Windows CommandLineToArgvW API and rewrites it
 * as a preprocess-only command for CL, GCC, Clang or BCC32. The constructor splits once and keeps
 * the list. CreatePreprocessorCommandLine then classifies the arguments after the executable
 * against per-compiler flag tables. It drops source files, outputs and flags unsuited to
 * preprocessing, and returns the rest as one string plus the source arguments. Include directories
 * and precompiled-header names are gathered along the way into a caller-owned dictionary.
 * AppendCommandLineWithSourceAndPreprocessingFlags adds one source and the preprocess-only
 * switches to that string, and GetIFIleName derives a lower-case .i path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;

namespace BelraVex.ObmeRix.CLMonitoring
{
    public class CommandLineArguments
    {
        /// <summary>
        /// Null when splitting failed or left no more than the executable.
        /// CreatePreprocessorCommandLine reads this list's Count, so check SplitCorrect before
        /// calling it.
        /// </summary>
        private List<string> originalArgsList = null;

        /// <summary>
        /// True only when the constructor's split yielded at least two non-blank arguments.
        /// </summary>
        public bool SplitCorrect
        {
            get
            {
                if (this.originalArgsList != null)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Flag tables hold names without their separator. IdentifyArguments tests separator plus
        /// name as a prefix of each argument, so "I" matches both "-I" and "-Ifoo".
        /// </summary>
        private readonly string[] BCC32FlagSeparators = new string[] { "-" };
        private readonly string[] BCC32FlagsCreatePrecompiledHeaders = new string[] { "He", "H=" };
        /// <summary>
        /// "H" is a prefix of "He", "H=" and "Hu", so which key takes such an argument depends on
        /// the order in which IdentifyArguments enumerates the keys.
        /// </summary>
        private readonly string[] BCC32FlagsUsePrecompiledHeaders = new string[] { "Hu", "H" };
        /// <summary>
        /// Flags in the with-parameter lists are dropped from the preprocessor command together
        /// with their parameter, whether it is attached or in the next argument.
        /// </summary>
        private readonly string[] BCC32FlagsToRemove_WithParams = new string[] { "n" };
        private readonly string[] BCC32FlagsIncludeDirs = new string[] { "I" };
        private readonly string BCC32FlagOutput = "o";
        private readonly string BCC32FlagDefines = "D";

        /// <summary>
        /// Clang reuses the GCC tables except this one, which takes the place of GCC's MT/MF list;
        /// Clang gets no -Wp handling.
        /// </summary>
        private readonly string[] ClangFlagsToRemove_WithParams = new string[] {
            "main-file-name", "MT", "MF" };

        private readonly string[] GCCFlagSeparators = new string[] { "-" };
        /// <summary>
        /// These are dropped only when the argument is exactly the separator plus the name. "-E" is
        /// removed, but "-Ewhatever" becomes an unknown, kept flag unless another key matches it.
        /// </summary>
        private readonly string[] GCCFlagsToRemove_WithoutParams = new string[] { "E", "MD", "MP", "dM", "dD",
            "g3", "ggdb3", "gstabs3", "gcoff3", "gxcoff3", "gvms3" };
        private readonly string[] GCCFlagsToRemove_WithParams = new string[] { "MT", "MF" };
        private readonly string[] GCCFlagsIncludeDirs = new string[] { "I", "isystem" };
        /// <summary>
        /// A -Wp argument is split on commas and the pieces are classified like separate arguments.
        /// </summary>
        private readonly string GCCFlagPassOptionToPreprocessor = "Wp";
        private readonly string GCCFlagOutput = "o";
        private readonly string GCCFlagDefines = "D";

        /// <summary>
        /// CL accepts both "/" and "-". The separator that matched first is then used for every
        /// flag prefix and look-ahead check of that argument.
        /// </summary>
        private readonly string[] CLFlagSeparators = new string[] { "/", "-" };
        private readonly string[] CLFlagsCreatePrecompiledHeaders = new string[] { "Yc" };
        private readonly string[] CLFlagsUsePrecompiledHeaders = new string[] { "Yu" };
        private readonly string[] CLFlagsToRemove_WithoutParams = new string[] {
            "P", "EP", "E", "FD", "WX" };
        private readonly string[] CLFlagsToRemove_WithParams = new string[] { "Fi" };
        /// <summary>
        /// Classification stops at "link" (as in "/link"), so everything after it is ignored.
        /// </summary>
        private readonly string[] CLFlagsToSkipAfter = new string[] { "link" };
        private readonly string[] CLFlagsIncludeDirs = new string[] { "I", "AI" };
        /// <summary>
        /// The element after "/Tc" or "/Tp" is taken as a source file even without a C/C++
        /// extension.
        /// </summary>
        private readonly string[] CLFlagsSpecifySource = new string[] { "Tc", "Tp" };
        private readonly string CLFlagDefines = "D";

        public CommandLineArguments(string commandLine)
        {
            // A failed split leaves SplitCorrect false.
            this.originalArgsList = SplitArgs(commandLine);
        }

        /// <summary>
        /// The returned list holds only the arguments classified as SourceFile.
        /// PrecompiledHeaderIncludes is passed by ref and may gain entries.
        /// </summary>
        public List<CompilerArgument> CreatePreprocessorCommandLine(CLMonitoringPreprocessor preprocessor,
                                                                    string currentDirectory,
                                                                    string imagePath,
                                                                    out string commandLine,
                                                                    out List<string> IncludeDirs,
                                                                    ref Dictionary<string, List<string>> PrecompiledHeaderIncludes,
                                                                    out string UsePrecompiledHeaderKey)
        {
            List<CompilerArgument> CompilerArgumentsList;
            List<string> UniversalArgsList;
            ParseOriginalCommandLine(preprocessor, currentDirectory, imagePath,
                out UniversalArgsList, out CompilerArgumentsList, out IncludeDirs,
                ref PrecompiledHeaderIncludes, out UsePrecompiledHeaderKey);
            // The base string starts empty, so commandLine holds only the kept arguments, each
            // followed by a space, ending with the define added by ParseOriginalCommandLine.
            commandLine = this.AppendCommandLineWithArgs(preprocessor,
                string.Empty, UniversalArgsList.ToArray());
            return CompilerArgumentsList;
        }

        /// <summary>
        /// For CL, "/P" is followed by the source's own flag text; base "A " with flag "/Tp" and
        /// parameter "x.cpp" gives "A  /P /Tp x.cpp ", and a bare source has an empty flag. GCC and
        /// Clang get "-w -E -o out src" with backslashes turned into forward slashes. BCC32 gets
        /// only the source.
        /// </summary>
        public string AppendCommandLineWithSourceAndPreprocessingFlags(CLMonitoringPreprocessor preprocessor,
                                                                       string commandLine, CompilerArgument sourceFile,
                                                                       string preprocessingFileName)
        {
            switch (preprocessor)
            {
                case CLMonitoringPreprocessor.CL:
                    return this.AppendCommandLineWithArgs(preprocessor,
                        string.Format("{0} {1} {2} ", commandLine, "/P", sourceFile.Flag),
                        sourceFile.Parameter);
                case CLMonitoringPreprocessor.GCC:
                case CLMonitoringPreprocessor.CLANG:
                    return this.AppendCommandLineWithArgs(preprocessor, commandLine,
                        new string[] { "-w", "-E", "-o", preprocessingFileName.Replace('\\','/'), sourceFile.Parameter.Replace('\\','/') });
                case CLMonitoringPreprocessor.BCC32:
                    return this.AppendCommandLineWithArgs(preprocessor, commandLine,
                        new string[] { sourceFile.Parameter });
                default:
                    // Thrown for any preprocessor value not handled above.
                    throw new ObmeRixException("Incorrect Preprocessor");
            }
        }

        /// <summary>
        /// Only the source's file name is kept and its directory is replaced by currentDirectory.
        /// On Windows, "src\Foo.CPP" with "C:\Build" gives "C:\Build\Foo.i", lower-cased to
        /// "c:\build\foo.i".
        /// </summary>
        public static string GetIFIleName(string sourceName, string currentDirectory)
        {
            string IfileExtension = ".i";
            //remove existing extension
            Int32 DotPos = sourceName.LastIndexOf('.');
            string IFileName;
            if (DotPos < 0)
                IFileName = sourceName + IfileExtension;
            else
                IFileName = sourceName.Substring(0, DotPos) + IfileExtension;
            // A separator is added only when neither kind already ends the directory, so
            // "C:\Build\" is not doubled.
            if ((!currentDirectory.EndsWith("\\")) && (!currentDirectory.EndsWith("/")))
                currentDirectory += Path.DirectorySeparatorChar;
            IFileName = currentDirectory + Path.GetFileName(IFileName);
            return IFileName.ToLower();
        }

        /// <summary>
        /// Case-insensitive match for names ending in .c, .cc, .cpp or .cxx with at least one
        /// character before the dot: "Main.CPP" matches, while ".c" and "a.h" do not. It is used to
        /// recognise bare source arguments and to keep a source name from being taken as a flag's
        /// parameter.
        /// </summary>
        private bool isCSourceExtension(string argument)
        {
            Regex rex = new Regex(@"(.+?\.)((c)|(cc)|(cpp)|(cxx))$", RegexOptions.IgnoreCase);
            Match m = rex.Match(argument);
            return m.Success;
        }

        /// <summary>
        /// Returns null when the API call fails, or when no more than one argument (the executable)
        /// remains after whitespace-only entries are dropped.
        /// </summary>
        private static List<string> SplitArgs(string unsplitArgumentLine)
        {
            int numberOfArgs;
            IntPtr ptrToSplitArgs;

            // call the split command line API
            ptrToSplitArgs = NativeMethods.CommandLineToArgvW(unsplitArgumentLine, out numberOfArgs);
            if (ptrToSplitArgs == IntPtr.Zero)
                return null;
            List<string> originalArgsList = new List<string>();
            // marshal the returned string collection to managed land
            try
            {
                // The array must be released with LocalFree; the finally block does this even if
                // marshalling throws.
                for (int i = 0; i < numberOfArgs; i++)
                {
                    // The API returns an array of pointers to wide strings, with entry i at offset
                    // i * IntPtr.Size.
                    string s = Marshal.PtrToStringUni(
                        Marshal.ReadIntPtr(ptrToSplitArgs, i * IntPtr.Size));
                    // Whitespace-only entries are dropped; the others are kept untrimmed.
                    if (!string.IsNullOrEmpty(s.Trim()))
                        originalArgsList.Add(s);
                }
            }
            finally
            {
                // free the collection from unmanaged land
                NativeMethods.LocalFree(ptrToSplitArgs);
            }
            if (originalArgsList.Count <= 1)
                return null;
            else
                return originalArgsList;
        }

        /// <summary>
        /// Returns the text after Flag, or empty when FullArgument doesn't start with Flag or is
        /// exactly Flag. For example, ("-Ifoo", "-I") gives "foo" and ("-I", "-I") gives "".
        /// </summary>
        private string SplitCompilerFlagArgument(string FullArgument, string Flag)
        {
            if ((!FullArgument.StartsWith(Flag)) || (FullArgument.Length == Flag.Length))
                return String.Empty;
            return FullArgument.Substring(Flag.Length);
        }

        /// <summary>
        /// Classifies each element from index 1 into CompilerArgument records; element 0 is the
        /// executable, or in the -Wp recursion the "-Wp" piece itself. A flag that needs a
        /// parameter but has none attached may consume the following element, in which case the
        /// index advances by two.
        /// </summary>
        private IEnumerable<CompilerArgument> IdentifyArguments(CLMonitoringPreprocessor preprocessor,
                                                                string CurrentDirectory, string[] Separators,
                                                                Dictionary<string, ArgumentIdentity> FlagIdentities,
                                                                List<string> originalArgsList)
        {
            List<CompilerArgument> CompilerArgumentsList = new List<CompilerArgument>();
            int index = 1;
            while (index < originalArgsList.Count)
            {
                string Argument = originalArgsList[index];
                bool ArgumentStartsWithFlag = false;
                bool secondParameterChange = false;
                string Sep = String.Empty;
                // The first separator the argument starts with is used. An argument matching none
                // is handled as a non-flag further down.
                foreach (var prefix in Separators)
                {
                    if (Argument.StartsWith(prefix))
                    {
                        Sep = prefix;
                        ArgumentStartsWithFlag = true;
                        break;
                    }
                }
                if (ArgumentStartsWithFlag)
                {
                    string CurrentFlag = null;
                    string CurrentArgument = null;
                    bool RemoveForPreprocessing = false;
                    ArgumentIdentity CurrentIdentity = ArgumentIdentity.UnknownCompilerFlag;
                    bool IncorrectFlag = false;
                    // Keys are tried in dictionary enumeration order and the first accepted match
                    // wins.
                    foreach (var Pair in FlagIdentities)
                    {
                        if (Argument.StartsWith(Sep + Pair.Key))
                        {
                            CurrentIdentity = Pair.Value;
                            // Example: "-Wp,-MD,dep.d" splits into "-Wp", "-MD" and "dep.d". The
                            // recursion skips "-Wp", drops "-MD" and classifies "dep.d" as a kept
                            // plain parameter.
                            if (CurrentIdentity == ArgumentIdentity.PassOptionToPreprocessorFlag)
                            {
                                // -Wp option to preprocessor
                                List<string> PPList = new List<string>(Argument.Split(','));
                                CompilerArgumentsList.AddRange(IdentifyArguments(preprocessor, CurrentDirectory,
                                    Separators, FlagIdentities, PPList));
                                break;
                            }
                            // A without-parameter flag must match the whole argument. Otherwise
                            // the identity reverts to unknown and the loop keeps looking at later
                            // keys.
                            if ((CurrentIdentity == ArgumentIdentity.OtherCompilerFlagToRemoveForPreprocessingWithoutParameter) &&
                                (Argument.Length != Sep.Length + Pair.Key.Length))
                                // -n in CLANG
                                CurrentIdentity = ArgumentIdentity.UnknownCompilerFlag;
                            else
                            {
                                // Without-parameter flags keep a null parameter; the others take
                                // any attached text, so "-DX=1" with key "D" gives "X=1".
                                if (CurrentIdentity != ArgumentIdentity.OtherCompilerFlagToRemoveForPreprocessingWithoutParameter)
                                    CurrentArgument = SplitCompilerFlagArgument(Argument, Sep + Pair.Key);
                                CurrentFlag = Sep + Pair.Key;
                                IncorrectFlag = true;
                                break;
                            }
                        }
                    }
                    // The -Wp argument itself adds no entry, because its pieces were already added
                    // by the recursive call.
                    if (CurrentIdentity == ArgumentIdentity.PassOptionToPreprocessorFlag)
                    {
                        index++;
                        continue;
                    }
                    // Ends classification for this argument and all after it.
                    if (CurrentIdentity == ArgumentIdentity.FlagToSkipAfter)
                        break;

                    // Runs only when a known flag matched.
                    if (IncorrectFlag)
                    {
                        // looking for an argument to current flag (if it has one and didn't get it).
                        if (String.IsNullOrEmpty(CurrentArgument) && (index < originalArgsList.Count - 1))
                        {
                            // need to find the argument in the next element of the array
                            if ((CurrentIdentity == ArgumentIdentity.DefineFlag) ||
                                (CurrentIdentity == ArgumentIdentity.IncludeFlag) ||
                                (CurrentIdentity == ArgumentIdentity.OutputFlag) ||
                                (CurrentIdentity == ArgumentIdentity.PrecompileHeaderCreate) ||
                                (CurrentIdentity == ArgumentIdentity.PrecompileHeaderUse) ||
                                (CurrentIdentity == ArgumentIdentity.SourceFile) ||
                                (CurrentIdentity == ArgumentIdentity.OtherCompilerFlagToRemoveForPreprocessingWithParameter))
                            {
                                // the flag that may have arguments is found
                                string NextArgument = originalArgsList[index + 1].Trim(new char[] { '\"' });
                                // The next element is taken only if it doesn't start with the same
                                // separator, with quotes trimmed. "-I" followed by "inc" gives
                                // parameter "inc" and skips that element, while "-I" followed by
                                // "-O2" leaves the parameter empty.
                                if (!NextArgument.StartsWith(Sep)) // doesn't start with a flag
                                {
                                    // Only a source-specifying flag may take a C/C++ file name as
                                    // its parameter. With "-o" followed by "main.c", the file
                                    // stays a separate argument and is later recognised as a
                                    // source.
                                    if ((CurrentIdentity == ArgumentIdentity.SourceFile) ||
                                        (!isCSourceExtension(NextArgument)))
                                    {
                                        secondParameterChange = true;
                                        CurrentArgument = NextArgument;
                                    }
                                }
                            }
                        }
                        // Removal, output and source flags are left out of the preprocessor
                        // command, and their parameter goes with them.
                        if ((CurrentIdentity == ArgumentIdentity.OtherCompilerFlagToRemoveForPreprocessingWithoutParameter) ||
                            (CurrentIdentity == ArgumentIdentity.OtherCompilerFlagToRemoveForPreprocessingWithParameter) ||
                            (CurrentIdentity == ArgumentIdentity.OutputFlag) ||
                            (CurrentIdentity == ArgumentIdentity.SourceFile))
                            RemoveForPreprocessing = true;
                        // A source-specifying flag is checked on disk. If
                        // Common.ExpandRelativePath returns true, the expanded path replaces the
                        // parameter and a missing file demotes the entry to OtherParameter; if it
                        // returns false, the entry is demoted as well. Either way it stays removed
                        // from the command.
                        if (CurrentIdentity == ArgumentIdentity.SourceFile)
                        {
                            // check that a file exists
                            string FullPath = CurrentArgument;
                            if (Common.ExpandRelativePath(ref FullPath, CurrentDirectory))
                            {
                                if (!File.Exists(FullPath))
                                    // there's no such source file, consider it as just a parameter
                                    CurrentIdentity = ArgumentIdentity.OtherParameter;
                                // the source name must be full-path
                                CurrentArgument = FullPath;
                            }
                            else
                                // it's not a path at all -- consider it as just a parameter
                                CurrentIdentity = ArgumentIdentity.OtherParameter;
                        }
                    }
                    else
                    {
                        // there's no such flag
                        CurrentFlag = Argument;
                        // An unrecognised flag is kept whole as the flag text, with an empty
                        // parameter and identity UnknownCompilerFlag.
                        CurrentArgument = String.Empty;
                    }
                    CompilerArgumentsList.Add(new CompilerArgument(preprocessor, CurrentIdentity, RemoveForPreprocessing,
                        CurrentFlag, CurrentArgument));
                }
                else
                {
                    // there isn't an argument at all
                    string FullPath = Argument;
                    // A bare argument counts as a source only when it has a C/C++ extension and
                    // its path expands. It then becomes SourceFile if the file exists, or a
                    // removed OtherParameter if not, both with an empty flag and the expanded
                    // path. Anything else becomes a kept OtherParameter with the argument as its
                    // flag text.
                    if ((isCSourceExtension(Argument) && BelraVex.ObmeRix.CLMonitoring.Common.ExpandRelativePath(ref FullPath, CurrentDirectory)))
                        if (File.Exists(FullPath))
                            CompilerArgumentsList.Add(new CompilerArgument(preprocessor, ArgumentIdentity.SourceFile, true,
                                string.Empty, FullPath));
                        else
                            CompilerArgumentsList.Add(new CompilerArgument(preprocessor, ArgumentIdentity.OtherParameter, true,
                                string.Empty, FullPath));
                    else
                        CompilerArgumentsList.Add(new CompilerArgument(preprocessor, ArgumentIdentity.OtherParameter, false,
                            Argument));
                }
                // Skips the element consumed as this flag's parameter.
                if (secondParameterChange)
                    index += 2;
                else
                    index++;
            }
            return CompilerArgumentsList;
        }

        /// <summary>
        /// Chooses the flag tables for the preprocessor and builds a flag-to-identity dictionary
        /// from them. It then sorts the classified arguments into kept command arguments, source
        /// files, include directories and precompiled-header data. When several
        /// use-precompiled-header flags appear, the last one sets UsePrecompiledHeaderKey.
        /// </summary>
        private void ParseOriginalCommandLine(CLMonitoringPreprocessor preprocessor, string currentDirectory, string imagePath,
                            out List<string> universalArgsList, out List<CompilerArgument> sourceArgsList,
                            out List<string> IncludeDirs, ref Dictionary<string, List<string>> PrecompiledHeaderIncludes,
                            out string UsePrecompiledHeaderKey)
        {
            universalArgsList = new List<string>();
            sourceArgsList = new List<CompilerArgument>();
            IncludeDirs = new List<string>();
            UsePrecompiledHeaderKey = string.Empty;

            string[] UFlagsToRemove_WithoutParams = new string[0];
            string[] UFlagsToRemove_WithParams = new string[0];
            string[] UFlagsIncludeDirs = new string[0];
            string[] UFlagsCreatePrecompiledHeaders = new string[0];
            string[] UFlagsUsePrecompiledHeaders = new string[0];
            string[] UFlagsToSkipAfter = null;
            string[] UFlagsSpecifySource = null;
            string UFlagPassOptionToPreprocessor = null;
            string UFlagDefines = null;
            string UFlagOutput = null;
            string[] UFlagSeparators = null;

            // Clang shares GCC's tables except the with-parameter removals and -Wp. CL and BCC32
            // have precompiled-header flags, CL has no output flag, and only CL has skip-after and
            // source-specifying flags.
            switch (preprocessor)
            {
                case CLMonitoringPreprocessor.CLANG:
                    UFlagsToRemove_WithoutParams = this.GCCFlagsToRemove_WithoutParams;
                    UFlagsToRemove_WithParams = this.ClangFlagsToRemove_WithParams;
                    UFlagsIncludeDirs = this.GCCFlagsIncludeDirs;
                    UFlagDefines = this.GCCFlagDefines;
                    UFlagOutput = this.GCCFlagOutput;
                    UFlagSeparators = this.GCCFlagSeparators;
                    UFlagsToSkipAfter = new string[0];
                    UFlagsSpecifySource = new string[0];
                    break;
                case CLMonitoringPreprocessor.GCC:
                    UFlagsToRemove_WithoutParams = this.GCCFlagsToRemove_WithoutParams;
                    UFlagsToRemove_WithParams = this.GCCFlagsToRemove_WithParams;
                    UFlagsIncludeDirs = this.GCCFlagsIncludeDirs;
                    UFlagPassOptionToPreprocessor = this.GCCFlagPassOptionToPreprocessor;
                    UFlagDefines = this.GCCFlagDefines;
                    UFlagOutput = this.GCCFlagOutput;
                    UFlagSeparators = this.GCCFlagSeparators;
                    UFlagsToSkipAfter = new string[0];
                    UFlagsSpecifySource = new string[0];
                    break;
                case CLMonitoringPreprocessor.CL:
                    UFlagsToRemove_WithoutParams = this.CLFlagsToRemove_WithoutParams;
                    UFlagsToRemove_WithParams = this.CLFlagsToRemove_WithParams;
                    UFlagsIncludeDirs = this.CLFlagsIncludeDirs;
                    UFlagDefines = this.CLFlagDefines;
                    UFlagsCreatePrecompiledHeaders = this.CLFlagsCreatePrecompiledHeaders;
                    UFlagsUsePrecompiledHeaders = this.CLFlagsUsePrecompiledHeaders;
                    UFlagSeparators = this.CLFlagSeparators;
                    UFlagsToSkipAfter = this.CLFlagsToSkipAfter;
                    UFlagsSpecifySource = this.CLFlagsSpecifySource;
                    break;
                case CLMonitoringPreprocessor.BCC32:
                    UFlagsToRemove_WithoutParams = new string[0];
                    UFlagsToRemove_WithParams = this.BCC32FlagsToRemove_WithParams;
                    UFlagsIncludeDirs = this.BCC32FlagsIncludeDirs;
                    UFlagDefines = this.BCC32FlagDefines;
                    UFlagOutput = this.BCC32FlagOutput;
                    UFlagsCreatePrecompiledHeaders = this.BCC32FlagsCreatePrecompiledHeaders;
                    UFlagsUsePrecompiledHeaders = this.BCC32FlagsUsePrecompiledHeaders;
                    UFlagSeparators = this.BCC32FlagSeparators;
                    UFlagsToSkipAfter = new string[0];
                    UFlagsSpecifySource = new string[0];
                    break;
                default:
                    throw new ObmeRixException("Preprocessor is not supported!");
            }

            // Dictionary.Add throws on a duplicate key, so the tables chosen for one preprocessor
            // must not share a name.
            Dictionary<string, ArgumentIdentity> UFlags = new Dictionary<string, ArgumentIdentity>();
            foreach (string FlagToRemove in UFlagsToRemove_WithoutParams)
                UFlags.Add(FlagToRemove, ArgumentIdentity.OtherCompilerFlagToRemoveForPreprocessingWithoutParameter);
            foreach (string FlagToRemove in UFlagsToRemove_WithParams)
                UFlags.Add(FlagToRemove, ArgumentIdentity.OtherCompilerFlagToRemoveForPreprocessingWithParameter);
            foreach (string Flag in UFlagsIncludeDirs)
                UFlags.Add(Flag, ArgumentIdentity.IncludeFlag);
            foreach (string Flag in UFlagsCreatePrecompiledHeaders)
                UFlags.Add(Flag, ArgumentIdentity.PrecompileHeaderCreate);
            foreach (string Flag in UFlagsUsePrecompiledHeaders)
                UFlags.Add(Flag, ArgumentIdentity.PrecompileHeaderUse);
            foreach (string Flag in UFlagsToSkipAfter)
                UFlags.Add(Flag, ArgumentIdentity.FlagToSkipAfter);
            foreach (string Flag in UFlagsSpecifySource)
                UFlags.Add(Flag, ArgumentIdentity.SourceFile);
            // special flags
            if (!String.IsNullOrEmpty(UFlagOutput))
                UFlags.Add(UFlagOutput, ArgumentIdentity.OutputFlag);
            if (!String.IsNullOrEmpty(UFlagDefines))
                UFlags.Add(UFlagDefines, ArgumentIdentity.DefineFlag);
            if (!String.IsNullOrEmpty(UFlagPassOptionToPreprocessor))
                UFlags.Add(UFlagPassOptionToPreprocessor, ArgumentIdentity.PassOptionToPreprocessorFlag);

            // ObjectFiles collects the flag text of OtherParameter entries and is used only to
            // name a precompiled header when none was given.
            List<string> ObjectFiles = new List<string>();
            bool NewPrecompiledHeader = false;
            bool NewPCHInDictionary = false;
            // Kept arguments are rebuilt as flag plus parameter, so a parameter taken from the
            // next element ("-I" then "inc") becomes the single argument "-Iinc".
            foreach (CompilerArgument arg in IdentifyArguments(preprocessor, currentDirectory, UFlagSeparators, UFlags, this.originalArgsList))
            {
                if (!arg.RemoveForPreprocessing)
                {
                    if (!String.IsNullOrEmpty(arg.Parameter))
                        universalArgsList.Add(arg.Flag + arg.Parameter);
                    else
                        universalArgsList.Add(arg.Flag);
                }
                if (arg.Identify == ArgumentIdentity.SourceFile)
                    sourceArgsList.Add(arg);
                // if it is a lib flag or an object flag
                else if (arg.Identify == ArgumentIdentity.OtherParameter)
                    ObjectFiles.Add(arg.Flag);
                // also place include dirs in a separate list
                else if (arg.Identify == ArgumentIdentity.IncludeFlag)
                {
                    // An include parameter may hold several ';'-separated directories; each is
                    // kept only when Common.ExpandRelativePath returns true.
                    foreach (string FullPath in arg.Parameter.Split(';'))
                    {
                        string ExpandedPath = FullPath;
                        if (Common.ExpandRelativePath(ref ExpandedPath, currentDirectory))
                            IncludeDirs.Add(ExpandedPath);
                    }
                }
                // needed for precompiled headers
                else if (arg.Identify == ArgumentIdentity.PrecompileHeaderCreate)
                {
                    // Any create flag marks this compile as producing a precompiled header, even
                    // when its name is empty or already known.
                    NewPrecompiledHeader = true;
                    // key is a name of a precompiled header file
                    if (!String.IsNullOrEmpty(arg.Parameter) && !PrecompiledHeaderIncludes.ContainsKey(arg.Parameter))
                    {
                        NewPCHInDictionary = true;
                        // The IncludeDirs list object itself is stored as the value, so
                        // directories added later in this call, including the source directories,
                        // also appear under this key.
                        PrecompiledHeaderIncludes.Add(arg.Parameter, IncludeDirs);
                    }
                }
                else if (arg.Identify == ArgumentIdentity.PrecompileHeaderUse)
                {
                    // key is a name of a precompiled header file
                    UsePrecompiledHeaderKey = arg.Parameter;
                }
            }

            // if a precompiled header is created
            if (NewPrecompiledHeader)
            {
                // add dirs of source files anyway
                foreach (CompilerArgument arg in sourceArgsList)
                    IncludeDirs.Add(Path.GetDirectoryName(arg.Parameter));
                // the header name isn't given, adding the default name
                if (!NewPCHInDictionary)
                {
                    // With no new key recorded, a name is derived from the only OtherParameter
                    // entry (whose directory is also added), or else from the only source file.
                    // For example, "/Yc" with source "C:\p\stdafx.cpp" and no plain arguments
                    // gives key "stdafx.cpp"; with several candidates nothing is added.
                    string contentFileName = String.Empty;
                    if (ObjectFiles.Count == 1)
                    {
                        string fileName = ObjectFiles[0];
                        string FullFileName = fileName;
                        if (Common.ExpandRelativePath(ref FullFileName, currentDirectory))
                            IncludeDirs.Add(Path.GetDirectoryName(FullFileName));
                        contentFileName = ObjectFiles[0];
                    }
                    else if (sourceArgsList.Count == 1)
                    {
                        contentFileName = sourceArgsList[0].Parameter;
                    }
                    // Only the file-name part serves as the key.
                    contentFileName = Path.GetFileName(contentFileName);
                    if (!String.IsNullOrEmpty(contentFileName) && !PrecompiledHeaderIncludes.ContainsKey(contentFileName))
                        PrecompiledHeaderIncludes.Add(contentFileName, IncludeDirs);
                }
            }
            // A define of EVBENOR_STUDIO is always appended, built from the first separator and
            // the define flag: "/DEVBENOR_STUDIO" for CL and "-DEVBENOR_STUDIO" for the others.
            universalArgsList.Add(UFlagSeparators[0] + UFlagDefines + "EVBENOR_STUDIO");
        }

        /// <summary>
        /// Appends each argument followed by a space. Embedded quotes are escaped as \", and an
        /// argument containing a space or '=' is wrapped in quotes, with a trailing backslash
        /// doubled so it doesn't escape the closing quote: C:\a b\ becomes "C:\a b\\".
        /// </summary>
        private string AppendCommandLineWithArgs(CLMonitoringPreprocessor preprocessor, string oldCommandLine,
            params string[] argsList)
        {
            string offset = oldCommandLine;
            for (int index = 0; index < argsList.Length; index++)
            {
                string arg = argsList[index].Replace("\"", "\\\"");
                string[] splitArgs = argsList[index].Split(';');
                // For BCC32, a ';'-separated argument is rejoined from its unescaped text, with
                // each part quoted only if it has a space, so -IC:\a b;C:\c becomes "-IC:\a
                // b";C:\c.
                if (preprocessor == CLMonitoringPreprocessor.BCC32 &&
                    splitArgs.Length > 1)
                {
                    foreach (string splitArg in splitArgs)
                        offset += (splitArg.Contains(" ")
                            ? "\"" + splitArg + "\""
                            : splitArg) + ';';
                    offset = offset.TrimEnd(';') + " ";
                }
                else if (arg.Contains(" ") || arg.Contains("="))
                    offset += "\"" + arg + (arg.EndsWith("\\") ? "\\\" " : "\" ");
                else
                    offset += arg + ' ';
            }
            return offset;
        }

        /// <summary>
        /// P/Invoke declarations for splitting a command line the Windows way and freeing the array
        /// that the split returns.
        /// </summary>
        private static class NativeMethods
        {
            /// <summary>
            /// CommandLineToArgvW
            /// </summary>
            /// <param name="lpCmdLine">[in] String containing the command line to be parsed.</param>
            /// <param name="pNumArgs">[out] Receives the number of argument strings contained in the array pointed to by the return value.</param>
            /// <returns>if the function succeeds, the return value is the address of an array of LPWSTR. The arguments are in the order they appear in lpCmdLine.</returns>
            [DllImport("shell32.dll")]
            internal static extern IntPtr CommandLineToArgvW(
               [MarshalAs(UnmanagedType.LPWStr)] string lpCmdLine,
               out int pNumArgs);

            /// <summary>
            /// Frees the block returned by CommandLineToArgvW; SplitArgs calls it once after each
            /// successful split.
            /// </summary>
            [DllImport("kernel32.dll")]
            internal static extern IntPtr LocalFree(IntPtr hMem);
        }
    }
}
